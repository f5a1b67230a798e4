/*
 * Shows a shared screen in a window and forwards the user's mouse, keyboard and touch input over a
 * back channel. The constructor styles, titles, sizes and places the window. Once it has loaded,
 * ShowVideoAction is queued to attach the input handlers, derive coordinate scale constants from
 * the rendered bounds and read feature flags through the operation given to SetHIDAttribute. Each
 * handler then packs its event into a string-keyed dictionary tagged with HIDType and HIDAction
 * codes and hands it to the operation given to SetHIDOperation, so SetHIDAttribute must precede
 * loading for its flags to apply, and nothing is sent while the operation is unset.
 */
namespace DraveRia
{
    using System;
    using System.Collections.Generic;
    using System.Management;
    using System.Windows;
    using System.Windows.Input;
    using IxroVo;
    using System.Windows.Interop;
    using System.Runtime.InteropServices;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;
    using System.Windows.Shell;

    /// ************************************************************
    /// <summary>
    ///     定義類別 ScreenShareWin。</summary>
    /// ************************************************************
    public partial class ScreenShareWin : Window
    {
        // HID Back Channel
        private MouseEventHandler m_BackChannelMouseMoveHandler;
        private MouseButtonEventHandler m_BackChannelMouseDownHandler;
        private MouseButtonEventHandler m_BackChannelMouseUpHandler;
        private MouseWheelEventHandler m_BackChannelMouseWheelHandler;
        private KeyEventHandler m_BackChannelKeyDownHandler;
        private KeyEventHandler m_BackChannelKeyUpHandler;
        private TouchFrameEventHandler m_BackChannelTouchFrameEventHandler;
        /// <summary>
        /// Mouse scale factors from window DIPs to an absolute 0..65535 range, computed in
        /// ShowVideoAction as 65535 divided by the rendered width and height.
        /// </summary>
        private float m_BackChannelxConstant;
        private float m_BackChannelyConstant;
        /// <summary>
        /// Touch scale factors, by default mapping the rendered size onto a 5760 by 3240 grid,
        /// switched to the 65535 range when the HIDControl4 flag is set.
        /// </summary>
        private float m_BackChannelTouchXConstant;
        private float m_BackChannelTouchYConstant;
        /// <summary>
        /// Both operations stay null until the setters below run; handlers send nothing while the
        /// HID operation is null, and the attribute operation is read only once, in
        /// ShowVideoAction.
        /// </summary>
        private OperationManaged m_CurrentHIDOperation = null;
        private OperationManaged m_CurrentHIDAttribute = null;
        /// <summary>
        /// Feature flags read from the attribute query: 3 enables touch frames and suppresses
        /// stylus-promoted mouse events, 4 switches touch scaling, 5 allows relative touchpad
        /// reporting.
        /// </summary>
        private Boolean m_CurrentHIDControl3_Enable = false;
        private Boolean m_CurrentHIDControl4_Enable = false;
        private Boolean m_CurrentHIDControl5_Enable = false;

        //for windows touchpad
        private Boolean m_bReportTouchPad = false;
        /// <summary>
        /// Previous pointer position, used to compute deltas in touchpad mode; the init flag keeps
        /// the first event from producing a delta against an unset point.
        /// </summary>
        private Point m_LastPointInShowVideo;
        private Boolean m_LastPointInit = false;

        const int GWL_STYLE = -16;
        const UInt32 MF_BYCOMMAND = 0x00000000;
        const UInt32 MF_BYPOSITION = 0x400;
        const UInt32 SC_CLOSE = 0xF060;

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll")]
        static extern UInt32 RemoveMenu(IntPtr hMenu, UInt32 nPosition, UInt32 wFlags);

        /// <summary>
        /// Lets ShowVideoAction be queued on the dispatcher rather than run inside the Loaded
        /// handler.
        /// </summary>
        private delegate void ShowVideoDelegate();

        /// <summary>Handles the Closing event of the Window control.</summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }


        /// <summary>
        /// Remains IntPtr.Zero until the Loaded handler has run.
        /// </summary>
        IntPtr WindowHandle = System.IntPtr.Zero;
        public String NOTIFICATION_RENDER_MOVE = "Notification_Render_Move";
        public String NOTIFICATION_RENDER_RESIZE = "Notification_Render_Resize";

