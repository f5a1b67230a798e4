/*
 * Runs the administrator window for a screen-sharing server. The constructor attaches the window
 * to the shared NSSServer and AppSetting objects and to its own controls, then loads images,
 * position, language and saved settings. When the window loads, the attendee list gets a style
 * built from runtime colors and a message hook is added to the native handle. Each time the window
 * is shown or hidden, the visibility handler refreshes the login code, menu marks, scene
 * controller and share-notification blink. Player state is requested through PBCCommandAssistant,
 * and the answers arrive later in the return handlers passed with each command.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Diagnostics;

using NSSModel;
using DraveRia;
using IxroVo;

namespace DraveRia
{
    public partial class AdminControlPanel : Window
    {
        /// <summary>
        /// Win32 import that brings the window with the given handle to the foreground; it is
        /// public and static, so callers need no instance.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Win32 import that changes a window's show state without waiting for the target window's
        /// thread to respond.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        /// <summary>
        /// Stays null until Window_Loaded, because a native handle exists only once the window has
        /// loaded.
        /// </summary>
        private HwndSource hwndSource;
        /// <summary>
        /// Holds the delegate passed to AddHook, which is the same instance RemoveHook would need
        /// to detach WndProc.
        /// </summary>
        private HwndSourceHook hshHwndSourceHook;
        /// <summary>
        /// Show-command value for ShowWindowAsync; 1 is the Win32 normal-show code.
        /// </summary>
        private const int WS_SHOWNORMAL = 1;

        /// <summary>
        /// Starts at the None state until feature events update it.
        /// </summary>
        public FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;

        private AboutForm af;

        /// <summary>
        /// Created unsignaled; each Set releases one waiting thread and then resets on its own.
        /// </summary>
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);

        // indicates whether user can access some advance settings
        public bool isAllowAdvanceSetting = true;
        // indicates whether user is allowed to edit settings on the admin panel
        public bool isAllowWebConfig = true;
       
        /// <summary>
        /// Filled from InitWindow each time the window is shown; a nonzero count starts the
        /// DocShare blink, and the hide branch uses the same test to stop it.
        /// </summary>
        private int m_UndiscoverNewShareSessionCount;

        /// <summary>
        /// Set in the constructor to the process-wide default server, whose events all feed this
        /// window.
        /// </summary>
        public NSSServer m_Server;
        /// <summary>
        /// Set to null in the constructor.
        /// </summary>
        public NSSJoiner m_Presenter;
        /// <summary>
        /// Set from the constructor argument of the same name.
        /// </summary>
        public NSSScreenMirror m_ScreenMirror;
        /// <summary>
        /// Kept in a field so the exact delegate added to FeatureStatusChanged can later be removed
        /// with -=.
        /// </summary>
        private FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;
        /// <summary>
        /// Starts at -1 until a user index is assigned.
        /// </summary>
        public int m_AdmPanel_UserIndex = -1;

        /// <summary>
        /// Shared settings object from AppSetting.GetDefaultSetting; several of its change events
        /// are handled by this window.
        /// </summary>
        private AppSetting m_Setting;

        // indicates whether user is allowed to set resolution
        public bool isAllowSetResolution;
        // indicates whether user is allowed to change the webpage
        public bool isWebPageSetup;
        // indicates whether user is allowed to enable AirView function
        public bool isAllowAirView;
        // indicates whether user is allowed to login Admin Panel without loginCode
        public bool isAllowAutoLoginAdmin;
        // indicates whether user has access to IE
        public bool isDefaultWebPage;
        // indicates whether user is allowed to use ZoomIn function
        public bool isAllowZoomIn;
        // indicates whether user is allowed to toggle the mirror/extend function
        public bool isAllowExtendMode;
        // indicates whether user is allowed to toggle the video/doc mode
        public bool isAllowStreamModeSwitch;
        // indicates whether user is allowed to set the aspectratio
        public bool isAllowAspectRatio;
        // indicates whether user is allowed to shift conf control engage to bp, ap, or bp
        public bool isAllowConfCtrl;
        // indicates whether user is allowed to show remote mouse cursor
        public bool isAllowRemoteCursor;
        // indicates whether user is allowed to use USBBackChannel function
        public bool isAllowUSBBackChannel;
        // indicates whether user is allowed to toggle the mirror/extend function in mirror mode
        public bool isAllowMirrorExtend;
        // indicates whether user is allowed to toggle the autosave on or off
        public bool isAllowAutoSave;
        // indicates whether user is allowed to toggle the autoadj on or off
        public bool isAllowAutoAdj;
        // indicates whether user is allowed to check update
        public bool isAllowMenuCheckUpdate;

        // refresh scheme, 0: refresh in all preview panes
        //                 1: turn archive preview off/on when refreshed
        public int AdminPreviewRefreshScheme;

        private bool isMute;
        private int m_iScreenWidth;
        private int m_iScreenHeight;
        private string m_AdmNameInAttendeeList;
        public int Volume_num;

        private JoinerPreviewer m_CurrentPreviewer;
        private Process AnnotatorProcess;
        public bool isSetup;

        // destAreaSelectedForm for the camera crop function
        private Form1 DesktopAreaSelectionForm;

        // preview column ~ list of desktop previewers
        private Dictionary<string, JoinerPreviewer> m_DesktopPreviewers = new Dictionary<string,JoinerPreviewer>();

        // command assistant
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();

        // scene adaptation for admin panel
        public AdminPanelSceneController m_CurrentSceneController = null;
        /// <summary>
        /// Built in the constructor with this window, while m_CurrentSceneController starts null,
        /// so the visibility handler skips Engage and TakeRest until a controller is assigned.
        /// </summary>
        public ConferenceAdmSceneController4AdmPanel m_AdmSceneController = null;

        // UI Infomation for AttendeeList
        private UIInfoForListBox attendeListUIInfo = new UIInfoForListBox();

        // Joinercount/Adminlabel setting
        private bool joinerCountType = false;


        /// <summary>
        /// Wires the window in a fixed order: named controls exist only after InitializeComponent,
        /// the field m_ScreenMirror is set before FunctionSwitch and LoadImage run, and
        /// RestoreSetting runs last, after every handler is in place.
        /// </summary>
        public AdminControlPanel(NSSScreenMirror m_ScreenMirror)
        {
            InitializeComponent();

            // Applies the shared GlobalFontStyle resource to the whole window.
            object obj = this.FindResource("GlobalFontStyle");
            if (obj != null)
            {
                this.Style = (Style)obj;
            }

            // Loaded fires later, when the native handle exists, so handle-based setup waits for
            // Window_Loaded.
            Loaded += Window_Loaded;

            // connect status changed event handler
            m_Server = NSSServer.GetDefaultNSSServer();
            // These handlers are added to the long-lived default server, which keeps a reference
            // to this window for as long as they stay attached.
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);

            // feature check
            m_FeatureStatusChangedHandler = new FeatureStatusChangedEventHandler(MirrorStatusChanged);
            // Uses the stored delegate rather than a new one, so the same instance can be removed
            // later.
            m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
            m_Server.FeatureIncoming += new FeatureIncomingEventHandler(OnNSSServerFeatureIncoming);
            m_Server.JoinerFeatureIncoming += new FeatureIncomingEventHandler(OnJoinerFeatureIncoming);
            // No presenter is attached when the panel is created.
            m_Presenter = null;

            m_Server.JoinersChanged += new NSSServer.JoinersChangedEventHandler(OnJoinersChanged);

            // setting
            m_Setting = AppSetting.GetDefaultSetting();

            // select changed event handler
            AttendeeList.SelectionChanged += new SelectionChangedEventHandler(AttendeeList_SelectionChanged);

            // Initialises the preview canvas before any preview events reach it.
            imPreviewCanvas.Init();
            
            // MouseLeftButtonDown event handler for application control
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            // brBase handles both left-button presses and mouse leave.
            brBase.MouseLeave += new System.Windows.Input.MouseEventHandler(brBase_MouseLeave);

            // all images event handler
            imAbout.MouseEnter += new System.Windows.Input.MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new System.Windows.Input.MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            imMin.MouseEnter += new System.Windows.Input.MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new System.Windows.Input.MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new System.Windows.Input.MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new System.Windows.Input.MouseEventHandler(imClose_MouseLeave);

            imPlay.MouseEnter += new System.Windows.Input.MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new System.Windows.Input.MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);

            imStop.MouseEnter += new System.Windows.Input.MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new System.Windows.Input.MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += new MouseButtonEventHandler(imStop_MouseLeftButtonDown);

            imRefresh.MouseEnter += new System.Windows.Input.MouseEventHandler(imRefresh_MouseEnter);
            imRefresh.MouseLeave += new System.Windows.Input.MouseEventHandler(imRefresh_MouseLeave);
            imRefresh.MouseLeftButtonDown += new MouseButtonEventHandler(imRefresh_MouseLeftButtonDown);

            imMute.MouseEnter += new System.Windows.Input.MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new System.Windows.Input.MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);

            // Uses the tunnelling preview event because the slider's thumb marks the ordinary
            // button-up as handled; this way a release at the end of a drag still reaches
            // VolumeSlider_MouseUp.
            VolumeSlider.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(VolumeSlider_MouseUp);


            imSetup.MouseEnter += new System.Windows.Input.MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new System.Windows.Input.MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);
            // The setup image also reacts to a right-button press, separately from its left-button
            // handler.
            imSetup.MouseRightButtonDown += new MouseButtonEventHandler(imSetup_MouseRightButtonDown);
            // The menu items below raise Click, even where the handler names mention
            // MouseLeftButtonDown.
            MenuDisableConfCtrl.Click += new RoutedEventHandler(ConfCtrl_Click);
            MenuConfCtrl_BasicPanel.Click += new RoutedEventHandler(MenuConfCtrl_BasicPanel_Click);
            MenuConfCtrl_AdminPanel.Click += new RoutedEventHandler(MenuConfCtrl_AdminPanel_Click);
            MirrorMainDisplay.Click += new RoutedEventHandler(MirrorMainDisplay_MouseLeftButtonDown);
            MirrorExtendDisplay.Click += new RoutedEventHandler(MirrorExtendDisplay_MouseLeftButtonDown);
            MenuPresentationMode.Click += new RoutedEventHandler(MenuPresentationMode_MouseLeftButtonDown);
            MenuVideoMode.Click += new RoutedEventHandler(MenuVideoMode_MouseLeftButtonDown);
            MirrorSpecificArea.Click += new RoutedEventHandler(MirrorSpecificArea_MouseLeftButtonDown);
            BackToMirror.Click += new RoutedEventHandler(BackToMirror_MouseLeftButtonDown);
            MenuInfo.Click += new RoutedEventHandler(MenuInformation_MouseLeftButtonDown);

            // One handler covers both hiding and showing; it checks IsVisible to tell which
            // happened.
            IsVisibleChanged += new DependencyPropertyChangedEventHandler(AdminPanel_IsVisibleChanged);

            // Closing this window ends the whole process.
            Closed += new EventHandler(AdminControlPanel_Closed);

            imAnnotator.MouseEnter += new MouseEventHandler(imAnnotator_MouseEnter);
            imAnnotator.MouseLeave += new MouseEventHandler(imAnnotator_MouseLeave);
            imAnnotator.MouseLeftButtonDown += new MouseButtonEventHandler(imAnnotator_MouseLeftButtonDown);

            imStopAll.MouseEnter += new MouseEventHandler(imStopAll_MouseEnter);
            imStopAll.MouseLeave += new MouseEventHandler(imStopAll_MouseLeave);
            imStopAll.MouseLeftButtonDown += new MouseButtonEventHandler(imStopAll_MouseLeftButtonDown);

            imFullScreen.MouseEnter += new MouseEventHandler(imFullScreen_MouseEnter);
            imFullScreen.MouseLeave += new MouseEventHandler(imFullScreen_MouseLeave);
            imFullScreen.MouseLeftButtonDown += new MouseButtonEventHandler(imFullScreen_MouseLeftButtonDown);

            imConference.MouseEnter += new MouseEventHandler(imConference_MouseEnter);
            imConference.MouseLeave += new MouseEventHandler(imConference_MouseLeave);
            imConference.MouseLeftButtonDown += new MouseButtonEventHandler(imConference_MouseLeftButtonDown);

            imDocShare.MouseEnter += new MouseEventHandler(imDocShare_MouseEnter);
            imDocShare.MouseLeave += new MouseEventHandler(imDocShare_MouseLeave);
            imDocShare.MouseLeftButtonDown += new MouseButtonEventHandler(imDocShare_MouseLeftButtonDown);

            // setting event handler
            m_Setting.MirrorModeChanged += new AppSetting.MirrorModeChangedEventHandler(m_Setting_MirrorModeChanged);
            m_Setting.MirrorDisplayChanged += new AppSetting.MirrorDisplayChangedEventHandler(m_Setting_MirrorDisplayChanged);
            m_Setting.StreamingModeChanged += new AppSetting.StreamingModeChangedEventHandler(m_Setting_StreamingModeChanged);
            m_Setting.ResolutionIndexChanged += new AppSetting.ResolutionIndexChangedEventHandler(m_Setting_ResolutionIndexChanged);
            m_Setting.AspectRatioChanged += new AppSetting.AspectRatioChangedEventHandler(m_Setting_AspectRatioChanged);
            m_Setting.AutoRatioChanged += new AppSetting.AutoRatioChangedEventHandler(m_Setting_AutoRatioChanged);
            m_Setting.AutoAdjChanged += new AppSetting.AutoAdjChangedEventHandler(m_Setting_AutoAdjChanged);

            // The parameter has the same name as the field, so this. is needed to store it.
            this.m_ScreenMirror = m_ScreenMirror;

            // Feature permissions are set before images, position and language are loaded.
            FunctionSwitch();
            LoadImage();
            ChangeLocation();
            ResetLanguage();

            // The scene controller receives this window, so its constructor can reach the panel's
            // members.
            m_AdmSceneController = new ConferenceAdmSceneController4AdmPanel(this);
            m_CurrentSceneController = null;

            // Ctrl+Alt+D toggles debug mode, Alt+F4 runs closeWindows and Ctrl+T opens the
            // self-tester; the bindings sit on the window, so the keys work wherever focus is
            // inside it.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            CommandBindings.Add(new CommandBinding(scClosedCommand, this.closeWindows));
            scSelfTestCommand.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            CommandBindings.Add(new CommandBinding(scSelfTestCommand, scSelfTest));

            // Saved settings are restored only after every event handler is attached.
            RestoreSetting();
        }

        /// <summary>
        /// Kill ends the process at once, so other windows and threads stop without running their
        /// cleanup or finally blocks.
        /// </summary>
        private void AdminControlPanel_Closed(object sender, EventArgs e)
        {
            // Terminates the current process.
            Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Builds the attendee item style and hooks WndProc into the native message loop; both
        /// steps need the loaded window.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            CreateTriggersForListBox();
            // Gets the HwndSource for this window's native handle.
            hwndSource = HwndSource.FromHwnd(new System.Windows.Interop.WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                // The same delegate instance is kept in hshHwndSourceHook.
                hshHwndSourceHook = new HwndSourceHook(this.WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Builds the attendee item style in code, because its thickness, corner radius and colors
        /// come from attendeListUIInfo at runtime rather than from XAML.
        /// </summary>
        private void CreateTriggersForListBox()
        {
            Style mystyle = new Style(typeof(ListBoxItem));
            // A null focus visual style removes the dashed keyboard-focus rectangle from items.
            mystyle.Setters.Add(new Setter(ListBoxItem.FocusVisualStyleProperty, null));

            ControlTemplate template1 = new ControlTemplate(typeof(ListBoxItem));

            // contentPresenter
            FrameworkElementFactory cpTextBlock = new FrameworkElementFactory(typeof(ContentPresenter), "Content");
            cpTextBlock.SetValue(ContentPresenter.MarginProperty, new Thickness(10, 3, 10, 3));

            // innerborder: transparent
            FrameworkElementFactory xborder1 = new FrameworkElementFactory(typeof(Border), "InnerBorder");
            xborder1.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            xborder1.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            xborder1.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            xborder1.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
            xborder1.AppendChild(cpTextBlock);

            // outer border
            FrameworkElementFactory xborder2 = new FrameworkElementFactory(typeof(Border), "OuterBorder");
            xborder2.SetValue(Border.MarginProperty, new Thickness(1));
            // The thickness and corner radius come from attendeListUIInfo and are cast to double
            // for the Thickness and CornerRadius constructors.
            xborder2.SetValue(Border.BorderThicknessProperty, new Thickness((double)attendeListUIInfo.BorderThickness));

            xborder2.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            xborder2.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            xborder2.SetValue(Border.CornerRadiusProperty, new CornerRadius((double)attendeListUIInfo.BorderCornerRadius));
            xborder2.AppendChild(xborder1);

            // Visual tree: OuterBorder contains InnerBorder, which contains the content presenter.
            template1.VisualTree = xborder2;

            // BrushConverter turns color strings such as a named color or "#FF3399FF" into
            // brushes.
            BrushConverter converter = new BrushConverter();

            // Defines the trigger
            Trigger isMouseOverTrigger = new Trigger();
            isMouseOverTrigger.Property = ListBoxItem.IsMouseOverProperty;
            isMouseOverTrigger.Value = true;
            // The string "Transparent" is mapped directly to Brushes.Transparent, and any other
            // value goes through BrushConverter; each setter is aimed at the OuterBorder element.
            if (attendeListUIInfo.MouseOverBackground.Equals("Transparent"))
            {
                isMouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.Transparent, "OuterBorder"));
            }
            else
            {
                isMouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, (Brush)converter.ConvertFrom(attendeListUIInfo.MouseOverBackground), "OuterBorder"));
            }
            // The border color is always converted, so MouseOverBorder must be text BrushConverter
            // can parse, or ConvertFrom throws.
            isMouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BorderBrushProperty, (Brush)converter.ConvertFrom(attendeListUIInfo.MouseOverBorder), "OuterBorder"));
            template1.Triggers.Add(isMouseOverTrigger);

            // Defines another trigger
            Trigger isSelectedTrigger = new Trigger();
            isSelectedTrigger.Property = ListBoxItem.IsSelectedProperty;
            isSelectedTrigger.Value = true;
            if (attendeListUIInfo.SelectedBackground.Equals("Transparent"))
            {
                isSelectedTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.Transparent, "OuterBorder"));
            }
            else
            {
                isSelectedTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, (Brush)converter.ConvertFrom(attendeListUIInfo.SelectedBackground), "OuterBorder"));
            }
            isSelectedTrigger.Setters.Add(new Setter(ListBoxItem.BorderBrushProperty, (Brush)converter.ConvertFrom(attendeListUIInfo.SelectedBorder), "OuterBorder"));
            template1.Triggers.Add(isSelectedTrigger);

            mystyle.Setters.Add(new Setter(Control.TemplateProperty, template1));
            // Replacing ItemContainerStyle applies the template to every attendee item.
            AttendeeList.ItemContainerStyle = mystyle;

            // Clearing the list's own background and border lets the window background show
            // through; the text color comes from attendeListUIInfo.TextColor.
            AttendeeList.Background = null;
            AttendeeList.BorderBrush = null;
            AttendeeList.Foreground = (Brush)new BrushConverter().ConvertFrom(attendeListUIInfo.TextColor);
        }

        /// <summary>
        /// Static commands shared by all instances; each constructor adds its key gestures to these
        /// same objects.
        /// </summary>
        public static RoutedCommand scClosedCommand = new RoutedCommand();
        public static RoutedCommand scSelfTestCommand = new RoutedCommand();
        public static RoutedCommand scDebugModeCommand=new RoutedCommand();

        /// <summary>
        /// Flips m_bDebug and logs around the flip; both messages print the old and new values, so
        /// starting from false both read "DebugMode: False -&gt; True".
        /// </summary>
        private void scDebugMode(object target, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        /// <summary>
        /// Opens the self-test window provided by InitWindow.
        /// </summary>
        private void scSelfTest(object target, ExecutedRoutedEventArgs e)
        {
            InitWindow.GetSelfTester().Show();
        }

        /// <summary>
        /// On hide, it rests the scene controller and stops the DocShare blink; on show, it
        /// refreshes the login code, player parameters, images, menu marks and scene, and restarts
        /// the blink if new share sessions are waiting.
        /// </summary>
        private void AdminPanel_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // do what has to be done when it is closed
            if (!IsVisible)
            {
                // TakeRest is called only when a scene controller has been assigned.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.TakeRest();
                if (m_UndiscoverNewShareSessionCount != 0)
                {
                    // Passing null removes the running animation, so the image's opacity returns
                    // to its base value.
                    imDocShare.BeginAnimation(Image.OpacityProperty, null);
                }

            }
            // do what has to be done when it is re-opened
            else
            {
                // Reads the current login record from the server each time the panel opens.
                BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
                // When the password equals InitWindow.sDefaultLoginPwd, the label shows a mask
                // instead of the password; otherwise the password itself is shown.
                if (record.m_Password.CompareTo(InitWindow.sDefaultLoginPwd) == 0)
                {
                    lbLoginCode.Content = "* * * *";
                }
                else
                {
                    lbLoginCode.Content = record.m_Password;
                }
                
                // Get parameters from Player;
                if (record.IsVersionGreaterThan_EqualTo(1,0))
                {
                    getPlayerAttributes();
                }
                else
                {
                    getAudioMute(0);
                    getAudioVolume(0);
                    getRadioBand(0);
                    initRatio();
                }
                
                // load images
                LoadImage();
                // menu state
                if (m_Setting.MirrorMode == (int)Utility.eSSMode.ExtendMode)
                {
                    MenuExtend.Foreground = new SolidColorBrush(Colors.Red);
                    MenuMirror.Foreground = new SolidColorBrush(Colors.Black);
                    MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                    MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {
                    MenuExtend.Foreground = new SolidColorBrush(Colors.Black);
                    MenuMirror.Foreground = new SolidColorBrush(Colors.Red);
                    if (m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
                    {
                        MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
                        MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                    }
                    else
                    {
                        MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                        MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Red);
                    }
                }

                // Engage runs before ChangeScene, which receives the server's current feature
                // status.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.Engage();
                    m_CurrentSceneController.ChangeScene(m_Server.FeatureStatus);
                }

                // Counts the download sessions not yet checked; any nonzero value starts the
                // blink.
                m_UndiscoverNewShareSessionCount = InitWindow.UncheckedDownloadSessionCount();
                if (m_UndiscoverNewShareSessionCount != 0)
                {
                    // Opacity goes from 1 to 0 in 0.5 s and back, repeating forever, so one blink
                    // cycle takes 1 s until the hide branch removes it.
                    DoubleAnimation animation = new DoubleAnimation();
                    animation.From = 1.0;
                    animation.To = 0.0;
                    animation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    animation.AutoReverse = true;
                    animation.RepeatBehavior = RepeatBehavior.Forever;
                    imDocShare.BeginAnimation(Image.OpacityProperty, animation);
                }
            }
        }
        
        /// <summary>
        /// Sends GetRadioBand with an empty argument dictionary to the server's playback
        /// controller; the reply arrives later in OnReturnGetRes, and a nonzero return from IssueTo
        /// means the request was not issued, so only a console line is written.
        /// </summary>
        private void getRadioBand(int rBand)
        {
            string cmd = "GetRadioBand";
            Dictionary<string, object> dict = new Dictionary<string, object>();

            int iRes = 0;

            if (0 != (iRes = m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, dict, 
                                new IxroVo.PBCReturnHandler(OnReturnGetRes), 0, false, false)))
            {
                Console.WriteLine("GetRadioBand failed!!!");
                return;
            }
        }
        
        /// <summary>
        /// Sends GetResolution to the playback controller in the same way; OnInitRatio handles the
        /// reply, and a nonzero IssueTo result logs the failure and returns.
        /// </summary>
        private void initRatio()
        {
            string cmd = "GetResolution";
            Dictionary<string, object> dict = new Dictionary<string, object>();

            int iRes = 0;

            if (0 != (iRes = m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, dict,
                                new IxroVo.PBCReturnHandler(OnInitRatio), 0, false, false)))
            {
                Console.WriteLine("GetResolution failed!!!");
                return;
            }
        }
        
        // Get Playeratributes
        private void getPlayerAttributes()
        {
            // The combined request used for newer login records; OnReturnGetPlayerAttributes
            // handles the reply.
            string cmd = "GetPlayerAttributes";
            Dictionary<string, object> dict = new Dictionary<string, object>();
                        
            int iRes = 0;

            // A nonzero IssueTo result means the request was not issued; the failure is only
            // written to the console.
            if (0 != (iRes = m_CommandAssistant.IssueTo(m_Server.PlaybackController, cmd, dict, 
                                new IxroVo.PBCReturnHandler(OnReturnGetPlayerAttributes), 0, false, false)))
            {
                Console.WriteLine("GetPlayerAttributes failed!!!");
                return;
            }
        }
    }
}
