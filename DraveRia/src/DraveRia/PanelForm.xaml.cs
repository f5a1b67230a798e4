/*
 * Builds the main WPF control panel window that ties the UI to the screen-sharing server
 * (NSSServer) and the application settings (AppSetting). The constructor subscribes to server
 * events, settings events and per-image mouse events, applies layout, language, font and images,
 * binds keyboard shortcuts, installs a keyboard hook, creates the three scene controllers and then
 * restores saved settings. Native Win32 and vdevice.dll imports sit beside it for input
 * simulation, window activation and hooks. The settings handlers keep menu items and on-panel
 * labels in step with each boolean setting by colouring the active choice red.
 */
using Microsoft.Win32;
using NSSModel;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Threading;
using NAudio.CoreAudioApi;
using Form = System.Windows.Forms;

namespace DraveRia {
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : Window {
        #region Mouse move
        /// <summary>
        /// Win32 mouse_event takes a combination of the MOUSEEVENTF flags below in dwFlags; a full
        /// click is a DOWN call followed by the matching UP call, and for MOUSEEVENTF_WHEEL the
        /// cButtons argument carries the scroll amount in multiples of WHEEL_DELTA, positive away
        /// from the user.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern void mouse_event(
            int dwFlags,
            int dx,
            int dy,
            int cButtons,
            int dwExtraInfo
        );
        /// <summary>
        /// 模拟鼠标左键按下 
        /// </summary>
        public const int MOUSEEVENTF_LEFTDOWN = 0x02;
        /// <summary>
        /// 模拟鼠标左键抬起 
        /// </summary>
        public const int MOUSEEVENTF_LEFTUP = 0x04;
        /// <summary>
        /// 模拟鼠标右键按下 
        /// </summary>
        public const int MOUSEEVENTF_RIGHTDOWN = 0x08;
        /// <summary>
        /// 模拟鼠标右键抬起 
        /// </summary>
        public const int MOUSEEVENTF_RIGHTUP = 0x10;
        /// <summary>
        /// 滚动
        /// </summary>
        public const int MOUSEEVENTF_WHEEL = 0x0800;
        // 滚动 -120 ~ 120

        public const int WHEEL_DELTA = 120;
        //钩子
        public const int WH_KEYBOARD_LL = 13;
        #endregion

        /// <summary>
        /// A DispatcherTimer raises Tick on the dispatcher thread, so its handlers can touch this
        /// window's controls without marshalling.
        /// </summary>
        protected System.Windows.Threading.DispatcherTimer Timer;
        public bool PlayingNow = false;                 //标识是否是正在播放I档
        public bool isSetup = false;                    //标识是否进入过设置模式
        public bool isWConference = false;
        public ShowVideo m_pShowVideo;                        //主状态状态机
        public bool isAccept = false;
        public int Volume_num;                          //音量（暂时不支持）
        public bool isMute = false;                     //是否触发闭音（暂时不支持）
        
                                                        //窗口关闭的时候进行系统退出
        private bool m_bSystemExiting = false;
        private AboutForm af = null;
        /// <summary>
        /// Starts unsignaled; an AutoResetEvent releases a single waiter per Set and then resets
        /// itself, so each wait needs its own Set.
        /// </summary>
        private AutoResetEvent m_ReadyForSystemExit = new AutoResetEvent(false);
        /// <summary>
        /// Tracks which server feature is active, starting at the None value until a feature
        /// starts.
        /// </summary>
        public FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        public Form1 DesktopAreaSelectionForm = null;
        public bool m_bCaptureAreaCreated;

        /// <summary>
        /// Same AutoResetEvent rule as above: one Set releases exactly one waiting caller, and a
        /// Set made with nobody waiting is kept until the next wait.
        /// </summary>
        public AutoResetEvent m_cmdFinished = new AutoResetEvent(false);
        public bool isAllowAdvanceSetting = true;
        public bool isAllowWebConfig = true;
        public bool isBasicMode = true;
        public bool m_bClientStopped = true;
        public bool m_bHostStopped = true;

