/*
 * Drives the conference admin panel's controls as the server feature state changes. ChangeScene is
 * the entry point: it maps a feature-state integer to one Setup method, and each Setup method
 * swaps images, tooltips and menu visibility on the shared NewAdminControlPanel and then records
 * the new m_CurrentFeatureState, so a repeated request for the same state is skipped. A small
 * m_State gate (0 resting, 1 engaged, 2 active) set by Engage and TakeRest decides whether
 * ChangeScene and the resolution-change handler do anything at all. The first ChangeScene after
 * Engage always lays out the idle (None) scene first.
 */
using System;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows;
using NSSModel;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;

namespace DraveRia
{
     public class NewConferenceAdmSceneController4AdmPanel : NewAdminPanelSceneController
     {

         /// <summary>
         /// Default AppSetting, read for resolution, mirror mode and update URL; the constructor
         /// subscribes to its ResolutionTypeChanged event.
         /// </summary>
         AppSetting m_Setting = null;
         /// <summary>
         /// Starts in the Init feature state, which matches no case in ChangeScene, and with
         /// m_State 0, so nothing changes on screen until Engage is called.
         /// </summary>
         public NewConferenceAdmSceneController4AdmPanel(NewAdminControlPanel adminControlPanel)
         {
             m_AdminControlPanel = adminControlPanel;
             m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Init;
             m_Setting = AppSetting.GetDefaultSetting();
             m_State = 0;
             m_Setting.ResolutionTypeChanged += new AppSetting.ResolutionTypeChangedEventHandler(m_Setting_ResolutionTypeChanged);
         }
         /// <summary>
         /// 0 means resting, so scene and resolution updates are ignored; 1 means engaged but not
         /// yet laid out; 2 means active.
         /// </summary>
         int m_State;
         /// <summary>
         /// The parameter is compared as an int against the recorded enum state, so a call with the
         /// state already shown does nothing.
         /// </summary>
         public override void ChangeScene(int m_FeatureState)
         {
             if (m_State == 0)
             {
                 return;
             }
             else if (m_State == 1)
             {
                 // The first call after Engage forces the idle layout before handling the request.
                 // For example, Engage then ChangeScene(Running): m_State becomes 2,
                 // SetupStateNone records None, Running differs, so SetupStateRunning runs. A
                 // request for None instead stops at the equality check below.
                 m_State = 2;
                 SetupStateNone();
             }

             if ((int)m_CurrentFeatureState == m_FeatureState)
             {
                 return;
             }
             // Values with no case, including Init, leave the panel and the recorded state
             // unchanged.
             switch (m_FeatureState)
             {
                 case (int)NSSModel.FeatureState.kNSSServer_FeatureState_None:
                     SetupStateNone();
                     break;
                 case (int)NSSModel.FeatureState.kNSSServer_FeatureState_Preparing:
                     SetupStatePreparing();
                     break;
                 case (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running:
                     SetupStateRunning();
                     break;
                 case (int)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend:
                     SetupStateSuspend();
                     break;
                 case (int)NSSModel.FeatureState.kNSSServer_FeatureState_Stopping:
                     SetupStateStopping();
                     break;
             }
         }

         /// <summary>
         /// Moves to 1 only from resting, so a second Engage while active does not trigger another
         /// forced idle layout.
         /// </summary>
         public override void Engage()
         {
             if (m_State != 0) {
                 return;
             }
             m_State = 1;
         }

         /// <summary>
         /// m_CurrentFeatureState is kept, but the next Engage and ChangeScene pass through
         /// SetupStateNone again, which resets it.
         /// </summary>
         public override void TakeRest()
         {
             m_State = 0;
         }
         /// <summary>
         /// Shows the menu that matches the new resolution type and hides the other. Nothing
         /// changes while resting, when resolution setting is not allowed, or in FULL_FLEDGE_MODE;
         /// any other resolution value leaves both menus as they were.
         /// </summary>
         public void m_Setting_ResolutionTypeChanged(object Sender, int oldValue, int newValue)
         {
             if (m_State == 0)
             {
                 return;
             }
             if ( !m_AdminControlPanel.isAllowSetResolution)
             {
                 return;
             }
             if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
             {
                 return;
             }
             if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
             {
                 m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Visible;
                 m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
             }
             else if (newValue == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
             {
                 m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                 m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Visible;
             }
         }

         /// <summary>
         /// Idle layout: plain background, Play enabled with its normal image, Stop disabled with
         /// the _D image, and running-only menus hidden.
         /// </summary>
         public override void SetupStateNone()
         {
             // The ini value for IMAGE_PLAY, or "PLAY" when it is absent, is passed to the
             // language lookup together with the section name and "Play" to build the Play
             // tooltip.
             GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
             ImageSource fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background.png", UriKind.Absolute));
             m_AdminControlPanel.imBackground.Source = fileImageSource;
             fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute));
             m_AdminControlPanel.imPlay.Source = fileImageSource;
             m_AdminControlPanel.imStop.IsEnabled = false;
             fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_D.png", UriKind.Absolute));
             m_AdminControlPanel.imStop.Source = fileImageSource;
             m_AdminControlPanel.imPlay.IsEnabled = true;
             m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;
             m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
             m_AdminControlPanel.imSetup.Visibility = Visibility.Visible;
             // Resolution menus can appear only in MIRROR_MODE with resolution setting allowed. A
             // resolution type that is neither HDMI nor VGA leaves both menus as they were.
             if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
             {
                 if (m_AdminControlPanel.isAllowSetResolution)
                 {
                     if (m_Setting.ResolutionType == (int)AppSetting.kResolutionType.kAppSetting_ResolutionHDMI)
                     {
                         m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Visible;
                         m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
                     }
                     else if (m_Setting.ResolutionType == (int)AppSetting.kResolutionType.kAppSetting_ResolutionVGA)
                     {
                         m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                         m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Visible;
                     }
                 }
                 else
                 {
                     m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                     m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
                 }
             }
             else
             {
                 m_AdminControlPanel.MenuHDMIResolution.Visibility = Visibility.Collapsed;
                 m_AdminControlPanel.MenuVGAResolution.Visibility = Visibility.Collapsed;
             }
             if (m_AdminControlPanel.isAllowExtendMode)
             {
                 m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
             }
             else
             {
                 m_AdminControlPanel.MenuExtend.Visibility = Visibility.Collapsed;
             }
             if (m_AdminControlPanel.isAllowAirView)
             {
                 m_AdminControlPanel.MenuAirView.Visibility = Visibility.Visible;
             }
             else
             {
                 m_AdminControlPanel.MenuAirView.Visibility = Visibility.Collapsed;
             }
             if (m_AdminControlPanel.isAllowAdvanceSetting)
             {
                 m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Visible;
             }
             else
             {
                 m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed; 
             }
             // When conference control is allowed, only the disable entry is shown; otherwise both
             // entries are hidden.
             if (m_AdminControlPanel.isAllowConfCtrl)
             {
                 m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
                 m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Visible;
             }
             else
             { 
                m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
                m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
             }
             // Check-for-update appears only when it is allowed and an update URL is configured.
             if (m_AdminControlPanel.isAllowMenuCheckUpdate)
             {
                 if (string.IsNullOrEmpty(m_Setting.m_strUpdateUrl))
                 {
                     m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Collapsed;
                 }
                 else
                 {
                     m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Visible;
                 }
             }
             else
             {
                 m_AdminControlPanel.MenuCheckUpdate.Visibility = Visibility.Collapsed;
             }
             // Must run after MenuExtend is set above: when the multi-monitor condition fails and
             // the mirror mode is not kSM_MirrorMode, CheckMonitors shows MenuExtend even if
             // isAllowExtendMode is false.
             CheckMonitors();
             // Password management is hidden when automatic admin login is allowed, and shown
             // otherwise.
             if (m_AdminControlPanel.isAllowAutoLoginAdmin)
             {
                 m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
             }
             else
             { 
                m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
             }

             // Hides the menus that SetupStateRunning may show, so they do not stay visible after
             // a session ends.
             m_AdminControlPanel.MenuZoomIn.Visibility = Visibility.Collapsed;
             m_AdminControlPanel.MirrorSpecificArea.Visibility = Visibility.Collapsed;
             m_AdminControlPanel.MenuCurrentMode.Visibility = Visibility.Collapsed;
             m_AdminControlPanel.MenuPC2TVMode.Visibility = Visibility.Visible;
        
             m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_None;
         }

