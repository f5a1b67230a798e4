/*
 * Drives the panel's controls for the conference-joiner role through the server feature states,
 * using the same Engage, ChangeScene and TakeRest cycle as the administrator controller. The first
 * ChangeScene after Engage lays out the None scene; later calls dispatch to a SetupState method
 * only when the state differs from the recorded one. Compared with the administrator layout, the
 * idle scene hides the play button, drop area and administrative menus, always shows advanced
 * options, offers a check-update item and sets the dongle LED. Each SetupState method edits the
 * shared PanelForm and records the new state last.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;

using System.Windows.Threading;

using System.Net.Sockets;



using NSSModel;

using System.Management;
using System.Net.NetworkInformation;
using System.IO;

namespace DraveRia
{
    public class ConferenceJoinerSceneController : PanelSceneController
    {

        //AppSetting
        private AppSetting m_Setting;

        //SceneContrller 的工作狀態, 0: idle, 1: scene changing, 2:is working
        private int m_State;
        /// <summary>
        /// Recorded scene that ChangeScene uses to skip repeats. The constructor sets it to Init,
        /// and the first SetupStateNone pass sets it to None.
        /// </summary>
        private NSSModel.FeatureState m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        
        /// <summary>
        /// Stores the panel and the shared default settings and starts idle; nothing on the panel
        /// changes until Engage and a following ChangeScene.
        /// </summary>
        public ConferenceJoinerSceneController(PanelForm panelForm)
        {
            m_PanelForm = panelForm;
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Init;
            m_Setting = AppSetting.GetDefaultSetting();
            m_State = 0;   
        }

        /// <summary>
        /// An idle controller ignores every request. Example: right after Engage, a Suspend request
        /// first runs SetupStateNone, which records None, and then SetupStateSuspend, because None
        /// differs from Suspend. A None request runs only the baseline pass. Unlisted values change
        /// nothing.
        /// </summary>
        public override void ChangeScene(int m_FeatureState)
        {
            if (m_State == 0)
            {
                return;     // nothing need to do
            }
            else if (m_State == 1)
            {
                // The first time setup scene need to setup state must be none.
                m_State = 2;        // populate to work
                // Makes sure the baseline layout exists before any partial scene update.
                SetupStateNone();
            }

            // Is the same state for scene, didn't need change scene.
            if ((int)m_CurrentFeatureState == m_FeatureState)
                return;

            switch (m_FeatureState)
            {
                case (int)FeatureState.kNSSServer_FeatureState_None:
                    {
                        SetupStateNone();
                    }
                    break;

                case (int)FeatureState.kNSSServer_FeatureState_Preparing:
                    {
                        SetupStatePreparing();
                    }
                    break;

                case (int)FeatureState.kNSSServer_FeatureState_Running:
                    {
                        SetupStateRunning();
                    }
                    break;

                case (int)FeatureState.kNSSServer_FeatureState_Suspend:
                    {
                        SetupStateSuspend();
                    }
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Stopping:
                    {
                        SetupStateStopping();
                    }
                    break;

            }
        }

        /// <summary>
        /// Moves from idle to the armed state only. Calling it while armed or working does not
        /// repeat the baseline layout.
        /// </summary>
        public override void Engage()
        {
            if (m_State != 0)
                return;
            this.m_State = 1;
        }

        /// <summary>
        /// Goes idle from any state. The next Engage, followed by ChangeScene, lays out None again.
        /// </summary>
        public override void TakeRest()
        {
            this.m_State = 0;
        }

        /// <summary>
        /// Shows the HDMI or VGA resolution item matching newValue and hides the other. This
        /// happens only while engaged, when resolution setting is allowed, and outside MIRROR_MODE.
        /// Any other value leaves both items unchanged.
        /// </summary>
        public void m_Setting_ResolutionTypeChanged(object Sender, int oldValue, int newValue)
        {
            if (m_State == 0)
                return;         // stop working


            if (m_PanelForm.isAllowSetResolution == false)
            {
                return;
            }

            if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
            {
                return;
            }

            if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
            {
                m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Visible;
                m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            }
            else if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
            {
                m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
                m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Visible;
            }               

        }

        #region ConfJoiner Scene

        /// <summary>
        /// Idle joiner layout: play is hidden and disabled and stop is disabled. The resolution,
        /// web page, aspect ratio and conference-control menus are hidden whatever the PanelForm
        /// flags say.
        /// </summary>
        public void SetupStateNone()
        {
            ImageSource k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background.png", UriKind.Absolute));
            m_PanelForm.imBackground.Source = k_signal;
            
            m_PanelForm.imStop.IsEnabled = false;
            k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop_D.png", UriKind.Absolute));
            m_PanelForm.imStop.Source = k_signal;

            m_PanelForm.imPlay.IsEnabled = false;
            m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Collapsed;
                        
            // The doc-share image and its enabled flag both follow AllowDocShareControl.
            if (m_Setting.AllowDocShareControl == false)
            {
                k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare_D.png", UriKind.Absolute));
                m_PanelForm.imDocShare.Source = k_signal;
                m_PanelForm.imDocShare.IsEnabled = false;
            }
            else
            {
                k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\DocShare.png", UriKind.Absolute));
                m_PanelForm.imDocShare.Source = k_signal;
                m_PanelForm.imDocShare.IsEnabled = true;
            }

            // Replaced only while the status image is shown.
            if (m_PanelForm.imConnectStatus.Visibility == System.Windows.Visibility.Visible)
            {
                k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Disconnect_logo.png", UriKind.Absolute));
                m_PanelForm.imConnectStatus.Source = k_signal;
            }

            m_PanelForm.imSetup.Visibility = System.Windows.Visibility.Visible;

            m_PanelForm.imDrop.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.AttendeeList.Visibility = System.Windows.Visibility.Collapsed;

            m_PanelForm.lbPresenter.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.lbPresenterName.Visibility = System.Windows.Visibility.Collapsed;

            if (m_PanelForm.isAllowExtendMode)
            {
                m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Collapsed;
            }

            m_PanelForm.MenuHDMIResolution.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuVGAResolution.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuWebPage.Visibility = System.Windows.Visibility.Collapsed;

            // Advanced options are always shown while idle, and the full Running layout always
            // hides them.
            m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Visible;
            m_PanelForm.MenuAspectRatio.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuDisableConfCtrl.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuAdmPwdManagement.Visibility = System.Windows.Visibility.Collapsed;

            // imConference_Disable_Scene runs only when the conference image is visible; its
            // tooltip is cleared either way.
            if (m_PanelForm.imConference.Visibility == Visibility.Visible)
                this.imConference_Disable_Scene();

            m_PanelForm.imConference.ToolTip = null;


            m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Collapsed;

            m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Collapsed;
            m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Visible;

            // The check-update item needs both the panel permission and a non-empty
            // m_strUpdateUrl. For example, an allowed panel with a null or empty URL still hides
            // it.
            if (m_PanelForm.isAllowMenuCheckUpdate)
            {
                if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                {
                    m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
                }
                else
                {
                    m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                m_PanelForm.MenuCheckUpdate.Visibility = System.Windows.Visibility.Collapsed;
            }


            // Calls DongleControl with role None and LED_RING_ON each time the idle scene is laid
            // out.
            DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_ON);

            // Recorded last, so ChangeScene skips a repeated None request.
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_None;
        }

        /// <summary>
        /// Records Preparing only; the idle layout stays on screen.
        /// </summary>
        public void SetupStatePreparing()
        {
            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Preparing;
        }
        /// <summary>
        /// From Suspend, only the play image, enabled flag and tooltip return to pause. From any
        /// other state, play and stop are enabled and play is shown, and the pause tooltip is set
        /// before the presenter check.
        /// </summary>
        public void SetupStateRunning()
        {

            ImageSource k_signal;


            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause_O.png", UriKind.Absolute));
                m_PanelForm.imPlay.Source = k_signal;
                m_PanelForm.imPlay.IsEnabled = true;
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile k_gUi = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(k_gUi.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    k_gUi.Dispose();
                }

                m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
            }
            else
            {
                m_PanelForm.imPlay.IsEnabled = true;
                m_PanelForm.imStop.IsEnabled = true;
                m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Visible;
                if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                {
                    GetIniFile k_gUi = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                    m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(k_gUi.GetStrValue("PanelForm", "IMAGE_PAUSE", "PAUSE"), "PanelForm", "Pause");
                    k_gUi.Dispose();
                }

                // With a presenter, the play button that was just made visible is hidden again.
                // The method then returns before changing images, menus or the connection status.
                if (m_PanelForm.m_Presenter != null)
                {
                    m_PanelForm.imPlay.Visibility = System.Windows.Visibility.Collapsed;
                    m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
                    return;
                }
                else
                {
                    // Uses Pause.png here, while the resume-from-Suspend path uses Pause_O.png.
                    k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Pause.png", UriKind.Absolute));
                    m_PanelForm.imPlay.Source = k_signal;
                    k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop.png", UriKind.Absolute));
                    m_PanelForm.imStop.Source = k_signal;
                }

                // Shows the connecting logo if the status image is visible, otherwise the playing
                // background.
                if (m_PanelForm.imConnectStatus.Visibility == System.Windows.Visibility.Visible)
                {
                    k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Connecting_logo.png", UriKind.Absolute));
                    m_PanelForm.imConnectStatus.Source = k_signal;
                }
                else
                {
                    k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Background_Play.png", UriKind.Absolute));
                    m_PanelForm.imBackground.Source = k_signal;
                }

                m_PanelForm.MenuCurrentMode.Visibility = System.Windows.Visibility.Visible;
                m_PanelForm.MenuPC2TVMode.Visibility = System.Windows.Visibility.Collapsed;

                // Hidden unconditionally while running, whereas the administrator controller
                // checks isAllowAdvanceSetting first.
                m_PanelForm.MenuAdvOptions.Visibility = System.Windows.Visibility.Collapsed;

                // The zoom items need a mode other than ExtendMode and the panel's zoom
                // permission; they are not hidden when this test fails.
                if (m_Setting.MirrorMode != (int)Utility.eSSMode.ExtendMode && m_PanelForm.isAllowZoomIn)
                {
                    m_PanelForm.MenuZoomIn.Visibility = System.Windows.Visibility.Visible;
                    m_PanelForm.MirrorSpecificArea.Visibility = System.Windows.Visibility.Visible;
                }

                m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Running;
            }
        }

        /// <summary>
        /// Switches imPlay to the play image and tooltip. The next Running pass recognizes the
        /// recorded Suspend state and restores the pause look.
        /// </summary>
        public void SetupStateSuspend()
        {
            if (File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                GetIniFile k_gUi = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                m_PanelForm.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(k_gUi.GetStrValue("PanelForm", "IMAGE_PLAY", "PLAY"), "PanelForm", "Play");
                k_gUi.Dispose();
            }
            ImageSource k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Play_O.png", UriKind.Absolute));
            m_PanelForm.imPlay.Source = k_signal;
            m_PanelForm.imPlay.IsEnabled = true;

            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Suspend;
        }

        /// <summary>
        /// Changes only the stop image; the enabled flags stay as they are until another scene.
        /// </summary>
        public void SetupStateStopping()
        {
            ImageSource k_signal = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Playback\\Stop_D.png", UriKind.Absolute));
            m_PanelForm.imStop.Source = k_signal;

            m_CurrentFeatureState = FeatureState.kNSSServer_FeatureState_Stopping;
        }

        private void CheckMonitors()
        {
            if (System.Windows.Forms.SystemInformation.MonitorCount > 1 && m_PanelForm.isAllowMirrorExtend == true
                && m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
            {
                m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Visible;
                return;
            }
            else if (m_Setting.MirrorMode == (int)Utility.eSSMode.MirrorMode)
            {
                if (m_PanelForm.m_ScreenMirror != null)
                {
                    m_PanelForm.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                }
                m_Setting.MirrorDisplay = (int)NSSScreenMirror.MirrorMode.kSM_MirrorMode;

            }
            else
            {
                m_PanelForm.MenuExtend.Visibility = System.Windows.Visibility.Visible;
            }
            m_PanelForm.MirrorExtendDisplay.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
    }
}
