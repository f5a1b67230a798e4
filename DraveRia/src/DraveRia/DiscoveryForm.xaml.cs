/*
 * Runs the device discovery and connect window. Discovery callbacks arrive through the scan
 * observer interface, off the UI thread. They fill m_ServerRecord and the cbSelectServer items in
 * the same order, and Dispatcher calls carry all control updates onto the UI thread. The user
 * either picks a listed device or, when enabled, types an IP address; imConnect_Action then builds
 * the record and logs in through NSSServer.Login. With auto-connect on, SetStatus matches the
 * paired MAC, may check the device's radio band under a watchdog timer, and then calls AutoPlay. A
 * one-shot timer warns when nothing was found, and layout, images and texts come from
 * Functions.ini and Position.ini while the constructor runs.
 */
namespace DraveRia
{
	using System;
	using System.IO;
	using System.Collections;
	using System.Collections.Generic;
	using System.Windows;
	using System.Windows.Input;
	using System.Windows.Interop;
	using System.Timers;
	using System.Diagnostics;
	using System.Runtime;
	using System.Runtime.InteropServices;
	using System.Text.RegularExpressions;
	using System.Windows.Controls;
	using System.Windows.Controls.Primitives;
	using System.Windows.Media;
	using System.Windows.Media.Imaging;
	using System.Windows.Media.Animation;

    /// <summary>
    /// DiscoveryForm.xaml 的互動邏輯
    /// </summary>
    public partial class DiscoveryForm : Window, NSSModel.BelongingsScanObserver
	{
		/// <summary>
		/// Bound to Alt+F4 in the constructor; its handler, closeWindows, saves settings and ends
		/// the process.
		/// </summary>
		public static RoutedCommand scClosedCommand = new RoutedCommand();
		/// <summary>
		/// Bound to Ctrl+Alt+D in the constructor; its handler, scDebugMode, flips
		/// m_Setting.m_bDebug.
		/// </summary>
		public static RoutedCommand scDebugModeCommand = new RoutedCommand();
		public ShowVideo m_pShowVideo;
		/// <summary>
		/// Discovered device records, kept in the same order as cbSelectServer.Items. Code indexes
		/// this list with the combo's SelectedIndex, so every add or remove must keep the two
		/// aligned. Discovery callbacks touch it from other threads, which is why each access takes
		/// a lock on the list itself.
		/// </summary>
		public ArrayList m_ServerRecord = new ArrayList();
		/// <summary>
		/// The four IP octet boxes in address order. Focus moves and the dotted address is built by
		/// walking this order.
		/// </summary>
		private ArrayList TbList = new ArrayList();
		/// <summary>
		/// The three dot labels placed between the octet boxes.
		/// </summary>
		private ArrayList LBList = new ArrayList();
		/// <summary>
		/// Set by every addDiscoverBelongingRecord call, even when that record is then dropped;
		/// CheckRecordsAction reads it to decide whether to warn that nothing was found.
		/// </summary>
		private bool m_bRecordFound;
		/// <summary>
		/// One-shot timer whose Elapsed handler runs CheckRecordsAction on the UI thread.
		/// </summary>
		public System.Timers.Timer tmDiscoveryTimer;
		public static DiscoveryForm m_pThis;

		/// <summary>
		/// Read from the Information section of Functions.ini; stays null when that file is
		/// missing.
		/// </summary>
		private string m_strCompany;
		/// <summary>
		/// Product name placed in front of some warning texts; stays null when Functions.ini is
		/// missing.
		/// </summary>
		private string m_strProduct;
		private System.Windows.Interop.HwndSource hwndSource;
		private System.Windows.Interop.HwndSourceHook hshHwndSourceHook;
		/// <summary>
		/// Shared NSS server. Its PM system reports discovery to this form, and its
		/// PlaybackController carries the radio band commands.
		/// </summary>
		private NSSModel.NSSServer m_Server;
		public AppSetting m_Setting;
		/// <summary>
		/// Set by OnReturnGetRes once the device answers with a band of 2 or 5; OnWatchDogEvent
		/// stops the watchdog when it sees it.
		/// </summary>
		private bool m_bReturn = false;
		/// <summary>
		/// Tick counter for the watchdog. It starts at 1 and goes back to 1 after an answer; it is
		/// static, so all instances share it.
		/// </summary>
		private static int m_nWatchDogCount = 1;
		/// <summary>
		/// Static, so each new instance replaces the timer that earlier instances used.
		/// </summary>
		private static System.Timers.Timer tmWatchDogTimer;

		/// <summary>
		/// These message fields are set only in ResetLanguage, and only when Functions.ini exists.
		/// </summary>
		public String MessageBox_kPMSError_PeerUnreachable_Warning;
        public String MessageBox_kPMSError_PeerNotAccept_Warning;
        public String MessageBox_kPMSError_AuthenticationFailed_Warning;
        public String MessageBox_kPMSError_PeerNotAccept_MaxClient_Warning;
        public String MessageBox_kPMSError_Other_Error_Warning;
        public String MessageBox_RadioBand_2_4_GHZ_Warning;
        public String MessageBox_RadioBand_5_GHZ_Warning;
        public String MessageBox_Connect_Wifi_Message_Warning;
        public String MessageBox_TimeOut_Message_Warning;
        public String MessageBox_kPMSError_NotAllow_Warning;
        public String MessageBox_Warning;
        public String Connect_Failed_Message;
        public String Messagebox_IP_IPFormatFail;
        public String IMB_Connect; ///// Connecting page / Connect button        
        public String IMB_Exit; ///// Connecting page / Exit button       

        /// <summary>
        /// Shown when a device name carries the " *" marker, whether it was picked from the list or
        /// probed by IP.
        /// </summary>
        public String Messagebox_Check_Devices_version;
        public String MessageBox_Device_not_found;

        private ImageButton imb_close;
		private ImageButton imb_connect;


		/// <summary>
		/// Set from FindServerByIp in Functions.ini. While it is false, imConnect_Action ignores
		/// the IP boxes even if cbxEnable is checked.
		/// </summary>
		private bool findIPenable = false;
		/// <summary>
		/// True between the probing-started and probing-stopped scan events; the refresh handlers
		/// read it to choose between starting and stopping the probe.
		/// </summary>
		private bool m_bDomainProbing;
		public Process serverProcess = null;
		private string InputMethod;
		private short[] langIDs;

