/*
 * Collects a login code typed as digits into four small text boxes and stores the joined code in
 * the shared AppSetting record, all inside a skinned, draggable window. The constructor applies
 * the style, localized title and message, and the Alt+F4 binding, and Window_Loaded then fetches
 * the shared setting, loads the background, builds image buttons from Position.ini and places the
 * other widgets. m_Setting is only assigned in Window_Loaded, so the paths that write sLoginCode
 * depend on Loaded having run first. KeyDown, PreviewTextInput and TextChanged handlers together
 * filter non-digits and move focus from box to box. The OK button or Return in the last box joins
 * the four boxes into the record and closes, CloseWin clears the code first, and the drag handler
 * uses isImageButton so a click on a button does not start a window move.
 */
namespace DraveRia
{
    using System;
    using System.Text.RegularExpressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    public partial class LoginCodeWindow : Window
    {
        /// <summary>
        /// Capacity of m_imgButtons. LoadButtons fills the slots from index 0 in the order of the
        /// ini sections.
        /// </summary>
        private const int nMaxBtns = 0x10;
        /// <summary>
        /// Stays null until Window_Loaded calls AppSetting.GetDefaultSetting. ImgBtnClick and the
        /// Return handler of the fourth box write sLoginCode through it.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// Static, so this command and its InputGestures collection are shared by every instance of
        /// the window. Each constructor call adds its gesture to the same collection.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        /// <summary>
        /// Kept from Window_Loaded together with the hook delegate below, which keeps both the
        /// source and the delegate referenced while the window lives.
        /// </summary>
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;
        private ImageButton[] m_imgButtons = new ImageButton[nMaxBtns];
        /// <summary>
        /// Base folder for the button bitmaps. LoadButtons appends the file names read from
        /// Position.ini and builds absolute Uris from the result.
        /// </summary>
        private string m_sSkinPath = (InitWindow.UiFolder + @"LoginCodeWindow\");

        public LoginCodeWindow()
        {
            // Must run first, because every named element used below (tbkMsg and the four boxes)
            // is created here.
            this.InitializeComponent();
            // The resource is applied as the window style only when the lookup yields an object.
            object obj2 = base.FindResource("GlobalFontStyle");
            if (obj2 != null)
            {
                base.Style = (Style)obj2;
            }
            GetIniFile file = new GetIniFile(InitWindow.UiFolder + @"\Functions.ini");
            // Two-step lookup: Functions.ini supplies a string id (default "TITLE"), and
            // GetLanuageString resolves that id in the "LoginCodeWindow" section, with the product
            // name passed as the last argument.
            base.Title = GuiService.GetDefaultGuiService().GetLanuageString(file.GetStrValue("LoginCodeWindow", "WINDOW_TITLE", "TITLE"), "LoginCodeWindow", CustomerInfo.m_NssProductionName);
            this.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString(file.GetStrValue("LoginCodeWindow", "WINDOW_MESSAGE", "IDS_LOGIN_CODE_WIN_MESSAGE"), "LoginCodeWindow", "Login Code");
            // Alt+F4 runs closeWindows. That path closes without touching sLoginCode, unlike the
            // CloseWin button.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            base.CommandBindings.Add(new CommandBinding(scClosedCommand, new ExecutedRoutedEventHandler(this.closeWindows)));
            // Window_Loaded later calls Focus on tbxLoginCode, which runs after this call.
            this.tbxLoginCodeSeparate1.Focus();
        }

        /// <summary>
        /// Hit test for the drag handler. Each button is taken as the rectangle at its left (or, when
        /// right-anchored, right) and top margin with its width and height. The scan stops at the first empty slot, because
        /// LoadButtons fills m_imgButtons from index 0 without gaps.
        /// </summary>
        private bool isImageButton(Point p)
        {
            // Returns false when no button was loaded or the point lies outside every rectangle.
            bool flag = false;
            for (int i = 0; i < this.m_imgButtons.Length; i++)
            {
                if (this.m_imgButtons[i] == null)
                {
                    break;
                }
                // For a right-anchored button the left edge is derived from the grid width. For
                // example, with ActualWidth 350, Margin.Right 10 and Width 24, X = 350 - 10 - 24 =
                // 316.
                Rect rect = new Rect {
                    X = (this.m_imgButtons[i].HorizontalAlignment == System.Windows.HorizontalAlignment.Right) ? (this.MainGrid.ActualWidth - this.m_imgButtons[i].Margin.Right - this.m_imgButtons[i].Width) : this.m_imgButtons[i].Margin.Left,
                    Y = this.m_imgButtons[i].Margin.Top,
                    Width = this.m_imgButtons[i].Width,
                    Height = this.m_imgButtons[i].Height
                };
                // Rect.Contains counts points on the edges, so a click on a border pixel also
                // counts as a button hit.
                if (rect.Contains(p))
                {
                    flag = true;
                    break;
                }
            }
            return flag;
        }

        private void brBase_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Point position = e.MouseDevice.GetPosition(sender as IInputElement);
            // DragMove throws unless the left button is down, which is why the button state is
            // checked before it. Hits on an image button are excluded so their clicks are not
            // swallowed by a window move.
            if ((e.LeftButton == MouseButtonState.Pressed) && !this.isImageButton(position))
            {
                base.DragMove();
            }
        }

        public void ImgBtnClick(object sender, EventArgs e)
        {
            // sender is null when tbxLoginCode_KeyDown finds no button named "OK", and then
            // nothing happens.
            if (sender != null)
            {
                string name = ((ImageButton) sender).Name;
                if (name != null)
                {
                    // The names come from the "name" keys in Position.ini. Any name other than
                    // "CloseWin" or "OK" returns without effect.
                    if (!(name == "CloseWin"))
                    {
                        if (name != "OK")
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Cancelling leaves an empty code in the record, so a reader of sLoginCode
                        // gets no code after this path.
                        this.m_Setting.m_prRecord.sLoginCode = string.Empty;
                        base.Close();
                        return;
                    }
                    // Joined in box order, for example "1","2","3","4" gives "1234". An empty box
                    // adds nothing, so the result can be shorter than four characters.
                    string str = (this.tbxLoginCodeSeparate1.Text + this.tbxLoginCodeSeparate2.Text + this.tbxLoginCodeSeparate3.Text) + this.tbxLoginCodeSeparate4.Text;
                    this.tbxLoginCode.Text = str;
                    // tbxLoginCode also shows the joined value, and the record takes its text
                    // after the assignment above.
                    this.m_Setting.m_prRecord.sLoginCode = this.tbxLoginCode.Text;
                    base.Close();
                }
            }
        }

        private void tbxLoginCode_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // Return in tbxLoginCode behaves like a click on the button loaded under the name
                // "OK".
                ImageButton button = this.GetButton("OK");
                this.ImgBtnClick(button, null);
            }
        }

        private void tbxLoginCodeSeparate_KeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Back does nothing here because no box precedes this one. KeyDown fires before the
        /// pressed key's text is inserted, so the checks below look at the text as it stood before
        /// this key.
        /// </summary>
        private void tbxLoginCodeSeparate1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key != Key.Back)
            {
                if (e.Key == Key.Left)
                {
                    // Left keeps the caret at the end of this box and marks the key handled, so it
                    // goes no further.
                    this.tbxLoginCodeSeparate1.Select(this.tbxLoginCodeSeparate1.Text.Length, 0);
                    e.Handled = true;
                }
                else if (e.Key == Key.Right)
                {
                    this.tbxLoginCodeSeparate2.Focus();
                    this.tbxLoginCodeSeparate2.Select(this.tbxLoginCodeSeparate2.Text.Length, 0);
                    e.Handled = true;
                }
                else
                {
                    // "[0-9]" matches a digit anywhere in the text. The checks below send focus to
                    // the first of boxes 2 and 3 that has no digit yet, or to box 4 when both have
                    // one.
                    Regex regex = new Regex("[0-9]");
                    if ((this.tbxLoginCodeSeparate1.Text != "") && regex.IsMatch(this.tbxLoginCodeSeparate1.Text))
                    {
                        if ((this.tbxLoginCodeSeparate2.Text != "") && regex.IsMatch(this.tbxLoginCodeSeparate2.Text))
                        {
                            if ((this.tbxLoginCodeSeparate3.Text != "") && regex.IsMatch(this.tbxLoginCodeSeparate3.Text))
                            {
                                this.tbxLoginCodeSeparate4.Focus();
                                this.tbxLoginCodeSeparate4.Select(this.tbxLoginCodeSeparate4.Text.Length, 0);
                            }
                            else
                            {
                                this.tbxLoginCodeSeparate3.Focus();
                                this.tbxLoginCodeSeparate3.Select(this.tbxLoginCodeSeparate3.Text.Length, 0);
                            }
                        }
                        else
                        {
                            this.tbxLoginCodeSeparate2.Focus();
                            this.tbxLoginCodeSeparate2.Select(this.tbxLoginCodeSeparate2.Text.Length, 0);
                        }
                        return;
                    }
                }
            }
        }

        private void tbxLoginCodeSeparate2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // Back steps back to box 1 only when this box is already empty, so Back deletes
                // within the box first.
                if (this.tbxLoginCodeSeparate2.IsFocused && (this.tbxLoginCodeSeparate2.Text == ""))
                {
                    this.tbxLoginCodeSeparate1.Focus();
                    this.tbxLoginCodeSeparate1.Select(this.tbxLoginCodeSeparate1.Text.Length, 0);
                }
            }
            else if (e.Key == Key.Left)
            {
                this.tbxLoginCodeSeparate1.Focus();
                this.tbxLoginCodeSeparate1.Select(this.tbxLoginCodeSeparate1.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                this.tbxLoginCodeSeparate3.Focus();
                this.tbxLoginCodeSeparate3.Select(this.tbxLoginCodeSeparate3.Text.Length, 0);
                e.Handled = true;
            }
            else
            {
                // Box 3 gets focus unless it already holds a digit, in which case focus goes to
                // box 4.
                Regex regex = new Regex("[0-9]");
                if ((this.tbxLoginCodeSeparate2.Text != "") && regex.IsMatch(this.tbxLoginCodeSeparate2.Text))
                {
                    if ((this.tbxLoginCodeSeparate3.Text != "") && regex.IsMatch(this.tbxLoginCodeSeparate3.Text))
                    {
                        this.tbxLoginCodeSeparate4.Focus();
                        this.tbxLoginCodeSeparate4.Select(this.tbxLoginCodeSeparate4.Text.Length, 0);
                    }
                    else
                    {
                        this.tbxLoginCodeSeparate3.Focus();
                        this.tbxLoginCodeSeparate3.Select(this.tbxLoginCodeSeparate3.Text.Length, 0);
                    }
                }
            }
        }

        private void tbxLoginCodeSeparate3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                // Same backward step as in box 2: it happens only once box 3 is empty.
                if (this.tbxLoginCodeSeparate3.IsFocused && (this.tbxLoginCodeSeparate3.Text == ""))
                {
                    this.tbxLoginCodeSeparate2.Focus();
                    this.tbxLoginCodeSeparate2.Select(this.tbxLoginCodeSeparate2.Text.Length, 0);
                }
            }
            else if (e.Key == Key.Left)
            {
                this.tbxLoginCodeSeparate2.Focus();
                this.tbxLoginCodeSeparate2.Select(this.tbxLoginCodeSeparate2.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                this.tbxLoginCodeSeparate4.Focus();
                this.tbxLoginCodeSeparate4.Select(this.tbxLoginCodeSeparate4.Text.Length, 0);
                e.Handled = true;
            }
            else
            {
                Regex regex = new Regex("[0-9]");
                // Once box 3 holds a digit, any other key moves focus to box 4.
                if ((this.tbxLoginCodeSeparate3.Text != "") && regex.IsMatch(this.tbxLoginCodeSeparate3.Text))
                {
                    this.tbxLoginCodeSeparate4.Focus();
                    this.tbxLoginCodeSeparate4.Select(this.tbxLoginCodeSeparate4.Text.Length, 0);
                }
            }
        }

        private void tbxLoginCodeSeparate4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Back)
            {
                if (this.tbxLoginCodeSeparate4.IsFocused && (this.tbxLoginCodeSeparate4.Text == ""))
                {
                    this.tbxLoginCodeSeparate3.Focus();
                    this.tbxLoginCodeSeparate3.Select(this.tbxLoginCodeSeparate3.Text.Length, 0);
                }
            }
            else if (e.Key == Key.Left)
            {
                this.tbxLoginCodeSeparate3.Focus();
                this.tbxLoginCodeSeparate3.Select(this.tbxLoginCodeSeparate3.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Right)
            {
                // Box 4 is last, so Right only moves the caret to its end.
                this.tbxLoginCodeSeparate4.Select(this.tbxLoginCodeSeparate4.Text.Length, 0);
                e.Handled = true;
            }
            else if (e.Key == Key.Return)
            {
                // Same join and store as the OK branch of ImgBtnClick, done directly, so it works
                // even when no OK button was loaded.
                string str = (this.tbxLoginCodeSeparate1.Text + this.tbxLoginCodeSeparate2.Text + this.tbxLoginCodeSeparate3.Text) + this.tbxLoginCodeSeparate4.Text;
                this.tbxLoginCode.Text = str;
                this.m_Setting.m_prRecord.sLoginCode = this.tbxLoginCode.Text;
                base.Close();
            }
        }

        private void tbxInputLogin_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender == this.tbxLoginCodeSeparate1)
            {
                // A box holding only a single space is emptied, so the space neither advances
                // focus nor becomes part of the code. Setting Text raises TextChanged again with
                // "", which changes nothing further.
                if (this.tbxLoginCodeSeparate1.Text == " ")
                {
                    this.tbxLoginCodeSeparate1.Text = "";
                }
                // Any text advances focus to the next box. With the digit filter in
                // PreviewTextInput this happens right after the first digit typed.
                if (this.tbxLoginCodeSeparate1.Text.Length > 0)
                {
                    this.tbxLoginCodeSeparate2.Focus();
                }
            }
            else if (sender == this.tbxLoginCodeSeparate2)
            {
                if (this.tbxLoginCodeSeparate2.Text == " ")
                {
                    this.tbxLoginCodeSeparate2.Text = "";
                }
                if (this.tbxLoginCodeSeparate2.Text.Length > 0)
                {
                    this.tbxLoginCodeSeparate3.Focus();
                }
            }
            else if (sender == this.tbxLoginCodeSeparate3)
            {
                if (this.tbxLoginCodeSeparate3.Text == " ")
                {
                    this.tbxLoginCodeSeparate3.Text = "";
                }
                if (this.tbxLoginCodeSeparate3.Text.Length > 0)
                {
                    this.tbxLoginCodeSeparate4.Focus();
                }
            }
            else if ((sender == this.tbxLoginCodeSeparate4) && (this.tbxLoginCodeSeparate4.Text == " "))
            {
                this.tbxLoginCodeSeparate4.Text = "";
            }
        }

        private void tbxLoginCodeSeparate_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // "[^0-9]" matches any non-digit character. For example, "a" is rejected and "7"
            // passes.
            Regex regex = new Regex("[^0-9]");
            if (regex.IsMatch(e.Text))
            {
                // The warning checks box 4's focus, not the sender. It appears whenever the focus
                // is in boxes 1 to 3, but in box 4 only while that box is empty.
                if (!this.tbxLoginCodeSeparate4.IsFocused)
                {
                    // The message and caption texts are taken from the "PairingWindow" and
                    // "WarningWindow" language sections.
                    MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IP_ERROR1", "PairingWindow", "Please enter a number between 0 and 9."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
                else if (this.tbxLoginCodeSeparate4.Text.Length == 0)
                {
                    MessageBox.Show(GuiService.GetDefaultGuiService().GetLanuageString("IP_ERROR1", "PairingWindow", "Please enter a number between 0 and 9."), GuiService.GetDefaultGuiService().GetLanuageString("WARNING", "WarningWindow", "Message"), MessageBoxButton.OK, MessageBoxImage.Asterisk);
                }
            }
            // Handled = true stops the rejected text from being inserted, whether or not a warning
            // was shown.
            e.Handled = regex.IsMatch(e.Text);
        }

        /// <summary>
        /// Returns zero and leaves handled false, so every window message continues to WPF's normal
        /// processing. It is virtual so a derived window can change that.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            return IntPtr.Zero;
        }

        private ImageButton GetButton(string sName)
        {
            // Linear search using string.Compare, which is culture-aware and case-sensitive.
            // Returns the first match or null.
            foreach (ImageButton button in this.m_imgButtons)
            {
                if ((button != null) && (string.Compare(sName, button.Name) == 0))
                {
                    return button;
                }
            }
            return null;
        }

        private void LoadButtons()
        {
            int num = 0;
            // Scale factor applied to margins, button sizes and font sizes. It stays 1.0 here, so
            // ini values are used as given.
            double num2 = 1.0;
            string pSize = "";
            GetIniFile file = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            Utility.SystemInfo theInfo = new Utility.SystemInfo();
            theInfo.clFontColor = (Color) ColorConverter.ConvertFromString(file.GetStrValue("LoginCodeWindow", "FontColor", "#FFFFFFFF"));
            theInfo.clFontColorHover = (Color) ColorConverter.ConvertFromString(file.GetStrValue("LoginCodeWindow", "FontColorHover", "#FFFFFFFF"));
            // Window size comes from the ini, with defaults of 350 by 180.
            base.Width = file.GetIntValue("LoginCodeWindow", "Width", 350);
            base.Height = file.GetIntValue("LoginCodeWindow", "Height", 180);
            // Sections are read in order as "LoginCodeWindowButton 0", "LoginCodeWindowButton 1",
            // and so on.
            string strValue = file.GetStrValue("LoginCodeWindowButton " + num, "name", "");
            string str3 = file.GetStrValue("LoginCodeWindowButton " + num, "group", "");
            // Loading stops at the first section whose name or group is missing, or whose group is
            // not 1. For example, with sections 0 and 1 in group 1 and section 2 in group 2, two
            // buttons are built.
            while ((!string.IsNullOrEmpty(strValue) && !string.IsNullOrEmpty(str3)) && (Convert.ToInt32(str3) == 1))
            {
                this.m_imgButtons[num] = new ImageButton();
                // The bmp0 image is loaded separately only to size the button from its pixel
                // dimensions.
                BitmapImage bitmapImage = new BitmapImage(new Uri(this.m_sSkinPath + file.GetStrValue("LoginCodeWindowButton " + num, "bmp0", "")));
                this.m_imgButtons[num].Name = strValue;
                this.m_imgButtons[num].Group = Convert.ToInt32(str3);
                this.m_imgButtons[num].Type = file.GetIntValue("LoginCodeWindowButton " + num, "type", 1);
                // bmp2 serves as both the up and the hover image, bmp1 as the pressed image and
                // bmp3 as the disabled image.
                this.m_imgButtons[num].ImageUp = new BitmapImage(new Uri(this.m_sSkinPath + file.GetStrValue("LoginCodeWindowButton " + num, "bmp2", "")));
                this.m_imgButtons[num].ImageLoad = new BitmapImage(new Uri(this.m_sSkinPath + file.GetStrValue("LoginCodeWindowButton " + num, "bmp0", "")));
                this.m_imgButtons[num].ImageHover = new BitmapImage(new Uri(this.m_sSkinPath + file.GetStrValue("LoginCodeWindowButton " + num, "bmp2", "")));
                this.m_imgButtons[num].ImageDown = new BitmapImage(new Uri(this.m_sSkinPath + file.GetStrValue("LoginCodeWindowButton " + num, "bmp1", "")));
                this.m_imgButtons[num].ImageDisable = new BitmapImage(new Uri(this.m_sSkinPath + file.GetStrValue("LoginCodeWindowButton " + num, "bmp3", "")));
                this.m_imgButtons[num].Margin = DraveRia.Utility.String2Thickness(file.GetStrValue("LoginCodeWindowButton " + num, "position", "0, 0, 0, 0"), num2);
                this.m_imgButtons[num].HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
                // A left margin of 0 marks a right-anchored button. isImageButton mirrors this
                // rule when it builds the hit rectangles.
                if (this.m_imgButtons[num].Margin.Left == 0.0)
                {
                    this.m_imgButtons[num].HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
                }
                this.m_imgButtons[num].VerticalAlignment = System.Windows.VerticalAlignment.Top;
                // A 24x24 pixel bitmap gives a 24x24 button at scale 1.0.
                this.m_imgButtons[num].Width = bitmapImage.PixelWidth * num2;
                this.m_imgButtons[num].Height = bitmapImage.PixelHeight * num2;
                string pText = file.GetStrValue("LoginCodeWindowButton " + num, "text", "");
                // The ini "text" value is an id resolved in the "LoginCodeWindow" language
                // section.
                this.m_imgButtons[num].Text = GuiService.GetDefaultGuiService().GetLanuageString(pText, "LoginCodeWindow", "");
                pSize = file.GetStrValue("LoginCodeWindowButton " + num, "fontsize", "12");
                this.m_imgButtons[num].TextFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei");
                this.m_imgButtons[num].TextSize = Convert.ToDouble(pSize) * num2;
                this.m_imgButtons[num].TextColor = new SolidColorBrush(theInfo.clFontColor);
                this.m_imgButtons[num].TextColorHover = new SolidColorBrush(theInfo.clFontColorHover);
                // Every button shares ImgBtnClick, which picks the action from the button's Name.
                this.m_imgButtons[num].Click += new RoutedEventHandler(this.ImgBtnClick);
                this.MainGrid.Children.Add(this.m_imgButtons[num]);
                // num is incremented before the next section is read, so the slot index and the
                // section number stay equal.
                strValue = file.GetStrValue("LoginCodeWindowButton " + ++num, "name", "");
                str3 = file.GetStrValue("LoginCodeWindowButton " + num, "group", "");
            }
            // The drag handler is attached only here, after the buttons exist for isImageButton to
            // test.
            this.brBase.MouseLeftButtonDown += new MouseButtonEventHandler(this.brBase_MouseLeftButtonDown);
        }

        private void LoadOtherWidget()
        {
            GetIniFile file = new GetIniFile(InitWindow.UiFolder + @"\Position.ini");
            // A nonzero Visible value shows the box, and 0 collapses it.
            if (Convert.ToBoolean(file.GetIntValue("LoginCodeWindow_LoginCode", "Visible", 1)))
            {
                this.tbxLoginCode.Visibility = Visibility.Visible;
            }
            else
            {
                this.tbxLoginCode.Visibility = Visibility.Collapsed;
            }
            // Only the exact text "Top" changes the alignment. Any other value keeps the one set
            // in markup.
            if (file.GetStrValue("LoginCodeWindow_LoginCode", "VerticalAlignment", "Center") == "Top")
            {
                this.tbxLoginCode.VerticalAlignment = VerticalAlignment.Top;
            }
            // The defaults are 23 high and 167 wide, at left 124 and top 30.
            this.tbxLoginCode.Height = file.GetIntValue("LoginCodeWindow_LoginCode", "Height", 0x17);
            this.tbxLoginCode.Width = file.GetIntValue("LoginCodeWindow_LoginCode", "Width", 0xa7);
            this.tbxLoginCode.Margin = new Thickness((double) file.GetIntValue("LoginCodeWindow_LoginCode", "Left", 0x7c), (double) file.GetIntValue("LoginCodeWindow_LoginCode", "Top", 30), 0.0, 0.0);
            if (Convert.ToBoolean(file.GetIntValue("LoginCodeWindow_LoginCodeLabel", "Visible", 1)))
            {
                this.tbkMsg.Visibility = Visibility.Visible;
            }
            else
            {
                this.tbkMsg.Visibility = Visibility.Collapsed;
            }
            // The label reads its vertical setting from the text box's section, so both follow the
            // same "Top" choice.
            if (file.GetStrValue("LoginCodeWindow_LoginCode", "VerticalAlignment", "Center") == "Top")
            {
                this.tbkMsg.VerticalAlignment = VerticalAlignment.Top;
                this.tbkMsg.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
            }
            BrushConverter converter = new BrushConverter();
            string strValue = file.GetStrValue("LoginCodeWindow_LoginCodeLabel", "Foreground", "#FFFFFF");
            // The Foreground string, such as "#FFFFFF", is parsed into a Brush by BrushConverter.
            this.tbkMsg.Foreground = (System.Windows.Media.Brush) converter.ConvertFromString(strValue);
            this.tbkMsg.Margin = new Thickness((double) file.GetIntValue("LoginCodeWindow_LoginCodeLabel", "Left", 30), (double) file.GetIntValue("LoginCodeWindow_LoginCodeLabel", "Top", 30), 0.0, 0.0);
            // The grid of the four boxes is centered horizontally regardless of the ini.
            this.tbxLoginCodeSeparateGrid.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
        }

        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            base.Close();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // This is the first point where m_Setting is assigned, so the handlers that store the
            // code depend on Loaded having run.
            this.m_Setting = AppSetting.GetDefaultSetting();
            this.imBackground.Source = new BitmapImage(new Uri(InitWindow.UiFolder + @"LoginCodeWindow\LoginCodeWindow_bg.png"));
            this.imBackground.Visibility = Visibility.Visible;
            // LoadButtons sets the window size and attaches the drag handler before the remaining
            // widgets are positioned.
            this.LoadButtons();
            this.LoadOtherWidget();
            this.tbxLoginCode.Focus();
            // The window handle exists by the time Loaded runs, so an HwndSource can be obtained
            // for the hook. The hook is added only when one is found.
            this.hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (this.hwndSource != null)
            {
                this.hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                this.hwndSource.AddHook(this.hshHwndSourceHook);
            }
        }
    }
}
