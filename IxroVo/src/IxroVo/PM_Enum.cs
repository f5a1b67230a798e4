namespace IxroVo
{
    /// <summary>
    /// Discovery state of a receiver record. The numbers are those of the native BelongingsState,
    /// since BelongingsRecordManaged casts between the two by value. A record added by hand
    /// (BELONGS_VALIDATEING, Discovered, BelongsState.BS_ADDED) is still to be validated.
    /// </summary>
    public enum BelongingsState : int
    {
        BELONGS_VALIDATEING = 0,
        Discovered = 0,
        BELONGING_FINDED = 1,
        BELONGING_LOST = 2,
        RecordWaitingForReturnedInfo = 3,
        kDiscoveringState_AuthNeeded = 4,
        kDiscoveringState_AuthCompleted = 5,
    }

    public enum BelongsState : int
    {
        BS_ADDED = 0,
    }

    /// <summary>
    /// How a receiver was found: 0 by hand, 1 on the LAN (matched by address), 2 through the
    /// cloud (matched by jid). The numbers are those of the native DiscoveryWay.
    /// </summary>
    public enum DiscoveryWay : int
    {
        eUNKNOWN = 0,
        Lan = 1,
        eIp = 1,
        USB = 1,
        Cloud = 2,
        eZeroConf = 2,
        TCP = 2,
        kDiscoveryWay_TCPClient = 3,
    }

    /// <summary>
    /// "Status" of PM_Notification_Belongings_Scan_Status; 1 and 4 carry a record.
    /// </summary>
    public enum BelongsScanStatus : int
    {
        BS_WORKING = 0,
        BS_FINISHED = 2,
        BS_PROBING_DOMAIN_STARTED = 3,
        BS_PROBING_DOMAIN_INPROGRESS = 4,
        BS_PROBING_DOMAIN_STOPPED = 5,
    }

    public static class PMErrorCode
    {
        public const int PM_OK = 0;
    }

    /// <summary>
    /// "ErrorCode" of a PBC command or job reply; 0 is success.
    /// </summary>
    public enum PBC_ERROR_CODE : int
    {
        PBC_NETWORK_ERROR = -1,
        PBC_TARGET_BUSY = -2,
    }

    public enum PBCErrorCodeManaged : int
    {
        PBC_OK = 0,
    }

    /// <summary>
    /// Windows message and wParam values of a device change.
    /// </summary>
    public static class WindowsDef
    {
        public const int PM_WindowsDef_WM_DEVICECHANGE = 0x0219;
        public const int PM_WindowsDef_DBT_DEVICEARRIVAL = 0x8000;
        public const int PM_WindowsDef_DBT_DEVICEQUERYREMOVE = 0x8001;
        public const int PM_WindowsDef_DBT_DEVICEQUERYREMOVEFAILED = 0x8002;
        public const int PM_WindowsDef_DBT_DEVICEREMOVEPENDING = 0x8003;
        public const int PM_WindowsDef_DBT_DEVICEREMOVECOMPLETE = 0x8004;
    }

    public static class PMConstants
    {
        /// <summary>
        /// The display view ID sits in the free feature-option bits 16 to 23 (see PMFeatureOptions).
        /// </summary>
        public const int kFeatureOptionShiftDisplayView = 16;
    }

    public static partial class MediaEncoderManaged
    {
        /// <summary>
        /// Aspect codes: 1 is 4:3 pan, 2 is 4:3 letter, 3 is 16:10 and 4 is 16:9.
        /// </summary>
        public enum eAspectRatio : int
        {
            source4_3_in_16_9_Full = 1,
            source4_3_in_16_9_Letter = 2,
            source16_10_in_16_9 = 3,
            source16_9_Full = 4,
        }
    }

    public static partial class MediaServerManaged
    {
        public enum eMediaCommeuicationMode : int
        {
            enumStreamingMode = 0,
            enumConferenceControl = 1,
        }

        /// <summary>
        /// The numbers of NSSModel's FeatureState.
        /// </summary>
        public enum eMediaStatus : int
        {
            enumPlaying = 2,
        }
    }

    /// <summary>
    /// Bits of BelongingsRecordManaged.m_Attr (bit 0 means no login code is asked).
    /// </summary>
    public enum BelongingsAttr : uint
    {
        EN_BELONGING_ATTR_SELF_VIEW = 0x02,
    }

    public enum BelongingsAttribute : int
    {
        kBLAttr_Device = 0x04,
    }

    /// <summary>
    /// Feature IDs of a record's default, supported and wanted features: the PMFeatureType flags.
    /// </summary>
    public enum BelongingsDefaultFeature : uint
    {
        kBLDFeature_Contents = PMFeatureType.kFeatureTypeDesktopFlag,
        kBLDFeature_Control = PMFeatureType.kFeatureTypeConferenceInfoFlag,
        kBLDFeature_AudioInputOutput = PMFeatureType.kFeatureTypeAudioInputOutputFlag,
    }

    public static partial class PMContext
    {
        public enum BelongingsFeaturesEnum : uint
        {
            WantVideoCapture = PMFeatureType.kFeatureTypeCamFlag,
            WantAudioCapture = PMFeatureType.kFeatureTypeAudioInputOutputFlag,
        }
    }

    /// <summary>
    /// BelongingsRecordManaged.m_DeviceType values: those of PMDeviceType.
    /// </summary>
    public enum DeviceType : int
    {
        kDeviceType_Mac = PMDeviceType.kDevice_MacPC,
        kDeviceType_AVStation = PMDeviceType.kDevice_mDNSTxtV1Hdmi,
        kDeviceType_RTSPCamera = PMDeviceType.kDevice_mDNSTxtV1Camera,
    }

    /// <summary>
    /// Virtual UVC devices: 0 camera, 1 microphone, 2 speaker.
    /// </summary>
    public enum VirtualUVCDeviceType : uint
    {
        kVirtualUVCDeviceType_Speaker = 2,
    }

    /// <summary>
    /// The RTSP port a network camera serves its H.264 stream on.
    /// </summary>
    public enum RTSPVideoChannels : uint
    {
        kRTSPVideoCode_H264 = 554,
    }

    public static partial class PMEnums
    {
        public enum PM_ErrorCode : int
        {
            PM_ErrorCode_NoError = 0,
        }
    }

    public static partial class VFCC
    {
        public enum ADSF_VFC_Feature : uint
        {
            ADSF_VFC_FID_Config_Audio_OUT = PMFeatureType.kFeatureTypeAudioInputOutputFlag,
        }

        public enum ADSF_VFC_PBC_MATCH_Requirement : uint
        {
            ADSF_VFC_PBC_MATCH_Requirement_Least = PMFeatureRequirement.kFeatureRequireDefault,
        }
    }

    /// <summary>
    /// Notification names of the video stream processing configuration.
    /// </summary>
    public static class VSPConfig
    {
        public const string kVideoEncoderName = "PM_VSP_VSVideoEncoder_Name";
        public const string kFilterName = "PM_VSP_VSPFilter_Name";
        public const string kPMVideoEncoderOptionSetName = "PM_VS_VideoEncoder_OptionSet_PMPlayer";
    }

    public static class Notification
    {
        public const string kDisableAero = "Desktop_Win_Options_DisableAero";
    }

    public static class PMVideo_EncoderOptions
    {
        public const uint kPMVEO_Disable_DXVA2_MMX = 0x01;
    }

    public enum eVideoEncoderOptionFlags : int
    {
        VS_VIDEOENCODER_OPTION_COMPRESSION_LOWLATENCY = 0x01,
    }

    /// <summary>
    /// Rate control of the software encoder: constant quantizer or constant bitrate.
    /// </summary>
    public enum eVideoEncoderRateControl : int
    {
        VQP = 0,
        CBR = 1,
    }

    public enum MultiFrameHwAVC_RateControlMethod : int
    {
        kPMRC_Method_CBR = 1,
        kPMRC_Method_VBR = 2,
    }
}