        /// ************************************************************
        /// <summary>
        ///     初始化 ScreenShareWin 類別的新執行個體。</summary>
        /// ************************************************************
        public ScreenShareWin()
        {
            // 帶入 Style
            object gfstObj = this.FindResource("GlobalFontStyle");
            if (gfstObj != null)
            {
                this.Style = (Style)gfstObj;
            }
            
            this.InitializeComponent();
            // Despite its name, OnSourceInitialized is attached to Loaded, so the handle and input
            // setup come after the window is shown.
            this.Loaded += new RoutedEventHandler(OnSourceInitialized);

            // Set GUI Title
            GetIniFile functionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // The title key is read from the PanelForm section of Functions.ini, falling back to
            // SHARED_SCREEN_TITLE, and is then translated, falling back to the literal title.
            string section = "PanelForm";
            this.Title = GuiService.GetDefaultGuiService().GetLanuageString(
                functionsIni.GetStrValue(section, "MENUITEM_SHARED_SCREEN_TITLE", "SHARED_SCREEN_TITLE"),
                section, "SynCast Screen View");

            // Set GUI Icon
            Uri iconUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Update_logo.ico", UriKind.Absolute);
            // The icon path is built from the application base directory, not from the UI folder
            // used for the ini file.
            this.Icon = BitmapFrame.Create(iconUri);

            // 設定初始化大小
            Rect workArea = SystemParameters.WorkArea;
            // For a 1920-wide work area the window is 1280 wide and 1280*9/16+30 = 750 tall, a
            // 16:9 video area plus 30 for the title bar.
            this.Width = workArea.Width * 2 / 3;
            this.Height = this.Width * 9 / 16 + 30; // Title 30
            // Places the window against the right and bottom edges of the work area, measured from
            // its origin.
            this.Left = workArea.Width - this.Width;
            this.Top = workArea.Height - this.Height;
        }

        /// <summary>
        /// Returns IntPtr.Zero if asked before the window has loaded.
        /// </summary>
        public IntPtr GetWindowHandle()
        {
            return WindowHandle;
        }

        private void OnSourceInitialized(object sender, RoutedEventArgs e)
        {
            // The Win32 handle exists only once the window has a source, which is why this runs
            // from Loaded rather than the constructor.
            WindowHandle = new WindowInteropHelper(this).Handle;
            IntPtr hMenu = GetSystemMenu(WindowHandle, false);
            // The back-channel handlers are attached once the window is up and laid out.
            this.Dispatcher.BeginInvoke(new ShowVideoDelegate(ShowVideoAction));
        }

        /// <summary>
        /// Attaches the mouse and key handlers, computes the scale constants from the laid-out size
        /// and applies the attribute flags; it runs after layout so GetDescendantBounds reports the
        /// real rendered size.
        /// </summary>
        private void ShowVideoAction()
        {
            // Set these EventHandlers for the Back Channel
            m_BackChannelMouseMoveHandler = new System.Windows.Input.MouseEventHandler(ShowVideoMouseMove);
            m_BackChannelMouseDownHandler = new System.Windows.Input.MouseButtonEventHandler(ShowVideoMouseDown);
            m_BackChannelMouseUpHandler = new System.Windows.Input.MouseButtonEventHandler(ShowVideoMouseUp);
            m_BackChannelMouseWheelHandler = new System.Windows.Input.MouseWheelEventHandler(ShowVideoMouseWheel);
            m_BackChannelKeyDownHandler = new System.Windows.Input.KeyEventHandler(ShowVideoKeyDown);
            m_BackChannelKeyUpHandler = new System.Windows.Input.KeyEventHandler(ShowVideoKeyUp);
                       
            //Attach HID Event
            this.MouseMove += this.m_BackChannelMouseMoveHandler;
            this.MouseDown += this.m_BackChannelMouseDownHandler;
            this.MouseUp += this.m_BackChannelMouseUpHandler;
            this.KeyDown += this.m_BackChannelKeyDownHandler;
            this.KeyUp += this.m_BackChannelKeyUpHandler;
            this.MouseWheel += this.m_BackChannelMouseWheelHandler;

            //HID Paramater
            System.Windows.Rect r = System.Windows.Media.VisualTreeHelper.GetDescendantBounds(this);
            double widthDpiC = r.Width;
            double heightDpiC = r.Height;
            // For a rendered width of 1280, the x constant is 65535/1280 ≈ 51.2, so a pointer at x
            // = 640 maps to about 32767, the middle of the range.
            m_BackChannelxConstant = 65535f / (float)widthDpiC;
            m_BackChannelyConstant = 65535f / (float)heightDpiC;
            // With a width of 1280 the touch x constant is 5760/1280 = 4.5, so a contact at x =
            // 640 maps to 2880, half of 5760.
            m_BackChannelTouchXConstant = 5760f / (float)widthDpiC;
            m_BackChannelTouchYConstant = 3240f / (float)heightDpiC;

            //Query HID Attribute
            
            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            // Queried only when an attribute operation was supplied; a key missing from the output
            // leaves its flag at false.
            if (m_CurrentHIDAttribute != null)
            {
                m_CurrentHIDAttribute.ExecOperation(exrInParams, ref exrOutParams);
                if (exrOutParams.ContainsKey("HIDControl3"))
                {
                    m_CurrentHIDControl3_Enable = (Boolean)exrOutParams["HIDControl3"];
                }
                if (exrOutParams.ContainsKey("HIDControl4"))
                {
                    m_CurrentHIDControl4_Enable = (Boolean)exrOutParams["HIDControl4"];
                }
                if (exrOutParams.ContainsKey("HIDControl5"))
                {
                    m_CurrentHIDControl5_Enable = (Boolean)exrOutParams["HIDControl5"];
                }
            }

            // With HIDControl4 the touch coordinates use the same 0..65535 range as the mouse.
            if (m_CurrentHIDControl4_Enable)
            {
                m_BackChannelTouchXConstant = 65535f / (float)widthDpiC;
                m_BackChannelTouchYConstant = 65535f / (float)heightDpiC;
            }

            //Attach Touch Event
            if (m_CurrentHIDControl3_Enable && m_BackChannelTouchFrameEventHandler == null)
            {
                // Touch.FrameReported is a static event, and the null check keeps this handler
                // subscribed at most once.
                m_BackChannelTouchFrameEventHandler = new System.Windows.Input.TouchFrameEventHandler(ShowVideoTouchFrameReported);
                Touch.FrameReported += this.m_BackChannelTouchFrameEventHandler;
            }
        }

