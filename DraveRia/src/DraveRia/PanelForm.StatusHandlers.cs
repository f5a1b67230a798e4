/*
 * Turns setting, connection, control-mode and mirror-status changes into menu highlights,
 * scene-controller swaps, dongle LED states and remote commands, and handles the minimize, about
 * and close buttons and the forced shutdown path. The setting handlers paint one menu entry of a
 * group red and the rest black. The status handlers share m_CurrentSceneController:
 * ControlModeChanged swaps which controller is engaged, and MirrorStatusChanged feeds it scene
 * values and records the last one in m_CurrentFeatureState, so a newly engaged controller can be
 * put on the same scene. m_Presenter being null marks server mode: OnJoinerFeatureIncoming sets it
 * and OnStartFeatureRequest clears it. Shutdown runs through a confirmed close or exit, or through
 * TerminalProcessByForce, which stops the feature, logs out, saves settings and then kills the
 * process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using NSSModel;
using IxroVo;
using static DraveRia.Utility;
using System.Net.NetworkInformation;
using System.Linq;
using NAudio.CoreAudioApi;
using System.IO;
using System.Management;
using System.Net.Http;
using System.Security.Cryptography;
using NAudio.Mixer;

namespace DraveRia
{
    public partial class PanelForm : Window
    {
        /// <summary>
        /// Highlights the menu entry for the new aspect ratio. All four entries are first reset to
        /// black and then the matching one is painted red, so exactly one is red for a known value.
        /// </summary>
        private void m_Setting_AspectRatioChanged(object Sender, int oldValue, int newValue)
        {
            this.Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Black);
            this.Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Black);
            this.Menu16_10.Foreground = new SolidColorBrush(Colors.Black);
            this.Menu16_9.Foreground = new SolidColorBrush(Colors.Black);
            // Any value outside the four handled ratios falls to default and leaves every aspect
            // entry black; oldValue is not consulted.
            switch (newValue)
            {
                case (int)AspectRatio.FOURTHREE_PAN_SCAN:
                    {
                        this.Menu4_3_Pan.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)AspectRatio.FOURTHREE_LETTERBOX:
                    {
                        this.Menu4_3_Letter.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)AspectRatio.SIXTEENTEN:
                    {
                        this.Menu16_10.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)AspectRatio.SIXTEENNINE:
                    {
                        this.Menu16_9.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Same reset-then-highlight pattern as the aspect handler, over the fifteen resolution
        /// entries. Each Resolution value maps to one menu item, for example HD1080x1920_60p turns
        /// r_1080P_60 red.
        /// </summary>
        private void m_Setting_ResolutionIndexChanged(object Sender, int oldValue, int newValue)
        {
            this.r_NTSC.Foreground = new SolidColorBrush(Colors.Black);
            this.r_PAL.Foreground = new SolidColorBrush(Colors.Black);
            this.r_480P.Foreground = new SolidColorBrush(Colors.Black);
            this.r_576P.Foreground = new SolidColorBrush(Colors.Black);
            this.r_720P_50.Foreground = new SolidColorBrush(Colors.Black);
            this.r_720P_60.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1080i_50.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1080i_60.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1080P_50.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1080P_60.Foreground = new SolidColorBrush(Colors.Black);
            this.r_800X600.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1024X768.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1280X800.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1280X1024.Foreground = new SolidColorBrush(Colors.Black);
            this.r_1366X768.Foreground = new SolidColorBrush(Colors.Black);
            // An unmatched resolution value leaves all fifteen entries black, because the reset
            // above has already run.
            switch (newValue)
            {
                case (int)Resolution.NTSC_60:
                    {
                        this.r_NTSC.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.PAL_50:
                    {
                        this.r_PAL.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.SC720x480:
                    {
                        this.r_480P.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.SC720x576:
                    {
                        this.r_576P.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.HD720x1280_50p:
                    {
                        this.r_720P_50.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.HD720x1280_60p:
                    {
                        this.r_720P_60.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.HD1080x1920_50i:
                    {
                        this.r_1080i_50.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.HD1080x1920_60i:
                    {
                        this.r_1080i_60.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.HD1080x1920_50p:
                    {
                        this.r_1080P_50.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.HD1080x1920_60p:
                    {
                        this.r_1080P_60.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.CG_800x600:
                    {
                        this.r_800X600.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.CG_1024x768:
                    {
                        this.r_1024X768.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.CG_1280x800:
                    {
                        this.r_1280X800.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.CG_1280x1024:
                    {
                        this.r_1280X1024.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                case (int)Resolution.CG_1366x768:
                    {
                        this.r_1366X768.Foreground = new SolidColorBrush(Colors.Red);
                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// Unlike the aspect and resolution handlers there is no reset step here: a value other
        /// than the two handled modes leaves both menu colours as they were.
        /// </summary>
        private void m_Setting_StreamingModeChanged(object Sender, int oldValue, int newValue)
        {
            // MPEG4_MODE lights the presentation entry and H264_SCREEN_SHARE_MODE lights the video
            // entry; the two items are always set as a pair so only one is red.
            if (newValue == (int)StreamingMode.MPEG4_MODE)
            {
                this.MenuVideoMode.Foreground = new SolidColorBrush(Colors.Black);
                this.MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == (int)StreamingMode.H264_SCREEN_SHARE_MODE)
            {
                this.MenuVideoMode.Foreground = new SolidColorBrush(Colors.Red);
                this.MenuPresentationMode.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// Paints the main-display or extended-display entry red for the two handled values; any
        /// other value changes neither colour.
        /// </summary>
        private void m_Setting_MirrorDisplayChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)Utility.eSSMirrorDisplay.MirrorMainDisplay)
            {
                this.MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                this.MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Red);
            }
            else if (newValue == (int)Utility.eSSMirrorDisplay.MirrorCustomDisplay)
            {
                this.MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Red);
                this.MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
            }
        }
        /// <summary>
        /// Switches the highlight between the mirror and extend menu entries and updates the
        /// display sub-entries that depend on the mode.
        /// </summary>
        private void m_Setting_MirrorModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)Utility.eSSMode.MirrorMode)
            {
                // The monitor check runs before the menu is repainted, whenever mirror mode is
                // selected.
                CheckMonitors();
                this.MenuExtend.Foreground = new SolidColorBrush(Colors.Black);
                this.MenuMirror.Foreground = new SolidColorBrush(Colors.Red);
                // newValue here is a MirrorMode value. The display highlight changes only if it
                // equals eSSMirrorDisplay.MirrorMainDisplay or MirrorCustomDisplay.
                m_Setting_MirrorDisplayChanged(Sender, oldValue, newValue);
            }
            else if (newValue == (int)Utility.eSSMode.ExtendMode)
            {
                // In extend mode both display sub-entries are set black and the extended-display
                // entry is hidden, since choosing a mirrored display has no meaning there.
                this.MenuExtend.Foreground = new SolidColorBrush(Colors.Red);
                this.MenuMirror.Foreground = new SolidColorBrush(Colors.Black);
                this.MirrorExtendDisplay.Foreground = new SolidColorBrush(Colors.Black);
                this.MirrorMainDisplay.Foreground = new SolidColorBrush(Colors.Black);
                this.MirrorExtendDisplay.Visibility = Visibility.Collapsed;
            }
        }
        /// <summary>
        /// Reacts to connection state. The work is queued on the window's dispatcher at
        /// ApplicationIdle priority, so it runs on the UI thread after pending layout and input,
        /// whatever thread raised the event; newValue is captured by the lambda.
        /// </summary>
        private void ConnectionStatusChanged(object Sender, int oldValue, int newValue)
        {
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // On connect the window is enabled and five remote-control commands are
                // registered; the returned handles are kept in fields so the waiting branch can
                // remove exactly these registrations.
                if (newValue == (int)STATUS.STATUS_CONNECTED)
                {
                    this.IsEnabled = true;

                    PMSystem sys = PMSystem.GetDefaultPMSystem();
                    CommandManagerManaged cmdMgr = sys.m_CommandManager;

                    // PageUp, PageDown and AspectRatioCycle share OnGetCommand, while suspend and
                    // stop from the remote control get their own handlers.
                    cmdHandlePageUp = cmdMgr.AddCommandHandler("PageUp", OnGetCommand);
                    cmdHandlePageDown = cmdMgr.AddCommandHandler("PageDown", OnGetCommand);
                    cmdHandleAspectRatioCycle = cmdMgr.AddCommandHandler("AspectRatioCycle", OnGetCommand);
                    cmdHandleSuspendFromRC = cmdMgr.AddCommandHandler("SuspendFromRC", OnSuspendFromRC);
                    cmdHandleStopFromRC = cmdMgr.AddCommandHandler("StopFromRC", OnStopFromRC);

                    // Feature control.
                    isAllowConfCtrl = isConfCtrlSwitch && !m_Server.isConferenceControlDisable;
                }
                else if (newValue == (int)STATUS.STATUS_WAITING)
                {
                    // On falling back to waiting, each stored command handle is removed and then
                    // set to null. The null checks make this branch harmless if it runs twice or
                    // runs without a prior connect, because a handle is only removed once.
                    PMSystem sys = PMSystem.GetDefaultPMSystem();
                    CommandManagerManaged cmdMgr = sys.m_CommandManager;

                    if (cmdHandlePageUp != null)
                    {
                        cmdMgr.RemoveCommandHandler("PageUp", cmdHandlePageUp);
                        cmdHandlePageUp = null;
                    }
                    if (cmdHandlePageDown != null)
                    {
                        cmdMgr.RemoveCommandHandler("PageDown", cmdHandlePageDown);
                        cmdHandlePageDown = null;
                    }
                    if (cmdHandleAspectRatioCycle != null)
                    {
                        cmdMgr.RemoveCommandHandler("AspectRatioCycle", cmdHandleAspectRatioCycle);
                        cmdHandleAspectRatioCycle = null;
                    }
                    if (cmdHandleSuspendFromRC != null)
                    {
                        cmdMgr.RemoveCommandHandler("SuspendFromRC", cmdHandleSuspendFromRC);
                        cmdHandleSuspendFromRC = null;
                    }
                    if (cmdHandleStopFromRC != null)
                    {
                        cmdMgr.RemoveCommandHandler("StopFromRC", cmdHandleStopFromRC);
                        cmdHandleStopFromRC = null;
                    }

                    // When the camera or speakerphone was in use and a UVC device is active, the
                    // plug handler is invoked with null arguments so the device controller
                    // re-evaluates its state.
                    if (m_Setting.CameraCapture == true || m_Setting.SpeakerPhone == true)
                    {
                        if (UVCDeviceController.GetDefaultUVCDeviceController().ActivatedUVCDevice != null)
                        {
                            UVCDeviceController.GetDefaultUVCDeviceController().UVCDevicePlugged(null, null);
                        }
                    }

                    // Screen sharing is torn down in order: media is stopped only when a playback
                    // controller exists, then the share window is closed in every case.
                    if (m_Setting.ScreenShare == true)
                    {
                        if (m_pServerScreenShareController.GetPBC() != null)
                        {
                            m_pServerScreenShareController.StopMedia();
                        }
                        m_pServerScreenShareController.CloseShareWindow();
                    }

                    // The three sharing flags are cleared under _CheckCameraLock, the same lock
                    // other code uses around camera checks, so no reader sees a partial reset.
                    lock (_CheckCameraLock)
                    {
                        m_Setting.CameraCapture = false;
                        m_Setting.SpeakerPhone = false;
                        m_Setting.ScreenShare = false;
                    }

                    // Device-presence flags are cleared before setSharingeUI so the sharing UI is
                    // rebuilt with no camera and no speakerphone.
                    this.IsCameraListExist = false;
                    this.IsSpeakphoneExist = false;
                    setSharingeUI();

                    // If the panel is in its tall layout, setUIMode is called to leave it; a
                    // window at any other height is left as it is.
                    if (this.Height == m_HeightBig)
                    {
                        setUIMode();
                    }

                    // The conference button image is reset to the not-in-conference picture,
                    // loaded from the UI folder under the application base directory.
                    ImageSource wNotConference = new BitmapImage(new Uri(AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\WConference.png", UriKind.Absolute));
                    this.imWConference.Source = wNotConference;

                    // The window is disabled last, after the UI reset, and any command the
                    // assistant is waiting on is cancelled so no caller stays blocked on a lost
                    // connection.
                    this.IsEnabled = false;
                    m_CommandAssistant.CancelWait();
                }
            }), DispatcherPriority.ApplicationIdle, null);
        }
        /// <summary>
        /// Swaps the active scene controller when conference control mode changes, and in ViewShare
        /// mode updates the dongle LEDs to match.
        /// </summary>
        private void ControlModeChanged(object Sender, int oldValue, int newValue)
        {
            if (newValue == (int)MirrorControlMode.MIRROR_CONTROL_MODE_ADM)
            {
                // Entering admin-controlled mode: the host LED is switched off, then, if a role is
                // assigned, the ring LED is turned on.
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_OFF);

                    if (m_Setting.m_erRole != eRole.None)
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_ON);
                }

                // The old controller is put to rest before m_CurrentSceneController is reassigned,
                // so two controllers are never engaged at once.
                m_CurrentSceneController.TakeRest();
                // The admin gets the admin scene controller and a refreshed attendee list; other
                // participants get the joiner scene controller.
                if (m_Server.isAdm == true)
                {
                    m_CurrentSceneController = m_ConferenceAdmSceneController;
                    RefreshAttendeeList();
                }
                else
                {
                    m_CurrentSceneController = m_ConferenceJoinerSceneController;
                }
                // The new controller is engaged only when the window is visible, and is then put
                // on the scene recorded in m_CurrentFeatureState by MirrorStatusChanged.
                if (IsVisible == true)
                {
                    m_CurrentSceneController.Engage();
                    m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
                }
            }
            else if (newValue == (int)MirrorControlMode.MIRROR_CONTROL_MODE_JOINER)
            {
                // Joiner mode reverses the LEDs: ring LED off, then host LED on if a role is
                // assigned.
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_OFF);

                    if (m_Setting.m_erRole != eRole.None)
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_ON);
                }

                // Returning to joiner mode always uses the basic controller, and it is engaged and
                // set to the current scene whether or not the window is visible.
                m_CurrentSceneController.TakeRest();
                m_CurrentSceneController = m_BasicSceneController;
                m_CurrentSceneController.Engage();
                m_CurrentSceneController.ChangeScene((int)m_CurrentFeatureState);
            }
        }
        /// <summary>
        /// Computes the largest size with the server's aspect ratio that fits inside the client's
        /// width and height, returned through the two ref parameters. Example: server 1920x1080,
        /// client 1280x1024 gives width 1280 and height 1280*1080/1920 = 720, which fits. Server
        /// 1280x1024, client 1920x1080 first gives height 1536, which is too tall, so height
        /// becomes 1080 and width 1080*1280/1024 = 1350. The server dimensions must be nonzero for
        /// the ratios to be meaningful.
        /// </summary>
        private void FindSuitableResForScale(int CurSrvX, int CurSrvY, int CliX, int CliY, ref int ScaledSrvX, ref int ScaledSrvY)
        {
            // Identical sizes are copied straight across with no rounding.
            if (CurSrvX == CliX && CurSrvY == CliY)
            {	//just retify
                ScaledSrvX = CliX;
                ScaledSrvY = CliY;
                return;
            }

            //scale based on width
            ScaledSrvX = CliX;
            // The float product plus 0.5 then truncated to int rounds to the nearest pixel for
            // positive sizes.
            ScaledSrvY = (int)((float)CliX * CurSrvY / CurSrvX + 0.5f);

            //if height over than Client's accepted height, revert
            if (ScaledSrvY > CliY)
            {
                //scale based on height
                ScaledSrvY = CliY;
                // Height-based fallback; because the width-based attempt was too tall, this width
                // can never exceed CliX.
                ScaledSrvX = (int)((float)CliY * CurSrvX / CurSrvY + 0.5f);
            }
        }
        /// <summary>
        /// Drives the scene controller, dongle LEDs and playback options from mirror status
        /// transitions, then records the new status as m_CurrentFeatureState at the end.
        /// </summary>
        private void MirrorStatusChanged(object Sender, int oldValue, int newValue)
        {
            // On stop, the scene changes first. If shutdown is in progress, m_ReadyForSystemExit
            // is signalled so exit code waiting for the mirror to stop can go on.
            if (newValue == (int)MirrorStatus.MIRROR_STATUS_STOPPED)
            {
                m_CurrentSceneController.ChangeScene(newValue);
                if (m_bSystemExiting == true)
                {
                    m_ReadyForSystemExit.Set();
                }
                // In ViewShare mode the LED left lit depends on control mode: joiner mode lights
                // the host LED, any other mode lights the ring LED.
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    if (m_Server.CurrentControlMode == (int)MirrorControlMode.MIRROR_CONTROL_MODE_JOINER)
                    {
                        DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_OFF);
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_ON);
                    }
                    else
                    {
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_OFF);
                        DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_ON);
                    }
                }
            }
            else if (newValue == (int)MirrorStatus.MIRROR_STATUS_STARTED)
            {
                // While the panel is hidden, only the scene is changed. The return also skips the
                // m_CurrentFeatureState update at the end of the method.
                if (IsVisible == false)
                {	//we should prepare to enter playing mode
                    m_CurrentSceneController.ChangeScene(newValue);
                    return;
                }

                // ret stays 0 unless the legacy commands below run and fail; a nonzero ret decides
                // whether the start settings are posted or the operation is cancelled.
                int ret = 0;
                // Peers with a login record older than 1.0 get USB back-channel and remote-cursor
                // settings as separate commands; newer peers receive them as StartFeature options
                // in OnStartFeatureRequest.
                if (m_Server.GetCurrentLoginRecord().IsVersionLessThan(1, 0) == true)
                {
                    Dictionary<string, object> option_1 = new Dictionary<string, object>();
                    option_1.Add("Enable", m_Setting.m_bUSBBackChannelEnable);
                    ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "USBBackChannelEnable", option_1, 0, false, false);
                    if (ret != 0)
                    {
                        Console.WriteLine("CMD_EnableUSBBackChannel failed!!!");
                    }
                    else
                    {
                        // The remote-cursor command is sent only if the USB back-channel command
                        // returned 0, so the first failure stops the sequence.
                        option_1 = new Dictionary<string, object>();
                        option_1.Add("Enable", m_Setting.m_bRemoteCursorEnable);

                        ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "RemoteCursorEnable", option_1, 0, false, false);
                        if (ret != 0)
                        {
                            Console.WriteLine("CMD_EnableRemoteCursor_ARG_Enable failed!!!");
                        }
                    }
                }

                if (ret == 0)
                {
                    NotificationManagerManaged mgr = NotificationManagerManaged.defaultNotificationManager();

                    // Cursor blending is posted only when the receiver does not control the back
                    // channel, and it is the inverse of remote cursor: with remote cursor on,
                    // blending is set false.
                    if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
                    {
                        Dictionary<string, object> option_1 = new Dictionary<string, object>();
                        if (m_Setting.m_bRemoteCursorEnable)
                        {
                            option_1.Add("VALUE", false);
                        }
                        else
                        {
                            option_1.Add("VALUE", true);
                        }
                        mgr.PostNotification("PM_Desktop_Config_Cursor_Blending", option_1);
                    }

                    Dictionary<string, object> option_2 = new Dictionary<string, object>();
                    // Because the flag is set true on the line before the test, the HiDPI
                    // scale-down notification is always posted with VALUE true, and the setting
                    // stays true afterwards.
                    m_Setting.m_bAutoScaleDown = true; //ver 3.0.163.83: auto scale enabled
                    if (m_Setting.m_bAutoScaleDown)
                    {
                        option_2.Add("VALUE", true);
                    }
                    else
                    {
                        option_2.Add("VALUE", false);
                    }
                    mgr.PostNotification("PM_VS_Scale_Down_HiDPI", option_2);

                    // Desktop auto-adjust is passed through unchanged from the AutoAdj setting.
                    Dictionary<string, object> option_3 = new Dictionary<string, object>();
                    option_3.Add("VALUE", m_Setting.AutoAdj);
                    mgr.PostNotification("PM_Desktop_Auto_Adjust", option_3);

                    // The presentation-mode setting is applied before the scene changes to the
                    // started state.
                    EnablePresentationMode(m_Setting.m_bPowerPointPresentationMode);

                    m_CurrentSceneController.ChangeScene(newValue);
                }
                else
                {
					// On a failed legacy command the nonzero return code is passed to
					// CancelOperation as the id of the operation to cancel.
					int id = ret;
					m_Server.CancelOperation(id);
				}
            }
            else if (oldValue == (int)MirrorStatus.MIRROR_STATUS_PAUSING &&
                newValue == (int)MirrorStatus.MIRROR_STATUS_STARTING)
            {
                //resume from off-home

                m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)MirrorStatus.MIRROR_STATUS_STARTING)
            {
                // This branch must stay after the pausing-to-starting test above: a resume from
                // pause changes the scene only, while a fresh start also switches the default
                // audio output with argument 1 and applies aspect and mute.
                SetDefaultAudioOutDevice(1);

                m_CurrentSceneController.ChangeScene(newValue);

                // A null m_Presenter means server mode, where aspect ratio and mute are applied
                // locally; mute 1 or 0 follows isMute.
                if (m_Presenter == null) //server mode
                {
                    setAspectRatio(m_Setting.AspectRatio);

                    if (isMute == true)
                    {
                        setAudioMute(1);
                    }
                    else
                    {
                        setAudioMute(0);
                    }

                    // With AutoRatio on, the transmitter's aspect ratio replaces the saved one
                    // when they differ and is written back to settings; otherwise the saved ratio
                    // is applied again.
                    if (m_Setting.AutoRatio == true)
                    {
                        int CurAspectRatio = GetTxAspectRatio();
                        if (CurAspectRatio != m_Setting.AspectRatio)
                        {
                            setAspectRatio(CurAspectRatio);
                            m_Setting.AspectRatio = CurAspectRatio;
                        }
                    }
                    else
                    {
                        setAspectRatio(m_Setting.AspectRatio);
                    }
                }

                // In ViewShare mode the starting state blinks the host LED in joiner mode and the
                // ring LED in any other mode.
                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    if (m_Server.CurrentControlMode == (int)MirrorControlMode.MIRROR_CONTROL_MODE_JOINER)
                    {
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_TWINKLE_ON);
                    }
                    else
                    {
                        DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_TWINKLE_ON);
                    }
                }
            }
            else if (newValue == (int)MirrorStatus.MIRROR_STATUS_PAUSING)
            {
                //down to off-home
                m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)MirrorStatus.MIRROR_STATUS_STOPPING)
            {   //sta prepare to new standby
                // Stopping switches the default audio output back with argument 0 before the scene
                // changes, the reverse of the starting branch.
                SetDefaultAudioOutDevice(0);

                m_CurrentSceneController.ChangeScene(newValue);
            }
            // Every path except the hidden-window return reaches this line; the value is kept so
            // ControlModeChanged can put a newly engaged controller on the same scene.
            m_CurrentFeatureState = (FeatureState)newValue;
        }
        /// <summary>
        /// Binds the shared screen-mirror feature object when the server offers that feature; for
        /// any other id bindingFeature is left as the caller passed it.
        /// </summary>
        private void OnNSSServerFeatureIncoming(object Sender,
			NSSFeature.FeatureID id,
			ref NSSFeature bindingFeature)
        {
            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                bindingFeature = m_ScreenMirror;
            }
        }

		private void OnJoinerFeatureIncoming(object Sender,
			NSSFeature.FeatureID id,
			ref NSSFeature bindingFeature)
		{
			// The sender becomes the presenter, which puts the other handlers into joiner mode; a
			// sender that is not an NSSJoiner makes this cast throw InvalidCastException.
			m_Presenter = (NSSJoiner)Sender;
            // The feature-status handler moves from the server to the presenter, so status events
            // are taken from the joiner from now on.
            m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
            m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

            if (id == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                bindingFeature = m_ScreenMirror;
            }
        }

        /// <summary>
        /// Starts the screen-mirror feature on the server and reports the result through
        /// ShowNSSError, which is called for every return code, including 0.
        /// </summary>
        private void OnStartFeatureRequest(object Sender, uint FeatureID)
        {
            int ret = 0;
            Dictionary<string, object> option_2 = new Dictionary<string, object>();
            BelongingsRecordManaged pRecord = m_Server.GetCurrentLoginRecord();

            // A non-admin under admin-controlled mode starts with only the Force option; the
            // back-channel options are never added on this path.
            if (m_Server.CurrentControlMode == (int)MirrorControlMode.MIRROR_CONTROL_MODE_ADM &&
                m_Server.isAdm == false)
            {
                // Clearing m_Presenter before starting returns the other handlers to server mode.
                m_Presenter = null;
                option_2["Force"] = false;
                ret = m_Server.StartFeature(m_ScreenMirror as NSSFeature, option_2);
            }
            else
            {
                // Peers at version 1.0 or later get the USB back-channel and remote-cursor
                // settings inside the start options, but only when the receiver does not control
                // the back channel.
                if (pRecord.IsVersionGreaterThan_EqualTo(1, 0) == true)
                {
                    if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
                    {
                        option_2["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                        option_2["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
                    }
                }
                m_Presenter = null;
                option_2["Force"] = false;
                ret = m_Server.StartFeature(m_ScreenMirror as NSSFeature, option_2);
            }

            ShowNSSError(ret);
        }

        private void imMin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseLeftButtonDown_Scene();
        }

        private void imMin_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseLeave_Scene();
        }

        private void imMin_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imMin_MouseEnter_Scene();
        }

        /// <summary>
        /// Forwards the click to the current scene, then opens a fresh About window centred on the
        /// screen. An existing one is closed and replaced, so at most one is open at a time.
        /// </summary>
        private void imAbout_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseLeftButtonDown_Scene();
            if (af == null)
            {
                af = new AboutForm();
            }
            else
            {
                af.Close();
                af = null;
                af = new AboutForm();
            }
            af.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            af.Show();
        }

        private void imAbout_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseLeave_Scene();
        }

        private void imAbout_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAbout_MouseEnter_Scene();
        }

        /// <summary>
        /// Asks for confirmation and, on Yes, tears down audio and video devices before ending the
        /// process.
        /// </summary>
        private void imClose_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Without Functions.ini the method returns at once, so the close button does nothing.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) return;
            GetIniFile iniFunc = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            // Strings come from the ini keys with fallbacks, then go through the language service,
            // whose last argument is the English default text.
            string strWarning = GuiService.GetDefaultGuiService().GetLanuageString(iniFunc.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string strExitWarning = GuiService.GetDefaultGuiService().GetLanuageString(iniFunc.GetStrValue("PanelForm", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "PanelForm", "Do you really want to exit?");
            iniFunc.Dispose();
            // Yes is the default button; any answer other than Yes leaves the application running.
            if (MessageBox.Show(strExitWarning, strWarning, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) != MessageBoxResult.Yes) return;

            // Teardown order: virtual speaker, virtual monitor, default audio output reset with 0,
            // UVC device freed, then TerminalProcess.
            RemoveVirtualSpeaker();
            RemoveVMonitor();
            SetDefaultAudioOutDevice(0); // Press Close Button to terminate the SynCast.
            UVCDeviceController.GetDefaultUVCDeviceController().FreeUVCDevice();
            TerminalProcess();
        }

        /// <summary>
        /// Routes the close command to the same confirmation and teardown path; the null arguments
        /// are not read by that handler.
        /// </summary>
        private void closeWindows(object sender, ExecutedRoutedEventArgs e)
        {
            imClose_MouseLeftButtonDown(null, null);
        }

        private void imClose_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imClose_MouseLeave_Scene();
        }

        private void imClose_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imClose_MouseEnter_Scene();
        }

        /// <summary>
        /// Same confirmation as the close button, but this path skips the audio-output reset and
        /// the UVC release before TerminalProcess.
        /// </summary>
        private void MenuExit_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini")) return;
            GetIniFile iniFunc = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string strWarning = GuiService.GetDefaultGuiService().GetLanuageString(iniFunc.GetStrValue("PanelForm", "WARNING", "WARNING"), "PanelForm", "Warning");
            string strExitWarning = GuiService.GetDefaultGuiService().GetLanuageString(iniFunc.GetStrValue("PanelForm", "MESSAGEBOX_EXIT_WARNING", "EXIT_WARNING"), "PanelForm", "Do you really want to exit?");
            iniFunc.Dispose();
            if (MessageBox.Show(strExitWarning, strWarning, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) != MessageBoxResult.Yes) return;

            RemoveVirtualSpeaker();
            RemoveVMonitor();
            TerminalProcess(); // Press Exit on Menu to terminate the SynCast.
        }

        /// <summary>
        /// Shuts down without any prompt: hides the panels, stops the running feature, logs out if
        /// it can, saves settings, clears external state, and finally kills its own process.
        /// </summary>
        private void TerminalProcessByForce()
        {
            PMSystem.OutputDebugMessage_F("In");
            // The closing flag is set first so other code checking InitWindow.m_bClosing sees the
            // shutdown before the windows disappear.
            InitWindow.m_bClosing = true;

            PMSystem.OutputDebugMessage_F("Hide Basic Panel");
            this.Hide();

            if (InitWindow.m_AdmControlPanel != null)
            {
                PMSystem.OutputDebugMessage_F("Hide Admin Control Panel");
                InitWindow.m_AdmControlPanel.Hide();
            }
            if (InitWindow.m_NewAdmControlPanel != null)
            {
                PMSystem.OutputDebugMessage_F("Hide New Admin Control Panel");
                InitWindow.m_NewAdmControlPanel.Hide();
            }

            PMSystem.OutputDebugMessage_F("Close Scene");
            // The scene's close handling runs before the feature is stopped.
            m_CurrentSceneController.imClose_MouseLeftButtonDown_Scene();

            PMSystem.OutputDebugMessage_F("Stop feature");
            // Logout is skipped only when the stop command could not be sent.
            bool bLogout = true;
            if (m_Presenter != null)
            {
                // In joiner mode the presenter's feature is stopped only while Running; a
                // suspended joiner feature is not stopped here.
                if (m_Presenter.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running &&
                    m_Server.StopJoinerFeature(m_Presenter, m_Presenter.CurrentFeature) == (int)NSSServerErrorEnum.kNSSERROR_FAILED_TO_SEND_COMMAND)
                {
                    bLogout = false;
                }
            }
            else
            {   //server mode
                // In server mode a Running or Suspend feature is stopped, and m_bSystemExiting is
                // set first so the STOPPED status handler signals m_ReadyForSystemExit.
                if (m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Running ||
                    m_Server.FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_Suspend)
                {
                    m_bSystemExiting = true;
                    if (m_Server.StopFeature(m_Server.CurrentFeature) == (int)NSSServerErrorEnum.kNSSERROR_FAILED_TO_SEND_COMMAND)
                    {
                        bLogout = false;
                    }
                    else
                    {
                        m_bSystemExiting = true;
                    }
                }
            }

            if (bLogout)
            {
                PMSystem.OutputDebugMessage_F("logout");
                m_Server.Logout();
            }

            PMSystem.OutputDebugMessage_F("Save settings");
            // Settings are saved before the process is killed below, because the kill gives no
            // chance for normal shutdown to save them.
            SaveSetting();

            PMSystem.OutputDebugMessage_F("Close Annotator");
            // Only the first PMAnnotator process found is killed; when none is running this only
            // logs.
            Process[] annotatorProcess = Process.GetProcessesByName("PMAnnotator");
            PMSystem.OutputDebugMessage_F("Annotator: {0}", annotatorProcess.Length);
            if (annotatorProcess.Length == 0)
            {
                PMSystem.OutputDebugMessage_F("Annotator is not running");
            }
            else
            {
                PMSystem.OutputDebugMessage_F("Annotator is running, close it");
                annotatorProcess[0].Kill();
            }

            // Any attached extended display is detached and the saved attachment is cleared to an
            // empty name and 0.
            ExtendedDisplayControllerManaged extendedDisplayController = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            if (extendedDisplayController != null)
            {
                extendedDisplayController.DeattachExtendedDisplay();
                AppSetting.SaveAttachedDisplay("", 0);
            }

            // In ViewShare mode the dongle drive is searched by the profile's label name.
            if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
            {
                DongleControl.SearchDrive(m_Setting.m_pdProfile.sLabelName);
            }

            // The wireless connection is dropped only when a WLAN interface was recorded and the
            // dongle has not been removed.
            if (m_Setting.m_psSetting.niWlanInterface != null)
            {
                if (DongleControl.dongleRemove == false)
                {
                    m_Setting.m_psSetting.niWlanInterface.DisconnectOurConnection();
                }
            }

            PMSystem.OutputDebugMessage_F("Exit");
            // Killing the current process ends it at once; nothing after this call runs, and
            // window closing events are not raised.
            Process.GetCurrentProcess().Kill();
        }
    }
}
