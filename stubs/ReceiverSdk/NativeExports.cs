// Stands in for the export types of the receiver vendor's native SDK DLL that IxroVo wraps:
// the record, manager, job, operation and inform-wall callback classes (*Win_Export) and the
// SDK's global enums BelongingsState and DiscoveryWay. Plain structs, so pointers to them work
// in a 64-bit process.
using System.Runtime.InteropServices;

/// <summary>Discovery state of a receiver record; same numbers as IxroVo.BelongingsState.</summary>
internal enum BelongingsState : int
{
    BELONGS_VALIDATEING = 0,
    BELONGING_FINDED = 1,
    BELONGING_LOST = 2,
    RecordWaitingForReturnedInfo = 3,
    kDiscoveringState_AuthNeeded = 4,
    kDiscoveringState_AuthCompleted = 5,
}

/// <summary>How a receiver was found; same numbers as IxroVo.DiscoveryWay.</summary>
internal enum DiscoveryWay : int
{
    eUNKNOWN = 0,
    Lan = 1,
    Cloud = 2,
    kDiscoveryWay_TCPClient = 3,
}

namespace IxroVo
{
    [StructLayout(LayoutKind.Sequential)]
    public unsafe struct BelongingsRecordWin_Export
    {
        public bool m_bValid;
        public uint m_DefaultFeature;
        public uint m_SupportedFeatures;
        public uint m_WantedFeature;
        public uint m_FeatureOptions;
        public int m_Port;
        public int m_DeviceType;
        internal BelongingsState m_DiscoveringState;
        internal DiscoveryWay m_CommWay;
        public byte* m_UID;
        public int m_UIDLength;
        public byte* m_MAC;
        public int m_MACLength;
        public byte m_Attr;
        public bool xmppSupport;
        public int xfOptions;
        public uint wanIP;
        public ushort wanAuthPort;
        public ushort wanVideoPort;
        public ushort wanAudioPort;
        public void* DomainHandle;
        public uint m_Version;
        public uint VideoWidth;
        public uint VideoHeight;
        public uint UseHostVideoDim;
        public uint FPS;
        public uint Brightness;
        public uint Contrast;
        public uint Hue;
        public uint Saturation;
        public uint Website;
        public bool LiveStreamingFlag;
        /// <summary>The native ParamMap of play arguments.</summary>
        public void* m_PlayArgs;

        public void Copy(BelongingsRecordWin_Export* record)
        {
            this = *record;
        }

        /// <summary>A record is usable when it is marked valid and its identity lengths fit its buffers.</summary>
        public bool Validate()
        {
            return m_bValid && (m_UID != null || m_UIDLength == 0) && (m_MAC != null || m_MACLength == 0);
        }
    }

    public struct BelongingsManagerWin_Export { }

    public struct PMJobWin_Export { }

    public struct PMOperationWin_Export { }

    public struct NSInformWallCallback_Export { }
}
