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
}
