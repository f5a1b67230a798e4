/*
 * Keeps a panel form's controls in step with a server feature state passed in as an integer: the
 * play and stop images, tooltips, menu visibility and the dongle LEDs. m_State gates the work.
 * Engage moves it from 0 to 1, the first ChangeScene after that forces a full reset through
 * SetupStateNone and moves it to 2, and TakeRest drops it back to 0 so scene changes and
 * resolution events are ignored. Each Setup method records the state it built in
 * m_CurrentFeatureState, and ChangeScene uses that to skip repeats. Tooltip texts are looked up
 * through Functions.ini in the UI folder and passed to GuiService.
 */
using NSSModel;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DraveRia
{

    /// <summary>
    /// Scene controller for the basic panel layout; it writes straight to m_PanelForm's named
    /// controls, so renaming or removing a control in the form breaks this class.
    /// </summary>
    public class BasicSceneController : PanelSceneController
    {
        /// <summary>
        /// The last scene built. The constructor replaces the None initializer with Init, which
        /// matches no case in ChangeScene, so Init never causes a scene to be skipped.
        /// </summary>
        private NSSModel.FeatureState m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
        /// <summary>
        /// Shared default AppSetting; its resolution event and its mirror mode, resolution type,
        /// update URL and doc-share flag drive what the scenes show.
        /// </summary>
        private AppSetting m_Setting;
        /// <summary>
        /// 0 = resting (ignore everything), 1 = engaged but not yet reset, 2 = active.
        /// </summary>
        private int m_State;

        public BasicSceneController(PanelForm panelForm)
        {
            this.m_PanelForm = panelForm;
            // Init is not None, so the reset that SetupStateNone runs on the first engaged
            // ChangeScene still counts as a state change.
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Init;
            this.m_Setting = AppSetting.GetDefaultSetting();
            this.m_State = 0;
            // The handler runs on every resolution change from the shared setting but returns at
            // once while m_State is 0.
            this.m_Setting.ResolutionTypeChanged += new AppSetting.ResolutionTypeChangedEventHandler(this.m_Setting_ResolutionTypeChanged);
        }

        /// <summary>
        /// Applies a feature state. Trace: after Engage, ChangeScene(Running) sees m_State 1, sets
        /// it to 2 and runs SetupStateNone, which records None. Running differs from None, so
        /// SetupStateRunning runs. ChangeScene(None) in the same position runs the reset, then
        /// finds the state equal and returns without a second reset.
        /// </summary>
        public override void ChangeScene(int m_FeatureState)
        {
            if (this.m_State == 0)
            {
                return;
            }
            // The state moves to 2 before the reset, so only the first call after each Engage
            // forces SetupStateNone.
            if (this.m_State == 1)
            {
                this.m_State = 2;
                this.SetupStateNone();
            }
            // A repeated state is ignored, so a Setup method runs at most once per transition.
            if ((int)this.m_CurrentFeatureState == m_FeatureState)
            {
                return;
            }
            switch (m_FeatureState)
            {
                case (int)FeatureState.kNSSServer_FeatureState_Preparing:
                    this.SetupStatePreparing();
                    return;
                case (int)FeatureState.kNSSServer_FeatureState_Running:
                    this.SetupStateRunning();
                    return;
                case (int)FeatureState.kNSSServer_FeatureState_Suspend:
                    this.SetupStateSuspend();
                    return;
                case (int)FeatureState.kNSSServer_FeatureState_Stopping:
                    this.SetupStateStopping();
                    return;
                // Break and return act the same here because nothing follows the switch.
                case (int)FeatureState.kNSSServer_FeatureState_None:
                    this.SetupStateNone();
                    break;
                // Any other value, Init included, is ignored and leaves m_CurrentFeatureState
                // unchanged.
                default:
                    return;
            }
        }

        /// <summary>
        /// Only a resting controller becomes engaged. A second Engage while active does not set
        /// m_State back to 1, so it does not force another reset.
        /// </summary>
        public override void Engage()
        {
            if (this.m_State != 0)
            {
                return;
            }
            this.m_State = 1;
        }

        /// <summary>
        /// Resets from any state. The next Engage followed by ChangeScene rebuilds the idle scene
        /// before applying the new state.
        /// </summary>
        public override void TakeRest()
        {
            this.m_State = 0;
        }

        /// <summary>
        /// Shows whichever resolution menu matches newValue. It applies only while engaged, when
        /// resolution setting is allowed and outside FULL_FLEDGE_MODE. oldValue is not read.
        /// </summary>
        public void m_Setting_ResolutionTypeChanged(object Sender, int oldValue, int newValue)
        {
            if (this.m_State == 0)
            {
                return;
            }
            if (!this.m_PanelForm.isAllowSetResolution)
            {
                return;
            }
            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
            {
                return;
            }
            // A newValue that is neither HDMI nor VGA leaves both menus as they were.
            if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
            {
                this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
            {
                this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// Builds the idle scene. The stop button is disabled, the play button is enabled and
        /// visible, and each menu is shown or hidden from the form's permission flags and the admin
        /// panel mode. It then sets the LEDs and records None.
        /// </summary>
        public void SetupStateNone()
        {
            ImageSource d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute));
            // Image URIs are the application base directory plus backslash paths, so the UI folder
            // has to sit next to the executable.
            d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop_D.png", UriKind.Absolute));
            this.m_PanelForm.imStop.Source = d;
            this.m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Visible;
            this.m_PanelForm.imStop.IsEnabled = false;
            this.m_PanelForm.imPlay.IsEnabled = true;
            // AllowDocShareControl selects both the doc-share image and whether the button can be
            // clicked.
            if (this.m_Setting.AllowDocShareControl)
            {
                d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare.png", UriKind.Absolute));
                this.m_PanelForm.imDocShare.Source = d;
                this.m_PanelForm.imDocShare.IsEnabled = true;
            }
            else
            {
                d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare_D.png", UriKind.Absolute));
                this.m_PanelForm.imDocShare.Source = d;
                this.m_PanelForm.imDocShare.IsEnabled = false;
            }
            // The tooltip is set only when Functions.ini exists; otherwise the play button keeps
            // its previous tooltip. The INI value (default "PLAY") goes to GetLanuageString along
            // with the section and the fallback text "Play".
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                this.m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                getIniFile.Dispose();
            }
            // The connection image is changed only while the indicator is visible; a hidden
            // indicator is left untouched.
            if (this.m_PanelForm.imConnectStatus.Visibility == System.Windows.Visibility.Visible)
            {
                d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute));
                this.m_PanelForm.imConnectStatus.Source = d;
            }
            this.m_PanelForm.imSetup.Visibility = System.Windows.Visibility.Visible;
            this.m_PanelForm.imDrop.Visibility = System.Windows.Visibility.Collapsed;
            this.m_PanelForm.AttendeeList.Visibility = System.Windows.Visibility.Collapsed;
            this.m_PanelForm.lbPresenter.Visibility = System.Windows.Visibility.Collapsed;
            this.m_PanelForm.lbPresenterName.Visibility = System.Windows.Visibility.Collapsed;
            // The resolution menus can appear only in MIRROR_MODE with resolution setting allowed.
            // If ResolutionType is neither HDMI nor VGA, both menus keep their earlier visibility.
            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
            {
                if (this.m_PanelForm.isAllowSetResolution)
                {
                    if (this.m_Setting.ResolutionType == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
                    {
                        this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                        this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    else if (this.m_Setting.ResolutionType == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
                    {
                        this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                        this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                else
                {
                    this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                this.m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            }
            // CheckMonitors runs later and can make MenuExtend visible again when the mirror mode
            // is not MirrorMode, so this is not the final value.
            if (this.m_PanelForm.isAllowExtendMode)
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Collapsed;
            }
            // As with the resolution menus, the web-page menu needs MIRROR_MODE as well as its own
            // flag.
            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
            {
                if (this.m_PanelForm.isWebPageSetup)
                {
                    this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                this.m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (this.m_PanelForm.isAllowAirView)
            {
                this.m_PanelForm.MenuAirView.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuAirView.Visibility = System.Windows.Visibility.Collapsed;
            }
            if (this.m_PanelForm.isAllowAdvanceSetting)
            {
                this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Aspect-ratio menu: shown only in MIRROR_MODE with isAllowAspectRatio set.
            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
            {
                if (this.m_PanelForm.isAllowAspectRatio)
                {
                    this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Visible;
                }
                else
                {
                    this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
            else
            {
                this.m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Disable and password menus are always hidden in the idle scene; only the enable menu
            // depends on isAllowConfCtrl.
            if (this.m_PanelForm.isAllowConfCtrl)
            {
                this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
            }
            // When the conference button is visible it takes over from MenuConfCtrl, which is
            // hidden even when allowed. The button's image and tooltip show whether conference
            // control is allowed.
            if (this.m_PanelForm.imConference.Visibility == System.Windows.Visibility.Visible)
            {
                if (this.m_PanelForm.isAllowConfCtrl)
                {
                    this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    this.m_PanelForm.imConference.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "MENUITEM_ENABLE_CONF_CONTROL", "ENABLE_CONFERENCE_MODE"), "PanelForm", "Enable Conference Mode");
                    d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\conference.png", UriKind.Absolute));
                    this.m_PanelForm.imConference.Source = d;
                }
                else
                {
                    this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                    this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
                    d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\conference_D.png", UriKind.Absolute));
                    this.m_PanelForm.imConference.Source = d;
                }
            }
            // Provisional. The block at the end of this method decides the final visibility of
            // MenuCheckUpdate.
            if (this.m_PanelForm.isAllowMenuCheckUpdate)
            {
                this.m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }
            // Shows the first two submenu items of MenuConfCtrl. GetItemAt throws if the menu has
            // fewer than two items.
            if (this.m_PanelForm.ContrlPanel == 0)
            {
                ((System.Windows.Controls.MenuItem)this.m_PanelForm.MenuConfCtrl.Items.GetItemAt(0)).Visibility = System.Windows.Visibility.Visible;
                ((System.Windows.Controls.MenuItem)this.m_PanelForm.MenuConfCtrl.Items.GetItemAt(1)).Visibility = System.Windows.Visibility.Visible;
            }
            // Runs after MenuExtend has been set so that its extend-mode branch can override that
            // setting.
            this.CheckMonitors();
            // Idle scene hides the running-only menus and shows PC2TV mode; SetupStateRunning
            // reverses each of these.
            this.m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Collapsed;
            this.m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Collapsed;
            this.m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Collapsed;
            this.m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Visible;
            // Final rule: Check Update is visible only when it is allowed and an update URL is
            // set. With no URL it is hidden even if allowed.
            if (this.m_PanelForm.isAllowMenuCheckUpdate)
            {
                if (string.IsNullOrEmpty(this.m_Setting.m_strUpdateUrl))
                {
                    this.m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    this.m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                this.m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }
            // The state is recorded before the LED calls and the hover refresh.
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
            // Turns the LED ring off and then turns the host LED on, in that order.
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
            DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_ON);
            // Runs last, after every image change. SetupStateRunning and SetupStateSuspend also
            // end this way; SetupStatePreparing and SetupStateStopping do not.
            this.imPlay_MouseLeave_Scene();
        }

        /// <summary>
        /// Records the state only; the controls keep whatever the previous scene set.
        /// </summary>
        public void SetupStatePreparing()
        {
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Preparing;
        }

        /// <summary>
        /// Two paths. Resuming from Suspend only switches the play button to its pause image and
        /// tooltip. Any other earlier state builds the full running scene: both buttons enabled,
        /// menus adjusted and conference controls hidden.
        /// </summary>
        public void SetupStateRunning()
        {
            ImageSource d;
            // On resume the menus are already set for running, so only the play button needs
            // changing.
            if (this.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause_O.png", UriKind.Absolute));
                this.m_PanelForm.imPlay.Source = d;
                this.m_PanelForm.imPlay.IsEnabled = true;
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    this.m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    getIniFile.Dispose();
                }
                this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
            }
            else
            {
                // Full path: both playback buttons become clickable because the stream can now be
                // paused or stopped.
                this.m_PanelForm.imPlay.IsEnabled = true;
                this.m_PanelForm.imStop.IsEnabled = true;
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile getIniFile2 = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    this.m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile2.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    getIniFile2.Dispose();
                }
                d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause_O.png", UriKind.Absolute));
                this.m_PanelForm.imPlay.Source = d;
                d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop.png", UriKind.Absolute));
                this.m_PanelForm.imStop.Source = d;
                // The connection indicator changes image only while it is visible.
                if (this.m_PanelForm.imConnectStatus.Visibility == System.Windows.Visibility.Visible)
                {
                    d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connecting_logo.png", UriKind.Absolute));
                    this.m_PanelForm.imConnectStatus.Source = d;
                }
                else
                {
                    d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background_Play.png", UriKind.Absolute));
                }
                // Stream mode is shown only when switching is allowed and no specific area is
                // being mirrored. Otherwise its visibility is left unchanged.
                if (this.m_PanelForm.isAllowStreamModeSwitch && !this.m_PanelForm.m_ScreenMirror.isMirrorArea)
                {
                    this.m_PanelForm.MenuStreamMode.Visibility = System.Windows.Visibility.Visible;
                }
                this.m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Visible;
                this.m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Collapsed;
                // Advanced options are hidden only when allowed. When they are not allowed they
                // already stay collapsed from the idle scene.
                if (this.m_PanelForm.isAllowAdvanceSetting)
                {
                    this.m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;
                }
                // Zoom and area mirroring are offered only outside ExtendMode and only when zoom
                // is allowed.
                if (this.m_Setting.MirrorMode != (int)Utility.eSSMode.ExtendMode)
                {
                    if (this.m_PanelForm.isAllowZoomIn)
                    {
                        this.m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Visible;
                        this.m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Visible;
                    }
                }
                // Conference controls and the update check are unavailable while running; the
                // conference button is reset through the base scene.
                this.m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                if (this.m_PanelForm.imConference.Visibility == System.Windows.Visibility.Visible)
                {
                    this.imConference_Disable_Scene();
                }
                this.m_PanelForm.imConference.ToolTip = null;
                this.m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;
                this.m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
                // Recorded only after all the controls are updated, so a repeat Running call is
                // skipped by ChangeScene.
                this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
                this.imPlay_MouseLeave_Scene();
            }
        }

        /// <summary>
        /// Switches the play button to its play image and tooltip and keeps it enabled so it can
        /// resume. The stop button is left as it was.
        /// </summary>
        public void SetupStateSuspend()
        {
            ImageSource d;
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                this.m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                getIniFile.Dispose();
            }
            d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play_O.png", UriKind.Absolute));
            this.m_PanelForm.imPlay.Source = d;
            this.m_PanelForm.imPlay.IsEnabled = true;
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Suspend;
            this.imPlay_MouseLeave_Scene();
        }

        /// <summary>
        /// Puts the play button back to its play image and the stop button back to the image the
        /// idle scene uses. Neither IsEnabled value is changed, and the hover refresh is not run.
        /// </summary>
        public void SetupStateStopping()
        {
            ImageSource d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play.png", UriKind.Absolute));
            this.m_PanelForm.imPlay.Source = d;
            d = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop_D.png", UriKind.Absolute));
            this.m_PanelForm.imStop.Source = d;
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile getIniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                this.m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(getIniFile.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                getIniFile.Dispose();
            }
            this.m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Stopping;
        }

        /// <summary>
        /// Decides the mirror and extend menus from the monitor count and the mirror mode. Two or
        /// more monitors with mirror-extend allowed in MirrorMode: MirrorExtendDisplay is shown and
        /// nothing else changes. One monitor in MirrorMode: the screen mirror is forced to mirror
        /// mode, the main display is selected and the menu is hidden. Any other mode: MenuExtend is
        /// shown and the menu is hidden.
        /// </summary>
        private void CheckMonitors()
        {
            if (System.Windows.Forms.SystemInformation.MonitorCount > 1 && this.m_PanelForm.isAllowMirrorExtend && this.m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
            {
                this.m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            if (this.m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
            {
                // m_ScreenMirror can be null here, so the mirror mode is set only when it exists.
                if (this.m_PanelForm.m_ScreenMirror != null)
                {
                    this.m_PanelForm.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                }
                // Writes back to the shared setting, so the main display becomes the stored mirror
                // target.
                this.m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
            }
            else
            {
                this.m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            this.m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Collapsed;
        }
    }
}