        public bool isAllowSetResolution;
        public bool isWebPageSetup = false;
        public bool isAllowAirView;
        public bool isAllowAutoLoginAdmin = false;
        public bool isDefaultWebPage;
        public bool isAllowZoomIn = false;
        public bool isAllowExtendMode = false;
        public bool isAllowMirrorExtend = false;
        public bool isAllowAutoSave = false;
        public bool isAllowStreamModeSwitch = false;
        public bool isAllowAutoAdj = false;

        public int ContrlPanel;
        public int m_iScreenWidth;
        public int m_iScreenHeight;
        public int m_Height;             // height of panelform for AP01
        public int m_HeightBig;             // height of panelfrom collect to webpage(Account area should not show)

        private const int WS_SHOWNORMAL = 1;
        /// <summary>
        /// APPCOMMAND codes in the form WM_APPCOMMAND expects in lParam, with the command number in
        /// the high word: 0x80000 is 8 shifted left 16 bits, 0xA0000 is 10 and 0x90000 is 9.
        /// </summary>
        private const int APPCOMMAND_VOLUME_MUTE = 0x80000;
        private const int APPCOMMAND_VOLUME_UP = 0xA0000;
        private const int APPCOMMAND_VOLUME_DOWN = 0x90000;
        private const int WM_APPCOMMAND = 0x319;
        public bool isAllowAspectRatio;
        /// <summary>
        /// Starts at -1 so that no attendee index matches before a presenter has been recorded.
        /// </summary>
        public int nLastPresenterIdx = -1;      //used to indicated the last time presenter for conference

        public bool isUserStop = false;
        public bool isAllowRemoteCursor = false;
        public bool isAllowUSBBackChannel = false;
        public bool isAllowAutoScaleDown = false;
        public bool isAllowDrop = false;

        //Virtual Desktop Part
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        private string TransferredJoinerName = null;
        private string AdminName = null;

        //Join Conference Part
        public bool m_bIamPresenter = false;
        public bool m_bStopByAdmin = false;

        public bool m_bBCasExtransmit = false;
        public bool isAllowConfCtrl = false;
        private bool isConfCtrlSwitch = false;
        public bool isAllowMulticast = false;
        public AdmAuthWinInSettings AuthWin = null;
        public string strAdmPwd = null; 

        private AppSetting m_Setting = null;

        private bool m_bOverwrite = false;
        public bool isAllowMenuCheckUpdate;
        public bool loadedWindows;

        /// <summary>
        /// Alias for whichever of the three scene controllers below is in use; the constructor
        /// points it at the basic one.
        /// </summary>
        public PanelSceneController m_CurrentSceneController;
        public BasicSceneController m_BasicSceneController;
        public ConferenceAdmSceneController m_ConferenceAdmSceneController;
        public ConferenceJoinerSceneController m_ConferenceJoinerSceneController;
        private bool isSelfAudioMuteOrigin;

        public NSSModel.NSSServer m_Server;
        /// <summary>
        /// Null means no joiner is the presenter; the constructor sets it to null again after
        /// subscribing to the server.
        /// </summary>
        public NSSModel.NSSJoiner m_Presenter = null;
        public NSSModel.NSSScreenMirror m_ScreenMirror;

        /// <summary>
        /// Held in a field, so the same delegate instance that was added to FeatureStatusChanged is
        /// at hand for a matching removal.
        /// </summary>
        private NSSModel.FeatureStatusChangedEventHandler m_FeatureStatusChangedHandler;

        PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();

        public Process AnnotatorProcess = null;

        private RoutedEventHandler m_EnableConfCtrlHandler;
        private string m_AirViewAddress;
        private HwndSource hwndSource;
        private HwndSourceHook hshHwndSourceHook;
        private int m_UndiscoverNewShareSessionCount;
        private AudioInputOutputState m_AudioInputOutputState;
        public bool m_AlreadyAddCamera;
        public ScreenShareController m_pServerScreenShareController;
        public bool IsAcquireCamera;
        public bool IsCameraListExist;
        public bool IsSpeakphoneExist;
        public TxItem RtspCameraRecord;
        private DispatcherTimer dispatcherCheckCamera;

