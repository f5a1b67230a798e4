/*
 * Shows the startup splash window: the constructor styles it, applies Position.ini layout and
 * images and Functions.ini text, then binds Alt+F4 to the cancel path. Once loaded, it reads the
 * app settings, binds Ctrl+Alt+D to toggle debug mode and hooks the window's message loop. The
 * hook watches device removal and, with reconnection handling on, kills the process if there is no
 * main panel or if the removed volume is the dongle drive in a share mode. Cancel and Alt+F4 also
 * end the process with Process.Kill.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// Startup.xaml 的互動邏輯
    /// </summary>
    public partial class Startup : System.Windows.Window
    {
        /// <summary>
        /// Filled in Window_Loaded, not the constructor, so WndProc and the debug toggle depend on
        /// the window having loaded.
        /// </summary>
        private AppSetting m_Setting;

        //20120813 Add startup page close 
        public static RoutedCommand scClosedCommand = new RoutedCommand();

        public Startup()
        {
            this.InitializeComponent();

            // Set Widow's font style.
            object objCurrentFont = FindResource("GlobalFontStyle");
            if (objCurrentFont != null)
                Style = (Style)objCurrentFont;

            ChangeLocation();
            // Runs after ChangeLocation so that, with the Background flag set, its transparent
            // brushes replace the Company color just applied.
            LoadImage();
            ResetLanguage();

            //20120813 Add startup page close 
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            // Alt+F4 runs closeWindows, which kills the process rather than only closing this
            // window.
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));
        }

        // For Debug key press
        public static System.Windows.Input.RoutedCommand scDebugModeCommand = new RoutedCommand();

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            m_Setting = AppSetting.GetDefaultSetting();

            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            //Hook Window message
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

            // The window has a handle by the Loaded event; if no HwndSource is found the hook is
            // skipped and device removal goes unwatched.
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        //Window message
        private HwndSource hwndSource;

        private HwndSourceHook hshHwndSourceHook;

        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Only device-change messages whose wParam is removal-complete are acted on; zero is
            // returned and handled stays false, so WPF still processes every message.
            switch (msg)
            {
                case Utility.WM_DEVICECHANGE://https://msdn.microsoft.com/en-us/library/windows/desktop/aa363205(v=vs.85).aspx

                    switch (wParam.ToInt32())
                    {
                        case Utility.DBT_DEVICEREMOVECOMPLETE:

                            // The do/while(false) block lets break leave the checks early.
                            do
                            {
                                // With reconnection handling off, removals are ignored.
                                if (!InitWindow.ReConnectionType)
                                    break;

                                if (InitWindow.MainPanel == null)
                                {
                                    // With no main panel yet, any removal-complete message ends
                                    // the process.
                                    Process.GetCurrentProcess().Kill();
                                }
                                else if (!InitWindow.MainPanel.loadedWindows && !InitWindow.MainPanel.loadedWindows && Marshal.ReadInt32(lParam, 4) == Utility.DBT_DEVTYP_VOLUME)
                                {
                                    // Reached only after the 32-bit field at byte offset 4 matched
                                    // a volume type, so lParam can be read as a volume broadcast
                                    // carrying a unit mask.
                                    Utility.DEV_BROADCAST_VOLUME data1 = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                                    string driveLetter = string.Empty;
                                    // The letter from DriveMaskToLetter plus a colon, e.g. "E:",
                                    // is searched for as a substring of the dongle drive string,
                                    // ignoring case.
                                    driveLetter = $"{Utility.DriveMaskToLetter(data1.dbcv_unitmask)}:";

                                    if (DongleControl.m_strDongleDrive.IndexOf(driveLetter, StringComparison.OrdinalIgnoreCase) >= 0)
                                    {
                                        // Only in GoShare, GoShare_MultiSaved and ViewShare does
                                        // losing the dongle drive end the process; other modes
                                        // ignore it.
                                        if (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare ||
                                            m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved ||
                                            m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                                        {
                                            PMSystem.OutputDebugMessage_F("SetupWindow - DBT_DEVICEREMOVECOMPLETE, {0}", DongleControl.m_strDongleDrive);
                                            Process.GetCurrentProcess().Kill();
                                            break;
                                        }
                                    }
                                }
                            } while (false);
                            break;
                    }
                    break;
            }

            return IntPtr.Zero;
        }

        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            // Both lines print the same pair: with m_bDebug false, the first logs False -> True
            // before the flip, and the second, negating the new value, logs False -> True again.
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);

            m_Setting.m_bDebug = !m_Setting.m_bDebug;

            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        public void LoadImage()
        {
            // Without Position.ini the XAML defaults stay.
            if (!File.Exists($@"{InitWindow.UiFolder}\Position.ini"))
            {
                return;
            }
            GetIniFile objIniFile = new GetIniFile($@"{InitWindow.UiFolder}\Position.ini");
            // Flags are stored as integers and Convert.ToBoolean treats any nonzero as true;
            // missing keys fall back to their defaults, so only Title is on by default.
            if (Convert.ToBoolean(objIniFile.GetIntValue("Startup", "Logo", 0)))
            {
                // Images load from UI\Default under the application base directory, not from
                // UiFolder.
                ImageSource imageSource =
                    new BitmapImage(new Uri(
                        $@"{AppDomain.CurrentDomain.BaseDirectory}\UI\Default\Company_logo_name.png", UriKind.Absolute));
                imCompanyLogo.Source = imageSource;
            }

            if (Convert.ToBoolean(objIniFile.GetIntValue("Startup", "Background", 0)))
            {
                ImageSource imageSource =
                    new BitmapImage(new Uri($@"{AppDomain.CurrentDomain.BaseDirectory}\UI\Default\Startup_bg.png",
                        UriKind.Absolute));
                imBackground.Source = imageSource;
                // Window size from the ini, default 360 x 180.
                Width = objIniFile.GetIntValue("Startup", "Width", 360);
                Height = objIniFile.GetIntValue("Startup", "Height", 180);
                BrushConverter bc = new BrushConverter();
                // Alpha 00 makes these brushes fully transparent, so the background image shows
                // through border and grid.
                brBase.BorderBrush = (SolidColorBrush)bc.ConvertFrom("#00FFFFFF");
                brBase.Background = (SolidColorBrush)bc.ConvertFrom("#00FFFFFF");
                grBase.Background = (SolidColorBrush)bc.ConvertFrom("#00FFFFFF");
                // Replaced later if BtnCancel is also on, since that block sets its own margin.
                btnCancel.Margin = new Thickness(250, 130, 0, 0);
            }

            if (!Convert.ToBoolean(objIniFile.GetIntValue("Startup", "Title", 1)))
            {
                lbProductName.Visibility = Visibility.Hidden;
            }

            if (Convert.ToBoolean(objIniFile.GetIntValue("Startup", "Message", 0)))
            {
                BrushConverter bc = new BrushConverter();
                // A color string BrushConverter cannot parse throws here, and with no try block in
                // LoadImage the exception leaves the constructor.
                tbkMsg.Foreground = (SolidColorBrush)bc.ConvertFrom(objIniFile.GetStrValue("Startup", "MsgFontColor",
                    "#FFFFFFFF"));
                tbkMsg.FontSize = objIniFile.GetIntValue("Startup", "MsgFontSize", 12);
                tbkMsg.Margin = Utility.String2Thickness(objIniFile.GetStrValue("Startup", "MsgMargin", "0,60,0,0"));
            }

            if (Convert.ToBoolean(objIniFile.GetIntValue("Startup", "BtnCancel", 0)))
            {
                // The cancel button appears only when BtnCancel is nonzero.
                btnCancel.Visibility = Visibility.Visible;
                BrushConverter bc = new BrushConverter();
                btnCancel.Foreground = (SolidColorBrush)bc.ConvertFrom(objIniFile.GetStrValue("Startup",
                    "BtnCancelFontColor", "#FFFFFFFF"));
                btnCancel.FontSize = objIniFile.GetIntValue("Startup", "BtnCancelFontSize", 12);
                btnCancel.Margin = Utility.String2Thickness(objIniFile.GetStrValue("Startup", "BtnCancelMargin",
                    "270,85,0,0"));
            }
        }

        public void ResetLanguage()
        {
            string strGroup = "Startup";

            // Without Functions.ini the XAML text stays.
            if (!File.Exists($@"{InitWindow.UiFolder}\Functions.ini"))
            {
                return;
            }
            GetIniFile objIniFile = new GetIniFile($@"{InitWindow.UiFolder}\Functions.ini");

            try
            {
                // Functions.ini maps each control key to a language-string ID, e.g. WINDOW_TITLE
                // defaults to TITLE, which GetLanuageString looks up in the Startup group along
                // with a literal text for that control.
                Title = GuiService.GetDefaultGuiService().GetLanuageString(
                    objIniFile.GetStrValue(strGroup, "WINDOW_TITLE", "TITLE"), strGroup, CustomerInfo.m_NssProductionName);

                lbProductName.Content = GuiService.GetDefaultGuiService().GetLanuageString(
                    objIniFile.GetStrValue(strGroup, "LABEL_PRODUCT_NAME", "PRODUCT_NAME"), strGroup, "ScreenShare");

                tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString(
                    objIniFile.GetStrValue(strGroup, "LABEL_START_MESSAGE", "START_MESSAGE"), strGroup, "Please wait...");

                btnCancel.Content = GuiService.GetDefaultGuiService().GetLanuageString(
                    objIniFile.GetStrValue(strGroup, "BUTTON_CANCEL", "CANCEL"), strGroup, "Cancel");
            }
            catch
            {
            }

            // Dispose sits after the try, so it runs either way; a failed lookup skips only the
            // assignments after it.
            objIniFile.Dispose();
        }

        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }
            GetIniFile objIniFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            try
            {
                var bc = new BrushConverter();
                var m_Color = objIniFile.GetStrValue("Company", "Color", "#FFF0F0F0");
                // Border and grid share the Company color, default #FFF0F0F0.
                brBase.Background = (SolidColorBrush)bc.ConvertFrom(m_Color);
                grBase.Background = (SolidColorBrush)bc.ConvertFrom(m_Color);

                if (Convert.ToBoolean(objIniFile.GetIntValue("Company", "Visible", 0)))
                {
                    imCompanyLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    // Collapsed, unlike Hidden, also frees the logo's layout space.
                    imCompanyLogo.Visibility = Visibility.Collapsed;
                }
                imCompanyLogo.Height = (double)objIniFile.GetIntValue("Company", "Height", 30);
                imCompanyLogo.Width = objIniFile.GetIntValue("Company", "Width", 113);
                // Left and Top, default 10 and 4, become the logo's margin.
                imCompanyLogo.Margin = new Thickness(objIniFile.GetIntValue("Company", "Left", 10), objIniFile.GetIntValue("Company", "Top", 4), 0, 0);
            }
            catch
            {
            }

            objIniFile.Dispose();
        }

        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Kill ends the process at once, with no window Closing events or application
            // shutdown.
            Process.GetCurrentProcess().Kill();
        }

        #region --- Window Management ---
        private void brBase_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            // Dragging happens only while the left button is held.
            if (e.LeftButton == MouseButtonState.Pressed)
                this.DragMove();
        }
        private void brBase_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                // The first left press switches to NoResize and forces a layout pass; later
                // presses find it already NoResize and do nothing.
                if (this.ResizeMode != ResizeMode.NoResize)
                {
                    this.ResizeMode = System.Windows.ResizeMode.NoResize;
                    this.UpdateLayout();
                }
            }
        }
        private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Activating on becoming visible brings the splash to the foreground.
            if ((this.Visibility == Visibility.Visible))
                this.Activate();
        }
        //ex key
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            // Passing null is fine because btnCancel_Click ignores its arguments.
            btnCancel_Click(this, null);
        }

        #endregion
    }
}
