/*
 * Defines the player's shared codes as a notification delegate and enums with fixed integer
 * values: wall layouts and errors, feature options, types and requirements, conference roles and
 * statuses, error codes, task and player states, encoder settings, HID input, devices and
 * commands. PMFeatureOptions, PMEncoderConfigFlag, PMFeatureType and PMFeatureRequirement are bit
 * flags combined with OR, and the rest hold one value each. PMPlayerError, PMStream_AttributeSet
 * and PMDomainStatus give several names to one number, so such names compare equal and a switch
 * may list each number only once.
 */
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// Takes the payload as a dictionary of string keys to untyped values; the handler looks up
    /// each key and casts the value to the type it expects.
    /// </summary>
    public delegate void VirtualUVCNotificationHandler(Dictionary<string, object> theData);

    //iWall related enum & clas starts here
    public enum NSIWWallErrorCode : int
    {
        /// <summary>
        /// 0 is success and every other code but this one is negative, so a test of code &lt; 0
        /// does not count a frame not rendered as a failure, while code != kIWRC_NoErr does.
        /// </summary>
        kIWRC_NoFrameRendered = 0x00000001,
        kIWRC_NoErr = 0,
        kIWRC_LayoutTypeNotAdaptInformViews = -1,           ///<Layout type is not adapt inform views length. 
        kIWRC_LayoutTypeWrong = -2,                         ///<Layout type does not exist. 
        kIWRC_InitRenderingEngineFailed = -3,               ///<Error occur when initializing rendering engline
        kIWRC_RenderError = -4,                             ///<Error occur when rendering frame.
        kIWRC_NotReadyForRender = -5,
        kIWRC_BufferFull=-6,
        kIWRC_ViewNotFound=-7,
    }

    /// <summary>
    /// Values 1 to 12 equal the number of views in the layout, so (NSIWWallLayoutType)4 is
    /// kIWWL_FourView; a count above 12 casts to a value with no name.
    /// </summary>
    public enum NSIWWallLayoutType : int
    {
        kIWWL_Next = -2,
        kIWWL_Previous = -1,
        kIWWL_None=0,
        kIWWL_OneView=1,
        kIWWL_DualView=2,
        kIWWL_ThreeView=3,
        kIWWL_FourView=4,
        kIWWL_FiveView=5,
        kIWWL_SixView=6,
        kIWWL_SevenView=7,
        kIWWL_EightView=8,
        kIWWL_NightView=9,
        kIWWL_TenView=10,
        kIWWL_ElevenView=11,
        kIWWL_TwelveView=12
    };

    /// <summary>
    /// Bit flags, combined with OR into one uint and tested with AND. Bits 16 to 23 are free for a
    /// display view ID (PMConstants.kFeatureOptionShiftDisplayView): view 3 with audio gives (3
    /// &lt;&lt; 16) | 0x200 = 0x00030200, and (options &gt;&gt; 16) &amp; 0xFF returns 3.
    /// </summary>
    public enum PMFeatureOptions : uint
    {
        kFeatureOptionHIDControl = 0x00000001,
        kFeatureOptionAVSync = 0x00000002,
        kFeatureOptionKeymapUnicode = 0x00000004,
        kFeatureOption2AFrame1Packet = 0x00000008,
        kFeatureOptionCommand  = 0x00000010,
        kFeatureOptionData   = 0x00000020,
        kFeatureOptionEncoderMultiThread=0x00000080,
        kFeatureOptionHeadingVideo = 0x00000100,
        kFeatureOptionAudio = 0x00000200,
        kFeatureOptionHIDControl2 = 0x00000400,
        kFeatureOptionSelfConfigAVStream = 0x00000800,
        kFeatureOptionRtspSpecialMode = 0x00001000,
        kFeatureOptionHIDControl3 = 0x00002000,
        kFeatureOptionDisplayMode = 0x00004000,
        kFeatureOptionHIDControl4 = 0x00008000,
        kFeatureOptionHIDControl5 = 0x00000040,
        /// <summary>
        /// Bit 24, just above the display view byte, so it does not collide with a view ID that
        /// fits in 8 bits.
        /// </summary>
        kFeatureOptionInitAudioSuspend = 0x01000000
    };
    /// <summary>
    /// Same numbers as PMConferenceRoleType (1 Basic, 2 Adm, 3 Mix) but signed; an explicit cast
    /// between the two keeps the value.
    /// </summary>
    public enum NSSRoleType : int
    {
        kNSSRoleType_Basic = 1,
        kNSSRoleType_Adm = 2,
        kNSSRoleType_Mix = 3
    };

    public enum NSSError : int
    {
        kNSSError_NoError = 0,
        kNSSErrorCode_GenericError = -1,
        kNSSErrorCode_ArgError = -2,
        kNSSErrorCode_JoinerNotExist = -3,
        kNSSErrorCode_PresenterNotExist = -4,
        kNSSErrorCode_FeatureNotSupport = -5,
        kNSSErrorCode_FeatureExist = -6,
        kNSSErrorCode_OtherTaskInprogress = -7,
        kNSSErrorCode_PresenterExist = -8,
        kNSSErrorCode_TimeOut = -9,
        kNSSErrorCode_SendCommandFailed = -10,
        kNSSErrorCode_AcquireDisplayViewFailed = -11,
        kNSSErrorCode_ChangeDisplayModeFailed = -12
    };

    /// <summary>
    /// A separate code space from NSSError: -4 is kError_FeatureExist here but
    /// kNSSErrorCode_PresenterNotExist there, so compare a code only with its own enum. -1 and -2
    /// have no name here, and ToString gives them as bare numbers.
    /// </summary>
    public enum PMError : int
    {
        kError_Success = 0,
        kError_NotSupport = -3,
        kError_FeatureExist = -4,
        kError_FeatureNotRunning = -5
    };

    public enum PMConferenceRoleType:uint
    {
        kRoleBasic=1,
        kRoleAdm=2,
        kRoleMix=3
    };

    /// <summary>
    /// Numbering starts at 1, so an unset field of this type holds 0, which matches no status.
    /// </summary>
    public enum PMConferenceStatus:uint
    {
        kJoinerNew=1,
        kJoinerLeave=2,
        kJoinerChangeAttribute=3
    };

    /// <summary>
    /// Numbered implicitly from 0 in declaration order: kPMSError_PeerUnreachable is 2,
    /// kPMSError_PeerNotAccept 18, kPMSError_AuthenticationFailed 19 and the last,
    /// kPM_Player_Error_ParameterNoRecord, 32. Inserting a member above the aliases shifts every
    /// later code, and the aliases, set from member names, move with them.
    /// </summary>
    public enum PMPlayerError:int
    {
        kPMSError_NoError,
        kPMSError_FeatureNotSupport,
        kPMSError_PeerUnreachable,
        kPMSError_PeerUnreachableErrorCode0Connect,
        kPMSError_PeerUnreachableErrorCode1WriteAuthHeader,
        kPMSError_PeerUnreachableErrorCode2WriteAuthBody,
        kPMSError_PeerUnreachableErrorCode3ReadAuthHeader,
        kPMSError_PeerUnreachableErrorCode4ReadAuthBody,
        kPMSError_PeerUnreachableErrorCode5SetupChannels,
        kPMSError_PeerUnreachableErrorCode10PlayMediaSetupChannels,
        kPMSError_PeerUnreachableErrorCode11BroadcastMediaSetupChannels,
        kPMSError_PeerUnreachableErrorCode20HelperServiceCreateChannel,
        kPMSError_PeerUnreachableErrorCode21HelperServiceWriteCmdBody,
        kPMSError_PeerUnreachableErrorCode22HelperServiceReadCmdHeader,
        kPMSError_PeerUnreachableErrorCode23HelperServiceReadCmdBody,
        kPMSError_PeerUnreachableErrorCode30CmdManagerWriteCmdBody,
        kPMSError_PeerUnreachableErrorCode31CmdManagerReadCmdHeader,
        kPMSError_PeerUnreachableErrorCode32CmdManagerReadCmdBody,
        kPMSError_PeerNotAccept,
        kPMSError_AuthenticationFailed,
        kPMSError_Command_HandlerNotFound,
        kPMSError_Command_ParseError,
        kPMSError_OtherError,
        kPMSError_PeerNotAccept_MaxClient,
        kPMSError_PeerNotAccept_FeatureExist,
        kPMSError_Channel_Block,
        kPMSError_PeerNotAccept_JoinerExist,
        kPMSError_PeerNotAccept_NotCompatible,
        kPMSError_SystemBusy,
        kPMSError_FeatureLimitation,
        kPMSError_PeerNotAccept_NotAllow,
        kPMSError_NoDisplayView,
        kPM_Player_Error_ParameterNoRecord,
        // Other names callers use for the codes above.
        kPM_Player_Error_NoError = kPMSError_NoError,
        NoError = kPMSError_NoError,
        None = kPMSError_NoError,
        NO_ERROR = kPMSError_NoError,
        PMPLAYER_SEC_NO_ERROR = kPMSError_NoError,
        /// <summary>
        /// Aliases share numbers, so NetworkTimeout == kPMSError_PeerUnreachable is true, and
        /// ToString on a shared number may return any of its names.
        /// </summary>
        NetworkTimeout = kPMSError_PeerUnreachable,
        DiscoverDomainFailed = kPMSError_PeerUnreachableErrorCode0Connect,
        DiscoverFailed = kPMSError_PeerUnreachableErrorCode1WriteAuthHeader,
        ConnectFailed = kPMSError_PeerUnreachableErrorCode2WriteAuthBody,
        NegotialeFailed = kPMSError_PeerUnreachableErrorCode3ReadAuthHeader,
        NeedAuthentication = kPMSError_PeerUnreachableErrorCode4ReadAuthBody,
        NetworkSpeedTooSlow = kPMSError_PeerUnreachableErrorCode5SetupChannels,
        CannotLinkCastPod = kPMSError_PeerUnreachableErrorCode10PlayMediaSetupChannels,
        VersonLowError = kPMSError_PeerUnreachableErrorCode11BroadcastMediaSetupChannels,
        DuplicateUUID = kPMSError_PeerUnreachableErrorCode20HelperServiceCreateChannel,
        NoSpaceIP = kPMSError_PeerUnreachableErrorCode21HelperServiceWriteCmdBody,
        FileTransferBusy = kPMSError_PeerUnreachableErrorCode22HelperServiceReadCmdHeader,
        MirageConnectionError = kPMSError_PeerUnreachableErrorCode23HelperServiceReadCmdBody,
        MirageOperationError = kPMSError_PeerUnreachableErrorCode30CmdManagerWriteCmdBody,
        CommunicationError = kPMSError_PeerUnreachableErrorCode31CmdManagerReadCmdHeader,
        VideoSourceBusy = kPMSError_PeerUnreachableErrorCode32CmdManagerReadCmdBody,
        /// <summary>
        /// This AuthenticationFailed is 18, the number of kPMSError_PeerNotAccept, while
        /// kPMSError_AuthenticationFailed is 19 and equals Unauthorized; the result
        /// PMPlayerManaged.Connect returns when no session opens therefore compares equal to
        /// Unauthorized, not to AuthenticationFailed.
        /// </summary>
        AuthenticationFailed = kPMSError_PeerNotAccept,
        Unauthorized = kPMSError_AuthenticationFailed,
        RejectConnectForMaxClient = kPMSError_PeerNotAccept_MaxClient,
        ConnectionBusy = kPMSError_SystemBusy,
        kPMSError_PeerBusy = kPMSError_SystemBusy,
        kPM_Player_Error_Busy = kPMSError_SystemBusy,
        VersionIncompatible = kPMSError_PeerNotAccept_NotCompatible,
        kPMPlayerError_VersionNotCompatible = kPMSError_PeerNotAccept_NotCompatible,
        kPM_Player_ForbiddenConn = kPMSError_PeerNotAccept_NotCompatible,
        ViolatePolicy = kPMSError_PeerNotAccept_NotAllow,
        kPMSError_NotAllow = kPMSError_PeerNotAccept_NotAllow
    };

    /// <summary>
    /// Implicit from 0, so kStateDone is 5 and kStateSummaryInfo 7; an unset field reads as
    /// kStateUninit.
    /// </summary>
    public enum PMTaskState:int
    {
        kStateUninit=0,
        kStateInit,
        kStateStarted,
        kStateStopped,
        kStateNewInfo,
        kStateDone,
        kStateError,
        kStateSummaryInfo
    };

    /// <summary>
    /// Bit mask of which encoder settings a configuration carries: bitrate plus vbv max bitrate is
    /// 0x02 | 0x80 = 0x82. Test with (flags &amp; kVEConfig_bitrate) != 0; HasFlag(kVEConfigNone)
    /// is true for any value, since it is 0.
    /// </summary>
    public enum PMEncoderConfigFlag:int
    {
        kVEConfigNone=0,
        kVEConfigRateControlMode = 0x00000001,           /**< rate control mode        */
        kVEConfig_bitrate = 0x00000002,                   /**< bitrate    */
        kVEConfig_qp_constant = 0x00000004,         /**< constant quantizer  */
        kVEConfig_ip_factor = 0x00000008,                 /**< ip factor   */
        kVEConfig_pb_factor = 0x00000010,                 /**< pb factor  */
        kVEConfig_rf_constant = 0x00000020,               /**< rf   */
        kVEConfig_vbv_buffer_size = 0x00000040,         /**< vbv buffer size   */
        kVEConfig_vbv_max_bitrate = 0x00000080,           /**< vbv max bitrate   */
        kVEConfig_intra_refresh = 0x00000100,             /**< intra refresh   */
        kVEConfig_deblocking = 0x00000200,                /**< deblocker    */
        kVEConfig_bSliceThread = 0x00000400,              /**< slice thread   */
        kVEConfig_nThread = 0x00000800,                   /**< slice number  */
        kVEConfig_TuneType = 0x00001000,                  /**< tune type   */
        kVEConfig_SpeedType = 0x00002000,                 /**< speed type   */
        kVEConfig_ProfileType = 0x00004000                /**< profile type */       
    };

    /// <summary>
    /// Feature kinds as OR-able bits: desktop plus conference info is 0x81.
    /// BelongingsDefaultFeature, PMContext.BelongingsFeaturesEnum and VFCC.ADSF_VFC_Feature take
    /// their values from these members, so renumbering one renumbers them too.
    /// </summary>
    public enum PMFeatureType:uint
    {
        kFeatureTypeNoneFlag          = 0x00000000,        ///< No input source is specified
        kFeatureTypeDesktopFlag       = 0x00000001,        ///< Desktop
        kFeatureTypeCamFlag           = 0x00000002,        ///< Video input
        kFeatureTypePushDesktopFlag   = 0x00000004,        ///< Pust Desktop
        kFeatureTypePushCamFlag       = 0x00000008,        ///< Push Cam
        kFeatureTypeDTVFlag           = 0x00000010,
        kFeatureTypeGrabberFlag       = 0x00000020,        ///< Framegrabber
        kFeatureTypeImageCastFlag     = 0x00000040,        ///< Image cast
        kFeatureTypeConferenceInfoFlag= 0x00000080,        ///< Conference information mode.
        kFeatureTypeFileTransporterFlag=0x00000100,        ///< File Transporter
        kFeatureTypeOnlyRXFlag        =0x00000200,         ///< Only Receive audio video data.Transmit control message
        kFeatureTypePhotoSessionFlag  =0x00000400,
        kFeatureTypeDesktopCopyFlag   =0x00000800,
        kFeatureTypeAudioInputOutputFlag=0x00001000
    };

    /// <summary>
    /// Bits grouped by kind: containers 0x1 to 0x4, the video codec 0x100, audio codecs 0x1000 and
    /// 0x2000. MPEG-TS with H.264 and AAC is 0x2102; 0 asks for nothing, and VFCC's least-match
    /// requirement is set to it.
    /// </summary>
    public enum PMFeatureRequirement:uint
    {
        kFeatureRequireDefault=0x00000000,
        kFeatureRequireVideoContainerES=0x00000001,
        kFeatureRequireVideoContainerMPEGTS=0x00000002,
        kFeatureRequireVideoContainerMJPEG=0x00000004,
        kFeatureRequireVideoCodecH264=0x00000100,
        kFeatureRequireAudioCodecPCM=0x00001000,
        kFeatureRequireAudioCodecAAC=0x00002000
    };

    /// <summary>
    /// Starts at 1 and counts up, so kCP_PBC_Stopped is 8 and PMCheckPointType_VirtualDisplayOpen
    /// 9.
    /// </summary>
    public enum PMCheckPointType:int
    {
        kCP_PMS_Inited=1,
        kCP_PMS_ServiceStarted,
        kCP_PMS_ServiceStopped,
        kCP_First_iFrame_Start,
        kCP_First_iFrame_Received,
        kCP_First_Feature_Stopped,
        kCP_First_Feature_Wait,
        kCP_PBC_Stopped,
        PMCheckPointType_VirtualDisplayOpen,
    }

    /// <summary>
    /// Three values, 1 to 3; the later names are aliases, the presentation ones equal to 1 and the
    /// video ones to 2, and kStreamAS_VideoDimension (3) has none.
    /// </summary>
    public enum PMStream_AttributeSet :int
    {
        kStreamAS_Presentation=1,
        kStreamAS_Video,
        kStreamAS_VideoDimension,
        kPresentationMode = kStreamAS_Presentation,
        TEXT_MODE = kStreamAS_Presentation,
        PM_BetterQualityHighLatency = kStreamAS_Presentation,
        kVideoMode = kStreamAS_Video,
        VIDEOTEXT_MODE = kStreamAS_Video,
        PM_LowLatency = kStreamAS_Video,
    }

    public enum PMMsgDataExchangeType : int
    {
        kOne2One=0,
    }
    public enum PMHIDKey : int
    {
        kKBWINKEY=0,
        kKBARROW_UP,
        kKBARROW_DOWN,
        kKBARROW_LEFT,
        kKBARROW_RIGHT,
        kKBCONTROL,
        kKBALTGR,    
        kKBINSERT,   
        kKBDELETE,   
        kKBHOME,     
        kKBEND,      
        kKBPAGE_UP,  
        kKBPAGE_DOWN,
        kKBPRINT_SCREEN,/**< "Print Screen" key */
        kKBSCROLL_LOCK,
        kKBPAUSE,
        kKBENTER
    }

    public enum PMHIDType : int
    {
        kTypeNone=0,
        kTypeMouse=1,
        kTypeKeyboard=2,
        kTypeRC=3,
        kTypeTouch=4,
        kTypeTouchPad=5
    }

    /// <summary>
    /// Implicit from 0: mouse 0 to 7 and double click 15, keyboard key down 8 and up 9, remote 10
    /// to 12, special key down 13 and up 14, touch 16 to 18.
    /// </summary>
    public enum PMHIDAction : int
    {
        kAMOUSE_MOVE = 0,
        kAMOUSE_LEFT_BUTTON_DOWN,
        kAMOUSE_LEFT_BUTTON_UP,
        kAMOUSE_RIGHT_BUTTON_DOWN,
        kAMOUSE_RIGHT_BUTTON_UP,
        kAMOUSE_MIDDLE_BUTTON_DOWN,
        kAMOUSE_MIDDLE_BUTTON_UP,
        kAMOUSE_WHEEL,
        kAKEYBOARD_KEYDOWN,
        kAKEYBOARD_KEYUP,
        kARC_PGUP,                 
        kARC_PGDN,                 
        kARC_SLIDESHOW,
        kAKEYBOARD_SPECIAL_KEYDOWN,
        kAKEYBOARD_SPECIAL_KEYUP,
        kAMOUSE_DOUBLE_CLICK,
        kATOUCH_MOVE,
        kATOUCH_DOWN,
        kATOUCH_UP
    }
    /// <summary>
    /// Counts from 1000 to kState_OutSession at 1009, a range that shares no number with
    /// PMTaskState's 0 to 7.
    /// </summary>
    public enum PMState:int
    {
        kState_Uninit=1000,
        kState_Init,
        kState_Running,
        kState_Stopping,
        kState_Stopped,
        kState_Paused,
        kState_Exception,
        kState_Exit,
        kState_InSession,
        kState_OutSession,
    }

    /// <summary>
    /// Explicit values with 14 left unnamed; kDevice_Unknown is 0xFFFF (65535). DeviceType takes 5,
    /// 15 and 16 from here.
    /// </summary>
    public enum PMDeviceType : int
    {
        kDevice_iPad = 0,
        kDevice_iPad2 = 1,
        kDevice_iPhone = 2,
        kDevice_iPod_touch = 3,
        kDevice_WinPC = 4,
        kDevice_MacPC = 5,
        kDevice_LinuxDevice = 6,
        kDevice_RTD1185v1=7,
        kDevice_RTD1185v2=8,
        kDevice_AndroidPhone=9,
        kDevice_AndroidTablet=10,
        kDevice_Chrome=11,
        kDevice_HDMITx = 12,
        kDevice_EZCastmDNS = 13,
        kDevice_mDNSTxtV1Hdmi = 15,
        kDevice_mDNSTxtV1Camera = 16,
        kDevice_Unknown = 0xFFFF
    }
    /// <summary>
    /// Implicit from 0 to 4; the PM_DOMAIN_ aliases cover only 0 to 3, so
    /// kPMSLiveDomain_Error_UnAuthorized has no alias.
    /// </summary>
    public enum PMDomainStatus:int
    {
        kPMSLiveDomain_Out,
        kPMSLiveDomain_In,
        kPMSLiveDomain_LoginProgress,
        kPMSLiveDomain_LogoutProgress,
        kPMSLiveDomain_Error_UnAuthorized,
        PM_DOMAIN_DISABLE = kPMSLiveDomain_Out,
        PM_DOMAIN_ENABLE = kPMSLiveDomain_In,
        PM_DOMAIN_ENABLING = kPMSLiveDomain_LoginProgress,
        PM_DOMAIN_DISABLING = kPMSLiveDomain_LogoutProgress
    }
    public enum PMDS_Type:int
    {
        kDSType_Host=0,
        kDSType_Client=1
    }

    /// <summary>
    /// Values 2 to 99 are unnamed; a cast of any of them yields a value with no name.
    /// </summary>
    public enum PMCommandType : int
    {
        kCommand_PMS = 0,
        kCommand_Show = 1,
        kCommand_Feature_Specific = 100,
    }
}
