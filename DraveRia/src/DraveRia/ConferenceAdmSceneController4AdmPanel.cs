/*
 * Drives the admin control panel's images, tooltips and menu visibility from the server's feature
 * state. The integer m_State gates everything: at 0 (resting), scene changes and resolution events
 * are ignored. Engage moves it to 1, and the first ChangeScene after that moves it to 2 and lays
 * out the idle panel before applying the requested state. ChangeScene maps the values 1–5 to the
 * Setup methods and skips a state that is already current. Each Setup method records the state it
 * applied in m_CurrentFeatureState. While engaged, resolution changes raised by the shared
 * settings object switch the HDMI and VGA menus.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Net.Sockets;
using Microsoft.Win32;
using System.Windows.Shell;

namespace DraveRia
{
    /// <summary>
    /// Writes to m_AdminControlPanel, which is not declared in this class and so comes from
    /// AdminPanelSceneController.
    /// </summary>
    public class ConferenceAdmSceneController4AdmPanel : AdminPanelSceneController
    {
        /// <summary>
        /// Taken from GetDefaultSetting; it is read for permissions, resolution and mirror mode,
        /// and CheckMonitors also writes MirrorDisplay back into it.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// The last state a Setup method applied; ChangeScene compares each request against it to
        /// drop repeats.
        /// </summary>
        private NSSModel.FeatureState m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
        /// <summary>
        /// 0 means resting, 1 means engaged with the idle layout not yet drawn, and 2 means engaged
        /// and drawn.
        /// </summary>
        private int m_State;

        /// <summary>
        /// Subscribes to resolution changes once per instance; the handler checks m_State itself,
        /// so events that arrive while resting have no effect.
        /// </summary>
        public ConferenceAdmSceneController4AdmPanel(AdminControlPanel adminControlPanel)
        {
            this.m_AdminControlPanel = adminControlPanel;
            this.m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Init;
            this.m_Setting = AppSetting.GetDefaultSetting();
            this.m_State = 0;
            this.m_Setting.ResolutionTypeChanged += new AppSetting.ResolutionTypeChangedEventHandler(m_Setting_ResolutionTypeChanged);
        }
        /// <summary>
        /// Example: after Engage, ChangeScene(2) moves m_State from 1 to 2 and runs SetupStateNone,
        /// which sets the current state to None. If 2 then differs from None, SetupStateRunning
        /// runs.
        /// </summary>
        public override void ChangeScene(int m_FeatureState)
        {
            if (this.m_State == 0)
                return;
            // This step runs before the comparison below, because SetupStateNone resets
            // m_CurrentFeatureState; the request is then compared against None.
            if (this.m_State == 1)
            {
                this.m_State = 2;
                SetupStateNone();
            }

            // The int is cast to the enum and compared by numeric value, so a repeated request
            // returns without touching the UI.
            if (this.m_CurrentFeatureState == (NSSModel.FeatureState)m_FeatureState)
                return;

            // Values outside 1–5 match no case and leave the panel unchanged.
            switch (m_FeatureState)
            {
                case 1:
                    SetupStatePreparing();
                    break;
                case 2:
                    SetupStateRunning();
                    break;
                case 3:
                    SetupStateSuspend();
                    break;
                case 4:
                    SetupStateStopping();
                    break;
                case 5:
                    SetupStateNone();
                    break;
            }
        }
        /// <summary>
        /// Acts only when resting; calling it again while already engaged keeps m_State, so the
        /// drawn layout is not redrawn.
        /// </summary>
        public override void Engage()
        {
            if (this.m_State != 0)
                return;
            this.m_State = 1;
        }
        /// <summary>
        /// Leaves m_CurrentFeatureState as it is; after the next Engage, the first ChangeScene
        /// still redraws the idle layout before comparing.
        /// </summary>
        public override void TakeRest()
        {
            this.m_State = 0;
        }
        /// <summary>
        /// Shows only the menu that matches newValue; any other resolution type leaves both menus
        /// as they were.
        /// </summary>
        public void m_Setting_ResolutionTypeChanged(Object Sender, int oldValue, int newValue)
        {
            if (this.m_State == 0)
                return;
            if (!this.m_AdminControlPanel.isAllowSetResolution)
                return;

            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE) //Surpress it, if AdminPanel mode = 1 (Skip setup screen)
                return;

            // oldValue plays no part; only the new type decides which menu is shown.
            if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
            {
                this.m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Visible;
                this.m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
            }
            else if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
            {
                this.m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                this.m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Lays out the idle panel: the Play image is enabled, Stop is disabled with its _D image,
        /// and the Play tooltip is localized. Each optional menu is then shown or collapsed
        /// according to the panel's isAllow flags, CheckMonitors runs, and the state is recorded as
        /// None.
        /// </summary>
        public void SetupStateNone()
        {
            ImageSource imgSource;
            // The Play tooltip is looked up in two steps: a key is read from Functions.ini in the
            // UI folder, then GuiService resolves that key to a language string.
            GetIniFile UiFunction = new GetIniFile(InitWindow.UiFolder + @"\" + "Functions.ini");
            string strToolTip;
            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background.png", UriKind.Absolute));
            this.m_AdminControlPanel.imBackground.Source = imgSource;

            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute));
            this.m_AdminControlPanel.imPlay.Source = imgSource;

            this.m_AdminControlPanel.imStop.IsEnabled = false;
            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute));
            this.m_AdminControlPanel.imStop.Source = imgSource;
            this.m_AdminControlPanel.imPlay.IsEnabled = true;
            this.m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;

            strToolTip = GuiService.GetDefaultGuiService().GetLanuageString(UiFunction.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            this.m_AdminControlPanel.imPlay.ToolTip = strToolTip;

            // Login sets AllowDocShareControl to false for devices below version 2.0, which
            // disables the DocShare image here.
            if (m_Setting.AllowDocShareControl)
            {
                new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare.png", UriKind.Absolute);
                this.m_AdminControlPanel.imDocShare.IsEnabled = true;
            }
            else
            {
                new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Buttons\DocShare_D.png", UriKind.Absolute);
                this.m_AdminControlPanel.imDocShare.IsEnabled = false;
            }
            this.m_AdminControlPanel.imSetup.Visibility = Visibility.Visible;

            // The HDMI and VGA menus can appear only in mirror mode with isAllowSetResolution set;
            // in every other case both are collapsed.
            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
            {
                if (this.m_AdminControlPanel.isAllowSetResolution)
                {
                    // If ResolutionType is neither HDMI nor VGA, both menus keep whatever
                    // visibility they had.
                    if (m_Setting.ResolutionType == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
                    {
                        this.m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Visible;
                        this.m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
                    }
                    else if (m_Setting.ResolutionType == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
                    {
                        this.m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                        this.m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    this.m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                    this.m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
                }
            }
            else
            {
                this.m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                this.m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
            }
            if (this.m_AdminControlPanel.isAllowExtendMode)
                this.m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
            else
                this.m_AdminControlPanel.MenuExtend.Visibility = Visibility.Collapsed;
            if (this.m_AdminControlPanel.isWebPageSetup)
                this.m_AdminControlPanel.MenuWebPage.Visibility = Visibility.Visible;
            else
                this.m_AdminControlPanel.MenuWebPage.Visibility = Visibility.Collapsed;
            if (this.m_AdminControlPanel.isAllowAirView)
                this.m_AdminControlPanel.MenuAirView.Visibility = Visibility.Visible;
            else
                this.m_AdminControlPanel.MenuAirView.Visibility = Visibility.Collapsed;
            if (this.m_AdminControlPanel.isAllowAdvanceSetting)
                this.m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Visible;
            else
                this.m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
            if (this.m_AdminControlPanel.isAllowAspectRatio)
                this.m_AdminControlPanel.MenuAspectRatio.Visibility = Visibility.Visible;
            else
                this.m_AdminControlPanel.MenuAspectRatio.Visibility = Visibility.Collapsed;
            // Allowing conference control shows only MenuDisableConfCtrl; MenuConfCtrl is
            // collapsed in both branches.
            if (this.m_AdminControlPanel.isAllowConfCtrl)
            {
                this.m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
                this.m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Visible;
            }
            else
            {
                this.m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
                this.m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
            }
            // The update menu also needs a non-empty update URL; an empty or null m_strUpdateUrl
            // hides it even when the menu is allowed.
            if (this.m_AdminControlPanel.isAllowMenuCheckUpdate)
            {
                if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                    this.m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Collapsed;
                else
                    this.m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Visible;
            }
            else
                this.m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Collapsed;
            // Must run after MenuExtend is set above: outside mirror mode, CheckMonitors makes
            // MenuExtend visible even if isAllowExtendMode hid it.
            CheckMonitors();
            if (this.m_AdminControlPanel.isAllowAutoLoginAdmin)
                this.m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
            else
                this.m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;

            // The zoom, specific-area and current-mode entries belong to the running layout and
            // are hidden here; SetupStateRunning shows them again.
            this.m_AdminControlPanel.MenuZoomIn.Visibility = Visibility.Collapsed;
            this.m_AdminControlPanel.MirrorSpecificArea.Visibility = Visibility.Collapsed;
            this.m_AdminControlPanel.MenuCurrentMode.Visibility = Visibility.Collapsed;
            this.m_AdminControlPanel.MenuPC2TVMode.Visibility = Visibility.Visible;

            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
        }
        /// <summary>
        /// Records the state without changing any UI element.
        /// </summary>
        public void SetupStatePreparing()
        {
            this.m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Preparing;
        }
        /// <summary>
        /// Coming from Suspend, it only swaps Play to the Pause image and records Running.
        /// Otherwise it enables Play and Stop and then builds one of two running layouts, depending
        /// on whether the panel has a presenter.
        /// </summary>
        public void SetupStateRunning()
        {
            ImageSource imgSource;
            if (this.m_CurrentFeatureState == (NSSModel.FeatureState)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                this.m_AdminControlPanel.imPlay.ToolTip = "Pause";
                imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause.png", UriKind.Absolute));
                this.m_AdminControlPanel.imPlay.Source = imgSource;
                this.m_AdminControlPanel.imPlay.IsEnabled = true;

                this.m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
                return;
            }

            this.m_AdminControlPanel.imPlay.IsEnabled = true;
            this.m_AdminControlPanel.imStop.IsEnabled = true;
            this.m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;

            // When m_Presenter is set, Play is hidden and only the background changes; the menus
            // keep their idle-state visibility.
            if (this.m_AdminControlPanel.m_Presenter != null)
            {
                this.m_AdminControlPanel.imPlay.Visibility = Visibility.Collapsed;
                this.m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;

                imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute));
                this.m_AdminControlPanel.imBackground.Source = imgSource;
                return;
            }
            this.m_AdminControlPanel.imPlay.ToolTip = "Pause";
            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Pause_O.png", UriKind.Absolute));
            this.m_AdminControlPanel.imPlay.Source = imgSource;

            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Background_Play.png", UriKind.Absolute));
            this.m_AdminControlPanel.imBackground.Source = imgSource;

            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop.png", UriKind.Absolute));
            this.m_AdminControlPanel.imStop.Source = imgSource;

            // MenuStreamMode is made visible here but is never collapsed by this class, so it
            // stays visible after a return to the idle layout.
            if (this.m_AdminControlPanel.isAllowStreamModeSwitch)
                this.m_AdminControlPanel.MenuStreamMode.Visibility = Visibility.Visible;
            this.m_AdminControlPanel.MenuCurrentMode.Visibility = Visibility.Visible;
            this.m_AdminControlPanel.MenuPC2TVMode.Visibility = Visibility.Collapsed;

            // Advanced options are hidden while running whatever isAllowAdvanceSetting holds; the
            // idle layout decides their visibility again.
            this.m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
            if (this.m_AdminControlPanel.isAllowAdvanceSetting)
                this.m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
            // Zoom and the specific-area option appear only when the mirror mode is not extend
            // mode and zooming is allowed.
            if (m_Setting.MirrorMode != (int)Utility.eSSMode.ExtendMode && this.m_AdminControlPanel.isAllowZoomIn)
            {
                this.m_AdminControlPanel.MenuZoomIn.Visibility = Visibility.Visible;
                this.m_AdminControlPanel.MirrorSpecificArea.Visibility = Visibility.Visible;
            }
            this.m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
            this.m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
            // Password management follows the same auto-login rule as in the idle layout.
            if (this.m_AdminControlPanel.isAllowAutoLoginAdmin)
                this.m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
            else
                this.m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
        }
        /// <summary>
        /// Switches Play to its Play_O image with the localized Play tooltip; Stop and the menus
        /// are left as the running layout set them.
        /// </summary>
        public void SetupStateSuspend()
        {
            ImageSource imgSource;
            GetIniFile UiFunction = new GetIniFile(InitWindow.UiFolder + @"\" + "Functions.ini");

            this.m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(UiFunction.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"),
                                                                                                        "AdminControlPanel",
                                                                                                         "Play");

            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play_O.png", UriKind.Absolute));
            this.m_AdminControlPanel.imPlay.Source = imgSource;
            this.m_AdminControlPanel.imPlay.IsEnabled = true;
            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Suspend;
        }
        /// <summary>
        /// Restores the Play and Stop images but not their IsEnabled flags; Stop is disabled again
        /// only when SetupStateNone runs.
        /// </summary>
        public void SetupStateStopping()
        {
            ImageSource imgSource;
            
            GetIniFile UiFunction = new GetIniFile(InitWindow.UiFolder + @"\" + "Functions.ini");

            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Play.png", UriKind.Absolute));
            this.m_AdminControlPanel.imPlay.Source = imgSource;
            this.m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(UiFunction.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
            
            imgSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Stop_D.png", UriKind.Absolute));
            this.m_AdminControlPanel.imStop.Source = imgSource;

            m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Stopping;
        }
        /// <summary>
        /// Shows the mirror/extend display chooser only when there is more than one monitor,
        /// isAllowMirrorExtend is set and the mode is mirror. Example: one monitor in mirror mode
        /// hides the chooser, sets the screen mirror's mode to mirror and resets MirrorDisplay to
        /// the main display. In any mode other than mirror, MenuExtend is shown.
        /// </summary>
        private void CheckMonitors()
        {
            if ((System.Windows.Forms.SystemInformation.MonitorCount > 1) && this.m_AdminControlPanel.isAllowMirrorExtend && m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
            {
                this.m_AdminControlPanel.MirrorExtendDisplay.Visibility = Visibility.Visible;
            }
            else
            {
                if (m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
                {
                    // m_ScreenMirror may be null, in which case only the setting is updated.
                    if (this.m_AdminControlPanel.m_ScreenMirror != null)
                        this.m_AdminControlPanel.m_ScreenMirror.CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                    m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
                }
                else
                {
                    this.m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
                }
                this.m_AdminControlPanel.MirrorExtendDisplay.Visibility = Visibility.Collapsed;
            }
        }
    }
}
