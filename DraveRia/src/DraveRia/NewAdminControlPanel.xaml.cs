/*
 * A WPF window that serves as the administrator's control panel. The constructor subscribes to
 * events from the default NSSServer and from the AppSetting object, and it wires mouse handlers
 * onto the icon images and menu items. It then runs the layout and language setup, creates the
 * conference scene controller and binds three keyboard shortcuts. Once the window has loaded, it
 * styles the attendee list in code and hooks a Win32 message procedure. Each time the panel is
 * shown, it refreshes the login code, the menu highlights and the document-share blink, and it
 * sends playback queries through m_CommandAssistant; hiding it rests the active scene controller.
 * Closing the window kills the whole process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Management;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;

using NSSModel;
using IxroVo;

using Color = System.Windows.Media.Color;
using Point = System.Windows.Point;

namespace DraveRia
{
    /// <summary>
    /// NewAdminControlPanel.xaml の相互作用ロジック
    /// </summary>
	public partial class NewAdminControlPanel : Window
    {
        #region variable initialization
        /// <summary>
        /// Set in Window_Loaded from the window's handle. It stays null if HwndSource.FromHwnd
        /// finds no source, and then the WndProc hook is never installed.
        /// </summary>
        private HwndSource hwndSource;
        /// <summary>
        /// Kept in a field so the exact delegate instance passed to AddHook stays referenced for as
        /// long as the window lives.
        /// </summary>
        private HwndSourceHook hshHwndSourceHook;

        /// <summary>
        /// The Win32 show command for a normal restore, for use as the cmdShow argument of
        /// ShowWindowAsync below.
        /// </summary>
        private const int WS_SHOWNORMAL = 1;
        /// <summary>
        /// Direct user32 imports for showing a window and bringing it to the foreground.
        /// SetForegroundWindow is public, so other classes can call it through this type.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
        private AboutForm af = null;
        /// <summary>
        /// Filled from InitWindow.UncheckedDownloadSessionCount() each time the panel is shown. A
        /// nonzero value means the imDocShare blink animation was started, and the hide path
        /// removes that animation.
        /// </summary>
        private int m_UndiscoverNewShareSessionCount = 0;
        public NSSModel.NSSServer m_Server;
        public NSSModel.NSSJoiner m_SelectedJoiner;
        public NSSModel.NSSScreenMirror m_ScreenMirror;
        /// <summary>
        /// Starts as None. AttendeeList_MouseDoubleClick overwrites it with the selected joiner's
        /// status before deciding whether to start or stop.
        /// </summary>
        public NSSModel.FeatureState m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
        public NSSModel.FullScreenState m_CurrentFullScreenState;

        /// <summary>
        /// The feature and full-screen handlers are stored in fields, unlike the other server
        /// handlers, so the exact delegate instances subscribed in the constructor stay reachable.
        /// </summary>
        private NSSModel.FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler = null;
        private NSSModel.FullScreenStatusChangedEventHandler m_FullScreenStatusChangedHandler = null;
        private AppSetting m_Setting;

        //Menu Limit
        public bool isAllowSetResolution;
        /// <summary>
        /// Menu limit flags. Like isAllowSetResolution above, they hold the C# default of false
        /// unless assigned, except isAllowAdvanceSetting and isAllowWebConfig, which start as true.
        /// </summary>
        public bool isWebPageSetup;
        public bool isAllowAirView;
        public bool isAllowAdvanceSetting = true;
        public bool isAllowWebConfig = true;
        public bool isAllowAutoLoginAdmin;
        public bool isDefaultWebPage;
        public bool isAllowZoomIn;
        public bool isAllowExtendMode;
        public bool isAllowStreamModeSwitch;
        public bool isAllowAspectRatio;
        public bool isAllowConfCtrl;
        public bool isAllowRemoteCursor;
        public bool isAllowUSBBackChannel;
        public bool isAllowMirrorExtend;
        public bool isAllowAutoSave;
        public bool isAllowAutoAdj;
        public bool isAllowMenuCheckUpdate;
        public Int32 AdminPreviewRefreshScheme;
        private bool isMute = false;
        
        private int m_iScreenWidth;
        private int m_iScreenHeight;
        
        private string m_AdmNameInAttendeeList; //to know AdmnPanel object should be updated
        /// <summary>
        /// Starts at -1 so that no attendee index is taken to be the admin panel entry before one
        /// is assigned.
        /// </summary>
        public int m_AdmPanel_UserIndex = -1; //to know AdmnPanel object index

        public int Volume_num;
        private JoinerPreviewer m_CurrentPreviewer;

        private System.Diagnostics.Process AnnotatorProcess;
        public bool isSetup;
        
        /// <summary>
        /// Desktop previewers keyed by a string, so each key maps to at most one JoinerPreviewer.
        /// </summary>
        private Dictionary<string, JoinerPreviewer> m_DesktopPreviewers = new Dictionary<string, JoinerPreviewer>();

        /// <summary>
        /// Sends named commands to m_Server.PlaybackController and routes each reply to a
        /// PBCReturnHandler, as getRadioBand and getPlayerAttributes do.
        /// </summary>
        private PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();

        private Form1 DesktopAreaSelectionForm = null;

        public NewAdminPanelSceneController m_CurrentSceneController = null;
        public NewConferenceAdmSceneController4AdmPanel m_AdmSceneController = null;
        
        private bool joinerCountType;

        /// <summary>
        /// An AutoResetEvent created unsignaled: a waiter blocks until Set is called, and each Set
        /// releases only one waiter before the event resets.
        /// </summary>
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);

        /// <summary>
        /// Supplies the colour strings, border thickness and corner radius that
        /// CreateTriggersForListBox reads to build the attendee list item template.
        /// </summary>
        private UIInfoForListBox attendeListUIInfo = new UIInfoForListBox();

        private string m_AirViewAddress;

        /// <summary>
        /// The parameter shares the field's name, which is why the field is assigned through this.
        /// InitializeComponent must run first, because every named XAML element used below
        /// (AttendeeList, imPreviewCanvas, the icons and menus) is null until it does.
        /// </summary>
        public NewAdminControlPanel(NSSModel.NSSScreenMirror m_ScreenMirror)
        {
            InitializeComponent();
            
            // Use the font set as default for the Admin Panel
            object resource = FindResource("GlobalFontStyle");

            // The style is applied only when the lookup yields a non-null resource, and the
            // window's existing style is kept otherwise.
            if (resource != null)
                Style = (Style)resource;
            
            // Set an RouterEventHandler
            this.Loaded += new RoutedEventHandler(Window_Loaded);

            // Variables to communicate with Server module are defined.
            m_Server = NSSServer.GetDefaultNSSServer();
            // Server events are subscribed before any UI setup, so status changes raised from this
            // point on reach the panel's handlers.
            m_Server.ConnectStatusChanged +=
                new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Server.ControlModeChanged +=
                new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);

            m_FeatureStatusChangedHandler =
                new FeatureStatusChangedEventHandler(MirrorStatusChanged);
            m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;

            m_FullScreenStatusChangedHandler =
                new FullScreenStatusChangedEventHandler(FullScreenStatusChanged);
            m_Server.FullScreenStatusChanged += m_FullScreenStatusChangedHandler;

            m_Server.FeatureIncoming +=
                new FeatureIncomingEventHandler(OnNSSServerFeatureIncoming);

            // A attendee (NSSJoiner) currently seleted in the Attendee List
            // to which this AdminPanel send the Command.
            m_Server.JoinerFeatureIncoming +=
                new FeatureIncomingEventHandler(OnJoinerFeatureIncoming);
            // No attendee is selected at start; AttendeeList_SelectionChanged is wired a few lines
            // below to track the selection.
            m_SelectedJoiner = null;

			m_Server.JoinersChanged +=
				new NSSServer.JoinersChangedEventHandler(OnJoinersChanged);
            
            m_Server.DocumentShareEvent +=
                new NSSServer.DocumentShareEventHandler(OnDocumentShareEvent);
            
            //Get Setting object
            m_Setting = AppSetting.GetDefaultSetting();
            // Add an event handler which runs when an element except control area is selected.
            AttendeeList.SelectionChanged += 
                new SelectionChangedEventHandler(AttendeeList_SelectionChanged);
            // The preview canvas is initialised here, before the window loads, in the middle of
            // the event wiring.
            imPreviewCanvas.Init();

            // Add an event handler for dragging within the control area.
            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            // Left-button presses on the background border, and the mouse leaving it, are handled
            // for dragging within the control area.
            brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

            imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);
            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);
            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);

            // Transparent anymation is enabled when mouse is over the
            // operation control icon.
            imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += 
                new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);
            imStop.MouseEnter += new MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += 
                new MouseButtonEventHandler(imStop_MouseLeftButtonDown);
            imRefresh.MouseEnter += new MouseEventHandler(imRefresh_MouseEnter);
            imRefresh.MouseLeave += new MouseEventHandler(imRefresh_MouseLeave);
            imRefresh.MouseLeftButtonDown +=
                new MouseButtonEventHandler(imRefresh_MouseLeftButtonDown);

            imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown +=
                new MouseButtonEventHandler(imMute_MouseLeftButtonDown);
            VolumeSlider.PreviewMouseLeftButtonUp +=
                new MouseButtonEventHandler(VolumeSlider_MouseUp);

            //Left Click Menu
            imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);
            imSetup.MouseRightButtonDown += new MouseButtonEventHandler(imSetup_MouseRightButtonDown);

            MenuDisableConfCtrl.Click += new System.Windows.RoutedEventHandler(ConfCtrl_Click);
            MenuConfCtrl_BasicPanel.Click += new System.Windows.RoutedEventHandler(MenuConfCtrl_BasicPanel_Click);
            MenuConfCtrl_AdminPanel.Click += new System.Windows.RoutedEventHandler(MenuConfCtrl_AdminPanel_Click);
            // The menu items use Click, a RoutedEventHandler, even though several handler names
            // end in MouseLeftButtonDown.
            MirrorMainDisplay.Click += new System.Windows.RoutedEventHandler(MirrorMainDisplay_MouseLeftButtonDown);
            MirrorExtendDisplay.Click += new System.Windows.RoutedEventHandler(MirrorExtendDisplay_MouseLeftButtonDown);
            MenuPresentationMode.Click += new System.Windows.RoutedEventHandler(MenuPresentationMode_MouseLeftButtonDown);
            MenuVideoMode.Click += new System.Windows.RoutedEventHandler(MenuVideoMode_MouseLeftButtonDown);
            MirrorSpecificArea.Click += new System.Windows.RoutedEventHandler(MirrorSpecificArea_MouseLeftButtonDown);
            BackToMirror.Click += new System.Windows.RoutedEventHandler(BackToMirror_MouseLeftButtonDown);
            MenuInfo.Click += new System.Windows.RoutedEventHandler(MenuInformation_MouseLeftButtonDown);

            // Invoked when Administrator Panel is shown/hidden.
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(AdminPanel_IsVisibleChanged);
            // Closing the panel runs NewAdminControlPanel_Closed, which terminates the process.
            Closed += new EventHandler(NewAdminControlPanel_Closed);

            imAnnotator.MouseEnter += new MouseEventHandler(imAnnotator_MouseEnter);
            imAnnotator.MouseLeave += new MouseEventHandler(imAnnotator_MouseLeave);
            imAnnotator.MouseLeftButtonDown += new MouseButtonEventHandler(imAnnotator_MouseLeftButtonDown);

            imStopAll.MouseEnter += new MouseEventHandler(imStopAll_MouseEnter);
            imStopAll.MouseLeave += new MouseEventHandler(imStopAll_MouseLeave);
            imStopAll.MouseLeftButtonDown += new MouseButtonEventHandler(imStopAll_MouseLeftButtonDown);

            imFullScreen.MouseEnter += new MouseEventHandler(imFullScreen_MouseEnter);
            imFullScreen.MouseLeave += new MouseEventHandler(imFullScreen_MouseLeave);
            imFullScreen.MouseLeftButtonDown +=
                new MouseButtonEventHandler(imFullScreen_MouseLeftButtonDown);

            imConference.MouseEnter += new MouseEventHandler(imConference_MouseEnter);
            imConference.MouseLeave += new MouseEventHandler(imConference_MouseLeave);
            imConference.MouseLeftButtonDown +=
                new MouseButtonEventHandler(imConference_MouseLeftButtonDown);

            imDocShare.MouseEnter += new MouseEventHandler(imDocShare_MouseEnter);
            imDocShare.MouseLeave += new MouseEventHandler(imDocShare_MouseLeave);
            imDocShare.MouseLeftButtonDown +=
                new MouseButtonEventHandler(imDocShare_MouseLeftButtonDown);

            //Setting Observer
            m_Setting.MirrorModeChanged += new AppSetting.MirrorModeChangedEventHandler(m_Setting_MirrorModeChanged);
            // Each AppSetting change event gets its own handler, so settings changed elsewhere in
            // the program are reflected in this panel.
            m_Setting.MirrorDisplayChanged += new AppSetting.MirrorDisplayChangedEventHandler(m_Setting_MirrorDisplayChanged);
            m_Setting.StreamingModeChanged += new AppSetting.StreamingModeChangedEventHandler(m_Setting_StreamingModeChanged);
            m_Setting.ResolutionIndexChanged += new AppSetting.ResolutionIndexChangedEventHandler(m_Setting_ResolutionIndexChanged);
            m_Setting.AspectRatioChanged += new AppSetting.AspectRatioChangedEventHandler(m_Setting_AspectRatioChanged);
            m_Setting.AutoRatioChanged += new AppSetting.AutoRatioChangedEventHandler(m_Setting_AutoRatioChanged);
            m_Setting.AutoAdjChanged += new AppSetting.AutoAdjChangedEventHandler(m_Setting_AutoAdjChanged);

            //An instance of ScreenMirroring class passed from InitWindow class is hold.
            this.m_ScreenMirror = m_ScreenMirror;

            // These setup calls run only after m_ScreenMirror is assigned and every handler is
            // attached, and the language reset comes after them.
            FunctionSwitch();
            LoadImage();
            ChangeLocation();
            
            ResetLanguage();

            // The conference scene controller is created with this window as its argument.
            // m_CurrentSceneController stays null, so the visibility handler skips TakeRest,
            // Engage and ChangeScene until something assigns it.
            m_AdmSceneController = new NewConferenceAdmSceneController4AdmPanel(this);
            m_CurrentSceneController = null;

            // Take note of potential key shortcuts
            scDebugModeCommand.InputGestures.Add(
                new KeyGesture(Key.D, 
                               ModifierKeys.Control | ModifierKeys.Alt));
            // Ctrl+Alt+D toggles debug mode through scDebugMode.
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            // Alt+F4 runs closeWindows through a command binding.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));

            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            // Ctrl+T opens the self-test window.
            scSelfTestCommand.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scSelfTestCommand, scSelfTest));

            // Initialize the settings
            RestoreSetting();
        }
        #endregion
        
        /// <summary>
        /// Kills the current process outright once the window has closed, so the application ends,
        /// along with any other open windows, and no further shutdown code runs.
        /// </summary>
        void NewAdminControlPanel_Closed(object sender, EventArgs e)
        {
            Process.GetCurrentProcess().Kill();
        }
        
        #region mouse event procedures

        /// <summary>
        /// A double-click toggles the selected attendee. Status None starts it through the Play
        /// handler, Running or Suspend stops it through the Stop handler, and any other status does
        /// nothing.
        /// </summary>
        private void AttendeeList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            System.Console.WriteLine("AttendeeList_MouseDoubleClick is called");
            // The status is refreshed from the current selection first, so the decision uses the
            // attendee just clicked rather than a stale value.
            m_CurrentFeatureState = selectedJoinerFeatureStatus();

            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_None)
            {
                imPlay_MouseLeftButtonDown(sender, e);
                return;
            }
            else if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running ||
                               m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                imStop_MouseLeftButtonDown(sender, e);
            }
        }
        #endregion

        #region set-up of attendee list 
        /// <summary>
        /// Runs once the window has loaded, when its Win32 handle exists; calling
        /// HwndSource.FromHwnd any earlier would have no handle to use.
        /// </summary>
        private void Window_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            /* Create triggers for a list box */
            CreateTriggersForListBox();

            hwndSource = HwndSource.FromHwnd(new WindowInteropHelper(this).Handle);
            if (hwndSource != null)
            {
                hshHwndSourceHook = new HwndSourceHook(WndProc);
                hwndSource.AddHook(hshHwndSourceHook);
            }
        }

        /// <summary>
        /// Builds the ListBoxItem style in code so that its colours and sizes come from
        /// attendeListUIInfo. The item template nests the content presenter inside an inner Border,
        /// which sits inside an outer Border.
        /// </summary>
        private void CreateTriggersForListBox()
        {
            // Setting FocusVisualStyle to null removes the dashed keyboard-focus rectangle from
            // each item.
            Style itemContainerStyle = new Style(typeof(ListBoxItem));
            itemContainerStyle.Setters.Add(
                new Setter(ListBoxItem.FocusVisualStyleProperty, null));

            ControlTemplate template =
                new ControlTemplate(typeof(ListBoxItem));

            FrameworkElementFactory contentPresenterFactory =
                new FrameworkElementFactory(typeof(ContentPresenter), "Content");
            contentPresenterFactory.SetValue(ContentPresenter.MarginProperty, new Thickness(3, 3, 3, 3));

            FrameworkElementFactory innerBorderFactory =
                new FrameworkElementFactory(typeof(Border), "InnerBorder");
            innerBorderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(1.0));
            innerBorderFactory.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            innerBorderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            innerBorderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(2));
            innerBorderFactory.AppendChild(contentPresenterFactory);

            // The triggers below target this element by the name "OuterBorder", so renaming the
            // factory would leave their setters with no target.
            FrameworkElementFactory outerBorderFactory =
                new FrameworkElementFactory(typeof(Border), "OuterBorder");
            // ContentPresenter.MarginProperty is the inherited FrameworkElement margin, so it
            // applies to this Border as well.
            outerBorderFactory.SetValue(ContentPresenter.MarginProperty, new Thickness(3));
            outerBorderFactory.SetValue(Border.BorderThicknessProperty, new Thickness(attendeListUIInfo.BorderThickness));
            outerBorderFactory.SetValue(Border.BorderBrushProperty, Brushes.Transparent);
            outerBorderFactory.SetValue(Border.BackgroundProperty, Brushes.Transparent);
            outerBorderFactory.SetValue(Border.CornerRadiusProperty, new CornerRadius(attendeListUIInfo.BorderCornerRadius));
            outerBorderFactory.AppendChild(innerBorderFactory);
            template.VisualTree = outerBorderFactory;

            // Allow to set a color by some ways between a string color name and a hexadecimal color value.
            // An example: "Blue"=> new SolidColorBrush(Colors.Blue), "#00FF00" => BrushConverter().ConvertFrom("#FF00FF00"))
            BrushConverter bc = new BrushConverter();

            // Create a trigger for background and border colors when the mouse is over.
            Trigger mouseOverTrigger = new Trigger() { Property = ListBoxItem.IsMouseOverProperty, Value = true };
            // The check is an exact, case-sensitive match with "Transparent", and that case uses
            // Brushes.Transparent directly. Any other value is parsed by BrushConverter, so a
            // colour name such as "Blue" or a hex value such as "#FF00FF00" both work.
            if (attendeListUIInfo.MouseOverBackground.Equals("Transparent"))
            {
                mouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.Transparent, "OuterBorder"));
            }
            else
            {
                mouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, (Brush)bc.ConvertFrom(attendeListUIInfo.MouseOverBackground), "OuterBorder"));
            }
            mouseOverTrigger.Setters.Add(new Setter(ListBoxItem.BorderBrushProperty, (Brush)bc.ConvertFrom(attendeListUIInfo.MouseOverBorder), "OuterBorder"));
            template.Triggers.Add(mouseOverTrigger);

            // Create a trigger for background and border colors when an item in the list is selected.
            Trigger selectedTrigger = new Trigger() { Property = ListBoxItem.IsSelectedProperty, Value = true };
            if (attendeListUIInfo.SelectedBackground.Equals("Transparent"))
            {
                selectedTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, Brushes.Transparent, "OuterBorder"));
            }
            else {
                selectedTrigger.Setters.Add(new Setter(ListBoxItem.BackgroundProperty, (Brush)bc.ConvertFrom(attendeListUIInfo.SelectedBackground), "OuterBorder"));
            }
            selectedTrigger.Setters.Add(new Setter(ListBoxItem.BorderBrushProperty, (Brush)bc.ConvertFrom(attendeListUIInfo.SelectedBorder), "OuterBorder"));
            template.Triggers.Add(selectedTrigger);

            itemContainerStyle.Setters.Add(new Setter(ListBoxItem.TemplateProperty, template));
            AttendeeList.ItemContainerStyle = itemContainerStyle;

            // With the list's own background and border removed, only the per-item borders draw.
            AttendeeList.Background = null;
            AttendeeList.BorderBrush = null;

            // Change TextColor
            AttendeeList.Foreground = (SolidColorBrush)new BrushConverter().ConvertFromString(attendeListUIInfo.TextColor);
        }
        #endregion

        /// <summary>
        /// Flips the debug flag and logs the change twice. Traced from false: the first line logs
        /// "False -&gt; True", then the flag becomes true, and the second logs !true, true, which
        /// is "False -&gt; True" again.
        /// </summary>
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }

        /// <summary>
        /// Shows the self-test window obtained from InitWindow.GetSelfTester().
        /// </summary>
        private void scSelfTest(object sender, ExecutedRoutedEventArgs e)
        {
           //Pull up the self test window
            
          InitWindow.GetSelfTester().Show();
        
        }

        /// <summary>
        /// The early return is taken only when the panel is hidden and a scene controller exists.
        /// It rests the controller and, if the blink was started, removes the imDocShare animation
        /// by passing null to BeginAnimation. Every other call refreshes the panel's state.
        /// </summary>
        private void AdminPanel_IsVisibleChanged(
            object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.IsVisible == false && m_CurrentSceneController != null)
            {
                m_CurrentSceneController.TakeRest();
                if(m_UndiscoverNewShareSessionCount != 0)
                {
                    imDocShare.BeginAnimation(OpacityProperty, null);
                }
                return;
            }

            // Display the current log-in code
            IxroVo.BelongingsRecordManaged record = 
                m_Server.GetCurrentLoginRecord();
            // When the current password compares equal to InitWindow.sDefaultLoginPwd, the label
            // shows "* * * *" instead of the code.
            if (record.m_Password.CompareTo(InitWindow.sDefaultLoginPwd) == 0)
                lbLoginCode.Content = "* * * *";
            else
                lbLoginCode.Content = record.m_Password;

            // A record at version 1.0 or higher is queried with a single GetPlayerAttributes
            // command. Older records get separate mute, volume and radio-band queries, each passed
            // 0, followed by initRatio.
            if (record.IsVersionGreaterThan_EqualTo(1, 0) == true)
                getPlayerAttributes();
            else
            {
                getAudioMute(0);
                getAudioVolume(0);
                getRadioBand(0);
                initRatio();
            }

            // Conditionally highlight the display configure options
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

            // Engage runs before ChangeScene, which is passed m_Server.FeatureStatus, so the scene
            // shown matches the server's state at the moment the panel appears.
            if (m_CurrentSceneController != null)
            {
                m_CurrentSceneController.Engage();
		        m_CurrentSceneController.ChangeScene(m_Server.FeatureStatus);
            }

            // The count is re-read on each show. When it is nonzero, the icon fades from 1.0 to
            // 0.0 over 0.5 s and back, a 1-second cycle repeated until the hide path clears it.
            m_UndiscoverNewShareSessionCount = InitWindow.UncheckedDownloadSessionCount();
            if(m_UndiscoverNewShareSessionCount != 0)
            {
                DoubleAnimation opacityAnimation = new DoubleAnimation();
                opacityAnimation.From = 1.0;
                opacityAnimation.To = 0.0;
                opacityAnimation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                opacityAnimation.AutoReverse = true;
                opacityAnimation.RepeatBehavior = RepeatBehavior.Forever;
                imDocShare.BeginAnimation(OpacityProperty, opacityAnimation);
            }
        }

        /// <summary>
        /// Sends "GetRadioBand" with an empty argument dictionary, and the reply is routed to
        /// OnReturnGetRes. A nonzero value returned by IssueTo is treated as failure and only
        /// written to the console.
        /// </summary>
        private void getRadioBand(int rBand)
        {
            String cmdString = "GetRadioBand";
            Dictionary<string, object> dict = new Dictionary<string, object>();
            int eventID = m_CommandAssistant.IssueTo(
                m_Server.PlaybackController,
                cmdString, dict,
                new PBCReturnHandler(OnReturnGetRes),
                0, false, false);
            if (eventID != 0)
                System.Console.WriteLine("GetRadioBand failed!!!");
        }
		/// <summary>
		/// Sends "GetPlayerAttributes" with an empty argument dictionary, and the reply goes to
		/// OnReturnGetPlayerAttributes. As with the radio band query, a nonzero event ID is only
		/// logged as a failure.
		/// </summary>
		private void getPlayerAttributes()
		{
			String cmdString = "GetPlayerAttributes";
			Dictionary<string, object> dict = new Dictionary<string, object>();
			int eventID = m_CommandAssistant.IssueTo(
				m_Server.PlaybackController,
				cmdString, 
				dict,
				new PBCReturnHandler(OnReturnGetPlayerAttributes),
				0, false, false);
			if (eventID != 0)
				System.Console.WriteLine("GetPlayerAttributes failed!!!");
		}
    }
}
