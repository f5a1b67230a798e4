/*
 * Lets the user pick a screen-sharing receiver and log in to it. The list joins saved pairing
 * records, receivers found on the network and nearby Wi-Fi access points. The window registers
 * itself as the scan observer in Window_Loaded, so it gets discovered records through
 * addDiscoverBelongingRecord and probe start and stop through OnScanEvent; both hand their UI work
 * to the dispatcher. ImgBtnClick routes every skinned button by its name, and SwitchButtonState
 * turns each situation into a set of enabled and visible controls. RollingWindow switches between
 * the small basic layout and the wide advanced layout used for secured access points and for
 * typing an IP address, while m_bBasicMode, m_bSavedData and m_bDomainProbing decide where each
 * discovered record goes. Handlers that must end a running probe first wait on ProbeStoppedEvent,
 * which StopSpinAction sets; then Login hands control to the main panel, and
 * ConnectionStatusChanged reselects the last item after a dropped connection.
 */
using NSSModel;
using IxroVo;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using static NSSModel.NSSServer;
using TalviVel;
using System.Windows.Threading;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Interop;
using System.IO;
using System.Reflection;

namespace DraveRia
{
    /// <summary>
    /// Interaction logic for PairingWindow.xaml
    /// </summary>
    public partial class PairingWindow : Window, BelongingsScanObserver
    {
        /// <summary>
        /// Each value names a UI situation that SwitchButtonState maps to enabled, visible and
        /// cleared controls. The Click values come from highlighting a row in lbxAllList. The
        /// Selected values come from pressing SelectItem on a row. The probe values come from the
        /// scan observer, and Find_IP and Closing come from the SearchIP and CloseWin buttons.
        /// </summary>
        public enum eButtonState
        {
            State_None,
            State_Saved_Click,
            State_BelongingRecord_Click,
            State_AP_Click,
            State_Item_Selected,
            State_Saved_Selected,
            State_BelongingRecord_Selected,
            State_AP_Selected,
            State_Wifi_Pwd_Click,
            State_Wifi_Pwd,
            State_Probe_Start,
            State_Probe_Stop,
            State_Closing,
            State_Find_IP_Click,
        }

        /// <summary>
        /// Upper bound on skinned buttons. LoadButtons fills slots 0, 1, 2 and so on for as long as
        /// Position.ini has consecutive sections, so at most 16 sections can be loaded; slot index
        /// 16 lies outside the array.
        /// </summary>
        const int nMaxBtns = 16;
        /// <summary>
        /// Filled without gaps from index 0 by LoadButtons. GetButton and GetButtonSectionName
        /// search it by name, isImageButton stops at the first null slot, and RollingWindow
        /// addresses slots 0 and 1 directly, so the first two button sections in Position.ini must
        /// be the ones it reskins.
        /// </summary>
        private ImageButton[] m_imgButtons = new ImageButton[nMaxBtns];
        /// <summary>
        /// Per-user application data folder plus a fixed subfolder ending in a backslash.
        /// Window_Loaded appends the log file name to it when it has to create the PMSystem itself.
        /// </summary>
        public static string m_sSettingFolder = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData).ToString() + "\\Renmelio\\nScreenShare\\";
        /// <summary>
        /// Folder that every bmp0 to bmp3 image name from Position.ini is appended to, in
        /// LoadButtons and in RollingWindow.
        /// </summary>
        private string m_sSkinPath = InitWindow.UiFolder + "PairingWindow\\";
        /// <summary>
        /// Name of the list row last highlighted, or of the pairing record last saved.
        /// ConnectionStatusChanged looks this name up in the rebuilt list so that it can reselect
        /// the same entry and press SelectItem again after a dropped connection.
        /// </summary>
        private string m_nLastSavedSeletedName;
        /// <summary>
        /// Assigned in Window_Loaded, not in the constructor, so scDebugMode and every method that
        /// reads settings assume that the window has loaded.
        /// </summary>
        private AppSetting m_Setting;

        private int m_nAnimationInterval = 100;

        /// <summary>
        /// Rebuilt from DongleControl.GetApInfo by LoadApData. RefreshItemList shows it as the last
        /// section of lbxAllList.
        /// </summary>
        private List<ImgItem> m_listApItems = new List<ImgItem>();
        /// <summary>
        /// Discovered receivers shown in basic mode, kept sorted by name. StartScanBelongings and
        /// RefreshAll clear it, and addDiscoverBelongingRecord appends to it.
        /// </summary>
        private List<ImgItem> m_listBrItems = new List<ImgItem>();
        /// <summary>
        /// One row per saved pairing record, shown first in lbxAllList. DeleteItem removes from it
        /// in step with m_Setting's record list, so its index i matches listPairingRecords[i].
        /// </summary>
        private List<ImgItem> m_listSavedItems = new List<ImgItem>();
        /// <summary>
        /// Runs only while a saved record waits to be discovered. SelectItem starts it, a matching
        /// discovery stops it, and on timeout CheckRecordsAction either restarts it or gives up.
        /// </summary>
        private System.Windows.Forms.Timer m_trDiscoveryTimer = new System.Windows.Forms.Timer();
        /// <summary>
        /// True for the small single-list layout and false for the wide layout. It picks the target
        /// list in addDiscoverBelongingRecord, the spinning button in StartSpinAction and
        /// StopSpinAction, the Enter key action and the CloseWin behaviour. RollingWindow reads it
        /// but never sets it, so each caller assigns it right after.
        /// </summary>
        private bool m_bBasicMode = true;
        /// <summary>
        /// Set after an open access point connects in SelectItem. RollingWindow(false) consumes it
        /// to restart the receiver scan once, then clears it.
        /// </summary>
        private bool m_bStartScan = false;
        /// <summary>
        /// Mirrors the PMSystem LAN probe. Only StartSpinAction and StopSpinAction change it, when
        /// OnScanEvent reports that a probe started or stopped. Every toggle and every
        /// stop-before-login check reads it.
        /// </summary>
        private bool m_bDomainProbing = false;
        /// <summary>
        /// While true, addDiscoverBelongingRecord compares each new receiver with
        /// m_Setting.m_prRecord.sPairingName and logs in on the first match instead of listing it.
        /// The match, the No answer in CheckRecordsAction and RollingWindow clear it.
        /// </summary>
        private bool m_bSavedData = false;
        /// <summary>
        /// Every discovered receiver record, deduplicated by CheckServerExist. Advanced mode lists
        /// only names in lbxBrList, so FindServerRecord maps a selected name back to the record in
        /// this list.
        /// </summary>
        private ArrayList m_listServerRecord = new ArrayList();
        private NSSServer m_Server;
        /// <summary>
        /// Set by SearchIP and cleared when CloseWin returns to basic mode. While set, Play
        /// connects to the typed address, and a dropped connection only shows this window again
        /// instead of reselecting a list item.
        /// </summary>
        private bool m_bConnectByIP = false;
        /// <summary>
        /// Mirrors FindServerByIp in Functions.ini. When it is false, Play in IP mode stops without
        /// connecting.
        /// </summary>
        private bool findIPenable = false;
        /// <summary>
        /// Sizes of the wide advanced layout and the small basic layout, read by
        /// loadWindowsParameter and applied by Window_Loaded and RollingWindow.
        /// </summary>
        public double Background_Width;
        public double Background_Height;
        public double Background_Small_Width;
        public double Background_Small_Height;

        // Hook main wnd message.
        System.Windows.Interop.HwndSource hwndSource;
        /// <summary>
        /// Kept in a field so that the same delegate instance stays registered with hwndSource for
        /// the life of the window.
        /// </summary>
        System.Windows.Interop.HwndSourceHook hshHwndSourceHook;

        /// <summary>
        /// Counts Relogin attempts in RetryLoginAction. A success resets it to 0, and the waiting
        /// branch of ConnectionStatusChanged shows this window only while it is 0.
        /// </summary>
        private int RetryTimes = 0;
        /// <summary>
        /// Non-null only while a handler blocks after asking the probe to stop; StopSpinAction sets
        /// it to release that handler. A second handler that finds it non-null returns instead of
        /// starting another wait.
        /// </summary>
        AutoResetEvent ProbeStoppedEvent = null;

        
        
        /// <summary>
        /// When true, basic mode leaves out a discovered receiver whose name equals the SSID of a
        /// listed access point, so the same device does not appear in two sections.
        /// </summary>
        private bool m_isMergeSameDeviceAp = false;       
        
        public PairingWindow()
        {
            // InitializeComponent must run first, because every named control used below
            // (tbkVersion, lbxAllList and others) is created by it.
            InitializeComponent();

            // Retrieve global font style and apply this to current window.
            object gs = this.FindResource("GlobalFontStyle");
            // Assigning Style here still lets any value set locally on this window later take
            // precedence, because local values outrank style setters in WPF.
            if (gs != null) this.Style = (Style)gs;

            // Read INI.
            GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");

            //Title from multi-language file.
            Title = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("PairingWindow", "WINDOW_TITLE", "TITLE"), "PairingWindow", CustomerInfo.m_NssProductionName);

            // FindByIP switch.
            if (Convert.ToBoolean(FunctionsIni.GetIntValue("Functions", "FindServerByIp", 0)))
            {
                // Convert.ToBoolean on an int is true for any nonzero value, so FindServerByIp=2
                // enables IP entry just as 1 does.
                findIPenable = true;
            }

            // The shared server is kept so that Login can read CurrentControlMode and so that
            // status changes reach ConnectionStatusChanged.
            m_Server = NSSModel.NSSServer.GetDefaultNSSServer();
            // Status changes drive the dropped-connection and reconnect handling; this
            // subscription is never removed in the code here.
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_trDiscoveryTimer.Tick += new EventHandler(DiscoveryTimer_Tick);
            // m_WaitingTime is in seconds and the interval in milliseconds, so 10 becomes 10000
            // ms. A Windows Forms timer raises Tick on the UI thread.
            m_trDiscoveryTimer.Interval = InitWindow.m_WaitingTime * 1000;

            string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            tbkVersion.Text = "V" + version;

            // Debug mode shortcut.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            // Ctrl+Alt+D runs scDebugMode. It dereferences m_Setting, which only Window_Loaded
            // assigns.
            CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            // Window size parameters.
            loadWindowsParameter();