        /// <summary>
        /// Order matters here: m_Server and m_Setting are fetched before their events are
        /// subscribed; all handlers are attached before FunctionSwitch through LoadImage run; the
        /// scene controllers receive this window only after the UI is configured; and
        /// RestoreSetting runs last, once the controllers and m_ScreenMirror are set.
        /// </summary>
        public PanelForm(NSSModel.NSSScreenMirror m_ScreenMirror) {
            InitializeComponent();

            // Use global font style (microsoft jhenghei -> Noto Sans CJK TC)
            object tryGetStyle = this.FindResource("GlobalFontStyle");
            // The Style is replaced only when the lookup returns a non-null value; otherwise the
            // window keeps its default style.
            if (tryGetStyle != null)
            {
                this.Style = (Style)tryGetStyle;
            }

            // Every handler hooked up here is an instance method, so the shared default server
            // keeps a reference to this window for as long as the handlers stay subscribed.
            m_Server = NSSServer.GetDefaultNSSServer();
            m_Server.ConnectStatusChanged += new NSSServer.ConnectStatusChangedEventHandler(ConnectionStatusChanged);
            m_Server.ControlModeChanged += new NSSServer.ControlModeChangedEventHandler(ControlModeChanged);
            m_FeatureStatusChangedHandler = new NSSModel.FeatureStatusChangedEventHandler(MirrorStatusChanged);
            m_Server.FeatureStatusChanged += this.m_FeatureStatusChangedHandler;
            m_Server.FeatureIncoming += this.OnNSSServerFeatureIncoming;
            m_Server.JoinerFeatureIncoming += this.OnJoinerFeatureIncoming;
            m_Server.StartFeatureRequest += this.OnStartFeatureRequest;
            m_Presenter = null;

            m_Server.JoinersChanged += this.OnJoinersChanged;
            m_Server.DocumentShareEvent += this.OnDocumentShareEvent;

            // Assigned before the AppSetting subscriptions further down, which would throw
            // NullReferenceException on a null m_Setting.
            m_Setting = AppSetting.GetDefaultSetting();

            brBase.MouseLeftButtonDown += new MouseButtonEventHandler(brBase_MouseLeftButtonDown);
            brBase.MouseLeave += new MouseEventHandler(brBase_MouseLeave);

            // Each image acts as a button: MouseEnter and MouseLeave swap its hover look and
            // MouseLeftButtonDown performs its action, and a few images also take a right-click
            // for a secondary menu or action.
            imPlay.MouseEnter += new MouseEventHandler(imPlay_MouseEnter);
            imPlay.MouseLeave += new MouseEventHandler(imPlay_MouseLeave);
            imPlay.MouseLeftButtonDown += new MouseButtonEventHandler(imPlay_MouseLeftButtonDown);
            imPlay.MouseRightButtonDown += new MouseButtonEventHandler(imPlay_MouseRightButtonDown);

            imStop.MouseEnter += new MouseEventHandler(imStop_MouseEnter);
            imStop.MouseLeave += new MouseEventHandler(imStop_MouseLeave);
            imStop.MouseLeftButtonDown += new MouseButtonEventHandler(imStop_MouseLeftButtonDown);

            imAnnotator.MouseEnter += new MouseEventHandler(imAnnotator_MouseEnter);
            imAnnotator.MouseLeave += new MouseEventHandler(imAnnotator_MouseLeave);
            imAnnotator.MouseLeftButtonDown += new MouseButtonEventHandler(imAnnotator_MouseLeftButtonDown);

            imConference.MouseEnter += new MouseEventHandler(imConference_MouseEnter);
            imConference.MouseLeave += new MouseEventHandler(imConference_MouseLeave);
            imConference.MouseLeftButtonDown += new MouseButtonEventHandler(imConference_MouseLeftButtonDown);

            imDocShare.MouseEnter += new MouseEventHandler(imDocShare_MouseEnter);
            imDocShare.MouseLeave += new MouseEventHandler(imDocShare_MouseLeave);
            imDocShare.MouseLeftButtonDown += new MouseButtonEventHandler(imDocShare_MouseLeftButtonDown);

            imAirView.MouseEnter += new MouseEventHandler(imAirView_MouseEnter);
            imAirView.MouseLeave += new MouseEventHandler(imAirView_MouseLeave);
            imAirView.MouseLeftButtonDown += new MouseButtonEventHandler(imAirView_MouseLeftButtonDown);

            imSetup.MouseEnter += new MouseEventHandler(imSetup_MouseEnter);
            imSetup.MouseLeave += new MouseEventHandler(imSetup_MouseLeave);
            imSetup.MouseLeftButtonDown += new MouseButtonEventHandler(imSetup_MouseLeftButtonDown);
            imSetup.MouseRightButtonDown += new MouseButtonEventHandler(imSetup_MouseRightButtonDown);

            imWConference.MouseEnter += new MouseEventHandler(imWConference_MouseEnter);
            imWConference.MouseLeave += new MouseEventHandler(imWConference_MouseLeave);
            imWConference.MouseLeftButtonDown += new MouseButtonEventHandler(imWConference_MouseLeftButtonDown);
            imWConference.MouseRightButtonDown += new MouseButtonEventHandler(imWConference_MouseRightButtonDown);

            imMulticast.MouseEnter += new MouseEventHandler(imMulticast_MouseEnter);
            imMulticast.MouseLeave += new MouseEventHandler(imMulticast_MouseLeave);
            imMulticast.MouseLeftButtonDown += new MouseButtonEventHandler(imMulticast_MouseLeftButtonDown);
            imMulticast.MouseRightButtonDown += new MouseButtonEventHandler(imMulticast_MouseRightButtonDown);

            imAbout.MouseEnter += new MouseEventHandler(imAbout_MouseEnter);
            imAbout.MouseLeave += new MouseEventHandler(imAbout_MouseLeave);
            imAbout.MouseLeftButtonDown += new MouseButtonEventHandler(imAbout_MouseLeftButtonDown);

            imMin.MouseEnter += new MouseEventHandler(imMin_MouseEnter);
            imMin.MouseLeave += new MouseEventHandler(imMin_MouseLeave);
            imMin.MouseLeftButtonDown += new MouseButtonEventHandler(imMin_MouseLeftButtonDown);

            imClose.MouseLeftButtonDown += new MouseButtonEventHandler(imClose_MouseLeftButtonDown);
            imClose.MouseEnter += new MouseEventHandler(imClose_MouseEnter);
            imClose.MouseLeave += new MouseEventHandler(imClose_MouseLeave);         

            // LocationChanged fires on each move of the window, and Closed fires once after the
            // window has closed.
            this.LocationChanged += new EventHandler(PanelForm_LocationChanged);
            this.Closed += new EventHandler(PanelForm_Closed);

            imVideoMode.MouseEnter += new MouseEventHandler(imVideoMode_MouseEnter);
            imVideoMode.MouseLeave += new MouseEventHandler(imVideoMode_MouseLeave);
            imVideoMode.MouseLeftButtonDown += new MouseButtonEventHandler(imVideoMode_MouseLeftButtonDown);

            imPresentationMode.MouseEnter += new MouseEventHandler(imPresentationMode_MouseEnter);
            imPresentationMode.MouseLeave += new MouseEventHandler(imPresentationMode_MouseLeave);
            imPresentationMode.MouseLeftButtonDown += new MouseButtonEventHandler(imPresentationMode_MouseLeftButtonDown);

            imMute.MouseEnter += new MouseEventHandler(imMute_MouseEnter);
            imMute.MouseLeave += new MouseEventHandler(imMute_MouseLeave);
            imMute.MouseLeftButtonDown += new MouseButtonEventHandler(imMute_MouseLeftButtonDown);

            imVolumeUp.MouseEnter += new MouseEventHandler(imVolumeUp_MouseEnter);
            imVolumeUp.MouseLeave += new MouseEventHandler(imVolumeUp_MouseLeave);
            imVolumeUp.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeUp_MouseLeftButtonDown);