        //For PC Form
        private void ShowVideoMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // When touch frames are forwarded, mouse events promoted from a stylus or touch carry
            // a StylusDevice and are dropped so the same contact is not reported twice.
            if (m_CurrentHIDControl3_Enable && e.StylusDevice != null)
                return;

            System.Windows.Point pt = Mouse.GetPosition(this);
            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            double DpiWidthFactor = 0;
            double DpiHeightFactor = 0;

            // Relative touchpad mode needs the report flag, the HIDControl5 flag and a stored
            // previous point; a move from (100,50) to (103,48) sends deltas 3 and -2 as HIDType 5.
            if (m_bReportTouchPad && m_LastPointInit && m_CurrentHIDControl5_Enable)
            {
                //window touch pad
                int deltaX = (int)(pt.X - m_LastPointInShowVideo.X);
                int deltaY = (int)(pt.Y - m_LastPointInShowVideo.Y);

                exrInParams["HIDType"] = 5;
                exrInParams["HIDAction"] = 0;
                exrInParams["MouseParam1"] = deltaX;
                exrInParams["MouseParam2"] = deltaY;
            }
            else
            {
                // Absolute mode sends HIDType 1 with scaled coordinates; pt.X of 640 in a
                // 1280-wide window with a factor of 1 sends 32767.
                GetDpiFactor(this, ref DpiWidthFactor, ref DpiHeightFactor);
                exrInParams["HIDType"] = 1;
                exrInParams["HIDAction"] = 0;
                exrInParams["MouseParam1"] =
                    (int)(pt.X * m_BackChannelxConstant * DpiWidthFactor);
                exrInParams["MouseParam2"] =
                    (int)(pt.Y * m_BackChannelyConstant * DpiHeightFactor);            
            }

            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }

