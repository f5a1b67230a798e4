namespace NSSModel
{
    // Names the windows compare NSSServer and PBCCommandAssistant values with.

    /// <summary>
    /// NSSServer.FeatureStatus: 1 starting, 2 running, 3 suspended, 5 stand-by. A multicast row plays from stand-by
    /// (STATUS_READY, as Play All's DISABLED) and is logged out unless idle, a state NSSServer never reports.
    /// </summary>
    public static class FeatureStatusDef
    {
        public const int READY = 1;
        public const int MIRRORING = 2;
        public const int DISABLED = 5;
        public const int STATUS_READY = 5;
        public const int STATUS_PLAY = 2;
        public const int STATUS_SUSPEND = 3;
        public const int STATUS_IDLE = 0;
    }

    /// <summary>NSSServer.ConnectStatus: 0 in (kNSSServer_In), 1 out.</summary>
    public static class ConnectStatusDef
    {
        public const int CONNECTED = 0;
        public const int DISCONNECTED = 1;
    }

    /// <summary>NSSServer.ConnectStatus as DocumentSharePanel reads it. The panel is built before the login, enables
    /// itself at NDS_NONE and disables itself (cancelling its waits) at NDS_CONNECTED: 0 logged in, 1 logged out.</summary>
    public enum E_NSSConnectionStatus { NDS_NONE = 0, NDS_CONNECTED = 1 }

    /// <summary>The type NSSServer raises DocumentShareEvent with.</summary>
    public enum E_DocumentShareType { NDSR_REQ_SHARE_FILE = 0, NDSR_CANCEL = 1 }

    /// <summary>The NSS error codes (IxroVo.NSSError's numbers).</summary>
    public enum E_NSSError
    {
        NSSERROR_NONE = 0, NSSERROR_GENERIC_ERROR = -1, NSSERROR_ARGUMENT_ERROR = -2, NSSERROR_JOINER_NOT_EXIST = -3,
        NSSERROR_PRESENTER_NOT_EXIST = -4, NSSERROR_FEATURE_NOT_SUPPORT = -5, NSSERROR_FEATURE_EXIT = -6,
        NSSERROR_OTHER_TASK_IN_PROGRESS = -7, NSSERROR_PRESENTER_EXIST = -8
    }

    /// <summary>The joiner's feature state: 2 presenting, 5 joined (none running).</summary>
    public enum JoinerStatus { kJoinerState_Presenting = 2, kJoinerState_Joined = 5 }

    /// <summary>PBCCommandAssistant.IssueTo's result and ExchangeID.</summary>
    public static class ErrorDef
    {
        public const int PM_SYSTEM_NO_ERROR = 0;
    }
    public enum CommandPriority { PRIORITY_FIRST = 0, PRIORITY_SECOND = 1 }

    /// <summary>Player option and property names.</summary>
    public static class Option
    {
        public const string kRateControl = "PM_VS_VideoEncoder_Option_RateControl";
        public const string kVideoEncoderOptionFlags = "PM_VS_VideoEncoder_Option_Flags";
    }
    public static class Property
    {
        public const string kHasMFX264 = "PM_Property_Encoder_HasMFX264";
    }

    /// <summary>Bits of a record's m_Attr (IxroVo.BelongingsAttr's): bit 0, no login code asked.</summary>
    public enum ServerAttrDef { ATTR_USER_PASSWORD = 0x01 }

    /// <summary>The feature a multicast record wants: the PC's desktop.</summary>
    public enum FeatureTypeDef : uint { PLAYER_FEATURE_SCREEN_CAST = IxroVo.PMFeatureType.kFeatureTypeDesktopFlag }

    /// <summary>From this receiver version on the back-channel switches are start arguments (as
    /// in NewAdminControlPanel's twin check).</summary>
    public enum NSSProtocolVersionDef : uint { MCAST_PROTOCOL_VERSION_MAJOR = 1, MCAST_PROTOCOL_VERSION_MINOR = 0 }

    /// <summary>A record's m_DeviceType for the receiver boxes.</summary>
    public enum BuyerType { RECEIVER = 4, BOOMERANG = 10 }
}