            imVolumeDown.MouseEnter += new MouseEventHandler(imVolumeDown_MouseEnter);
            imVolumeDown.MouseLeave += new MouseEventHandler(imVolumeDown_MouseLeave);
            imVolumeDown.MouseLeftButtonDown += new MouseButtonEventHandler(imVolumeDown_MouseLeftButtonDown);

            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler(PanelForm_IsVisibleChanged);
            this.StateChanged += new System.EventHandler(this.PanelForm_StateChanged);

            // The tunneling PreviewMouseLeftButtonUp is used because the slider's thumb can mark
            // the bubbling MouseUp as handled; the preview event reaches this handler on each
            // release, including the end of a drag.
            VolumeSlider.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(VolumeSlider_MouseUp);

            imDrop.MouseLeftButtonDown += new MouseButtonEventHandler(imDrop_MouseLeftButtonDown);

            // The handler runs whenever the attendee list selection changes, whether through a
            // click or in code.
            AttendeeList.SelectionChanged += new SelectionChangedEventHandler(AttendeeList_SelectionChanged);
            // Keeping one instance lets it be added to and removed from a Click event with the
            // same delegate.
            m_EnableConfCtrlHandler = new RoutedEventHandler(ConfCtrl_Click);
            // MenuDisableConfCtrl's click is wired through the stored delegate described above
            // rather than through a new one.
            MenuDisableConfCtrl.Click += m_EnableConfCtrlHandler;