            // The point is stored in both modes whenever touchpad reporting applies, so the first
            // event in absolute mode seeds later deltas.
            if (m_bReportTouchPad && m_CurrentHIDControl5_Enable)
            {
                m_LastPointInShowVideo = pt;
                m_LastPointInit = true;
            }
        }

        private void ShowVideoMouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_CurrentHIDControl3_Enable&& e.StylusDevice != null)
                return;

            System.Windows.Point pt = Mouse.GetPosition(this);
            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            int action;

            // Release codes are 2 for left, 4 for right and 6 for any other button; the press
            // handler uses 1, 3 and 5.
            if (e.ChangedButton == MouseButton.Left) { action = 2; }
            else if (e.ChangedButton == MouseButton.Right) { action = 4; }
            else { action = 6; }

            double DpiWidthFactor = 0;
            double DpiHeightFactor = 0;
 
            if (m_bReportTouchPad && m_LastPointInit && m_CurrentHIDControl5_Enable)
            {
                //window touch pad
                int deltaX = (int)(pt.X - m_LastPointInShowVideo.X);
                int deltaY = (int)(pt.Y - m_LastPointInShowVideo.Y);
 

                exrInParams["HIDType"] = 5;
                exrInParams["HIDAction"] = action;
                exrInParams["MouseParam1"] = deltaX;
                exrInParams["MouseParam2"] = deltaY;
            }
            else
            {
                GetDpiFactor(this, ref DpiWidthFactor, ref DpiHeightFactor);
                exrInParams["HIDType"] = 1;
                exrInParams["HIDAction"] = action;
                exrInParams["MouseParam1"] =
                    (int)(pt.X * m_BackChannelxConstant * DpiWidthFactor);
                exrInParams["MouseParam2"] =
                    (int)(pt.Y * m_BackChannelyConstant * DpiHeightFactor);
            }

            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }

            if (m_bReportTouchPad && m_CurrentHIDControl5_Enable)
            {
                m_LastPointInShowVideo = pt;
                m_LastPointInit = true;
            }
        }

        private void ShowVideoMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (m_CurrentHIDControl3_Enable && e.StylusDevice != null)
                return;

            System.Windows.Point pt = Mouse.GetPosition(this);
            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            int action;
            if (e.ChangedButton == MouseButton.Left)
            {
                // A second click of the left button within the system double-click time is sent as
                // action 15 instead of a second press.
                if (e.ClickCount == 2) { action = 15; }
                else { action = 1; }
            }
            else if (e.ChangedButton == MouseButton.Right) { action = 3; }
            else { action = 5; }

            double DpiWidthFactor = 0;
            double DpiHeightFactor = 0;
 
            if (m_bReportTouchPad && m_LastPointInit && m_CurrentHIDControl5_Enable)
            {
                //window touch pad
                int deltaX = (int)(pt.X - m_LastPointInShowVideo.X);
                int deltaY = (int)(pt.Y - m_LastPointInShowVideo.Y);
 

                exrInParams["HIDType"] = 5;
                exrInParams["HIDAction"] = action;
                exrInParams["MouseParam1"] = deltaX;
                exrInParams["MouseParam2"] = deltaY;
            }
            else {
                GetDpiFactor(this, ref DpiWidthFactor, ref DpiHeightFactor);
                exrInParams["HIDType"] = 1;
                exrInParams["HIDAction"] = action;
                exrInParams["MouseParam1"] =
                    (int)(pt.X * m_BackChannelxConstant * DpiWidthFactor);
                exrInParams["MouseParam2"] =
                    (int)(pt.Y * m_BackChannelyConstant * DpiHeightFactor);
            }

            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }

            if (m_bReportTouchPad && m_CurrentHIDControl5_Enable)
            {
                m_LastPointInShowVideo = pt;
                m_LastPointInit = true;
            }
        }

        private void ShowVideoMouseWheel(object sender, System.Windows.Input.MouseWheelEventArgs e)
        {
            if (m_CurrentHIDControl3_Enable && e.StylusDevice != null)
                return;

            System.Windows.Point pt = Mouse.GetPosition(this);
            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            // Wheel events send action 7 under HIDType 5 or 1 and carry no position, only the
            // notch count.
            if (m_bReportTouchPad && m_LastPointInit && m_CurrentHIDControl5_Enable)
            {
                exrInParams["HIDType"] = 5;
                exrInParams["HIDAction"] = 7;
                // Integer division by 120, one standard wheel notch: a delta of 240 sends 2, -120
                // sends -1, and a partial delta of 60 sends 0.
                exrInParams["MouseParam1"] = (int)(e.Delta / 120);
            }
            else
            {
                exrInParams["HIDType"] = 1;
                exrInParams["HIDAction"] = 7;
                exrInParams["MouseParam1"] = (int)(e.Delta / 120);
            }

            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }
        }

        private void ShowVideoKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int exKeyvalue = -1;
            // WPF reports Alt combinations and F10 as Key.System with the real key in SystemKey,
            // so that key is converted instead to get its Win32 virtual-key code.
            if (e.Key == Key.System)
                exKeyvalue = KeyInterop.VirtualKeyFromKey(e.SystemKey);
            else
                exKeyvalue = KeyInterop.VirtualKeyFromKey(e.Key);

            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            exrInParams["HIDType"] = 2;
            exrInParams["HIDAction"] = 8;
            exrInParams["Symbol"] = exKeyvalue;

            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }

            // Marking the event handled stops further routing, so keys such as Tab do not also act
            // on this window.
            e.Handled = true;
        }

        private void ShowVideoKeyUp(object sender, System.Windows.Input.KeyEventArgs e)
        {
            int exKeyvalue = -1;
            if (e.Key == Key.System)
                exKeyvalue = KeyInterop.VirtualKeyFromKey(e.SystemKey);
            else
                exKeyvalue = KeyInterop.VirtualKeyFromKey(e.Key);

            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            exrInParams["HIDType"] = 2;
            exrInParams["HIDAction"] = 9;
            exrInParams["Symbol"] = exKeyvalue;

            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }

            e.Handled = true;
        }

        private void ShowVideoTouchFrameReported(object sender, System.Windows.Input.TouchFrameEventArgs e)
        {
            // Positions are taken relative to this window, and the frame includes every contact
            // reported since the last frame.
            System.Windows.Input.TouchPointCollection points = e.GetTouchPoints(this);
            Dictionary<String, Object> exrInParams = new Dictionary<string, object>();
            Dictionary<String, Object> exrOutParams = null;
            Dictionary<String, Object> exrInTmpParams = null;
            double DpiWidthFactor = 0;
            double DpiHeightFactor = 0;
            GetDpiFactor(this, ref DpiWidthFactor, ref DpiHeightFactor);
            // Each kept contact becomes a nested dictionary under the keys "0", "1", …, numbered
            // by ExitCount, so skipped contacts leave no gaps.
            exrInParams["HIDType"] = 4;
            exrInParams["Count"] = points.Count;

            double x = 0;
            double y = 0;
            double ScreenTop = this.Margin.Top;
            double ScreenLeft = this.Margin.Left;
            double ScreenHeight = this.Height;
            double ScreenWidth = this.Width;
            int ExitCount = 0;
            for (int i = 0; i < points.Count; i++)
            {
                x = points[i].Position.X - ScreenLeft;
                y = points[i].Position.Y - ScreenTop;
                // Contacts outside the window's size are skipped and produce no entry. Count holds
                // the number of contacts kept.
                if (x < 0 || x > ScreenWidth || y < 0 || y > ScreenHeight)
                {
                    continue;
                }
                exrInTmpParams = new Dictionary<string, object>();
                // The touch device Id lets the receiver match the same finger across successive
                // frames.
                exrInTmpParams["ID"] = points[i].TouchDevice.Id;
                // Touch codes are 17 for down, 16 for move and 18 for up.
                if (points[i].Action == TouchAction.Down)
                {
                    exrInTmpParams["HIDAction"] = 17;
                }
                else if (points[i].Action == TouchAction.Move)
                {
                    exrInTmpParams["HIDAction"] = 16;
                }
                else if (points[i].Action == TouchAction.Up)
                {
                    exrInTmpParams["HIDAction"] = 18;
                }
                // With the default constant 4.5 for a 1280-wide window and a factor of 1, a
                // contact at x = 640 is sent as 2880.
                exrInTmpParams["TouchParam1"] =
                    (int)((points[i].Position.X - ScreenLeft) * m_BackChannelTouchXConstant * DpiWidthFactor);
                exrInTmpParams["TouchParam2"] =
                    (int)((points[i].Position.Y - ScreenTop) * m_BackChannelTouchYConstant * DpiHeightFactor);

                exrInParams[ExitCount.ToString()] = exrInTmpParams;

                ExitCount++;
            }
            // Replaces the earlier points.Count, which could be larger if contacts were skipped.
            exrInParams["Count"] = ExitCount;
            
            if (m_CurrentHIDOperation != null)
            {
                m_CurrentHIDOperation.ExecOperation(exrInParams, ref exrOutParams);
            }
        }

        /// <summary>
        /// Supplies the operation that receives every input report; until it is set, handlers build
        /// reports and drop them.
        /// </summary>
        public void SetHIDOperation(OperationManaged CurrentHIDOperation)
        {
            m_CurrentHIDOperation = CurrentHIDOperation;
        }

        /// <summary>
        /// Must be set before the window loads, since ShowVideoAction reads the attribute flags
        /// only once.
        /// </summary>
        public void SetHIDAttribute(OperationManaged CurrentHIDAttribute)
        {
            m_CurrentHIDAttribute = CurrentHIDAttribute;
        }

        /// <summary>
        /// Called by the input handlers on each event and returns the factors through its ref
        /// parameters, both of which leave as 1. PresentationSource.FromVisual yields null for a
        /// window that has no source yet, so this is meant to run only after the window is shown.
        /// </summary>
        public static void GetDpiFactor(Window window, ref double DpiWidthFactor, ref double DpiHeightFactor)
        {
            PresentationSource source = PresentationSource.FromVisual(window);
            Matrix m = source.CompositionTarget.TransformToDevice;
            DpiWidthFactor = 1;
            DpiHeightFactor = 1;
        }
    }
}
