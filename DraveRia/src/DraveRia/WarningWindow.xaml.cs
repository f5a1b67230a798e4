/*
 * Shows a borderless warning window whose look comes from Position.ini and whose texts come from
 * Functions.ini, both under InitWindow.UiFolder; when a file is missing, its step is skipped and
 * the XAML defaults remain. The constructor applies the GlobalFontStyle resource, then the layout
 * settings, the images and the texts, and binds Alt+F4 to the same path as Cancel. Cancel ends the
 * process at once. Try posts a message to another window found by its title and then ends the
 * process. Help opens TroubleShooting.pdf from the startup folder when that file exists.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Diagnostics;

using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Timers;
using NSSModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Windows.Markup;

namespace DraveRia
{
    /// <summary>
    /// WarningWindow.xaml 的互動邏輯
    /// </summary>
    public partial class WarningWindow : Window
    {
        /// <summary>
        /// Static, so it is shared by all WarningWindow instances; each constructor call adds one
        /// more Alt+F4 gesture to it.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();

        #region windows handler

        /// <summary>
        /// The window's HwndSource and hook are kept in fields so the hook installed in
        /// Window_Loaded stays reachable for the window's lifetime.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;

#endregion

        public WarningWindow()
        {
            this.InitializeComponent();
            
            object TmpStyle;

            TmpStyle = FindResource("GlobalFontStyle");

            if (TmpStyle != null)
                this.Style = (Style)TmpStyle;

            // ChangeLocation must run before LoadImage: LoadImage can replace the Company colour
            // set here with transparent brushes when a background image is configured, and the
            // reverse order would paint over it.
            this.ChangeLocation();
            this.LoadImage();
            this.ResetLanguage();

            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, this.closeWindows));
         }
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);

                if (hwndSource != null)
                {
                    hshHwndSourceHook = new HwndSourceHook(WndProc);
                    hwndSource.AddHook(hshHwndSourceHook);
                }

        }
        /// <summary>
        /// Returns zero and leaves handled false, so every message is passed on to WPF; subclasses
        /// can override it to intercept messages.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        #region function
        public void LoadImage()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }
            ImageSource  tempImageSource;
            GetIniFile GetUiIniFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");

            // INI flags are read as ints and converted with Convert.ToBoolean, so any non-zero
            // value counts as true; Logo defaults to 0 and stays off unless set.
            if (Convert.ToBoolean(GetUiIniFile.GetIntValue("Startup", "Logo", 0)))
            {
                
                tempImageSource = new BitmapImage(new Uri(System.Windows.Forms.Application.StartupPath + "\\UI\\Default\\Company_logo_name.png", UriKind.Absolute));
                imCompanyLogo.Source = tempImageSource;
            }
       
            if (Convert.ToBoolean(GetUiIniFile.GetIntValue("Startup", "Background", 0)))
            {
                tempImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory+"\\UI\\Default\\Startup_bg.png", UriKind.Absolute));
                imBackground.Source = tempImageSource;

                // The window takes the background image's size, so the image alone decides the
                // window's dimensions.
                this.Width = tempImageSource.Width;
                this.Height = tempImageSource.Height;

                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();
                // #00FFFFFF has zero alpha, so the border and grid become fully transparent and
                // only the background image is visible.
                brBase.BorderBrush = (System.Windows.Media.Brush)bc.ConvertFrom("#00FFFFFF");
                brBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#00FFFFFF");
                grBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom("#00FFFFFF");
            }

            // Title defaults to 1, so the product name is hidden only when the INI sets it to 0.
            if (!Convert.ToBoolean(GetUiIniFile.GetIntValue("Startup", "Title", 1)))
            {
                lbProductName.Visibility = Visibility.Hidden;
            }

            if (Convert.ToBoolean(GetUiIniFile.GetIntValue("Startup", "Message", 0)))
            {
                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();
                tbkMsg.Foreground = (System.Windows.Media.Brush)bc.ConvertFrom(GetUiIniFile.GetStrValue("Startup", "MsgFontColor", "#FFFFFFFF"));
                tbkMsg.FontSize = GetUiIniFile.GetIntValue("Startup", "MsgFontSize", 12);
                // The margin string is parsed by Utility.String2Thickness; the default "0,60,0,0"
                // gives a top margin of 60.
                tbkMsg.Margin = Utility.String2Thickness(GetUiIniFile.GetStrValue("Startup", "MsgMargin","0,60,0,0"));
            }
            
        }


        public void ChangeLocation()
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Position.ini"))
            {
                return;
            }
            GetIniFile GetUiIniFile = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            // Any failure while applying the colour, visibility or sizes is swallowed, so settings
            // applied before the failure remain and the INI reader is still disposed afterwards.
            try
            {
                System.Windows.Media.BrushConverter bc = new System.Windows.Media.BrushConverter();
                string tmpColor = GetUiIniFile.GetStrValue("Company", "Color", "#FFF0F0F0");
                brBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom(tmpColor);
                grBase.Background = (System.Windows.Media.Brush)bc.ConvertFrom(tmpColor);

                if (Convert.ToBoolean(GetUiIniFile.GetIntValue("Company", "Visible", 0)))
                {
                    imCompanyLogo.Visibility = Visibility.Visible;
                }
                else
                {
                    imCompanyLogo.Visibility = Visibility.Collapsed;
                }
                imCompanyLogo.Height = GetUiIniFile.GetIntValue("Company", "Height", 30);
                imCompanyLogo.Width = GetUiIniFile.GetIntValue("Company", "Width", 113);
                // Only left and top come from the INI (defaults 10 and 4); right and bottom are
                // fixed at 0.
                imCompanyLogo.Margin = new Thickness(GetUiIniFile.GetIntValue("Company", "Left", 10),
                                                     GetUiIniFile.GetIntValue("Company", "Top", 4),0,0);
            }
            catch 
            {
 
            }
            GetUiIniFile.Dispose();
        }
        #endregion

        #region button event
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
           // Kill ends the process immediately, without normal WPF shutdown or window closing
           // events.
           Process.GetCurrentProcess().Kill();
        }

        private void btnHelp_Click(object sender, RoutedEventArgs e)
        {
            String sHelpFileName = System.Windows.Forms.Application.StartupPath + "\\TroubleShooting.pdf";
            // A missing help file makes the button do nothing; otherwise the PDF path itself is
            // started as the process.
            if (!System.IO.File.Exists(sHelpFileName)) return;
            Process p = new Process();
            p.StartInfo.FileName = sHelpFileName;
            p.Start();
        }

        private void btnTry_Click(object sender, RoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("In");
            // FindWindow looks the window up by its exact title; a result above zero means one was
            // found.
            int hWindow = Utility.FindWindow(null, "GoShareMonitor#");
            if (hWindow > 0)
            {
                // PostMessage queues message 8193 with zero parameters and does not wait for it to
                // be handled, and the process is killed right after whether or not a window was
                // found.
                Utility.PostMessage(hWindow, 8193, 0, 0);
                PMSystem.OutputDebugMessage_F("Send recall nScreenShare command!");
            }

            Process.GetCurrentProcess().Kill();
        }

        #endregion
        public void ResetLanguage()
        {
            String sModuleName = "WarningWindow";
            if (!System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            GetIniFile GetUiIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            try
            {
                // Each text is fetched through GetLanuageString with a key read from the
                // WarningWindow section of Functions.ini (or the built-in key when absent), the
                // module name and a literal third argument. A failure on one text skips all later
                // ones.
                Title = (GuiService.GetDefaultGuiService().GetLanuageString(GetUiIniFile.GetStrValue(sModuleName, "WINDOW_TITLE", "TITLE"), sModuleName, CustomerInfo.m_NssProductionName));

                lbProductName.Content = GuiService.GetDefaultGuiService().GetLanuageString(GetUiIniFile.GetStrValue(sModuleName, "LABEL_PRODUCT_NAME", "PRODUCT_NAME"), sModuleName, "ScreenShare");
                tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString(GetUiIniFile.GetStrValue(sModuleName, "LABEL_CONNECT_MESSAGE", "CONNECT_MESSAGE"), sModuleName, "Connection Failed");

                btnHelp.Content = GuiService.GetDefaultGuiService().GetLanuageString(GetUiIniFile.GetStrValue(sModuleName, "BUTTON_HELP", "HELP"), sModuleName, "Help");
                btnCancel.Content = GuiService.GetDefaultGuiService().GetLanuageString(GetUiIniFile.GetStrValue(sModuleName, "BUTTON_CANCEL", "CANCEL"), sModuleName, "Cancel");
                // The lookup key is spelled BUTTTON_TRY, so the INI entry must use that exact
                // spelling to override the default key.
                btnTry.Content = GuiService.GetDefaultGuiService().GetLanuageString(GetUiIniFile.GetStrValue(sModuleName, "BUTTTON_TRY", "TRY"), sModuleName, "Try Again");
            }
            catch
            { }
            GetUiIniFile.Dispose();
        }
        
        private void brBase_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
             // While the left button is held, DragMove lets the borderless window be dragged by
             // its base border.
             base.OnMouseMove(e);
           if (e.LeftButton == MouseButtonState.Pressed)
            {
                 DragMove();
            } 
        }

        private void brBase_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton== MouseButtonState.Pressed)
            {
               // On a left press, ResizeMode becomes NoResize and the layout is updated at once;
               // it is not set back anywhere in this class.
               if(this.ResizeMode!=System.Windows.ResizeMode.NoResize)
                {
                    this.ResizeMode = ResizeMode.NoResize;
                    this.UpdateLayout();
                }     
            }
        }
        /// <summary>
        /// Alt+F4 goes through the same path as Cancel, so it kills the process instead of just
        /// closing this window.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            btnCancel_Click(this, null);
        }
    }


}
