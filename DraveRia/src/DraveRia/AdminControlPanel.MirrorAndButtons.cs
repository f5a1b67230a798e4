/*
 * Runs the admin panel's screen-mirroring lifecycle and the toolbar buttons around it.
 * MirrorStatusChanged receives feature-state changes (None, Preparing, Running, Suspend,
 * Stopping). It passes each one to the current scene controller, pushes encoder and desktop
 * settings through the notification manager while preparing, and sets dongle LEDs in view-share
 * full-screen mode. Most paths then record the state in m_CurrentFeatureState, which the play and
 * stop handlers read to choose start, suspend, resume or stop. StartMirror decides whether the
 * host or a selected attendee presents. When an attendee presents, it moves the feature-status
 * handler from the server to that joiner until the None state moves it back. The volume, mute,
 * setup, annotator, conference, document-share and refresh handlers mostly forward hover and click
 * events to the scene controller, and playback commands go through m_CommandAssistant to the
 * server's playback controller.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Windows.Interop;
using NSSModel;
using System.Collections.Generic;
using IxroVo;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;

namespace DraveRia
{
    public partial class AdminControlPanel : Window
    {
        #region status indicate functions

        /// <summary>
        /// oldValue and newValue are FeatureState values passed as ints. The Suspend-to-Running
        /// test comes before the plain Running test, so a resume only changes the scene and does
        /// not re-apply aspect ratio, mute, LEDs or attendee status. Every path except the
        /// hidden-panel Preparing path ends by storing newValue and refreshing the attendee list.
        /// </summary>
        void MirrorStatusChanged(object Sender, int oldValue, int newValue)
        {
            // None means the mirror session has ended: the presenter goes back to Joined, the
            // status handler returns to the server, and the LEDs are restored.
            if (newValue == (int)FeatureState.kNSSServer_FeatureState_None)
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }

                // This runs while m_Presenter still holds the joiner who was presenting (null if
                // the host presented), so that entry is reset before the field is cleared below.
                ChangeAttendeeStatusInAttendeeList(m_Presenter, (int)NSSModel.JoinerStatus.kJoinerState_Joined);

                if (m_Presenter != null)
                {
                    // Undoes the handler swap that StartMirror makes for a joiner presenter, so
                    // later status events come from the server again. Clearing m_Presenter makes
                    // StopMirror and the Running branch treat the host as presenter.
                    m_Presenter.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }

                // host 組態修正
                if ((InitWindow.MainPanel.nLastPresenterIdx > -1) &&
                    (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare))
                {
                    // nLastPresenterIdx is set by the Running branch, and -1 means nothing is
                    // recorded. The LED restore below therefore runs at most once per session
                    // before the index is reset.
                    Utility.eRole erRole = GetRoleEnumValue(InitWindow.MainPanel.nLastPresenterIdx);

                    if (m_Server.CurrentControlMode == (int)Utility.ShareMode.FullScreenShare)       // 會議時使用，直通車不需使用
                    {
                        // The host LED is switched off first. When both this panel's role and the
                        // last presenter's role are known, one LED is then set again: ring-on when
                        // a host ends its own share or when this panel is not the host, and LED_ON
                        // on the presenter's dongle when a host panel saw another role present.
                        DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_OFF);

                        if (m_Setting.m_erRole != Utility.eRole.None && erRole != Utility.eRole.None)
                        {
                            if (m_Setting.m_erRole == Utility.eRole.Host)
                            {
                                if (erRole == Utility.eRole.Host)
                                    DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);    // host open port
                                else
                                    DongleControl.SetDongleLed(erRole, Utility.eLedAction.LED_ON);	// presenter link off
                            }
                            else
                            {
                                DongleControl.SetDongleLed(Utility.eRole.Host, Utility.eLedAction.LED_RING_ON);    // host open port
                            }
                        }
                    }

                    // Reset so a repeated None event does not redo the LED changes.
                    InitWindow.MainPanel.nLastPresenterIdx = -1;
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                // While the panel is hidden, only the scene changes. The command and notification
                // setup below is skipped, and the early return also skips storing
                // m_CurrentFeatureState and refreshing the list.
                if (!this.IsVisible)
                {
                    if (m_CurrentSceneController != null)
                    {
                        m_CurrentSceneController.ChangeScene(newValue);
                    }
                    return;
                }

                // For receivers at version 1.0 or newer, nRes keeps this initial value, because
                // StartMirror sends the back-channel options as start arguments for them.
                int nRes = 0;

                // Older receivers get the options as two separate commands. The remote cursor
                // command is sent only if the USB back-channel command succeeded, and either
                // failure leaves nRes holding the error.
                if (m_Server.GetCurrentLoginRecord().IsVersionLessThan(1, 0))
                {
                    Dictionary<string, object> arguments = new Dictionary<string, object>();

                    arguments["Enable"] = m_Setting.m_bUSBBackChannelEnable;
                    nRes = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "USBBackChannelEnable", arguments);
                    if (nRes != PMError.PMError_NoError)
                    {
                        PMSystem.OutputDebugMessage("CMD_EnableUSBBackChannel failed!!!");
                    }
                    else
                    {
                        arguments = new Dictionary<string, object>();

                        arguments["Enable"] = m_Setting.m_bRemoteCursorEnable;
                        nRes = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "RemoteCursorEnable", arguments);
                        if (nRes != PMError.PMError_NoError)
                        {
                            PMSystem.OutputDebugMessage("CMD_EnableRemoteCursor_ARG_Enable failed!!!");
                        }
                    }
                }

                // On success, the display settings are posted, presentation mode is applied and
                // only then does the scene change. On failure, the operation is cancelled with the
                // failing code and the scene never shows Preparing.
                if (nRes == PMError.PMError_NoError)
                {
                    // Cursor blending is posted only when the receiver does not control the back
                    // channel. VALUE is the inverse of the remote cursor setting: remote cursor on
                    // sends false, off sends true.
                    if(!NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
                    {
                        Dictionary<string, object> contents = new Dictionary<string, object>();

                        if(m_Setting.m_bRemoteCursorEnable)
                            contents.Add("VALUE",false);
                        else
                            contents.Add("VALUE", true);

                        NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_Desktop_Config_Cursor_Blending", contents);
                    }

                    Dictionary<string, object> contents2 = new Dictionary<string, object>();

                    // VALUE carries the auto scale-down setting unchanged. The if/else only picks
                    // between true and false to match m_bAutoScaleDown.
                    if (m_Setting.m_bAutoScaleDown)
                        contents2.Add("VALUE", true);
                    else
                        contents2.Add("VALUE", false);
                    NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_Scale_Down_HiDPI", contents2);
                    Dictionary<string, object> contents3 = new Dictionary<string, object>();

                    contents3.Add("VALUE", m_Setting.AutoAdj);
                    NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_Desktop_Auto_Adjust", contents3);

                    // Applied before the scene change so the encoder and Aero notifications for
                    // the chosen mode are already posted when the scene moves to Preparing.
                    EnablePresentationMode(m_Setting.m_bPowerPointPresentationMode);

                    if (m_CurrentSceneController != null)
                    {
                        m_CurrentSceneController.ChangeScene(newValue);
                    }
                }
                else
                {
                    m_Server.CancelOperation(nRes);
                }
            }
            else if ((oldValue == (int)FeatureState.kNSSServer_FeatureState_Suspend) && (newValue == (int)FeatureState.kNSSServer_FeatureState_Running))
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                // A plain Running state, reached from any state except Suspend. The scene changes
                // first, and the preview settings are applied only when the host itself is
                // presenting.
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
                // setting this preview painter
                if (m_Presenter == null)
                {
                    // The stored ratio and the current mute state are pushed first. With AutoRatio
                    // on, the transmitter's ratio replaces the stored one when they differ. For
                    // example, stored 1 and transmitter 2 means ratio 2 is applied and saved. With
                    // AutoRatio off, the stored ratio is applied a second time.
                    setAspectRatio(m_Setting.AspectRatio);
                    if (isMute)
                        setAudioMute(1);
                    else
                        setAudioMute(0);
                    if (m_Setting.AutoRatio)
                    {
                        int nAR = GetTxAspectRatio();
                        if (nAR != m_Setting.AspectRatio)
                        {
                            setAspectRatio(nAR);
                            m_Setting.AspectRatio = nAR;
                        }
                    }
                    else
                    {
                        setAspectRatio(m_Setting.AspectRatio);


                    }
                }

                // 1. guest room base
                if (m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare)
                {
                    // Records the joiner index of the presenting role, so the None branch can
                    // restore the LEDs for the same presenter when the session ends.
                    Utility.eRole erRole = GetRoleEnumValue();
                    InitWindow.MainPanel.nLastPresenterIdx = GetJoinerIndex(erRole);

                    if (m_Server.CurrentControlMode == (int)Utility.ShareMode.FullScreenShare)       // 會議時使用，直通車不需使用
                    {
                        // When both roles are known, one LED blinks: the presenter's dongle when a
                        // host panel sees another role present, and the ring otherwise.
                        if ((m_Setting.m_erRole != Utility.eRole.None) && (erRole != Utility.eRole.None))
                        {
                            if (m_Setting.m_erRole == Utility.eRole.Host)
                            {
                                if (erRole == Utility.eRole.Host)
                                    DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_TWINKLE_ON);  // ring blink
                                else
                                    DongleControl.SetDongleLed(erRole, Utility.eLedAction.LED_TWINKLE_ON);              // presenter blink
                            }
                            else
                                DongleControl.SetDongleLed(Utility.eRole.Ring, Utility.eLedAction.LED_TWINKLE_ON);  // ring blink
                        }
                    }

                    PMSystem.OutputDebugMessage_F("Index: {0}", InitWindow.MainPanel.nLastPresenterIdx);
                }

                // Marks the presenter as Presenting in the list. m_Presenter is null when the host
                // presents.
                ChangeAttendeeStatusInAttendeeList(m_Presenter, (int)NSSModel.JoinerStatus.kJoinerState_Presenting);


            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Suspend)
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Stopping)
            {
                if (m_CurrentSceneController != null)
                {
                    m_CurrentSceneController.ChangeScene(newValue);
                }
            }

            // The play and stop handlers read this stored state. The refresh lets the attendee
            // list redraw the statuses changed above.
            m_CurrentFeatureState = (NSSModel.FeatureState)newValue;
            AttendeeList.Items.Refresh();
        }

        #endregion

        #region ControlFeature Region
        /// <summary>
        /// Accepts only an NSSScreenMirror. It keeps that instance for the start, suspend, resume
        /// and stop calls and subscribes to its ScreenChanged event. Any other feature returns
        /// false and leaves m_ScreenMirror untouched. Each accepted call adds another subscription
        /// to the given instance.
        /// </summary>
        public bool ControlFeature(NSSFeature Feature)
        {
            if (Feature is NSSScreenMirror)
            {
                m_ScreenMirror = (NSSScreenMirror)Feature;
                m_ScreenMirror.ScreenChanged += new NSSScreenMirror.ScreenChangedEventHandler(m_ScreenMirror_ScreenChanged);
                return true;
            }


            return false;
        }

        /// <summary>
        /// Re-checks the monitor setup whenever the mirrored screen reports a change.
        /// </summary>
        void m_ScreenMirror_ScreenChanged(object Sender)
        {
            CheckMonitors();
        }


        #endregion

        #region Button control
        /// <summary>
        /// The scene controller sees the state from before the click. The action then follows that
        /// state: None starts, Running suspends and Suspend resumes, while Preparing and Stopping
        /// start no action. The new state arrives later through MirrorStatusChanged.
        /// </summary>
        public void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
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

        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover effects are ignored while preparing so the Preparing scene keeps its look.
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

        public void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Stop acts only while mirroring is Running or Suspended; in any other state the click
            // does nothing.
            if (m_CurrentFeatureState != NSSModel.FeatureState.kNSSServer_FeatureState_Running &&
                m_CurrentFeatureState != NSSModel.FeatureState.kNSSServer_FeatureState_Suspend)
                return;

            StopMirror();
        }
        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hover effects are ignored while stopping so the Stopping scene keeps its look.
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
                return;

            m_CurrentSceneController.imStop_MouseLeave_Scene();
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == NSSModel.FeatureState.kNSSServer_FeatureState_Stopping)
                return;

            m_CurrentSceneController.imStop_MouseEnter_Scene();
        }

        private void StartMirror()
        {
            bool bIsAdmin = true;
            string sJoinerName = "";

            int nRes = PMError.PMError_NoError;

            // In full-screen share the selected attendee picks the presenter. No selection, or a
            // name containing the admin name, means the host mirrors its own screen. In other
            // modes the host always mirrors.
            if (m_Server.CurrentControlMode == (int)Utility.ShareMode.FullScreenShare && AttendeeList.SelectedItem != null)
            {
                // The test is a substring check. A selected name that contains
                // m_AdmNameInAttendeeList anywhere counts as the host, and any other name makes
                // that joiner the presenter.
                sJoinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;

                if (!sJoinerName.Contains(m_AdmNameInAttendeeList))
                    bIsAdmin = false;
            }

            Dictionary<string, object> arguments = new Dictionary<string, object>();

            // For receivers at 1.0 or newer without receiver-side back-channel control, the two
            // options travel with the start request. Otherwise the dictionary stays empty, and
            // older receivers get the options as commands in the Preparing branch of
            // MirrorStatusChanged.
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) &&
                !NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                arguments["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                arguments["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }
            
            if (bIsAdmin)
            {
                // The host path clears m_Presenter, so StopMirror and MirrorStatusChanged treat
                // the host as the presenter.
                m_Presenter = null;
                nRes = m_Server.StartFeature(m_ScreenMirror, arguments);
            }
            else
            {
                // The handler is moved from the server to the joiner before the start call, so the
                // joiner's Preparing and Running events reach MirrorStatusChanged. A negative
                // result undoes the move and clears m_Presenter. The cast and lookup assume the
                // selected name is a key in Joiners.
                m_Presenter = (NSSJoiner)m_Server.Joiners[sJoinerName];

                NSSJoiner joiner = m_Presenter;
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

                nRes = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror, arguments);
                if (nRes < 0)
                {
                    joiner.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }

                joiner = null;
            }

            // ShowNSSError receives the result whatever its value, unlike StopMirror, which passes
            // only negative codes.
            ShowNSSError(nRes);
        }

        /// <summary>
        /// Chooses the presenter and starts mirroring with the same steps as StartMirror, but
        /// returns the code to the caller instead of showing it. When the code is negative, the
        /// handler move has already been undone.
        /// </summary>
        public int StartMirrorWithResult()
        {
            bool bIsAdmin = true;
            string sJoinerName = "";

            int nRes = PMError.PMError_NoError;

            if (m_Server.CurrentControlMode == (int)Utility.ShareMode.FullScreenShare && AttendeeList.SelectedItem != null)
            {
                sJoinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;

                if (!sJoinerName.Contains(m_AdmNameInAttendeeList))
                    bIsAdmin = false;
            }

            Dictionary<string, object> arguments = new Dictionary<string, object>();

            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) &&
                !NSSServer.GetDefaultNSSServer().isRxControlBackChannel)
            {
                arguments["EnableUSBBackChannel"] = m_Setting.m_bUSBBackChannelEnable;
                arguments["EnableRemoteCursor"] = m_Setting.m_bRemoteCursorEnable;
            }

            if (bIsAdmin)
            {
                m_Presenter = null;
                nRes = m_Server.StartFeature(m_ScreenMirror, arguments);
            }
            else
            {
                m_Presenter = (NSSJoiner)m_Server.Joiners[sJoinerName];

                NSSJoiner joiner = m_Presenter;
                m_Server.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                m_Presenter.FeatureStatusChanged += m_FeatureStatusChangedHandler;

                nRes = m_Server.StartJoinerFeature(m_Presenter, m_ScreenMirror, arguments);
                if (nRes < 0)
                {
                    joiner.FeatureStatusChanged -= m_FeatureStatusChangedHandler;
                    m_Server.FeatureStatusChanged += m_FeatureStatusChangedHandler;
                    m_Presenter = null;
                }

                joiner = null;
            }

            return nRes;
        }

        /// <summary>
        /// Looks up whether a hardware H.264 encoder exists and posts one of four setups.
        /// Presentation mode with hardware uses the MFX264 encoder and the IPPNV12 filter.
        /// Presentation mode without hardware uses VQP rate control with the low-latency flag.
        /// Normal mode with hardware resets both names to VSCONFIG_DEFAULT. Normal mode without
        /// hardware uses CBR with the low-latency flag. The Aero setting follows the mode and is
        /// always posted last.
        /// </summary>
        private void EnablePresentationMode(bool bPresentationMode)
        {
            bool bHWEncAvailable = false;

            string vsVideoEncoderConfigName = VSCONFIG_DEFAULT;
            string vsVideoEncoderConfigValue = VSCONFIG_DEFAULT;

            Dictionary<string, object> contents = new Dictionary<string, object>();

            PropertyManagerManaged pManager = PropertyManagerManaged.defaultPropertyManager();

            // check HW encoder support ability
            object typeId;
            // Starting at false means that, if GetProperty leaves the value as it is, the cast
            // reads false and no hardware encoder is assumed.
            typeId = false;
            pManager.GetProperty("PM_Property_Encoder_HasMFX264", ref typeId);
            if ((bool)typeId == true)
            {
                bHWEncAvailable = true;
            }

            // setup HW encoder
            if (bPresentationMode)
            {
                if (bHWEncAvailable)
                {
                    vsVideoEncoderConfigName = "VSP_Filter_IPPNV12";
                    vsVideoEncoderConfigValue = "VideoStream_Encoder_Video_MFX264";
                }
                else
                {
                    contents.Add("PM_VS_VideoEncoder_Option_RateControl", (int)eVideoEncoderRateControl.VQP);
                }

                // Both settings follow the requested mode, so Aero is disabled exactly while
                // presentation mode is on.
                m_Setting.m_bPowerPointPresentationMode = true;
                m_Setting.m_bDisableAero = true;
            }
            else
            {
                if (bHWEncAvailable)
                {
                    vsVideoEncoderConfigName = VSCONFIG_DEFAULT;
                    vsVideoEncoderConfigValue = VSCONFIG_DEFAULT;
                }
                else
                {
                    contents.Add("PM_VS_VideoEncoder_Option_RateControl", (int)eVideoEncoderRateControl.CBR);
                }

                m_Setting.m_bPowerPointPresentationMode = false;
                m_Setting.m_bDisableAero = false;
            }

            NotificationManagerManaged nManager = NotificationManagerManaged.defaultNotificationManager();

            if (bHWEncAvailable)
            {
                // m_bEnableHWEncoder is only ever set true here; this method never clears it.
                m_Setting.m_bEnableHWEncoder = true;

                // On the hardware path nothing else was added to contents, so the encoder
                // notification carries only VALUE. The filter name then goes out in a fresh
                // dictionary.
                contents.Add("VALUE", vsVideoEncoderConfigValue);

                nManager.PostNotification(PM_VSP_CONFIG_VSVIDEOENCODER_NAME, contents);

                contents = new Dictionary<string, object>();
                contents.Add("VALUE", vsVideoEncoderConfigName);

                nManager.PostNotification(PM_VSP_CONFIG_VSPFILTER_NAME, contents);
            }
            else
            {
                UInt32 officialOptions = 0;

                // Only the low-latency flag is set. It is sent in the same dictionary as the
                // rate-control value chosen above, under one option-set name.
                officialOptions |= (int)eVideoEncoderOptionFlags.VS_VIDEOENCODER_OPTION_COMPRESSION_LOWLATENCY;
                contents.Add("PM_VS_VideoEncoder_Option_Flags", officialOptions);

                string variableName = "PM_VS_VideoEncoder_OptionSet_PMPlayer";

                nManager.PostNotification(variableName, contents);
            }

            // A fresh dictionary keeps the Aero notification free of the encoder keys posted
            // earlier.
            contents = new Dictionary<string, object>();
            contents.Add("VALUE", m_Setting.m_bDisableAero);

            nManager.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_AERO, contents);
        }

        private void SuspendMirror()
        {
            // Only the mirror feature is passed; no joiner argument is given, unlike StopMirror.
            m_Server.SuspendFeature(m_ScreenMirror);
        }

        private void ResumeMirror()
        {
            m_Server.ResumeFeature(m_ScreenMirror);
        }

        /// <summary>
        /// Stops the joiner's feature when a joiner presents and the server's own feature
        /// otherwise, choosing by m_Presenter. Only negative results are shown as errors.
        /// </summary>
        public void StopMirror()
        {
            int nRes = PMError.PMError_NoError;

            if (m_Presenter == null)
            {
                nRes = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                nRes = m_Server.StopJoinerFeature(m_Presenter, m_ScreenMirror);
            }

            if (nRes < 0)
                ShowNSSError(nRes);
        }
        #endregion



        #region Playback control
        /// <summary>
        /// The slider value is cut to an int and sent as the volume. For example, 7.6 becomes 7. If
        /// the audio was muted, it is then unmuted and the icon shows Volume. If it was not muted,
        /// a value of exactly 1 counts as mute: the mute command is sent and the icon shows Mute.
        /// </summary>
        private void VolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            double val = VolumeSlider.Value;
            Console.WriteLine("Slider value = {0}",   val);
            Volume_num = (int)val;
 
            setAudioVolume(Volume_num);
            
            if (isMute)
            {
                setAudioMute(0);
                
                var uriSource2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");

                imMute.Source = (new BitmapImage(uriSource2)) as ImageSource;
            }
            else
            {
                if(Volume_num == 1)
                {
                    setAudioMute(1);
                    
                    var uriSource2 = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute);
                    isMute = true;
                    imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");

                    imMute.Source = (new BitmapImage(uriSource2)) as ImageSource;
                }
            }
        }
        /// <summary>
        /// Muting moves the slider to 1 but leaves Volume_num unchanged, so unmuting puts the
        /// slider back to the last level sent. Setting VolumeSlider.Value does not raise MouseUp,
        /// so VolumeSlider_MouseUp is not re-entered.
        /// </summary>
        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri uriSource;

            if (isMute == false)
            {
                setAudioMute(1);
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute);
                isMute = true;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                VolumeSlider.Value = 1;
            }
            else
            {
                setAudioMute(0);

                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                VolumeSlider.Value = Volume_num;
            }

            imMute.Source = (new BitmapImage(uriSource)) as ImageSource;
        }
        /// <summary>
        /// Leaving the button restores the plain icon that matches isMute.
        /// </summary>
        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri uriSource;

            if (isMute == true)
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute);
            }
            else
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
            }
            imMute.Source = (new BitmapImage(uriSource)) as ImageSource;
        }
        /// <summary>
        /// Hovering shows the _O variant of the icon that matches isMute.
        /// </summary>
        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri uriSource;

            if (isMute == true)
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute_O.png", UriKind.Absolute);
            }
            else
            {
                uriSource = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume_O.png", UriKind.Absolute);
            }
            imMute.Source = (new BitmapImage(uriSource)) as ImageSource;
        }

        /// <summary>
        /// Sends GetAudioMute with no arguments. The answer comes back through OnReturnGetRes, and
        /// a nonzero return from IssueTo is only logged.
        /// </summary>
        private void getAudioMute(int rMute)
        {
            Dictionary<string, object> ContentToPlaybackController = new Dictionary<string, object>();

            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioMute", ContentToPlaybackController, OnReturnGetRes) != 0)
                Console.WriteLine("get audio mute failed!!!");
        }

        /// <summary>
        /// Sends GetAudioVolume with no arguments. The answer comes back through OnReturnGetRes,
        /// and a nonzero return from IssueTo is only logged.
        /// </summary>
        private void getAudioVolume(int rVolume)
        {
            Dictionary<string, object> ContentToPlaybackController = new Dictionary<string, object>();

            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioVolume", ContentToPlaybackController, OnReturnGetRes) != 0)
                Console.WriteLine("get audio volume failed!!!");
        }

        private void setAudioVolume(int rVolume)
        {
            Dictionary<string, object> ContentToPlaybackController = new Dictionary<string, object>();

            // The level travels under the key "Index".
            ContentToPlaybackController["Index"] = rVolume;

            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioVolume", ContentToPlaybackController) != 0)
                Console.WriteLine("set audio volume failed!!!");
        }

        private void setAudioMute(int rMute)
        {
            Dictionary<string, object> ContentToPlaybackController = new Dictionary<string, object>();

            // The callers pass 1 to mute and 0 to unmute, sent under "Index".
            ContentToPlaybackController["Index"] = rMute;

            if (m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioMute", ContentToPlaybackController) != 0)
                Console.WriteLine("set audio mute failed!!!");
        }
        #endregion

        #region setup region
        /// <summary>
        /// After the scene is told about the click, DoEvents processes pending window messages
        /// before the rest of the handler runs.
        /// </summary>
        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();
            LeftClickMenu.PlacementTarget = this;

            // The profile comes from the streaming mode: 3 in video mode, and 2 (low latency, per
            // the note below) in any other mode.
            if (m_Setting.StreamingMode == (int)StreamMode.VideoMode)
            {
                int profile_value = 3;                          //// for HdLow~~5Mbps
                Dictionary<string, object> contents = new Dictionary<string, object>();
                contents.Add("VALUE", profile_value);
                NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", contents);
            }
            else
            {
                int profile_value = 2;
                Dictionary<string, object> contents = new Dictionary<string, object>();
                contents.Add("VALUE", profile_value);
                NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", contents);  // 1 kPMVideoStreamEncoderProfile_HighQuality 2 kPMVideoStreamEncoderProfile_LowLatency	
            }

            // These queries run before the menu opens. The menu itself opens through BeginInvoke,
            // so it opens after this handler returns.
            getOutputType(1);
            getResolution(1);
            
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (LeftClickMenu.Visibility != Visibility.Visible)
                    LeftClickMenu.Visibility = Visibility.Visible;

                LeftClickMenu.IsOpen = true;
            }
            ));
        }
        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseLeave_Scene();
        }
        private void imSetup_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseEnter_Scene();
        }
        private void imSetup_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imSetup_MouseRightButtonDown_Scene();
        }

        #endregion

        #region annotator region

        private void imAnnotator_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();

            // If Functions.ini is missing, the click has no effect beyond the scene change above.
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            GetIniFile functionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(functionsIni.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string sMsgUnavailable = GuiService.GetDefaultGuiService().GetLanuageString(functionsIni.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_UNAVAILABLE_WARNING", "ANNOTATOR_UNAVAILABLE_WARNING"), "AdminControlPanel", "Annotator.exe is not available");
            string sMsgRunning = GuiService.GetDefaultGuiService().GetLanuageString(functionsIni.GetStrValue("AdminControlPanel", "MESSAGEBOX_ANNOTATOR_RUNNING_WARNING", "ANNOTATOR_RUNNING_WARNING"), "AdminControlPanel", "Annotator.exe is running");

            functionsIni.Dispose();
            // A nonzero "type" picks the executable named in the ini, built as StartupPath + path
            // + "\" + name + ".exe". For example, path "\Tools" and name "Ann" give
            // StartupPath\Tools\Ann.exe. A zero "type" always uses PMAnnotator.exe in the startup
            // folder.
            bool annotatortype = Convert.ToBoolean(functionsIni.GetIntValue("Annotator", "type", 0));
            Process[] ps;
            String execPath = Convert.ToString(functionsIni.GetStrValue("Annotator", "path", ""));
            String exeName = Convert.ToString(functionsIni.GetStrValue("Annotator", "name", "PMAnnotator"));
            ProcessStartInfo start = new ProcessStartInfo();
            if (annotatortype == true)
            {
                ps = Process.GetProcessesByName(exeName);
                start.FileName = System.Windows.Forms.Application.StartupPath + execPath + "\\" + exeName + ".exe";
            }
            else
            {
                exeName = "PMAnnotator";
                ps = Process.GetProcessesByName("PMAnnotator");
                start.FileName = System.Windows.Forms.Application.StartupPath + "\\PMAnnotator.exe";
            }
            

            // With no running process, the executable is started if its file exists, and a warning
            // appears if it does not. With a running process, each one whose name matches is
            // brought to the front instead of starting a second copy.
            if (ps.Length == 0)
            {
                if(File.Exists(start.FileName))
                    AnnotatorProcess = Process.Start(start);
                else
                    MessageBox.Show(sMsgUnavailable, sWarning);
            }
            else
            {
                foreach (Process process in ps)
                {
                    if (process.ProcessName == exeName)
                        HandleRunningInstance(process);
                }
            }
        }

        /// <summary>
        /// Shows the process's main window through ShowWindowAsync and then asks for it to become
        /// the foreground window.
        /// </summary>
        public static void HandleRunningInstance(Process instance)
        {
            ShowWindowAsync(instance.MainWindowHandle, 1);
            SetForegroundWindow(instance.MainWindowHandle);
        }

        private void imAnnotator_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseLeave_Scene();
        }
        private void imAnnotator_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imAnnotator_MouseEnter_Scene();
        }

        #endregion

        #region qdr region

        private void imStopAll_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The StopAll button only passes hover changes to the scene controller.
        /// </summary>
        private void imStopAll_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseLeave_Scene();
        }
        private void imStopAll_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imStopAll_MouseEnter_Scene();
        }

        #endregion

        #region full screen region

        private void imFullScreen_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// The full-screen button only passes hover changes to the scene controller.
        /// </summary>
        private void imFullScreen_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseLeave_Scene();
        }
        private void imFullScreen_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imFullScreen_MouseEnter_Scene();
        }

        #endregion

        #region conference region


        private void imConference_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseLeave_Scene();
        }
        private void imConference_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imConference_MouseEnter_Scene();
        }
        /// <summary>
        /// If Functions.ini is missing, nothing happens. Otherwise the user must answer Yes (the
        /// default button) before the scene changes and ConfCtrl_Click runs; No leaves everything
        /// unchanged.
        /// </summary>
        private void imConference_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!File.Exists(InitWindow.UiFolder + "\\Functions.ini"))
                return;

            GetIniFile functionsIni = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
            string sWarning = GuiService.GetDefaultGuiService().GetLanuageString(functionsIni.GetStrValue("AdminControlPanel", "WARNING", "WARNING"), "AdminControlPanel", "Warning");
            string sMessage = GuiService.GetDefaultGuiService().GetLanuageString(functionsIni.GetStrValue("AdminControlPanel", "MESSAGEBOX_DISABLE_CONFERENCE_MODE_WARNING", "DISABLE_CONFERENCE_MODE_WARNING"), "AdminControlPanel", "Do you really want to disable conference mode?");

            functionsIni.Dispose();

            // 添加二次確認
            if (System.Windows.MessageBox.Show(sMessage, sWarning, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes) != MessageBoxResult.Yes)
                return;

            m_CurrentSceneController.imConference_MouseLeftButtonDown_Scene();

            ConfCtrl_Click(this, null);
        }

        #endregion

        #region DocSet Region
        private void imDocShare_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseLeave_Scene();
        }
        private void imDocShare_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imDocShare_MouseEnter_Scene();
        }
        private void imDocShare_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // If the share panel is already visible, the click does nothing.
            if (InitWindow.IsDocumentSharePanelVisible())
                return;

            m_CurrentSceneController.imDocShare_MouseLeftButtonDown_Scene();

            InitWindow.ShowDocumentSharePanel(0);

            if (m_UndiscoverNewShareSessionCount != 0)
            {
                // Passing null removes the opacity animation that signals new share sessions, and
                // the unseen-session count is reset with it.
                imDocShare.BeginAnimation(UIElement.OpacityProperty, null);
                m_UndiscoverNewShareSessionCount = 0;
            }
        }
        #endregion

        #region refresh region
        private void imRefresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only schemes 1 and 2 refresh, and only when a previewer exists; any other scheme
            // makes the click do nothing.
            if (AdminPreviewRefreshScheme == 1 || AdminPreviewRefreshScheme == 2)
            {
                if (m_CurrentPreviewer != null)
                {
                    m_CurrentPreviewer.Refresh();
                }
            }
        }

        private void imRefresh_MouseLeave(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imRefresh_MouseLeave_Scene();
        }

        private void imRefresh_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imRefresh_MouseEnter_Scene();
        }

        #endregion

        #region Guest Panel Expand Click
        /// <summary>
        /// Flips m_Setting.AutoSave on each click.
        /// </summary>
        private void MenuAutoSave_MouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            if (m_Setting.AutoSave == true)
            {
                m_Setting.AutoSave = false;
            }
            else
            {
                m_Setting.AutoSave = true;
            }
        }
        #endregion
    }
}
