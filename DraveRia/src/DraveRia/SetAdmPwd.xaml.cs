/*
 * Runs a small window where an administrator types a new admin password twice and submits it to
 * the server. Each entry has a PasswordBox and a matching text box (imPassword, imConfirm), and a
 * key icon toggles between them; whichever one is hidden gets copied into the PasswordBox before
 * validation. The constructor wires the handlers and loads label text from Functions.ini.
 * Window_Loaded then sets images, the OK button colours, the title and a window-message hook.
 * Shared state is the default AppSetting (strAdmPwd), the default NSSServer and static InitWindow
 * members that every close path restores.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.XPath;
using System.Windows.Media.Animation;
using System.Windows.Media.TextFormatting;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// SetAdmPwd.xaml 的互動邏輯
    /// </summary>
    public partial class SetAdmPwd : Window
    {
        /// <summary>
        /// Static, so one command object serves every SetAdmPwd instance; each constructor binds it
        /// to closeWindows and adds an Alt+F4 gesture to it.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();

        /// <summary>
        /// Receives the password change in btnOK_Click before the local setting is updated.
        /// </summary>
        public NSSServer m_Server;
        /// <summary>
        /// Holds strAdmPwd, which btnOK_Click compares against and overwrites; it is fetched again
        /// in Window_Loaded.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// Kept together with the hook so the hook stays tied to this window's native handle after
        /// Window_Loaded attaches it.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;

        public SetAdmPwd()
        {
            InitializeComponent();

            // Applies the shared font style when the resource resolves to a value.
            object resource = this.FindResource("GlobalFontStyle");
            if (resource != null)
                this.Style = (Style)resource;

            m_Setting = AppSetting.GetDefaultSetting();
           
            this.m_Server = NSSServer.GetDefaultNSSServer();
           
            this.Closing += OnWindowClosing;
            // Runs whenever visibility changes, so the window is shown with both PasswordBoxes
            // empty and the caret in the first one.
            this.IsVisibleChanged += (sender, e) =>
            {
                pbPassword.Clear();
                pbConfirm.Clear();
                pbPassword.Focus();
            };

            ResetLanguage();
            // Together with the command binding below, Alt+F4 runs closeWindows, which calls Close
            // and so runs OnWindowClosing.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            imShowKey1.MouseLeftButtonDown += imShowKey1_MouseLeftButtonDown;
            imShowKey2.MouseLeftButtonDown += imShowKey2_MouseLeftButtonDown;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Re-read on load so strAdmPwd is current each time the window appears.
            m_Setting = AppSetting.GetDefaultSetting();
            
            this.imBackground.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\LoginCodeWindow_bg.png"));
            this.imBackground.Visibility = Visibility.Visible;
          
            // Fixed size that fits the background image loaded above.
            this.Width = 360;
            this.Height = 220;
            this.imShowKey1.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));
            this.imShowKey2.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));
            this.imExit.ImageUp = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\Exit_O.png"));
            this.imExit.ImageLoad = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\Exit.png"));
            this.imExit.ImageHover = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\Exit_O.png"));
            this.imExit.ImageDown = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\Exit_O.png"));
            this.imExit.ImageDisable = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\Exit_D.png"));

            // Lets the user drag the borderless window by its base, except over the exit button.
            this.brBase.MouseLeftButtonDown += brBase_MouseLeftButtonDown;
            GetIniFile getIni = new GetIniFile(InitWindow.UiFolder + "\\Position.ini");
            try
            {
                //change image button background color when window loaded
                Style OverrideStyle = new Style();
                // The new style is based on the button's current style, so its template is kept
                // and only background rules are added. A null Style throws at TargetType and lands
                // in the catch below, which leaves the button unchanged.
                OverrideStyle.BasedOn = this.btnOK.Style;
                OverrideStyle.TargetType = this.btnOK.Style.TargetType;
                Setter NewSetter = new Setter();
                Trigger NewTrigger = new Trigger();
                NewTrigger.Property = Button.IsMouseOverProperty;
                NewTrigger.Value = true;
                NewSetter.Property = Button.BackgroundProperty;
                BrushConverter bc = new BrushConverter();
                // Hover colour from Position.ini, defaulting to "#C30D22"; a string BrushConverter
                // can't parse throws into the same catch.
                string clr_OverBg = getIni.GetStrValue("RoundedButtonStyle", "OverBackgroundColor", "#C30D22");
                NewSetter.Value = (SolidColorBrush)bc.ConvertFrom(clr_OverBg);
                NewTrigger.Setters.Add(NewSetter);
                OverrideStyle.Triggers.Add(NewTrigger);
                BrushConverter bc1 = new BrushConverter();
                // Normal background from the same section, defaulting to "#E8323F"; it is a plain
                // setter, so the hover trigger overrides it while the mouse is over the button.
                string clr_Bg = getIni.GetStrValue("RoundedButtonStyle", "BackgroundColor", "#E8323F");
                SolidColorBrush brush_Bg = (SolidColorBrush)bc1.ConvertFrom(clr_Bg);
                OverrideStyle.Setters.Add(new Setter(
                    Button.BackgroundProperty,
                    brush_Bg)
                    );
                this.btnOK.Style = OverrideStyle;
            }
            catch
            {
            }

            getIni.Dispose();
           
            //Language Support
            String language_Title = getIni.GetStrValue("SetAdmPwd", "TITLE", "TITLE");

            // The key from Position.ini is looked up in the "SetAdmPwd" language section, and
            // "Admin Password" is the fallback text.
            string translated = GuiService.GetDefaultGuiService().GetLanuageString(language_Title, "SetAdmPwd", "Admin Password");
            this.imTitle.Content = translated;

            // The native handle exists only once the window is loaded, which is why the hook is
            // attached here rather than in the constructor.
            this.hwndSource = (HwndSource)HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (this.hwndSource != null)
            {
                this.hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }
       
        /// <summary>
        /// Returns zero without setting handled, so every message goes on to default processing;
        /// being virtual, a subclass can intercept messages.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        private void imShowKey1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A null argument skips the toggle and only makes the PasswordBox focusable and
            // focused.
            if (e == null)
            {
                pbPassword.Focusable = true;
                pbPassword.Focus();
                return;
            }

            // Switching to plain text copies the password into imPassword first, so the visible
            // control always holds the current value. The caret goes to the end of the text.
            if (pbPassword.Visibility == Visibility.Visible)
            {
                pbPassword.Visibility = Visibility.Hidden;
                imPassword.Visibility = Visibility.Visible;
                imPassword.Text = pbPassword.Password;
                imShowKey1.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyshow.png"));
                Keyboard.Focus(imPassword);
                imPassword.SelectionStart = imPassword.Text.Length;
            }
            else
            {
                // Switching back copies any edits made in plain text into the PasswordBox before
                // it becomes visible again.
                pbPassword.Password = imPassword.Text;
                pbPassword.Visibility = Visibility.Visible;
                imPassword.Visibility = Visibility.Hidden;
                imShowKey1.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));
                Keyboard.Focus(pbPassword);
                // A selection of length 0 starting at the password length puts the caret after the
                // last character.
                this.SetSelection(pbPassword, pbPassword.Password.Length, 0);
            }
        }

        /// <summary>
        /// Same show/hide swap as imShowKey1_MouseLeftButtonDown, applied to the confirmation pair.
        /// </summary>
        private void imShowKey2_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e == null)
            {
                pbConfirm.Focusable = true;
                pbConfirm.Focus();
                return;
            }

            if (pbConfirm.Visibility == Visibility.Visible)
            {
                pbConfirm.Visibility = Visibility.Hidden;
                imConfirm.Visibility = Visibility.Visible;
                imConfirm.Text = pbConfirm.Password;
                imShowKey2.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyshow.png"));
                Keyboard.Focus(imConfirm);
                imConfirm.SelectionStart = imConfirm.Text.Length;
            }
            else
            {
                pbConfirm.Password = imConfirm.Text;
                pbConfirm.Visibility = Visibility.Visible;
                imConfirm.Visibility = Visibility.Hidden;
                imShowKey2.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"PairingWindow\keyhide.png"));
                Keyboard.Focus(pbConfirm);
                this.SetSelection(pbConfirm, pbConfirm.Password.Length, 0);
            }
        }

        /// <summary>
        /// PasswordBox has no public caret API, so its non-public Select(start, length) is called
        /// through reflection. If GetMethod finds no such method it returns null, and the Invoke
        /// call then throws NullReferenceException.
        /// </summary>
        public void SetSelection(PasswordBox passwordBox, int start, int length)
        {
            // Get the MethodInfo for Select(), a private method
            passwordBox
                .GetType()
                .GetMethod("Select", BindingFlags.Instance | BindingFlags.NonPublic)
                // Invoke it on our PasswordBox object
                .Invoke(passwordBox, new object[] { start, length });
        }

        /// <summary>
        /// Maps the exit button's top-left corner into imMainGrid coordinates and tests the point
        /// against a rectangle of the button's Width and Height. For example, with the corner at
        /// (320, 10) and size 30×30, the point (330, 20) lies inside and gives true.
        /// </summary>
        private bool isImageButton(Point p)
        {
            bool bret = false;
            Rect r = new Rect();
            Point ps = new Point();
            ps = this.imExit.TransformToAncestor(this.imMainGrid).Transform(new Point(0, 0));
            r.X = ps.X;
            r.Y = ps.Y;
            r.Width = this.imExit.Width;
            r.Height = this.imExit.Height;

            if (r.Contains(p))
            {
                bret = true;
            }

            return bret;
        }

        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point p = e.MouseDevice.GetPosition((sender as UIElement));
            // Skips DragMove over the exit button, so a press there stays a button click instead
            // of starting a window drag.
            if (e.LeftButton == MouseButtonState.Pressed && !isImageButton(p))
            {
                DragMove();
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter runs the same validation as clicking OK, passing null event arguments, which
            // btnOK_Click does not read.
            if (e.Key == Key.Return)
            {

                e.Handled = true;
                btnOK_Click(btnOK, null);
            }
            else
            {
                // Leaving other keys unhandled lets them reach the focused input field.
                e.Handled = false;
            }
        }

        /// <summary>
        /// Closes the window and then restores the admin-password menu item and the admin panel.
        /// </summary>
        private void btCancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
            InitWindow.SetPwdWindow = null;
            InitWindow.MainPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;

            //restore AdminPanel
            if (InitWindow.AdminPanel != null)
                InitWindow.AdminPanel.Show();
        }

        /// <summary>
        /// Runs on every close path (Cancel, OK, Alt+F4, the system close). It clears the static
        /// window reference, shows the menu item again and re-shows AdminPanel when one exists.
        /// </summary>
        private void OnWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            InitWindow.SetPwdWindow = null;
            InitWindow.MainPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
        
            //restore AdminPanel
            if (InitWindow.AdminPanel != null)
                InitWindow.AdminPanel.Show();
        }
        
        /// <summary>
        /// Checks run in a fixed order: sync hidden fields, require both entries to match, reject
        /// the current password, then commit. For example, "abc" and "abd" stop at the first check,
        /// and matching entries equal to strAdmPwd stop at the second.
        /// </summary>
        private void btnOK_Click(object sender, RoutedEventArgs e)
        {
            if (this.pbPassword.Visibility == Visibility.Hidden)
                this.pbPassword.Password = this.imPassword.Text;

            if (this.pbConfirm.Visibility == Visibility.Hidden)
                this.pbConfirm.Password = this.imConfirm.Text;

            // The warning is shown only when Functions.ini exists. Without it the focus still
            // moves back to the confirmation field, but no message appears.
            if (!this.pbConfirm.Password.Equals(this.pbPassword.Password))
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile g = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    String j = g.GetStrValue("SetAdmPwd", "WARNING", "WARNING");

                    string translated = GuiService.GetDefaultGuiService().GetLanuageString(j, "SetAdmPwd", "Warning");

                    String message = g.GetStrValue("SetAdmPwd", "MESSAGEBOX_RE_ENTER_PASSWORD_WARNING", "RE_ENTER_PASSWORD_WARNING");
                    
                    string translatedMessage = GuiService.GetDefaultGuiService().GetLanuageString(message, "SetAdmPwd", "Re-entered new password is not the same! Please check again.");

                    MessageBoxResult result = MessageBox.Show(translatedMessage, translated, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.Yes);
                    g.Dispose();
                }
               
                // Focus goes back to whichever confirmation control is visible, with the caret at
                // its end, so the user can retype.
                if (this.pbConfirm.Visibility == Visibility.Hidden)
                {
                    Keyboard.Focus(imConfirm);
                    imConfirm.SelectionStart = imConfirm.Text.Length;
                }
                else
                {
                    Keyboard.Focus(pbConfirm);
                    this.SetSelection(pbConfirm, pbConfirm.Password.Length, 0);
                }
                return;
            }

            // Compares against the stored password, which is also passed to the server below as
            // the old value.
            if (this.pbPassword.Password.Equals(m_Setting.strAdmPwd))
            {
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile g = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    String j = g.GetStrValue("SetAdmPwd", "WARNING", "WARNING");

                    string translated = GuiService.GetDefaultGuiService().GetLanuageString(j, "SetAdmPwd", "Warning");

                    String message = g.GetStrValue("SetAdmPwd", "MESSAGEBOX_SAME_PASSWORD_WARNING", "SAME_PASSWORD_WARNING");

                    string translatedMessage = GuiService.GetDefaultGuiService().GetLanuageString(message, "SetAdmPwd", "Password is same as old one! Please check again.");
                    
                    MessageBoxResult result = MessageBox.Show(translatedMessage, translated, MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.Yes);
                    g.Dispose();
                }

                if (this.pbConfirm.Visibility == Visibility.Hidden)
                {
                    Keyboard.Focus(imConfirm);
                    imConfirm.SelectionStart = imConfirm.Text.Length;
                }
                else
                {
                    Keyboard.Focus(pbConfirm);
                    this.SetSelection(pbConfirm, pbConfirm.Password.Length, 0);
                }
                return;
            }

            // The server gets the new password before the local setting changes. If this call
            // throws, strAdmPwd keeps the old value and the window stays open.
            m_Server.ChangeAdminPassword(m_Setting.strAdmPwd, this.pbPassword.Password);
            // Updated only after the server call returns, so the local copy never gets ahead of
            // the server.
            m_Setting.strAdmPwd = this.pbPassword.Password;
            Close();

            // Close has already run OnWindowClosing by this point; after that the admin control
            // panel is shown.
            InitWindow.ShowAdminControlPanel();
        }

        /// <summary>
        /// Fills the title and labels from Functions.ini through the language service, each with an
        /// English fallback; the window title falls back to CustomerInfo.m_NssProductionName.
        /// </summary>
        public void ResetLanguage()
        {
            String strSecName = "SetAdmPwd";

            // Without Functions.ini the labels keep the text set in XAML.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }

            GetIniFile iniGetter = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            try
            {
                Title = GuiService.GetDefaultGuiService().GetLanuageString(iniGetter.GetStrValue(strSecName, "WINDOW_TITLE", "TITLE"), strSecName, CustomerInfo.m_NssProductionName);

                lbPassword.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniGetter.GetStrValue(strSecName, "LABEL_NEW_PASSWORD", "NEW_PASSWORD"), strSecName, "New Password:");

                lbReconfirm.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniGetter.GetStrValue(strSecName, "LABEL_RE_CONFIRM", "RE_ENTER_AGAIN"), strSecName, "Re-enter again:");

                btnOK.Content = GuiService.GetDefaultGuiService().GetLanuageString(iniGetter.GetStrValue(strSecName, "BUTTTON_OK", "OK"), strSecName, "OK");
            }
            catch
            {
                // no use to avoid app crash
            }

            // Runs after the catch, so the reader is disposed even when a lookup throws.
            iniGetter.Dispose();
        }
        /// <summary>
        /// Executed for scClosedCommand (Alt+F4); it calls Close, so OnWindowClosing does the
        /// cleanup.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            Close();
        }
    }
}
