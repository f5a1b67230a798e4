/*
 * Drives the admin panel's screen-mirror and playback controls. Mirror-state and full-screen
 * callbacks arrive from m_Server (the admin's own machine) or from an NSSJoiner. Changes from
 * anyone other than the current mirror target only update the attendee list. Changes from the
 * target drive the scene controller, dongle LEDs and encoder notifications. The play, stop,
 * refresh, mute and setup image handlers read the selected attendee row, resolve it to m_Server or
 * to an entry in m_Server.Joiners, and act through m_ScreenMirror, which ControlFeature sets.
 * m_SelectedJoiner (null for the admin itself), m_CurrentFeatureState and m_CurrentFullScreenState
 * are shared by all of these handlers.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Microsoft.Win32;
using NSSModel;
using IxroVo;
using static DraveRia.Utility;

namespace DraveRia
{
    public partial class NewAdminControlPanel : Window
    {
        /// <summary>
        /// Handles a mirror feature-state change. It first sends the change either to the attendee
        /// list alone or to the full target handling, then acts on newValue. Only the current
        /// target's changes reach the end, where m_CurrentFeatureState is stored.
        /// </summary>
        private void MirrorStatusChanged(Object Sender, int oldValue, int newValue)
        {
            // Any sender other than m_Server is cast to NSSJoiner here and below, so a sender of
            // another type would throw InvalidCastException.
            if (Sender == m_Server)
            {
                Console.WriteLine("NewAdminControlPanel - MirrorStatusChanged is called, sender = " 
                    + m_Setting.JoinerID
                    + " oldValue = " + oldValue
                    + "newValue = " + newValue);
            }
            else
            {
                Console.WriteLine("NewAdminControlPanel - MirrorStatusChanged is called, sender = " 
                    + ((NSSJoiner)Sender).JoinerID 
                    + " oldValue = " + oldValue
                    + "newValue = " + newValue);
            }

            // The mirror target is m_Server when no joiner is selected, and m_SelectedJoiner
            // otherwise. Every other sender returns early after a list update, so its change never
            // touches m_CurrentFeatureState, the scene or the LEDs.
            if (m_SelectedJoiner == null)
            {
                if (Sender != m_Server)
                {
                    // Only None and Running are written into the list for non-target senders.
                    // Preparing, Suspend and Stopping from them just refresh the list.
                    if (newValue == (int)FeatureState.kNSSServer_FeatureState_None || newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
                        ChangeAttendeeStatusInAttendeeList((NSSJoiner)Sender, newValue);
                    AttendeeList.Items.Refresh();
                    return;
                }
            }
            else
            {
                if (Sender != m_SelectedJoiner)
                {
                    if (newValue == (int)FeatureState.kNSSServer_FeatureState_None || newValue == (int)FeatureState.kNSSServer_FeatureState_Running) {
                        if (Sender == m_Server) {
                            // Null is the same value this file passes for the admin's own machine,
                            // so this updates the admin's row while a joiner is being mirrored.
                            ChangeAttendeeStatusInAttendeeList(null, newValue);
                        }
                        else {
                            ChangeAttendeeStatusInAttendeeList((NSSJoiner)Sender, newValue);
                        }
                    }
                    AttendeeList.Items.Refresh();
                    return;
                }
            }

            // The target has gone back to None. The scene is reset, its row is marked None, and in
            // ViewShare mode the presenter LEDs recorded at Running are released.
            if (newValue == (int)FeatureState.kNSSServer_FeatureState_None)
            {
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);

                ChangeAttendeeStatusInAttendeeList(m_SelectedJoiner, (int)FeatureState.kNSSServer_FeatureState_None);

                // nLastPresenterIdx is stored when the target reaches Running in ViewShare mode
                // and is reset to -1 below. This teardown therefore runs once per presenter, and
                // -1 means no presenter is recorded.
                if (InitWindow.MainPanel.nLastPresenterIdx > -1 && 
                    m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // The role comes from the presenter index saved at Running, not from the
                    // current state, because that presenter has already stopped.
                    eRole tmpRole = GetRoleEnumValue(InitWindow.MainPanel.nLastPresenterIdx);

                    //control by dongle, light off its own led & someone'led
                    if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
                    {
                        // The Host LED is switched off first and then restored. With an admin Host
                        // and a Host presenter, the Host ring goes on. With an admin Host and any
                        // other presenter, that role's LED goes on. With any other admin role, the
                        // Host ring goes on. If either role is None, the LED stays off.
                        DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_OFF);

                        if (m_Setting.m_erRole != eRole.None && tmpRole != eRole.None)
                        {
                            //adm HOST               joiner HOST
                            if (m_Setting.m_erRole == eRole.Host)
                            {
                                if (tmpRole == eRole.Host)
                                {
                                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_ON);
                                }
                                else
                                {
                                    DongleControl.SetDongleLed(tmpRole, eLedAction.LED_ON);
                                }
                            }
                            //adm JOINER             joiner XXX
                            else
                            {
                                    DongleControl.SetDongleLed(eRole.Host, eLedAction.LED_RING_ON);
                            }
                        }
                    }

                    InitWindow.MainPanel.nLastPresenterIdx = -1;
                }
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                // While the panel is hidden, only the scene is updated. No commands or
                // notifications are sent, and nRet stays 0, so CancelOperation is not called.
                if (!this.IsVisible)
                {
                    if (m_CurrentSceneController != null) {
                        m_CurrentSceneController.ChangeScene(newValue);
                    }
                    return;
                }

                // nRet holds the first failing command result. A nonzero value jumps to the label,
                // skipping the remaining notifications and the scene change, and is handed to
                // m_Server.CancelOperation.
                int nRet = 0;

                // For login records older than 1.0, the back-channel and remote-cursor settings go
                // out as separate commands here. For 1.0 and later, StartMirror places them in the
                // start arguments instead.
                if (m_Server.GetCurrentLoginRecord().IsVersionLessThan(1, 0))
                {
                    Dictionary<string, object> args1 = new Dictionary<string, object>();
                    args1.Add("Enable", m_Setting.m_bUSBBackChannelEnable);
                    nRet = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "USBBackChannelEnable", args1);
                    if (nRet != 0)
                    {
                        PMSystem.OutputDebugMessage("CMD_EnableUSBBackChannel failed!!!");
                        goto CancelOperation;
                    }

                    Dictionary<string, object> args2 = new Dictionary<string, object>();
                    args2.Add("Enable", m_Setting.m_bRemoteCursorEnable);
                    nRet = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "RemoteCursorEnable", args2);
                    if (nRet != 0)
                    {
                        PMSystem.OutputDebugMessage("CMD_EnableRemoteCursor_ARG_Enable failed!!!");
                        goto CancelOperation;
                    }
                }

                //set cursor_backchannel
                IxroVo.NotificationManagerManaged nMgr = IxroVo.NotificationManagerManaged.defaultNotificationManager();
                {
                    // Cursor blending is posted only when there is no Rx control back channel.
                    // VALUE is the inverse of the remote-cursor setting: with the remote cursor
                    // enabled, blending is sent as false.
                    if (NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
                    {
                        Dictionary<string, object> userInfo = new Dictionary<string, object>();
                        if (m_Setting.m_bRemoteCursorEnable){
                            userInfo.Add("VALUE", false);
                        }
                        else {
                            userInfo.Add("VALUE", true);
                        }
                        nMgr.PostNotification("PM_Desktop_Config_Cursor_Blending", userInfo);
                    }
                }
                {
                    //Auto_Scale_Down_HiDPI
                    Dictionary<string, object> userInfo = new Dictionary<string, object>();
                    // The setting is assigned true just before it is tested, so this notification
                    // always posts VALUE true and leaves the stored setting true.
                    m_Setting.m_bAutoScaleDown = true;
                    if (m_Setting.m_bAutoScaleDown)
                    {
                        userInfo.Add("VALUE", true);
                    }
                    else
                    {
                        userInfo.Add("VALUE", false);
                    }
                    nMgr.PostNotification("PM_VS_Scale_Down_HiDPI", userInfo);
                }
                {
                    //auto adjust
                    Dictionary<string, object> userInfo = new Dictionary<string, object>();
                    // AutoAdj is passed through unchanged as the notification value.
                    userInfo.Add("VALUE", m_Setting.AutoAdj);
                    nMgr.PostNotification("PM_Desktop_Auto_Adjust", userInfo);
                }
                {
                    //encode/decode parameter
                    EnablePresentationMode(m_Setting.m_bPowerPointPresentationMode);
                }

                // The scene moves to Preparing only after every command and notification above has
                // been issued. A command failure jumps past this line.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);

            // Normal flow also falls through to this label. With nRet at 0, nothing happens.
            CancelOperation:
                if (nRet != 0)
                    m_Server.CancelOperation(nRet);
            }
            else if (oldValue == (int)FeatureState.kNSSServer_FeatureState_Suspend
                     && newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                // A resume is matched before the general Running case. Coming back from Suspend
                // therefore only changes the scene, and does not resend aspect ratio or mute, redo
                // the LED twinkle or reset full screen.
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Running)
            {
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);

                // Only when mirroring the admin's own machine are the stored aspect ratio and mute
                // state pushed to playback as the stream starts.
                if (m_SelectedJoiner == null)
                {
                    //when this PC starts up, initial action for admin
                    //aspect ratio
                    setAspectRatio(m_Setting.AspectRatio);
                    //mute
                    if (isMute)
                        setAudioMute(1);
                    else
                        setAudioMute(0);

                    // With AutoRatio on, the transmitter's ratio wins. For example, if the stored
                    // value is 0 and GetTxAspectRatio returns 1, setAspectRatio(1) is sent and the
                    // setting becomes 1. With AutoRatio off, the stored ratio is sent a second
                    // time.
                    if (m_Setting.AutoRatio)
                    {
                        int value = GetTxAspectRatio();

                        if (value != m_Setting.AspectRatio)
                        {
                            setAspectRatio(value);
                            m_Setting.AspectRatio = value;
                        }
                    }
                    else
                    {
                        setAspectRatio(m_Setting.AspectRatio);
                    }
                }

                if (m_Setting.m_essmMode == eScreenShareMode.ViewShare)
                {
                    // The current presenter's role is resolved and its index saved, so the None
                    // branch can restore the LEDs when this presenter stops.
                    eRole tmpRole = GetRoleEnumValue();
                    InitWindow.MainPanel.nLastPresenterIdx = GetJoinerIndex(tmpRole);

                    // LEDs twinkle only in conference control mode and only when both the admin
                    // role and the presenter role are known.
                    if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl &&
                        m_Setting.m_erRole != eRole.None && 
                        tmpRole != eRole.None)
                    {
                        //adm HOST   joiner HOST, sb XXX
                        if (m_Setting.m_erRole == eRole.Host)
                        {
                            // When both the admin and the presenter are Host, the Ring LED
                            // twinkles instead of Host. Any other presenter twinkles its own
                            // role's LED.
                            if (tmpRole == eRole.Host)
                                DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_TWINKLE_ON);
                            else
                                DongleControl.SetDongleLed(tmpRole, eLedAction.LED_TWINKLE_ON);
                        }
                        //adm JOINER  joiner XXX, but host twinkle
                        else
                        {
                            DongleControl.SetDongleLed(eRole.Ring, eLedAction.LED_TWINKLE_ON);
                        }
                    }

                    PMSystem.OutputDebugMessage_F("Index: {0}", InitWindow.MainPanel.nLastPresenterIdx);
                }

                // The target's row is marked Running, and the full-screen layout is re-applied
                // with the stored full-screen state.
                ChangeAttendeeStatusInAttendeeList(m_SelectedJoiner, (int)FeatureState.kNSSServer_FeatureState_Running);
                ResetFullScreen(FeatureState.kNSSServer_FeatureState_Running, m_CurrentFullScreenState);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Suspend)
            {
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);
            }
            else if (newValue == (int)FeatureState.kNSSServer_FeatureState_Stopping)
            {
                if (m_CurrentSceneController != null)
                    m_CurrentSceneController.ChangeScene(newValue);
            }

            // Stored for every target change, including values not matched above. The play and
            // stop handlers read and overwrite it.
            m_CurrentFeatureState = (FeatureState)newValue;
            AttendeeList.Items.Refresh();
        }

        /// <summary>
        /// Handles a full-screen state change with the same target routing as MirrorStatusChanged.
        /// Unlike that method, every newValue from a non-target sender is written into the list.
        /// </summary>
        private void FullScreenStatusChanged(Object Sender, int oldValue, int newValue)
        {
            if (Sender == m_Server)
            {
                Console.WriteLine("NewAdminControlPanel - FullScreenStatusChanged is called, sender = " 
                    + m_Setting.JoinerID 
                    + " oldValue = " + oldValue
                    + "newValue = " + newValue);
            }
            else
            {
                Console.WriteLine("NewAdminControlPanel - FullScreenStatusChanged is called, sender = " 
                    + ((NSSJoiner)Sender).JoinerID 
                    + " oldValue = " + oldValue
                    + "newValue = " + newValue);
            }

            // With no joiner selected, the admin (m_Server) is the target. Other senders only
            // update their rows and return.
            if (m_SelectedJoiner == null)
            {
                if (Sender != m_Server)
                {
                    ChangeAttendeeFullScreenStatusInAttendeeList((NSSJoiner)Sender, newValue);
                    AttendeeList.Items.Refresh();
                    return;
                }
            }
            else
            {
                if (Sender != m_SelectedJoiner)
                {
                    // The admin's row is updated by passing null.
                    if (Sender == m_Server)
                    {
                        ChangeAttendeeFullScreenStatusInAttendeeList(null, newValue);
                    }
                    else {
                        ChangeAttendeeFullScreenStatusInAttendeeList((NSSJoiner)Sender, newValue);
                    }
                    AttendeeList.Items.Refresh();
                    return;
                }
            }

            // Normal and Full update the target's row and re-apply the layout with the new state
            // before it is stored. Other values skip straight to the store below.
            if (newValue == (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal)
            {
                if (m_SelectedJoiner == null) 
                {
                    ChangeAttendeeFullScreenStatusInAttendeeList(null, (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal);
                }
                else 
                {
                    ChangeAttendeeFullScreenStatusInAttendeeList(m_SelectedJoiner, (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal);
                }

                {
                    ResetFullScreen(m_CurrentFeatureState, FullScreenState.kNSSServer_FullScreenStatus_Nomal);
                }
            }
            else if (newValue == (int)FullScreenState.kNSSServer_FullScreenStatus_Full)
            {
                if (m_SelectedJoiner == null)
                {
                    ChangeAttendeeFullScreenStatusInAttendeeList(null, (int)FullScreenState.kNSSServer_FullScreenStatus_Full);
                }
                else
                {
                    ChangeAttendeeFullScreenStatusInAttendeeList(m_SelectedJoiner, (int)FullScreenState.kNSSServer_FullScreenStatus_Full);
                }

                {
                    ResetFullScreen(m_CurrentFeatureState, FullScreenState.kNSSServer_FullScreenStatus_Full);
                }
            }

            // The state is stored and ResetFullScreen runs again. For Normal and Full it is
            // therefore called twice with the same arguments, and for any other value it runs once
            // here.
            m_CurrentFullScreenState = (FullScreenState)newValue;
            ResetFullScreen(m_CurrentFeatureState, m_CurrentFullScreenState);
            
            AttendeeList.Items.Refresh();
        }

        /// <summary>
        /// Accepts only an NSSScreenMirror and reports false for any other feature. The accepted
        /// mirror becomes m_ScreenMirror, which every start, suspend, resume and stop in this file
        /// uses. Each call also subscribes ScreenChanged on the instance it is given.
        /// </summary>
        public bool ControlFeature(NSSFeature Feature)
        {
            if (Feature is NSSScreenMirror)
            {
                m_ScreenMirror = (NSSScreenMirror)Feature;
                m_ScreenMirror.ScreenChanged += new NSSScreenMirror.ScreenChangedEventHandler(m_ScreenMirror_ScreenChanged);
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Any screen change reported by the mirror feature leads to a monitor re-check.
        /// </summary>
        private void m_ScreenMirror_ScreenChanged(object Sender)
        {
            CheckMonitors();
        }

        public void imPlay_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Play and stop act on the selected row's state, so without a row they do nothing.
            if (AttendeeList.SelectedIndex == -1)
                return;

            //image change to the current status.
            m_CurrentSceneController.imPlay_MouseLeftButtonDown_Scene(m_CurrentFeatureState);

            //get m_CurrentFeatureState
            m_CurrentFeatureState = selectedJoinerFeatureStatus();

            // The state is re-read from the selected row's owner, which overwrites
            // m_CurrentFeatureState, and play acts as a toggle: None starts, Running suspends,
            // Suspend resumes. Preparing and Stopping ignore the click.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_None)
            {
                StartMirror();
            }
            else if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running)
            {
                SuspendMirror();
            }
            else if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Suspend)
            {
                ResumeMirror();
            }
        }

        private void imPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            // While Preparing, hover changes are ignored so the play image keeps its preparing
            // look.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing)
                return;
            m_CurrentSceneController.imPlay_MouseLeave_Scene();
        }

        private void imPlay_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Preparing)
                return;
            m_CurrentSceneController.imPlay_MouseEnter_Scene();
        }

        //get the selected joiner's full screen status.
        private FullScreenState selectedJoinerFullScreenStatus()
        {
            string joinerName = "";

            // The cast yields null with no selection, and reading JoinerName would then throw
            // NullReferenceException. Callers check SelectedIndex first.
            joinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
            FullScreenState joinerFullScreenStatus;

            // A name containing m_AdmNameInAttendeeList is the admin's own row and is read from
            // m_Server. Any other name is used as a key into m_Server.Joiners.
            if (!joinerName.Contains(m_AdmNameInAttendeeList))
            {
                joinerFullScreenStatus = (FullScreenState)((NSSJoiner)m_Server.Joiners[joinerName]).FullScreenStatus;
            }
            else
            {
                joinerFullScreenStatus = (FullScreenState)m_Server.FullScreenStatus;
            }

            return joinerFullScreenStatus;
        }

        //get the selected joiner's feature status.
        private FeatureState selectedJoinerFeatureStatus()
        {
            string joinerName = "";

            // Same row resolution as selectedJoinerFullScreenStatus, but it returns the mirror
            // feature state. The play and stop handlers rely on it.
            joinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
            FeatureState joinerFeatureStatus;

            if (!joinerName.Contains(m_AdmNameInAttendeeList))
            {
                joinerFeatureStatus = (FeatureState)((NSSJoiner)m_Server.Joiners[joinerName]).FeatureStatus;
            }
            else
            {
                joinerFeatureStatus = (FeatureState)m_Server.FeatureStatus;
            }

            return joinerFeatureStatus;
        }

        /// <summary>
        /// Maps an integer feature state onto the scene controller's matching Setup method. Unknown
        /// values, or a missing controller, leave the scene unchanged.
        /// </summary>
        public void changeToCurrentScene(int status)
        {
            if (m_CurrentSceneController == null)
                return;

            switch (status)
            {
                case (int)FeatureState.kNSSServer_FeatureState_None :
                    m_CurrentSceneController.SetupStateNone();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Preparing :
                    m_CurrentSceneController.SetupStatePreparing();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Running:
                    m_CurrentSceneController.SetupStateRunning();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Suspend:
                    m_CurrentSceneController.SetupStateSuspend();
                    break;
                case (int)FeatureState.kNSSServer_FeatureState_Stopping:
                    m_CurrentSceneController.SetupStateStopping();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Walks every attendee row, not only the selected one, and stops the mirror on each row
        /// that is Preparing, Running or Suspend. The admin's row passes a null joiner, so
        /// StopMirror stops the server's own feature.
        /// </summary>
        public void stopAll()
        {
            string joinerName = "";
            FeatureState joinerFeatureStatus;
            foreach (var item in AttendeeList.Items)
            {
                joinerName = ((NewAttendeeInfoForListBox)item).JoinerName;
                NSSJoiner joiner = null;

                if (!joinerName.Contains(m_AdmNameInAttendeeList))
                {
                    joiner = (NSSJoiner)m_Server.Joiners[joinerName];
                    joinerFeatureStatus = (FeatureState)joiner.FeatureStatus;
                }
                else
                {
                    joinerFeatureStatus = (FeatureState)m_Server.FeatureStatus;
                    joiner = null;
                }

                if(joinerFeatureStatus == FeatureState.kNSSServer_FeatureState_Preparing
                    || joinerFeatureStatus == FeatureState.kNSSServer_FeatureState_Running 
                    || joinerFeatureStatus == FeatureState.kNSSServer_FeatureState_Suspend )
                {
                    StopMirror(joiner);
                }
            }
        }

        /// <summary>
        /// Stops only from Running or Suspend. Unlike stopAll, a row still in Preparing cannot be
        /// stopped here.
        /// </summary>
        public void imStop_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (AttendeeList.SelectedIndex == -1)
                return;

            //get m_CurrentFeatureState
            m_CurrentFeatureState = selectedJoinerFeatureStatus();

            //if the state is Suspend or Running, function can work.
            if (m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Running 
                && m_CurrentFeatureState != FeatureState.kNSSServer_FeatureState_Suspend)
                return;

            // The state test above reads the selected row, but the stop goes to the current mirror
            // target in m_SelectedJoiner, where null means the admin itself.
            if (m_SelectedJoiner == null)
            {
                StopMirror(null);
            }
            else
            {
                StopMirror(m_SelectedJoiner);
            }
        }
        
        private void imStop_MouseLeave(object sender, MouseEventArgs e)
        {
            // While Stopping, hover changes are ignored so the stop image keeps its stopping look.
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            m_CurrentSceneController.imStop_MouseLeave_Scene();
        }

        private void imStop_MouseEnter(object sender, MouseEventArgs e)
        {
            if (m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Stopping)
                return;
            m_CurrentSceneController.imStop_MouseEnter_Scene();
        }

        private void imRefresh_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only refresh schemes 1 and 2 refresh the previewer on click. Any other scheme value,
            // or a missing previewer, makes the click do nothing.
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
            // Unlike the play and stop hovers, refresh hovers are always forwarded to the scene
            // controller.
            m_CurrentSceneController.imRefresh_MouseLeave_Scene();
        }

        private void imRefresh_MouseEnter(object sender, MouseEventArgs e)
        {
            m_CurrentSceneController.imRefresh_MouseEnter_Scene();
        }

        /// <summary>
        /// Starts mirroring for the selected row. Outside conference control, it always mirrors the
        /// admin itself and never reads the selection.
        /// </summary>
        private void StartMirror()
        {
            bool isAdmSelf = true;
            var joinerName = "";
            if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
            {
                // In conference control, a selected row is required. imPlay_MouseLeftButtonDown
                // guarantees one before calling.
                joinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
                if (!joinerName.Contains(m_AdmNameInAttendeeList))
                {
                    isAdmSelf = false;
                }
            }

            Dictionary<string, object> args = new Dictionary<string, object>();
            // For login records at version 1.0 or later, with no Rx control back channel, the
            // back-channel and remote-cursor settings travel with the start request. Otherwise,
            // args stays empty.
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) 
                && NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {
               args.Add("EnableUSBBackChannel", m_Setting.m_bUSBBackChannelEnable);
               args.Add("EnableRemoteCursor", m_Setting.m_bRemoteCursorEnable);
            }

            int result = 0;

            // m_SelectedJoiner is set before the start call. MirrorStatusChanged and
            // FullScreenStatusChanged compare each sender against it, so this decides whose
            // callbacks count as the target's.
            if (isAdmSelf == true)
            {
                m_SelectedJoiner = null;
                result = m_Server.StartFeature(m_ScreenMirror, args);
            }
            else
            {
                m_SelectedJoiner = (NSSJoiner)m_Server.Joiners[joinerName];
                var joiner = m_SelectedJoiner;
                // The joiner's events are hooked before its feature starts.
                ListenToJoiner(joiner);
                result = m_Server.StartJoinerFeature(joiner, m_ScreenMirror, args);
            }

            // The result is passed to ShowNSSError whatever its value. StopMirror, by contrast,
            // does so only for negative results.
            ShowNSSError(result);
        }

        /// <summary>
        /// Same target resolution and start request as StartMirror, including the update of
        /// m_SelectedJoiner. The raw result is returned to the caller instead of being shown.
        /// </summary>
        public int StartMirrorWithResult()
        {
            bool isAdmSelf = true;
            var joinerName = "";
            if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
            {
                joinerName = ((NewAttendeeInfoForListBox)AttendeeList.SelectedItem).JoinerName;
                if (!joinerName.Contains(m_AdmNameInAttendeeList))
                {
                    isAdmSelf = false;
                }
            }

            Dictionary<string, object> args = new Dictionary<string, object>();
            if (m_Server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo(1, 0) 
                && NSSServer.GetDefaultNSSServer().isRxControlBackChannel == false)
            {
                args.Add("EnableUSBBackChannel", m_Setting.m_bUSBBackChannelEnable);
                args.Add("EnableRemoteCursor", m_Setting.m_bRemoteCursorEnable);
            }

            int result = 0;

            if (isAdmSelf == true)
            {
                m_SelectedJoiner = null;
                result = m_Server.StartFeature(m_ScreenMirror, args);
            }
            else
            {
                m_SelectedJoiner = (NSSJoiner)m_Server.Joiners[joinerName];
                var joiner = m_SelectedJoiner;
                ListenToJoiner(joiner);
                result = m_Server.StartJoinerFeature(joiner, m_ScreenMirror, args);
            }

            return result;
        }

        //AoV settings
        private void EnablePresentationMode(bool bPresentationMode)
        {
            // Chooses the video filter and encoder, or the software encoder options, for
            // presentation mode. It then posts the choice together with the Aero setting.
            bool bHaveMFX = false;
            string useVSP = VSCONFIG_DEFAULT;
            string useEnc = VSCONFIG_DEFAULT;
            Dictionary<string, object> cfgInfo = new Dictionary<string, object>();

            //if mfx264 exist
            PropertyManagerManaged pMgr = PropertyManagerManaged.defaultPropertyManager();
            // outputValue starts as false. The (Boolean) unbox below requires the property manager
            // to leave a bool in it.
            object outputValue = false;
            pMgr.GetProperty("PM_Property_Encoder_HasMFX264", ref outputValue);
            if ((Boolean)outputValue)
                bHaveMFX = true;

            // There are four cases. Presentation mode with MFX264 selects the IPPNV12 filter and
            // the MFX264 encoder. Presentation mode without it puts rate control 2 in cfgInfo.
            // With presentation mode off, MFX264 uses the defaults and its absence puts rate
            // control 1. Both stored flags follow the argument.
            if (bPresentationMode)
            {
                if (bHaveMFX)
                {
                    useVSP = "VSP_Filter_IPPNV12";
                    useEnc = "VideoStream_Encoder_Video_MFX264";
                }
                else
                {
                    cfgInfo.Add("PM_VS_VideoEncoder_Option_RateControl", (int)2);
                }
                m_Setting.m_bPowerPointPresentationMode = true;
                m_Setting.m_bDisableAero = true;
            }
            else
            {
                if (bHaveMFX)
                {
                    useVSP = VSCONFIG_DEFAULT;
                    useEnc = VSCONFIG_DEFAULT;
                }
                else
                {
                    cfgInfo.Add("PM_VS_VideoEncoder_Option_RateControl", (int)1);
                }

                m_Setting.m_bPowerPointPresentationMode = false;
                m_Setting.m_bDisableAero = false;
            }

            IxroVo.NotificationManagerManaged nMgr = IxroVo.NotificationManagerManaged.defaultNotificationManager();
            // With MFX264, the hardware-encoder flag is set, and the encoder name and filter name
            // are posted as two notifications, each with its own dictionary holding only VALUE.
            if (bHaveMFX)
            {
                m_Setting.m_bEnableHWEncoder = true;

                cfgInfo.Add("VALUE", useEnc);
                nMgr.PostNotification(PM_VSP_CONFIG_VSVIDEOENCODER_NAME, cfgInfo);

                cfgInfo = new Dictionary<string, object>();
                cfgInfo.Add("VALUE", useVSP);
                nMgr.PostNotification(PM_VSP_CONFIG_VSPFILTER_NAME, cfgInfo);
            }
            else
            {
                {
                    // Without MFX264, bit 0x01 is set in the flags and posted in the same
                    // dictionary that already holds the rate-control value.
                    uint tmp = 0;
                    tmp |= 0x01;

                    cfgInfo.Add("PM_VS_VideoEncoder_Option_Flags", tmp );
                    string notificationName = "PM_VS_VideoEncoder_OptionSet_PMPlayer";
                    nMgr.PostNotification(notificationName, cfgInfo);
                }
            }
            // The Aero flag is posted last in every case, in a fresh dictionary so that no earlier
            // entries ride along.
            cfgInfo = new Dictionary<string, object>();
            cfgInfo.Add("VALUE", m_Setting.m_bDisableAero);
            nMgr.PostNotification(DESKTOP_WIN_OPTIONS_DISABLE_AERO, cfgInfo);
        }

        /// <summary>
        /// Suspend and resume take no joiner argument, and their results are not checked.
        /// </summary>
        private void SuspendMirror()
        {
            m_Server.SuspendFeature(m_ScreenMirror);
        }

        private void ResumeMirror()
        {
            m_Server.ResumeFeature(m_ScreenMirror);
        }

        /// <summary>
        /// A null joiner stops the admin's own feature, and any other joiner has its feature
        /// stopped through the server. Only negative results are shown. A positive nonzero result
        /// passes silently.
        /// </summary>
        private void StopMirror(NSSJoiner joiner)
        {
            int result = 0;
            if (joiner == null)
            {
                result = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                result = m_Server.StopJoinerFeature(joiner, m_ScreenMirror);
            }

            if (result < 0)
                ShowNSSError(result);
        }

        /// <summary>
        /// Resolves the target from the selected row rather than from m_SelectedJoiner, and returns
        /// the raw stop result. With no selection, reading JoinerName throws
        /// NullReferenceException.
        /// </summary>
        public int StopMirrorWithResult()
        {
            int result = 0;

            var joinerName = "";
            var selItem = (NewAttendeeInfoForListBox)AttendeeList.SelectedItem;
            NSSJoiner joiner = null;

            joinerName = selItem.JoinerName;
            if (!joinerName.Contains(m_AdmNameInAttendeeList))
            {
                joiner = (NSSJoiner)m_Server.Joiners[joinerName];
            }

            if (joiner == null)
            {
                result = m_Server.StopFeature(m_ScreenMirror);
            }
            else
            {
                result = m_Server.StopJoinerFeature(joiner, m_ScreenMirror);
            }

            return result;
        }   

        private void VolumeSlider_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // The slider value is truncated to an int: 42.7 becomes 42. It is kept in Volume_num,
            // which the mute button restores on unmute, and is sent to playback.
            double value = VolumeSlider.Value;
            Console.WriteLine("Slider value = {0}", value);
            Volume_num = (int)value;

            setAudioVolume(Volume_num);
            // Releasing the slider while muted always unmutes and swaps the icon and tooltip back
            // to the volume look.
            if (isMute)
            {
                setAudioMute(0);
                Uri temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
                isMute = false;
                //add New UI tooltip
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                ImageSource image = new BitmapImage(temp);
                imMute.Source = image;
            }
            else
            {
                // A slider value of 1 is treated as mute, matching imMute_MouseLeftButtonDown,
                // which moves the slider to 1 when muting.
                if (Volume_num == 1)
                {
                    setAudioMute(1);
                    Uri temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute);
                    isMute = true;
                    imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                    ImageSource image = new BitmapImage(temp);
                    imMute.Source = image;
                }
            }


        }

        /// <summary>
        /// Toggles mute. Unmuting moves the slider back to Volume_num. Muting moves it to 1 but
        /// leaves Volume_num alone, so a later unmute restores the earlier level. Setting Value
        /// does not raise MouseUp, so no volume command is sent from here.
        /// </summary>
        private void imMute_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Uri temp;
            
            if (isMute)
            {
                // The icon, tooltip and isMute change whether or not setAudioMute succeeds. A
                // failure is only logged.
                setAudioMute(0);
                temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
                isMute = false;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("MUTE", "AdminControlPanel", "Mute");
                VolumeSlider.Value = Volume_num;
            }
            else
            {
                setAudioMute(1);
                temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute);
                isMute = true;
                imMute.ToolTip = GuiService.GetDefaultGuiService().GetLanuageString("UNMUTE", "AdminControlPanel", "Unmute");
                VolumeSlider.Value = 1;
            }

            ImageSource image = new BitmapImage(temp);
            imMute.Source = image;
        }

        /// <summary>
        /// Restores the plain icon on mouse leave, choosing it by isMute.
        /// </summary>
        private void imMute_MouseLeave(object sender, MouseEventArgs e)
        {
            Uri temp;
            if (isMute)
            {
                temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute.png", UriKind.Absolute);
            }
            else
            {
                temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume.png", UriKind.Absolute);
            }

            ImageSource image = new BitmapImage(temp);
            imMute.Source = image;
        }

        /// <summary>
        /// Shows the _O hover variant of whichever icon matches isMute.
        /// </summary>
        private void imMute_MouseEnter(object sender, MouseEventArgs e)
        {
            Uri temp;
            if (isMute)
            {
                temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Mute_O.png", UriKind.Absolute);
            }
            else
            {
                temp = new Uri(AppDomain.CurrentDomain.BaseDirectory + @"\UI\Default\AdminPanel\Playback\Volume_O.png", UriKind.Absolute);
            }

            ImageSource image = new BitmapImage(temp);
            imMute.Source = image;
        }

        private void getAudioMute(int rMute)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // The reply arrives through OnReturnGetRes. Only an immediate nonzero return from
            // IssueTo is logged here.
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioMute", args, this.OnReturnGetRes);
            if (ret != 0)
            {
                Console.WriteLine("get audio mute failed!!!");
            }
        }

        private void getAirViewAddress()
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // Same request pattern as getAudioMute. The address comes back through OnReturnGetRes.
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAirViewAddress", args, this.OnReturnGetRes);
            if (ret != 0)
            {
                Console.WriteLine("get AirView address failed!!!");
            }
        }

        private void getAudioVolume(int rVolume)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // Same request pattern. The volume comes back through OnReturnGetRes, not through a
            // return value.
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetAudioVolume", args, this.OnReturnGetRes);
            if (ret != 0)
            {
                Console.WriteLine("get audio volume failed!!!");
            }
        }

        private void setAudioVolume(int rVolume)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // The volume is sent under the key "Index". A failure is only logged to the console.
            args["Index"] = rVolume;
            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioVolume", args);
            if (ret != 0)
            {
                Console.WriteLine("set audio volume failed!!!");
            }
        }

        private void setAudioMute(int rMute)
        {
            Dictionary<string, object> args = new Dictionary<string, object>();
            // The mute flag, 1 to mute and 0 to unmute as the callers pass it, is also sent under
            // "Index".
            args["Index"] = rMute;

            int ret = m_CommandAssistant.IssueTo(m_Server.PlaybackController, "SetAudioMute", args);
            if (ret != 0)
            {
                Console.WriteLine("set audio mute failed!!!");
            }
        }

        private void imSetup_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DoEvents processes pending window messages on this thread before the profile
            // notification and the output queries go out.
            m_CurrentSceneController.imSetup_MouseLeftButtonDown_Scene();
            System.Windows.Forms.Application.DoEvents();

            LeftClickMenu.PlacementTarget = this;
            // Each click re-posts the encoder profile: 3 in video streaming mode and 2 in any
            // other mode.
            if ( m_Setting.StreamingMode == (int)StreamMode.VideoMode) {
                int nTarget = 3;
                var args = new Dictionary<string, object>();
                args.Add("VALUE", nTarget);
                IxroVo.NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", args);
            }
            else {
                int nTarget = 2;
                var args = new Dictionary<string, object>();
                args.Add("VALUE", nTarget);
                IxroVo.NotificationManagerManaged.defaultNotificationManager().PostNotification("PM_VS_VideoEncoder_Option_Profile", args);
            }

            getOutputType(1);
            getResolution(1);

            // BeginInvoke queues the menu opening to run after this handler returns. It makes the
            // menu visible if it was hidden, then opens it.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (LeftClickMenu.Visibility != System.Windows.Visibility.Visible)
                    LeftClickMenu.Visibility = System.Windows.Visibility.Visible;
                LeftClickMenu.IsOpen = true;
            }));

        }

        private void imSetup_MouseLeave(object sender, MouseEventArgs e)
        {
            // Setup hover and right-click only forward to the scene controller.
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
    }
}