         /// <summary>
         /// Changes no controls; it only records Preparing so that a repeated Preparing request is
         /// skipped.
         /// </summary>
         public override void SetupStatePreparing()
         {
             m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Preparing;
         }
         public override void SetupStateRunning()
         { 
             // Resuming from Suspend with no selected joiner only swaps the Play button to Pause
             // and returns, skipping the rest of the running layout.
             if ((m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend) && (m_AdminControlPanel.m_SelectedJoiner == null))
             {
                 m_AdminControlPanel.imPlay.ToolTip = "Pause";
                 ImageSource fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute));
                 m_AdminControlPanel.imPlay.Source = fileImageSource;
                 m_AdminControlPanel.imPlay.IsEnabled = true;
                 
                 m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
                 return;
             }
             m_AdminControlPanel.imPlay.IsEnabled = true;
             m_AdminControlPanel.imStop.IsEnabled = true;
             m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;
             // With a joiner selected, Play is hidden and only the background and Stop images are
             // updated; the menu changes below are skipped.
             if (m_AdminControlPanel.m_SelectedJoiner != null)
             {
                 m_AdminControlPanel.imPlay.Visibility = Visibility.Collapsed; 
                 m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
                 ImageSource fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background_Play.png", UriKind.Absolute));
                 m_AdminControlPanel.imBackground.Source = fileImageSource;
                 fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop.png", UriKind.Absolute));
                 m_AdminControlPanel.imStop.Source = fileImageSource;                 
                 return;
             }
             m_AdminControlPanel.imPlay.ToolTip = "Pause";
             ImageSource fileImageSource1 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Pause.png", UriKind.Absolute));
             m_AdminControlPanel.imPlay.Source = fileImageSource1;
             ImageSource fileImageSource2 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Background_Play.png", UriKind.Absolute));
             m_AdminControlPanel.imBackground.Source = fileImageSource2;
             ImageSource fileImageSource3 = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop.png", UriKind.Absolute));
             m_AdminControlPanel.imStop.Source = fileImageSource3; 
             if (m_AdminControlPanel.isAllowStreamModeSwitch)
             {
                 m_AdminControlPanel.MenuStreamMode.Visibility = Visibility.Visible;
             }
             m_AdminControlPanel.MenuCurrentMode.Visibility = Visibility.Visible;
             m_AdminControlPanel.MenuPC2TVMode.Visibility = Visibility.Collapsed;
             // MenuAdvOptions is collapsed here and again in the branch below, so it ends up
             // hidden whatever isAllowAdvanceSetting is.
             m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
             if (m_AdminControlPanel.isAllowAdvanceSetting)
             {
                 m_AdminControlPanel.MenuAdvOptions.Visibility = Visibility.Collapsed;
             }
             // Zoom and specific-area mirroring appear only outside extended mode and when zoom is
             // allowed; this method never hides them, which SetupStateNone does instead.
             if (m_Setting.MirrorMode != (int)NSSScreenMirror.MirrorMode.kSM_ExtendedMode && m_AdminControlPanel.isAllowZoomIn)
             {
                 m_AdminControlPanel.MenuZoomIn.Visibility = Visibility.Visible;
                 m_AdminControlPanel.MirrorSpecificArea.Visibility = Visibility.Visible;
             }
             m_AdminControlPanel.MenuConfCtrl.Visibility = Visibility.Collapsed;
             m_AdminControlPanel.MenuDisableConfCtrl.Visibility = Visibility.Collapsed;
             if (m_AdminControlPanel.isAllowAutoLoginAdmin)
             {
                 m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Collapsed;
             }
             else
             {
                 m_AdminControlPanel.MenuAdmPwdManagement.Visibility = Visibility.Visible;
             }
             m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Running;
         }
         /// <summary>
         /// Shows Play_O with the localized Play tooltip and leaves Stop untouched. A later Running
         /// request from this state takes the short path in SetupStateRunning.
         /// </summary>
         public override void SetupStateSuspend()
         {
             GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
             m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
             ImageSource fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play_O.png", UriKind.Absolute));
             m_AdminControlPanel.imPlay.Source = fileImageSource;
             m_AdminControlPanel.imPlay.IsEnabled = true;
             m_AdminControlPanel.imPlay.Visibility = Visibility.Visible;
             
             m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Suspend;
         }
         /// <summary>
         /// Resets the Play image and tooltip and gives Stop its disabled image; imStop.IsEnabled
         /// is not changed here.
         /// </summary>
         public override void SetupStateStopping()
         {
             GetIniFile ini = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
             ImageSource fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Play.png", UriKind.Absolute));
             m_AdminControlPanel.imPlay.Source = fileImageSource;
             m_AdminControlPanel.imPlay.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString(ini.GetStrValue("AdminControlPanel", "IMAGE_PLAY", "PLAY"), "AdminControlPanel", "Play");
             
             fileImageSource = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\AdminPanel\\Playback\\Stop_D.png", UriKind.Absolute));
             m_AdminControlPanel.imStop.Source = fileImageSource;
             
             m_CurrentFeatureState = NSSModel.FeatureState.kNSSServer_FeatureState_Stopping;
         }
         /// <summary>
         /// Shows the mirror/extend display option only with more than one monitor, the option
         /// allowed, and kSM_MirrorMode active. Otherwise the option is hidden. In mirror mode the
         /// screen mirror, if present, is set to kSM_MirrorMode and the setting's MirrorDisplay is
         /// written as MirrorMainDisplay; in any other mode MenuExtend is made visible. For
         /// example, one monitor in extended mode gives MenuExtend shown and MirrorExtendDisplay
         /// hidden.
         /// </summary>
         private void CheckMonitors()
         {
             if ((System.Windows.Forms.SystemInformation.MonitorCount > 1) && m_AdminControlPanel.isAllowMirrorExtend && (m_Setting.MirrorMode == (int)NSSScreenMirror.MirrorMode.kSM_MirrorMode))
             {
                 m_AdminControlPanel.MirrorExtendDisplay.Visibility = Visibility.Visible;
             }
             else
             {
                 if (m_Setting.MirrorMode == (int)NSSScreenMirror.MirrorMode.kSM_MirrorMode) {
                     if (m_AdminControlPanel.m_ScreenMirror != null)
                     {
                         m_AdminControlPanel.m_ScreenMirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                     }
                     m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
                 }
                 else {
                     m_AdminControlPanel.MenuExtend.Visibility = Visibility.Visible;
                 }
                 m_AdminControlPanel.MirrorExtendDisplay.Visibility = Visibility.Collapsed;
             }
         }
     }
}
