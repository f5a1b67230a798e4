namespace DraveRia
{
    // Names the windows compare AppSetting and NSSServer values with; the numbers are the ones
    // AppSetting stores and NSSServer reports.

    /// <summary>AppSetting.StreamingMode: 0 presentation, 1 video.</summary>
    public enum StreamingMode { MPEG4_MODE = 0, H264_SCREEN_SHARE_MODE = 1 }
    public enum StreamMode { PresentationMode = 0, VideoMode = 1 }

    /// <summary>AppSetting.AspectRatio as setAspectRatio sends it; 0 is the default (auto).</summary>
    public enum AspectRatio { kRatioDefault = 0, kRatioAuto = 0, FOURTHREE_PAN_SCAN = 1, FOURTHREE_LETTERBOX = 2, SIXTEENTEN = 3, SIXTEENNINE = 4, kRatioMax = 4 }
    public enum eRatio { Ration_4_3_letter = 2, Ration_16_10 = 3 }

    /// <summary>The resolution codes setResolution sends.</summary>
    public enum Resolution
    {
        NTSC_60 = 1, PAL_50, SC720x480, SC720x576, HD720x1280_50p, HD720x1280_60p, HD1080x1920_50i, HD1080x1920_60i,
        HD1080x1920_50p, HD1080x1920_60p, CG_800x600, CG_1024x768, CG_1280x800, CG_1280x1024, CG_1366x768
    }
    public enum eRes
    {
        NTSC = 1, PAL, r480P, r576P, r720P_50, r720P_60, r1080i_50, r1080i_60,
        r1080P_50, r1080P_60, r800X600, r1024X768, r1280X800, r1280X1024, r1366X768
    }

    /// <summary>NSSServer.FeatureStatus.</summary>
    public enum MirrorStatus { MIRROR_STATUS_STARTING = 1, MIRROR_STATUS_STARTED, MIRROR_STATUS_PAUSING, MIRROR_STATUS_STOPPING, MIRROR_STATUS_STOPPED }
    public enum NSSServer_RunningStatus { kRS_Sharing = 2 }

    /// <summary>NSSServer.CurrentControlMode: 0 basic, 1 conference control.</summary>
    public enum MirrorControlMode { MIRROR_CONTROL_MODE_JOINER = 0, MIRROR_CONTROL_MODE_ADM = 1 }

    /// <summary>NSSServer.ConnectStatus: 0 in, 1 out.</summary>
    public enum STATUS { STATUS_CONNECTED = 0, STATUS_WAITING = 1 }

    /// <summary>The JoinersChanged state: 0 added, 1 removed.</summary>
    public enum NSSServerEvents { kEventAdded = 0, kEventRemoved = 1 }

    /// <summary>The NSS error codes (IxroVo.NSSError's numbers).</summary>
    public enum NSSServerErrorEnum
    {
        kNSSERROR_GENERIC_ERROR = -1, kNSSERROR_ARGUMENT_ERROR = -2, kNSSERROR_JOINER_NOT_EXIST = -3, kNSSERROR_PRESENTER_NOT_EXIST = -4,
        kNSSERROR_FEATURE_NOT_SUPPORT = -5, kNSSERROR_FEATURE_EXIT = -6, kNSSERROR_OTHER_TASK_IN_PROGRESS = -7, kNSSERROR_PRESENTER_EXIST = -8,
        kNSSERROR_FAILED_TO_SEND_COMMAND = -10
    }

    public enum eBoolType { False = 0, True = 1 }

    /// <summary>The joiner's preview feature state: 2 running, 5 none.</summary>
    public enum eJoinerStatus { kJS_StartPriview = 2, kJS_StopPriview = 5 }

    /// <summary>InitWindow.m_AdminPanelMode (an int): 0 simple compact, 1 new expand.</summary>
    public static class eAdminPanelMode
    {
        public const int MIRROR_MODE = 0;
        public const int FULL_FLEDGE_MODE = 1;
    }

    /// <summary>IxroVo.NSSError's codes as the int case labels the admin panels' ShowNSSError switches on.</summary>
    public static class NSSError
    {
        public const int kNSSError_Generic = (int)IxroVo.NSSError.kNSSErrorCode_GenericError;
        public const int kNSSError_Argument = (int)IxroVo.NSSError.kNSSErrorCode_ArgError;
        public const int kNSSError_JoinerNotExist = (int)IxroVo.NSSError.kNSSErrorCode_JoinerNotExist;
        public const int kNSSError_PresenterNotExist = (int)IxroVo.NSSError.kNSSErrorCode_PresenterNotExist;
        public const int kNSSError_FeatureNotSupport = (int)IxroVo.NSSError.kNSSErrorCode_FeatureNotSupport;
        public const int kNSSError_FeatureExist = (int)IxroVo.NSSError.kNSSErrorCode_FeatureExist;
        public const int kNSSError_OtherTaskInProgress = (int)IxroVo.NSSError.kNSSErrorCode_OtherTaskInprogress;
        public const int kNSSError_PresenterExist = (int)IxroVo.NSSError.kNSSErrorCode_PresenterExist;
    }

    /// <summary>IxroVo.PMError's success code as the int the encoder settings compare with.</summary>
    public static class PMError
    {
        public const int PMError_NoError = (int)IxroVo.PMError.kError_Success;
    }
}