            // Bindings in the XAML resolve against this view model, while all logic in this class
            // writes to the named controls directly.
            this.DataContext = new PairingWindowViewModel();
        }

        // Command to toggle m_bDebug.
        public static System.Windows.Input.RoutedCommand scDebugModeCommand = new System.Windows.Input.RoutedCommand();

        // Toggles m_bDebug.
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            // The value is logged before and after the flip, and the second log negates it again
            // so that both lines print the same old-to-new pair.
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded first, because everything below (saved records, Wi-Fi interface, share mode)
            // reads it.
            m_Setting = AppSetting.GetDefaultSetting();

            // The window always opens in the small basic layout, which matches m_bBasicMode
            // starting as true.
            PairingBg.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\WifiPairing_2_bg_small.png"));
            PairingBg.Visibility = System.Windows.Visibility.Visible;
            this.Width = Background_Small_Width;
            this.Height = Background_Small_Height;
            // Buttons must exist before ConfigItems, SwitchButtonState and the auto-select below
            // look them up by name. LoadOtherWidget runs after ConfigItems, so its Position.ini
            // margins replace the fixed margins ConfigItems gives the same labels and boxes;
            // chkSaved keeps the fixed one.
            LoadButtons();
            ConfigItems();
            LoadOtherWidget();
            
            string filePath = m_sSettingFolder + @"PMPlayer.log";
            PMSystem ps = PMSystem.GetDefaultPMSystem();

            // When no PMSystem exists yet, one is created with the log file in the settings
            // folder, so the scan calls below have a system to act on.
            if (ps == null)
            {
                ps = new PMSystem(filePath);
            }

            // The observer is set before the scan starts, so the first discovered records and
            // probe events already reach this window.
            ps.m_BelongingsScanObserver = this;
            StartScanBelongings();
            // Saved and access-point rows are loaded after the scan is started; receivers arrive
            // later through addDiscoverBelongingRecord.
            LoadItems();
            RefreshItemList();
            // Resets all buttons and clears any selection before the auto-select below can pick
            // one.
            SwitchButtonState(eButtonState.State_None);

            // In these two share modes, a saved pairing is taken automatically and the window
            // stays off the taskbar until ShowUp shows it.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                ShowInTaskbar = false;
                if (m_Setting.m_psSetting.listPairingRecords.Count > 0)
                {
                    // Row 0 is the Saved title that RefreshItemList adds whenever saved rows
                    // exist, so index 1 is the first saved record. With records A and B the rows
                    // are [Saved, A, B, ...] and A is chosen. SelectItem then runs the
                    // saved-record path as if clicked.
                    lbxAllList.SelectedIndex = 1;
                    ImageButton tempImageButton = GetButton("SelectItem");
                    ImgBtnClick(tempImageButton, null);
                }
                else
                {
                    SwitchButtonState(eButtonState.State_None);
                    // With nothing saved, the window is shown and a LAN probe started so the user
                    // can pick manually.
                    ShowUp();
                    ProbeLanDomain();
                }
            }
            else
            {
                // Other modes leave the window visible and only start the LAN probe.
                // ProbeLanDomain toggles, so it starts one only when none is running.
                ProbeLanDomain();               
            }


            // Add hook main wnd message to close with Power Down key.
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            // The handle exists once the window has loaded. The hook lets WndProc see the raw
            // WM_CLOSE message sent to this window.
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }               
        }

        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // The message id is compared against WM_CLOSE (0x10). A matching message ends the
            // process at once and skips the settings save and display detach that CloseWin
            // performs.
            if (msg == Utility.WM_CLOSE)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            // Returning zero without setting handled leaves every other message to default
            // processing.
            return IntPtr.Zero;
        }

       /// <summary>
       /// Called from the constructor so that the sizes are set before Window_Loaded applies the
       /// small ones. Missing keys fall back to 700x425 for the wide layout and 348x423 for the
       /// small one.
       /// </summary>
       private void loadWindowsParameter()
        {
            GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            Background_Width = MainIni.GetIntValue("PairingWindow", "Background_Width", 700);
            Background_Height = MainIni.GetIntValue("PairingWindow", "Background_Height", 425);
            Background_Small_Width = MainIni.GetIntValue("PairingWindow", "Background_Small_Width", 348);
            Background_Small_Height = MainIni.GetIntValue("PairingWindow", "Background_Small_Height", 423);
        }

        /// <summary>
        /// Each control block follows one pattern. A nonzero Visible key shows the control and zero
        /// collapses it. Height and Width come from the same section, and Left and Top become a
        /// margin with zero right and bottom, so the control is positioned from the grid's top-left
        /// corner.
        /// </summary>
        private void LoadOtherWidget()
        {
            GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_VersionNumberLabel", "Visible", 1)))
            {
                tbkVersion.Visibility = Visibility.Visible;
            }
            else
            {
                tbkVersion.Visibility = Visibility.Collapsed;
            }
            tbkVersion.Height = MainIni.GetIntValue("PairingWindow_VersionNumberLabel", "Height", 20);
            tbkVersion.Width = MainIni.GetIntValue("PairingWindow_VersionNumberLabel", "Width", 150);
            // Example with the defaults: the version label sits 50 units from the left and 375
            // from the top.
            tbkVersion.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_VersionNumberLabel", "Left", 50), MainIni.GetIntValue("PairingWindow_VersionNumberLabel", "Top", 375), 0, 0);


            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_DeviceAndAPList", "Visible", 1)))
            {
                lbxAllList.Visibility = Visibility.Visible;
            }
            else
            {
                lbxAllList.Visibility = Visibility.Collapsed;
            }
            lbxAllList.Height = MainIni.GetIntValue("PairingWindow_DeviceAndAPList", "Height", 254);
            lbxAllList.Width = MainIni.GetIntValue("PairingWindow_DeviceAndAPList", "Width", 224);
            lbxAllList.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_DeviceAndAPList", "Left", 50), MainIni.GetIntValue("PairingWindow_DeviceAndAPList", "Top", 107), 0, 0);

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_DeviceList", "Visible", 1)))
            {
                lbxBrList.Visibility = Visibility.Visible;
            }
            else
            {
                lbxBrList.Visibility = Visibility.Collapsed;
            }
            lbxBrList.Height = MainIni.GetIntValue("PairingWindow_DeviceList", "Height", 85);
            lbxBrList.Width = MainIni.GetIntValue("PairingWindow_DeviceList", "Width", 230);
            lbxBrList.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_DeviceList", "Left", 400), MainIni.GetIntValue("PairingWindow_DeviceList", "Top", 220), 0, 0);

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_WifiPwdLabel", "Visible", 1)))
            {
                tbkWifiPwd.Visibility = Visibility.Visible;
            }
            else
            {
                tbkWifiPwd.Visibility = Visibility.Collapsed;
            }
            tbkWifiPwd.Height = MainIni.GetIntValue("PairingWindow_WifiPwdLabel", "Height", 25);
            tbkWifiPwd.Width = MainIni.GetIntValue("PairingWindow_WifiPwdLabel", "Width", 230);
            tbkWifiPwd.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_WifiPwdLabel", "Left", 400), MainIni.GetIntValue("PairingWindow_WifiPwdLabel", "Top", 94), 0, 0);

            // The password box and its show-key icon share one Visible switch, so hiding the field
            // also hides the toggle that reveals it.
            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_WifiPwd", "Visible", 1)))
            {
                pbxWifiPwd.Visibility = Visibility.Visible;
                imShowKey.Visibility = Visibility.Visible;
            }
            else
            {
                pbxWifiPwd.Visibility = Visibility.Collapsed;
                imShowKey.Visibility = Visibility.Collapsed;
            }
            pbxWifiPwd.Height = MainIni.GetIntValue("PairingWindow_WifiPwd", "Height", 25);
            pbxWifiPwd.Width = MainIni.GetIntValue("PairingWindow_WifiPwd", "Width", 230);
            pbxWifiPwd.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_WifiPwd", "Left", 400), MainIni.GetIntValue("PairingWindow_WifiPwd", "Top", 90), 0, 0);

            // imPassword is the plain-text twin of pbxWifiPwd. Giving it the same size and margin
            // lets the show-key toggle swap the two in place.
            imPassword.Height = pbxWifiPwd.Height;
            imPassword.Width = pbxWifiPwd.Width;
            imPassword.Margin = pbxWifiPwd.Margin;

            // The show-key icon has a fixed size and position that Position.ini does not control.
            imShowKey.Width = 23;
            imShowKey.Height = 16;
            imShowKey.Margin = new Thickness(586, 117, 0, 0);
            imShowKey.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));
            // The handler is attached in code, so LoadOtherWidget must run only once or the toggle
            // would fire twice per click.
            imShowKey.MouseLeftButtonDown += new MouseButtonEventHandler(imShowKey_MouseLeftButtonDown);

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_DeviceLabel", "Visible", 1)))
            {
                tbkBrList.Visibility = Visibility.Visible;
            }
            else
            {
                tbkBrList.Visibility = Visibility.Collapsed;
            }
            tbkBrList.Height = MainIni.GetIntValue("PairingWindow_DeviceLabel", "Height", 23);
            tbkBrList.Width = MainIni.GetIntValue("PairingWindow_DeviceLabel", "Width", 230);
            tbkBrList.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_DeviceLabel", "Left", 400), MainIni.GetIntValue("PairingWindow_DeviceLabel", "Top", 200), 0, 0);

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Visible", 1)))
            {
                tbkLoginCode.Visibility = Visibility.Visible;
            }
            else
            {
                tbkLoginCode.Visibility = Visibility.Collapsed;
            }
            tbkLoginCode.Height = MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Height", 25);
            tbkLoginCode.Width = MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Width", 230);
            tbkLoginCode.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Left", 400), MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Top", 310), 0, 0);

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_LoginCode", "Visible", 1)))
            {
                tbxLoginCode.Visibility = Visibility.Visible;
            }
            else
            {
                tbxLoginCode.Visibility = Visibility.Collapsed;
            }
            tbxLoginCode.Height = MainIni.GetIntValue("PairingWindow_LoginCode", "Height", 25);
            tbxLoginCode.Width = MainIni.GetIntValue("PairingWindow_LoginCode", "Width", 230);
            tbxLoginCode.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_LoginCode", "Left", 400), MainIni.GetIntValue("PairingWindow_LoginCode", "Top", 330), 0, 0);

            // Both the IP label and the IP box default to hidden (Visible 0), unlike the other
            // widgets, which default to shown.
            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_InputIPLabel", "Visible", 0)))
            {
                tbkInputIP.Visibility = Visibility.Visible;
            }
            else
            {
                tbkInputIP.Visibility = Visibility.Collapsed;
            }
            tbkInputIP.Height = MainIni.GetIntValue("PairingWindow_InputIPLabel", "Height", 25);
            tbkInputIP.Width = MainIni.GetIntValue("PairingWindow_InputIPLabel", "Width", 230);
            tbkInputIP.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_InputIPLabel", "Left", 400), MainIni.GetIntValue("PairingWindow_InputIPLabel", "Top", 310), 0, 0);

            if (Convert.ToBoolean(MainIni.GetIntValue("PairingWindow_InputIP", "Visible", 0)))
            {
                tbxInputIP.Visibility = Visibility.Visible;
            }
            else
            {
                tbxInputIP.Visibility = Visibility.Collapsed;
            }
            tbxInputIP.Height = MainIni.GetIntValue("PairingWindow_InputIP", "Height", 25);
            tbxInputIP.Width = MainIni.GetIntValue("PairingWindow_InputIP", "Width", 230);
            tbxInputIP.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_InputIP", "Left", 400), MainIni.GetIntValue("PairingWindow_InputIP", "Top", 330), 0, 0);

            // tbxInputIP stays collapsed whatever the ini says. imIPInput takes its place and
            // margin, and Play builds the dotted address from imIPInput's four parts into
            // tbxInputIP.Text.
            tbxInputIP.Visibility = Visibility.Collapsed;
            imIPInput.Margin = tbxInputIP.Margin;
        }

        /// <summary>
        /// Swaps between the masked box and the plain-text box. The current text is copied across
        /// in each direction so that neither control loses what was typed, and the caret is moved
        /// to the end of the text in the box that gains focus.
        /// </summary>
        private void imShowKey_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (pbxWifiPwd.Visibility == Visibility.Visible)
            {
                pbxWifiPwd.Visibility = Visibility.Hidden;
                imPassword.Visibility = Visibility.Visible;
                // The text is copied before the plain box is focused, so placing the caret with
                // Text.Length lands after the last character.
                imPassword.Text = pbxWifiPwd.Password;
                imShowKey.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyshow.png"));
                Keyboard.Focus(imPassword);
                imPassword.SelectionStart = imPassword.Text.Length;
            }
            else
            {
                // The plain text is written back first, so ConfirmWifiPwd and Play read the edited
                // value from pbxWifiPwd.
                pbxWifiPwd.Password = imPassword.Text;
                pbxWifiPwd.Visibility = Visibility.Visible;
                imPassword.Visibility = Visibility.Hidden;
                imShowKey.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));
                Keyboard.Focus(pbxWifiPwd);
                SetSelection(pbxWifiPwd, pbxWifiPwd.Password.Length, 0);
            }
        }

        /// <summary>
        /// PasswordBox exposes no public Select, so this looks up a non-public instance method
        /// named Select by reflection and calls it with start and length. It depends on the control
        /// type having such a method taking two ints.
        /// </summary>
        public void SetSelection(PasswordBox passwordBox, int start, int length)
        {
           // Example: SetSelection(box, 5, 0) on a five-character password puts the caret after
           // the last character with nothing selected.
           passwordBox.GetType().GetMethod("Select", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(passwordBox, new object[] { start, length });
        }


        /// <summary>
        /// Builds the skinned buttons from consecutive Position.ini sections named
        /// "PairingWindowButton 0", "PairingWindowButton 1" and so on. It stops at the first
        /// section that lacks name or group, or whose group is not 1. Each button takes bmp0 as its
        /// load image and size source, bmp1 for pressed, bmp2 for up and hover, and bmp3 for
        /// disabled. It receives a localized caption, the shared font colours and the shared click
        /// handler.
        /// </summary>
        private void LoadButtons()
        {
            GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            int i = 0;
            // A fixed scale of 1, so margins, sizes and font sizes are used exactly as read.
            double m_dScaleRate = 1;
            string sVal = "";            

            Utility.SystemInfo sSystemInfo = new Utility.SystemInfo();
            sSystemInfo.clFontColor = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(MainIni.GetStrValue("PairingWindow", "FontColor", "#FFFFFFFF"));
            sSystemInfo.clFontColorHover = (System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(MainIni.GetStrValue("PairingWindow", "FontColorHover", "#FFFFFFFF"));
            while (true)
            {
                String name = MainIni.GetStrValue("PairingWindowButton " + i, "name", "");
                String group = MainIni.GetStrValue("PairingWindowButton " + i, "group", "");
                // A group value that is not a number makes Convert.ToInt32 throw a FormatException
                // here instead of ending the loop.
                if (string.IsNullOrEmpty(name) || string.IsNullOrEmpty(group) || System.Convert.ToInt32(group) != 1)
                    break;

                m_imgButtons[i] = new ImageButton();

                // bmp0 is loaded a second time on its own only to read its pixel size, which sets
                // the button's width and height below.
                BitmapImage bImg = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + i, "bmp0", "")));
                m_imgButtons[i].Name = name;
                m_imgButtons[i].Group = Convert.ToInt32(group);
                m_imgButtons[i].Type = MainIni.GetIntValue("PairingWindowButton " + i, "type", 1);
                m_imgButtons[i].ImageUp = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + i, "bmp2", "")));
                m_imgButtons[i].ImageLoad = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + i, "bmp0", "")));
                m_imgButtons[i].ImageHover = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + i, "bmp2", "")));
                m_imgButtons[i].ImageDown = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + i, "bmp1", "")));
                m_imgButtons[i].ImageDisable = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + i, "bmp3", "")));

                m_imgButtons[i].Margin = Utility.String2Thickness(MainIni.GetStrValue("PairingWindowButton " + i, "position", "0, 0, 0, 0"), m_dScaleRate);
                m_imgButtons[i].HorizontalAlignment = HorizontalAlignment.Left;
                // A Left margin of 0 means the button is placed from the grid's right edge by its
                // Right margin. isImageButton uses the same rule when it computes hit rectangles.
                if (m_imgButtons[i].Margin.Left == 0)
                    m_imgButtons[i].HorizontalAlignment = HorizontalAlignment.Right;
                m_imgButtons[i].VerticalAlignment = VerticalAlignment.Top;
                // Example: a 120x40 pixel bmp0 at scale 1 gives a 120x40 button.
                m_imgButtons[i].Width = bImg.PixelWidth * m_dScaleRate;
                m_imgButtons[i].Height = bImg.PixelHeight * m_dScaleRate;

                string sTextKey = MainIni.GetStrValue("PairingWindowButton " + i, "text", "");                    
                // The text key is looked up in the PairingWindow language section with an empty
                // fallback, so a missing translation shows no caption.
                m_imgButtons[i].Text = GuiService.GetDefaultGuiService().GetLanuageString(sTextKey, "PairingWindow", "");

                sVal = MainIni.GetStrValue("PairingWindowButton " + i, "fontsize", "12");
                
                m_imgButtons[i].TextFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei");
                // fontsize is read as a string and converted, so a missing key gives size 12 and a
                // non-numeric value throws.
                m_imgButtons[i].TextSize = Convert.ToDouble(sVal) * m_dScaleRate;
                m_imgButtons[i].TextColor = new SolidColorBrush(sSystemInfo.clFontColor);
                m_imgButtons[i].TextColorHover = new SolidColorBrush(sSystemInfo.clFontColorHover);

                // Every skinned button shares ImgBtnClick, which tells them apart by the Name set
                // above, so names must be unique and must match the literals in that switch.
                m_imgButtons[i].Click += new RoutedEventHandler(ImgBtnClick);

                // Buttons are appended to MainGrid after the XAML children, so they draw on top of
                // the background and lists.
                MainGrid.Children.Add(m_imgButtons[i]);

                i++;
            }
            
            // Dragging is attached to the background border; isImageButton keeps presses on a
            // button from moving the window.
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
        }
        /// <summary>
        /// The hit test uses Margin.Left (or, for a right-aligned button, Margin.Right from the
        /// right edge) and Margin.Top as the position. It stops at the first empty slot because
        /// LoadButtons fills the slots without gaps.
        /// </summary>
        private bool isImageButton(Point p)
        {
            bool tempBool = false;
            int length = m_imgButtons.Length;
            int j = 0;
            Rect rTemp = new Rect();

            do
            {
                if (m_imgButtons[j] == null)
                    break;
                // Example: a right-aligned 100-wide button with Margin.Right 20 on an 800-wide
                // grid gets X = 800 - 20 - 100 = 680.
                rTemp.X = (m_imgButtons[j].HorizontalAlignment == HorizontalAlignment.Right) ? (MainGrid.ActualWidth - m_imgButtons[j].Margin.Right - m_imgButtons[j].Width) : m_imgButtons[j].Margin.Left;
                rTemp.Y = m_imgButtons[j].Margin.Top;
                rTemp.Width = m_imgButtons[j].Width;
                rTemp.Height = m_imgButtons[j].Height;

                if (rTemp.Contains(p))
                {
                    tempBool = true;
                    break;
                }

                j++;
            }
            while (j < length);
            return tempBool;
        }
        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The point is taken relative to the border that raised the event and tested against
            // the buttons' grid margins.
            Point cursorPos = e.MouseDevice.GetPosition(sender as UIElement);
            if (e.LeftButton == MouseButtonState.Pressed && !isImageButton(cursorPos))
            {
                // DragMove must be called while the left button is down, which is why the pressed
                // state is checked first.
                DragMove();
            }
        }
        /// <summary>
        /// Applies the control states for one situation. Each case sets only the controls it lists,
        /// so whatever earlier calls left alone keeps its state, and the resulting look depends on
        /// the order of calls. Apart from SearchIP, whose section is checked first, and Setting,
        /// which is null-checked, every button name used here must exist in Position.ini, because
        /// GetButton returns null for an unknown name.
        /// </summary>
        private void SwitchButtonState(eButtonState bState)
        {
            switch (bState)
            {
                case eButtonState.State_None:
                    ImageButton tempButton;
                    // SearchIP is optional: GetButtonSectionName returns an empty string when no
                    // ini section names it.
                    if (GetButtonSectionName("SearchIP") != "")
                    {
                        tempButton = GetButton("SearchIP");
                        tempButton.IsEnable = true;
                    }
                    tempButton = GetButton("RefreshAll");
                    tempButton.IsEnable = true;
                    tempButton = GetButton("DeleteItem");
                    tempButton.IsEnable = false;
                    lbxAllList.IsEnabled = true;
                    // Clears the highlight, which re-enters lbxAllList_SelectionChanged and
                    // disables DeleteItem there as well.
                    lbxAllList.SelectedIndex = -1;

                    tempButton = GetButton("SelectItem");
                    tempButton.Reset();
                    tempButton.IsEnable = false;
                    
                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.Reset();
                    tempButton.IsEnable = true;
                    
                    // Clearing the password here means a return to the basic view never carries a
                    // Wi-Fi key into the next access-point selection.
                    pbxWifiPwd.Password = "";
                    tempButton = GetButton("ProbeBr");
                    tempButton.IsEnable = false;
                    // The names of receivers found under the previous access point are dropped.
                    // m_listServerRecord is cleared separately by StartScanBelongings or ProbeBr.
                    lbxBrList.Items.Clear();
                    tbkBrList.Foreground = new SolidColorBrush(Colors.Gray);
                    lbxBrList.IsEnabled = false;
                    tbxLoginCode.Text = "";
                    
                    tempButton = GetButton("Play");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("CloseWin");
                    tempButton.Reset();
                    tempButton.IsEnable = true;
                    break;
                // Only a saved row enables DeleteItem, and SelectItem is relabelled with the
                // localized Play caption because it connects directly.
                case eButtonState.State_Saved_Click:
                    tempButton = GetButton("SelectItem");
                    tempButton.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_PLAY", "PairingWindow", "");
                    tempButton.IsEnable = true;
                    tempButton = GetButton("DeleteItem");
                    tempButton.IsEnable = true;
                    break;
                // Discovered receivers and access points cannot be deleted, and SelectItem shows
                // the Select caption.
                case eButtonState.State_BelongingRecord_Click:
                    tempButton = GetButton("SelectItem");
                    tempButton.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SELECT", "PairingWindow", "");
                    tempButton.IsEnable = true;
                    tempButton = GetButton("DeleteItem");
                    tempButton.IsEnable = false;
                    break;
                case eButtonState.State_AP_Click:
                    tempButton = GetButton("SelectItem");
                    tempButton.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SELECT", "PairingWindow", "");
                    tempButton.IsEnable = true;
                    tempButton = GetButton("DeleteItem");
                    tempButton.IsEnable = false;
                    break;
                // Entering the wide layout for an access point: the Wi-Fi and device widgets are
                // shown but disabled until State_AP_Selected decides whether a password is needed.
                // The basic list and its buttons are locked.
                case eButtonState.State_Item_Selected:
                    GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");

                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.Visibility = Visibility.Visible;
                    tempButton.IsEnable = false;

                    tempButton = GetButton("ProbeBr");
                    tempButton.Visibility = Visibility.Visible;
                    tempButton.IsEnable = false;

                    tbkWifiPwd.Visibility = Visibility.Visible;
                    pbxWifiPwd.Visibility = Visibility.Visible;
                    imShowKey.Visibility = Visibility.Visible;
                    imPassword.Visibility = Visibility.Hidden;
                    tbkBrList.Visibility = Visibility.Visible;
                    lbxBrList.Visibility = Visibility.Visible;
                    chkSaved.Visibility = Visibility.Visible;

                    tbkInputIP.Visibility = Visibility.Hidden;
                    tbxInputIP.Visibility = Visibility.Hidden;
                    // The login code is repositioned from Position.ini. The code box's default Top
                    // here is 368, not the 330 used by LoadOtherWidget, and it undoes the
                    // LeftOther and TopOther placement of State_Find_IP_Click.
                    tbkLoginCode.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Left", 400), MainIni.GetIntValue("PairingWindow_LoginCodeLabel", "Top", 310), 0, 0);
                    tbxLoginCode.Margin = new Thickness(MainIni.GetIntValue("PairingWindow_LoginCode", "Left", 400), MainIni.GetIntValue("PairingWindow_LoginCode", "Top", 368), 0, 0);
                    // tbxInputIP was hidden two lines above, so this condition always holds and
                    // the IP entry control is hidden too.
                    if (tbxInputIP.Visibility == Visibility.Hidden)
                    {
                        imIPInput.Visibility = Visibility.Hidden;
                    }

                    // The single code box stays collapsed. The four-box grid is placed at its
                    // margin, and Play joins those four boxes into tbxLoginCode.Text.
                    tbxLoginCode.Visibility = Visibility.Collapsed;
                    tbxLoginCodeSeparateGrid.Margin = tbxLoginCode.Margin;

                    tempButton = GetButton("Play");
                    tempButton.Visibility = Visibility.Visible;
                    // Play is placed by the Left and Top keys of its own button section, with
                    // defaults 538 and 368.
                    tempButton.Margin = new Thickness(MainIni.GetIntValue(GetButtonSectionName("Play"), "Left", 538), MainIni.GetIntValue(GetButtonSectionName("Play"), "Top", 368), 0, 0);

                    tempButton = GetButton("RefreshAll");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("DeleteItem");
                    tempButton.IsEnable = false;
                    lbxAllList.IsEnabled = false;
                    tempButton = GetButton("SelectItem");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("Setting");
                    if (tempButton != null)
                        tempButton.IsEnable = false;
                    tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                    tbxLoginCode.IsEnabled = false;
                    break;
                case eButtonState.State_Saved_Selected:
                    chkSaved.IsChecked = false;
                    chkSaved.IsEnabled = false;
                    chkSaved.Foreground = new SolidColorBrush(Colors.Gray);
                    break;
                // Bit 0 of m_Attr set means the receiver needs no login code, so the code box is
                // disabled and emptied. A clear bit enables it. The cast requires that the
                // highlighted row holds a discovered receiver record.
                case eButtonState.State_BelongingRecord_Selected:
                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.IsEnable = false;
                    pbxWifiPwd.IsEnabled = false;
                    tbkBrList.Foreground = new SolidColorBrush(Colors.Gray);
                    lbxBrList.IsEnabled = false;
                    tempButton = GetButton("ProbeBr");
                    tempButton.IsEnable = false;

                    chkSaved.IsChecked = false;
                    chkSaved.IsEnabled = false;
                    chkSaved.Foreground = new SolidColorBrush(Colors.Gray);
                    if ((((BelongingsRecordManaged)((ImgItem)lbxAllList.SelectedItem).ItemData).m_Attr & 1) != 0)
                    {
                        tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                        tbxLoginCode.IsEnabled = false;
                        tbxLoginCode.Text = "";
                    }
                    else
                    {
                        tbkLoginCode.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
                        tbxLoginCode.IsEnabled = true;
                    }
                    break;
                // Decides from the selected access point's default algorithms whether a password
                // is needed. The algorithm names are compared without regard to case.
                case eButtonState.State_AP_Selected:
                    if (GetButtonSectionName("SearchIP") != "")
                    {
                        tempButton = GetButton("SearchIP");
                        tempButton.IsEnable = false;
                    }
                    tempButton = GetButton("Setting");
                    if (tempButton != null)
                        tempButton.IsEnable = false;
                    // Saving is pre-checked for a new access point, so a successful Play stores
                    // the pairing unless the user unticks it.
                    chkSaved.IsChecked = true;
                    chkSaved.IsEnabled = true;
                    chkSaved.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];

                    ApInfo info = (ApInfo)((ImgItem)lbxAllList.SelectedItem).ItemData;
                    TalviVel.Wlan.WlanAvailableNetwork ap = info.ItemValue;
                    string auth = TalviVel.Wlan.getAuthAlgorithm(ap.dot11DefaultAuthAlgorithm);
                    string cipher = TalviVel.Wlan.getCipherAlgorithm(ap.dot11DefaultCipherAlgorithm);

                    tempButton = GetButton("ConfirmWifiPwd");
                    // An open network with no cipher skips the password: the device list and
                    // ProbeBr are enabled straight away and the password box is disabled. Any
                    // other combination enables the password box and ConfirmWifiPwd instead.
                    if (String.Compare(auth, "open", true) == 0 && String.Compare(cipher, "none", true) == 0)
                    {
                        tbkWifiPwd.Foreground = new SolidColorBrush(Colors.Gray);
                        pbxWifiPwd.IsEnabled = false;
                        tempButton.IsEnable = false;

                        tbkBrList.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
                        lbxBrList.IsEnabled = true;
                        tempButton = GetButton("ProbeBr");
                        tempButton.IsEnable = true;
                    }
                    else
                    {
                        tbkWifiPwd.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
                        pbxWifiPwd.IsEnabled = true;
                        tempButton.IsEnable = true;
                    }
                    break;
                // Locks the password while Connect2Ap runs, so the same key cannot be submitted
                // twice.
                case eButtonState.State_Wifi_Pwd_Click:
                    pbxWifiPwd.IsEnabled = false;
                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.IsEnable = false;
                    break;
                // Reached after the password is accepted, and from StopSpinAction in wide mode. It
                // opens the device list and probing and lets the user tick Save.
                case eButtonState.State_Wifi_Pwd:
                    pbxWifiPwd.IsEnabled = false;
                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.IsEnable = false;

                    tbkBrList.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
                    lbxBrList.IsEnabled = true;
                    tempButton = GetButton("ProbeBr");
                    tempButton.IsEnable = true;
                    chkSaved.IsEnabled = true;
                    break;

                // Basic mode only blocks SelectItem during a probe. Wide mode also locks Play, the
                // login code and Save, so a login cannot start from a half-filled device list.
                case eButtonState.State_Probe_Start:
                    tempButton = GetButton("SelectItem");
                    tempButton.IsEnable = false;
                    if (!m_bBasicMode)
                    {
                        // Disable control.
                        tempButton = GetButton("Play");
                        tempButton.IsEnable = false;
                        tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                        tbxLoginCode.IsEnabled = false;
                        chkSaved.IsEnabled = false;
                    }
                    break;
                // The same reset as State_None, except that the list selection, the list's enabled
                // state and SearchIP are left as they are.
                case eButtonState.State_Probe_Stop:
                    tempButton = GetButton("RefreshAll");
                    tempButton.IsEnable = true;
                    tempButton = GetButton("DeleteItem");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("SelectItem");
                    tempButton.Reset();
                    tempButton.IsEnable = false;

                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.Reset();
                    tempButton.IsEnable = true;
                    
                    pbxWifiPwd.Password = "";
                    tempButton = GetButton("ProbeBr");
                    tempButton.IsEnable = false;
                    lbxBrList.Items.Clear();
                    tbkBrList.Foreground = new SolidColorBrush(Colors.Gray);
                    lbxBrList.IsEnabled = false;
                    tbxLoginCode.Text = "";
                    
                    tempButton = GetButton("Play");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("CloseWin");
                    tempButton.Reset();
                    tempButton.IsEnable = true;

                    break;
                // Switches the wide layout to entry by IP address. The Wi-Fi and device widgets
                // are hidden, the login code moves to the LeftOther and TopOther positions
                // (defaults 408 and 252 for the label), and the IP entry control is shown. Play is
                // enabled at once, because no list selection is needed.
                case eButtonState.State_Find_IP_Click:
                    tempButton = GetButton("SearchIP");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("RefreshAll");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("Setting");
                    if (tempButton != null)
                        tempButton.IsEnable = false;
                    tempButton = GetButton("SelectItem");
                    tempButton.IsEnable = false;
                    tempButton = GetButton("ConfirmWifiPwd");
                    tempButton.Visibility = Visibility.Hidden;
                    tempButton.IsEnable = false;
                    tempButton = GetButton("ProbeBr");
                    tempButton.Visibility = Visibility.Hidden;
                    tempButton.IsEnable = false;
                    lbxAllList.IsEnabled = false;

                    tbkWifiPwd.Visibility = Visibility.Hidden;
                    pbxWifiPwd.Visibility = Visibility.Hidden;
                    imShowKey.Visibility = Visibility.Hidden;
                    imPassword.Visibility = Visibility.Hidden;
                    tbkBrList.Visibility = Visibility.Hidden;
                    lbxBrList.Visibility = Visibility.Hidden;
                    chkSaved.Visibility = Visibility.Hidden;

                    GetIniFile PositionIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
                    tbkLoginCode.Margin = new Thickness(PositionIni.GetIntValue("PairingWindow_LoginCodeLabel", "LeftOther", 408), PositionIni.GetIntValue("PairingWindow_LoginCodeLabel", "TopOther", 252), 0, 0);
                    tbkLoginCode.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
                    tbxLoginCode.Margin = new Thickness(PositionIni.GetIntValue("PairingWindow_LoginCode", "LeftOther", 408), PositionIni.GetIntValue("PairingWindow_LoginCode", "TopOther", 272), 0, 0);
                    tbxLoginCode.Visibility = Visibility.Collapsed;
                    tbxLoginCodeSeparateGrid.Margin = tbxLoginCode.Margin;
                    tbxLoginCode.IsEnabled = true;

                    tbkInputIP.Visibility = Visibility.Visible;
                    tbxInputIP.Visibility = Visibility.Visible;
                    // The box is made visible and then collapsed again, so it ends collapsed and
                    // imIPInput is the visible entry.
                    tbxInputIP.Visibility = Visibility.Collapsed;
                    imIPInput.Visibility = Visibility.Visible;

                    tempButton = GetButton("Play");
                    tempButton.Visibility = Visibility.Visible;
                    tempButton.IsEnable = true;
                    tempButton.Margin = new Thickness(PositionIni.GetIntValue(GetButtonSectionName("Play"), "LeftOther", 474), PositionIni.GetIntValue(GetButtonSectionName("Play"), "TopOther", 373), 0, 0);
                    break;
                // CloseWin is disabled while it waits for the probe to stop. A second click during
                // that wait would otherwise reach the ProbeStoppedEvent check.
                case eButtonState.State_Closing:
                    tempButton = GetButton("CloseWin");
                    tempButton.IsEnable = false;
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Scans indices 0 to 15 for a section whose name key equals the argument and keeps the
        /// last match, returning "PairingWindowButton i" or an empty string. The ini file is opened
        /// on every call.
        /// </summary>
        private string GetButtonSectionName(string name)
        {
            string retVal = "";
            int i = 0;
            GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            while (i < m_imgButtons.Length)
            {
                if (MainIni.GetStrValue("PairingWindowButton " + i, "name", "") == name)
                {
                    retVal = "PairingWindowButton " + i;
                }
                i++;
            }
            return retVal;
        }
        /// <summary>
        /// Sets localized label texts, each with an English fallback, and a font size of 16. The
        /// margins set here for the Wi-Fi, device and login widgets are overwritten by
        /// LoadOtherWidget, which runs next. chkSaved keeps its fixed position and starts checked.
        /// </summary>
        private void ConfigItems()
        {
            tbkWifiPwd.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_PWD", "PairingWindow", "Wi-Fi Password");
            tbkWifiPwd.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
            tbkWifiPwd.FontSize = 16;

            tbkWifiPwd.Margin = new Thickness(400, 82, 0, 0);
            pbxWifiPwd.Margin = new Thickness(400, 104, 0, 0);

            tbkBrList.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_BR_LIST", "PairingWindow", "Devices Under AP");
            tbkBrList.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
            tbkBrList.FontSize = 16;

            tbkBrList.Margin = new Thickness(400, 178, 0, 0);
            lbxBrList.Margin = new Thickness(400, 200, 0, 0);

            tbkLoginCode.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_LOGIN_CODE", "PairingWindow", "Login Code");
            tbkLoginCode.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
            tbkLoginCode.FontSize = 16;
            tbkLoginCode.Margin = new Thickness(400, 310, 0, 0);
            tbxLoginCode.Margin = new Thickness(400, 332, 0, 0);

            tbkInputIP.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_INPUT_IP", "PairingWindow", "Input IP");
            tbkInputIP.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"]; ;
            tbkInputIP.FontSize = 16;

            chkSaved.Content = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SAVE", "PairingWindow", "Save");
            chkSaved.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
            chkSaved.FontSize = 16;

            GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            chkSaved.Margin = new Thickness(610, 385, 0, 0);
            chkSaved.IsChecked = true;
        }
        public void ImgBtnClick(object sender, EventArgs e)
        {
            // Keyboard and double-click handlers call this with a looked-up button and null
            // arguments. A null sender, from a failed GetButton, is ignored.
            if (sender == null) return;

            switch (((ImageButton)sender).Name)
            {
                // ******************************
                // Window Maximize & Close button 
                // ******************************
                case "HideWin":
                    WindowState = System.Windows.WindowState.Minimized;
                    break;
                // Closing first removes the virtual speaker and monitor, then stops any probe. In
                // basic mode it ends the application. In wide mode it only returns to the basic
                // list.
                case "CloseWin":
                    InitWindow.MainPanel.RemoveVirtualSpeaker();
                    InitWindow.MainPanel.RemoveVMonitor();

                    if (m_bDomainProbing)
                    {
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                    }
                    if (m_bBasicMode)
                    {
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();

                        // Settings are saved and the extended display detached before the process
                        // is killed. Kill skips normal shutdown, so nothing after it runs.
                        AppSetting.SaveSetting(m_Setting);

                        IxroVo.ExtendedDisplayControllerManaged tempExtDisplay = IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                        if (tempExtDisplay != null)
                        {
                            tempExtDisplay.DeattachExtendedDisplay();
                            // An empty name and 0 record that no extended display remains
                            // attached.
                            AppSetting.SaveAttachedDisplay("", 0);
                        }
                        System.Diagnostics.Process.GetCurrentProcess().Kill();
                    }
                    else
                    {
                        if (m_bDomainProbing)
                        {
                            SwitchButtonState(eButtonState.State_Closing);
                            // A null event means no other handler is waiting. The probe is asked
                            // to stop and this call blocks until StopSpinAction sets the event. A
                            // non-null event means a wait is already in progress, so this click is
                            // dropped.
                            if (ProbeStoppedEvent == null)
                            {
                                ProbeStoppedEvent = new AutoResetEvent(false);
                                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                                NSSModel.NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                                ProbeStoppedEvent = null;
                            }
                            else
                            {
                                return;
                            }
                        }
                        // Back in basic mode the scan restarts, the window shrinks, and
                        // m_bBasicMode and m_bConnectByIP are reset after RollingWindow, because
                        // RollingWindow reads the old mode.
                        StartScanBelongings();
                        RollingWindow(true);
                        m_bBasicMode = true;
                        m_bConnectByIP = false;
                        SwitchButtonState(eButtonState.State_None);
                    }
                    break;

                // *******
                // Button
                // *******
                case "RefreshAll":
                    // Taking focus away from the list keeps keyboard focus off lbxAllList while
                    // its rows are rebuilt.
                    lbxAllList.Focusable = false;
                    // Acts as a toggle. When no probe runs, cached receivers are cleared, the
                    // access-point list is refreshed if a Wi-Fi interface is known, and a probe
                    // starts. When a probe runs, it is only asked to stop. The list is rebuilt in
                    // both cases.
                    if (!m_bDomainProbing)
                    {
                        m_listServerRecord.Clear();
                        m_listBrItems.Clear();
                        // Refresh AP list when RefreshAll button is pressed.
                        if (m_Setting.m_psSetting.niWlanInterface != null)
                        {
                            DongleControl.RefreshAp(1, true);
                        }
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
                    }
                    else
                    {
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                    }
                    // With m_listBrItems just cleared, the device section and its title disappear
                    // until addDiscoverBelongingRecord adds receivers again.
                    LoadItems();
                    RefreshItemList();
                    break;
                case "DeleteItem":
                    // Row 0 is the Saved title, so list index minus 1 is the saved index. Example:
                    // SelectedIndex 3 removes saved record 2. The guards skip a title or no
                    // selection and an index past the end. Both the in-memory rows and the
                    // settings list are trimmed so their indexes stay aligned, then the pairing
                    // data is saved.
                    if (m_listSavedItems.Count > (lbxAllList.SelectedIndex - 1) && lbxAllList.SelectedIndex > 0)
                        m_listSavedItems.RemoveAt(lbxAllList.SelectedIndex - 1);

                    if (m_Setting.m_psSetting.listPairingRecords.Count > (lbxAllList.SelectedIndex - 1) && lbxAllList.SelectedIndex > 0)
                        m_Setting.m_psSetting.listPairingRecords.RemoveAt(lbxAllList.SelectedIndex - 1);

                    RefreshItemList();
                    // After deletion no row is highlighted that can be deleted, so DeleteItem is
                    // disabled through this state.
                    SwitchButtonState(eButtonState.State_BelongingRecord_Click);
                    DongleControl.SavePairingData();
                    break;
                case "SelectItem":
                    // Nothing happens without a selection. ConnectionStatusChanged relies on this
                    // when the remembered name is no longer in the list.
                    if (lbxAllList.SelectedItem == null) return;
                    ImgItem selectedItem = (ImgItem)lbxAllList.SelectedItem;

                    // Holding A while selecting opens the CMS window for the row's address instead
                    // of connecting. The cast assumes the row holds a discovered receiver record.
                    if (Keyboard.IsKeyDown(Key.A))
                    {
                        CMSWindow cmsWindow = new CMSWindow(((BelongingsRecordManaged)selectedItem.ItemData).m_Address);
                        cmsWindow.ShowDialog();
                        break;
                    }

                    // Scanning and probing are stopped before any connection attempt. A running
                    // probe is waited on through ProbeStoppedEvent, as in CloseWin.
                    NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
                    PMSystem.OutputDebugMessage_F("StopScanBelongings");

                    if (m_bDomainProbing)
                    {
                        if (ProbeStoppedEvent == null)
                        {
                            ProbeStoppedEvent = new System.Threading.AutoResetEvent(false);
                            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                            NSSModel.NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                            ProbeStoppedEvent = null;
                        }
                        else
                        {
                            return;
                        }
                    }
                    switch (selectedItem.ItemType)
                    {
                        // Saved record: the window is hidden behind the startup message while the
                        // dongle joins the saved router. The current connection must then be to
                        // exactly that SSID before discovery starts.
                        case Utility.eDataType.Saved:
                            Utility.PairingRecord pairingData = (Utility.PairingRecord)selectedItem.ItemData;

                            this.Visibility = Visibility.Hidden;
                            InitWindow.StartupWindow.Visibility = Visibility.Visible;
                            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("SEARCH_AP", "Startup", "Searching AP list...");
                            Utility.RedrawUi();

                            // m_prRecord is the record that TestConnect,
                            // addDiscoverBelongingRecord and Save work on from here.
                            m_Setting.m_prRecord = (Utility.PairingRecord)pairingData;
                            PMSystem.OutputDebugMessage_F("Ready to connect pairing data: {0}, Router: {1}", m_Setting.m_prRecord.sPairingName, m_Setting.m_prRecord.sPairingRouterName);

                            // Connect to AP station when preferred SSID is prepared.
                            DongleControl.TestConnect();

                            bool bIsFoundAp = true;
                            List<TalviVel.ApInfo> apinfoList = DongleControl.GetApInfo();

                            // Matching is by substring, so a saved router named "Lab" would match
                            // an SSID "Lab-5G".
                            TalviVel.ApInfo foundItem = apinfoList.Find(x => x.ItemSsid.Contains(m_Setting.m_prRecord.sPairingRouterName));
                            if (apinfoList == null)
                            {
                                MessageBox.Show(InitWindow.StartupWindow, GuiService.GetDefaultGuiService().GetLanuageString("IDS_NO_WIFI_INTERFACE", "WarningWindow", "No Wi-Fi interface in this device."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                ShowUp();
                                SwitchButtonState(eButtonState.State_None);
                                break;
                            }

                            // Check whether the profile connects to the right NTV or not.
                            if (m_Setting.m_psSetting.niWlanInterface != null)
                            {
                                // The check is made on the live interface state. The access point
                                // is treated as not found if there is no Wi-Fi interface, if it is
                                // not connected, or if the connected SSID differs, compared with
                                // case.
                                if (m_Setting.m_psSetting.niWlanInterface.InterfaceState == TalviVel.Wlan.WlanInterfaceState.Connected)
                                {
                                    string sCurSSID = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);
                                    if (String.Compare(m_Setting.m_prRecord.sPairingRouterName, sCurSSID, false) != 0)
                                    {
                                        PMSystem.OutputDebugMessage_F("Error! Current SSID: {0}, Item SSID: {1}", sCurSSID, m_Setting.m_prRecord.sPairingRouterName);
                                        bIsFoundAp = false;
                                    }
                                }
                                else
                                {
                                    PMSystem.OutputDebugMessage_F("Error! WiFi interface state: {0}", m_Setting.m_psSetting.niWlanInterface.InterfaceState);
                                    bIsFoundAp = false;
                                }
                            }
                            else
                            {
                                PMSystem.OutputDebugMessage_F("No WIFI interface");
                                bIsFoundAp = false;
                            }

                            // On failure the window returns with the lists reloaded and the saved
                            // row still actionable through State_Saved_Click.
                            if (!bIsFoundAp)
                            {
                                MessageBox.Show(InitWindow.StartupWindow, GuiService.GetDefaultGuiService().GetLanuageString("IDS_NOT_FOUND_AP", "WarningWindow", "Unable to find AP after scanning!"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                ShowUp();
                                LoadItems();
                                RefreshItemList();
                                SwitchButtonState(eButtonState.State_Saved_Click);
                                break;
                            }

                            // From here the saved pairing finishes asynchronously. m_bSavedData
                            // makes addDiscoverBelongingRecord log in to the first discovered
                            // receiver named sPairingName. The timer asks whether to keep waiting
                            // if none appears within m_WaitingTime seconds.
                            m_trDiscoveryTimer.Start();
                            // The flag must be set before scanning restarts, so that the first
                            // matching receiver is logged in to rather than listed.
                            m_bSavedData = true;
                            StartScanBelongings();
                            ProbeLanDomain();
                            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("WAIT_DEVICE", "Startup", "Waiting device response...");
                            Utility.RedrawUi();
                            break;
                        // Discovered receiver: the pairing record is built from the row's name and
                        // MAC, and a login code is asked for only when bit 0 of m_Attr is clear.
                        case Utility.eDataType.BelongingRecord:
                            this.Hide();
                            SwitchButtonState(eButtonState.State_BelongingRecord_Selected);
                            
                            BelongingsRecordManaged tempRecord = (BelongingsRecordManaged)selectedItem.ItemData;
                            byte[] bsMAC = new byte[tempRecord.m_MACLength];
                            // m_MAC is copied as m_MACLength raw bytes and turned into uppercase
                            // hex without separators. Example: 00 1A 2B becomes "001A2B".
                            Marshal.Copy(tempRecord.m_MAC, bsMAC, 0, tempRecord.m_MACLength);
                            string sMAC = BitConverter.ToString(bsMAC).Replace("-", "");

                            m_Setting.m_prRecord = new Utility.PairingRecord();
                            m_Setting.m_prRecord.sPairingName = selectedItem.ItemName;
                            m_Setting.m_prRecord.sPairingNtvMac = sMAC;

                            if ((tempRecord.m_Attr & 1) == 0)
                            {
                                InitWindow.StartupWindow.Visibility = Visibility.Collapsed;
                                PMSystem.OutputDebugMessage_F("Login code");
                                // Only m_prRecord.sLoginCode is read after the dialog closes. Null
                                // or empty means the user gave no code, and the whole selection is
                                // abandoned.
                                LoginCodeWindow loginWin = new LoginCodeWindow();
                                loginWin.ShowDialog();
                                if (string.IsNullOrEmpty(m_Setting.m_prRecord.sLoginCode))
                                {
                                    SwitchButtonState(eButtonState.State_None);
                                    ShowUp();
                                    return;
                                }
                                else
                                {
                                    tempRecord.m_Password = m_Setting.m_prRecord.sLoginCode;
                                }
                            }
                            else
                            {
                                PMSystem.OutputDebugMessage_F("No login code");
                            }

                            InitWindow.StartupWindow.Visibility = Visibility.Visible;
                            InitWindow.StartupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("AUTO_LOGIN", "Startup", "Auto login...");
                            Utility.RedrawUi();
                            // Login shows its own error message. Here the window is only restored
                            // to its start state.
                            if (!Login(tempRecord))
                            {
                                SwitchButtonState(eButtonState.State_None);
                                ShowUp();
                                Utility.RedrawUi();
                                break;
                            }

                            break;
                        // Access point: the wide layout is prepared first. An open network is
                        // joined at once with an empty key. A secured one goes straight to the
                        // wide layout, where State_AP_Selected enables the password box.
                        case Utility.eDataType.ApStation:
                            SwitchButtonState(eButtonState.State_Item_Selected);

                            ApInfo info = (ApInfo)selectedItem.ItemData;
                            TalviVel.Wlan.WlanAvailableNetwork ap = info.ItemValue;
                            string auth = TalviVel.Wlan.getAuthAlgorithm(ap.dot11DefaultAuthAlgorithm);
                            string cipher = TalviVel.Wlan.getCipherAlgorithm(ap.dot11DefaultCipherAlgorithm);

                            // For open without security encryption type.
                            if (String.Compare(auth, "open", true) == 0 && String.Compare(cipher, "none", true) == 0)
                            {
                                InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Visible;
                                InitWindow.StartupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                                InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_AP", "Startup", "AP changing...");
                                Utility.RedrawUi();
                                Hide();

                                if (DongleControl.Connect2Ap(ap, "", true))
                                {
                                    // Marks that RollingWindow(false) below must restart the
                                    // receiver scan, since the network has just changed.
                                    m_bStartScan = true;
                                    ShowUp();
                                }
                                else
                                {
                                    MessageBox.Show(InitWindow.StartupWindow, GuiService.GetDefaultGuiService().GetLanuageString("IDS_NOT_FOUND_AP", "WarningWindow", "Unable to find AP after scanning!"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                    ShowUp();
                                    SwitchButtonState(eButtonState.State_None);
                                    break;
                                }
                            }

                            // Reached for an open network that connected and for every secured
                            // one. The failure branch above breaks out before this point.
                            RollingWindow(false);
                            m_bBasicMode = false;
                            SwitchButtonState(eButtonState.State_AP_Selected);
                            break;
                        default:
                            break;
                    }
                    break;
                case "ConfirmWifiPwd":
                    // When the plain-text twin is showing, its text is copied into the password
                    // box, so the key is always read from pbxWifiPwd.
                    if (pbxWifiPwd.Visibility == System.Windows.Visibility.Hidden)
                    {
                        pbxWifiPwd.Password = imPassword.Text;
                    }
                    // An empty key does nothing. Open networks never reach here, because the
                    // button is disabled for them.
                    if (String.IsNullOrEmpty(pbxWifiPwd.Password))
                        break;

                    SwitchButtonState(eButtonState.State_Wifi_Pwd_Click);
                    ApInfo currentAP = (ApInfo)((ImgItem)lbxAllList.SelectedItem).ItemData;
                    TalviVel.Wlan.WlanAvailableNetwork theAP = currentAP.ItemValue;

                    InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Visible;
                    InitWindow.StartupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                    InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CHANGE_AP", "Startup", "AP changing...");
                    Utility.RedrawUi();
                    Hide();
                    // The key is passed in the form Utility.Encrypt produces, and Play stores the
                    // same form in sPairingRouterWord. On failure the user returns to
                    // State_AP_Selected to retype it.
                    if (!DongleControl.Connect2Ap(theAP, Utility.Encrypt(pbxWifiPwd.Password), true))
                    {
                        InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Collapsed;

                        PMSystem.OutputDebugMessage_F("Failed to connected AP station");
                        SwitchButtonState(eButtonState.State_AP_Selected);
                        MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("IDS_FAIL_TO_CONNECT_TO_AP", "WarningWindow", "Failed to connect AP station, please check network status!"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        ShowUp();
                        break;
                    }

                    ShowUp();
                    SwitchButtonState(eButtonState.State_Wifi_Pwd);
                    // After the access point changes, receiver scanning restarts, and its results
                    // go to lbxBrList because the window is in wide mode.
                    StartScanBelongings();
                    break;
                case "ProbeBr":
                    // Toggles the probe in wide mode. Before a new probe both the record cache and
                    // the name list are cleared, so that the device list and FindServerRecord stay
                    // in step.
                    if (!m_bDomainProbing)
                    {
                        m_listServerRecord.Clear();
                        lbxBrList.Items.Clear();
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
                    }
                    else
                    {
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                    }
                    break;
                case "SearchIP":
                    // Like SelectItem, this stops scanning and waits for a running probe before
                    // changing layout. If another wait is already pending, the click is dropped.
                    NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
                    PMSystem.OutputDebugMessage_F("StopScanBelongings");
                    if (m_bDomainProbing)
                    {
                        if (ProbeStoppedEvent == null)
                        {
                            ProbeStoppedEvent = new AutoResetEvent(false);
                            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                            NSSModel.NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                            ProbeStoppedEvent = null;
                        }
                        else
                        {
                            break;
                        }
                    }
                    RollingWindow(false);
                    m_bBasicMode = false;
                    SwitchButtonState(eButtonState.State_Find_IP_Click);
                    // Set after the layout change, so that Play and ConnectionStatusChanged take
                    // the IP path from now on.
                    m_bConnectByIP = true;
                    break;
                case "Setting":
                    AdvancedOptions advOptions = new AdvancedOptions();
                    // When the server reports isRxControlBackChannel, the USB back channel and
                    // remote cursor options are turned off before the dialog opens.
                    if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
                    {
                        advOptions.isAllowUSBBackChannel = false;
                        advOptions.isAllowRemoteCursor = false;               
                    }
                    advOptions.ShowDialog();
                    advOptions.Close();
                    advOptions = null;
                    break;
                case "Play":
                    // As elsewhere, any running probe is stopped and waited for before a login,
                    // and a second concurrent wait is refused.
                    if (m_bDomainProbing)
                    {
                        if (ProbeStoppedEvent == null)
                        {
                            ProbeStoppedEvent = new AutoResetEvent(false);
                            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                            NSSModel.NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                            ProbeStoppedEvent = null;
                        }
                        else
                        {
                            break;
                        }
                    }
                    if (m_bConnectByIP)
                    {
                        if (findIPenable == true)
                        {
                            tbxInputIP.Text = imIPInput.part1.Text + "." + imIPInput.part2.Text + "." + imIPInput.part3.Text + "." + imIPInput.part4.Text;
                            ConnectByIP(tbxInputIP.Text);
                        }
                        break;
                    }

                    BelongingsRecordManaged tempRecord2 = new BelongingsRecordManaged();
                    // In list mode Play needs a selected row. Discovered receivers log in
                    // directly, and access points need a highlighted name in lbxBrList as well.
                    ImgItem selectedItem2 = (ImgItem)lbxAllList.SelectedItem;
                    if (selectedItem2.ItemType == Utility.eDataType.BelongingRecord)
                    {
                        this.Hide();
                        tempRecord2 = (BelongingsRecordManaged)selectedItem2.ItemData;
                        byte[] bsMAC = new byte[tempRecord2.m_MACLength];
                        Marshal.Copy(tempRecord2.m_MAC, bsMAC, 0, tempRecord2.m_MACLength);
                        string sMAC = BitConverter.ToString(bsMAC).Replace("-", "");

                        m_Setting.m_prRecord = new Utility.PairingRecord();
                        m_Setting.m_prRecord.sPairingName = selectedItem2.ItemName;
                        m_Setting.m_prRecord.sPairingNtvMac = sMAC;
                        // The four one-character boxes make up the login code. Example: "1", "2",
                        // "3", "4" gives "1234", which becomes both the saved code and the
                        // record's password.
                        tbxLoginCode.Text = tbxLoginCodeSeparate1.Text + tbxLoginCodeSeparate2.Text + tbxLoginCodeSeparate3.Text + tbxLoginCodeSeparate4.Text;
                        m_Setting.m_prRecord.sLoginCode = tbxLoginCode.Text;
                        tempRecord2.m_Password = m_Setting.m_prRecord.sLoginCode;

                        if (!Login(tempRecord2))
                        {
                            Show();
                            ShowUp();
                            Utility.RedrawUi();
                            break;
                        }
                    }
                    else if (selectedItem2.ItemType == Utility.eDataType.ApStation && lbxBrList.SelectedValue != null)
                    {
                        // Access point plus device: a full pairing record is built, with router
                        // SSID, router MAC, device name, the encrypted Wi-Fi key, device MAC and
                        // login code, so that a later Save can reconnect from it.
                        InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Visible;
                        InitWindow.StartupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
                        InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("INITIAL_AUTO_LOGIN", "Startup", "Initial auto login...");
                        Utility.RedrawUi();
                        this.Hide();
                        ApInfo apinfo = (ApInfo)selectedItem2.ItemData;
                        m_Setting.m_prRecord = new Utility.PairingRecord();
                        m_Setting.m_prRecord.sPairingRouterName = apinfo.ItemSsid;
                        // ItemMac bytes become uppercase hex without dashes, in the same form as
                        // the device MAC.
                        m_Setting.m_prRecord.sPairingRouterMac = BitConverter.ToString(apinfo.ItemMac).Replace("-", "");
                        m_Setting.m_prRecord.sPairingName = lbxBrList.SelectedValue.ToString();
                        m_Setting.m_prRecord.sPairingRouterWord = Utility.Encrypt(pbxWifiPwd.Password);

                        // The receiver is looked up in m_listServerRecord by the name selected
                        // in lbxBrList, since the two lists need not hold the same entries.
                        // ProbeBr clears both of them together before a new probe.
                        tempRecord2 = FindServerRecord(lbxBrList.SelectedValue.ToString());
                        // No record with that name, so the window is restored and nothing else
                        // happens.
                        if (tempRecord2 == null)
                        {
                            ShowUp();
                            Utility.RedrawUi();
                            break;
                        }
                        byte[] bsMAC = new byte[tempRecord2.m_MACLength];
                        Marshal.Copy(tempRecord2.m_MAC, bsMAC, 0, tempRecord2.m_MACLength);
                        string sMAC = BitConverter.ToString(bsMAC).Replace("-", "");
                        m_Setting.m_prRecord.sPairingNtvMac = sMAC;
                        tbxLoginCode.Text = tbxLoginCodeSeparate1.Text + tbxLoginCodeSeparate2.Text + tbxLoginCodeSeparate3.Text + tbxLoginCodeSeparate4.Text;
                        m_Setting.m_prRecord.sLoginCode = tbxLoginCode.Text;
                        tempRecord2.m_Password = m_Setting.m_prRecord.sLoginCode;

                        if (!Login(tempRecord2))
                        {
                            ShowUp();
                            Utility.RedrawUi();
                            break;
                        }
                        // The pairing is saved only after a successful login and only when Save is
                        // ticked.
                        if (chkSaved.IsChecked.Value)
                        {
                            Save();
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Builds a LAN receiver record for a typed address. It returns null, after showing a
        /// message, when the address is not a valid dotted quad or when ProbeBelonging cannot reach
        /// it.
        /// </summary>
        private BelongingsRecordManaged makerecord(string ip)
        {
            string PattenIP = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            bool isIP = false;

            if (Regex.IsMatch(ip, PattenIP))
            {
                isIP = true;
            }
            else
            {
                isIP = false;
            }

            BelongingsRecordManaged temprecord = null;

            if (isIP)
            {
                // A record that looks already discovered, with fixed port and feature values, an
                // empty password and the current PMSystem domain handle. ProbeBelonging then fills
                // in the rest from the device.
                temprecord = new BelongingsRecordManaged();
                temprecord.m_Address = ip;
                temprecord.m_bValid = true;
                temprecord.m_Port = 6618;
                temprecord.m_WantedFeature = 128;
                temprecord.m_DiscoveringState = IxroVo.BelongingsState.Discovered;
                temprecord.m_CommWay = (IxroVo.DiscoveryWay)0;
                temprecord.m_Password = "";
                temprecord.DomainHandle = NSSModel.PMSystem.GetDefaultPMSystem().m_DomainHandle;

                // A failed probe discards the record, so Login is never tried on an address that
                // did not answer.
                if (!NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().ProbeBelonging(temprecord))
                {
                    MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("DEVICE_NOT_FOUND", "PairingWindow", "Device not found"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "PairingWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Stop);
                    temprecord = null;
                }
            }
            else
            {
                MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IP_FORMAT", "PairingWindow", "Please check IP format"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "PairingWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Stop);
            }
            return temprecord;
        }

        public void ConnectByIP(string address)
        {
            // The pairing window is hidden behind the startup message during the attempt. It comes
            // back through ShowUp on every failure: a bad format, no reply, or a refused login.
            BelongingsRecordManaged selectedrecord = null;
            InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Visible;
            InitWindow.StartupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("INITIAL_AUTO_LOGIN", "Startup", "Initial auto login...");
            Utility.RedrawUi();
            this.Hide();

            selectedrecord = makerecord(address);
            bool success = false;
            if (selectedrecord != null)
            {
                
                // The four code boxes are joined as in Play; an all-empty set gives an empty
                // password.
                tbxLoginCode.Text = tbxLoginCodeSeparate1.Text + tbxLoginCodeSeparate2.Text + tbxLoginCodeSeparate3.Text + tbxLoginCodeSeparate4.Text;
                selectedrecord.m_Password = tbxLoginCode.Text;

                if (Login(selectedrecord)) success = true;
            }

            if (!success)
            {
                ShowUp();
                Utility.RedrawUi();
            }
        }


        /// <summary>
        /// Logs in to one receiver and hands control to the main panel. Before connecting it fixes
        /// the owner ID and the admin panel mode from the receiver's version and type, and it
        /// refuses receivers at version 2.9 or higher. It returns false after showing a message on
        /// any refusal or login error. It does not hide this window itself; callers do that first.
        /// </summary>
        bool Login(BelongingsRecordManaged record)
        {
            PMSystem.OutputDebugMessage_F("In");
            InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Visible;
            InitWindow.StartupWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("AUTO_LOGIN", "Startup", "Auto login...");
            Utility.RedrawUi();
            // The main panel is minimized while the login runs and is raised again at the end, by
            // ShowUp or AutoPlay, depending on the share mode.
            InitWindow.MainPanel.WindowState = System.Windows.WindowState.Minimized;
            Utility.RedrawUi();

            // With several instances allowed, each process gets its own owner ID from the host
            // name and process ID. Example: host "PC1" with process 4321 gives "PC14321".
            // Otherwise the stored JoinerID is shared.
            if (m_Setting.m_bMultiInstance)
            {
                int nProcessId = System.Diagnostics.Process.GetCurrentProcess().Id;
                record.m_OwnerID = InitWindow.HostName + System.Convert.ToString(nProcessId);
            }
            else
            {
                record.m_OwnerID = m_Setting.JoinerID;
            }

            NSSServer nssServer = NSSServer.GetDefaultNSSServer();
            
            // Enable V2.0 AdminPanel command + Monitor Control
            Console.WriteLine(System.String.Concat("Record - m_Version = ", record.m_Version));
            // Mirror mode is the default. Only a receiver or boomerang device at version 2.0 or
            // higher gets the full admin panel.
            InitWindow.ChangeAdminPanelMode(eAdminPanelMode.MIRROR_MODE);
            if (record.IsVersionGreaterThan_EqualTo(2, 0))
            {
                if (record.m_DeviceType == (int)NSSModel.BuyerType.RECEIVER || record.m_DeviceType == (int)NSSModel.BuyerType.BOOMERANG)
                {
                    InitWindow.ChangeAdminPanelMode(eAdminPanelMode.FULL_FLEDGE_MODE);
                }
            }
            // Receivers older than 2.0 turn off document share control in the settings.
            if (record.IsVersionLessThan(2, 0))
            {
                m_Setting.AllowDocShareControl = false;
            }

            // Receivers and boomerang devices at 2.9 or higher are refused before any connection
            // is made. The user is told to upgrade or pick another server, and false is returned.
            if (record.IsVersionGreaterThan_EqualTo(2, 9))
            {
                if (record.m_DeviceType == (int)NSSModel.BuyerType.RECEIVER || record.m_DeviceType == (int)NSSModel.BuyerType.BOOMERANG)
                {
                    GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
                    string title = GuiService.GetDefaultGuiService().GetLanuageString(MainIni.GetStrValue("PairingWindow", "WARNING", "WARNING"), "PairingWindow", "Warning");
                    string msg = GuiService.GetDefaultGuiService().GetLanuageString(MainIni.GetStrValue("PairingWindow", "MESSAGEBOX_IDS_PAIRING_WIN_RX_VERSION", "IDS_PAIRING_WIN_RX_VERSION"), "PairingWindow", "Please upgrade or choose another server.");
                    string ntvrxver = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    // The text holds the two characters backslash and n as line breaks and a
                    // #RxVersionNumber placeholder. Example: "Receiver #RxVersionNumber\n..." with
                    // display version "3.0" becomes "Receiver 3.0" followed by a real line break.
                    string changeLanguagemsg = msg.Replace("\\n", "\n").Replace("#RxVersionNumber", record.m_DisplayVersionNumber);
                    MainIni.Dispose();
                    MessageBox.Show(changeLanguagemsg, title, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return false;

                }
            }
            PMPlayerError result = nssServer.Login(record);

            // The startup message is hidden whether the login succeeded or not, so an error box is
            // not covered by it.
            if (InitWindow.StartupWindow != null)
            {
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            }

            // On failure the main panel is hidden again and the error is shown, mapped by
            // ShowPMSErrorMessage.
            if (result != PMPlayerError.None)
            {
                InitWindow.MainPanel.Hide();
                string errormsg = "LoginError";
                ShowPMSErrorMessage(errormsg, result);
                return false;
            }

            // Once logged in, scanning and any probe are stopped without waiting, because the UI
            // leaves this window.
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            if (m_bDomainProbing)
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
            }

            // The next screen depends on the share mode. ViewShare in basic control mode opens the
            // conference control for a host and auto-plays for other roles. ViewShare in any other
            // control mode shows the main panel. Both GoShare modes and Normal_MultiSaved
            // auto-play, and every other mode shows the main panel.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_Basic)
                {
                    if (m_Setting.m_erRole == Utility.eRole.Host)
                    {
                        InitWindow.MainPanel.ShowUp();
                        m_Setting.m_AdmControlPanelScheme = 1;
                        InitWindow.MainPanel.ConfCtrl_Click(null, null);
                    }
                    else
                    {
                        InitWindow.MainPanel.AutoPlay();
                    }
                }
                else
                {
                    InitWindow.MainPanel.ShowUp();
                }
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare)
            {
                InitWindow.MainPanel.AutoPlay();
            }
            else if (m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved)
            {
                InitWindow.MainPanel.AutoPlay();
            }
            else
            {
                InitWindow.MainPanel.ShowUp();
            }

            return true;
        }

        /// <summary>
        /// Keeps at most one saved pairing per receiver MAC. A record with the same sPairingNtvMac
        /// is replaced, otherwise the new one is appended. Example: re-pairing device 001A2B over a
        /// new router overwrites its old entry. The name is remembered for reconnection and the
        /// list is written out.
        /// </summary>
        private void Save()
        {
            int index = m_Setting.m_psSetting.listPairingRecords.FindIndex(data => data.sPairingNtvMac.CompareTo(m_Setting.m_prRecord.sPairingNtvMac) == 0);
            if (index > -1)
            {
                m_Setting.m_psSetting.listPairingRecords[index] = m_Setting.m_prRecord;
            }
            else
            {
                m_Setting.m_psSetting.listPairingRecords.Add(m_Setting.m_prRecord);
            }

            m_nLastSavedSeletedName = m_Setting.m_prRecord.sPairingName;
            DongleControl.SavePairingData();
            return;
        }

        /// <summary>
        /// Shows one message box for a failed login. Most transport errors share the generic
        /// connection text followed by a numeric code, for example ConnectFailed gives "Connection
        /// Error. Error Code :2". NetworkTimeout shows the text with no code. Authentication,
        /// client limit, busy, version and policy errors have their own texts, and anything
        /// unlisted falls to "Unspecified Error.".
        /// </summary>
        private void ShowPMSErrorMessage(string ErrorMsg, PMPlayerError result)
        {
            string sErrCode = GuiService.GetDefaultGuiService().GetLanuageString("ERROR_CODE", "DiscoveryForm", "Error Code :");
            string sErrMsg = GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERUNREACHABLE_WARNING", "DiscoveryForm", "Connection Error.");
            switch (result)
            {
                case PMPlayerError.NetworkTimeout:   //NSResult.NSS_ERROR_TIMEOUT      = 2
                    MessageBox.Show(this, sErrMsg, GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.DiscoverDomainFailed: //NSResult.DiscoverDomainFailed = 3
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "0", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.DiscoverFailed:   //NSResult.NSS_ERROR_DISCOVERY     = 4
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "1", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.ConnectFailed:    //NSResult.NSS_ERROR_CONNECT       = 5
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "2", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.NegotialeFailed:  //NSResult.NSS_ERROR_NEGOTIATE     = 6
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "3", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.NeedAuthentication:    //NSResult.NSS_ERROR_NEED_AUTH     = 7
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "4", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.NetworkSpeedTooSlow:   //NSResult.NSS_ERROR_LOW_PERFORMANCE = 8
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "5", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.CannotLinkCastPod:            //NSResult.NSS_ERROR_CAN_NOT_LINK_CASTPOD = 9
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "10", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.VersonLowError:                   //NSResult.NSS_ERROR_OLD_VERSION          = 10
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "11", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.DuplicateUUID:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "20", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.NoSpaceIP:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "21", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.FileTransferBusy:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "22", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.MirageConnectionError:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "23", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.MirageOperationError:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "30", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.CommunicationError:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "31", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.VideoSourceBusy:
                    MessageBox.Show(this, sErrMsg + " " + sErrCode + "32", GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.AuthenticationFailed:
                    MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERNOTACCEPT_WARNING", "DiscoveryForm", "Login failed. "), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.Unauthorized:
                    MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_AUTHENTICATIONFAILED_WARNING", "DiscoveryForm", "Login Failed. Please re-enter login code."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.RejectConnectForMaxClient:
                    MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERNOTACCEPT_MAXCLIENT_WARNING", "DiscoveryForm", "Over maximum number of users connected."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.ConnectionBusy:
                    string sProductName = string.Empty;
                    // The product name comes from Functions.ini only if the file exists; otherwise
                    // it stays empty and the message starts with a space.
                    if (System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                    {
                        GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                        sProductName = FunctionsIni.GetStrValue("Information", "Product", "nScreenShare");
                        FunctionsIni.Dispose();
                    }
                    string busymsg = sProductName + " " + GuiService.GetDefaultGuiService().GetLanuageString("SYSTEM_IS_BUSY_PLEASE_WAIT", "DiscoveryForm", " is busy, please wait a second.");
                    MessageBox.Show(this, busymsg, GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                case PMPlayerError.VersionIncompatible:
                    MessageBox.Show("Please upgrade or choose another server.", "Version Incompatible", MessageBoxButton.OK, MessageBoxImage.Stop);
                    break;
                case PMPlayerError.ViolatePolicy:
                    MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_PEERNOTACCEPT_NOTALLOW_WARNING", "DiscoveryForm", "The software serial number does not support this function, please contact Seldarex customer service!"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
                default:

                    MessageBox.Show(this, GuiService.GetDefaultGuiService().GetLanuageString("KPMSERRORMESSAGE_OTHER_ERROR_WARNING", "DiscoveryForm", "Unspecified Error."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    break;
            }
        }

        /// <summary>
        /// Returns the first button whose Name equals the argument, compared with case, or null.
        /// Most callers use the result without a null check, so the name must exist in
        /// Position.ini.
        /// </summary>
        private ImageButton GetButton(string sName)
        {
            ImageButton[] itemArray = m_imgButtons;

            foreach (ImageButton imgBtn in itemArray)
            {
                if (imgBtn != null && string.Compare(sName, imgBtn.Name) == 0)
                {
                    return imgBtn;
                }
            }
            return null;
        }

        /// <summary>
        /// Reloads saved and access-point rows but not discovered receivers, which only
        /// StartScanBelongings, RefreshAll and addDiscoverBelongingRecord change.
        /// </summary>
        private void LoadItems()
        {
            LoadSavedData();
            LoadApData();
        }

        private void LoadSavedData()
        {
            // With no saved records the method returns before clearing, so m_listSavedItems keeps
            // what it held. After DeleteItem has removed the last record, that list is already
            // empty.
            if (m_Setting.m_psSetting.listPairingRecords.Count == 0)
            {
                return;
            }

            m_listSavedItems.Clear();
            for (int i = 0; i < m_Setting.m_psSetting.listPairingRecords.Count; i++)
            {
                Image img = new Image();
                img.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\Empty.png"));
                // Each row carries the pairing record itself as data, which SelectItem later casts
                // back to Utility.PairingRecord.
                m_listSavedItems.Add(new ImgItem(img, m_Setting.m_psSetting.listPairingRecords[i].sPairingName, Utility.eDataType.Saved, m_Setting.m_psSetting.listPairingRecords[i], null));
            }
            return;
        }

        private void StartScanBelongings()
        {
            // The caches are cleared even while a probe runs, but the scan is only started when no
            // probe is active.
            m_listServerRecord.Clear();
            m_listBrItems.Clear();

            if (!m_bDomainProbing)
            {
                PMSystem.OutputDebugMessage_F("StartScan, items: {0}, ServerRecord: {1}", lbxBrList.Items.Count, m_listServerRecord.Count);
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
            }
        }

        /// <summary>
        /// A toggle, not a plain start: a call made while a probe runs stops it.
        /// </summary>
        private void ProbeLanDomain()
        {
            if (!m_bDomainProbing)
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
            }
            else
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
            }
        }




        private void LoadApData()
        {
            m_listApItems.Clear();
            // The access-point rows are rebuilt from the dongle's current list on every call, and
            // each row carries its ApInfo for SelectItem and Play.
            List<TalviVel.ApInfo> ApInfos = DongleControl.GetApInfo();
            for (int i = 0; i < ApInfos.Count; i++)
            {
                Image img = new Image();
                img.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\Empty.png"));
                m_listApItems.Add(new ImgItem(img, ApInfos[i].ItemSsid, Utility.eDataType.ApStation, ApInfos[i], null));
            }
        }

        /// <summary>
        /// Rebuilds lbxAllList as saved rows, then receivers, then access points, with a title row
        /// before each section that is not empty. Example: two saved, no receivers and three access
        /// points give seven rows: Saved title, two saved rows, AP title, three access points. A
        /// new list object replaces ItemsSource each time, which clears the current selection.
        /// </summary>
        private void RefreshItemList()
        {
            PMSystem.OutputDebugMessage_F("In");

            List<ImgItem> ItemList = new List<ImgItem>();
            ItemList.Clear();

            // Saved data
            Image imgSaved = new Image();
            imgSaved.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\Title_Saved.png"));
            string sLabel_Saved = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_LIST_SAVE_TITLE", "PairingWindow", "Saved");
            Utility.PairingRecord pairingData = new Utility.PairingRecord();
            pairingData.sPairingName = sLabel_Saved;
            if (m_listSavedItems.Count > 0)
            {
                ItemList.Add(new ImgItem(imgSaved, pairingData.sPairingName, Utility.eDataType.Title, pairingData, null));
            }
            ItemList.AddRange(m_listSavedItems);

            // Device data
            Image imgRemote = new Image();
            imgRemote.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\Title_Device.png"));
            string sLabel_Remote = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_LIST_TITLE", "PairingWindow", "Device Around You");
            pairingData = new Utility.PairingRecord();
            pairingData.sPairingName = sLabel_Remote;
            if (m_listBrItems.Count > 0)
            {
                ItemList.Add(new ImgItem(imgRemote, pairingData.sPairingName, Utility.eDataType.Title, pairingData, null));
            }
            ItemList.AddRange(m_listBrItems);

            // Wifi ap data
            Image imgAp = new Image();
            imgAp.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\Title_AP.png"));
            string sLabel_Ap = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_WIFI_LIST_TITLE", "PairingWindow", "WiFi AP Around You");
            pairingData = new Utility.PairingRecord();
            pairingData.sPairingName = sLabel_Ap;
            if (m_listApItems.Count > 0)
            {
                ItemList.Add(new ImgItem(imgAp, pairingData.sPairingName, Utility.eDataType.Title, pairingData, null));
            }
            ItemList.AddRange(m_listApItems);

            // ConnectionStatusChanged casts ItemsSource back to List<ImgItem>, so it must stay a
            // List of that type.
            lbxAllList.ItemsSource = ItemList;
        }

        private delegate void CheckRecords();
        private void DiscoveryTimer_Tick(object sender, EventArgs e)
        {
            PMSystem.OutputDebugMessage_F("In");
            // Tick already runs on the UI thread, so the synchronous Invoke simply runs
            // CheckRecordsAction before Tick returns.
            this.Dispatcher.Invoke(new CheckRecords(CheckRecordsAction), null);
        }

        private void CheckRecordsAction()
        {
            // The timer and the scan stop before the modal question, so no second timeout fires
            // while it is open.
            m_trDiscoveryTimer.Stop();
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            MessageBoxResult result = MessageBox.Show(InitWindow.StartupWindow, GuiService.GetDefaultGuiService().GetLanuageString("IDS_TIMEOUT_FOR_WAITING", "WarningWindow", "Timeout for waiting device, keep waiting?"), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.YesNo, MessageBoxImage.Asterisk);
            // Yes keeps waiting. The timer and scan restart, and m_bSavedData stays true, so the
            // next matching receiver still logs in. No ends the wait, clears the flag and restores
            // the list.
            if (result == MessageBoxResult.Yes)
            {
                m_trDiscoveryTimer.Start();
                StartScanBelongings();
            }
            else if (result == MessageBoxResult.No)
            {
                m_bSavedData = false;
                ShowUp();
                LoadItems();
                RefreshItemList();
            }
        }

        /// <summary>
        /// Brings this window back in place of the startup message. The window is centred in the
        /// work area at background priority after the current layout work, then raised. In
        /// ViewShare mode the dongle LEDs are turned off.
        /// </summary>
        private void ShowUp()
        {
            if (InitWindow.StartupWindow != null)
            {
                InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Hidden;
            }

            this.Visibility = System.Windows.Visibility.Visible;

            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Background, new Action(() =>
            {
                System.Windows.Rect r = SystemParameters.WorkArea;
                // Centred from half the work area's right and bottom edges. Example: a work area
                // ending at 1920x1040 and a 700x425 window give Left 610 and Top 307.5.
                Left = r.Right / 2 - this.Width / 2;
                Top = r.Bottom / 2 - this.Height / 2;
                ShowInTaskbar = true;
                WindowState = System.Windows.WindowState.Normal;

            }));

            Activate();

            // Turn off LED in view share mode.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_TWINKLE_OFF);
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
            }
        }

        private void lbxAllList_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            // Double clicks count only while the pairing window is visible, so one that lands
            // while a login hides the window does nothing.
            if (InitWindow.PairingWin.Visibility != System.Windows.Visibility.Visible)
                return;
            ImageButton tempImageButton = GetButton("SelectItem");
            ImgBtnClick(tempImageButton, null);
        }

        private void lbxAllList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ImageButton tempImageButton = GetButton("DeleteItem");
            // No selection, for example after a list rebuild or a title click, disables DeleteItem
            // and ends here.
            if (lbxAllList.SelectedIndex < 0)
            {
                tempImageButton.IsEnable = false;
                return;
            }

            ImgItem selectedItem = (ImgItem)lbxAllList.SelectedItem;
            // The name is remembered for any row, so ConnectionStatusChanged can reselect it after
            // a dropped connection.
            m_nLastSavedSeletedName = selectedItem.ItemName;
            if (selectedItem == null) return;
            switch (selectedItem.ItemType)
            {
                case Utility.eDataType.Title:
                    // Title rows cannot stay selected. Setting -1 re-enters this handler through
                    // the first branch.
                    lbxAllList.SelectedIndex = (-1);
                    break;
                case Utility.eDataType.Saved:
                    SwitchButtonState(eButtonState.State_Saved_Click);
                    tempImageButton = GetButton("SelectItem");
                    tempImageButton.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_PLAY", "PairingWindow", "");
                    break;
                case Utility.eDataType.BelongingRecord:
                    SwitchButtonState(eButtonState.State_BelongingRecord_Click);
                    break;
                case Utility.eDataType.ApStation:
                    SwitchButtonState(eButtonState.State_AP_Click);
                    tempImageButton = GetButton("SelectItem");
                    tempImageButton.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_PAIRING_WIN_SELECT", "PairingWindow", "");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Switches between the small basic layout and the wide layout, doing nothing when the
        /// window is already in the target mode. It drops a pending saved-record wait and clears
        /// both password fields. Button slot 1 gets the images and positions of its own ini section
        /// in basic mode, and the images of section 10 with its own positionbig in wide mode. The
        /// caller must set m_bBasicMode afterwards.
        /// </summary>
        public void RollingWindow(bool bToBasicMode)
        {
            if (m_bBasicMode == bToBasicMode)
                return;

            m_bSavedData = false;

            // Both password boxes are cleared and the show-key icon reset, so a key typed for one
            // access point does not remain for the next.
            pbxWifiPwd.Clear();
            imPassword.Clear();
            imShowKey.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));

            GetIniFile MainIni = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");

            if (bToBasicMode)
            {
                BitmapImage image = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\WifiPairing_2_bg_small.png"));
                PairingBg.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\WifiPairing_2_bg_small.png"));
                this.Width = Background_Small_Width;
                this.Height = Background_Small_Height;

                m_imgButtons[1].ImageUp = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 1, "bmp2", "")));
                m_imgButtons[1].ImageLoad = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 1, "bmp0", "")));
                m_imgButtons[1].ImageHover = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 1, "bmp2", "")));
                m_imgButtons[1].ImageDown = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 1, "bmp1", "")));
                m_imgButtons[1].ImageDisable = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 1, "bmp3", "")));

                // Slots 0 and 1 return to their "position" keys in basic mode and use
                // "positionbig" in wide mode; other buttons keep their place.
                m_imgButtons[1].Margin = Utility.String2Thickness(MainIni.GetStrValue("PairingWindowButton " + 1, "position", "0, 0, 0, 0"), 1.0);
                m_imgButtons[0].Margin = Utility.String2Thickness(MainIni.GetStrValue("PairingWindowButton " + 0, "position", "0, 0, 0, 0"), 1.0);
            }
            else
            {
                PairingBg.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\WifiPairing_2_bg.png"));
                this.Width = Background_Width;
                this.Height = Background_Height;
                // The deferred scan after an open-network connection starts here, once the layout
                // has changed.
                if (m_bStartScan)
                {
                    StartScanBelongings();
                }
                m_bStartScan = false;

                m_imgButtons[1].ImageUp = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 10, "bmp2", "")));
                m_imgButtons[1].ImageLoad = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 10, "bmp0", "")));
                m_imgButtons[1].ImageHover = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 10, "bmp2", "")));
                m_imgButtons[1].ImageDown = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 10, "bmp1", "")));
                m_imgButtons[1].ImageDisable = new BitmapImage(new Uri(m_sSkinPath + MainIni.GetStrValue("PairingWindowButton " + 10, "bmp3", "")));

                m_imgButtons[1].Margin = Utility.String2Thickness(MainIni.GetStrValue("PairingWindowButton " + 1, "positionbig", "0, 0, 0, 0"), 1.0);
                m_imgButtons[0].Margin = Utility.String2Thickness(MainIni.GetStrValue("PairingWindowButton " + 0, "positionbig", "0, 0, 0, 0"), 1.0);
            }
        }

        /// <summary>
        /// First record whose name matches exactly, compared with case. CheckServerExist keeps LAN
        /// receivers' names unique, so a name from lbxBrList maps to one LAN record.
        /// </summary>
        private BelongingsRecordManaged FindServerRecord(string name)
        {
            foreach (BelongingsRecordManaged r in m_listServerRecord)
            {
                if (r.m_Name == name)
                    return r;
            }
            return null;
        }

        /// <summary>
        /// A new record counts as a duplicate when it is a cloud record with a jid already held,
        /// when it is a LAN record with an address already held, or when any record has the name of
        /// a held LAN record. Example: with LAN "Room A" held, a cloud "Room A" is rejected. With
        /// cloud "Room A" held, a LAN "Room A" at a new address is accepted.
        /// </summary>
        private bool CheckServerExist(BelongingsRecordManaged record)
        {
            BelongingsRecordManaged tempRecord = null;
            for (int i = 0; i < m_listServerRecord.Count; i++)
            {
                tempRecord = (BelongingsRecordManaged)m_listServerRecord[i];
                if (record.m_CommWay == DiscoveryWay.Cloud && record.jid == tempRecord.jid)
                {
                    return true;
                }
                else if (record.m_CommWay == DiscoveryWay.Lan && record.m_Address == tempRecord.m_Address)
                {
                    return true;
                }

                if (record.m_Name == tempRecord.m_Name && tempRecord.m_CommWay == DiscoveryWay.Lan)
                {
                    return true;
                }
            }
            return false;
        }

        private void lbxBrList_MouseDoubleClick(object sender, RoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("In");
            // This uses the same name lookup as Play. When bit 0 of m_Attr is set, the receiver
            // needs no login code, so a double click logs in at once. Otherwise the user must type
            // the code and press Play.
            BelongingsRecordManaged clickedRecord = lbxBrList.SelectedItem == null ? null : FindServerRecord(lbxBrList.SelectedItem.ToString());
            if (clickedRecord != null && (clickedRecord.m_Attr & 1) != 0)
            {
                ImageButton playIB = GetButton("Play");
                ImgBtnClick(playIB, null);
            }
        }

        /// <summary>
        /// Enables Play for any highlighted device and disables it when the highlight is cleared.
        /// The login code box is enabled unless the matching record has bit 0 of m_Attr set; a name
        /// with no record keeps the box enabled.
        /// </summary>
        private void lbxBrList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ImageButton playIB = GetButton("Play");
            if (lbxBrList.SelectedIndex < 0)
            {
                tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                tbxLoginCode.IsEnabled = false;
                tbxLoginCode.Text = "";
                playIB.IsEnable = false;
                return;
            }

            BelongingsRecordManaged selRecord = FindServerRecord(lbxBrList.SelectedItem.ToString());
            if (selRecord != null && (selRecord.m_Attr & 1) != 0)
            {
                tbkLoginCode.Foreground = new SolidColorBrush(Colors.Gray);
                tbxLoginCode.IsEnabled = false;
                tbxLoginCode.Text = "";
            }
            else
            {
                tbkLoginCode.Foreground = (SolidColorBrush)System.Windows.Application.Current.Resources["LabelFontColor"];
                tbxLoginCode.IsEnabled = true;
            }

            playIB = GetButton("Play");
            playIB.IsEnable = true;
        }

        /// <summary>
        /// One Relogin attempt. On failure it schedules another attempt 2 seconds later until
        /// RetryTimes passes 5. Example: failures 1 to 5 each schedule a retry, and the sixth
        /// failure shows the lost-connection message, hides the panels and shows this window,
        /// leaving RetryTimes at 6. A success resets it to 0.
        /// </summary>
        private void RetryLoginAction()
        {
            NSSServer nssServer = NSSServer.GetDefaultNSSServer();
            RetryTimes++;
            if (nssServer.Relogin() != PMPlayerError.None)
            {
                if (RetryTimes <= 5)
                {
                    // A one-shot timer: its Tick handler stops it first, then queues the next
                    // attempt at idle priority.
                    DispatcherTimer timer = new DispatcherTimer();
                    timer.Interval = TimeSpan.FromSeconds(2);

                    timer.Start();
                    timer.Tick += (sender, args) =>
                    {
                        timer.Stop();
                        Console.WriteLine("Retry to login. retry times:{0}", RetryTimes);
                        Dispatcher.BeginInvoke(new RetryLogin(RetryLoginAction), DispatcherPriority.ApplicationIdle, null);
                    };
                    return;
                }
                else
                {
                    // The lost-connection text is shown only when Functions.ini exists, but the
                    // panels are hidden and this window shown in either case.
                    if (System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                    {
                        GetIniFile FunctionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                        string p = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("SetupWindow", "MESSAGEBOX_LOST_CONNECT_WARNING", "LOST_CONNECT"), "SetupWindow", "Lost Connect");
                        string c = GuiService.GetDefaultGuiService().GetLanuageString(FunctionsIni.GetStrValue("SetupWindow", "CONNECT_ERROR", "CONNECT_ERROR"), "SetupWindow", "Connect Error");
                        MessageBox.Show(p, c, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxResult.OK);
                        FunctionsIni.Dispose();
                    }
                    InitWindow.MainPanel.Hide();
                    if (InitWindow.AdminPanel != null && InitWindow.AdminPanel.IsVisible)
                    {
                        InitWindow.AdminPanel.Hide();
                    }
                    ShowUp();
                    return;
                }
            }
            RetryTimes = 0;
        }

        /// <summary>
        /// Reacts to server status changes. Connected followed by waiting means the connection
        /// dropped: at idle priority the panels are hidden, the list rebuilt and the last item
        /// selected again through SelectItem, or, in IP mode, this window is shown. Becoming
        /// connected from any state hides this window and shows the main panel, and waiting without
        /// a retry count returns here.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            if (oldValue == (int)STATUS.STATUS_CONNECTED && newValue == (int)STATUS.STATUS_WAITING)
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    PMSystem.OutputDebugMessage_F("Start Re-Connect");
                    if (!m_bConnectByIP)
                    {
                        InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Visible;
                        InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("IDS_START_RECONNECT", "WarningWindow", "Start reconnect...");
                        Utility.RedrawUi();
                    }
                    if (InitWindow.MainPanel != null)
                    {
                        InitWindow.MainPanel.Hide();
                    }

                    if (InitWindow.AdminPanel != null)
                    {
                        InitWindow.AdminPanel.Hide();
                    }
                    Utility.RedrawUi();
                    LoadItems();
                    RefreshItemList();

                    if (!m_bConnectByIP)
                    {
                        // The remembered name is looked up in the rebuilt list. If it is gone, the
                        // index is -1, the selection is cleared and the SelectItem call returns at
                        // once.
                        int infoindex = ((List<ImgItem>)lbxAllList.ItemsSource).FindIndex(data => data.ItemName.CompareTo(m_nLastSavedSeletedName) == 0);
                        lbxAllList.SelectedIndex = infoindex;
                        ImageButton tempImageButton = GetButton("SelectItem");
                        // In ViewShare the reconnection is attempted only while the dongle drive
                        // labelled in the profile is still present.
                        if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                        {
                            DongleControl.SearchDrive(m_Setting.m_pdProfile.sLabelName);
                            if (!DongleControl.dongleRemove)
                                ImgBtnClick(tempImageButton, null);
                        }
                        else
                        {
                            ImgBtnClick(tempImageButton, null);
                        }
                    }
                    else
                    {
                        ShowUp();
                    }

                    // LEDs are reset after either path, once the reconnection attempt has started
                    // or the window is shown.
                    DongleControl.ResetLedStatus();

                }), DispatcherPriority.ApplicationIdle, null);
                return;
            }
            else if (newValue == (int)STATUS.STATUS_CONNECTED)
            {
                NSSServer nssServer = NSSServer.GetDefaultNSSServer();
                // Unlike the dropped-connection branch, this one runs directly in the event
                // handler without going through the dispatcher.
                this.Hide();
                InitWindow.MainPanel.Show();
            }
            else if (newValue == (int)STATUS.STATUS_WAITING && RetryTimes == 0)
            {
                InitWindow.MainPanel.Hide();
                if (InitWindow.AdminPanel != null && InitWindow.AdminPanel.IsVisible)
                {
                    InitWindow.AdminPanel.Hide();
                }
                ShowUp();
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter means SelectItem in basic mode, but only while that button is enabled, so the
            // key is otherwise left for the focused control. In wide mode Enter always presses
            // Play.
            if (e.Key == Key.Return)
            {
                if (m_bBasicMode)
                {
                    ImageButton tempImageButton = GetButton("SelectItem");
                    if (tempImageButton.IsEnable)
                    {
                        e.Handled = true;
                        ImgBtnClick(tempImageButton, null);
                    }
                    else
                    {
                        e.Handled = false;
                        return;
                    }
                }
                else if (!m_bBasicMode)
                {
                    e.Handled = true;
                    ImageButton tempImageButton = GetButton("Play");
                    ImgBtnClick(tempImageButton, null);
                }
            }
        }

        /// <summary>
        /// Enter in the single code box presses Play.
        /// </summary>
        private void tbxLoginCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ImageButton tempImageButton = GetButton("Play");
                ImgBtnClick(tempImageButton, null);
            }
        }

        /// <summary>
        /// Enter in the password box submits the key as if ConfirmWifiPwd were pressed, including
        /// its empty-key check.
        /// </summary>
        void pbxWifiPwd_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                ImageButton tempImageButton = GetButton("ConfirmWifiPwd");
                ImgBtnClick(tempImageButton, null);
            }
        }


        /// <summary>
        /// Called by PMSystem for each discovered receiver. The feature choice is made on the
        /// calling thread, and all list and login work is queued to the dispatcher at idle
        /// priority. A record is dropped if it reports no features or duplicates one already held.
        /// Otherwise it either completes a pending saved-pairing login or is listed for the current
        /// layout.
        /// </summary>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            if (record.m_SupportedFeatures <= 0)
            {
                // No feature.
                return;
            }

            // The wanted feature is audio capture only when the supported set is exactly audio, or
            // exactly video plus audio; every other set asks for video. Example: video only gives
            // video, audio only gives audio, and video plus audio gives audio.
            if (record.m_SupportedFeatures == (uint)PMContext.BelongingsFeaturesEnum.WantAudioCapture ||
                record.m_SupportedFeatures == (uint)PMContext.BelongingsFeaturesEnum.WantVideoCapture + (uint)PMContext.BelongingsFeaturesEnum.WantAudioCapture)
            {
                record.m_WantedFeature = (uint)PMContext.BelongingsFeaturesEnum.WantAudioCapture;
            }
            else
            {
                record.m_WantedFeature = (uint)PMContext.BelongingsFeaturesEnum.WantVideoCapture;
            }

            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Check duplicate record
                if (CheckServerExist(record))
                {
                    return;
                }
                PMSystem.OutputDebugMessage_F("Receive record {0}", record.m_Name);
                // The record is cached before any branch, so FindServerRecord and CheckServerExist
                // see it even when it is not shown.
                m_listServerRecord.Add(record);

                if (m_bSavedData)
                {
                    // Saved-pairing mode compares names without case. The first match ends the
                    // wait (flag cleared, timer stopped) before any dialog opens, so a second
                    // matching receiver arriving meanwhile is only cached.
                    if (String.Compare(m_Setting.m_prRecord.sPairingName, record.m_Name, true) == 0)
                    {
                        m_bSavedData = false;
                        m_trDiscoveryTimer.Stop();

                        PMSystem.OutputDebugMessage_F("Get NTV: {0}", record.m_Name);
                        if ((record.m_Attr & 1) == 0)
                        {
                            PMSystem.OutputDebugMessage_F("Login Code");
                            if (InitWindow.StartupWindow != null)
                            {
                                InitWindow.StartupWindow.Visibility = System.Windows.Visibility.Hidden;
                            }

                            // In these two share modes no dialog is shown and the default login
                            // password is used. In other modes the code from the dialog is read
                            // from m_prRecord.sLoginCode, and an empty one abandons the login.
                            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                            {
                                m_Setting.m_prRecord.sLoginCode = InitWindow.sDefaultLoginPwd;
                            }
                            else
                            {
                                LoginCodeWindow loginWin = new LoginCodeWindow();
                                loginWin.ShowDialog();
                            }

                            if (string.IsNullOrEmpty(m_Setting.m_prRecord.sLoginCode))
                            {
                                SwitchButtonState(eButtonState.State_Saved_Click);
                                ShowUp();
                                return;
                            }
                            else
                            {
                                record.m_Password = m_Setting.m_prRecord.sLoginCode;
                            }
                        }
                        else
                        {
                            PMSystem.OutputDebugMessage_F("No Login Code");
                        }

                        // A running probe is stopped and waited for as in SelectItem, and this
                        // record is dropped if another wait is already pending.
                        if (m_bDomainProbing)
                        {
                            if (ProbeStoppedEvent == null)
                            {
                                ProbeStoppedEvent = new System.Threading.AutoResetEvent(false);
                                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                                NSSModel.NSSModelUtils.Wait(ProbeStoppedEvent, NSSModelUtils.InfiniteTimeout);
                                ProbeStoppedEvent = null;
                            }
                            else
                            {
                                return;
                            }
                        }
                        if (!Login(record))
                        {
                            SwitchButtonState(eButtonState.State_Saved_Click);
                            ShowUp();
                            Utility.RedrawUi();
                        }
                    }
                }
                else
                {
                    if (m_bBasicMode == true)  //not advanced mode
                    {
                        // In basic mode the receiver is added to the device section unless merging
                        // is on and an access point has the same name.
                        if (!m_isMergeSameDeviceAp || (m_isMergeSameDeviceAp && !CheckDeviceInApList(record.m_Name)))
                        {
                            Image img = new Image();
                            img.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\Empty.png"));
                            m_listBrItems.Add(new ImgItem(img, record.m_Name, Utility.eDataType.BelongingRecord, record, null));
                            // Sorting by name after each add keeps the section alphabetical, and
                            // OrderBy keeps equal names in arrival order. The rebuild that follows
                            // clears the current list selection.
                            m_listBrItems = m_listBrItems.OrderBy(i => i.ItemName).ToList();
                            RefreshItemList();
                        }
                    }
                    else
                    {
                        // Wide mode lists only names, and only while the device list is enabled. A
                        // name already present is skipped, so two records with the same name show
                        // as one line.
                        if (lbxBrList.IsEnabled && lbxBrList.Items.IndexOf(record.m_Name) < 0)
                        {
                            PMSystem.OutputDebugMessage_F("Add {0}", record.m_Name);
                            lbxBrList.Items.Add(record.m_Name);
                        }
                    }
                }
            }), DispatcherPriority.ApplicationIdle, null);
        }

        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
        }

        /// <summary>
        /// True when an access-point row has exactly this name, compared with case. It is used only
        /// for the merge rule in addDiscoverBelongingRecord.
        /// </summary>
        private bool CheckDeviceInApList(string sDeviceName)
        {
            foreach (ImgItem item in m_listApItems)
            {
                if (item.ItemName.CompareTo(sDeviceName) == 0)
                {
                    return true;
                }
            }
            return false;
        }

        private delegate void RetryLogin();

        private delegate void ToggleSpinButton();

        /// <summary>
        /// Runs on the dispatcher when a probe starts. The flag is set first, then controls are
        /// locked through State_Probe_Start. The spinning button, RefreshAll in basic mode and
        /// ProbeBr in wide mode, stays enabled so that a second press stops the probe.
        /// </summary>
        private void StartSpinAction()
        {
            m_bDomainProbing = true;
            SwitchButtonState(eButtonState.State_Probe_Start);
            ImageButton tempButton;
            if (m_bBasicMode)
                tempButton = GetButton("RefreshAll");
            else
                tempButton = GetButton("ProbeBr");
            tempButton.IsEnable = true;
            tempButton.StartSpin();
        }

        /// <summary>
        /// Runs on the dispatcher when a probe stops. It clears the flag, restores the controls for
        /// the current layout and releases any handler blocked on ProbeStoppedEvent. Wide mode
        /// returns to State_Wifi_Pwd, which enables the device list and ProbeBr.
        /// </summary>
        private void StopSpinAction()
        {
            m_bDomainProbing = false;
            ImageButton tempButton;
            if (m_bBasicMode)
            {
                SwitchButtonState(eButtonState.State_Probe_Stop);
                tempButton = GetButton("RefreshAll");
            }
            else
            {
                SwitchButtonState(eButtonState.State_Wifi_Pwd);
                tempButton = GetButton("ProbeBr");
            }
            if (ProbeStoppedEvent != null)
            {
                ProbeStoppedEvent.Set();
            }
            tempButton.IsEnable = true;
            tempButton.StopSpin();
        }

        /// <summary>
        /// Only the probing start and stop statuses change the UI, each queued to the dispatcher
        /// because the call can come from outside the UI thread. The other statuses are only logged
        /// or ignored.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch (status)
            {
                case (int)BelongsScanStatus.BS_WORKING:
                    PMSystem.OutputDebugMessage("Domain Scan Start");
                    break;
                case 1:
                    break;
                case (int)BelongsScanStatus.BS_FINISHED:
                    PMSystem.OutputDebugMessage("Domain Scan stopped");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STARTED:
                    PMSystem.OutputDebugMessage("Domain probing Start, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StartSpinAction), null);
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_INPROGRESS:
                    PMSystem.OutputDebugMessage("Domain probing Inprogress");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STOPPED:
                    PMSystem.OutputDebugMessage("Domain probing Stopped, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StopSpinAction), null);
                    break;
                default:
                    break;
            }
        }




        #region Handle the behavior on "TbxLoginCodeSeparate" on PairingWindow

        private void tbxLoginCodeSeparate_KeyDown(object sender, KeyEventArgs e)
        {

        }

        /// <summary>
        /// Navigation in the first code box. Left keeps the caret at the end of the box, and Right
        /// jumps to box 2. Any other key moves focus to the first later box that is empty or holds
        /// no digit, provided the boxes before it hold digits. Example: "1", "2", "" sends focus to
        /// box 3.
        /// </summary>
        private void tbxLoginCodeSeparate1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
            }
            else if (e.Key == Key.Left)
            {
                tbxLoginCodeSeparate1.Select(tbxLoginCodeSeparate1.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                tbxLoginCodeSeparate2.Focus();
                tbxLoginCodeSeparate2.Select(tbxLoginCodeSeparate2.Text.Length, 0);
                e.Handled = true;
            }
            else
            {
                // IsMatch succeeds if any character is a digit; the extra empty-text test only
                // makes the empty case explicit.
                Regex regex = new Regex(@"[0-9]");
                bool result = regex.IsMatch(tbxLoginCodeSeparate1.Text);
                if (tbxLoginCodeSeparate1.Text != "" & result == true)
                {
                    result = regex.IsMatch(tbxLoginCodeSeparate2.Text);
                    if (tbxLoginCodeSeparate2.Text != "" & result == true)
                    {
                        result = regex.IsMatch(tbxLoginCodeSeparate3.Text);
                        if (tbxLoginCodeSeparate3.Text != "" & result == true)
                        {
                            tbxLoginCodeSeparate4.Focus();
                            tbxLoginCodeSeparate4.Select(tbxLoginCodeSeparate4.Text.Length, 0);

                        }
                        else
                        {
                            tbxLoginCodeSeparate3.Focus();
                            tbxLoginCodeSeparate3.Select(tbxLoginCodeSeparate3.Text.Length, 0);
                        }

                    }
                    else
                    {
                        tbxLoginCodeSeparate2.Focus();
                        tbxLoginCodeSeparate2.Select(tbxLoginCodeSeparate2.Text.Length, 0);
                    }
                }
            }

        }

        private void tbxLoginCodeSeparate2_KeyDown(object sender, KeyEventArgs e)
        {
            // Backspace in an empty second box moves to box 1 with the caret at its end. The key
            // is not marked handled, so normal processing continues.
            if (e.Key == Key.Back)
            {
                if (tbxLoginCodeSeparate2.IsFocused == true & tbxLoginCodeSeparate2.Text == "")
                {
                    tbxLoginCodeSeparate1.Focus();
                    tbxLoginCodeSeparate1.Select(tbxLoginCodeSeparate1.Text.Length, 0);
                }
                return;
            }
            else if (e.Key == Key.Left)
            {
                tbxLoginCodeSeparate1.Focus();
                tbxLoginCodeSeparate1.Select(tbxLoginCodeSeparate1.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                tbxLoginCodeSeparate3.Focus();
                tbxLoginCodeSeparate3.Select(tbxLoginCodeSeparate3.Text.Length, 0);
                e.Handled = true;
            }
            else
            {
                // Same rule as box 1, starting from this box: a digit here moves focus on to box
                // 3, or to box 4 when box 3 also holds a digit.
                Regex regex = new Regex(@"[0-9]");
                bool result = regex.IsMatch(tbxLoginCodeSeparate2.Text);
                if (tbxLoginCodeSeparate2.Text != "" & result == true)
                {
                    result = regex.IsMatch(tbxLoginCodeSeparate3.Text);
                    if (tbxLoginCodeSeparate3.Text != "" & result == true)
                    {
                        tbxLoginCodeSeparate4.Focus();
                        tbxLoginCodeSeparate4.Select(tbxLoginCodeSeparate4.Text.Length, 0);
                    }
                    else
                    {
                        tbxLoginCodeSeparate3.Focus();
                        tbxLoginCodeSeparate3.Select(tbxLoginCodeSeparate3.Text.Length, 0);
                    }
                }
            }
        }

        private void tbxLoginCodeSeparate3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                if (tbxLoginCodeSeparate3.IsFocused == true & tbxLoginCodeSeparate3.Text == "")
                {
                    tbxLoginCodeSeparate2.Focus();
                    tbxLoginCodeSeparate2.Select(tbxLoginCodeSeparate2.Text.Length, 0);
                }
                return;
            }
            else if (e.Key == Key.Left)
            {
                tbxLoginCodeSeparate2.Focus();
                tbxLoginCodeSeparate2.Select(tbxLoginCodeSeparate2.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                tbxLoginCodeSeparate4.Focus();
                tbxLoginCodeSeparate4.Select(tbxLoginCodeSeparate4.Text.Length, 0);
                e.Handled = true;
            }
            else
            {
                // A digit already in box 3 moves focus to box 4 on the next key.
                Regex regex = new Regex(@"[0-9]");
                bool result = regex.IsMatch(tbxLoginCodeSeparate3.Text);
                if (tbxLoginCodeSeparate3.Text != "" & result == true)
                {
                    tbxLoginCodeSeparate4.Focus();
                    tbxLoginCodeSeparate4.Select(tbxLoginCodeSeparate4.Text.Length, 0);
                }
                return;
            }
        }

        private void tbxLoginCodeSeparate4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                if (tbxLoginCodeSeparate4.IsFocused == true & tbxLoginCodeSeparate4.Text == "")
                {
                    tbxLoginCodeSeparate3.Focus();
                    tbxLoginCodeSeparate3.Select(tbxLoginCodeSeparate3.Text.Length, 0);
                }
                return;
            }
            else if (e.Key == Key.Left)
            {
                tbxLoginCodeSeparate3.Focus();
                tbxLoginCodeSeparate3.Select(tbxLoginCodeSeparate3.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                // Right in the last box only keeps the caret at the end, since there is no box
                // after it.
                tbxLoginCodeSeparate4.Select(tbxLoginCodeSeparate4.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Marking Enter handled keeps the bubbling KeyDown from reaching Window_KeyDown,
                // which would press Play a second time.
                e.Handled = true;
                ImageButton tempImageButton = GetButton("Play");
                ImgBtnClick(tempImageButton, null);
            }

        }


        /// <summary>
        /// Moves focus forward as soon as box 1, 2 or 3 holds a character, so typing "1234" fills
        /// one box per digit. A lone space that reaches any box is cleared.
        /// </summary>
        private void tbxInputLoginCode_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == tbxLoginCodeSeparate1)
            {
                if (tbxLoginCodeSeparate1.Text == " ")
                {
                    tbxLoginCodeSeparate1.Text = "";
                }
                if (tbxLoginCodeSeparate1.Text.Length > 0)
                {
                    tbxLoginCodeSeparate2.Focus();
                }
                return;
            }

            if (sender == tbxLoginCodeSeparate2)
            {
                if (tbxLoginCodeSeparate2.Text == " ")
                {
                    tbxLoginCodeSeparate2.Text = "";
                }
                if (tbxLoginCodeSeparate2.Text.Length > 0)
                {
                    tbxLoginCodeSeparate3.Focus();
                }
                return;
            }

            if (sender == tbxLoginCodeSeparate3)
            {
                if (tbxLoginCodeSeparate3.Text == " ")
                {
                    tbxLoginCodeSeparate3.Text = "";
                }
                if (tbxLoginCodeSeparate3.Text.Length > 0)
                {
                    tbxLoginCodeSeparate4.Focus();
                }
                return;
            }
            if (sender == tbxLoginCodeSeparate4)
            {
                if (tbxLoginCodeSeparate4.Text == " ")
                {
                    tbxLoginCodeSeparate4.Text = "";
                }
                return;
            }

        }

        /// <summary>
        /// Blocks any input containing a character other than 0 to 9 and shows a message, so "a" is
        /// refused while "7" goes through. e.Handled uses the same test as the message.
        /// </summary>
        private void tbxLoginCodeSeparate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]");

            if (regex.IsMatch(e.Text) == true)
            {
                MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IP_ERROR1", "PairingWindow", "Please enter a number between 0 and 9."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }

            e.Handled = regex.IsMatch(e.Text);

        }

        #endregion Handle the behavior on "TbxLoginCodeSeparate" Items of PairingWindow

    }
}