        public DiscoveryForm()
		{
            this.InitializeComponent();
            // Applies the shared GlobalFontStyle resource to this window.
            Object resource = this.FindResource("GlobalFontStyle");

            if (resource != null)
            {
                this.Style = (Style)resource;
            }

            // Functions.ini is read here for the company, the product name and the IP feature
            // flag. Without the file these keep their defaults: nulls and false.
            if(File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile pGetIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_strCompany = pGetIni.GetStrValue("Information", "Company", "");
                m_strProduct = pGetIni.GetStrValue("Information", "Product", "nScreenShare");
                
                // A non-zero integer converts to true, so FindServerByIp=1 turns on manual IP
                // entry and 0 leaves it off.
                if (Convert.ToBoolean(pGetIni.GetIntValue("Functions", "FindServerByIp", 0)) == true)
                {
                    findIPenable = true;
                }
                pGetIni.Dispose();
            }
            // Registers this form as the observer that receives the discovery callbacks and scan
            // status events below.
            m_Server = NSSModel.NSSServer.GetDefaultNSSServer();
			m_Server.GetPMSystem().m_BelongingsScanObserver = this;

            m_Setting = AppSetting.GetDefaultSetting();

            /////Select Server
            cbSelectServer.SelectionChanged += this.cbSelectServer_SelectionChanged;
            grServerDetial.Visibility = Visibility.Collapsed;

            btConnect.Click += new RoutedEventHandler(btConnect_Click);
            btSetting.Click += new RoutedEventHandler(btSetting_Click);
            btClose.Click += new RoutedEventHandler(btClose_Click);

            imClose.MouseEnter += imClose_MouseEnter;
            imClose.MouseLeave += imClose_MouseLeave;
            imClose.MouseLeftButtonDown += imClose_MouseLeftButtonDown;

            imConnect.MouseEnter += imConnect_MouseEnter;
            imConnect.MouseLeave += imConnect_MouseLeave;
            imConnect.MouseLeftButtonDown += imConnect_MouseLeftButtonDown;

            cbxEnable.Checked += cbxEnable_Checked;
            cbxEnable.Unchecked += cbxEnable_Unchecked;
            // The checkbox starts collapsed; ChangeLocation shows it only when Position.ini asks
            // for it.
            cbxEnable.Visibility = Visibility.Collapsed;
            // TbList and LBList must be filled before ChangeLocation runs, because ChangeLocation
            // styles and positions these controls by their index in the lists.
            TbList.Add(tbIPaddr1);
            TbList.Add(tbIPaddr2);
            TbList.Add(tbIPaddr3);
            TbList.Add(tbIPaddr4);

            for (int index = 0; index < TbList.Count; index++)
            {
                ((TextBox)TbList[index]).KeyDown += tbIPaddr_KeyDown;
                ((TextBox)TbList[index]).KeyUp += tbIPaddr_KeyUp;
                ((TextBox)TbList[index]).GotFocus += tbIPaddr_GotFocus;
                ((TextBox)TbList[index]).LostFocus += tbIPaddrm_LostFocus;
                ((TextBox)TbList[index]).Visibility = Visibility.Collapsed;
            }

            LBList.Add(lbDot1);
            LBList.Add(lbDot2);
            LBList.Add(lbDot3);

            for (int index = 0; index < LBList.Count; index++)
            {
                ((Label)LBList[index]).Content = ".";
            }

            // Both image buttons are created in code before ChangeLocation and ResetLanguage run,
            // since both of those methods set properties on them.
            imb_connect = new ImageButton();
            imb_connect.ImageLoad = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Connect.png"));
            imb_connect.ImageUp = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connection Window\Buttons\Connect_O.png"));
            imb_connect.ImageDown = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connection Window\Buttons\Connect_P.png"));
            imb_connect.ImageHover = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connection Window\Buttons\Connect_O.png"));
            imb_connect.Visibility = Visibility.Collapsed;
            imb_connect.Name = "connect";
            imb_connect.MouseLeftButtonDown += imbConnect_MouseLeftButtonDown;
            imb_connect.MouseLeftButtonUp += imbConnect_MouseLeftButtonUp;
            imb_connect.MouseLeave += imb_connect_MouseLeave;

            imb_close = new ImageButton();
            imb_close.ImageLoad = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Exit_Button.png"));
            imb_close.ImageUp = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connection Window\Buttons\Exit_Button_O.png"));
            imb_close.ImageDown = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connection Window\Buttons\Exit_Button_P.png"));
            imb_close.ImageHover = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Connection Window\Buttons\Exit_Button_O.png"));
            imb_close.Visibility = Visibility.Collapsed;
            imb_close.Name = "close";
            imb_close.MouseLeftButtonDown += imbClose_MouseLeftButtonDown;
            imb_close.MouseLeftButtonUp += imbClose_MouseLeftButtonUp;
            imb_close.MouseLeave += imb_close_MouseLeave;

            // The code-created buttons join the base grid here, after their handlers are attached.
            grBase.Children.Add(imb_connect);
            grBase.Children.Add(imb_close);

            // The order matters. ChangeLocation writes plain "Connect"/"Exit" texts into the image
            // buttons, and ResetLanguage runs afterwards and overwrites them with localized texts.
            ChangeLocation();
            LoadImage();
 
            ResetLanguage();
            ChangeFontSize();
            
            // One-shot timer. m_WaitingTime is in seconds, so a value of 10 fires
            // CheckRecordsAction once after 10000 ms. The checkbox handlers stop and restart it.
            tmDiscoveryTimer = new System.Timers.Timer(InitWindow.m_WaitingTime * 1000);
            tmDiscoveryTimer.Elapsed += OnTimedEvent;
            tmDiscoveryTimer.AutoReset = false;
            tmDiscoveryTimer.Enabled = true;
            
            btnRefresh.Type = 1; /// 0:Move, 1:Rotation
            btnRefresh.ImageUp = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\refresh.png", UriKind.Absolute));
            btnRefresh.ImageLoad = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\refresh.png", UriKind.Absolute));
            btnRefresh.ImageHover = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\refresh_o.png", UriKind.Absolute));
            btnRefresh.ImageDown = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\refresh_p.png", UriKind.Absolute));
            btnRefresh.ImageDisable = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\Buttons\refresh_p.png", UriKind.Absolute));
            btnRefresh.Click += btnRefresh_Click;
            btnRefresh.MouseLeftButtonDown += btnRefresh_MouseLeftButtonDown;

            // Repeats every second but stays disabled until SetStatus starts a radio band check.
            tmWatchDogTimer = new System.Timers.Timer(1000);
            tmWatchDogTimer.Elapsed += OnWatchDogEvent;
            tmWatchDogTimer.AutoReset = true;
            tmWatchDogTimer.Enabled = false;

            // Keyboard shortcuts become routed commands handled by this window's command bindings.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));
            
            // Pressing on the grid background drags the host window.
            this.grBase.MouseLeftButtonDown += grBase_MouseLeftButtonDown;
        }
        