            // Each AppSetting change event passes the old and new values, and the matching handler
            // redraws the related indicators.
            m_Setting.MirrorModeChanged += new AppSetting.MirrorModeChangedEventHandler(m_Setting_MirrorModeChanged);
            m_Setting.MirrorDisplayChanged += new AppSetting.MirrorDisplayChangedEventHandler(m_Setting_MirrorDisplayChanged);
            m_Setting.StreamingModeChanged += new AppSetting.StreamingModeChangedEventHandler(m_Setting_StreamingModeChanged);
            m_Setting.ResolutionIndexChanged += new AppSetting.ResolutionIndexChangedEventHandler(m_Setting_ResolutionIndexChanged);
            m_Setting.AspectRatioChanged += new AppSetting.AspectRatioChangedEventHandler(m_Setting_AspectRatioChanged);
            m_Setting.AutoRatioChanged += new AppSetting.AutoRatioChangedEventHandler(m_Setting_AutoRatioChanged);
            m_Setting.AutoAdjChanged += new AppSetting.AutoAdjChangedEventHandler(m_Setting_AutoAdjChanged);
            m_Setting.AutoSaveChanged += new AppSetting.AutoSaveChangedEventHandler(m_Setting_AutoSaveChanged);

            // These run after every settings handler is attached, so any setting these calls
            // change already updates the menus and labels.
            FunctionSwitch();
            ChangeLocation();
            MenuConfPanelSwitch();
            CheckMonitors();
            ResetLanguage();
            ChangeFontSize();
            LoadImage();

            //Menu shortcut, 按下CTRL+F,会调用scShowFPS处理程序
            scShowFPSCommand.InputGestures.Add(new KeyGesture(Key.F, ModifierKeys.Control));
            // A gesture on a RoutedCommand does nothing until a CommandBinding on an element in
            // the focus path links the command to a handler; this binding makes Ctrl+F call
            // scShowFPS whenever focus is inside this window.
            this.CommandBindings.Add(new CommandBinding(scShowFPSCommand, scShowFPS));

