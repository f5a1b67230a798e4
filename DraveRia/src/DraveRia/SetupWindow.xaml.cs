/*
 * Runs the connection setup window. It sizes, colors and labels itself from Position.ini and
 * Functions.ini, and hosts the discovery form's grid. It switches between itself and the main
 * panel as the shared NSSServer's connection status changes. Showing the window resets the
 * discovery controls and starts a belongings scan, and hiding it stops the scan. When the
 * connection falls to waiting, the main and admin panels are hidden and this window is centered
 * and shown again. A window-message hook ends the process on WM_CLOSE, and in the GoShare modes it
 * also ends the process when the dongle's volume is removed.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Media.Imaging;
using IxroVo;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Interop;
using System.Windows.Threading;
using NSSModel;
using System.Collections;
using System.Diagnostics.Eventing;
using System.Windows.Forms.VisualStyles;
using System.Net.Sockets;


namespace DraveRia
{
    public partial class SetupWindow : Window
    {
        /// <summary>
        /// Loaded once in the constructor. Its mode is checked here and in WndProc, and it is saved
        /// just before the exit button kills the process.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// Created with the window. Its grid is moved into svDiscoveryServer, and the radio-button
        /// and visibility handlers below change its controls and timer.
        /// </summary>
        public DiscoveryForm DiscoverySF = new DiscoveryForm();
        /// <summary>
        /// Counts consecutive failed relogin attempts in RetryLoginAction and goes back to 0 after
        /// a successful one.
        /// </summary>
        private int RetryTimes;
        /// <summary>
        /// Both hook fields are set in Window_Loaded and keep the WndProc hook attached to this
        /// window's handle.
        /// </summary>
        private HwndSource hwndSource = null;
        private HwndSourceHook hshHwndSourceHook = null;
        /// <summary>
        /// Holds the About window that was opened last, so a second click can close it before
        /// opening a new one.
        /// </summary>
        private AboutForm af;
        public SetupWindow()
        {

            InitializeComponent();
            // Applies the application-wide font style resource to this window.
            object v = FindResource("GlobalFontStyle");
            if (v != null)
            {
                (this).Style = (Style)v;
            }
           (brBase).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            (this).Closed += new EventHandler(SetupWindow_Closed);
            (imAbout).MouseEnter += new System.Windows.Input.MouseEventHandler(imAbout_MouseEnter);
            (imAbout).MouseLeave += new System.Windows.Input.MouseEventHandler(imAbout_MouseLeave);
            (imAbout).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imAbout_MouseLeftButtonDown);
            (imMin).MouseEnter += new System.Windows.Input.MouseEventHandler(imMin_MouseEnter);
            (imMin).MouseLeave += new System.Windows.Input.MouseEventHandler(imMin_MouseLeave);
            (imMin).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imMin_MouseLeftButtonDown);
            (imExit).MouseLeftButtonDown += new System.Windows.Input.MouseButtonEventHandler(imExit_MouseLeftButtonDown);
            (imExit).MouseEnter += new System.Windows.Input.MouseEventHandler(imExit_MouseEnter);
            (imExit).MouseLeave += new System.Windows.Input.MouseEventHandler(imExit_MouseLeave);

            // Layout comes first, then the localized text, then the images. Each step reads its
            // own ini file and returns early if that file is missing.
            ChangeLocation();
            ResetLanguage();
            ChangeFontSize();
            LoadImage();
            (this).IsVisibleChanged += new System.Windows.DependencyPropertyChangedEventHandler(WindowVisibleChanged);
            // Subscribes to the process-wide server object, so every status change reaches
            // ConnectionStatusChanged for as long as this window lives.
            NSSServer.GetDefaultNSSServer().ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Setting = AppSetting.GetDefaultSetting();
 
            // In the GoShare and ViewShare modes the startup window is hidden as soon as the setup
            // window is built.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            }
            // A WPF element can have only one logical parent, so the grid is detached from the
            // discovery window's Content before it is placed in the scroll viewer.
            DiscoverySF.Content = null;
            svDiscoveryServer.Content = DiscoverySF.grBase;
        }

        void SetupWindow_Closed(object sender, EventArgs e)
        {
            // Closing the window ends the whole process at once, so nothing after this point in
            // normal shutdown runs.
            Process.GetCurrentProcess().Kill();
        }


        //Drag window
        void brBase_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Called only while the left button is held, because DragMove requires the button to
            // be pressed.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
            {
                this.DragMove();
            }
        }

        public void ChangeFontSize()
        {

        }

        public void LoadImage()
        {
            // If Functions.ini is absent, nothing is loaded, including the company logo, even
            // though the logo path does not depend on the ini.
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                return;
            
            GetIniFile m_IniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
             ImageSource image;
         
            // The logo has its own try block, so a missing or broken logo file does not stop the
            // button images from loading.
            try
            {
                image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Company_logo_name.png", UriKind.Absolute));
                imCompanyLogo.Source = image;
               

            }
            catch { }

            try
            {
                //******** Connect Window ********
                if (Convert.ToBoolean(m_IniFile.GetIntValue("Functions", "CustomizeConnectWindowUI", 0)))
                {
                    // These images always come from UI\Default under the application folder. The
                    // hover and press handlers below read from the same folder whether or not this
                    // flag is set.
                    image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Connect-Window.png", UriKind.Absolute));
                    imBackground.Source = image;
                 
                    image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About.png", UriKind.Absolute));
                    imAbout.Source = image;
                    image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit.png", UriKind.Absolute));
                    imExit.Source = image;
                    image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min.png", UriKind.Absolute));
                    imMin.Source = image;
                      
                }
            }
            catch { }
            
            // Dispose sits outside the try blocks, so it still runs after an image fails to load.
            m_IniFile.Dispose();
        }

        public void ResetLanguage()
        {
            string strFormName = "SetupWindow";
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == false)
                return;

            GetIniFile m_IniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            try
            {
                (this).Title = GuiService.GetDefaultGuiService().GetLanuageString(m_IniFile.GetStrValue(strFormName, "WINDOW_TITLE", "TITLE"), strFormName, CustomerInfo.m_NssProductionName);
                (lbProductName).Content = GuiService.GetDefaultGuiService().GetLanuageString(m_IniFile.GetStrValue(strFormName, "LABEL_PRODUCT_NAME", "PRODUCT_NAME"), strFormName, "nScreenShare");

                (imMin).ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_IniFile.GetStrValue(strFormName, "IMAGE_MIN", "MINIMIZE"), strFormName, "minimize");
                (imAbout).ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_IniFile.GetStrValue(strFormName, "IMAGE_ABOUT", "ABOUT"), strFormName, "About");
                (imExit).ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(m_IniFile.GetStrValue(strFormName, "IMAGE_EXIT", "CLOSE"), strFormName, "Close");
            }
            catch { }

            m_IniFile.Dispose();
        }

        public void ChangeLocation()
        {
            // Every layout value below comes from Position.ini. When the file is missing, the XAML
            // layout stays as it is.
            if (File.Exists(InitWindow.UiFolder + "\\Position.ini") == false)
                return;

            string strFormName;
            GetIniFile m_IniFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
           
			// The whole layout is read in one try block, so the first failure stops all later
			// settings. For example, a color string that BrushConverter cannot parse leaves the
			// logo, window size and buttons at their XAML values.
			try
			{
				BrushConverter converter = new BrushConverter();
                // The default is an ARGB hex string: fully opaque FF followed by a light gray
                // F0F0F0. The same brush text is applied to both the border and the grid.
                string color = m_IniFile.GetStrValue("Company", "Color", "#FFF0F0F0");
                (this.brBase).Background = (System.Windows.Media.Brush)converter.ConvertFrom(color);
                (this.grBase).Background = (System.Windows.Media.Brush)converter.ConvertFrom(color);
                //******** Company Logo ********
                if (Convert.ToBoolean(m_IniFile.GetIntValue("Company", "Visible", 0)))
				{
					(this.imCompanyLogo).Visibility = Visibility.Visible;
				}
				else
				{
					(this.imCompanyLogo).Visibility = Visibility.Collapsed;
				}
				(this.imCompanyLogo).Height = (double)m_IniFile.GetIntValue("Company", "Height", 30);
				(this.imCompanyLogo).Width = (double)m_IniFile.GetIntValue("Company", "Width", 113);
				(this.imCompanyLogo).Margin = new Thickness((double)m_IniFile.GetIntValue("Company", "Left", 10), (double)m_IniFile.GetIntValue("Company", "Top", 4), 0, 0);

                // MulticastOpt 
                if (Convert.ToBoolean(m_IniFile.GetIntValue("MulticastOpt", "Visible", 0)))
                {
                    (this.rbBCServer).Visibility = Visibility.Visible;
                }
                else
                {
                    (this.rbBCServer).Visibility = Visibility.Collapsed;
                }


                (this).Width = (double)m_IniFile.GetIntValue("SetupWindow", "Width", 386);
				(this).Height = (double)m_IniFile.GetIntValue("SetupWindow", "Height", 196);
				// Product Name
				if (Convert.ToBoolean(m_IniFile.GetIntValue("SetupWindow_ProductName", "Visible", 1)) == false)
				{
					(this.lbProductName).Visibility = Visibility.Collapsed;
				}
				
				//******** Connect Widnow Buttons ********
				strFormName = "SetupWindow_About";
				// A button is only made visible here. When Visible is 0, its XAML visibility is
				// left alone rather than collapsed.
				if (Convert.ToBoolean(m_IniFile.GetIntValue(strFormName, "Visible", 0)))
				{
					(this.imAbout).Visibility = Visibility.Visible;
					(this.imAbout).Width = (double)m_IniFile.GetIntValue(strFormName, "Width", 24);
					(this.imAbout).Height = (double)m_IniFile.GetIntValue(strFormName, "Height", 20);
					(this.imAbout).Margin = new Thickness(0, 0, (double)m_IniFile.GetIntValue(strFormName, "Right", 51), 0);
				}
	
				strFormName = "SetupWindow_Exit";
				if (Convert.ToBoolean(m_IniFile.GetIntValue(strFormName, "Visible", 0)))
				{
					(this.imExit).Visibility = Visibility.Visible;
					(this.imExit).Width = (double)m_IniFile.GetIntValue(strFormName, "Width", 24);
					(this.imExit).Height = (double)m_IniFile.GetIntValue(strFormName, "Height", 20);
					(this.imExit).Margin = new Thickness(0, 0, (double)m_IniFile.GetIntValue(strFormName, "Right", 27), 0);
				}
				
				strFormName = "SetupWindow_Min";
				if (Convert.ToBoolean(m_IniFile.GetIntValue(strFormName, "Visible", 0)))
				{
					(this.imMin).Visibility = Visibility.Visible;
					(this.imMin).Width = (double)m_IniFile.GetIntValue(strFormName, "Width", 24);
					(this.imMin).Height = (double)m_IniFile.GetIntValue(strFormName, "Height", 20);
					(this.imMin).Margin = new Thickness(0, 0, (double)m_IniFile.GetIntValue(strFormName, "Right", 3), 0);
				}

                 // The defaults of 380x190 are 6 pixels smaller in each direction than the default
                 // window size of 386x196.
                 strFormName = "SetupWindow_svDiscoveryServer";
                (this.svDiscoveryServer).Width = (double)m_IniFile.GetIntValue(strFormName, "Width", 380);
                (this.svDiscoveryServer).Height = (double)m_IniFile.GetIntValue(strFormName, "Height", 190);
 			}
			catch{}
            m_IniFile.Dispose();
        }

        /// <summary>
        /// The broadcast option turns off login-code entry and server selection and stops the
        /// discovery timer. The two handlers below undo all three.
        /// </summary>
        private void rbBCServer_Checked(object sender, RoutedEventArgs e)
        {
            DiscoverySF.pbLoginCode.IsEnabled = false;
            DiscoverySF.cbSelectServer.IsEnabled = false;
            DiscoverySF.tmDiscoveryTimer.Stop();
        }

        private void rbBasic_Checked(object sender, RoutedEventArgs e)
        {
            DiscoverySF.pbLoginCode.IsEnabled = true;
            DiscoverySF.cbSelectServer.IsEnabled = true;
            DiscoverySF.tmDiscoveryTimer.Start();
        }

        private void rbAdmin_Checked(object sender, RoutedEventArgs e)
        {
            DiscoverySF.pbLoginCode.IsEnabled = true;
            DiscoverySF.cbSelectServer.IsEnabled = true;
            DiscoverySF.tmDiscoveryTimer.Start();
        }

        void WindowVisibleChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // On show, the discovery form is reset: the password and server list are cleared, a
            // new record list replaces the old one so servers found earlier are dropped, and a
            // scan starts.
            if ((bool)e.NewValue == true)
            {
                DiscoverySF.pbLoginCode.IsEnabled = true;
                DiscoverySF.pbLoginCode.Password = "";
                DiscoverySF.cbSelectServer.IsEnabled = true;
                DiscoverySF.cbSelectServer.Items.Clear();

                DiscoverySF.m_ServerRecord = null;
                DiscoverySF.m_ServerRecord = new ArrayList();
                NSSServer theNssServer = NSSServer.GetDefaultNSSServer();
                theNssServer.GetPMSystem().StartScanBelongings();
            }
            else
            {
                // On hide, the scan started when the window was shown is stopped.
                NSSServer theNssServer = NSSServer.GetDefaultNSSServer();
                theNssServer.GetPMSystem().StopScanBelongings();
            }
        }


        private delegate void RetryLogin();

        private void RetryLoginAction()
        {
            DispatcherTimer retryTimer;

            NSSModel.NSSServer theNssServer = NSSModel.NSSServer.GetDefaultNSSServer();
            // Incremented before the attempt, so a value of n means this is the nth attempt in a
            // row.
            RetryTimes++;

            // A nonzero Relogin result counts as failure. Failures 1 to 5 schedule another try,
            // and the 6th failure gives up, so there are up to six attempts about two seconds
            // apart.
            if (theNssServer.Relogin() != (PMPlayerError)0)
            {
                if (RetryTimes <= 5)
                {
                    // Each retry gets a new one-shot timer. Attaching Tick after Start still
                    // works, because the first tick cannot fire on this dispatcher thread until
                    // this method returns.
                    retryTimer = new DispatcherTimer();
                    retryTimer.Interval = TimeSpan.FromSeconds(2);
                    retryTimer.Start();
                    retryTimer.Tick += delegate(object sender, EventArgs args)
                    {
                        retryTimer.Stop();
                        System.Console.WriteLine("Retry to login. retry times:{0}", RetryTimes);
                        // The next attempt is queued at idle priority instead of being called
                        // directly, so it runs after this tick handler has finished.
                        this.Dispatcher.BeginInvoke(new RetryLogin(RetryLoginAction), DispatcherPriority.ApplicationIdle, null);
                    };
                }
                else
                {
                    // After the last failure, the lost-connection message is shown only if
                    // Functions.ini exists. The panels are swapped back to this window either way.
                    if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == true)
                    {
                        GetIniFile m_inifile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                        string strTitle = GuiService.GetDefaultGuiService().GetLanuageString(m_inifile.GetStrValue("SetupWindow", "MESSAGEBOX_LOST_CONNECT_WARNING", "LOST_CONNECT"), "SetupWindow", "Lost Connect");
                        string strText = GuiService.GetDefaultGuiService().GetLanuageString(m_inifile.GetStrValue("SetupWindow", "CONNECT_ERROR", "CONNECT_ERROR"), "SetupWindow", "Connect Error");
                        MessageBox.Show(strTitle, strText, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                        m_inifile.Dispose();
                    }
                    InitWindow.MainPanel.Hide();
                    if (InitWindow.AdminPanel != null)
                    {
                        if (InitWindow.AdminPanel.IsVisible == true)
                        {
                            InitWindow.AdminPanel.Hide();
                        }
                    }

                    ShowUp();
                }
            }
            else
                RetryTimes = 0;
        }

        void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            // The message appears only when the status goes from connected to waiting. The modal
            // box blocks until it is closed, so the panel swap below happens after that.
            if (oldValue == (int)STATUS.STATUS_CONNECTED && newValue == (int)STATUS.STATUS_WAITING)
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini") == true)
                {
                    GetIniFile m_inifile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    string strTitle = GuiService.GetDefaultGuiService().GetLanuageString(m_inifile.GetStrValue("SetupWindow", "MESSAGEBOX_LOST_CONNECT_WARNING", "LOST_CONNECT"), "SetupWindow", "Lost Connect");
                    string strText = GuiService.GetDefaultGuiService().GetLanuageString(m_inifile.GetStrValue("SetupWindow", "CONNECT_ERROR", "CONNECT_ERROR"), "SetupWindow", "Connect Error");
                    MessageBox.Show(strTitle, strText, MessageBoxButton.OK, MessageBoxImage.Information, MessageBoxResult.OK);
                    m_inifile.Dispose();
                }
            }
           

            // Connected hides this window and shows the main panel. Waiting does the reverse,
            // including the admin panel if one exists and is visible.
            if (newValue == (int)STATUS.STATUS_CONNECTED)
            {
                NSSServer theNssServer = NSSServer.GetDefaultNSSServer();
                this.Hide();
                InitWindow.MainPanel.Show();

                Window deskMainPanelWindow = Window.GetWindow(grBase);
            }
            else if (newValue == (int)STATUS.STATUS_WAITING)
            {
                InitWindow.MainPanel.Hide();
                if (InitWindow.AdminPanel != null)
                {
                    if (InitWindow.AdminPanel.IsVisible == true)
                    {
                        InitWindow.AdminPanel.Hide();
                    }
                }
                ShowUp();
            }
        }

        // Move windows to center and restore the state.
        private void ShowUp()
        {
            // Nothing is shown while the application is closing.
            if (InitWindow.m_bClosing == true)
            {
                return;
            }

            if (InitWindow.StartupWindow != null)
                InitWindow.StartupWindow.Visibility = Visibility.Hidden;
            ShowInTaskbar = true;

            // The window is shown and restored before centering, so a minimized window comes back
            // at normal size. For example, with a work area whose Right is 1920 and a window 386
            // wide, Left = 960 - 193 = 767.
            Show();
            WindowState = WindowState.Normal;
            Rect workArea = System.Windows.SystemParameters.WorkArea;
            Left = ((workArea.Right) / 2) - (ActualWidth) / 2;
            Top = (workArea.Bottom / 2) - (ActualHeight) / 2;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           
            // The hook is installed at Loaded because the window's native handle exists by then.
            // It is not yet available in the constructor.
            hwndSource = HwndSource.FromHwnd((new System.Windows.Interop.WindowInteropHelper(this)).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Returns zero and never sets handled, so every message still goes on to WPF's own
        /// processing unless the process has been killed.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch (msg)
            {

                case Utility.WM_CLOSE:
                    Process.GetCurrentProcess().Kill();
                    break;
                case Utility.WM_DEVICECHANGE:
                    switch (wParam.ToInt32())
                    {
                        case Utility.DBT_CONFIGCHANGED:
                            break;
                        case Utility.DBT_CONFIGCHANGECANCELED:
                            break;
                        case Utility.DBT_DEVICEARRIVAL:
                            break;
                        case Utility.DBT_DEVICEQUERYREMOVE:
                            break;
                        case Utility.DBT_DEVICEQUERYREMOVEFAILED:
                            break;
                        case Utility.DBT_DEVICEREMOVECOMPLETE:

                            // Reads dbch_devicetype at byte offset 4 of the DEV_BROADCAST_HDR that
                            // lParam points to. Only volume notifications are then read as the
                            // larger volume structure.
                            int devType = Marshal.ReadInt32(lParam, 4);
                            if (devType == Utility.DBT_DEVTYP_VOLUME)
                            {
                                Utility.DEV_BROADCAST_VOLUME vol;
                                vol = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                                // The drive is written as a letter followed by a colon, the same
                                // form DongleControl.m_strDongleDrive is compared in.
                                string strDriveUnit = Utility.DriveMaskToLetter(vol.dbcv_unitmask) + ":";

                                if (strDriveUnit == DongleControl.m_strDongleDrive)
                                {
                                    // Removing the dongle drive ends the process only in GoShare
                                    // and GoShare_MultiSaved modes. In other modes the removal is
                                    // ignored.
                                    if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare || m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved)
                                    {
                                        NSSModel.PMSystem.OutputDebugMessage_F("SetupWindow - DBT_DEVICEREMOVECOMPLETE, {0}", new object[] { DongleControl.m_strDongleDrive });
                                        Process.GetCurrentProcess().Kill();
                                    }
                                }
                            }

                            break;
                        default:
                            break;
                    }
                    break;
                default:
                    break;
            }
            return IntPtr.Zero;
        }

        private void imAbout_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Each button has three images. The plain file is for rest, the _O file is for hover,
            // and the _P file (or _D for Exit) is for pressed.
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About.png", UriKind.Absolute));
            imAbout.Source = image;
        }

        private void imAbout_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About_O.png", UriKind.Absolute));
            imAbout.Source = image;
        }

        private void imAbout_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\About_P.png", UriKind.Absolute));
            imAbout.Source = image;
                     
            // Any About window that is already open is closed and replaced, so no more than one
            // instance opened here stays open.
            if (af == null)
                af = new AboutForm();
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterScreen;
            af.Show();
        }

        private void imMin_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min.png", UriKind.Absolute));
            imMin.Source = image;
        }

        private void imMin_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min_O.png", UriKind.Absolute));
            imMin.Source = image;
        }

        private void imMin_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Min_P.png", UriKind.Absolute));
            imMin.Source = image;
            this.WindowState = WindowState.Minimized;
        }

        private void imExit_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit.png", UriKind.Absolute));
            imExit.Source = image;
        }

        private void imExit_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_O.png", UriKind.Absolute));
            imExit.Source = image;
        }

        private void imExit_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ImageSource image = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connection Window\\Buttons\\Exit_D.png", UriKind.Absolute));
            imExit.Source = image;
            // Settings are saved first, because Kill ends the process without any further shutdown
            // code running.
            AppSetting.SaveSetting(m_Setting);
            Process.GetCurrentProcess().Kill();
        }
    }
}
