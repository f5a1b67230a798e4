/*
 * Runs the panel's control bar. It handles shutdown, refreshes the displayed server state when the
 * window is shown, hidden or minimized, pushes saved streaming and display options to the engine
 * as notifications, and handles the play, stop, setup, conference, multicast and annotator
 * buttons. Most hover and click handlers forward to m_CurrentSceneController, which draws the
 * button states, while this partial class picks the feature action to run. The methods share state
 * through m_Setting, m_Server, m_ScreenMirror and m_CurrentFeatureState. Both the Apply button and
 * a one-second DispatcherTimer copy the conference sharing checkboxes into m_Setting, each under
 * _CheckCameraLock.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

namespace DraveRia
{
    public partial class PanelForm
    {
        /// <summary>
        /// Shuts the application down in a fixed order. It flags closing and hides the windows,
        /// releases the updater if one was configured, closes the scene, stops any running feature
        /// and logs out. It then saves settings, kills a leftover annotator, turns off the dongle
        /// LEDs, detaches the extended display and drops the wireless connection. Killing the
        /// current process is the last step, so no normal window-close path runs after it.
        /// </summary>
        private void TerminalProcess() 
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");

            // The shared InitWindow closing flag is raised before any window is hidden.
            InitWindow.m_bClosing = true;

            NSSModel.PMSystem.OutputDebugMessage_F("Hide all windows");

            Hide();

            // Both admin control panels are optional and are hidden only when they exist.
            if (InitWindow.m_AdmControlPanel != null)
                InitWindow.m_AdmControlPanel.Hide();

            if (InitWindow.m_NewAdmControlPanel != null)
                InitWindow.m_NewAdmControlPanel.Hide();

            // Sparkle cleanup runs only when an update URL is configured, meaning the string is
            // neither null nor empty.
            if (m_Setting.m_strUpdateUrl != null && m_Setting.m_strUpdateUrl != "")
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Release sparkle");
                Utility.win_sparkle_cleanup();
            }

            NSSModel.PMSystem.OutputDebugMessage_F("Close Scene");
            m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();

            NSSModel.PMSystem.OutputDebugMessage_F("Stop feature");

            // bLogout stays true unless stopping a running feature returns
            // kNSSERROR_FAILED_TO_SEND_COMMAND; in that case Logout is skipped, but settings are
            // still saved and the rest of the shutdown continues.
            bool bLogout = true;
            // With a presenter, only its joiner feature is stopped, and only while it is Running.
            // Without one, the server's own feature is stopped when it is Running or Suspended.
            if (m_Presenter != null)
            {
                if (m_Presenter.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running)
                {
                    if (m_Server.StopJoinerFeature(m_Presenter, m_Presenter.CurrentFeature) == (int)NSSServerErrorEnum.kNSSERROR_FAILED_TO_SEND_COMMAND)
                    {
                        bLogout = false;
                    }                        
                }
            }
            else
            {
                if (m_Server.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Running || m_Server.FeatureStatus == (int)NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                {
                    // m_bSystemExiting is set before StopFeature is called, so it is already true
                    // whatever the stop returns.
                    m_bSystemExiting = true;    //mark for exiting
                    if (m_Server.StopFeature(m_Server.CurrentFeature) == (int)NSSServerErrorEnum.kNSSERROR_FAILED_TO_SEND_COMMAND)
                    {
                        bLogout = false;
                    }
                    else
                    {
                        m_bSystemExiting = true;    //mark for exiting
                    }
                }
            }

            if (bLogout)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("logout");
                m_Server.Logout();
            }

            NSSModel.PMSystem.OutputDebugMessage_F("Save settings");
            SaveSetting();

            //Kill Annotator who was not closed.
            NSSModel.PMSystem.OutputDebugMessage_F("Close Annotator");
            // Only the first process named PMAnnotator is killed; if more share that name, the
            // others are left running.
            System.Diagnostics.Process[] ANProcess = System.Diagnostics.Process.GetProcessesByName("PMAnnotator");
            if (ANProcess.Length == 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Annotator is not running");
            }
            else
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Annotator is running, close it");
                ANProcess[0].Kill();
            }

            NSSModel.PMSystem.OutputDebugMessage_F("Turn off LED");
            // The dongle LED and its ring are switched off only in ViewShare screen-share mode.
            if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
            {
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
                DongleControl.SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
            }
            
            // Detaching also saves an empty display name with ID 0. RestoreSetting's
            // LoadLastAttachedDisplay then finds no device on the next start and does not force
            // extend mode.
            IxroVo.ExtendedDisplayControllerManaged extDisplay = IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (extDisplay != null)
            {      
                extDisplay.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);                        
            }

            // The wireless interface is optional; our connection is dropped only when one is set.
            if (m_Setting.m_psSetting.niWlanInterface != null)
            {
                m_Setting.m_psSetting.niWlanInterface.DisconnectOurConnection();
            }

            NSSModel.PMSystem.OutputDebugMessage_F("Exit");

            // This ends the process outright and is the final exit path of the shutdown sequence.
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// Any close of the panel window kills the whole process straight away, without the cleanup
        /// steps of TerminalProcess.
        /// </summary>
        private void PanelForm_Closed(object sender, EventArgs e)
        {            
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        private void PanelForm_LocationChanged(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Reuses the visibility handler with empty event args. That handler reads IsVisible and
        /// WindowState directly and ignores its args, so the same logic covers both minimizing and
        /// restoring.
        /// </summary>
        private void PanelForm_StateChanged(object sender, EventArgs e)
        {
            //When panel minimize, suspended all task.
            PanelForm_IsVisibleChanged(sender, new DependencyPropertyChangedEventArgs());
        }

        /// <summary>
        /// Parks the scene when the panel is hidden or minimized. Otherwise it refreshes the
        /// labels, the audio and radio state, the doc-share enable, the mode menu colors, the
        /// conference control flag and the scene, all from m_Server and m_Setting.
        /// </summary>
        private void PanelForm_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {            
            if (IsVisible == false)
            {
                m_CurrentSceneController.TakeRest();
                if (m_UndiscoverNewShareSessionCount != 0)
                    imDocShare.BeginAnimation(OpacityProperty, null);
                return;
            }
            
            // The minimized check applies only to servers at version 1.3 or newer; older servers
            // get the full refresh even while minimized.
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 3))
            {
                if (WindowState == System.Windows.WindowState.Minimized)
                {
                    m_CurrentSceneController.TakeRest();
                    return;
                }
            }     

            IxroVo.BelongingsRecordManaged rec = m_Server.GetCurrentLoginRecord();
                      
                            
            lbServerName.Content = rec.m_Name;

            lbAddress.Content = rec.m_Address;
            // When the login code equals the default password it is shown masked as four
            // asterisks; otherwise the real code is displayed.
            if (rec.m_Password.CompareTo(InitWindow.sDefaultLoginPwd) == 0)
            {
                lbLoginCode.Content = "* * * *";
            }
            else
            {
                lbLoginCode.Content = rec.m_Password;
            }            

            // Servers at version 1.0 or newer report player attributes in one call. Older servers
            // are queried separately for mute, volume and radio band with argument 0, and the
            // ratio is initialized.
            if (rec.IsVersionGreaterThan_EqualTo(1, 0))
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

            // The doc-share button follows AllowDocShareControl each time the panel is shown.
            if (m_Setting.AllowDocShareControl)
            {
                imDocShare.IsEnabled = true;
            }
            else
            {
                imDocShare.IsEnabled = false;
            }

            // The menu entry for the active mode is painted red and the others black. In extend
            // mode the extend-display mirror entry is also collapsed.
            if (m_Setting.MirrorMode == (int)Utility.eSSMode.ExtendMode)
            {//extended mode
                MenuExtend.Foreground = new SolidColorBrush(Colors.Red);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Black);
                MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                MirrorExtendDisplay.Visibility = Visibility.Collapsed;
                             
            }
            else
            {//mirror mode
                MenuExtend.Foreground = new SolidColorBrush(Colors.Black);
                MenuMirror.Foreground = new SolidColorBrush(Colors.Red);
                
                // In mirror mode, the red highlight goes to whichever display MirrorDisplay
                // selects: main or extended.
                if (m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
                {//Mirror Main display
                    MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
                    MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                }
                else
                {//extend Main display
                    MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                    MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Red);
                }
            }

            // Conference control is allowed only when the local switch is on and the server has
            // not disabled it.
            isAllowConfCtrl = isConfCtrlSwitch && !m_Server.isConferenceControlDisable;

            // Engage is called before ChangeScene picks the scene that matches
            // m_Server.FeatureStatus.
            m_CurrentSceneController.Engage();

            m_CurrentSceneController.ChangeScene(m_Server.FeatureStatus);

            // When there are unchecked download sessions, the doc-share icon blinks. Opacity fades
            // from 1 to 0 over 0.5 s, and AutoReverse brings it back, so each full blink takes 1
            // s. It repeats until the hidden branch above removes the animation.
            m_UndiscoverNewShareSessionCount = InitWindow.UncheckedDownloadSessionCount();
            if (m_UndiscoverNewShareSessionCount != 0)
            {
                DoubleAnimation dA = new DoubleAnimation();
                dA.From = 1.0;
                dA.To = 0;
                dA.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                dA.AutoReverse = true;

                dA.RepeatBehavior = RepeatBehavior.Forever;
                imDocShare.BeginAnimation(OpacityProperty, dA);
            }
        }

        /// <summary>
        /// DragMove moves the window while the mouse is dragged, and it may only be called while
        /// the left button is pressed, hence the check.
        /// </summary>
        private void brBase_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                this.DragMove();
        }

        /// <summary>
        /// Leaving the base area is reported to the scene controller, which owns the hover visuals.
        /// </summary>
        private void brBase_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_CurrentSceneController.brBase_MouseLeave_Scene();
        }

        /// <summary>
        /// Restores saved options by posting notifications, each a fresh dictionary that is usually
        /// keyed "VALUE", and puts the display back into extend or mirror mode. Extend mode is
        /// first turned off if no extended display controller exists. Everything else runs only
        /// when AutoSave is enabled.
        /// </summary>
        public void RestoreSetting()
        {
            if (isAllowExtendMode == true)
                if (IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController() == null)
                    isAllowExtendMode = false;

            if (m_Setting.AutoSave)
            {           
                IxroVo.NotificationManagerManaged m_NotificationManager = IxroVo.NotificationManagerManaged.defaultNotificationManager();
                Dictionary<string, object> dict = new Dictionary<string, object>();

				// The file-transfer enable state is always posted, whether it is on or off.
				dict.Add("VALUE", m_Setting.m_bFileShareEnable);
                m_NotificationManager.PostNotification("PM_FT_Enable", dict);
                
				// When file sharing is on, the pin code is posted, then the root path if one is
				// set, then PM_Desktop_Enable as false.
				if (m_Setting.m_bFileShareEnable) 
                {
                    dict = new Dictionary<string, object>();
                    dict.Add("VALUE", m_Setting.m_FileSharePinCode);
                    m_NotificationManager.PostNotification("PM_Desktop_Password", dict);

                    if(m_Setting.m_FileShareRootPath != "")
                    {
                        dict = new Dictionary<string, object>();
                        dict.Add("root", m_Setting.m_FileShareRootPath);
                        m_NotificationManager.PostNotification("PM_FT_RootPaths", dict);
                    }					
					                    			
                    dict = new Dictionary<string, object>();
                    dict.Add("VALUE", false);
                    m_NotificationManager.PostNotification("PM_Desktop_Enable", dict);
                }

                dict = new Dictionary<string, object>();
                dict.Add("VALUE", m_Setting.m_bDisableAero);
                m_NotificationManager.PostNotification("Desktop_Win_Options_DisableAero", dict);

                dict = new Dictionary<string, object>();
                dict.Add("VALUE", m_Setting.m_iFPSConstraint);
                m_NotificationManager.PostNotification("PM_Feature_Video_FPS", dict);
                   
                // Encoder and filter names stay "Default" unless the hardware encoder is enabled
                // with index 1. That index selects the named NV12 filter and MFX264 encoder pair;
                // any other index keeps the defaults.
                String strEncInUse = "Default";
                String strFilterInUse = "Default";

                if (m_Setting.m_bEnableHWEncoder == true)     
                {
                    if (m_Setting.m_iHWEncIdx == 1)
                    {
                        strFilterInUse = "VSP_Filter_IPPNV12";
                        strEncInUse = "VideoStream_Encoder_Video_MFX264";
                    }
                    else
                    {
                        strEncInUse = "Default";
                        strFilterInUse = "Default";
                    }                   
                }

                dict = new Dictionary<string, object>();
                dict.Add("VALUE", strEncInUse);
                m_NotificationManager.PostNotification("PM_VSP_VSVideoEncoder_Name", dict);

                dict = new Dictionary<string, object>();
                dict.Add("VALUE", strFilterInUse);
                m_NotificationManager.PostNotification("PM_VSP_VSPFilter_Name", dict);

                // The OEM option set carries a flag word that marks which options it holds. 0x4000
                // is OR-ed in when a profile index is set, and 0x02 when a bit rate is set. For
                // example, profile 2 with bit rate 0 gives flags 0x4000 plus a profile entry of 2.
                // Profile 0 with bit rate 4000 gives flags 0x0002 plus a bit-rate entry.
                uint EncOp_FlagData = 0;

                dict = new Dictionary<string, object>();

                // A profile index outside 1 to 4 still sets the 0x4000 flag but adds no profile
                // entry to the dictionary.
                if ((m_Setting.m_iEO_ProfileIdx) != 0)
                {
                    EncOp_FlagData = EncOp_FlagData | 0x4000;
                    if (m_Setting.m_iEO_ProfileIdx == 1)
                        dict.Add("PM_VS_VideoEncoder_Option_Profile", 1);
                    else if (m_Setting.m_iEO_ProfileIdx == 2)
                        dict.Add("PM_VS_VideoEncoder_Option_Profile", 2);
                    else if (m_Setting.m_iEO_ProfileIdx == 3)
                        dict.Add("PM_VS_VideoEncoder_Option_Profile", 3);
                    else if (m_Setting.m_iEO_ProfileIdx == 4)
                        dict.Add("PM_VS_VideoEncoder_Option_Profile", 4);
                }

                if (m_Setting.m_iEO_BitRate != 0)
                {
                    EncOp_FlagData = EncOp_FlagData | 0x02;
                    dict.Add("PM_VS_VideoEncoder_Option_BitRate", m_Setting.m_iEO_BitRate);
                }

                // The flags entry is always added, even as 0 when neither profile nor bit rate is
                // set.
                dict.Add("PM_VS_VideoEncoder_Option_Flags", EncOp_FlagData);
                m_NotificationManager.PostNotification("PM_VS_VideoEncoder_OptionSet_OEM", dict);

                dict = new Dictionary<string, object>();
                // The posted blending value is the inverse of m_bDisableOverlayBlending.
                if (m_Setting.m_bDisableOverlayBlending == true)
                    dict.Add("VALUE", false);
                else
                    dict.Add("VALUE", true);
                
                m_NotificationManager.PostNotification("PM_Desktop_Config_Overlay_Blending", dict);

                //Restore mirror setting.
                string lastAttachedDevice = "";                
                UInt32 lastAttachedID = 0;
                AppSetting.LoadLastAttachedDisplay(ref lastAttachedDevice, ref lastAttachedID);
                if (lastAttachedDevice != "")
                {
                    m_Setting.MirrorMode = (int)Utility.eSSMode.ExtendMode;
                }

                if (m_Setting.MirrorMode == (int)Utility.eSSMode.ExtendMode)
                {//extend mode
                    // Without an extended display controller, extend mode falls back to mirroring
                    // the main display, and the stored MirrorDisplay is reset to match.
                    if (isAllowExtendMode == false)
                    {//extend mode is disabled
                        m_Setting.MirrorDisplay = (int)Utility.eSSMirrorDisplay.MirrorMainDisplay;
                        m_ScreenMirror.CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        m_ScreenMirror.CurrentDisplayID = NSSModel.NSSScreenMirror.DisplayID.kSM_MainDisplay;
                    }
                    else
                    {//extend mode is available
                        // The controller is fetched again here; if it comes back null,
                        // m_ScreenMirror is left unchanged.
                        IxroVo.ExtendedDisplayControllerManaged extController = IxroVo.ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
                        if (extController != null)
                        {
                            // AddVMonitor runs before AttachExtendedDisplay, and RemoveVMonitor
                            // undoes it when the attach fails. On success the device name and
                            // target ID are saved so the next start re-enters extend mode, and
                            // m_ScreenMirror switches to extended mode on that display.
                            AddVMonitor();

                            if (extController.AttachExtendedDisplay() == false)
                            {//Add virtual display failed
                                MessageBox.Show("Create virtual display failed", "Error");
                                RemoveVMonitor();
                            }
                            else
                            {//Add virtual display success
                                
                                string szDisplayName = extController.AttachedDeviceName;
                                UInt32 nDisplayID = extController.AttachedTargetID;
                                AppSetting.SaveAttachedDisplay(szDisplayName, nDisplayID);
                                m_ScreenMirror.CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
                                m_ScreenMirror.ExtendedDisplayName = szDisplayName;                                    
                            }
                        }                                                        
                    }
                }
                else
                {//mirror mode
                    // Both mirror choices use kSM_MirrorMode and differ only in the display ID,
                    // main or second.
                    if (m_Setting.MirrorDisplay == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
                    {//mirror main display
                        m_ScreenMirror.CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        m_ScreenMirror.CurrentDisplayID = NSSModel.NSSScreenMirror.DisplayID.kSM_MainDisplay;
                    }
                    else
                    {//extend main display
                        m_ScreenMirror.CurrentMode = NSSModel.NSSScreenMirror.MirrorMode.kSM_MirrorMode;
                        m_ScreenMirror.CurrentDisplayID = NSSModel.NSSScreenMirror.DisplayID.kSM_SecondDisplay;
                    }
                }

                // The auto-adjust notification is posted last, after the display mode has been
                // restored.
                dict = new Dictionary<string, object>();
                dict.Add("VALUE", m_Setting.AutoAdj);					
				m_NotificationManager.PostNotification("PM_Desktop_Auto_Adjust", dict);
            }
        }


        private void SaveSetting()
        {
            // Persists the whole m_Setting object; TerminalProcess calls this after logout during
            // shutdown.
            AppSetting.SaveSetting(m_Setting);
        }


        /// <summary>
        /// Accepts only a screen-mirror feature. It stores it as m_ScreenMirror, checks the
        /// monitors at once and subscribes to ScreenChanged so CheckMonitors runs again on every
        /// screen change. Any other feature type returns false and changes nothing. Each call adds
        /// one more handler, so repeated calls for the same feature run CheckMonitors once per
        /// subscription.
        /// </summary>
        public Boolean ControlFeature(NSSModel.NSSFeature Feature)
        {
            if (Feature is NSSModel.NSSScreenMirror)
            {
                m_ScreenMirror = (NSSModel.NSSScreenMirror)Feature;
                CheckMonitors();

                m_ScreenMirror.ScreenChanged += new NSSModel.NSSScreenMirror.ScreenChangedEventHandler(m_ScreenMirror_ScreenChanged);
                return true;
            }
            return false;
        }

        void m_ScreenMirror_ScreenChanged(object Sender)
        {
            CheckMonitors();
        }       
        
        /// <summary>
        /// The play button toggles according to m_CurrentFeatureState: None starts mirroring,
        /// Running suspends it and Suspend resumes it. Any other state, such as Preparing, only
        /// notifies the scene controller, which is always told first.
        /// </summary>
        private void ExecutePlay()
        {
            m_CurrentSceneController.imPlay_MouseLeftButtonDown_Scene(m_CurrentFeatureState);

            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_None)
            {
                StartMirror();
            }
            else if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Running)
            {                
                SuspendMirror();
            }
            else if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
            {
                ResumeMirror();
            }
            
        }

        private void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_bOverwrite = true;

            ExecutePlay();
        }

        private void imPlay_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover visuals are left unchanged while the feature is Preparing; the same guard
            // applies on mouse enter.
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Preparing)
                return;

            m_CurrentSceneController.imPlay_MouseLeave_Scene();
        }

        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Preparing)
                return;

            m_CurrentSceneController.imPlay_MouseEnter_Scene();
        }

        private void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stop acts only while a feature is Running or Suspended; clicks in any other state
            // are ignored.
            if (m_CurrentFeatureState != NSSModel.FeatureState.kNSSServer_FeatureState_Running && m_CurrentFeatureState != NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                return;

            StopMirror();                       
        }

        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStop_MouseLeave_Scene();
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStop_MouseEnter_Scene();
        }

        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeftButtonDown_Scene();

            // DoEvents processes pending window messages from the scene update before the menu is
            // prepared.
            System.Windows.Forms.Application.DoEvents();

            LeftClickMenu.PlacementTarget = this;
            // Before the menu opens, the encoder profile is posted directly: 3 in video streaming
            // mode and 2 otherwise. This runs on every setup click.
            if (m_Setting.StreamingMode == (int)StreamMode.VideoMode)
            {//LVS HD mode
                int iEncPfVal = 3; 
                Dictionary<string, object> EncoderPfDict = new Dictionary<string, object>();
                EncoderPfDict.Add("VALUE", iEncPfVal);
                IxroVo.NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", EncoderPfDict);
            }
            else
            {//normal mode
                int iEncPfVal = 2;  
                Dictionary<string, object> EncoderPfDict = new Dictionary<string, object>();
                EncoderPfDict.Add("VALUE", iEncPfVal);
                IxroVo.NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", EncoderPfDict);
            }

            getOutputType(1);
            getResolution();

            // Opening is queued on the dispatcher, so it runs after this click handler returns.
            // The menu is made visible first if it was not already.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (LeftClickMenu.Visibility != Visibility.Visible)
                    LeftClickMenu.Visibility = Visibility.Visible;

                LeftClickMenu.IsOpen = true;
            }));
        }

        /// <summary>
        /// Copies the three sharing checkboxes into m_Setting under _CheckCameraLock, the same lock
        /// the timer tick takes. It then shows the conference icon as active when any sharing is
        /// on. setUIMode toggles the panel height, so an expanded panel collapses, and the
        /// conference settings are saved after that.
        /// </summary>
        private void ApplyBtn_Click(object sender, RoutedEventArgs e)
        {
            lock (_CheckCameraLock)
            {
                if (imWebcamSharing.IsChecked == true)
                {
                    m_Setting.CameraCapture = true;
                }
                else
                {
                    m_Setting.CameraCapture = false;
                }

                if (imScreenSharing.IsChecked == true)
                {
                    m_Setting.ScreenShare = true;
                }
                else
                {
                    m_Setting.ScreenShare = false;
                }

                if (imSpeakerPhoneSharing.IsChecked == true)
                {
                    m_Setting.SpeakerPhone = true;
                }
                else
                {
                    m_Setting.SpeakerPhone = false;
                }
            }

            Uri wConferenceImageUri;

            if (m_Setting.CameraCapture || m_Setting.ScreenShare || m_Setting.SpeakerPhone)
            {
                wConferenceImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI" + "\\Default\\Buttons" + "\\WConference_O.png", UriKind.Absolute);
            }
            else
            {
                wConferenceImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI" + "\\Default\\Buttons" + "\\WConference.png", UriKind.Absolute);
            }

            ImageSource wcSource = new BitmapImage(wConferenceImageUri);
            imWConference.Source = wcSource;

            setUIMode();
            execWConferenceSettingsSave();
        }
        /// <summary>
        /// Enables each device checkbox only when its device list exists. A missing camera or
        /// speakerphone also forces that setting to false under the lock, so the checkbox states
        /// written afterwards never show an absent device as on. Screen sharing is always enabled.
        /// </summary>
        private void setSharingeUI()
        {
            if (IsCameraListExist == true)
            {
                imWebcamSharing.IsEnabled = true;
            }
            else
            {
                imWebcamSharing.IsEnabled = false;
                lock (_CheckCameraLock)
                {
                    m_Setting.CameraCapture = false;
                }
            }

            if (IsSpeakphoneExist == true)
            {
                imSpeakerPhoneSharing.IsEnabled = true;
            }
            else
            {
                imSpeakerPhoneSharing.IsEnabled = false;
                lock (_CheckCameraLock)
                {
                    m_Setting.SpeakerPhone = false;
                }
            }

            imScreenSharing.IsEnabled = true;

            imWebcamSharing.IsChecked = m_Setting.CameraCapture;
            imSpeakerPhoneSharing.IsChecked = m_Setting.SpeakerPhone;
            imScreenSharing.IsChecked = m_Setting.ScreenShare;
        }

        /// <summary>
        /// Toggles between the compact and expanded panel by comparing Height with m_Height
        /// exactly; any other height counts as expanded and collapses back. On expand it switches
        /// to the big background and shows the sharing options, with the device boxes disabled
        /// until the queued scan runs.
        /// </summary>
        private void setUIMode()
        {
            if (Height == m_Height)
            {
                Uri backgroundBigImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI" + "\\Default" + "\\Background_big.png", UriKind.Absolute);
                ImageSource ImageSource = new BitmapImage(backgroundBigImageUri);
                imBackground.Source = ImageSource;
                imBackground.Height = m_HeightBig;
                Height = m_HeightBig;

                imWebcamSharing.Visibility = Visibility.Visible;
                imScreenSharing.Visibility = Visibility.Visible;
                imSpeakerPhoneSharing.Visibility = Visibility.Visible;
                imApplyButton.Visibility = Visibility.Visible;
                imWebcamSharing.IsEnabled = false;
                imSpeakerPhoneSharing.IsEnabled = false;

                imScreenSharing.IsEnabled = true;

                // Camera detection and checkbox setup are queued on the dispatcher, so they run
                // after the enlarged layout has been applied.
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    getCamera();
                    setSharingeUI();
                }));
            }
            else
            {
                imWebcamSharing.Visibility = Visibility.Collapsed;
                imScreenSharing.Visibility = Visibility.Collapsed;
                imSpeakerPhoneSharing.Visibility = Visibility.Collapsed;
                imApplyButton.Visibility = Visibility.Collapsed;

                Uri backgroundImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI" + "\\Default" + "\\Background.png", UriKind.Absolute);
                ImageSource ImageSource = new BitmapImage(backgroundImageUri);
                imBackground.Source = ImageSource;
                imBackground.Height = m_Height;
                Height = m_Height;
            }
        }

        /// <summary>
        /// Each click toggles the panel size and makes sure the one-second device poll is running.
        /// The timer is created and subscribed only once, and it is restarted on later clicks if it
        /// has been stopped.
        /// </summary>
        private void imWConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            setUIMode();
            if (dispatcherCheckCamera == null)
            {
                dispatcherCheckCamera = new System.Windows.Threading.DispatcherTimer();
                dispatcherCheckCamera.Tick += new EventHandler(dispatcherCheckCamera_Tick);
                dispatcherCheckCamera.Interval = new TimeSpan(0, 0, 1);
                dispatcherCheckCamera.Start();
            }
            if (!dispatcherCheckCamera.IsEnabled)
            {
                dispatcherCheckCamera.Start();
            }
        }

        /// <summary>
        /// Every second, copies the checkbox states into m_Setting under _CheckCameraLock, rescans
        /// devices and refreshes the checkboxes. When an RTSP camera record with a UVC index of 0
        /// or more exists and the camera list or the speakerphone is missing, the UVC device is
        /// reported as plugged again and the conference icon is refreshed.
        /// </summary>
        private void dispatcherCheckCamera_Tick(object sender, EventArgs e)
        {
            lock (_CheckCameraLock)
            {
                if (imWebcamSharing.IsChecked == true)
                {
                    m_Setting.CameraCapture = true;
                }
                else
                {
                    m_Setting.CameraCapture = false;
                }

                if (imSpeakerPhoneSharing.IsChecked == true)
                {
                    m_Setting.SpeakerPhone = true;
                }
                else
                {
                    m_Setting.SpeakerPhone = false;
                }

                if (imScreenSharing.IsChecked == true)
                {
                    m_Setting.ScreenShare = true;
                }
                else
                {
                    m_Setting.ScreenShare = false;
                }
            }

            getCamera();
            setSharingeUI();
            

            if (RtspCameraRecord != null && RtspCameraRecord.UVCIndex > -1)
            {
                if (IsCameraListExist == false || IsSpeakphoneExist == false)
                {                      
                        UVCDeviceController.GetDefaultUVCDeviceController().UVCDevicePlugged(RtspCameraRecord, null);

                        setimWConferenceUI();
                }
            }
        }           

        /// <summary>
        /// Uses the same icon rule as ApplyBtn_Click: WConference_O.png when camera, screen or
        /// speakerphone sharing is on, and WConference.png otherwise, both under the application
        /// base directory.
        /// </summary>
        private void setimWConferenceUI()
        {
            Uri wConferenceImageUri;

            if (m_Setting.CameraCapture || m_Setting.ScreenShare || m_Setting.SpeakerPhone)
            {
                wConferenceImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI" + "\\Default\\Buttons" + "\\WConference_O.png", UriKind.Absolute);
            }
            else
            {
                wConferenceImageUri = new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI" + "\\Default\\Buttons" + "\\WConference.png", UriKind.Absolute);
            }

            ImageSource wcSource = new BitmapImage(wConferenceImageUri);
            imWConference.Source = wcSource;
        }

        private void imWConference_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The scene controller is told whether any sharing is active, so the leave visual can
        /// match the icon chosen by setimWConferenceUI.
        /// </summary>
        private void imWConference_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (m_Setting.CameraCapture || m_Setting.ScreenShare || m_Setting.SpeakerPhone)
            {
                m_CurrentSceneController.imWConference_MouseLeave_Scene(true);
            }
            else
            {
                m_CurrentSceneController.imWConference_MouseLeave_Scene(false);
            }         
        }

        private void imWConference_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_CurrentSceneController.imWConference_MouseEnter_Scene();
        }

        /// <summary>
        /// Starts a belongings scan, then shows the multicast panel. On first use it creates the
        /// panel and replaces m_ScreenMirror with a new multicast feature. A visible panel is only
        /// restored when minimized. A hidden panel is shown and placed 10 px right of this window,
        /// or 10 px left of it if it would pass the work-area width. Example: Left 1500, Width 300,
        /// a 400-wide panel and a 1920 work area give 1810 + 400 &gt; 1920, so Left becomes 1500 −
        /// 10 − 400 = 1090.
        /// </summary>
        private void imMulticast_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            string sessionName = m_Server.GetCurrentLoginRecord().m_Name;

            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
            if (mMultiCastPanel == null)
            {
                m_ScreenMirror = new NSSModel.NSSScreenMultiCast();
                mMultiCastPanel = new MultiCastPanel(m_ScreenMirror, sessionName, isSelfAudioMuteOrigin);
            }
            if (mMultiCastPanel.IsVisible)
            {
                if (mMultiCastPanel.WindowState == System.Windows.WindowState.Minimized)
                {
                    mMultiCastPanel.WindowState = System.Windows.WindowState.Normal;
                    mMultiCastPanel.Show();
                }
            }
            else
            {
                if (mMultiCastPanel != null)
                {
                    mMultiCastPanel.Show();
                }

                double screenWight = System.Windows.SystemParameters.WorkArea.Width;

                // Placement happens after Show, so ActualWidth reflects the rendered panel; Top is
                // aligned with this window.
                mMultiCastPanel.Left = this.Left + this.Width + 10;

                //use default left by auto resize (when widen).
                if (mMultiCastPanel.Left + mMultiCastPanel.ActualWidth > screenWight)
                {
                    mMultiCastPanel.Left = this.Left - 10 - mMultiCastPanel.ActualWidth;
                }

                mMultiCastPanel.Top = this.Top;
            }
        }

        /// <summary>
        /// A right click on multicast reuses the setup button's right-click scene handler.
        /// </summary>
        private void imMulticast_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseRightButtonDown_Scene();
        }

        private void imMulticast_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_CurrentSceneController.imMulticast_MouseLeave_Scene();
        }

        private void imMulticast_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_CurrentSceneController.imMulticast_MouseEnter_Scene();
        }



        private void imSetup_MouseRightButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseRightButtonDown_Scene();
        }

        private void imSetup_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeave_Scene();            
        }

        private void imSetup_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseEnter_Scene();            
        }

        /// <summary>
        /// Launches the annotator or brings it to the front. Functions.ini in the UI folder is
        /// required; without it the click only updates the scene. The ini's Annotator type picks
        /// either a custom executable, with path and name from the ini, or the default
        /// PMAnnotator.exe. If no process with that name runs, the file is started when it exists,
        /// otherwise a localized warning appears. If instances are running, each one with a
        /// matching name is restored and brought forward.
        /// </summary>
        private void imAnnotator_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

            m_CurrentSceneController.imAnnotator_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();

            if (!System.IO.File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
            {
                return;
            }
            GetIniFile prop = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");

            // Title and warning text are looked up by key in the ini and then localized, with
            // English fallback strings.
            string sTitle = GuiService.GetDefaultGuiService().GetLanuageString(prop.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(prop.GetStrValue("PanelForm", "MESSAGEBOX_ANNOTATOR_UNAVAILABLE_WARNING", "ANNOTATOR_UNAVAILABLE_WARNING"), "PanelForm", "Annotator.exe is not available");
            GuiService.GetDefaultGuiService().GetLanuageString(prop.GetStrValue("PanelForm", "MESSAGEBOX_ANNOTATOR_RUNNING_WARNING", "ANNOTATOR_RUNNING_WARNING"), "PanelForm", "Annotator.exe is running");

            prop.Dispose();
            // A nonzero Annotator type selects the custom executable; 0, the default, keeps
            // PMAnnotator.
            bool bCustom = Convert.ToBoolean(prop.GetIntValue("Annotator", "type", 0));

            System.Diagnostics.Process[] runningAnnotators;
            String path = prop.GetStrValue("Annotator", "path", "");
            String name = prop.GetStrValue("Annotator", "name", "PMAnnotator");

            System.Diagnostics.ProcessStartInfo start = new System.Diagnostics.ProcessStartInfo();

            if (bCustom)
            {
                runningAnnotators = System.Diagnostics.Process.GetProcessesByName(name);
                // The ini path is appended directly to StartupPath, so it needs its own leading
                // backslash. Example: path "\Tools" and name "Ann" give StartupPath\Tools\Ann.exe.
                start.FileName = System.Windows.Forms.Application.StartupPath + path + "\\" + name + ".exe";
            }
            else
            {
                name = "PMAnnotator";
                runningAnnotators = System.Diagnostics.Process.GetProcessesByName("PMAnnotator");
                start.FileName = System.Windows.Forms.Application.StartupPath + @"\PMAnnotator.exe";
            }

            if (runningAnnotators.Length == 0)
            {
                // The new process is stored in AnnotatorProcess only when the executable file
                // exists.
                if (System.IO.File.Exists(start.FileName) == true)
                    AnnotatorProcess = System.Diagnostics.Process.Start(start);
                else
                    MessageBox.Show(sWarning, sTitle);                                       
            }
            else
            {
                // Only instances whose ProcessName equals the chosen name are brought forward.
                foreach (System.Diagnostics.Process instance in runningAnnotators)
                {
                    if (instance.ProcessName == name)
                        HandleRunningInstance(instance);                        
                }    
            }
        }

        public static void HandleRunningInstance(System.Diagnostics.Process instance)
        {
            // Make sure the window is not minimized or maximized
            ShowWindowAsync(instance.MainWindowHandle, WS_SHOWNORMAL);

            // Set the real intance to foreground window
            SetForegroundWindow(instance.MainWindowHandle);
        }
    }        

   
}