            //Menu shortcut, 按下CTRL+V,会调用scShowInternalVersion处理程序
            scShowInternalVerCommand.InputGestures.Add(new KeyGesture(Key.V, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scShowInternalVerCommand, scShowVersion));

            //Menu shortcut, 按下ESC,会调用scEscZoomIn处理程序
            scEscZoomInCommand.InputGestures.Add(new KeyGesture(Key.Escape));
            this.CommandBindings.Add(new CommandBinding(scEscZoomInCommand, scEscZoomIn));

            //Menu shortcut, 按下CTRL+M,会调用scChangeMode处理程序
            scChangeModeCommand.InputGestures.Add(new KeyGesture(Key.M, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scChangeModeCommand, scChangeMode));

            KeyHook(true);

            // All three controllers are built up front with a reference to this window, so
            // switching scenes only means changing which one m_CurrentSceneController points to.
            m_BasicSceneController = new BasicSceneController(this);
            m_ConferenceAdmSceneController = new ConferenceAdmSceneController(this);
            m_ConferenceJoinerSceneController = new ConferenceJoinerSceneController(this);
            m_CurrentSceneController = m_BasicSceneController;
            // The constructor parameter has the same name as the field, so "this." is needed;
            // without it the parameter would be assigned to itself and the field would stay null.
            this.m_ScreenMirror = m_ScreenMirror;

            // Ctrl+Alt+D toggles debug mode through scDebugMode.
            scDebugModeCommand.InputGestures.Add(new KeyGesture(Key.D, ModifierKeys.Control | ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scDebugModeCommand, scDebugMode));

            // Ctrl+T opens the self tester through scSelfTest.
            scSelfTestCommand.InputGestures.Add(new KeyGesture(Key.T, ModifierKeys.Control));
            this.CommandBindings.Add(new CommandBinding(scSelfTestCommand, scSelfTest));

            UVCDeviceController tryGetUVCDeviceController = UVCDeviceController.GetDefaultUVCDeviceController();
            // Alt+F4 is bound as a command gesture that calls closeWindows.
            scClosedCommand.InputGestures.Add(new KeyGesture(Key.F4, ModifierKeys.Alt));
            this.CommandBindings.Add(new CommandBinding(scClosedCommand, closeWindows));