        private void DiscoveryForm_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove is valid only while the left button is down; WPF throws
            // InvalidOperationException otherwise.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // Moves InitWindow.SetupWindowSF, the host window, rather than this form.
                InitWindow.SetupWindowSF.DragMove();
            }
        }

        private void btnRefresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Starts the LAN domain probe when none is running and stops it otherwise. The button
            // stays disabled until OnScanEvent reports the start or stop, and StartSpinAction or
            // StopSpinAction then enables it again.
            if (m_bDomainProbing == false)
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
                btnRefresh.IsEnabled = false;
            }
            else
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                btnRefresh.IsEnabled = false;
            }
        }

        private void grBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                InitWindow.SetupWindowSF.DragMove();
            }
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A native handle exists by the time Loaded fires, so the message hook can be attached
            // here.
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Both log lines print the same old -> new pair; the second works it out after the
            // flip by negating the new value.
            NSSModel.PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            NSSModel.PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }
        
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Returns zero and leaves handled false, so every message goes on to default
            // processing.
            return IntPtr.Zero;
        }

        /// <summary>
        /// Will be called by the system's scan-belonging event
        /// </summary>
        public void addDiscoverBelongingRecord(IxroVo.BelongingsRecordManaged record)
        {
            // The flag is set before any filtering, so even a rejected record stops the "nothing
            // found" warning.
            m_bRecordFound = true;
            IxroVo.BelongingsRecordManaged UpdateRecord = record;
        
            // Manual records, which come from makerecord, skip the duplicate check and the feature
            // filter. Any other record must be new and must report m_SupportedFeatures exactly 7.
            if (record.m_CommWay != (IxroVo.DiscoveryWay)DiscoveryWay.DC_MANUAL)
            {
                if (CheckServerExist(record))
                {
                    return;
                }

                if (record.m_SupportedFeatures != 7u)
                    return;
            }
        
            // A record with no supported features is dropped here, whatever way it was found.
            if (record.m_SupportedFeatures > 0u)
            {
                // Non-manual records reach this point only with 7, so they always get 1. Only
                // manual values 2 or 3 give 2; for example, manual 3 gives 2 and manual 5 gives 1.
                if (record.m_SupportedFeatures == 2u ||
                    record.m_SupportedFeatures == 3u)
                {
                    record.m_WantedFeature = 2u;
                }
                else
                {
                    record.m_WantedFeature = 1u;
                }
                // The record enters the list at once, while its combo item is added later on the
                // UI thread. Both appends go to the end, which keeps the positions matched.
                lock (m_ServerRecord)
                    m_ServerRecord.Add(record);
                // With auto-connect on, a new thread makes the blocking Dispatcher.Invoke of
                // SetStatus. The scan callback therefore returns without waiting for UI work that
                // can open a modal dialog.
                if (m_Setting.m_psSetting.bEnable == true)
                {
                    new System.Threading.Thread(() => { this.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Normal,
                        new Action<IxroVo.BelongingsRecordManaged>(this.SetStatus), record); }).Start();
                    return;
                }
                // Without auto-connect, the combo update is queued at ApplicationIdle priority and
                // the callback returns at once.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The first device found brings the host window up if it is not yet visible.
                    if (InitWindow.SetupWindowSF.Visibility != Visibility.Visible)
                    {
                        ShowUp();
                    }

                    // Version-1 devices get the " *" suffix, which VerifySelectrecord treats as
                    // needing a firmware upgrade before connecting.
                    if (UpdateRecord.m_Version == 1)
                    {                     
                        cbSelectServer.Items.Add(UpdateRecord.m_Name + " *");
                    }
                    else
                    {
                        cbSelectServer.Items.Add(UpdateRecord.m_Name);
                    }

                    // Each new entry resets the selection to the first item, which runs
                    // cbSelectServer_SelectionChanged against m_ServerRecord[0].
                    cbSelectServer.SelectedIndex = 0;
                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Will be called by the system's scan-belonging event
        /// </summary>
        public void delDiscoverBelongingRecord(IxroVo.BelongingsRecordManaged record)
        {
	        // Manual records are never removed by discovery events.
	        if(record.m_CommWay != (IxroVo.DiscoveryWay)DiscoveryWay.DC_MANUAL) {
                lock (m_ServerRecord)
                for (int i = 0; i < m_ServerRecord.Count; i++)
                {
                    // The lambda runs later on the UI thread and looks up the record's current
                    // position there, because the list may change before it runs.
                    int index;
                    var chk = (IxroVo.BelongingsRecordManaged)m_ServerRecord[i];
                    // A Jingle record is matched by jid and a LAN record by address, the same keys
                    // CheckServerExist uses.
                    if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Jingle)
                    {
                        if (record.jid == chk.jid)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                lock (m_ServerRecord)
                                {
                                    index = m_ServerRecord.IndexOf(chk);
                                    if (index < 0)
                                        return;
                                    m_ServerRecord.RemoveAt(index);
                                }
                                // The combo item is removed at the same position as the list entry
                                // so the two stay aligned.
                                cbSelectServer.Items.RemoveAt(index);
                                // Both branches hide the feature controls and enable the combo;
                                // when no entries remain, the setting button is hidden too.
                                if (cbSelectServer.Items.Count > 0)
                                {
                                    cbSelectServer.SelectedIndex = 0;
                                    lbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbSelectServer.IsEnabled = true;
                                }
                                else
                                {
                                    lbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbWantedFeature.Visibility = Visibility.Collapsed;
                                    cbSelectServer.IsEnabled = true;
                                    btSetting.Visibility = Visibility.Collapsed;
                                }
                            }
                            ), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                        }
                    }
                    else if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Lan)
                    {
                        // Matches a LAN record by address only, as CheckServerExist does.
                        if (record.m_Address == chk.m_Address)
                        {
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                lock (m_ServerRecord)
                                {
                                    index = m_ServerRecord.IndexOf(chk);
                                    if (index < 0)
                                        return;
                                    m_ServerRecord.RemoveAt(index);
                                }
                                cbSelectServer.Items.RemoveAt(index);
                                // After a LAN removal the selection moves to the first entry; the
                                // feature controls are left as they are.
                                cbSelectServer.SelectedIndex = 0;
                            }
                            ), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                        }
                    }
                }
	        }
        }

        public void OnScanEvent(int status)
        {
            // The status integer is read as a scan status. Only the probing start and stop events
            // change the UI; the others are only logged.
            switch ((IxroVo.BelongsScanStatus)status)
            {
                case IxroVo.BelongsScanStatus.BS_WORKING:
                    Console.WriteLine("Domain Scan Start");
                    break;
                case IxroVo.BelongsScanStatus.BS_FINISHED:
                    Console.WriteLine("Domain Scan stopped");
                    break;
                case IxroVo.BelongsScanStatus.BS_PROBING_DOMAIN_STARTED:
                    Console.WriteLine("Domain probing Start, change UI");
                    // This event comes off the UI thread, so the spinner change is queued to the
                    // dispatcher.
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StartSpinAction));
                    break;
                case IxroVo.BelongsScanStatus.BS_PROBING_DOMAIN_INPROGRESS:
                    Console.WriteLine("Domain probing Inprogress");
                    break;
                case IxroVo.BelongsScanStatus.BS_PROBING_DOMAIN_STOPPED:
                    Console.WriteLine("Domain probing Stopped, change UI");
                    this.Dispatcher.BeginInvoke(new ToggleSpinButton(StopSpinAction));
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Check if the record already exists.  Return true if found
        /// </summary>
        private bool CheckServerExist(IxroVo.BelongingsRecordManaged record)
        {
            // The lock is held for the whole loop so the list cannot change during the scan.
            lock (m_ServerRecord)
            for (int index = 0; index < m_ServerRecord.Count; index++)
            {
                IxroVo.BelongingsRecordManaged chk = (IxroVo.BelongingsRecordManaged)m_ServerRecord[index];
                if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Jingle)
                {
                    if (record.jid == chk.jid)
                    {
                        return true;
                    }
                }
                else if (record.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Lan)
                {
                    if (record.m_Address == chk.m_Address)
                    {
                        return true;
                    }
                }
                // The name rule holds for every discovery way. For example, a Jingle record named
                // "Room" counts as a duplicate when a LAN record named "Room" is already listed.
                if (record.m_Name == chk.m_Name)
                {
                    if (chk.m_CommWay == (IxroVo.DiscoveryWay)DiscoveryWay.DC_Lan)
                    {
                        return true;
                    }
                }
            }
            // No match was found, so the caller goes on to the feature check.
            return false;
        }

        private void ShowUp()
        {
            // Hides the startup window, if there is one, before showing the setup window.
            if (InitWindow.StartupWindow != null)
            {
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            }
            InitWindow.SetupWindowSF.ShowInTaskbar = true;
            InitWindow.SetupWindowSF.WindowState = WindowState.Normal;
            // Centers the host window in the work area. With a work area right edge of 1920 and a
            // window width of 380, Left becomes 960 - 190 = 770.
            Rect rc = SystemParameters.WorkArea;
            InitWindow.SetupWindowSF.Left = rc.Right / 2.0 - InitWindow.SetupWindowSF.ActualWidth / 2.0;
            InitWindow.SetupWindowSF.Top = rc.Bottom / 2.0 - InitWindow.SetupWindowSF.ActualHeight / 2.0;
            InitWindow.SetupWindowSF.Show();
        }
        
        /// <summary>
        /// Auto-connect for the paired device, run on the UI thread. While the main panel is shown
        /// it only lists the device. Otherwise it lists the device and continues only when the device's MAC
        /// equals the saved pairing MAC.
        /// </summary>
        private void SetStatus(IxroVo.BelongingsRecordManaged record)
        {
            if (InitWindow.MainPanel.IsVisible == true)
            {
                cbSelectServer.Items.Add(record.m_Name);
                return;
            }
            // Copies m_MACLength bytes from the unmanaged m_MAC pointer into a managed array.
            Byte[] macBytes = new Byte[record.m_MACLength];
            Marshal.Copy(record.m_MAC, macBytes, 0, record.m_MACLength);
            
            // BitConverter gives dashed hex such as "00-1A-2B", and removing the dashes gives
            // "001A2B" for the comparison.
            string strMac = BitConverter.ToString(macBytes).Replace("-", "");

            // The device is listed whether or not it is the paired one.
            cbSelectServer.Items.Add(record.m_Name);
            
            // The comparison ignores case, so "001a2b" matches "001A2B".
            if (String.Compare(m_Setting.m_prRecord.sPairingNtvMac, strMac, true) == 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Get NTV: {0}", record.m_Name);
                // The items are plain strings, so setting SelectedValue to the name selects the
                // first item with that text.
                cbSelectServer.SelectedValue = record.m_Name;
            }
            else
            {
                return;
            }

            // A SelectedIndex of -1 here means the name was not found. The user sees a modal
            // failure dialog, and the controls and cursor are restored for manual use.
            if (cbSelectServer.SelectedIndex == -1)
            {
                ShowUp();

                WarningWindow warningWindow = new WarningWindow();
                warningWindow.tbkMsg.Text = Connect_Failed_Message;
                warningWindow.ShowDialog();
                
                cbSelectServer.IsEnabled = true;
                pbLoginCode.IsEnabled = true;
                btClose.IsEnabled = true;
                btConnect.IsEnabled = true;
                Mouse.OverrideCursor = null;
            }
            else
            {
                // Fills in the default login code for the connect that follows.
                pbLoginCode.Password = InitWindow.sDefaultLoginPwd;
            }

            // Goes on only when the current selection is this record's entry.
            if (String.Compare(cbSelectServer.SelectedValue.ToString(), record.m_Name) == 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("SelectedIndex:{0}, SelectedValue:{1}, Name: {2}",
                    cbSelectServer.SelectedIndex, cbSelectServer.SelectedValue, record.m_Name);
                // When 5G use is set, the band is queried first and the watchdog starts. The
                // answer goes to OnReturnGetRes, which then calls AutoPlay or ends the process.
                if (m_Setting.m_psSetting.bUse5g == true)
                {
                    RadioBandCheck();
                    tmWatchDogTimer.Enabled = true;
                }
                else
                {
                    AutoPlay();
                }
            }
            else
            {
                // Otherwise the connect button is enabled so the user can connect by hand.
                btConnect.IsEnabled = true;  
            }

            Mouse.OverrideCursor = null;
        }

        private void AutoPlay()
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");
            // Closes any open warning box before the automatic connect.
            Utility.CloseWarningMessageBox();
            
            // The multi-saved modes use the saved login code; every other mode uses the default
            // one.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.Normal_MultiSaved ||
                m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved)
            {
                pbLoginCode.Password = m_Setting.m_prRecord.sLoginCode;
            }
            else
            {
                pbLoginCode.Password = InitWindow.sDefaultLoginPwd;
            }
            // Locks the inputs so the automatic connect cannot be changed while it runs.
            pbLoginCode.IsEnabled = false;
            cbSelectServer.IsEnabled = false;
            btnRefresh.IsEnabled = false;

            // Stopping the discovery timer keeps CheckRecordsAction from firing a warning later
            // on.
            tmDiscoveryTimer.Enabled = false;
            // The order is: minimize the main panel, log in through btConnect_Click (which ignores
            // its arguments and calls imConnect_Action), then start the main panel's AutoPlay.
            InitWindow.MainPanel.WindowState = WindowState.Minimized;
            btConnect_Click(null, null);
            InitWindow.MainPanel.AutoPlay();
        }


        /// <summary>
        /// Sends the configured band under "Index" with the SetRadioBand command; OnReturnSetRes
        /// receives the reply and does nothing with it.
        /// </summary>
        private void ForceTo5g()
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");
            
            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Index"] = m_Setting.m_RadioBand;
            m_Server.PlaybackController.IssueCommand2Peer("SetRadioBand", InData, OnReturnSetRes, 0);
        }

        private void RadioBandCheck()
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");

            // Sends the configured band under "Index" with the GetRadioBand command;
            // OnReturnGetRes receives the reply.
            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Index"] = m_Setting.m_RadioBand;
            m_Server.PlaybackController.IssueCommand2Peer("GetRadioBand", InData, OnReturnGetRes, 0);
        }

        private void OnReturnGetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // Looks for a "RadioBand" entry in the dictionary passed as InData; other keys are
            // ignored.
            foreach (var keyvalue in InData)
            {
                if (keyvalue.Key == "RadioBand")
                {
                    // Per the log texts, 2 means 2.4 GHz and 5 means 5 GHz. Both set m_bReturn,
                    // which stops the watchdog. Any other value leaves m_bReturn false, so the
                    // watchdog times out after about six seconds.
                    switch ((int)keyvalue.Value)
                    {
                        case 2:
                            NSSModel.PMSystem.OutputDebugMessage_F("Radio band is in 2.4 GHz");
                            m_bReturn = true;
                            // The device is on 2.4 GHz but 5G is wanted: the switch command is
                            // sent, the user is told, and the process ends.
                            if (m_Setting.m_bUse5g == true)
                            {
                                ForceTo5g();
                                System.Windows.MessageBox.Show(MessageBox_RadioBand_2_4_GHZ_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                System.Diagnostics.Process.GetCurrentProcess().Kill();
                            }
                            else
                            {
                                // Dispatcher.Invoke moves AutoPlay onto the UI thread, because it
                                // changes controls.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    AutoPlay();
                                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            }
                            break;
                        case 5:
                            NSSModel.PMSystem.OutputDebugMessage_F("Radio band is already in 5 GHz");
                            m_bReturn = true;
                            // Already on 5 GHz and 5G is wanted, so the automatic connect goes
                            // ahead.
                            if (m_Setting.m_bUse5g == true)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    AutoPlay();
                                }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                            }
                            else
                            {
                                // The device is on 5 GHz but 5G is not wanted: the user is told
                                // and the process ends.
                                System.Windows.MessageBox.Show(MessageBox_RadioBand_5_GHZ_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                                System.Diagnostics.Process.GetCurrentProcess().Kill();
                            }
                            break;
                        default:
                            NSSModel.PMSystem.OutputDebugMessage_F("Radio band is not available");
                            break;
                    }
                }
            }
        }

        private void OnReturnSetRes(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            
        }

        void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Same toggle as btnRefresh_MouseLeftButtonDown; the button stays disabled until the
            // next probing status event enables it again.
            if (m_bDomainProbing == false)
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
                btnRefresh.IsEnabled = false;
            }
            else
            {
                NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                btnRefresh.IsEnabled = false;
            }
        }

        private delegate void CheckRecords();
        /// <summary>
        /// Runs on the UI thread, reached through OnTimedEvent once the waiting time ends.
        /// </summary>
        private void CheckRecordsAction()
        {
            // Nothing was found and auto-connect is off, so the window comes up with a Wi-Fi
            // warning.
            if (m_bRecordFound == false && m_Setting.m_psSetting.bEnable == false)
            {
                // The warning is skipped while any process with the name checked here is running.
                if(Process.GetProcessesByName("ScreenShare Diagnostics").Length == 0)
                {
                    ShowUp();
                    // The message is the product name, a space, then the localized Wi-Fi text.
                    System.Windows.MessageBox.Show(m_strProduct + " " + MessageBox_Connect_Wifi_Message_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            else if (m_Setting.m_psSetting.bEnable == true && cbSelectServer.SelectedIndex == -1)
            {
                // Auto-connect is on but no device is selected: a modal failure dialog is shown,
                // then the host window comes up if the main panel is hidden.
                WarningWindow warningWindow = new WarningWindow();
                warningWindow.tbkMsg.Text = Connect_Failed_Message;
                warningWindow.ShowDialog();

                if (InitWindow.MainPanel.Visibility != Visibility.Visible)
                {
                    ShowUp();
                }
                Mouse.OverrideCursor = null;
            }
        }

        /// <summary>
        /// Runs on a timer thread once a second while enabled.
        /// </summary>
        private void OnWatchDogEvent(object sender, EventArgs e)
        {
            // An answer has arrived, so the counter resets and the watchdog stops.
            if (m_bReturn == true)
            {
                m_nWatchDogCount = 1;
                tmWatchDogTimer.Enabled = false;
                return;
            }
            // Starting from 1, ticks one to five raise the counter to 6, and the sixth tick, about
            // six seconds after the start, shows the timeout message and ends the process.
            if (m_nWatchDogCount > 5)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Timeout for waiting response, please reboot device.", "Warning");
                tmWatchDogTimer.Enabled = false;
                System.Windows.MessageBox.Show(MessageBox_TimeOut_Message_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Hand);
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            m_nWatchDogCount++;
        }

        private void OnTimedEvent(object sender, EventArgs e)
        {
            // Waits for the UI thread to finish CheckRecordsAction, since the timer fires on a
            // pool thread.
            this.Dispatcher.Invoke(new CheckRecords(CheckRecordsAction));
        }


        void btClose_Click(object sender, RoutedEventArgs e)
        {
            // Settings are saved first because Kill ends the process at once, with no closing
            // events or further code.
            AppSetting.SaveSetting(m_Setting);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        void btSetting_Click(object sender, RoutedEventArgs e)
        {
        }

        void btConnect_Click(object sender, RoutedEventArgs e)
        {
            imConnect_Action();
        }

        /// <summary>
        /// Maps a login error code to a message box. Most texts are the localized fields from
        /// ResetLanguage; other codes fall to the generic error text.
        /// </summary>
        private void ShowPMSErrorMessage(String ErrorMsg, IxroVo.PMPlayerError result) 
	    {
		    switch (result) 
		    {
            case IxroVo.PMPlayerError.kPMSError_PeerUnreachable:
                System.Windows.MessageBox.Show(MessageBox_kPMSError_PeerUnreachable_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                break;
            case IxroVo.PMPlayerError.kPMSError_PeerNotAccept:
                System.Windows.MessageBox.Show(MessageBox_kPMSError_PeerNotAccept_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                break;
            case IxroVo.PMPlayerError.kPMSError_AuthenticationFailed:
                System.Windows.MessageBox.Show(MessageBox_kPMSError_AuthenticationFailed_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                break;
            case IxroVo.PMPlayerError.kPMSError_PeerNotAccept_MaxClient:
                System.Windows.MessageBox.Show(MessageBox_kPMSError_PeerNotAccept_MaxClient_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Warning);
                break;
            case IxroVo.PMPlayerError.kPMSError_PeerBusy:
                {
                    // The busy text is built at call time from the product name and a language
                    // lookup with an English fallback.
                    string str = m_strProduct + " " + GuiService.GetDefaultGuiService().GetLanuageString("SYSTEM_IS_BUSY_PLEASE_WAIT", "DiscoveryForm", " is busy, please wait a second.");
                    System.Windows.MessageBox.Show(this, str, GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Warning"), MessageBoxButton.OK, MessageBoxImage.Warning);
                    break;
                }
            case IxroVo.PMPlayerError.kPMPlayerError_VersionNotCompatible:
                // This case uses fixed English text rather than a localized field.
                System.Windows.MessageBox.Show("New version of firmware is avalible. Please upgrade or choose another server.", "Version Incompatible", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                break;
            case IxroVo.PMPlayerError.kPMSError_NotAllow:
                System.Windows.MessageBox.Show(MessageBox_kPMSError_NotAllow_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                break;
            default:
                System.Windows.MessageBox.Show(MessageBox_kPMSError_Other_Error_Warning, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                break;
    	   }
        }

        /// <summary>
        /// 切換Combo
        /// </summary>
        void cbSelectServer_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedIndex is -1 when the combo has been cleared or nothing is picked, and then
            // nothing changes.
            if (cbSelectServer.SelectedIndex == -1)
            {
                return;
            }

            // When bit 1 of the selected record's m_Attr is set, the login code is cleared and
            // locked; otherwise it can be edited.
            if (((m_ServerRecord[cbSelectServer.SelectedIndex] as IxroVo.BelongingsRecordManaged).m_Attr & 1) != 0)
            {
                pbLoginCode.Password = "";
                pbLoginCode.IsEnabled = false;
            }
            else
            {
                pbLoginCode.IsEnabled = true;
            }
        }

        private void cbxEnable_Checked(object sender, RoutedEventArgs e)
        {
            // Switches to manual IP mode: the list is locked, the octet boxes and login code are
            // enabled, and the first box gets focus.
            cbSelectServer.IsEnabled = false;
            for (int index = 0; index < TbList.Count; index++)
            {
                ((TextBox)TbList[index]).IsEnabled = true;
            }
            pbLoginCode.IsEnabled = true;
            ((TextBox)TbList[0]).Focus();
            // Stops the discovery timer so the "nothing found" warning cannot interrupt typing.
            tmDiscoveryTimer.Stop();
        }

        private void cbxEnable_Unchecked(object sender, RoutedEventArgs e)
        {
            // Returns to list mode and locks the octet boxes again.
            cbSelectServer.IsEnabled = true;
            for (int index = 0; index < TbList.Count; index++)
            {
                ((TextBox)TbList[index]).IsEnabled = false;
            }
            // Reapplies the login code rule for the current selection.
            cbSelectServer_SelectionChanged(null, null);
            // Start restarts the timer with the full waiting interval.
            tmDiscoveryTimer.Start();
        }

        private void tbIPaddr_KeyDown(object sender, KeyEventArgs e)
        {
            int index;
            //key code         D0~D9    NumPad0~NumPad9      Decimal
            String vaildPool = @"[0-9]+$";
            // Shift state is tracked across key events so digits typed with Shift held, which give
            // symbols, can be blocked.
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                shift_key_down = true;
            }
            // Numpad Decimal or Tab moves focus forward. The main-row period is OemPeriod, so it
            // is not included here and the digit rule blocks it.
            if (e.Key == Key.Decimal || e.Key == Key.Tab)
            {
                index = TbList.IndexOf((TextBox)sender);
                // From the last octet box, focus moves to the login code.
                if (index + 1 < TbList.Count)
                {
                    ((TextBox)TbList[index + 1]).Focus();
                }
                else
                {
                    pbLoginCode.Focus();
                }
                e.Handled = true;
            }
            else if (Regex.IsMatch(e.Key.ToString(), vaildPool) == false || shift_key_down == true)
            {
                // The rule tests the key's name for trailing digits: D5 and NumPad7 pass, while A,
                // Back, Delete and OemPeriod are blocked. Holding Shift blocks every key; to
                // retype, the user refocuses the box, which clears it.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shared by all four octet boxes; tbIPaddr_KeyUp clears it.
        /// </summary>
        bool shift_key_down = false;
        private void tbIPaddr_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.LeftShift || e.Key == Key.RightShift)
            {
                shift_key_down = false;
            }
        }

        private void tbIPaddrm_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Clears the box whenever it gains focus, so each octet is typed fresh.
        /// </summary>
        private void tbIPaddr_GotFocus(object sender, RoutedEventArgs e)
        {
            ((TextBox)sender).Text = "";
        }

        private delegate void ToggleSpinButton();
        /// <summary>
        /// Runs on the UI thread after OnScanEvent reports that probing started; the button is
        /// enabled again so the user can stop the probe.
        /// </summary>
        private void StartSpinAction()
        {
            btnRefresh.IsEnabled = true;
            m_bDomainProbing = true;
            btnRefresh.StartSpin();
        }

        /// <summary>
        /// Runs after OnScanEvent reports that probing stopped; the button is enabled again so the
        /// user can start a new probe.
        /// </summary>
        private void StopSpinAction()
        {
            btnRefresh.IsEnabled = true;
            m_bDomainProbing = false;
            btnRefresh.StopSpin();
        }

        public void ChangeFontSize()
        {
            // Fixed size for these labels and controls, set after ResetLanguage.
            this.lbSelectServer.FontSize = 12;
            this.lbWantedFeature.FontSize = 12;
            this.cbSelectServer.FontSize = 12;
            this.cbWantedFeature.FontSize = 12;
            this.btSetting.FontSize = 12;

            string App_version;

            // Shows the executing assembly's full Major.Minor.Build.Revision version.
            App_version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            lbVersionNumber.Content = App_version; 
        }

        public void ResetLanguage()
        {
            // Each text uses a two-stage lookup. Functions.ini maps a label key to a language key,
            // and GuiService resolves that key in the DiscoveryForm section, falling back to
            // English.
            GuiService pGui = GuiService.GetDefaultGuiService();
            String pSecName = "DiscoveryForm";

            // Without Functions.ini no text or message field is set.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile pGetIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            try
            {
                // For example, if the ini has no LABEL_SELECT_SERVER entry, the key
                // "SELECT_SERVER" is used, and if the language has no entry for it, "Select
                // Server" is shown.
                lbSelectServer.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_SELECT_SERVER", "SELECT_SERVER"), pSecName, "Select Server");
                lbcbxEnable.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_CBXENABLE", "FIND_DEV_BY_IP"), pSecName, "Find Device by IP man");

                // The title falls back to CustomerInfo.m_NssProductionName.
                this.Title = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "WINDOW_TITLE", "TITLE"), pSecName, CustomerInfo.m_NssProductionName);
                
                lbWantedFeature.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_FEATURE", "FEATURE"), pSecName, "Feature");

                btSetting.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "BUTTTON_SETTING", "SETTING"), pSecName, "Setting");

                cbRemoteDesktop.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "COMBOBOXITEM_REMOTEDESK", "REMOTEDESK"), pSecName, "RemoteDesktop");
                cbWebCam.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "COMBOBOXITEM_WEBCAM", "WEBCAM"), pSecName, "WebCam");
                
                btConnect.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "BUTTTON_CONNECT", "OK"), pSecName, "OK");

                btClose.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "BUTTTON_CLOSE", "EXIT"), pSecName, "Exit");

                lbLoginCode.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_LOGIN_CODE", "LOGIN_CODE"), pSecName, "Login Code");

                lbVersion.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_VERSION", "VERSION"), pSecName, "Version:");

                lbCntbyIP.Content = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_CNTBYIP", "CONNECT_BY_IP_ADDRESS"), pSecName, "Connect by IP Address:");
                
                // These overwrite the plain texts that ChangeLocation wrote into the image
                // buttons.
                imb_connect.Text = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_CONNECT", "CONNECT"), pSecName, "Connect");

                imb_close.Text = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_EXIT", "EXIT"), pSecName, "Exit");

                {
                    // The login error texts that ShowPMSErrorMessage uses.
                    MessageBox_kPMSError_PeerUnreachable_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_KPMSERRORMESSAGE_PEERUNREACHABLE_WARNING", "KPMSERRORMESSAGE_PEERUNREACHABLE_WARNING"),
                        pSecName, "WiFi signal is unstable, Try moving closer please.");
                    MessageBox_kPMSError_PeerNotAccept_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_KPMSERRORMESSAGE_PEERNOTACCEPT_WARNING", "KPMSERRORMESSAGE_PEERNOTACCEPT_WARNING"),
                        pSecName, "Limitation of login persons.");
                    MessageBox_kPMSError_AuthenticationFailed_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_KPMSERRORMESSAGE_AUTHENTICATIONFAILED_WARNING", "KPMSERRORMESSAGE_AUTHENTICATIONFAILED_WARNING"),
                        pSecName, "Login Fail! Please check login code again.");

                    MessageBox_kPMSError_NotAllow_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_KPMSERRORMESSAGE_NOTALLOW_WARNING", "KPMSERRORMESSAGE_PEERNOTACCEPT_NOTALLOW_WARNING"),
                        pSecName, "The software serial number does not support this function, please contact Seldarex customer service!");

                    MessageBox_kPMSError_PeerNotAccept_MaxClient_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_KPMSERRORMESSAGE_PEERNOTACCEPT_MAXCLIENT_WARNING", "KPMSERRORMESSAGE_PEERNOTACCEPT_MAXCLIENT_WARNING"),
                        pSecName, "Unable to login! Over max clients.");
                    MessageBox_kPMSError_Other_Error_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_KPMSERRORMESSAGE_OTHER_ERROR_WARNING", "KPMSERRORMESSAGE_OTHER_ERROR_WARNING"),
                        pSecName, "Other error.");

                    // The radio band texts that OnReturnGetRes shows before ending the process.
                    MessageBox_RadioBand_2_4_GHZ_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_RADIOBAND_2.4_GHZ", "RADIOBAND_2.4_GHZ_WARNING"),
                        pSecName, "Use 5G. Adjust setting of device, please.");
                    MessageBox_RadioBand_5_GHZ_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_RADIOBAND_5_GHZ", "RADIOBAND_5_GHZ_WARNING"),
                        pSecName, "Radio Band is in 5G preferred, please turn Radio Band to 2.4G preferred!");
                    MessageBox_Connect_Wifi_Message_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_CONNECT_WIFI_MESSAGE_WARNING", "CONNECT_WIFI_MESSAGE_WARNING"),
                        pSecName, "Please connect Wi-Fi to ");

                    MessageBox_TimeOut_Message_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "MESSAGEBOX_TIMEOUT_MESSAGE_WARNING", "TIMEOUT_MESSAGE_WARNING"),
                        pSecName, "Timeout for waiting response, please reboot device.");

                    MessageBox_Warning = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "WARNING", "WARNING"), pSecName, "Warning");

                    // Used by makerecord when the typed address fails the format check.
                    Messagebox_IP_IPFormatFail = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_IPFORMAT", "IP_FORMAT"), pSecName, "Please check IP format");
                    Connect_Failed_Message = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_CONNECTION_FAILED_MESSAGE", "CONNECTION_FAILED_MESSAGE"), pSecName, "Connection Failed!");

                    // Used by VerifySelectrecord and makerecord for names that carry the " *"
                    // marker.
                    Messagebox_Check_Devices_version = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_CHECK_DEVICE_VERSION", "CHECK_DEVICE_VERSION"), pSecName, "New version of firmware is avalible. Please upgrade or choose another server.");
                    MessageBox_Device_not_found = pGui.GetLanuageString(pGetIni.GetStrValue(pSecName, "LABEL_DEVICE_NOT_FOUND", "DEVICE_NOT_FOUND"), pSecName, "Device not found");
                }
            }
            catch { }
            // Any exception ends the assignments at that point and is swallowed, so the fields
            // after it stay unset; the ini is still disposed.
            pGetIni.Dispose();
        }

        public void LoadImage()
        {
            // Without Functions.ini the images stay as set in XAML.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile pGetIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Only when CustomizeConnectWindowUI is non-zero do both image buttons get their
            // normal-state images.
            if (Convert.ToBoolean(pGetIni.GetIntValue("Functions", "CustomizeConnectWindowUI", 0)) == true)
            {
                ImageSource image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Exit_Button.png", UriKind.Absolute));
                imClose.Source = image;
                image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Connect.png", UriKind.Absolute));
                imConnect.Source = image;
            }
            pGetIni.Dispose();
        }

        public void ChangeLocation()
        {
            // Without Position.ini the XAML layout remains, and the code-created image buttons
            // stay collapsed and unsized.
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }

            GetIniFile pGetIni = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            // Missing keys give the defaults, here 380 x 190.
            this.Width = pGetIni.GetIntValue("SetupWindow_Discovery", "Width", 380);
            this.Height = pGetIni.GetIntValue("SetupWindow_Discovery", "Height", 190);

            this.cbSelectServer.Width = pGetIni.GetIntValue("SetupWindow_Discovery_SelectServer", "Width", 208);
            this.cbSelectServer.Height = pGetIni.GetIntValue("SetupWindow_Discovery_SelectServer", "Height", 25);
            // A margin of (Left, Top, 0, 0) places the control at that offset from the top-left of
            // the grid.
            this.cbSelectServer.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_SelectServer", "Left", 130), pGetIni.GetIntValue("SetupWindow_Discovery_SelectServer", "Top", 70), 0, 0);
            // BrushConverter turns color names such as "black" or hex strings into brushes.
            BrushConverter bc = new System.Windows.Media.BrushConverter();

            this.lbSelectServer.Width = pGetIni.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Width", 80);
            this.lbSelectServer.Height = pGetIni.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Height", 25);
            this.lbSelectServer.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Left", 35), pGetIni.GetIntValue("SetupWindow_Discovery_lbSelectServer", "Top", 70), 0, 0);
            this.lbSelectServer.Foreground = (Brush)bc.ConvertFrom(pGetIni.GetStrValue("SetupWindow_Discovery_lbSelectServer", "Foreground", "black"));
                       
            this.pbLoginCode.Width = pGetIni.GetIntValue("SetupWindow_Discovery_LoginCode", "Width", 208);
            this.pbLoginCode.Height = pGetIni.GetIntValue("SetupWindow_Discovery_LoginCode", "Height", 25);
            this.pbLoginCode.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_LoginCode", "Left", 130), pGetIni.GetIntValue("SetupWindow_Discovery_LoginCode", "Top", 105), 0, 0);
            // An alignment of 0, 1 or 2 gives Left, Center or Right; any other value keeps the
            // current alignment.
            int align = pGetIni.GetIntValue("SetupWindow_Discovery_LoginCode", "Alignment", 0);
            if (align == 0)
                this.pbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Left;
            else if (align == 1)
                this.pbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Center;
            else if (align == 2)
                this.pbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Right;

            this.lbLoginCode.Width = pGetIni.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Width", 80);
            this.lbLoginCode.Height = pGetIni.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Height", 25);
            this.lbLoginCode.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Left", 35), pGetIni.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Top", 105), 0, 0);
            this.lbLoginCode.Foreground = (Brush)bc.ConvertFrom(pGetIni.GetStrValue("SetupWindow_Discovery_lbLoginCode", "Foreground", "black"));
            align = pGetIni.GetIntValue("SetupWindow_Discovery_lbLoginCode", "Alignment", 0);
            if (align == 0)
                this.lbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Left;
            else if (align == 1)
                this.lbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Center;
            else if (align == 2)
                this.lbLoginCode.HorizontalContentAlignment = HorizontalAlignment.Right;

            this.btnRefresh.Width = pGetIni.GetIntValue("SetupWindow_Discovery_Refresh", "Width", 25);
            this.btnRefresh.Height = pGetIni.GetIntValue("SetupWindow_Discovery_Refresh", "Height", 25);
            this.btnRefresh.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_Refresh", "Left", 348), pGetIni.GetIntValue("SetupWindow_Discovery_Refresh", "Top", 70), 0, 0);

            // Close and connect are visible by default; a Visible value of 0 hides them.
            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_btClose", "Visible", 1)) == false)
            {
                this.btClose.Visibility = Visibility.Collapsed;
            }
            this.btClose.Width = pGetIni.GetIntValue("SetupWindow_Discovery_btClose", "Width", 50);
            this.btClose.Height = pGetIni.GetIntValue("SetupWindow_Discovery_btClose", "Height", 25);
            this.btClose.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_btClose", "Left", 290), pGetIni.GetIntValue("SetupWindow_Discovery_btClose", "Top", 145), 0, 0);
            
            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_btConnect", "Visible", 1)) == false)
            {
                this.btConnect.Visibility = Visibility.Collapsed;
            }
            this.btConnect.Width = pGetIni.GetIntValue("SetupWindow_Discovery_btConnect", "Width", 50);
            this.btConnect.Height = pGetIni.GetIntValue("SetupWindow_Discovery_btConnect", "Height", 25);
            this.btConnect.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_btConnect", "Left", 237), pGetIni.GetIntValue("SetupWindow_Discovery_btConnect", "Top", 145), 0, 0);

            this.lbVersion.Width = pGetIni.GetIntValue("SetupWindow_Discovery_Version", "Width", 45);
            this.lbVersion.Height = pGetIni.GetIntValue("SetupWindow_Discovery_Version", "Height", 24);
            this.lbVersion.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_Version", "Left", 45), pGetIni.GetIntValue("SetupWindow_Discovery_Version", "Top", 145), 0, 0);

            this.lbVersionNumber.Width = pGetIni.GetIntValue("SetupWindow_Discovery_VersionNumber", "Width", 50);
            this.lbVersionNumber.Height = pGetIni.GetIntValue("SetupWindow_Discovery_VersionNumber", "Height", 24);
            this.lbVersionNumber.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_VersionNumber", "Left", 80), pGetIni.GetIntValue("SetupWindow_Discovery_VersionNumber", "Top", 145), 0, 0);

            // These controls stay hidden unless the flag is 1; the flag can show them but never
            // hides them.
            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_imClose", "Visible", 0)) == true)
            {
                this.imClose.Visibility = Visibility.Visible;
            }

            this.imClose.Width = pGetIni.GetIntValue("SetupWindow_Discovery_imClose", "Width", 70);
            this.imClose.Height = pGetIni.GetIntValue("SetupWindow_Discovery_imClose", "Height", 24);
            this.imClose.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_imClose", "Left", 215), pGetIni.GetIntValue("SetupWindow_Discovery_imClose", "Top", 85), 0, 0);

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_imConnect", "Visible", 0)) == true)
            {
                this.imConnect.Visibility = Visibility.Visible;
            }
            this.imConnect.Width = pGetIni.GetIntValue("SetupWindow_Discovery_imConnect", "Width", 70);
            this.imConnect.Height = pGetIni.GetIntValue("SetupWindow_Discovery_imConnect", "Height", 24);
            this.imConnect.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_imConnect", "Left", 215), pGetIni.GetIntValue("SetupWindow_Discovery_imConnect", "Top", 85), 0, 0);

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_imb_close", "Visible", 0)) == true)
            {
                this.imb_close.Visibility = Visibility.Visible;
            }

            imb_close.Width = pGetIni.GetIntValue("SetupWindow_Discovery_imb_close", "Width", 70);
            imb_close.Height = pGetIni.GetIntValue("SetupWindow_Discovery_imb_close", "Height", 24);
            // These buttons are created in code, so alignment must be set to Left/Top for the
            // margin to act as a position.
            imb_close.HorizontalAlignment = HorizontalAlignment.Left;
            imb_close.VerticalAlignment = VerticalAlignment.Top;
            imb_close.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_imb_close", "Left", 215), pGetIni.GetIntValue("SetupWindow_Discovery_imb_close", "Top", 85), 0, 0);
            // ResetLanguage, which runs after this method, overwrites this text.
            imb_close.Text = "Exit";
            imb_close.TextSize = 12;
            imb_close.Group = 1;
            imb_close.Type = 1;
            imb_close.TextFamily = new FontFamily("Microsoft JhengHei");
            imb_close.TextColor = new SolidColorBrush(Colors.White);
            imb_close.TextColorHover = new SolidColorBrush(Colors.White);

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_imb_connect", "Visible", 0)) == true)
            {
               this.imb_connect.Visibility = Visibility.Visible;
            }

            imb_connect.Width = pGetIni.GetIntValue("SetupWindow_Discovery_imb_connect", "Width", 70);
            imb_connect.Height = pGetIni.GetIntValue("SetupWindow_Discovery_imb_connect", "Height", 24);
            imb_connect.HorizontalAlignment = HorizontalAlignment.Left;
            imb_connect.VerticalAlignment = VerticalAlignment.Top;
            imb_connect.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_imb_connect", "Left", 215), pGetIni.GetIntValue("SetupWindow_Discovery_imb_connect", "Top", 85), 0, 0);
            imb_connect.Text = "Connect";
            imb_connect.TextSize = 12;
            imb_connect.Group = 1;
            imb_connect.Type = 1;
            imb_connect.TextFamily = new FontFamily("Microsoft JhengHei");
            imb_connect.TextColor = new SolidColorBrush(Colors.White);
            imb_connect.TextColorHover = new SolidColorBrush(Colors.White);

            TextBox TB;
            // Each box has its own section; for example, i = 2 reads
            // SetupWindow_Discovery_tbIPaddr_2.
            for (int i = 0; i < TbList.Count; i++)
            {
                TB = (TextBox)TbList[i];
                if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Visible", 0)) == true)
                {
                    TB.Visibility = Visibility.Visible;
                }
                TB.Width = pGetIni.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Width", 110);
                TB.Height = pGetIni.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Height", 24);
                TB.HorizontalAlignment = HorizontalAlignment.Left;
                TB.VerticalAlignment = VerticalAlignment.Top;
                TB.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Left", 24), pGetIni.GetIntValue("SetupWindow_Discovery_tbIPaddr_" + i.ToString(), "Top", 94), 0, 0);
                // The boxes start disabled and empty until cbxEnable is checked; MaxLength 3
                // allows at most three digits per octet.
                TB.IsEnabled = false;
                TB.Text = "";
                TB.MaxLength = 3;
                TB.TextAlignment = TextAlignment.Center;
            }

            Label LB;
            // The dot labels use the sections SetupWindow_Discovery_blDot_0 to _2.
            for (int i = 0; i < LBList.Count; i++)
            {
                LB = (Label)LBList[i];
                if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Visible", 0)) == true)
                {
                    LB.Visibility = Visibility.Visible;
                }
                LB.Width = pGetIni.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Width", 24);
                LB.Height = pGetIni.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Height", 24);
                LB.HorizontalAlignment = HorizontalAlignment.Left;
                LB.VerticalContentAlignment = VerticalAlignment.Top;
                LB.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Left", 24), pGetIni.GetIntValue("SetupWindow_Discovery_blDot_" + i.ToString(), "Top", 94), 0, 0);
            }

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Visible", 0)) == true)
           {
               this.lbCntbyIP.Visibility = Visibility.Visible;
           }
            this.lbCntbyIP.Width = pGetIni.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Width", 80);
            this.lbCntbyIP.Height = pGetIni.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Height", 25);
            this.lbCntbyIP.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Left", 35), pGetIni.GetIntValue("SetupWindow_Discovery_lbCntbyIP", "Top", 70), 0, 0);
            this.lbCntbyIP.Foreground = (Brush)bc.ConvertFrom(pGetIni.GetStrValue("SetupWindow_Discovery_lbCntbyIP", "Foreground", "black"));

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_cbxEnable", "Visible", 0)) == true)
            {
                this.cbxEnable.Visibility = Visibility.Visible;
            }
            this.cbxEnable.HorizontalAlignment = HorizontalAlignment.Left;
            this.cbxEnable.VerticalAlignment = VerticalAlignment.Top;
            this.cbxEnable.Width = pGetIni.GetIntValue("SetupWindow_Discovery_cbxEnable", "Width", 20);
            this.cbxEnable.Height = pGetIni.GetIntValue("SetupWindow_Discovery_cbxEnable", "Height", 20);
            this.cbxEnable.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_cbxEnable", "Left", 24), pGetIni.GetIntValue("SetupWindow_Discovery_cbxEnable", "Top", 94), 0, 0);
            // Hovering over the checkbox switches imConnect to its hover image.
            this.cbxEnable.MouseEnter += imConnect_MouseEnter;

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Visible", 0)) == true)
            {
                this.lbcbxEnable.Visibility = Visibility.Visible;
            }
            this.lbcbxEnable.HorizontalAlignment = HorizontalAlignment.Left;
            this.lbcbxEnable.VerticalContentAlignment = VerticalAlignment.Top;
            this.lbcbxEnable.Width = pGetIni.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Width", 200);
            this.lbcbxEnable.Height = pGetIni.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Height", 25);
            this.lbcbxEnable.Margin = new Thickness(pGetIni.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Left", 35), pGetIni.GetIntValue("SetupWindow_Discovery_lbcbxEnable", "Top", 94), 0, 0);

            if (Convert.ToBoolean(pGetIni.GetIntValue("SetupWindow_Discovery_lbMove", "Visible", 0)) == true)
            {
                this.lbMove.Visibility = Visibility.Visible;
            }
            // lbMove is sized to the whole window and placed at the origin.
            this.lbMove.Width = this.Width;
            this.lbMove.Height = this.Height;
            this.lbMove.Margin = new Thickness(0, 0, 0, 0);
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            // Each hover or leave event builds a new bitmap from the file on disk.
            ImageSource image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Exit_Button.png", UriKind.Absolute));
            imClose.Source = image;
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Exit_Button_O.png", UriKind.Absolute));
            imClose.Source = image;
        }

        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Exit_Button_P.png", UriKind.Absolute));
            imClose.Source = image;
            // The pressed image is set, then settings are saved and the process ends at once, so
            // the image may never be drawn.
            AppSetting.SaveSetting(m_Setting);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void imConnect_MouseLeave(object sender, MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Connect.png", UriKind.Absolute));
            imConnect.Source = image;
        }

        private void imConnect_MouseEnter(object sender, MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default" + @"\Connection Window\Buttons\Connect_O.png", UriKind.Absolute));
            imConnect.Source = image;
        }

        private void imConnect_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter starts the same connect action as a click.
            if (e.Key == Key.Enter)
            {
                imConnect_Action();
            }
        }

        private void imConnect_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            imConnect_Action();
        }

        private void imbConnect_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            
            ((ImageButton)sender).TextColor = new SolidColorBrush(Colors.Black);
            ((ImageButton)sender).TextColorHover = new SolidColorBrush(Colors.Black);
            imConnect_Action();
        }

        private void imbConnect_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            
            ((ImageButton)sender).TextColor = new SolidColorBrush(Colors.White);
            ((ImageButton)sender).TextColorHover = new SolidColorBrush(Colors.White);
        }
        
        /// <summary>
        /// Restores white text on leave, so the text does not stay black when the button is
        /// released outside.
        /// </summary>
        private void imb_connect_MouseLeave(object sender, RoutedEventArgs e)
        {
            
            ((ImageButton)sender).TextColor = new SolidColorBrush(Colors.White);
            ((ImageButton)sender).TextColorHover = new SolidColorBrush(Colors.White);
        }

        private void imbClose_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            
            ((ImageButton)sender).TextColor = new SolidColorBrush(Colors.Black);
            ((ImageButton)sender).TextColorHover = new SolidColorBrush(Colors.Black);

            AppSetting.SaveSetting(m_Setting);
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
        
        private void imbClose_MouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            
            ((ImageButton)sender).TextColor = new SolidColorBrush(Colors.White);
            ((ImageButton)sender).TextColorHover = new SolidColorBrush(Colors.White);
        }
        
        private void imb_close_MouseLeave(object sender, RoutedEventArgs e)
        {
            
            ((ImageButton)sender).TextColor = new SolidColorBrush(Colors.White);
            ((ImageButton)sender).TextColorHover = new SolidColorBrush(Colors.White);
        }

        private IxroVo.BelongingsRecordManaged makerecord(string ip)
        {
            string regexstr = @"^(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])\.(\d{1,2}|1\d\d|2[0-4]\d|25[0-5])$";
            bool bCheckIP = false;

            IxroVo.BelongingsRecordManaged validrecord=null;
            if (Regex.IsMatch(ip, regexstr))
            {
                bCheckIP = true;
            }
            else
            {
                bCheckIP = false;
            }
            if (bCheckIP)
            {
                validrecord = new IxroVo.BelongingsRecordManaged();
                validrecord.m_Address = ip; //IP  
                validrecord.m_bValid = true;
                // Manual records get this fixed port and wanted feature, with no password until
                // imConnect_Action sets it.
                validrecord.m_Port = 6618;
                validrecord.m_WantedFeature = 128u;
                validrecord.m_DiscoveringState = (IxroVo.BelongingsState)(IxroVo.BelongsState.BS_ADDED);
                // DC_MANUAL makes addDiscoverBelongingRecord skip its duplicate check and makes
                // delDiscoverBelongingRecord ignore the record.
                validrecord.m_CommWay = (IxroVo.DiscoveryWay)DiscoveryWay.DC_MANUAL;
                validrecord.m_Password ="";
                validrecord.DomainHandle = NSSModel.PMSystem.GetDefaultPMSystem().m_DomainHandle;
                
                // The probe fills in the record; on success its name is checked for the " *"
                // marker.
                if (NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().ProbeBelonging(validrecord))
                {
                    String name = validrecord.m_Name;
                    // True when the name ends with " *": "TV *" has length 4 and " *" at index 2.
                    if (name.Length - 2 == name.IndexOf(" *"))
                    {
                        System.Windows.MessageBox.Show(Messagebox_Check_Devices_version, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Hand);
                        validrecord = null;
                    }
                }
                else
                {
                    System.Windows.MessageBox.Show(MessageBox_Device_not_found, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Hand);
                    validrecord = null;
                }
            }
            else
            {
                System.Windows.MessageBox.Show(Messagebox_IP_IPFormatFail, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            // Null on any failure, after the matching message has been shown, so callers only need
            // to check for null.
            return validrecord;
        }

        IxroVo.BelongingsRecordManaged VerifySelectrecord()
        {
            IxroVo.BelongingsRecordManaged validrecord = null;
            // Returns null unless the combo has items and one of them is selected.
            if (cbSelectServer.Items.Count > 0 && cbSelectServer.SelectedIndex >= 0)
            {
                // The combo items are plain name strings, so the selected value can be cast to
                // string.
                string name = (string)cbSelectServer.SelectedValue;
                if (name.Length - 2 == name.IndexOf(" *"))
                {
                    System.Windows.MessageBox.Show(Messagebox_Check_Devices_version, MessageBox_Warning, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return validrecord;
                }
                // Uses the same index in m_ServerRecord, which relies on the list and the combo
                // staying aligned.
                validrecord = (IxroVo.BelongingsRecordManaged)m_ServerRecord[cbSelectServer.SelectedIndex];
            }
            return validrecord;
        }

        private void imConnect_Action()
        {
            IxroVo.BelongingsRecordManaged validrecord = null;

            // The typed IP is used only when the feature is enabled and the checkbox is checked;
            // otherwise the selected entry is used.
            if (findIPenable)
            {
                if (cbxEnable.IsChecked.Value)
                {
                    string ip = ((TextBox)TbList[0]).Text.ToString();
                    for (int i = 1; i < TbList.Count; i++)
                    {
                        ip = ip + "." + ((TextBox)TbList[i]).Text.ToString();
                    }

                    validrecord = makerecord(ip);
                }
                else
                {
                    validrecord = VerifySelectrecord();
                }
            }
            else
            {
                validrecord = VerifySelectrecord();
            }

            if (validrecord != null)
            {
                // The login code and owner id are copied into the record just before login.
                validrecord.m_Password = pbLoginCode.Password;
                validrecord.m_OwnerID = m_Setting.JoinerID;
                IxroVo.PMPlayerError result = NSSModel.NSSServer.GetDefaultNSSServer().Login(validrecord);
                // Any result other than NoError becomes a message box, and discovery keeps
                // running.
                if (result != IxroVo.PMPlayerError.kPMSError_NoError)
                {
                    String ErrorMsg = "LoginError";

                    ShowPMSErrorMessage(ErrorMsg, result);
                }
                else
                {
                    // After a successful login, scanning stops; a running probe is stopped too,
                    // and the flag is cleared here without waiting for the stopped event.
                    NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();

                    if (m_bDomainProbing == true)
                    {
                        NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
                        m_bDomainProbing = false;
                    }
                }
            }
        }
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            // Reuses the close image handler, which ignores its arguments, so Alt+F4 also saves
            // settings and ends the process.
            imClose_MouseLeftButtonDown(this, null);
        }

        /// <summary>
        /// These values are cast to IxroVo.DiscoveryWay throughout, so each number here must
        /// equal the matching value of that enum.
        /// </summary>
        private enum DiscoveryWay : int
        {
            DC_MANUAL = 0,
            DC_Lan = 1,
            DC_Jingle = 2,
        }
    }
}
