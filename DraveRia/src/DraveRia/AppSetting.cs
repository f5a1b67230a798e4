/*
 * Holds one screen-sharing application's settings (mirroring, aspect ratio, encoder, file sharing,
 * pairing, language, discovery) and moves them between a Functions.ini file in the UI folder, a
 * per-user registry key and memory. The constructor fills in defaults through Reset2Default.
 * LoadSetting then applies the ini values first and lets registry values override them, but only
 * when the stored AutoSave flag is on. SaveSetting either writes those values back or removes
 * them, depending on AutoSave. The property setters raise typed change events only when a value
 * really changes. A lazily created shared instance backs the attached-display helpers, which need
 * its key path already set, as LoadSetting does.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using static DraveRia.Utility;

namespace DraveRia
{
    /// <summary>
    /// Row data for an attendee list: two display names and an image source, with no behaviour of
    /// its own.
    /// </summary>
    public class NewAttendeeInfoForListBox
    {
        public string JoinerName { get; set; }
        public string AttendListJoinerName { get; set; }
        public ImageSource InfoPicPath { get; set; }
    }

    /// <summary>
    /// Styling values for a list box row: colours are held as strings, and the corner radius and
    /// border thickness as whole numbers.
    /// </summary>
    public class UIInfoForListBox
    {
        public string SelectedBorder { get; set; }
        public string SelectedBackground { get; set; }
        public string MouseOverBorder { get; set; }
        public string MouseOverBackground { get; set; }
        public string TextColor { get; set; }
        public int BorderCornerRadius { get; set; }
        public int BorderThickness { get; set; }
    }

    /// <summary>
    /// One object carries every setting. Only the properties with events notify listeners; the many
    /// public fields are read and written directly by LoadSetting, SaveSetting, Reset2Default and
    /// other callers.
    /// </summary>
    public class AppSetting
    {
        /// <summary>
        /// Kresolutionvga takes the value 1 implicitly.
        /// </summary>
        public enum kResolutionType
        {
            kAppSetting_ResolutionHDMI = 0,
            kAppSetting_ResolutionVGA
        }

        /// <summary>
        /// Any handlers are attached only after construction, so the property writes inside
        /// Reset2Default raise no events here.
        /// </summary>
        public AppSetting(string RegKey)
        {
            m_RegKey = RegKey;
            Reset2Default(this);
        }

        /// <summary>
        /// Backing field for AutoSave. Its event is declared further down with PreviewTimeChanged.
        /// </summary>
        bool m_bAutoSave;

        int m_MirrorMode;
        public delegate void MirrorModeChangedEventHandler(object Sender, int oldValue, int newValue);
        public event MirrorModeChangedEventHandler MirrorModeChanged;
        /// <summary>
        /// If the value is equal, the setter returns early and raises nothing. Otherwise it stores
        /// the value before raising, so a handler that reads MirrorMode already sees the new value.
        /// Example: going from 0 to 1 raises (this, 0, 1), and setting 1 again raises nothing.
        /// </summary>
        public int MirrorMode
        {
            get { return m_MirrorMode; }
            set
            {
                if (m_MirrorMode == value) return;
                int oldValue = m_MirrorMode;

                m_MirrorMode = value;
                // The event field is null while nobody is subscribed, hence the check before
                // invoking.
                if (MirrorModeChanged != null) MirrorModeChanged(this, oldValue, value);
            }
        }

        int m_MirrorDisplay;
        public delegate void MirrorDisplayChangedEventHandler(object Sender, int oldValue, int newValue);
        public event MirrorDisplayChangedEventHandler MirrorDisplayChanged;
        /// <summary>
        /// Same compare, store, notify pattern as MirrorMode. LoadSetting only sets it on the
        /// mirror branch, not in extend mode.
        /// </summary>
        public int MirrorDisplay
        {
            get { return m_MirrorDisplay; }
            set
            {
                if (m_MirrorDisplay == value) return;
                int oldValue = m_MirrorDisplay;

                m_MirrorDisplay = value;
                if (MirrorDisplayChanged != null) MirrorDisplayChanged(this, oldValue, value);
            }
        }

        int m_StreamingMode;
        public delegate void StreamingModeChangedEventHandler(object Sender, int oldValue, int newValue);
        public event StreamingModeChangedEventHandler StreamingModeChanged;
        /// <summary>
        /// Same pattern. Reset2Default puts it back to 0, and neither LoadSetting nor SaveSetting
        /// stores it.
        /// </summary>
        public int StreamingMode
        {
            get { return m_StreamingMode; }
            set
            {
                if (m_StreamingMode == value) return;
                int oldValue = m_StreamingMode;

                m_StreamingMode = value;
                if (StreamingModeChanged != null) StreamingModeChanged(this, oldValue, value);
            }
        }

        int m_ResolutionIndex;
        public delegate void ResolutionIndexChangedEventHandler(object Sender, int oldValue, int newValue);
        public event ResolutionIndexChangedEventHandler ResolutionIndexChanged;
        /// <summary>
        /// Same pattern, and it is not written by any load, save or reset code in this class.
        /// </summary>
        public int ResolutionIndex
        {
            get { return m_ResolutionIndex; }
            set
            {
                if (m_ResolutionIndex == value) return;
                int oldValue = m_ResolutionIndex;


                m_ResolutionIndex = value;
                if (ResolutionIndexChanged != null) ResolutionIndexChanged(this, oldValue, value);
            }
        }

        int m_ResolutionType;
        public delegate void ResolutionTypeChangedEventHandler(object Sender, int oldValue, int newValue);
        public event ResolutionTypeChangedEventHandler ResolutionTypeChanged;
        /// <summary>
        /// Same pattern as the other int properties, and untouched by load, save and reset.
        /// </summary>
        public int ResolutionType
        {
            get { return m_ResolutionType; }
            set
            {
                if (m_ResolutionType == value) return;
                int oldValue = m_ResolutionType;

                m_ResolutionType = value;
                if (ResolutionTypeChanged != null) ResolutionTypeChanged(this, oldValue, value);
            }
        }

        /// <summary>
        /// Backing field for AspectRatio, spelled as it stands.
        /// </summary>
        int m_AspectRation;
        public delegate void AspectRatioChangedEventHandler(object Sender, int oldValue, int newValue);
        public event AspectRatioChangedEventHandler AspectRatioChanged;
        public int AspectRatio
        {
            get { return m_AspectRation; }
            set
            {
                if (m_AspectRation == value) return;
                int oldValue = m_AspectRation;

                m_AspectRation = value;
                if (AspectRatioChanged != null) AspectRatioChanged(this, oldValue, value);
            }
        }

        /// <summary>
        /// Starts true, and Reset2Default also sets true, so construction leaves it unchanged.
        /// </summary>
        bool m_bAutoRatio = true;
        public delegate void AutoRatioChangedEventHandler(object Sender, bool oldValue, bool newValue);
        public event AutoRatioChangedEventHandler AutoRatioChanged;
        public bool AutoRatio
        {
            get { return m_bAutoRatio; }
            set
            {
                if (m_bAutoRatio == value) return;
                bool oldValue = m_bAutoRatio;

                m_bAutoRatio = value;
                if (AutoRatioChanged != null) AutoRatioChanged(this, oldValue, value);
            }
        }

        bool m_bAutoAdj;
        public delegate void AutoAdjChangedEventHandler(object Sender, bool oldValue, bool newValue);
        public event AutoAdjChangedEventHandler AutoAdjChanged;
        public bool AutoAdj
        {
            get { return m_bAutoAdj; }
            set
            {
                if (m_bAutoAdj == value) return;
                bool oldValue = m_bAutoAdj;

                m_bAutoAdj = value;
                if (AutoAdjChanged != null) AutoAdjChanged(this, oldValue, value);
            }
        }

        /// <summary>
        /// This flag steers both persistence paths. With it on, SaveSetting writes the full set of
        /// values and LoadSetting reads them back. With it off, SaveSetting deletes them and
        /// LoadSetting reads only Language.
        /// </summary>
        public bool AutoSave
        {
            get { return m_bAutoSave; }
            set
            {
                if (m_bAutoSave == value) return;
                bool oldValue = m_bAutoSave;

                m_bAutoSave = value;
                if (AutoSaveChanged != null) AutoSaveChanged(this, oldValue, value);
            }
        }

        /// <summary>
        /// Starts at 1, but LoadSetting's ini read falls back to 0 when the key is absent, so a
        /// loaded setting usually ends at 0 unless configured.
        /// </summary>
        int m_PreviewTime = 1;
        public int PreviewTime
        {
            get { return m_PreviewTime; }
            set
            {
                if (m_PreviewTime == value) return;
                int oldValue = m_PreviewTime;

                m_PreviewTime = value;
                if (PreviewTimeChanged != null) PreviewTimeChanged(this, oldValue, value);
            }
        }

        /// <summary>
        /// Unlike the properties above, the setter only stores the value and raises no event. The
        /// initial value matches the ini fallback in LoadSetting.
        /// </summary>
        long m_DocShareFileSizeLimit = 10485760;
        public long DocShareFileSizeLimit
        {
            get { return m_DocShareFileSizeLimit; }
            set
            {
                if (m_DocShareFileSizeLimit == value) return;
                long oldValue = m_DocShareFileSizeLimit;

                m_DocShareFileSizeLimit = value;
            }
        }

        /// <summary>
        /// Store-only setter as well. The initial 5 matches the ini fallback.
        /// </summary>
        int m_DocShareCountLimit = 5;
        public int DocShareCountLimit
        {
            get { return m_DocShareCountLimit; }
            set
            {
                if (m_DocShareCountLimit == value) return;
                int oldValue = m_DocShareCountLimit;

                m_DocShareCountLimit = value;
            }
        }

        /// <summary>
        /// These events belong to AutoSave and PreviewTime. Declaring them after the properties is
        /// legal in C#.
        /// </summary>
        public delegate void AutoSaveChangedEventHandler(object Sender, bool oldValue, bool newValue);
        public event AutoSaveChangedEventHandler AutoSaveChanged;

        public delegate void PreviewTimeChangedEventHandler(object Sender, int oldValue, int newValue);
        public event PreviewTimeChangedEventHandler PreviewTimeChanged;
        /// <summary>
        /// The value 35 also appears in Reset2Default and as the registry fallback in LoadSetting.
        /// </summary>
        public int m_iFPSConstraint = 35;

        /// <summary>
        /// Starts at -1, as in Reset2Default, but LoadSetting reads the registry with a fallback of
        /// 0.
        /// </summary>
        public int m_iEO_BitRate = -1;
        /// <summary>
        /// LoadSetting forces this to true on Windows 8 and later, whatever the registry holds.
        /// </summary>
        public bool m_bDisableOverlayBlending = true;

        public string m_FileSharePinCode = "";
        public string m_FileShareRootPath = "";

        // Encoder
        public int m_iBitRate = -1;
        /// <summary>
        /// Reset2Default restores -1 to each of these encoder fields. SaveSetting writes none of
        /// them to the registry.
        /// </summary>
        public int m_iQP = -1;
        public float m_fIpratio = -1;
        public float m_fPbratio = -1;
        public int m_iVBVMaxRate = -1;
        public int m_iVBVBufferSize = -1;
        public float m_fCRF = -1;
        public int m_iIntraRefresh = -1;
        public int m_iDeblocking = -1;
        public int m_iThreadNum = -1;
        /// <summary>
        /// Created empty, and nothing in this class fills it.
        /// </summary>
        public List<DrivesPool> m_listDrivesPool = new List<DrivesPool>();

        //Server
        public string m_RadioBand = "2.4 GHz";
        /// <summary>
        /// Reset2Default clears it to an empty string, and it is never persisted here.
        /// </summary>
        public string strAdmPwd = "";
        public string m_sLogPath = string.Empty;

        /// <summary>
        /// Reset2Default does not touch the role or the two pairing objects below, so a reset keeps
        /// them.
        /// </summary>
        public eRole m_erRole = eRole.None;
        public PairingSetting m_psSetting = new PairingSetting();
        public PairingRecord m_prRecord = new PairingRecord();

        public string m_strUpdateUrl = string.Empty;

        /// <summary>
        /// Static, so the value is shared by every instance. LoadSetting overwrites it from the ini
        /// file on each call.
        /// </summary>
        public static int m_EncoderMode = 2;
        public static int m_RemoteCursorMode = 1;

        /// <summary>
        /// Fallback language code. LoadSetting keeps it when the registry has no Language value and
        /// AutoSave is off.
        /// </summary>
        public string m_LanCode = "0409";
        // The port of records made here by hand, as the other hand-made records use.
        public int PlaybackPort = 6618;
        /// <summary>
        /// LoadSetting replaces this from the ini key AllowConnectFormerRx, whose fallback of 1
        /// keeps it true.
        /// </summary>
        public bool AllowConnectFormerRx = true;

        /// <summary>
        /// Exposes the key path used by SaveSetting. LoadSetting overwrites it with a fixed path,
        /// so a value set here before loading does not survive.
        /// </summary>
        public string RegistryKey
        {
            set
            {
                m_RegKey = value;
            }
            get
            {
                return m_RegKey;
            }
        }

        #region Setting in EncoderPack
        /// <summary>
        /// When AutoSave is on, the registry restores some of these (hardware encoder, profile,
        /// back channel, cursor, file share, scale down, presentation mode). The index fields are
        /// only reset.
        /// </summary>
        public int m_iHWEncIdx;
        public bool m_bEnableHWEncoder;
        public int m_iEO_ProfileIdx;
        public bool m_bUSBBackChannelEnable;
        public bool m_bRemoteCursorEnable;
        public bool m_bPowerPointPresentationMode;
        public bool m_bFileShareEnable;
        public bool m_bAutoScaleDown;

        public int m_iProfileIdx;
        public int m_iPresetIdx;
        public int m_iTuneIdx;
        public int m_iModeIdx;
        public int m_iUseSlicedThreadIdx;

        public int m_AdmControlPanelScheme;
        #endregion

        #region setting from reg.
        /// <summary>
        /// Created on first request by GetDefaultSetting and dropped by ReleaseDefaultSetting.
        /// </summary>
        static AppSetting g_DefaultSetting = null;
        #endregion

        // Server user capture mode, normal, screen share, hybrid, mirror
        public bool m_bDisableAero;
        public Utility.eScreenShareMode m_essmMode;
        public Utility.ProfileData m_pdProfile;
        public bool m_bPairingWizard;
        public bool m_bUse5g;
        public bool m_bDebug;
        public bool m_bLogFile;
        public bool m_bMultiInstance;

        public bool AllowDocShareControl;

        /// <summary>
        /// Cast to int so it can be stored and read as a plain registry or ini number.
        /// </summary>
        public int m_DiscoveryMode = (int)DiscoveryMode.DiscoveryMode_Excluded;

        public bool MixMode;

        /// <summary>
        /// Lazily builds one instance with a null key path and returns that same instance until
        /// ReleaseDefaultSetting clears it.
        /// </summary>
        public static AppSetting GetDefaultSetting()
        {
            if (g_DefaultSetting != null) return g_DefaultSetting;
            g_DefaultSetting = new AppSetting(null);
            return g_DefaultSetting;
        }

        /// <summary>
        /// After this, the next GetDefaultSetting call builds a fresh instance with defaults and a
        /// null key path.
        /// </summary>
        public static void ReleaseDefaultSetting()
        {
            if (g_DefaultSetting != null) g_DefaultSetting = null;
        }

        private string m_RegKey;
        private string m_JoinerID;

        public string m_FontFamily;
        public int SupportMode;

        public bool ConferenceHost;
        public bool CameraCapture;
        public bool ScreenShare;
        public bool SpeakerPhone;

        public string JoinerID
        {
            get
            {
                return m_JoinerID;
            }
            set
            {
                m_JoinerID = value;
            }
        }

        /// <summary>
        /// Examples: version 6.1 gives false, 6.2 gives true (minor is at least 2), and 10.0 gives
        /// true (major above 6).
        /// </summary>
        public static bool IsWin8Above()
        {
            bool bWin8Above = false;
            System.OperatingSystem os = System.Environment.OSVersion;

            if ((os.Version.Major == 6) && (os.Version.Minor >= 2)) bWin8Above = true;
            else if (os.Version.Major > 6) bWin8Above = true;

            return bWin8Above;
        }

        /// <summary>
        /// Precedence runs in order. First comes the built-in default, then the ini value, then the
        /// registry value, and the registry step happens only when the stored AutoSave flag is
        /// true. Always returns true; failures show up as exceptions instead.
        /// </summary>
        public static bool LoadSetting(AppSetting Setting)
        {
            Microsoft.Win32.RegistryKey key = null;

            // Reads the ini through GetIniFile, whose third argument on each call below is the
            // value used when the entry is absent.
            GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Both named encoder modes turn presentation mode off, and any other mode leaves it as
            // it was. A stored PowerPointPresentationMode value can still turn it back on later in
            // this method.
            m_EncoderMode = ini.GetIntValue("CustomerPreSet", "EncoderMode", (int)eEncoderMode.BestQuality);
            if (m_EncoderMode == (int)eEncoderMode.Time) Setting.m_bPowerPointPresentationMode = false;
            else if (m_EncoderMode == (int)eEncoderMode.BestQuality) Setting.m_bPowerPointPresentationMode = false;

            m_RemoteCursorMode = ini.GetIntValue("CustomerPreSet", "RemoteCursorMode", (int)eRemoteCursorMode.All);
            // Convert.ToBoolean on an int is true for any non-zero value, so 2 enables a feature
            // just as 1 does.
            Setting.m_bUSBBackChannelEnable = Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "USBBackChannelEnable", 0));
            Setting.m_bRemoteCursorEnable = Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "RemoteCursorEnable", 0));
            // Goes through the property, so AutoSaveChanged fires if the value differs and someone
            // subscribed.
            Setting.AutoSave = Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoSaveEnable", 0));
            Setting.AutoAdj = Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoAdjEnable", 0));
            Setting.m_bAutoScaleDown = Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoScaleDownEnable", 0));
            Setting.m_psSetting.bAutoPlay = Convert.ToBoolean(ini.GetIntValue("CustomerPreSet", "AutoPlayEnable", 0));
            Setting.PreviewTime = ini.GetIntValue("CustomerPreSet", "PreviewTime", 0);
            // The int from the ini widens to the long property.
            Setting.DocShareFileSizeLimit = ini.GetIntValue("CustomerPreSet", "DocShareFileSizeLimit", 10485760);
            Setting.DocShareCountLimit = ini.GetIntValue("CustomerPreSet", "DocShareCountLimit", 5);

            // Null when the ini has no font family.
            Setting.m_FontFamily = ini.GetStrValue("UIStyle", "FontFamily", null);
            Setting.AllowConnectFormerRx = Convert.ToBoolean(ini.GetIntValue("Functions", "AllowConnectFormerRx", 1));
            Setting.AllowDocShareControl = Convert.ToBoolean(ini.GetIntValue("Functions", "DocShareControl", 1));

            Setting.SupportMode = ini.GetIntValue("Functions", "SupportMode", (int)Utility.SupportMode.SupportMode_TeamViewerConference);

            Console.WriteLine("20191212 - AppSetting - LoadSetting is called - 1 - SupportMode = " + Setting.SupportMode);

            Setting.m_DiscoveryMode = ini.GetIntValue("CustomerPreSet", "DiscoveryMode", (int)DiscoveryMode.DiscoveryMode_Excluded);

            Console.WriteLine("20191212 - AppSetting - LoadSetting is called - 1 - DiscoveryMode = " + Setting.m_DiscoveryMode);

            // The key path is fixed here and replaces whatever the constructor received.
            Setting.m_RegKey = "Software\\Renmelio\\nScreenShare";
            // Opens the key writable and creates it if missing, so the code below can rely on a
            // non-null key.
            key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (key == null) key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Setting.m_RegKey);

            // The flag is set only when the stored value equals this exact number. Any other
            // value, including the 0 fallback, leaves the flag unchanged.
            if (Convert.ToInt32(key.GetValue("DebugMode", 0)) == 703710) Setting.m_bDebug = true;
            if (Convert.ToInt32(key.GetValue("LogFile", 0)) == 703710) Setting.m_bLogFile = true;
            Setting.m_sLogPath = key.GetValue("DebugLogPath", "").ToString();

            if (key == null) key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(Setting.m_RegKey);
            // First-run case: with no stored AutoSave, the ini-derived AutoSave is written and
            // only Language is read, so the ini values stay in effect.
            if (key.GetValue("AutoSave") == null)
            {
                key.SetValue("AutoSave", Setting.m_bAutoSave);

                //Language
                if (key.GetValue("Language") != null)
                {
                    Setting.m_LanCode = Convert.ToString(key.GetValue("Language"));
                }

                return true;
            }

            // From here the stored AutoSave replaces the ini value. Because SaveSetting writes
            // bools as their text, Convert.ToBoolean parses "True" or "False".
            Setting.AutoSave = Convert.ToBoolean(key.GetValue("AutoSave"));
            // With auto-save off, only the language is taken from the registry, falling back to
            // the current code.
            if (Setting.AutoSave == false)
            {
                //Language
                Setting.m_LanCode = Convert.ToString(key.GetValue("Language", Setting.m_LanCode));

                return true;
            }

            // A true ExtendMode selects extend mode and leaves MirrorDisplay untouched. Otherwise
            // mirror mode is chosen, and a missing MirrorMain counts as the main display.
            if (Convert.ToBoolean(key.GetValue("ExtendMode", false)))
            {
                Setting.MirrorMode = (int)Utility.eSSMode.ExtendMode;
            }
            else
            {
                Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;

                if (Convert.ToBoolean(key.GetValue("MirrorMain", true)))
                {
                    Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
                }
                else
                {
                    Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay;
                }
            }

            // The fallbacks 0 and true are the same values Reset2Default sets.
            Setting.AspectRatio = Convert.ToInt32(key.GetValue("AspectRatio", 0));
            Setting.AutoRatio = Convert.ToBoolean(key.GetValue("AutoRatio", true));
            // The stored value replaces the ini value only when it exists; otherwise the ini value
            // stands. The same rule applies to several values below.
            if (key.GetValue("AutoAdj") != null)
                Setting.AutoAdj = Convert.ToBoolean(key.GetValue("AutoAdj"));

            //Language
            Setting.m_LanCode = Convert.ToString(key.GetValue("Language", "0409"));

            if (key.GetValue("DiscoveryMode") != null)
            {
                Setting.m_DiscoveryMode = (int)DiscoveryMode.DiscoveryMode_Excluded;
            }

            Console.WriteLine("20191212 - AppSetting - LoadSetting is called - 2 - DiscoveryMode = " + Setting.m_DiscoveryMode);

            // Overrides both the initial value and the ini value only when stored.
            if (key.GetValue("PreviewTime") != null)
                Setting.PreviewTime = Convert.ToInt32(key.GetValue("PreviewTime"));

            Setting.m_bDisableAero = Convert.ToBoolean(key.GetValue("DisableAero", false));
            Setting.m_bEnableHWEncoder = Convert.ToBoolean(key.GetValue("EnableHWEncoder", false));
            Setting.m_iHWEncIdx = Convert.ToInt32(key.GetValue("HWEncIdx", 0));
            Setting.m_iFPSConstraint = Convert.ToInt32(key.GetValue("FPSConstraint", 35));

            // Stored encoder values. Their fallbacks differ from the field defaults in places
            // (EO_BitRate falls back to 0 here, not -1).
            Setting.m_iEO_BitRate = Convert.ToInt32(key.GetValue("EO_BitRate", 0));
            Setting.m_iEO_ProfileIdx = Convert.ToInt32(key.GetValue("EO_Profile", 0));
            Setting.m_bDisableOverlayBlending = Convert.ToBoolean(key.GetValue("DisableOverlayBlending", false));
            // Applied after the registry read, so the stored value matters only before Windows 8.
            if (IsWin8Above())
                Setting.m_bDisableOverlayBlending = true;

            // These two flags override the ini values only when stored.
            if (key.GetValue("USBBackChannel") != null)
            {
                Setting.m_bUSBBackChannelEnable = Convert.ToBoolean(key.GetValue("USBBackChannel"));
            }
            if (key.GetValue("RemoteCursor") != null)
            {
                Setting.m_bRemoteCursorEnable = Convert.ToBoolean(key.GetValue("RemoteCursor"));
            }
            // File-share values always come from the registry on this path, with empty or false
            // fallbacks.
            Setting.m_bFileShareEnable = Convert.ToBoolean(key.GetValue("FileShareEnable", false));
            Setting.m_FileSharePinCode = Convert.ToString(key.GetValue("FileSharePinCode", ""));
            Setting.m_FileShareRootPath = Convert.ToString(key.GetValue("FileShareRootPath", ""));
            if (key.GetValue("AutoScaleDown") != null)
            {
                Setting.m_bAutoScaleDown = Convert.ToBoolean(key.GetValue("AutoScaleDown"));
            }

            if (key.GetValue("AutoPlay") != null)
                Setting.m_psSetting.bAutoPlay = Convert.ToBoolean(key.GetValue("AutoPlay"));

            // This can re-enable presentation mode even after the ini encoder mode turned it off
            // above.
            if (key.GetValue("PowerPointPresentationMode") != null)
                Setting.m_bPowerPointPresentationMode = Convert.ToBoolean(key.GetValue("PowerPointPresentationMode"));
            

            return true;
        }
        /// <summary>
        /// Opens only an existing key, which LoadSetting creates, and returns false if it is
        /// missing. Otherwise it writes or deletes the values according to AutoSave and always
        /// records AutoSave itself.
        /// </summary>
        public static bool SaveSetting(AppSetting Setting)
        {
            Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (key == null) return false;

            if (Setting.AutoSave)
            {
                // Mirrors the load logic. In extend mode MirrorMain is not written, so an older
                // MirrorMain value stays in the registry.
                if (Setting.MirrorMode == (int)Utility.eSSMode.ExtendMode)
                {
                    key.SetValue("ExtendMode", true);
                }
                else
                {
                    key.SetValue("ExtendMode", false);

                    if (Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
                    {
                        key.SetValue("MirrorMain", true);
                    }
                    else
                    {
                        key.SetValue("MirrorMain", false);
                    }
                }

                // RegistryKey.SetValue stores an int as a number but a bool as its string form,
                // which LoadSetting parses back with Convert.ToBoolean.
                key.SetValue("AspectRatio", Setting.AspectRatio);
                key.SetValue("AutoRatio", Setting.AutoRatio);
                key.SetValue("AutoAdj", Setting.AutoAdj);
                key.SetValue("PreviewTime", Setting.PreviewTime);
                key.SetValue("DisableAero", Setting.m_bDisableAero);
                key.SetValue("EnableHWEncoder", Setting.m_bEnableHWEncoder);
                key.SetValue("HWEncIdx", Setting.m_iHWEncIdx);
                key.SetValue("FPSConstraint", Setting.m_iFPSConstraint);
                key.SetValue("EO_BitRate", Setting.m_iEO_BitRate);
                key.SetValue("EO_Profile", Setting.m_iEO_ProfileIdx);
                key.SetValue("DisableOverlayBlending", Setting.m_bDisableOverlayBlending);
                key.SetValue("USBBackChannel", Setting.m_bUSBBackChannelEnable);
                key.SetValue("RemoteCursor", Setting.m_bRemoteCursorEnable);
                key.SetValue("FileShareEnable", Setting.m_bFileShareEnable);
                key.SetValue("FileSharePinCode", Setting.m_FileSharePinCode);
                key.SetValue("FileShareRootPath", Setting.m_FileShareRootPath);
                key.SetValue("DiscoveryMode", Setting.m_DiscoveryMode);
                key.SetValue("AutoScaleDown", Setting.m_bAutoScaleDown);

                key.SetValue("PowerPointPresentationMode", Setting.m_bPowerPointPresentationMode);
                key.SetValue("AutoPlay", Setting.m_psSetting.bAutoPlay);
                key.SetValue("Language", Setting.m_LanCode);
            }
            else
            {
                // Each value is checked before deleting because DeleteValue with only a name
                // throws when the value does not exist.
                if (key.GetValueNames().Contains("ExtendMode") == true)
                {
                    key.DeleteValue("ExtendMode");
                }

                if (key.GetValueNames().Contains("MirrorMain") == true)
                {
                    key.DeleteValue("MirrorMain");
                }

                if (key.GetValueNames().Contains("AutoAdj") == true)
                {
                    key.DeleteValue("AutoAdj");
                }

                if (key.GetValueNames().Contains("PreviewTime") == true)
                {
                    key.DeleteValue("PreviewTime");
                }

                if (key.GetValueNames().Contains("DisableAero") == true)
                {
                    key.DeleteValue("DisableAero");
                }

                if (key.GetValueNames().Contains("EnableHWEncoder") == true)
                {
                    key.DeleteValue("EnableHWEncoder");
                }

                if (key.GetValueNames().Contains("HWEncIdx") == true)
                {
                    key.DeleteValue("HWEncIdx");
                }

                if (key.GetValueNames().Contains("FPSConstraint") == true)
                {
                    key.DeleteValue("FPSConstraint");
                }

                if (key.GetValueNames().Contains("EO_BitRate") == true)
                {
                    key.DeleteValue("EO_BitRate");
                }

                if (key.GetValueNames().Contains("EO_Profile") == true)
                {
                    key.DeleteValue("EO_Profile");
                }

                if (key.GetValueNames().Contains("DisableOverlayBlending") == true)
                {
                    key.DeleteValue("DisableOverlayBlending");
                }

                if (key.GetValueNames().Contains("AspectRatio") == true)
                {
                    key.DeleteValue("AspectRatio");
                }

                if (key.GetValueNames().Contains("AutoRatio") == true)
                {
                    key.DeleteValue("AutoRatio");
                }

                if (key.GetValueNames().Contains("USBBackChannel") == true)
                {
                    key.DeleteValue("USBBackChannel");
                }

                if (key.GetValueNames().Contains("RemoteCursor") == true)
                {
                    key.DeleteValue("RemoteCursor");
                }

                if (key.GetValueNames().Contains("FileShareEnable") == true)
                {
                    key.DeleteValue("FileShareEnable");
                }

                if (key.GetValueNames().Contains("FileSharePinCode") == true)
                {
                    key.DeleteValue("FileSharePinCode");
                }

                if (key.GetValueNames().Contains("FileShareRootPath") == true)
                {
                    key.DeleteValue("FileShareRootPath");
                }

                if (key.GetValueNames().Contains("PowerPointPresentationMode") == true)
                {
                    key.DeleteValue("PowerPointPresentationMode");
                }

                if (key.GetValueNames().Contains("AutoPlay") == true)
                {
                    key.DeleteValue("AutoPlay");
                }

                // With Language removed, a later LoadSetting with auto-save off falls back to the
                // in-memory language code.
                if (key.GetValueNames().Contains("Language") == true)
                {
                    key.DeleteValue("Language");
                }

                if (key.GetValueNames().Contains("DiscoveryMode") == true)
                {
                    key.DeleteValue("DiscoveryMode");
                }
            }

            // Written in both branches, so the next LoadSetting takes its early-return path with
            // this value.
            key.SetValue("AutoSave", Setting.AutoSave);
            return true;
        }
        /// <summary>
        /// MirrorMode, MirrorDisplay, StreamingMode, AutoRatio and AspectRatio go through their
        /// properties, so changed values raise events. AutoSave and AutoAdj are set on their fields
        /// and raise nothing. PreviewTime, the share limits, language, role, pairing and discovery
        /// values are left as they are.
        /// </summary>
        public static void Reset2Default(AppSetting Setting)
        {
            Setting.MirrorMode = (int)Utility.eSSMode.MirrorMode;
            Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
            Setting.StreamingMode = 0;
            Setting.AutoRatio = true;
            Setting.AspectRatio = 0;
            Setting.m_bAutoSave = false;
            Setting.m_bAutoAdj = false;
            Setting.m_bDisableAero = false;
            Setting.m_iHWEncIdx = 0;
            Setting.m_bEnableHWEncoder = false;
            Setting.m_iFPSConstraint = 35;
            Setting.m_iEO_ProfileIdx = 0;
            Setting.m_iEO_BitRate = -1;
            Setting.m_bDisableOverlayBlending = true;
            Setting.m_bUSBBackChannelEnable = false;
            Setting.m_bRemoteCursorEnable = false;
            Setting.m_bFileShareEnable = false;
            Setting.m_FileSharePinCode = "";
            Setting.m_FileShareRootPath = "";
            Setting.m_bPowerPointPresentationMode = false;
            Setting.m_bAutoScaleDown = false;
            Setting.m_iProfileIdx = 0;
            Setting.m_iPresetIdx = 0;
            Setting.m_iTuneIdx = 0;
            Setting.m_iModeIdx = 0;
            Setting.m_iBitRate = -1;
            Setting.m_iQP = -1;
            Setting.m_fIpratio = -1;
            Setting.m_fPbratio = -1;
            Setting.m_iVBVMaxRate = -1;
            Setting.m_iVBVBufferSize = -1;
            Setting.m_fCRF = -1;
            Setting.m_iIntraRefresh = -1;
            Setting.m_iDeblocking = -1;
            Setting.m_iThreadNum = -1;
            Setting.m_iUseSlicedThreadIdx = 0;
            Setting.m_RadioBand = "2.4 GHz";
            Setting.strAdmPwd = "";
            Setting.m_AdmControlPanelScheme = 0;
            Setting.m_essmMode = eScreenShareMode.Normal;
            Setting.m_bPairingWizard = false;
            Setting.m_bUse5g = false;
            Setting.m_bDebug = false;
            Setting.m_sLogPath = string.Empty;
            Setting.m_strUpdateUrl = string.Empty;
        }

        /// <summary>
        /// The outputs are passed by ref. DeviceName becomes empty when nothing is stored, and
        /// TargetID stays unchanged on every false return. The key path comes from the shared
        /// default instance, so that path must have been set before calling.
        /// </summary>
        public static bool LoadLastAttachedDisplay(ref string DeviceName, ref uint TargetID)
        {
            Microsoft.Win32.RegistryKey key = null;
            AppSetting Setting = GetDefaultSetting();

            key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (key == null) return false;

            DeviceName = key.GetValue("AttachedDisplay_DeviceName", "").ToString();
            if (DeviceName == "") return false;

            // The fallback is 0. SaveAttachedDisplay stores the uint as text, which
            // Convert.ToUInt32 parses back.
            TargetID = Convert.ToUInt32(key.GetValue("AttachedDisplay_TargetID", 0));

            return true;
        }

        /// <summary>
        /// An empty device name clears both stored values and still returns true. Any other name
        /// overwrites them.
        /// </summary>
        public static bool SaveAttachedDisplay(string DeviceName, uint TargetID)
        {
            Microsoft.Win32.RegistryKey key = null;
            AppSetting Setting = GetDefaultSetting();

            key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(Setting.m_RegKey, true);
            if (key == null) return false;


            if (DeviceName == "")
            {
                if (key.GetValueNames().Contains("AttachedDisplay_DeviceName") == true)
                {
                    key.DeleteValue("AttachedDisplay_DeviceName");
                }

                if (key.GetValueNames().Contains("AttachedDisplay_TargetID") == true)
                {
                    key.DeleteValue("AttachedDisplay_TargetID");
                }

                return true;
            }

            key.SetValue("AttachedDisplay_DeviceName", DeviceName);
            // A uint is not a registry number type for SetValue, so it is stored as its string
            // form.
            key.SetValue("AttachedDisplay_TargetID", TargetID);

            return true;
        }
    }
}