            // Runs last, so the saved settings are applied to a window whose handlers, controllers
            // and mirror are already in place.
            RestoreSetting();
        }

        /// <summary>
        /// These vdevice.dll entries are declared Cdecl, which must match how the native library
        /// exports them; with a mismatched calling convention the stack is left unbalanced when the
        /// call returns.
        /// </summary>
        [DllImport("vdevice.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddVMon(UInt32 idx, int prefMode);
        [DllImport("vdevice.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int AddVAdapter(int serialNo, UInt32 prefResIdx);
        [DllImport("vdevice.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RemVAdapter(int serialNo);
        [DllImport("vdevice.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int RemVMon(UInt32 idx);

        /// <summary>
        /// With SetLastError = true, Marshal.GetLastWin32Error can report the cause of a failure
        /// right after a call returns IntPtr.Zero.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetModuleHandle(string lpModuleName);
        //声明设置钩子的函数
        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int SetWindowsHookEx(int idHook, LowLevelKeyboardProcDelegate lpfn, IntPtr hInstance, int threadId);

        //声明取消钩子函数
        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern bool UnhookWindowsHookEx(int idHook);

        //声明继续下一个钩子函数
        [DllImport("user32", CharSet = CharSet.Auto, CallingConvention = CallingConvention.StdCall)]
        public static extern int CallNextHookEx(int idHook, int nCode, IntPtr wParam, ref KBDLLHOOKSTRUCT lParam);

        /// <summary>
        /// Windows may refuse to move a window to the foreground when the calling process is not
        /// the active one; the return value is false in that case.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// ShowWindowAsync posts the show request to the window's own thread and returns without
        /// waiting; WS_SHOWNORMAL (1) restores and shows the window.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern bool ShowWindowAsync(IntPtr hWnd, int cmdShow);

        /// <summary>
        /// SendMessageW blocks until the target window has processed the message; the WM_APPCOMMAND
        /// and APPCOMMAND constants above are values that fit its Msg and lParam arguments.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr SendMessageW(IntPtr hWnd, int Msg, IntPtr wParam, IntPtr lParam);
        #region DebugMode
        /// <summary>
        /// Both log lines print the same pair: with m_bDebug false, the first prints "False -&gt;
        /// True" before the flip, and the second, after the flip, prints !true -&gt; true, again
        /// "False -&gt; True".
        /// </summary>
        private void scDebugMode(object sender, ExecutedRoutedEventArgs e) {
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", m_Setting.m_bDebug, !m_Setting.m_bDebug);
            m_Setting.m_bDebug = !m_Setting.m_bDebug;
            PMSystem.OutputDebugMessage_F("DebugMode: {0} -> {1}", !m_Setting.m_bDebug, m_Setting.m_bDebug);
        }
        #endregion
        #region SelfTest
        private void scSelfTest(object sender, ExecutedRoutedEventArgs e) {
            // Show opens the self tester without blocking, so the panel stays usable while it is
            // open.
            InitWindow.GetSelfTester().Show();
        }
        #endregion
        #region keyboardHook
        private object cmdHandlePageUp;
        private object cmdHandlePageDown;
        private object cmdHandleAspectRatioCycle;
        private object cmdHandleSuspendFromRC;
        private object cmdHandleStopFromRC;

        // old flag
        bool m_bCalStat = false;

        /// <summary>
        /// A delegate passed to SetWindowsHookEx must stay referenced for as long as the hook is
        /// installed, or the garbage collector may collect it while native code still calls it; a
        /// field keeps it alive for the window's lifetime.
        /// </summary>
        private LowLevelKeyboardProcDelegate LowLevelKeyboardProcedure;
        #endregion

        #region SettingChanged
        /// <summary>
        /// Only newValue decides the look: the active choice is drawn red and the other black, and
        /// the menu item shows a fixed ON or OFF header, so setting the same value twice leaves the
        /// UI unchanged.
        /// </summary>
        private void m_Setting_AutoSaveChanged(object Sender, bool oldValue, bool newValue) {
            if (newValue) {
                AutoSaveOn.Foreground = new SolidColorBrush(Colors.Red);
                AutoSaveOff.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoSave.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoSave.Header = "Auto Save ON";
            }
            else {
                AutoSaveOn.Foreground = new SolidColorBrush(Colors.Black);
                AutoSaveOff.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoSave.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoSave.Header = "Auto Save OFF";
            }
        }

        /// <summary>
        /// Same scheme as auto save: with newValue true, AutoAdjResOn and the menu turn red and the
        /// header reads ON, and with false, AutoAdjResOff turns red and the menu turns black.
        /// </summary>
        private void m_Setting_AutoAdjChanged(object Sender, bool oldValue, bool newValue) {
            if (newValue) {
                AutoAdjResOn.Foreground = new SolidColorBrush(Colors.Red);
                AutoAdjResOff.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoAdj.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoAdj.Header = "Auto Adj. Res. ON";
            }
            else {
                AutoAdjResOn.Foreground = new SolidColorBrush(Colors.Black);
                AutoAdjResOff.Foreground = new SolidColorBrush(Colors.Red);
                MenuAutoAdj.Foreground = new SolidColorBrush(Colors.Black);
                MenuAutoAdj.Header = "Auto Adj. Res. OFF";
            }
        }

        /// <summary>
        /// Unlike the other two settings, only the single AutoRatio element is recoloured: red
        /// while the setting is on, black while it is off.
        /// </summary>
        private void m_Setting_AutoRatioChanged(object Sender, bool oldValue, bool newValue) {
            if (newValue) {
                AutoRatio.Foreground = new SolidColorBrush(Colors.Red);
            }
            else {
                AutoRatio.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        #endregion
    }
}
