/*
 * Boots the application: it keeps a single running instance unless started with /m, loads the
 * saved AppSetting, shows a Startup splash while the dongle is probed, and settles the host name,
 * time zone and skin paths. When the license switch in Functions.ini is on, it checks a serial
 * number, either stored encrypted in the registry or typed into this window, against a local MAC
 * address before launching; otherwise it launches straight away. StartAP loads theme colours into
 * application resources and then picks one of three start paths by screen-share mode. Those paths
 * build the shared mirror and the static panels that the static Show/Hide helpers work on. Two
 * event handlers drive dongle Wi-Fi reconnection and swap panels as the server connection drops
 * and returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.IO;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Net.NetworkInformation;
using Microsoft.Win32;
using TalviVel;
using System.Runtime.InteropServices;

namespace DraveRia
{
    public partial class InitWindow : Window
    {
        /// <summary>
        /// Skin root, initially the UI\Default folder beside the executable; the constructor may
        /// replace it from the registry value UIFolder and falls back here when that folder is
        /// missing.
        /// </summary>
        public static string UiFolder = System.Windows.Forms.Application.StartupPath + @"\UI\Default\";
        /// <summary>
        /// Skin image paths are derived from UiFolder, so they are rebuilt every time UiFolder
        /// changes in the constructor.
        /// </summary>
        public static string BackgroundSkin = UiFolder + @"\Background.png";
        public static string FunctionPanelSkin = UiFolder + @"\FunctionPanel.png";

        /// <summary>
        /// Per-user settings folder under AppData; the constructor replaces it with the Company and
        /// Product names from the Log section of Functions.ini when that file exists, and creates
        /// it if absent.
        /// </summary>
        public static string SettingFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData).ToString() + @"\Renmelio\nScreenShare\";

        /// <summary>
        /// Working directory at type initialisation, with a trailing backslash.
        /// </summary>
        public static string StartFolder = System.IO.Directory.GetCurrentDirectory() + @"\";

        // Admin Control Panel
        public static Window AdminPanel = null;

        /// <summary>
        /// Main panel built by StartAP_MultiSaved or StartAP_Normal; it doubles as the admin panel
        /// when the admin scheme is 0.
        /// </summary>
        public static PanelForm MainPanel;

        /// <summary>
        /// Setup window created by StartAP_Normal or SelfTestConfirmation, depending on mode and
        /// the self-test switch.
        /// </summary>
        public static SetupWindow SetupWindowSF;

        public static int FormWidth = 450;
        public static int FormHeight = 253;

        /// <summary>
        /// Starts as the machine name; in ViewShare mode the constructor prefixes it with the role,
        /// and the result is given to PMSystem and stored as the setting's JoinerID.
        /// </summary>
        public static string HostName = System.Net.Dns.GetHostName();

        /// <summary>
        /// Pairing window created by StartAP_MultiSaved, except when a ViewShare reconnection
        /// reuses the first stored pairing record instead.
        /// </summary>
        public static PairingWindow PairingWin;

        public static int SetupWidth = 569;
        public static int SetupHeight = 600;

        /// <summary>
        /// Offset text such as "08:00": read from the registry with any leading plus removed, or
        /// taken from the local clock when the registry holds nothing.
        /// </summary>
        public static string TimeZoneOffset = "0:00";
        /// <summary>
        /// Holds the serial key while it is being validated: the typed text from the dialog, or the
        /// registry value after decryption and removal of the MAC prefix.
        /// </summary>
        public static string SerialNo = "allpass";
        /// <summary>
        /// Set to true only by CheckSerialNo and never reset in this class; StartAP runs after a
        /// license check only when it is true.
        /// </summary>
        public static bool isAccept = false;
        /// <summary>
        /// Filled from Functions.ini by GetSwitches; it decides whether the constructor validates a
        /// serial number or calls StartAP directly.
        /// </summary>
        private bool bLicenseKeyCheck = false;

        /// <summary>
        /// Last value read from the DontShowAgain registry entry by SelfTestConfirmation, which
        /// uses it to decide whether the diagnostics confirmation dialog appears.
        /// </summary>
        public static string DontShowAgain = "YES";
        /// <summary>
        /// Shared settings object, loaded once in the constructor and read by the static panel
        /// helpers and by every start path.
        /// </summary>
        static AppSetting m_Setting = null;

        public static SetAdmPwd SetPwdWindow = null;

        public static AdminControlPanel m_AdmControlPanel = null;

        public static NewAdminControlPanel m_NewAdmControlPanel = null;
        public static int m_AdminPanelMode = 0; // 0:Simple compact mode, 1: New expand mode
        public static Startup StartupWindow;
        public static DocumentSharePanel m_DocumentPanel;
        public static string sDefaultLoginPwd = "<DEFAULT_LOGIN_PASSWORD>";
        bool bSelfTestSelection = false;
        public int m_DiscoveryMode = 1;//discovery protocol- 1:dual mode, 2:single mode
        public int m_SupportMode = 0;//Ax support mode-0:disable,1:HiShare, 2:iWCS
        /// <summary>
        /// Discovery wait time taken from Functions.ini by GetSwitches, with a default of 20.
        /// </summary>
        public static int m_WaitingTime = 20;
        NSSModel.NSSScreenMirror m_ScreenMirror = null;
        public static AutoResetEvent waitEvent = null;
        /// <summary>
        /// Named mutex held for as long as this window lives; keeping it in a field keeps it
        /// reachable, and while it exists a second instance started without /m finds it and ends
        /// its own process.
        /// </summary>
        Mutex m;
        /// <summary>
        /// Writable per-user registry key named by m_Setting.RegistryKey; it is null when the key
        /// does not exist, and then the license, time zone and skin overrides are all skipped.
        /// </summary>
        RegistryKey m_RegistrySetting;
        /// <summary>
        /// The MessageBox_ strings are filled by ResetLanguage and stay null when Functions.ini is
        /// missing.
        /// </summary>
        public string MessageBox_MacAdress_Warning;
        public string MessageBox_MacAdress_Compatible_Warning;
        public string MessageBox_SerialNumber_Warning;
        public string MessageBox_Key_Invalid_Warning;
        public string MessageBox_StartApp_Warning;
        public string MessageBox_Warning;
        public static bool m_bClosing = false;
        /// <summary>
        /// Read from Functions.ini as an integer flag (nonzero means true). When set, dongle
        /// probing runs without splash text, and a ViewShare start reconnects from the stored
        /// pairing record instead of running setup.
        /// </summary>
        public static bool ReConnectionType;
        DongleConnectionController m_DongleConnectionController = null;
        /// <summary>
        /// True when the command line contains /m; it skips the single-instance mutex and is copied
        /// into the settings.
        /// </summary>
        private bool m_bMultiInstance = false;
        /// <summary>
        /// Single self-test window handed out by GetSelfTester; its Closed handler resets this to
        /// null.
        /// </summary>
        private static SelfTestWindow m_SelfTestWin = null;


        /// <summary>
        /// Must run on the UI thread; every start path that launches the application ends in
        /// StartAP, either here or from btnOK_Click after a key is typed.
        /// </summary>
        public InitWindow()
        {
            bool createdNew = false;
            // An earlier read of Functions.ini than GetSwitches, because SettingFolder must be
            // known before the log path and PMSystem are set up below.
            if (File.Exists(UiFolder + @"\Functions.ini"))
            {
                GetIniFile ini = new GetIniFile(UiFolder + @"\Functions.ini");
                string company;
                string product;
                company = ini.GetStrValue("Log", "Company", "Renmelio");
                product = ini.GetStrValue("Log", "Product", "nScreenShare");
                SettingFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).ToString() + @"\" + company + @"\" + product + @"\";
                ini.Dispose();
            }

            // Element 0 is the executable path, so parsing starts at index 1.
            String[] cmdArgs = Environment.GetCommandLineArgs();
            Dictionary<String, String> args = new Dictionary<String, String>();
            int idx = 1;
            while (idx < cmdArgs.Length)
            {
                Utility.OutputDebugMessage("Parse args - arg:{0}",cmdArgs[idx]);
                // Every switch other than /m takes the next argument as its value; for example "/x
                // 5 /m" gives {"/x":"5", "/m":""}.
                if (cmdArgs[idx] == "/m") {
                    //多開
                    args.Add(cmdArgs[idx], "");
                    idx += 1;
                } else
                { 
                    args.Add(cmdArgs[idx], cmdArgs[idx + 1]);
                    idx += 2;
                }
            }
            
            if (args.ContainsKey("/m")) {
                m_bMultiInstance = true;
            }

            if (!m_bMultiInstance)
            {
                try
                {
                    // OpenExisting succeeds only when another process already holds the name; then
                    // createdNew stays false and this process kills itself below. Any other
                    // failure while opening also kills it.
                    m = Mutex.OpenExisting("DraveRia_MUX");
                }
                catch (WaitHandleCannotBeOpenedException )
                {
                    createdNew = true;
                }
                catch
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }

                if (createdNew)
                {
                    MutexSecurity mSec = new MutexSecurity();
                    // Created already owned, so the mutex marks this instance as running until the
                    // process exits.
                    m = new Mutex(true, "DraveRia_MUX");
                }
                else
                {
                    System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }

            // Settings must be loaded before the mode checks below, which read SupportMode, the
            // discovery mode and m_essmMode from them.
            m_Setting = AppSetting.GetDefaultSetting();
            m_SupportMode = m_Setting.SupportMode;
            m_DiscoveryMode = m_Setting.m_DiscoveryMode;
            System.Console.WriteLine("20191212 - InitWindow - InitWindow is called - m_SupportMode = "+ m_SupportMode);
            System.Console.WriteLine("20191212 - InitWindow - InitWindow is called - m_DiscoveryMode = "+ m_DiscoveryMode);
            m_Setting.m_bMultiInstance = m_bMultiInstance;
            string logFilePath = SettingFolder + "PMPlayer.log";
            NSSModel.PMSystem pmSystem = NSSModel.PMSystem.GetDefaultPMSystem();
            // On first start the LAN domain credentials are set on PMSystem before it is
            // constructed, and the log goes to PMPlayer.log in SettingFolder.
            if (pmSystem == null)
            {
                NSSModel.PMSystem.LanDomainUserName = NSSModel.NSSDefaultSetting.LanDomainUserName;
                NSSModel.PMSystem.LanDomainUserPassword = NSSModel.NSSDefaultSetting.LanDomainUserPassword;
                pmSystem = new NSSModel.PMSystem(logFilePath);
            }
            
            NSSModel.PMSystem.OutputDebugMessage_F("In");


            GuiService guiServ = new GuiService();
            // This second reader of Functions.ini supplies the preferred AP search name and the
            // reconnection flag, with defaults when keys are missing.
            GetIniFile iniFunctions = new GetIniFile(UiFolder + @"\Functions.ini");
            CustomerInfo.m_PriorityName = iniFunctions.GetStrValue("Functions", "SearchAPName", "ViewSync3");
            ReConnectionType = Convert.ToBoolean(iniFunctions.GetIntValue("Functions", "ReConnectionType", 0));
            
            // The splash is shown topmost before the slow dongle work so the status text below has
            // a visible place.
            StartupWindow = new Startup();
            StartupWindow.ResetLanguage();
            StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            StartupWindow.tbkMsg.Text = GuiService
                .GetDefaultGuiService()
                .GetLanuageString("IDS_INITIAL_SYSTEM", "WarningWindow", "Initial system...");
            StartupWindow.Topmost = true;
            StartupWindow.Show();
            Mouse.OverrideCursor = null;
            // With eHELP or iWCS support and multicast-only discovery, no dongle is searched and
            // the mode is forced to MultiCast, which later routes StartAP to StartAP_MultiCast.
            // Every other case initialises the dongle and then reads its data.
            if (m_SupportMode == (int)Utility.eAxSupportMode.eASM_eHELP || m_SupportMode == (int)Utility.eAxSupportMode.eASM_iWCS)
            {
                if (m_DiscoveryMode == (int)Utility.eDiscovery.eD_MultiCast) { 
                    //multicast only mode, no need to search dongle
                    m_Setting.m_essmMode = Utility.eScreenShareMode.MultiCast;
                }
                else
                { 
                    if (ReConnectionType)
                    {
                        DongleControl.Init();
                        DongleControl.GetDongleData();
                    }
                    else
                    {
                        StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                        .GetLanuageString("IDS_SEARCH_DONGLE", "WarningWindow",
                            "Searching dongle...");
                        // RedrawUi follows each text change so the splash repaints before the next
                        // blocking dongle call holds the UI thread.
                        Utility.RedrawUi();
                        DongleControl.Init();

                        StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                            .GetLanuageString("IDS_INITIAL_SYSTEM_SETTING", "WarningWindow",
                                "Initial system setting...");
                        Utility.RedrawUi();
                        DongleControl.GetDongleData();
                    }
                }
            }
            else
            {
                // Same dongle sequence as the support-mode branch above; with ReConnectionType set
                // it runs without updating the splash text.
                if (ReConnectionType)
                {
                    DongleControl.Init();
                    DongleControl.GetDongleData();
                }
                else
                {
                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                    .GetLanuageString("IDS_SEARCH_DONGLE", "WarningWindow",
                        "Searching dongle...");
                    Utility.RedrawUi();
                    DongleControl.Init();


                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                        .GetLanuageString("IDS_INITIAL_SYSTEM_SETTING", "WarningWindow",
                            "Initial system setting...");
                    Utility.RedrawUi();
                    DongleControl.GetDongleData();
                }
            }

            // With reconnection on, only ViewShare with at least one pairing record counts as
            // usable data; any other mode or an empty list brings up the warning box below.
            if (ReConnectionType)
            {
                bool dataError = true;
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    if (m_Setting.m_psSetting.listPairingRecords.Count > 0)
                    {
                        dataError = false;
                    }
                }
                if (dataError)
                {
                    if (System.Windows.MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IDS_NO_DONGLE_OR_PAIRING_DATA", "WarningWindow", "No dongle or pairing data!"),
                       GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"),
                       MessageBoxButton.OK,
                       MessageBoxImage.Hand) != MessageBoxResult.Yes)
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                }
            }

            // A test connection to list APs runs for GoShare and Normal_MultiSaved, and for
            // GoShare_MultiSaved or ViewShare only when no pairing record is stored. ViewShare
            // with reconnection is excluded because it connects from the stored record instead.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved ||
                ((m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare) && m_Setting.m_psSetting.listPairingRecords.Count == 0))
            {
                bool bSetup = true;
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && ReConnectionType)
                    bSetup = false;
                if (bSetup)
                {
                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                        .GetLanuageString("SEARCH_AP", "Startup",
                            "Searching AP list...");
                    Utility.RedrawUi();
                    DongleControl.TestConnect();
                    // The splash is hidden once the AP search is done; the start paths show it
                    // again where they need it.
                    StartupWindow.Visibility = Visibility.Hidden;
                }
            }
            // Reconnection handlers are wired only for ViewShare with stored pairing records;
            // DongleConnectionStatusChanged then walks the Wi-Fi steps and ConnectionStatusChanged
            // reacts to the server link.
            if ( m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && ReConnectionType)
            {
                if (m_Setting.m_psSetting.listPairingRecords.Count > 0)
                {
                    //connect progress
                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                    .GetLanuageString("CONNECTING", "Startup",
                        "Connecting...");
                    Utility.RedrawUi();

                    m_DongleConnectionController = DongleConnectionController.GetDefaultDongleConnectionController();
                    DongleConnectionController.Init();
                    m_DongleConnectionController.ConnectStatusChanged += new DongleConnectionController.ConnectStatusChangedEventHandler(DongleConnectionStatusChanged);
                    NSSModel.NSSServer.GetDefaultNSSServer().ConnectStatusChanged += new NSSModel.NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
                }
            }

            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                // In ViewShare the role comes from the dongle, so with role R on machine PC01 the
                // host name becomes "ViewShare_R_PC01".
                m_Setting.m_erRole = DongleControl.GetRole();
                HostName = "ViewShare_" + m_Setting.m_erRole.ToString() + "_";
                HostName += System.Net.Dns.GetHostName();
            }
            
            // The final host name goes both to PMSystem and into the settings as the joiner ID.
            pmSystem.SetHostName(HostName);
            m_Setting.JoinerID = HostName;
            NSSModel.PMSystem.OutputDebugMessage_F("Mode: {0}, HostName: {1}", m_Setting.m_essmMode, HostName);
            // The XAML controls must exist before ResetLanguage writes their captions below.
            InitializeComponent();

            System.Object style = FindResource("GlobalFontStyle");
            if (style != null)
                this.Style = (Style)style;

            // Closing this window, whether hidden or shown for key entry, ends the whole
            // application.
            this.Closed += new EventHandler(OnWindowClosed);
            
            // ResetLanguage has to run before any license check below, because it fills the
            // warning strings those message boxes display.
            ResetLanguage();
            AppSetting.LoadSetting(m_Setting);
            // The key-entry window stays hidden unless a failed license check calls Show.
            Hide();

            // GetSwitches sets bLicenseKeyCheck and bSelfTestSelection; the license branch below
            // and the final StartAP call both depend on it having run first.
            GetSwitches();
            m_RegistrySetting = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);
            if (m_RegistrySetting != null)
            {
                TimeZoneOffset = Convert.ToString(m_RegistrySetting.GetValue("TimeZone", ""));
                if (bLicenseKeyCheck)
                {
                    SerialNo = Convert.ToString(m_RegistrySetting.GetValue("SerialNumber", ""));
                    try
                    {
                        if (SerialNo != "")
                        {
                            // The stored value is the encryption of MAC plus key, as written by
                            // SetRegistryKey. After decryption the last 20 characters are taken as
                            // the key and everything before them as the MAC; a 32-character result
                            // splits into a 12-character MAC and a 20-character key.
                            SerialNo = new TalviVel.KW_CryptoIni_AES().Decrypt(SerialNo);
                            string mac = SerialNo.Substring(0, (SerialNo.Length - 20));

                            bool checkMacResult = false;
                            // The stored MAC matches if any Ethernet or Wi-Fi adapter reports it;
                            // PhysicalAddress.ToString gives hex digits with no separators, the
                            // same form GetMACAddress stores.
                            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
                            {
                                if ((nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet) ||
                                    (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                                {
                                    // compare mac
                                    if (mac == nic.GetPhysicalAddress().ToString())
                                    {
                                        checkMacResult = true;
                                        break;
                                    }
                                }
                            }

                            if (checkMacResult)
                            {
                                // remove mac address from serial number key
                                SerialNo = SerialNo.Substring(SerialNo.Length - 20, 20);
                                CheckSerialNo(SerialNo);

                                // When CheckSerialNo rejects the key it shows this window itself,
                                // so the user can retry through btnOK_Click.
                                if (isAccept)
                                    StartAP();
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(MessageBox_MacAdress_Compatible_Warning, MessageBox_Warning);
                                Show();
                            }
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(MessageBox_SerialNumber_Warning, MessageBox_Warning);
                            Show();
                        }

                    }
                    catch
                    {
                        System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                        Show();
                    }
                }
                // A stored value such as "+08:00" becomes "08:00"; negative offsets keep their
                // minus sign.
                if (TimeZoneOffset.Contains("+"))
                {
                    TimeZoneOffset = TimeZoneOffset.Split('+')[1];
                }

                // Only an empty registry value falls back to the local clock's offset.
                if (TimeZoneOffset == string.Empty)
                {
                    GetTimeZoneOffset();
                }

                UiFolder = Convert.ToString(m_RegistrySetting.GetValue("UIFolder", System.Windows.Forms.Application.StartupPath + @"\UI\Default\"));
                BackgroundSkin = UiFolder + @"\" + Convert.ToString(m_RegistrySetting.GetValue("BackgroundSkin", "Background.png"));
                FunctionPanelSkin = UiFolder + @"\" + Convert.ToString(m_RegistrySetting.GetValue("FunctionPanelSkin", "FunctionPanel.png"));

                // A missing skin folder resets all three paths to the default skin; a folder
                // without the configured background resets only the two image names inside it.
                if (!Directory.Exists(UiFolder))
                {
                    UiFolder = System.Windows.Forms.Application.StartupPath + @"\UI\Default\";
                    BackgroundSkin = UiFolder + @"\Background.png";
                    FunctionPanelSkin = UiFolder + @"\FunctionPanel.png";
                }
                else
                {
                    if (!File.Exists(BackgroundSkin))
                    {
                        BackgroundSkin = UiFolder + @"\Background.png";
                        FunctionPanelSkin = UiFolder + @"\FunctionPanel.png";
                    }
                }
            }
            // Created here if absent, so later log and setting writes have a folder to use.
            if (!Directory.Exists(SettingFolder))
            {
                Directory.CreateDirectory(SettingFolder);
            }
            // Without license checking the application starts at once; with it, StartAP runs only
            // from the accepted-key branches.
            if (!bLicenseKeyCheck)
                StartAP();
        }

        /// <summary>
        /// Sequential Unicode layout with fixed 32-character name buffers, shaped for the Win32
        /// GetTimeZoneInformation call declared below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct TimeZoneInformation
        {
            public int bias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string standardName;
            private SYSTEMTIME standardDate;
            public int standardBias;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)]
            public string daylightName;
            private SYSTEMTIME daylightDate;
            public int daylightBias;
        }

        /// <summary>
        /// Eight 16-bit fields in Win32 SYSTEMTIME order, embedded in TimeZoneInformation for the
        /// standard and daylight transition dates.
        /// </summary>
        public struct SYSTEMTIME
        {
            public short wYear;
            public short wMonth;
            public short wDayOfWeek;
            public short wDay;
            public short wHour;
            public short wMinute;
            public short wSecond;
            public short wMilliseconds;
        }

        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetTimeZoneInformation(out TimeZoneInformation lpTimeZoneInformation);

        /// <summary>
        /// The offset comes from the "zzz" format of DateTime.Now; for example "+08:00" is stored
        /// as "08:00" and "-05:00" stays as it is. Exceptions are swallowed, so TimeZoneOffset
        /// keeps its previous value on failure.
        /// </summary>
        private void GetTimeZoneOffset()
        {
            TimeZoneInformation timeZoneInfo;
            GetTimeZoneInformation(out timeZoneInfo);
            try
            {
                string zoneOffset = string.Format("{0:zzz}", DateTime.Now);
                if (zoneOffset.Contains("+"))
                {
                    zoneOffset = zoneOffset.Split('+')[1];
                }
                TimeZoneOffset = zoneOffset;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Wired in the constructor so that closing this window shuts the application down.
        /// </summary>
        void OnWindowClosed(object sender, EventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// The window hides first; CheckSerialNo shows it again on rejection. An accepted key is
        /// stored encrypted in the registry before the application starts.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            Hide();

            SerialNo = tbSerialNumber.Text.ToString();
            CheckSerialNo(SerialNo);

            if (isAccept)
            {
                SetRegistryKey(SerialNo);
                StartAP();
            }
        }

        private void btnExit_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown();
        }

        /// <summary>
        /// Results are reported only through isAccept and message boxes. An empty key (after unused
        /// characters are stripped) re-shows the window silently, and any parse failure or
        /// exception is reported as an invalid key.
        /// </summary>
        private void CheckSerialNo(string key)
        {
            key = com.talvivel.licensekey.KeyTransform.RemoveUnusedChar(key);
            if (key != "")
            {
                try
                {
                    string sCustomerID;
                    string sProductID;
                    string sSN;
                    string sUsageLicenseType;

                    // A null from any of the three extractions means the key's structure was not
                    // recognised.
                    sCustomerID = com.talvivel.licensekey.KeyTransform.GetCustomerID(key, 4);
                    sProductID = com.talvivel.licensekey.KeyTransform.GetProductID(key, 4, 3);
                    sSN = com.talvivel.licensekey.KeyTransform.GetSerialNumber(key, 4, 3);

                    if (sCustomerID == null || sProductID == null || sSN == null)
                    {
                        System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                        Show();
                        return;
                    }

                    // The first two characters of the serial part give the usage license type, and
                    // only "03" or "05" are accepted. For a serial part "05ABC123" with customer
                    // "C1", the type is "05" and sSN becomes "C1ABC123".
                    sUsageLicenseType = sSN.Substring(0, 2);
                    sSN = sCustomerID + sSN.Substring(2, sSN.Length - 2);

                    if (sUsageLicenseType == "03" || sUsageLicenseType == "05")
                        isAccept = true;
                    else
                    {
                        System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                        Show();
                    }

                }
                catch
                {
                    System.Windows.MessageBox.Show(MessageBox_Key_Invalid_Warning, MessageBox_Warning);
                    Show();
                }
            }
            else
            {
                Show();
                return;
            }
        }

        /// <summary>
        /// Stores the stripped key under SerialNumber as the AES encryption of the first MAC
        /// address followed by the key, the layout the constructor takes apart on the next start.
        /// With no usable adapter the application shuts down instead of storing anything.
        /// </summary>
        private void SetRegistryKey(string key)
        {
            key = com.talvivel.licensekey.KeyTransform.RemoveUnusedChar(key);

            RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);
            if (rkRoot != null)
            {
                KW_CryptoIni_AES aes = new KW_CryptoIni_AES();
                string mac = GetMACAddress();

                if (mac == "")
                {
                    System.Windows.Application.Current.Shutdown();
                    return;
                }

                string data2enc = mac + key;
                string encryptKey = aes.Encrypt(data2enc);

                rkRoot.SetValue("SerialNumber", encryptKey);
            }
        }

        /// <summary>
        /// Admin scheme 0 reuses MainPanel; otherwise the mirror-mode or full panel is chosen by
        /// m_AdminPanelMode. The panels must already exist, so this depends on StartAP_MultiSaved
        /// or StartAP_Normal having run.
        /// </summary>
        public static void ShowAdminControlPanel()
        {
            if (m_Setting.m_AdmControlPanelScheme == 0)
                AdminPanel = MainPanel;
            else
                AdminPanel = m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE ? m_AdmControlPanel : (Window)m_NewAdmControlPanel;
            AdminPanel.Show();
        }

        /// <summary>
        /// Only records the mode; the choice takes effect on the next ShowAdminControlPanel.
        /// </summary>
        public static void ChangeAdminPanelMode(int mode)
        {
            m_AdminPanelMode = mode;
            if (mode == eAdminPanelMode.MIRROR_MODE)
            {
                var adminControlPanel = m_AdmControlPanel;
            }
            else if (mode == eAdminPanelMode.FULL_FLEDGE_MODE)
            {
                var newAdmControlPanel = m_NewAdmControlPanel;
            }
        }

        /// <summary>
        /// Hides whichever window ShowAdminControlPanel last picked, so it depends on that call
        /// having run first.
        /// </summary>
        public static void HideAdminControlPanel()
        {
            AdminPanel.Hide();
        }

        /// <summary>
        /// A width of 100000 means "no anchor": the panel is shown where it is. Otherwise the panel
        /// is placed left of the anchor with a 10-pixel gap, for example left=500, panel width=300
        /// gives 190; for left=50 the value is -260, so it moves to left+width+10 instead.
        /// </summary>
        public static void ShowDocumentSharePanel(int SelectedFunction, double width = 100000, double top = 0, double left = 0)
        {
            
            if (width != 100000)
            {
                double taskBarHeight = SystemParameters.WorkArea.Height;
                double rightSpace = left - m_DocumentPanel.Width - 10;
                if (rightSpace < 0)
                    //show at right if no space left
                    rightSpace = left + width + 10;
                m_DocumentPanel.Top = top;
                m_DocumentPanel.Left = rightSpace;
            }
            m_DocumentPanel.Show();
        }

        public static void HideDocumentSharePanel()
        {
            m_DocumentPanel.Hide();
        }

        /// <summary>
        /// The document panel helpers all use m_DocumentPanel, which exists only after
        /// StartAP_MultiSaved or StartAP_Normal.
        /// </summary>
        public static Boolean IsDocumentSharePanelVisible()
        {
            return m_DocumentPanel.IsVisible;
        }

        public static bool IsDocumentSharePanelMin()
        {
            if (m_DocumentPanel.WindowState == WindowState.Minimized)
            {
                return true;
            }
            return false;
        }

        public static void SetDocumentShareNormal()
        {
            m_DocumentPanel.WindowState = WindowState.Normal;
        }

        public static int UncheckedDownloadSessionCount()
        {
            return m_DocumentPanel.UndiscoverNewShareSessionCount;
        }

        /// <summary>
        /// Start path for ViewShare, GoShare_MultiSaved and Normal_MultiSaved. It prepares a
        /// pairing window or a stored record, shows the right startup UI, then builds the screen
        /// mirror and every panel that shares it, and finally configures audio.
        /// </summary>
        private void StartAP_MultiSaved()
        {
            string logFilePath = SettingFolder + "PMPlayer.log";
            NSSModel.PMSystem pmSystem = NSSModel.PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {
                pmSystem = new NSSModel.PMSystem(logFilePath);
            }
            
            // The server's former-receiver permission is copied from the settings before any
            // pairing or connecting starts.
            NSSModel.NSSServer.GetDefaultNSSServer().AllowConnectFormerRx = m_Setting.AllowConnectFormerRx;

            SetPwdWindow = new SetAdmPwd();
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                if (ReConnectionType)
                {
                    if (m_Setting.m_psSetting.listPairingRecords.Count >= 0)
                    {
                        // A ViewShare reconnection takes the first stored pairing record as the
                        // current one instead of opening a pairing window.
                        m_Setting.m_prRecord = m_Setting.m_psSetting.listPairingRecords[0];
                    }
                    else
                        PairingWin = new PairingWindow();
                }
                else
                    PairingWin = new PairingWindow();
            }
            else
                PairingWin = new PairingWindow();
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                StartupWindow.Visibility = Visibility.Visible;
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare && ReConnectionType)
                {
                    if (m_Setting.m_psSetting.listPairingRecords.Count >= 0)
                    {
                        // Connecting from the stored record drives DongleConnectionStatusChanged,
                        // which hides the splash once logged in.
                        DongleConnectionController.StartConnect();                        
                    }
                }
                else
                { 
                    // Showing and then hiding the minimized window makes WPF create and load it
                    // while leaving it off screen.
                    PairingWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    PairingWin.WindowState = WindowState.Minimized;
                    PairingWin.Show();
                    PairingWin.Hide();
                }

            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved)
            {
                StartupWindow.Visibility = Visibility.Hidden;
                Uri uri = new Uri(UiFolder + "PairingWindow\\WifiPairing_2_bg_small.png");
                BitmapImage bitmapImage = new BitmapImage(uri);
                // Normal_MultiSaved shows the pairing window at its small background width as the
                // first visible screen.
                PairingWin.Width = PairingWin.Background_Small_Width;
                PairingWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                PairingWin.WindowState = WindowState.Normal;
                PairingWin.Show();
                PairingWin.Activate();
            }

            m_ScreenMirror = new NSSModel.NSSScreenMirror();
            // Screen changes are forwarded to the mirror through
            // SystemEvents_DisplaySettingsChanged, so the mirror has to be created before this
            // subscription.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(
                SystemEvents_DisplaySettingsChanged);

            // The main panel and both admin panels share one mirror instance.
            MainPanel = new PanelForm(m_ScreenMirror);

            m_AdmControlPanel = new AdminControlPanel(m_ScreenMirror);
            m_NewAdmControlPanel = new NewAdminControlPanel(m_ScreenMirror);

            // The document panel methods require m_DocumentPanel; StartAP_Normal creates it too.
            m_DocumentPanel = new DocumentSharePanel();

            // Audio setup in this order: read the default speaker, create the virtual speaker,
            // pause one second on the calling thread, then switch the default output device to
            // index 0.
            MainPanel.GetDefaultAudioOutSpeaker();
            MainPanel.CreateVirtualSpeaker();
            System.Threading.Thread.Sleep(1000);
            MainPanel.SetDefaultAudioOutDevice(0);
        }

        /// <summary>
        /// Start path for Normal and GoShare modes. The self-test switch decides between a
        /// diagnostics check and the setup window; the mirror and panels are built afterwards in
        /// every case.
        /// </summary>
        private void StartAP_Normal()
        {
            string logFilePath = SettingFolder + "PMPlayer.log";
            NSSModel.PMSystem pmSystem = NSSModel.PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {
                pmSystem = new NSSModel.PMSystem(logFilePath);
            }
            
            NSSModel.NSSServer.GetDefaultNSSServer().AllowConnectFormerRx = m_Setting.AllowConnectFormerRx;

            SetPwdWindow = new SetAdmPwd();

            if (bSelfTestSelection)
            {
                // Both self-test branches go on to create the mirror and the panels below, which a
                // later login shows.
                if (CheckProcessExist())
                {
                    SetupWindowSF = new SetupWindow();
                    SetupWindowSF.Hide();
                    System.Windows.MessageBox.Show(MessageBox_StartApp_Warning);
                }
                else
                {
                    SelfTestConfirmation();
                }
            }
            else
            {
                SetupWindowSF = new SetupWindow();
                // Outside Normal mode the setup window is loaded off screen, a scan starts, and
                // the splash shows the auto-login message; in Normal mode the setup window is
                // shown for the user.
                if (m_Setting.m_essmMode != Utility.eScreenShareMode.Normal)
                {
                    StartupWindow.Show();
                    SetupWindowSF.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    SetupWindowSF.WindowState = WindowState.Minimized;
                    SetupWindowSF.Show();
                    SetupWindowSF.Hide();
                    NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
                    StartupWindow.Visibility = Visibility.Visible;
                    StartupWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                    StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService()
                        .GetLanuageString("AUTO_LOGIN", "Startup",
                            "Auto login...");
                    Utility.RedrawUi();
                }
                else
                {
                    StartupWindow.Visibility = Visibility.Hidden;
                    SetupWindowSF.Show();
                    SetupWindowSF.Activate();
                }
            }

            m_ScreenMirror = new NSSModel.NSSScreenMirror();
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += new EventHandler(
                SystemEvents_DisplaySettingsChanged);

            MainPanel = new PanelForm(m_ScreenMirror);

            m_AdmControlPanel = new AdminControlPanel(m_ScreenMirror);
            m_NewAdmControlPanel = new NewAdminControlPanel(m_ScreenMirror);
            m_DocumentPanel = new DocumentSharePanel();
        }

        /// <summary>
        /// Each colour is read from Position.ini in the skin folder with a default and stored as a
        /// SolidColorBrush resource, so styles using those keys pick it up. A value BrushConverter
        /// cannot parse throws here. Then the current mode picks the start path.
        /// </summary>
        private void StartAP()
        {
            GetIniFile iniFile = new GetIniFile(UiFolder + @"\Position.ini");
            BrushConverter colorBrush = new BrushConverter();
            string strCheckBoxBgColor = iniFile.GetStrValue("CheckBoxStyle", "BackgroundColor", "#FFFFFF");
            SolidColorBrush colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["CheckBoxColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("CheckBoxStyle", "OverBackgroundColor", "#E8323F");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["CheckBoxOverColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("CheckBoxStyle", "FontColor", "#FFFFFF");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["CheckBoxFontColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("CheckBoxStyle", "CheckMarkColor", "#FFFFFF");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["CheckBoxCheckMarkColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("SliderButtonStyle", "Color", "#00AAC5");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["SliderColor"] = colorconvertedBrush;


            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("LoginCodeWindow_LoginCode", "LoginCodeFontColor", "#FFFFFF");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["LoginCodeFontColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("LoginCodeWindow_LoginCode", "LoginCodeLineColor", "#E8323F");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["LoginCodeLineColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("LabelFont", "Color", "#FFFFFF");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["LabelFontColor"] = colorconvertedBrush;


            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("RoundedButtonStyle", "BackgroundColor", "#E8323F");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["RoundedButtonColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("MultiCastPanel_ListBoxStyle", "BorderColor", "#FF595757");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["MulticastListBorder"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("MultiCastPanel_ListBoxStyle", "CheckBackgroundColor", "#FF727171");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["MulticastListCheckColor"] = colorconvertedBrush;

            colorBrush = new BrushConverter();
            strCheckBoxBgColor = iniFile.GetStrValue("MultiCastPanel_ListBoxStyle", "UnCheckBackgroundColor", "#FF595757");
            colorconvertedBrush = (SolidColorBrush)colorBrush.ConvertFrom(strCheckBoxBgColor);
            Application.Current.Resources["MulticastListUnCheckColor"] = colorconvertedBrush;

            iniFile.Dispose();

            System.Console.WriteLine("20191212 - InitWindow - StartAP is called - m_essmMode = "+ m_Setting.m_essmMode);
            // ViewShare and both MultiSaved modes go to StartAP_MultiSaved, MultiCast to
            // StartAP_MultiCast, and every other mode to StartAP_Normal.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare || m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved)
            {
                StartAP_MultiSaved();
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.MultiCast)
            {
                StartAP_MultiCast();
            }
            else
            {
                StartAP_Normal();
            }
        }

        /// <summary>
        /// Start path for MultiCast. It builds only a multicast mirror and shows MultiCastPanel;
        /// MainPanel, the admin panels and the document panel are not created here.
        /// </summary>
        private void StartAP_MultiCast()
        {

            StartupWindow.Visibility = Visibility.Hidden;
            string logFilePath = SettingFolder + "PMPlayer.log";
            NSSModel.PMSystem pmSystem = NSSModel.PMSystem.GetDefaultPMSystem();
            if (pmSystem == null)
            {
                pmSystem = new NSSModel.PMSystem(logFilePath);
            }
            
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
            m_ScreenMirror = new NSSModel.NSSScreenMultiCast();
            System.Console.WriteLine("StartAP_MultiCast - m_ScreenMirror feature id = "+m_ScreenMirror.m_FeatureID);
            MultiCastPanel formMultiCast;
            formMultiCast = new MultiCastPanel(m_ScreenMirror, "", false);

            formMultiCast.Show();
        }

        /// <summary>
        /// Forwards display changes to whichever mirror the last start path created.
        /// </summary>
        void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            m_ScreenMirror.OnScreenChanged();
        }

        /// <summary>
        /// GetProcessesByName matches the process name without the .exe extension, so the
        /// diagnostics tool counts only while it runs under exactly that name.
        /// </summary>
        private bool CheckProcessExist()
        {
            if (System.Diagnostics.Process.GetProcessesByName("ScreenShare Diagnostics").Length == 0)
            {
                return false;
            }
            else
                return true;
        }

        /// <summary>
        /// DontShowAgain in the registry decides the flow: empty is first use, so "NO" is written
        /// and the confirmation dialog shown; "NO" shows the dialog again; any other value, such as
        /// "YES", goes straight to the setup window. A missing registry key does nothing.
        /// </summary>
        private void SelfTestConfirmation()
        {
            RegistryKey rkRoot = Registry.CurrentUser.OpenSubKey(m_Setting.RegistryKey, true);

            if (rkRoot != null)
            {
                DontShowAgain = Convert.ToString(rkRoot.GetValue("DontShowAgain", ""));

                if (DontShowAgain == "")
                {
                    rkRoot.SetValue("DontShowAgain", "NO");
                    DiagConfirmation setManual = new DiagConfirmation();
                    // ShowDialog blocks until the dialog closes, so the mirror and panels in
                    // StartAP_Normal are created only afterwards.
                    setManual.ShowDialog();
                }
                else if (DontShowAgain == "NO")
                {
                    DiagConfirmation setManual = new DiagConfirmation();
                    setManual.ShowDialog();
                }
                else
                {
                    SetupWindowSF = new SetupWindow();
                    StartupWindow.Visibility = Visibility.Hidden;
                    SetupWindowSF.Show();
                }
            }
        }

        /// <summary>
        /// Returns the address of the first Ethernet or Wi-Fi adapter in enumeration order, in hex
        /// digits without separators (for example "00155D0A1B2C"). It returns an empty string after
        /// a warning when there is none; SetRegistryKey treats that empty string as fatal.
        /// </summary>
        private string GetMACAddress()
        {
            string macAdress = string.Empty;
            bool checkResult = false;

            foreach (NetworkInterface nic in NetworkInterface.GetAllNetworkInterfaces())
            {
                if ((nic.NetworkInterfaceType == NetworkInterfaceType.Ethernet) ||
                    (nic.NetworkInterfaceType == NetworkInterfaceType.Wireless80211))
                {
                    macAdress = nic.GetPhysicalAddress().ToString();
                    checkResult = true;
                    break;
                }
            }

            if (!checkResult)
                System.Windows.MessageBox.Show(MessageBox_MacAdress_Warning);

            return macAdress;
        }

        /// <summary>
        /// Integer flags are turned into bools by Convert.ToBoolean, so any nonzero value enables
        /// them. The LAN protocol value is posted as a notification instead of being stored. If a
        /// read throws, values already assigned are kept and the rest stay as they were.
        /// </summary>
        public void GetSwitches()
        {
            if (!File.Exists(UiFolder + @"\Functions.ini"))
                return;

            GetIniFile iniFunctions = new GetIniFile(UiFolder + @"\Functions.ini");
            try
            {
                bLicenseKeyCheck = Convert.ToBoolean(iniFunctions.GetIntValue("LicenseKeyCheck", "Enable", 0));
                bSelfTestSelection = Convert.ToBoolean(iniFunctions.GetIntValue("SelfTestDialog", "Enable", 0));
                m_WaitingTime = iniFunctions.GetIntValue("Functions", "WaitingDiscoveryTime", 20);
                int advancedLanDomain = iniFunctions.GetIntValue("Functions", "LanAdvProtocol", 0);
                // The value travels under the key "VALUE" to listeners of
                // PM_LanDomain_Config_AdvProtocol.
                IxroVo.NotificationManagerManaged mp = IxroVo.NotificationManagerManaged.defaultNotificationManager();
                Dictionary<string, object> userInfo = new Dictionary<string, object>();
                userInfo["VALUE"] = advancedLanDomain;
                mp.PostNotification("PM_LanDomain_Config_AdvProtocol", userInfo);
            }
            catch
            {

            }
            iniFunctions.Dispose();
        }

        /// <summary>
        /// Captions are looked up in two steps: Functions.ini maps each entry to a string id, and
        /// GuiService resolves that id in the InitWindow group, using the built-in English text
        /// when it is not found. Without Functions.ini nothing is set.
        /// </summary>
        public void ResetLanguage()
        {
            string group = "InitWindow";
            if (!File.Exists(UiFolder + @"\Functions.ini"))
                return;

            GetIniFile iniLanguage = new GetIniFile(UiFolder + @"\Functions.ini");
            try
            {
                this.Title = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "WINDOW_TITLE", "TITLE"),
                    group,
                    CustomerInfo.m_NssProductionName);
                lbSerialNumber.Content = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "TEXTBOX_SERIALNUMBER", "SERIALNUMBER"),
                    group,
                    "Serial Number");
                btnOK.Content = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "BUTTTON_OK", "OK"),
                    group,
                    "OK");
                btnExit.Content = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "BUTTTON_EXIT", "EXIT"),
                    group,
                    "EXIT");

                MessageBox_MacAdress_Warning = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "MESSAGEBOX_MACADDRESS_WARNING", "MACADDRESS_WARNING"),
                    group,
                    "Can't find available MAC address, ScreenShare is not able to store product serial number.\nPlease check your network settings");
                MessageBox_MacAdress_Compatible_Warning = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "MESSAGEBOX_MACADDRESS_COMPATIBLE_WARNING", "MACADDRESS_COMPATIBLE_WARNING"),
                    group,
                    "Key is invalid!!\nCan't find compatible MAC address in this system, please check your network settings or re-enter product serial number.");
                MessageBox_SerialNumber_Warning = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "MESSAGEBOX_SERIALNUMBER_WARNING", "SERIALNUMBER_WARNING"),
                    group,
                    "Please Enter Serial Number.");
                MessageBox_Key_Invalid_Warning = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "MESSAGEBOX_KEY_INVALID_WARNING", "KEY_INVALID_WARNING"),
                    group,
                    "Key is invalid!!");
                MessageBox_StartApp_Warning = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "MESSAGEBOX_STARTAPP_WARNING", "STARTAPP_WARNING"),
                    group,
                    "Launch ScreenShare in background since Diagnostic tool is running!");
                MessageBox_Warning = GuiService.GetDefaultGuiService().GetLanuageString(
                    iniLanguage.GetStrValue(group, "WARNING", "WARNING"),
                    group,
                    "Warning");
            }
            catch
            {

            }
            iniLanguage.Dispose();
        }
        public static SelfTestWindow GetSelfTester()
        {
            // Created and shown when none is open, and later calls return the same window until it
            // closes. The panels passed to SetPanel are captured then, so the call must come after
            // they exist.
            if (m_SelfTestWin != null)
                return m_SelfTestWin;

            m_SelfTestWin = new SelfTestWindow();
            m_SelfTestWin.Closed += (sender, e) => m_SelfTestWin = null;
            m_SelfTestWin.SetPanel(MainPanel, m_NewAdmControlPanel);
            m_SelfTestWin.Show();
            return m_SelfTestWin;
        }

        /// <summary>
        /// Moves the dongle connection forward on two states: Connecting starts the Wi-Fi
        /// connection and WifiConnected starts the scan. Logined hides the splash, and the other
        /// states change nothing.
        /// </summary>
        private void DongleConnectionStatusChanged(Object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)DongleConnectionController.eConnectStatus.Initial)
            {

            }
            else if (newValue == (int)DongleConnectionController.eConnectStatus.Connecting)
            {
                DongleConnectionController.WifiConnect();
            }
            else if (newValue == (int)DongleConnectionController.eConnectStatus.WifiConnecting)
            {
                
            }
            else if (newValue == (int)DongleConnectionController.eConnectStatus.WifiConnected)
            {
                DongleConnectionController.StartScan();
            }
            else if (newValue == (int)DongleConnectionController.eConnectStatus.Scaning)
            {

            }
            else if (newValue == (int)DongleConnectionController.eConnectStatus.Connected)
            {

            }
            else if (newValue == (int)DongleConnectionController.eConnectStatus.Logined)
            {
                if (StartupWindow != null)
                    StartupWindow.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// The branches are tested in order: a drop from connected to waiting starts a reconnect,
        /// any change to connected shows the main panel, and any other change to waiting hides the
        /// panels.
        /// </summary>
        private void ConnectionStatusChanged(Object sender, int oldValue, int newValue)
        {
            if (oldValue == (int)STATUS.STATUS_CONNECTED && newValue == (int)STATUS.STATUS_WAITING)
            {
                //do reconnection
                NSSModel.PMSystem.OutputDebugMessage_F("Start Re-Connect");
                // During a reconnect the splash covers the hidden panels and shows the connecting
                // text.
                StartupWindow.Visibility = Visibility.Visible;
                StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CONNECTING", "Startup", "Connecting...");
                Utility.RedrawUi();
                if (MainPanel != null)
                    MainPanel.Hide();
                if (AdminPanel != null)
                    AdminPanel.Hide();
                Utility.RedrawUi();
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    // In ViewShare the dongle is looked up by its profile label, and a new
                    // connection starts only if the dongle is still present; the LED status is
                    // reset in every mode.
                    DongleControl.SearchDrive(m_Setting.m_pdProfile.sLabelName);                    
                    if (!DongleControl.dongleRemove)
                        DongleConnectionController.StartConnect();                    
                }
                DongleControl.ResetLedStatus();                
            }
            else if (newValue == (int)STATUS.STATUS_CONNECTED)
            {
                //Connected
                NSSModel.NSSServer nssserver = NSSModel.NSSServer.GetDefaultNSSServer();
                // The main panel comes back in front once the server reports connected.
                Hide();
                MainPanel.Show();
                return;
            }
            else if (newValue == (int)STATUS.STATUS_WAITING)
            {
                //disconnect
                MainPanel.Hide();
                if (AdminPanel != null)
                    if (AdminPanel.IsVisible)
                        AdminPanel.Hide();
            }
        }
    }
}
