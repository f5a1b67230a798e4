/*
 * Handles the Windows messages, dongle input and wireless-conference requests that reach the panel
 * window. WndProc kills the process on WM_CLOSE, and forces termination when the volume holding
 * the dongle is removed during a share mode. FireClient maps a dongle role to an attendee row
 * through GetJoinerIndex, then drives the admin control panel's play and stop handlers through
 * StopPresenters and PlayPresenter, sharing nLastPresenterIdx. Audio output and camera ownership
 * are requested through the playback controller, and their callbacks are moved onto the dispatcher
 * before they touch the UI. The fields that hold the state are m_AudioInputOutputState,
 * m_UndiscoverNewShareSessionCount, IsAcquireCamera, RtspCameraRecord and m_AlreadyAddCamera.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Net;
using System.Net.Sockets;
using System.Management;
using IxroVo;
using NSSModel;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Windows.Media.Animation;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Timers;

namespace DraveRia
{   
    /// <summary>
    /// PanelForm.xaml 的互動邏輯
    /// </summary>
    public partial class PanelForm : System.Windows.Window
    {
        /// <summary>
        /// Window message hook. It always returns IntPtr.Zero and never sets handled, so every
        /// message still goes on to normal processing after this hook runs.
        /// </summary>
        public virtual IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            // Killing the current process ends it at once, so no window closing or application
            // exit handlers run after WM_CLOSE.
            if (msg == Utility.WM_CLOSE)
            {
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            else if (msg == IxroVo.WindowsDef.PM_WindowsDef_WM_DEVICECHANGE)
            {
                // For WM_DEVICECHANGE, wParam carries the device event code. Only the
                // remove-complete event does any work; the other events listed just break.
                switch (wParam.ToInt32())
                {
                    case IxroVo.WindowsDef.PM_WindowsDef_DBT_DEVICEARRIVAL:
                        break;
                    case IxroVo.WindowsDef.PM_WindowsDef_DBT_DEVICEQUERYREMOVE:
                        break;
                    case IxroVo.WindowsDef.PM_WindowsDef_DBT_DEVICEQUERYREMOVEFAILED:
                        break;
                    case IxroVo.WindowsDef.PM_WindowsDef_DBT_DEVICEREMOVEPENDING:
                        break;
                    case IxroVo.WindowsDef.PM_WindowsDef_DBT_DEVICEREMOVECOMPLETE:
                        // Only volume devices carry a drive mask
                        if (Marshal.ReadInt32(lParam, 4) != Utility.DBT_DEVTYP_VOLUME)
                            break;
                        // lParam points at a DEV_BROADCAST_VOLUME here, since the header check
                        // above has already ruled out other device types; dbcv_unitmask holds one
                        // bit per drive letter.
                        var dbcVolume = (Utility.DEV_BROADCAST_VOLUME)Marshal.PtrToStructure(lParam, typeof(Utility.DEV_BROADCAST_VOLUME));
                        string strRemoveDiskChar = "";
                        // Appending ":" gives a drive spec such as "E:", in the same form that is
                        // searched for in the dongle drive string below.
                        strRemoveDiskChar = Utility.DriveMaskToLetter(dbcVolume.dbcv_unitmask).ToString() + ":";

                        // The match is a case-insensitive substring test, so a stored value such
                        // as "e:\" still matches "E:". Removal forces termination only in GoShare,
                        // GoShare_MultiSaved or ViewShare mode; in any other mode, pulling the
                        // dongle is ignored here.
                        if ((DongleControl.m_strDongleDrive.IndexOf(strRemoveDiskChar, StringComparison.OrdinalIgnoreCase) >= 0) && (m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare || m_Setting.m_essmMode == Utility.eScreenShareMode.GoShare_MultiSaved || m_Setting.m_essmMode == Utility.eScreenShareMode.ViewShare))
                        {
                            PMSystem.OutputDebugMessage_F("PanelForm - DBT_DEVICEREMOVECOMPLETE, {0}", DongleControl.m_strDongleDrive);
                            TerminalProcessByForce();
                        }
                        break;
                    default:
                        break;
                }
            }
            return IntPtr.Zero;
        }

        /// <summary>
        /// Stops the presenter on whichever admin panel matches the current admin panel mode. It
        /// acts only when the feature is Running and the stop button is both visible and enabled.
        /// It then resets the button's hover look through the scene controller, and the handlers
        /// receive null sender and arguments.
        /// </summary>
        void StopPresenters()
        {
            if(InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
            {
                if (InitWindow.m_AdmControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running && InitWindow.m_AdmControlPanel.imStop.IsVisible && InitWindow.m_AdmControlPanel.imStop.IsEnabled)
                {
                    InitWindow.m_AdmControlPanel.imStop_MouseLeftButtonDown(null, null);
                    InitWindow.m_AdmControlPanel.m_CurrentSceneController.imStop_MouseLeave_Scene();
                }
            }
            else if(InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
            {
                if (InitWindow.m_NewAdmControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running && InitWindow.m_NewAdmControlPanel.imStop.IsVisible && InitWindow.m_NewAdmControlPanel.imStop.IsEnabled)
                {
                    InitWindow.m_NewAdmControlPanel.imStop_MouseLeftButtonDown(null, null);
                    InitWindow.m_NewAdmControlPanel.m_CurrentSceneController.imStop_MouseLeave_Scene();
                }
            }
        }

        /// <summary>
        /// Starts the attendee at nFireIndex on the admin panel: it selects that row first, so the
        /// play handler works on it, then simulates the play click. If nFireIndex equals
        /// nLastPresenterIdx, nothing plays and the tracker resets to -1. This method never records
        /// nFireIndex as the last presenter.
        /// </summary>
        void PlayPresenter(int nFireIndex)
        {
            if(nLastPresenterIdx != nFireIndex)
            {
                if(InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
                {
                    InitWindow.m_AdmControlPanel.AttendeeList.SelectedIndex = nFireIndex;
                    InitWindow.m_AdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
                    InitWindow.m_AdmControlPanel.m_CurrentSceneController.imPlay_MouseLeave_Scene();
                }
                else if(InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
                {
                    InitWindow.m_NewAdmControlPanel.AttendeeList.SelectedIndex = nFireIndex;
                    InitWindow.m_NewAdmControlPanel.imPlay_MouseLeftButtonDown(null, null);
                    InitWindow.m_NewAdmControlPanel.m_CurrentSceneController.imPlay_MouseLeave_Scene();
                }
                PMSystem.OutputDebugMessage_F("Stop!! nFireIndex={0}", nFireIndex);
            }
            else
            {
                nLastPresenterIdx = -1;
            }
        }

        /// <summary>
        /// 燈號閃爍 Hilight
        /// </summary>
        /// <param name="nRole"></param>
        public void FireClient(int nRole)
        {
            // 確保是CrossThread沒問題，在System Work Thread At
            this.Dispatcher.Invoke(
            new Action(
            delegate
            {
                // Dispatcher.Invoke runs this block on the UI thread at ApplicationIdle priority
                // and blocks the calling thread until it finishes. Only SocketException is caught
                // here.
                try
                {
                    PMSystem.OutputDebugMessage_F("OnDataReceived>> Role: {0}", nRole);

                    // In conference-control mode an admin maps the role to an attendee row. For
                    // example, if the role resolves to row 2 and nLastPresenterIdx is 2, only the
                    // stop runs, which acts as a toggle. Otherwise the running presenter is
                    // stopped first and row 2 is played. A role with no row (-1) does nothing.
                    if (m_Server.CurrentControlMode == (int)ControlMode.kNSSServer_Mode_ConferenceControl)
                    {
                        if (m_Server.isAdm)
                        {
                            int nFireIndex = GetJoinerIndex(nRole);

                            if (nFireIndex != -1)
                            {
                                if (nLastPresenterIdx == nFireIndex)
                                {
                                    StopPresenters();
                                }
                                else
                                {
                                    // 前一個要先停止
                                    StopPresenters();

                                    PlayPresenter(nFireIndex);
                                }
                            }
                        }
                        else if (nRole == (int)Utility.eRole.Clear)
                        {
                            imStop_MouseLeftButtonDown(null, null);
                            imStop_MouseLeave(null, null);
                        }
                    }
                    else
                    {
                        // Outside conference-control mode only Clear matters, and it toggles: if
                        // the admin panel's feature is Running, this panel's stop is simulated,
                        // otherwise play. Other roles are ignored.
                        if (nRole == (int)Utility.eRole.Clear)
                        {
                            if(InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
                            {
                                if (InitWindow.m_AdmControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running)
                                {
                                    imStop_MouseLeftButtonDown(null, null);
                                    imStop_MouseLeave(null, null);
                                }
                                else
                                {
                                    imPlay_MouseLeftButtonDown(null, null);
                                    imPlay_MouseLeave(null, null);
                                }
                            }
                            else if(InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
                            {
                                if (InitWindow.m_NewAdmControlPanel.m_CurrentFeatureState == FeatureState.kNSSServer_FeatureState_Running)
                                {
                                    imStop_MouseLeftButtonDown(null, null);
                                    imStop_MouseLeave(null, null);
                                }
                                else
                                {
                                    imPlay_MouseLeftButtonDown(null, null);
                                    imPlay_MouseLeave(null, null);
                                }
                            }
                        }
                    }
                }
                catch (System.Net.Sockets.SocketException ex)
                {
                    PMSystem.OutputDebugMessage_F(ex.Message);
                }
            }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
        }

        /// <summary>
        /// Turns on the dongle LED for each role that currently has an attendee row. It skips
        /// everything when this form's own AttendeeList is empty. The rows themselves are looked up
        /// in the admin panel's list.
        /// </summary>
        void RefreshLed()
        {
            if (AttendeeList.Items.Count > 0)
            {
                // 先檢查是不是有此人，由於在Receive thread做，所以必需先檢查看有沒有此人。
                for (int i = (int)Utility.eRole.Oper; i < (int)Utility.eRole.Clear; i++)
                {
                    // Checking GetJoinerIndex before touching the LED means roles with no joined
                    // attendee stay untouched. The loop covers the enum values from Oper up to,
                    // but not including, Clear, so it depends on how those roles are ordered.
                    if (GetJoinerIndex(i) != -1 && i != (int)Utility.eRole.Clear)
                        DongleControl.SetDongleLed((Utility.eRole)i, Utility.eLedAction.LED_ON);
                }
            }   
        }       

        /// <summary>
        /// Returns the first row on the admin panel whose JoinerName contains the role's text. It
        /// returns -1 when nothing matches or when the admin panel mode is neither MIRROR_MODE nor
        /// FULL_FLEDGE_MODE. Every item must be a NewAttendeeInfoForListBox, or the cast throws.
        /// </summary>
        public int GetJoinerIndex(int FireIndex)
        {
            int nFireIndex = -1;

            // An int with no named eRole member still casts fine, but its ToString() is just the
            // number, so 7 would match any JoinerName that contains "7".
            Utility.eRole role = (Utility.eRole)FireIndex;
            // Host is found by the " (Admin)" marker in the name, not by its enum name. Every
            // other role is searched by its enum name through a case-sensitive substring test.
            if (role == Utility.eRole.Host)
            {
                if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
                {
                    for (int i = 0; i < InitWindow.m_AdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        if (((NewAttendeeInfoForListBox)InitWindow.m_AdmControlPanel.AttendeeList.Items[i]).JoinerName.IndexOf(" (Admin)") >= 0)
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
                else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
                {
                    for (int i = 0; i < InitWindow.m_NewAdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        if (((NewAttendeeInfoForListBox)InitWindow.m_NewAdmControlPanel.AttendeeList.Items[i]).JoinerName.IndexOf(" (Admin)") >= 0)
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
            }
            else
            {
                if (InitWindow.m_AdminPanelMode == eAdminPanelMode.MIRROR_MODE)
                {
                    for (int i = 0; i < InitWindow.m_AdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        if (((NewAttendeeInfoForListBox)InitWindow.m_AdmControlPanel.AttendeeList.Items[i]).JoinerName.IndexOf(role.ToString()) >= 0)
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
                else if (InitWindow.m_AdminPanelMode == eAdminPanelMode.FULL_FLEDGE_MODE)
                {
                    for (int i = 0; i < InitWindow.m_NewAdmControlPanel.AttendeeList.Items.Count; i++)
                    {
                        if (((NewAttendeeInfoForListBox)InitWindow.m_NewAdmControlPanel.AttendeeList.Items[i]).JoinerName.IndexOf(role.ToString()) >= 0)
                        {
                            nFireIndex = i;
                            break;
                        }
                    }
                }
            }
            return nFireIndex;
        }       

        /// <summary>
        /// Counts document-share sessions that have not been looked at yet, and blinks imDocShare
        /// while that count is above zero. Type 0 adds a session and Type 1 removes one; any other
        /// Type is ignored.
        /// </summary>
        void OnDocumentShareEvent(Object Sender, int Type, string FromJoiner, UInt32 SessionID, int FileCount, List<string> FilePathes)
        {
            //如果收到文件分享訊息的時候，畫面已經在收到文件分享的pate下，就不做任何閃爍的動作
            if (InitWindow.IsDocumentSharePanelVisible())
                return;

            // For example, two arrivals raise the count to 2, and the blink starts only on the
            // first. One removal leaves 1, so it keeps blinking; the second removal reaches 0 and
            // clears the animation. If the window was hidden on the first arrival, no blink starts
            // until the count drops back to zero.
            if (Type == 0)
            {
                if (m_UndiscoverNewShareSessionCount == 0 && this.IsVisible)
                {
                    // Opacity fades from 1 to 0 over 0.5 s and back, repeating forever, so one
                    // full blink takes one second.
                    DoubleAnimation animation = new DoubleAnimation();
                    animation.From = 1.0;
                    animation.To = 0.0;
                    animation.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                    animation.AutoReverse = true;
                    animation.RepeatBehavior = RepeatBehavior.Forever;
                    imDocShare.BeginAnimation(OpacityProperty, animation);
                }

                m_UndiscoverNewShareSessionCount++;
            }
            else if (Type == 1)
            {
                // The guard stops the counter from going below zero when a removal arrives with no
                // pending sessions.
                if (m_UndiscoverNewShareSessionCount == 0)
                    return;

                m_UndiscoverNewShareSessionCount--;
                if (m_UndiscoverNewShareSessionCount == 0 && this.IsVisible)
                {
                    // Passing null to BeginAnimation removes the animation, so the opacity goes
                    // back to its base value.
                    imDocShare.BeginAnimation(OpacityProperty, null);
                }
            }
        }

        /// <summary>
        /// Audio-out state machine, start side. It runs only from None: None goes to Preparing,
        /// then OnStartAudioInputOutputReturn moves it to Running, or back to None on failure.
        /// Calling it while the state is Preparing, Running or Stopping only logs.
        /// </summary>
        void StartAudioInputOutput()
        {
            if (m_AudioInputOutputState != AudioInputOutputState.kAudioInputOutput_FeatureState_None)
            {
                PMSystem.OutputDebugMessage("Can't StartAudioInputOutput current state = {0}", m_AudioInputOutputState);
                return;
            }

            m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Preparing;

            // Prepare options
            NotificationManagerManaged nm = NotificationManagerManaged.defaultNotificationManager();
            // One dictionary is reused for the three notifications that set the audio receiver,
            // decoder and mode before the feature starts. It is cleared before each new VALUE,
            // because Dictionary.Add throws on a duplicate key.
            Dictionary<string, object> notifyData = new Dictionary<string, object>();
            notifyData.Add("VALUE", "VS_Audio_Receiver_Active");
            nm.PostNotification("PM_ASC_ASAudioReceiver_Name", notifyData);
            notifyData.Clear();
            notifyData.Add("VALUE", "Decoder_AAC");
            nm.PostNotification("PM_ASC_ASAudioDecoder_Name", notifyData);
            notifyData.Clear();

            notifyData.Add("VALUE", "PM_VS_Mode_Push");
            nm.PostNotification("PM_AS_Audio_Mode", notifyData);

            notifyData.Clear();

            uint nFeatureID = (uint)IxroVo.VFCC.ADSF_VFC_Feature.ADSF_VFC_FID_Config_Audio_OUT;
            // Display mode, display ID, width and height are all zero here. That means the Width
            // and Height keys are left out below, and only DisplayMode and DisplayID are sent as
            // 0.
            int nDisplayMode = 0;
            UInt32 nDisplayID = 0;
            UInt32 nWidth = 0;
            UInt32 nHeight = 0;

            PMSystem.OutputDebugMessage("Feature to start, feature id:{0}", nFeatureID);

            Dictionary<string, object> matchOptions = new Dictionary<string, object>();

            matchOptions["FeatureID"] = (UInt32)nFeatureID;
            // Server Use host resolution only.
            matchOptions["UseHostResolution"] = true;
            matchOptions["DisplayMode"] = (int)nDisplayMode;
            matchOptions["DisplayID"] = (UInt32)nDisplayID;

            if (nWidth != 0)
                matchOptions["Width"] = (UInt32)nWidth;
            if (nHeight != 0)
                matchOptions["Height"] = (UInt32)nHeight;

            // Use least
            // 大概決定畫面的品質and大小
            UInt32 nRequirement = (UInt32)IxroVo.VFCC.ADSF_VFC_PBC_MATCH_Requirement.ADSF_VFC_PBC_MATCH_Requirement_Least;

            matchOptions["Requirement"] = (UInt32)nRequirement;

            // Ensure that host will select the current exchange belongs record.
            matchOptions["JoinerID"] = m_Server.GetCurrentLoginRecord().m_OwnerID;
            // If the command is rejected at once, the state goes back to None so a later call can
            // try again. If it is accepted, the state stays Preparing until the callback runs.
            if (!m_Server.PlaybackController.Command("PM_PBC_CMD_StartFeature", matchOptions, OnStartAudioInputOutputReturn))
            {
                PMSystem.OutputDebugMessage("Start Feature commnad failed!!! Set wall layout as previous one");
                m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;                
                return;
            }
        }

        /// <summary>
        /// Audio-out stop side. It runs only from Running and moves to Stopping;
        /// OnStopAudioInputOutputReturn then settles it to None, or back to Running.
        /// </summary>
        void StopAudioInputOutput()
        {
            if (m_AudioInputOutputState != AudioInputOutputState.kAudioInputOutput_FeatureState_Running)
            {
                PMSystem.OutputDebugMessage("Can't StopAudioInputOutput current state = {0}", m_AudioInputOutputState);
                return;
            }

            m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Stopping;

            uint nFeatureID = (uint)IxroVo.VFCC.ADSF_VFC_Feature.ADSF_VFC_FID_Config_Audio_OUT;
            PMSystem.OutputDebugMessage("Feature to start, feature id:{0}", nFeatureID);

            Dictionary<string, object> matchOptions = new Dictionary<string, object>();

            matchOptions["FeatureID"] = (UInt32)nFeatureID;
            // Ensure that host will select the current exchange belongs record.
            matchOptions["JoinerID"] = m_Server.GetCurrentLoginRecord().m_OwnerID;
            // If the command is rejected at once, the state goes back to Running, so the feature
            // still counts as active and a stop can be tried again.
            if (!m_Server.PlaybackController.Command("PM_PBC_CMD_StopFeature", matchOptions, OnStopAudioInputOutputReturn))
            {
                PMSystem.OutputDebugMessage("Stop Feature commnad failed!!! Set wall layout as previous one");
                m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Running;                
                return;
            }
        }

        void OnStartAudioInputOutputReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // The reply is handled through BeginInvoke on the application dispatcher, so the state
            // changes happen on the UI thread and do not block the caller.
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // A reply without ErrorCode keeps -1, which falls into the negative branch and
                // resets the state to None. A non-negative code other than NoError leaves the
                // state at Preparing.
                int nErrorCode = -1;
                if (InData.ContainsKey("ErrorCode"))
                    nErrorCode = (int)InData["ErrorCode"];

                PMSystem.OutputDebugMessage("OfferJob - Get return from StartAudioInputOutput!!!,error code:{0}", nErrorCode);

                if (nErrorCode == (int)PMEnums.PM_ErrorCode.PM_ErrorCode_NoError)
                {
                    PMSystem.OutputDebugMessage("OfferJob - Get return from StartAudioInputOutput Success!!!,error code:{0}", nErrorCode);
                    m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Running;
                }
                else if (nErrorCode < 0)
                {
                    PMSystem.OutputDebugMessage("OfferJob - Get return from StartAudioInputOutput!!!,error code:{0}", nErrorCode);
                    m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;                        
                }
            }));
        }

        void OnStopAudioInputOutputReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // This callback requires ErrorCode in InData and unboxes it straight to int.
                // Success goes to None and a negative code goes back to Running. Any other code
                // leaves the state at Stopping.
                int nErrorCode = (int)InData["ErrorCode"];

                PMSystem.OutputDebugMessage("OfferJob - Get return from StartAudioInputOutput!!!,error code:{0}", nErrorCode);

                if (nErrorCode == (int)PMEnums.PM_ErrorCode.PM_ErrorCode_NoError)
                {
                    PMSystem.OutputDebugMessage("OfferJob - Get return from StartAudioInputOutput Success!!!,error code:{0}", nErrorCode);
                    m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;
                }
                else if (nErrorCode < 0)
                {
                    PMSystem.OutputDebugMessage("OfferJob - Get return from StartAudioInputOutput!!!,error code:{0}", nErrorCode);
                    m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Running;                        
                }
            }));
        }

        /// <summary>
        /// Applies the wireless-conference toggles. If any sharing option is checked, camera
        /// ownership is requested for this host name, then the screen share and the UVC camera are
        /// started as needed. If all options are unchecked, ownership is released. Afterwards,
        /// unchecked options tear down their own parts.
        /// </summary>
        void execWConferenceSettingsSave()
        {
            String joinerId = Dns.GetHostName();

            bool isScreenSharePanelShow = EnumDesktopActiveWindows.IsWindowVisible(m_pServerScreenShareController.GetWindowHandle());

            if (imWebcamSharing.IsChecked == true || imSpeakerPhoneSharing.IsChecked == true || imScreenSharing.IsChecked == true)
            {
                // IsAcquireCamera is reset before the request. The check below sees true only if
                // OnAcquireCamera has already run and set it by then.
                IsAcquireCamera = false;
                Dictionary<String, Object> acquireCameraInput = new Dictionary<string, object>();
                acquireCameraInput["JoinerID"] = joinerId;
                m_CommandAssistant.IssueTo(m_Server.PlaybackController, "AcquireCamera",
                                            acquireCameraInput, OnAcquireCamera, 0, true, false);

                if (IsAcquireCamera == false)
                {
                    // When ownership was not confirmed, the three sharing flags are cleared under
                    // _CheckCameraLock, the button image is reset and the method returns. None of
                    // the start or teardown steps below run.
                    object objCheckLock = _CheckCameraLock;
                    try
                    {
                        System.Threading.Monitor.Enter(objCheckLock);

                        m_Setting.CameraCapture = false;
                        m_Setting.ScreenShare = false;
                        m_Setting.SpeakerPhone = false;
                    }
                    finally
                    {
                        System.Threading.Monitor.Exit(objCheckLock);
                    }

                    imWConference.Source = new BitmapImage(new Uri(System.AppDomain.CurrentDomain.BaseDirectory + "\\UI\\Default\\Buttons\\WConference.png", UriKind.Absolute));
                    return;
                }
                // && binds tighter than ||, so the window opens when screen sharing is checked but
                // not yet active, or when it is marked active but its panel is hidden.
                if (imScreenSharing.IsChecked == true && m_Setting.ScreenShare == false || (m_Setting.ScreenShare == true && isScreenSharePanelShow == false))
                {
                    BelongingsRecordManaged record = m_Server.GetCurrentLoginRecord();
                    this.m_pServerScreenShareController.ShowShareWindow();
                    this.m_pServerScreenShareController.PlayMedia(record);
                }
                // Webcam or speakerphone sharing plugs the RTSP camera item into the UVC
                // controller. RtspCameraRecord comes from OnReturnGetCameraList or AddItemToCbUVC.
                if (imWebcamSharing.IsChecked == true || imSpeakerPhoneSharing.IsChecked == true)
                {
                    UVCDeviceController uvcDeviceController = UVCDeviceController.GetDefaultUVCDeviceController();
                    uvcDeviceController.UVCDevicePlugged(RtspCameraRecord, null);
                }
            }
            else if (imWebcamSharing.IsChecked == false && imSpeakerPhoneSharing.IsChecked == false && imScreenSharing.IsChecked == false)
            {
                Dictionary<String, Object> releaseCameraInput = new Dictionary<string, object>();
                releaseCameraInput["JoinerID"] = joinerId;

                // The release sends the token that OnAcquireCamera stored, so the playback
                // controller can match it to the earlier acquire.
                releaseCameraInput["Token"] = UVCDeviceController.GetDefaultUVCDeviceController().m_CameraToken;

                m_CommandAssistant.IssueTo(m_Server.PlaybackController, "ReleaseCamera",
                                            releaseCameraInput, OnReleaseCamera, 0, true, false);
            }
            // The UVC device is unplugged only when one is active and both webcam and speakerphone
            // are off. This runs after the acquire path too, so a screen-only share drops the
            // camera.
            if ((imWebcamSharing.IsChecked == false) && (imSpeakerPhoneSharing.IsChecked == false))
            {
                UVCDeviceController uvcDeviceController = UVCDeviceController.GetDefaultUVCDeviceController();
                if (uvcDeviceController.ActivatedUVCDevice != null) uvcDeviceController.UVCDevicePlugged(null, null);
            }

            // Media is stopped only if a playback controller exists, but the share window is
            // closed every time screen sharing is off.
            if (imScreenSharing.IsChecked == false)
            {
                if (this.m_pServerScreenShareController.GetPBC() != null)
                {
                    this.m_pServerScreenShareController.StopMedia();                    
                }
                this.m_pServerScreenShareController.CloseShareWindow();
            }
        }

        /// <summary>
        /// Reply to AcquireCamera. Entries are handled one at a time in whatever order InData gives
        /// them. JoinerID decides success or failure and shows a message on the UI thread. Token is
        /// stored on the UVC controller for a later ReleaseCamera.
        /// </summary>
        void OnAcquireCamera(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Console.WriteLine("OnAcquireCamera");

            String loginID = Dns.GetHostName();

            foreach (KeyValuePair<string, object> data in InData)
            {
                if (data.Key.ToString().Equals("JoinerID"))
                {
                    String joinerID = data.Value.ToString();

                    // Success means the owner the server reports is this machine's host name, the
                    // same value execWConferenceSettingsSave sent as JoinerID.
                    if (joinerID.Equals(loginID))
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            // The caption and message are looked up from Functions.ini through the
                            // language service, with the English text as fallback. #Rx# is
                            // replaced by the current login record's name, and the ini file is
                            // disposed before the dialog opens.
                            GetIniFile iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            String caption = GuiService.GetDefaultGuiService().
                                    GetLanuageString(iniFile.GetStrValue("PanelForm", "WARNING", "WARNING"),
                                    "PanelForm", "System Message");

                            String msg = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue("PanelForm", "CAMERA_SUCCESS_WARNING_MSG",
                                                                "CAMERA_SUCCESS_WARNING_MSG"), "PanelForm", "You are hosting #Rx# wireless conferencing now! Launch your conference application and select the #Rx# as the meeting camera or meeting screen.").Replace("#Rx#", m_Server.GetCurrentLoginRecord().m_Name);

                            iniFile.Dispose();

                            // The camera-check timer is paused while the modal box is open, so it
                            // cannot fire during the dialog, and it resumes afterwards.
                            // Dispatcher.Invoke keeps the callback thread waiting until the user
                            // closes the box.
                            if (dispatcherCheckCamera != null) dispatcherCheckCamera.Stop();
                            System.Windows.MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                            if (dispatcherCheckCamera != null) dispatcherCheckCamera.Start();

                            IsAcquireCamera = true;
                        }));

                    }
                    else
                    {
                        this.Dispatcher.Invoke((Action)(() =>
                        {
                            GetIniFile iniFile = new GetIniFile(InitWindow.UiFolder + "\\Functions.ini");
                            String caption = GuiService.GetDefaultGuiService().
                                    GetLanuageString(iniFile.GetStrValue("PanelForm", "WARNING", "WARNING"),
                                    "PanelForm", "System Message");

                            // On failure, #Someone# is replaced with the JoinerID the server
                            // returned, so the user sees who currently holds the camera.
                            String msg = GuiService.GetDefaultGuiService().GetLanuageString(iniFile.GetStrValue("PanelForm", "CAMERA_FAILED_WARNING_MSG",
                                                                    "CAMERA_FAILED_WARNING_MSG"), "PanelForm", "#Someone# is hosting wireless conferencing. Please release the option first.").Replace("#Someone#", joinerID);

                            iniFile.Dispose();

                            if (dispatcherCheckCamera != null) dispatcherCheckCamera.Stop();
                            System.Windows.MessageBox.Show(msg, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                            if (dispatcherCheckCamera != null) dispatcherCheckCamera.Start();

                            IsAcquireCamera = false;
                        }));
                    }
                }
                else if (data.Key.ToString().Equals("Token"))
                {
                    // The token is stored whether or not the JoinerID entry matched, because the
                    // two keys are handled separately.
                    String token = data.Value.ToString();
                    Console.WriteLine("Camera token is {0}", token);

                    UVCDeviceController uvcDeviceController = UVCDeviceController.GetDefaultUVCDeviceController();
                    uvcDeviceController.m_CameraToken = token;
                }
            }
        }
        /// <summary>
        /// Reply to ReleaseCamera. The stored camera token is cleared only when the returned
        /// JoinerID equals this host name. No UI is touched, so no dispatcher is used.
        /// </summary>
        void OnReleaseCamera(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            Console.WriteLine("OnReleaseCamera");
            String loginID = Dns.GetHostName();

            foreach (KeyValuePair<string, object> data in InData)
            {
                if (data.Key.ToString().Equals("JoinerID"))
                {
                    String joinerID = data.Value.ToString();

                    if (joinerID.Equals(loginID))
                    {
                        Console.WriteLine("OnReleaseCamera success");
                        UVCDeviceController uvcDeviceController = UVCDeviceController.GetDefaultUVCDeviceController();
                        uvcDeviceController.m_CameraToken = "";
                    }
                }
            }
        }

        /// <summary>
        /// Builds a TxItem whose name adds a " Camera" or " Desktop" suffix. For example, "Room1"
        /// with isRtspCamera true gives "Room1 Camera". Only RTSP items are stored in
        /// RtspCameraRecord, which execWConferenceSettingsSave later plugs in.
        /// </summary>
        void AddItemToCbUVC(String devicename, bool isRtspCamera = false, BelongingsRecordManaged record = null)
        {
            TxItem tx = new TxItem();
            if (isRtspCamera)
            {
                tx.DeviceName = devicename + " Camera";
            }
            else
            {
                tx.DeviceName = devicename + " Desktop";
            }

            tx.isRtspCamera = isRtspCamera;
            tx.record = record;
            tx.isModeSwith = true;

            if (isRtspCamera)
            {
                RtspCameraRecord = tx;
            }
        }

        /// <summary>
        /// Asks the playback controller for camera and speakerphone availability for this host
        /// name; the answer arrives in OnReturnGetCameraList.
        /// </summary>
        void getCamera()
        {
            String joinerId = Dns.GetHostName();
            
            Dictionary<String, Object> getCameraListInput = new Dictionary<string, object>();
            getCameraListInput["JoinerID"] = joinerId;

            m_CommandAssistant.IssueTo(m_Server.PlaybackController, "GetCameraList",
                                        getCameraListInput, OnReturnGetCameraList, 0, true, false);
        }

        /// <summary>
        /// Reads the GetCameraList and GetSpeakphone flags on the callback thread; a missing key
        /// counts as false. Convert.ToBoolean accepts bools, "True" or "False" strings, and
        /// numbers, where any nonzero value is true.
        /// </summary>
        void OnReturnGetCameraList(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            bool existCamera = false;
            bool existSpeakphone = false;

            foreach (KeyValuePair<string, object> data in InData)
            {
                if (data.Key.ToString().Equals("GetCameraList"))
                {
                    existCamera = System.Convert.ToBoolean(data.Value);
                    IsCameraListExist = existCamera;
                }
                if (data.Key.ToString().Equals("GetSpeakphone"))
                {
                    existSpeakphone = System.Convert.ToBoolean(data.Value);
                    IsSpeakphoneExist = existSpeakphone;
                }
            }
            // m_AlreadyAddCamera makes the RTSP record get built once, when a camera or
            // speakerphone first shows up, and dropped once, when both are gone. For example,
            // replies of (true,false), then (true,true), then (false,false) create the record on
            // the first, leave it on the second and clear it on the third.
            this.Dispatcher.BeginInvoke((Action)(() =>
            {
                if ((existCamera | existSpeakphone) && m_AlreadyAddCamera == false)
                {
                    TxItem tx = new TxItem();
                    tx.DeviceName = m_Server.GetCurrentLoginRecord().m_Name + " Camera";
                    tx.isRtspCamera = true;
                    tx.record = m_Server.GetCurrentLoginRecord();
                    tx.isModeSwith = true;
                    RtspCameraRecord = tx;
                    m_AlreadyAddCamera = true;
                }
                else if ((existCamera == false && existSpeakphone == false) && m_AlreadyAddCamera == true)
                {
                    m_AlreadyAddCamera = false;
                    RtspCameraRecord = null;
                }
            }));
        }
    }
}
