/*
 * Keeps one client connection to a conference service and lets a GUI drive screen-mirror features,
 * full-screen mode and admin conference control over it. The constructor creates a default
 * PMSystem only if none exists yet and posts the desktop support options. Login connects through
 * the player, reads the server's capability flags according to the record's version, and registers
 * command handlers for messages the server sends. Incoming commands and player callbacks arrive on
 * other threads; most are passed to the WPF dispatcher, where they set status properties that
 * raise change events. Blocking calls share m_CMDReturnEvent with their reply handlers, so only
 * one of them can be waiting at any moment.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Forms;

using IxroVo;

using NSSModel;
using DraveRia;

namespace NSSModel
{
    /// <summary>
    /// Login hands this instance to SetGUIDelegate. The handle checks in OnPBCStatusChanged and
    /// OnFeatureStatusChanged then drop any callback that is not for the connection or feature this
    /// instance holds.
    /// </summary>
    public class NSSServer : IPMPBCGUIDelegate
    {
        /// <summary>The State JoinersChanged passes: 0 added, 1 removed.</summary>
        public enum JoinerState { kNSSServer_JoinerState_Join = 0, kNSSServer_JoinerState_Leave = 1 }

        #region serverThreadControl
        // UI Thread
        public Thread m_GuiThread;
        #endregion

        /// <summary>
        /// Counts RetainDocumentShare calls that have not yet been released. The share is started
        /// on the first retain and stopped when the count drops back to exactly zero.
        /// </summary>
        private int m_refDocumentShare = 0;
        /// <summary>
        /// Null whenever no document share is running; it is set only after the server confirms the
        /// start command.
        /// </summary>
        private PMDocumentShareManaged m_DocumentShareFeature = null; 

        /// <summary>
        /// The first instance built becomes the default one. The PMSystem is created here only when
        /// no default exists, and m_bOwnPMS records that, so ReleaseDefaultNSSServer releases only
        /// a system this class created.
        /// </summary>
        public NSSServer(String logPath)
        {
            PMSystem pmSystem = PMSystem.GetDefaultPMSystem();

            // The thread that runs the constructor is recorded as the GUI thread, so the server
            // should be constructed on the UI thread.
            m_GuiThread = Thread.CurrentThread;

            if (pmSystem == null)
            {
                // The domain credentials are put on the static fields before the PMSystem is
                // built, so they are already in place when the new instance reads its settings.
                PMSystem.LanDomainUserName = NSSDefaultSetting.LanDomainUserName;
                PMSystem.LanDomainUserPassword = NSSDefaultSetting.LanDomainUserPassword;
                // The new instance is not stored; the rest of the class reaches it only through
                // GetDefaultPMSystem.
                new PMSystem(logPath);
                m_bOwnPMS = true;
            }

            // A second directly constructed server does not replace the default, but it still
            // posts the support options below.
            if (g_NSSServer == null)
            {
                g_NSSServer = this;
            }

            // A single delegate is kept so that every joiner subscription in OnReturnGetJoinerList
            // and OnAddJoiner, and every unsubscription in OnRemoveJoiner, uses the same handler.
            m_JoinerFeatureIncomingEventHandler = new FeatureIncomingEventHandler(OnJoinersFeatureIncoming);

            NotificationManagerManaged nm = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> paras = new Dictionary<string, object>();

            // The option mask starts at 3895. Bit 8192 is added only when both mirror settings are
            // 0 and the OS version is 6.2 or later. For example, version 6.1 keeps 3895, while
            // 6.2, 6.3 or 10.0 send 3895 | 8192 = 12087.
            uint option = 3895;
            OperatingSystem osInfo = System.Environment.OSVersion;           

            Setting = AppSetting.GetDefaultSetting();
            if (Setting.MirrorMode == 0 && Setting.MirrorDisplay == 0)
            {
                // Major 6 needs minor 2 or higher. Any major above 6 passes through the else-if
                // branch, whatever its minor number.
                if (osInfo.Version.Major == 6 && osInfo.Version.Minor >= 2)
                {
                    option |= 8192;
                }
                else if (osInfo.Version.Major > 6)
                {
                    option |= 8192;
                }                
            }

            // The mask is boxed as a uint under the key "VALUE" and posted once, at construction;
            // later changes to the settings do not post it again.
            paras.Add("VALUE", option);
            nm.PostNotification("PM_Desktop_SupportOptions", paras);
        }

        /// <summary>
        /// Returns whatever the current default system is. This can be null after
        /// ReleaseDefaultNSSServer, and it need not be the system this server created.
        /// </summary>
        public PMSystem GetPMSystem()
        {
            return PMSystem.GetDefaultPMSystem();
        }

        /// <summary>
        /// Creates the default server lazily with a null log path. The constructor already assigns
        /// g_NSSServer when it is empty, so the assignment here only repeats that.
        /// </summary>
        public static NSSServer GetDefaultNSSServer()
        {
            if (g_NSSServer != null)
                return g_NSSServer;

            g_NSSServer = new NSSServer(null);
            return g_NSSServer;
        }

        /// <summary>
        /// Releases the PMSystem only if the default server created it. The static reference is
        /// cleared in every case; no logout is performed here.
        /// </summary>
        public static void ReleaseDefaultNSSServer()
        {
            if (g_NSSServer != null && g_NSSServer.m_bOwnPMS)
            {
                PMSystem.ReleaseDefaultPMSystem();
            }

            g_NSSServer = null;
        }

        /* Connection Status */
        /*******************************************************/
        public delegate void ConnectStatusChangedEventHandler(Object Sender, int oldValue, int newValue);
        /// <summary>
        /// Raised synchronously on whichever thread assigns ConnectStatus: the Login or Logout
        /// caller, or the GUI thread when a dropped connection is torn down.
        /// </summary>
        public event ConnectStatusChangedEventHandler ConnectStatusChanged;

        /// <summary>
        /// Login proceeds only from Out, and Logout only from In. LoginProgress and LogoutProgress
        /// exist only inside those two calls.
        /// </summary>
        private int m_ConnectStatus = (int)ConnectionState.kNSSServer_Out;

        public int ConnectStatus
        {
            get { return m_ConnectStatus; }
            set 
            { 
                // Assigning the current value again raises nothing, so listeners see only real
                // transitions, each with its old and new values.
                if (m_ConnectStatus == value)
                    return;

                int oldValue = m_ConnectStatus;
                m_ConnectStatus = value;
                if (ConnectStatusChanged != null)
                {
                    ConnectStatusChanged.Invoke(this, oldValue, value);
                }
            }
        }
        /*******************************************************/
        /* Connection Status */

        /* Feature Status */
        /*******************************************************/
        public event FeatureStatusChangedEventHandler FeatureStatusChanged;
        
        /// <summary>
        /// None is the only state from which StartFeatureSelf and Logout proceed, and the state the
        /// feature returns to after a stop or a failed start.
        /// </summary>
        private int m_FeatureStatue = (int)FeatureState.kNSSServer_FeatureState_None;

        /*
        NSSServer_FeatureStatus_StandBy        = 5,
        NSSServer_FeatureStatus_Starting       = 1,
        NSSServer_FeatureStatus_Running        = 2,
        NSSServer_FeatureStatus_Suspend        = 3,
        NSSServer_FeatureStatus_Stopping       = 4
        */
        public int FeatureStatus
        {
            get { return m_FeatureStatue; }
            set
            {
                if (m_FeatureStatue == value)
                    return;

                int oldValue = m_FeatureStatue;
                m_FeatureStatue = value;

                // The event runs synchronously. A handler reacting to Preparing or Stopping can
                // therefore call CancelOperation, and StartFeatureSelf or StopFeatureSelf sees the
                // error code as soon as the setter returns.
                if (FeatureStatusChanged != null)
                {
                    FeatureStatusChanged.Invoke(this, oldValue, value);
                }
            }
        }
        /*******************************************************/
        /* Feature Status */
        
        /* FullScreen Status */
        /*******************************************************/
        public event FullScreenStatusChangedEventHandler FullScreenStatusChanged;
        
        /// <summary>
        /// Holds the value FullScreenStatus had before its last change. Assigning
        /// OldFullScreenStatus directly raises no event.
        /// </summary>
        private int m_OldFullScreenStatus = (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal;
        public int OldFullScreenStatus
        {
            get { return m_OldFullScreenStatus; }
            set
            {
                if (m_OldFullScreenStatus == value)
                    return;

                m_OldFullScreenStatus = value;
            }
        }

        private int m_FullScreenStatus = (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal;
        /*
        NSSServer_FullScreenStatus_None       = 0,
        NSSServer_FullScreenStatus_Exist      = 1
        */
        public int FullScreenStatus
        {
            get { return m_FullScreenStatus; }
            set
            {
                if (m_FullScreenStatus == value)
                    return;

                // The old value is saved into m_OldFullScreenStatus before the new one is stored,
                // so a FullScreenStatusChanged handler can read both.
                int oldValue = m_FullScreenStatus;

                m_OldFullScreenStatus = oldValue;

                m_FullScreenStatus = value;

                if (FullScreenStatusChanged != null){
                    FullScreenStatusChanged.Invoke(this, oldValue, value);
                }
            }
        }
        /*******************************************************/
        /* FullScreen Status */
        
        /* Control Mode */
        /*******************************************************/
        public delegate void ControlModeChangedEventHandler(Object Sender, int oldValue, int newValue);
        public event ControlModeChangedEventHandler ControlModeChanged;

        /// <summary>
        /// Reset to Basic by every Login before the connection is made, and again afterwards unless
        /// an admin already exists and MixMode is off.
        /// </summary>
        private int m_CurrentControlMode = (int)ControlMode.kNSSServer_Mode_Basic;

        public int CurrentControlMode
        {
            get { return m_CurrentControlMode; }
            set
            {
                if (m_CurrentControlMode == value)
                    return;

                int oldValue = m_CurrentControlMode;

                m_CurrentControlMode = value;
                if (ControlModeChanged != null)
                {
                    ControlModeChanged.Invoke(this, oldValue, value);
                }
            }
        }

        /// <summary>
        /// True only while this client holds the admin role: it is set by a successful
        /// EnableConferenceControl and cleared by Login, DisableConferenceControl, a failed enable,
        /// and the server's mode-change commands.
        /// </summary>
        private bool m_isAdm = false;
        /// <summary>
        /// Read only at login, and only from servers of version 1.2 or later. While it is true,
        /// EnableConferenceControl returns -1 without sending anything.
        /// </summary>
        private bool m_isConferenceControlDisable = false;
        public bool isAdm
        {
            get { return m_isAdm; }
            set
            {
                m_isAdm = value;
            }
        }

        public bool isConferenceControlDisable
        {
            get { return m_isConferenceControlDisable; }
        }

        /// <summary>
        /// Filled at login from the IsAdminExist property, or for servers older than 1.0 from the
        /// CheckAdminExist reply.
        /// </summary>
        private bool m_bWorkingAdmExist = false;
        /// <summary>
        /// The setter discards the value, so only Login and OnCheckAdminExistReturn change the
        /// flag.
        /// </summary>
        public bool isAdminExist
        {
            get{ return m_bWorkingAdmExist;}
            set {}
        }

        /// <summary>
        /// Read only from servers of version 2.0 or later; for older ones it stays false after
        /// Login clears it.
        /// </summary>
        private bool m_isRxControlBackChannel = false;
        public bool isRxControlBackChannel
        {
            get { return m_isRxControlBackChannel; }
        }
        /// <summary>
        /// When false, Login rejects any record older than 2.0 with kPM_Player_ForbiddenConn before
        /// changing any state.
        /// </summary>
        public bool AllowConnectFormerRx = true;
        /*******************************************************/
        /* Control Mode */

        /* Joiners */
        /*******************************************************/
        public delegate void JoinersChangedEventHandler(Object Sender, int State, Dictionary<String, Object> changeList);
        /// <summary>
        /// OnAddJoiner and OnRemoveJoiner invoke this directly, only with a non-empty list; the
        /// State values are those of JoinerState.
        /// </summary>
        public event JoinersChangedEventHandler JoinersChanged;

        /// <summary>
        /// Raised by BeforeFeatureStart when a screen mirror starts with no current feature. A
        /// handler can return its own NSSFeature through the ref argument; if it leaves it null, a
        /// plain NSSFeature is created.
        /// </summary>
        public event FeatureIncomingEventHandler FeatureIncoming;
        /// <summary>
        /// Receives each joiner's FeatureIncoming through OnJoinersFeatureIncoming, with the joiner
        /// as Sender.
        /// </summary>
        public event FeatureIncomingEventHandler JoinerFeatureIncoming;
        /*******************************************************/
        /* Joiners */

        private NSSFeature m_CurrentFeature = null;
        /// <summary>
        /// Set by StartFeatureSelf or BeforeFeatureStart. Cleared when a start fails or a mirror
        /// stop is handled; the public setter changes only the reference, not its server link.
        /// </summary>
        public NSSFeature CurrentFeature
        {
            get { return m_CurrentFeature; }
            set { m_CurrentFeature = value; }
        }
        
        /// <summary>
        /// Receives by ref the job created by the last IssueJobTo. Each feature and full-screen
        /// call nulls it before issuing a new job.
        /// </summary>
        private PMJobManaged m_pWorkingJob = null;
        /// <summary>
        /// Holds the result of the last Set_Attributes reply, which OnSetAttrReturn sets to 1 when
        /// the server reports a first authentication.
        /// </summary>
        private int m_WorkingCallError = 0;
        /// <summary>
        /// True only when this instance created the PMSystem; it controls whether
        /// ReleaseDefaultNSSServer releases it.
        /// </summary>
        private bool m_bOwnPMS = false;
        static private NSSServer g_NSSServer;

        /// <summary>
        /// Null whenever no login is active. Its owner ID is the joiner ID that the feature
        /// commands send.
        /// </summary>
        private BelongingsRecordManaged m_CurrentLoginRecord = null;
        /// <summary>
        /// Kept across Logout so that Relogin can reconnect with the same record object.
        /// </summary>
        private BelongingsRecordManaged m_LastLoginRecord = null;

        /// <summary>
        /// The joiner whose ID matches the login owner ID. It is found only when the joiner list is
        /// loaded, and StartFullScreen, StopFullScreen and OnUpdateAdmUIFullScreen read its
        /// JoinerID.
        /// </summary>
        private NSSJoiner m_Self = null;
        private FeatureIncomingEventHandler m_JoinerFeatureIncomingEventHandler = null;

        /// <summary>
        /// Set by OnPBCStatusChanged when the connection stops during LogoutProgress; Logout waits
        /// on it.
        /// </summary>
        private AutoResetEvent m_LogoutCompleteEvent = new AutoResetEvent(false);
        /// <summary>
        /// Shared by every blocking command: the caller resets it, sends a command with a reply
        /// handler, and waits. The handler stores the result and sets it, so only one such wait can
        /// be in progress at a time.
        /// </summary>
        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        /// <summary>
        /// Maps joiner IDs to NSSJoiner objects. It is filled only while this client is admin, and
        /// cleared on disable, on a failed enable and at teardown.
        /// </summary>
        private Dictionary<String, object> m_Joiners = new Dictionary<string, object>();
        private PBCCommandAssistant m_CommandAssistant  = new PBCCommandAssistant();

        /// <summary>
        /// Written by CancelOperation when no joiner operation is running. StartFeatureSelf and
        /// StopFeatureSelf zero it before a status change and check it afterwards.
        /// </summary>
        private int m_OperationError = 0;
        /// <summary>
        /// Non-null only during StartJoinerFeature or StopJoinerFeature, so that a CancelOperation
        /// made meanwhile reaches that joiner.
        /// </summary>
        private NSSJoiner m_WorkingJoiner = null;
        private AppSetting Setting;

        /// <summary>
        /// Read only during Login; changing it later takes effect at the next login.
        /// </summary>
        public Boolean CreatedHandleNotifyDSSession = true;

        private delegate void SetModeContextInGUIThread(int controlMode, bool bAdm);
        private delegate void SetOutContextInGUIThread();

        /* Start Feature Request */
        /*******************************************************/
        public delegate void StartFeatureRequestEventHandler(Object Sender, UInt32 FeatureID);
        /// <summary>
        /// Raised on the GUI thread through BeginInvoke when the server sends NS_CMD_Replay; the
        /// argument is the received FeatureID, or 0 if none was sent.
        /// </summary>
        public event StartFeatureRequestEventHandler StartFeatureRequest;

        private delegate void StartFeatureRequestInGUIThread(UInt32 FeatureID);
        private void execStartFeatureRequestInGUIThread(UInt32 FeatureID)
        {
            StartFeatureRequest.Invoke(this, FeatureID);
        }

        /*******************************************************/
        /* Start Feature Request */

        /* Document Share Event*/
        /*******************************************************/
        public delegate void DocumentShareEventHandler(Object Sender, int Type, String FromJoiner, UInt32 SessionID, int FileCount, List<string> FilePathes);
        /// <summary>
        /// Raised on the GUI thread for document share sessions the server announces; for a stop,
        /// FileCount is 0 and FilePathes is null.
        /// </summary>
        public event DocumentShareEventHandler DocumentShareEvent;

        /// <summary>
        /// Sends only the new password, under the key "Password". Any nonzero result from IssueTo
        /// becomes -1.
        /// </summary>
        public int ChangeAdminPassword(String oldPassword, String newPassword)
        {
            Dictionary<String, Object> datain = new Dictionary<String, Object>();
            datain["Password"] = newPassword;

            if (m_CommandAssistant.IssueTo(m_CSPBC, "SetAdminPassword", datain, 0, false, false) == 0)
                return 0;
            return -1;
        }

        /// <summary>
        /// Sends an empty request; any nonzero result from IssueTo becomes -1.
        /// </summary>
        public int ResetAdminPassword()
        {
            Dictionary<String, Object> datain = new Dictionary<String, Object>();

            if (m_CommandAssistant.IssueTo(m_CSPBC, "ResetAdminPassword", datain, 0, false, false) == 0)
                return 0;
            return -1;
        }

        /// <summary>
        /// The first caller starts the share and blocks, with no timeout, until
        /// OnStartDocumentShareReturn replies; later callers only raise the count. For example, two
        /// retains leave the count at 2, and the share stops only after the second release.
        /// </summary>
        public PMDocumentShareManaged RetainDocumentShare()
        {
            if (m_DocumentShareFeature == null)
            {                
                Dictionary<String, Object> param = new Dictionary<string, object>();
                param["Type"] = 0;

                // Cleared so that only the ErrorCode from this reply decides the outcome.
                m_WorkingResult = 0;
                m_CMDReturnEvent.Reset();

                // If the command cannot be sent no reply will arrive, so the method returns null
                // before waiting and the count is unchanged.
                if (!PlaybackController.Command("PM_PBC_CMD_StartDocumentShare", param, OnStartDocumentShareReturn))
                    return null;
                NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

                // A negative ErrorCode aborts the start: no feature object is created and the
                // count stays as it was.
                if (m_WorkingResult < 0)
                    return null;

                m_DocumentShareFeature = new PMDocumentShareManaged();
                // The feature is bound only after the server has confirmed the start.
                PlaybackController.BindFeature("PM_FEATURE_DocumentShare", m_DocumentShareFeature);
            }

            m_refDocumentShare++;
            return m_DocumentShareFeature;
        }

        /// <summary>
        /// The stop command goes out only when the count returns to exactly zero. It is not waited
        /// for, so its reply is not handled: it must not signal the event that the next blocking
        /// command waits on.
        /// </summary>
        public void ReleaseDocumentShare()
        {
            // The count is decremented on every call, so each release has to match a retain that
            // returned a non-null feature.
            m_refDocumentShare--;
            if (m_refDocumentShare == 0)
            {
                Dictionary<String, Object> param = new Dictionary<string, object>();
                param["Type"] = 0;

                m_WorkingResult = 0;

                PlaybackController.Command("PM_PBC_CMD_StopDocumentShare", param, null);

                // Cleared so that the next RetainDocumentShare sends a new start command.
                m_DocumentShareFeature = null;
            }
        }
        /*******************************************************/
        /* Document Share Event*/

        void OnStartDocumentShareReturn(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            // The result is stored before the event is set, so the waiting thread reads the value
            // from this reply.
            m_WorkingResult = (int)InData["ErrorCode"];
            m_CMDReturnEvent.Set();            
        }


        /// <summary>
        /// Null before Login and after teardown.
        /// </summary>
        public PMPBCManaged PlaybackController
        {
            get { return m_CSPBC; }
        }

        /// <summary>
        /// Runs only for servers older than 1.0, as the reply to the CheckAdminExist command Login
        /// sends.
        /// </summary>
        private void OnCheckAdminExistReturn(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Console.WriteLine("Check Admin Exist return");
            m_bWorkingAdmExist = (bool)InData["AdminExist"];
        }

        /* ***** NSSServer 2.0 control mode change ********/

        /* Need to change control mode to Conference Ctrl mode by admin in flow */
        private void OnChangeToConfCtrl(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            // Does nothing when there is no WPF Application. Dispatcher.Invoke blocks this handler
            // until the GUI thread has applied control mode 1 and cleared the admin flag.
            if (System.Windows.Application.Current == null)
                return;

            System.Windows.Application.Current.Dispatcher.Invoke(
                                                    new NSSServer.SetModeContextInGUIThread(execSetModeContextInGUIThread),
                                                    new object[]{1, false});            
        }
        /// <summary>
        /// Same as OnChangeToConfCtrl, except that it applies control mode 0.
        /// </summary>
        private void OnChangeToNormal(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            if (System.Windows.Application.Current == null)
                return;

            System.Windows.Application.Current.Dispatcher.Invoke(
                                                    new NSSServer.SetModeContextInGUIThread(execSetModeContextInGUIThread),
                                                    new object[] { 0, false});
        }

        /// <summary>
        /// The FeatureID defaults to 0 when the command has none. BeginInvoke queues the event and
        /// returns without waiting for it to run.
        /// </summary>
        private void OnStartFeatureRequest(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            if (System.Windows.Application.Current == null)
                return;

            UInt32 FeatureID = 0;

            if (InData.ContainsKey("FeatureID"))
            {
                FeatureID = Convert.ToUInt32(InData["FeatureID"]);
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new NSSServer.StartFeatureRequestInGUIThread(execStartFeatureRequestInGUIThread),
                                                                        new object[] { FeatureID });


        }

        /// <summary>
        /// Runs on the thread that delivers the command, without dispatching. It acts only on State
        /// 1004 while the feature status is not None, and then sends a stop for CurrentFeature
        /// without waiting for a reply.
        /// </summary>
        private void OnCheckPresentState(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            if (System.Windows.Application.Current == null)
                return;

            Int32 State;
            if (InData.ContainsKey("State") == true)
            {
                State = Convert.ToInt32(InData["State"]);
            }
            else
            {
                return;
            }

            if (State == 1004 && FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_None)
            {
                Dictionary<string, object> param = new Dictionary<string, object>();
                param["FeatureID"] = NSSFeature.TranslateFeatureID(CurrentFeature.m_FeatureID);

                m_CSPBC.Command("PM_PBC_CMD_StopFeature", param, null);               
            }
        }

        /* ***** NSSServer 2.0 control mode change ********/

        private void execSetModeContextInGUIThread(int controlMode, bool bAdm)
        {
            // ControlModeChanged fires here on the GUI thread, before isAdm is updated.
            CurrentControlMode = controlMode;
            isAdm = bAdm;
        }

        /* *******            login                ******/
        public PMPlayerError   Login(BelongingsRecordManaged record)
        {
            // Any state other than Out, including a login or logout already in progress, returns
            // Busy without touching anything.
            if (m_ConnectStatus != (int)ConnectionState.kNSSServer_Out)
                return PMPlayerError.kPM_Player_Error_Busy;
            // Version gating happens before any state changes, so a rejected record leaves
            // ConnectStatus at Out.
            if (!this.AllowConnectFormerRx) {
                if (record.IsVersionLessThan(2, 0)) {
                    return PMPlayerError.kPM_Player_ForbiddenConn;
                }
            }
            // Requires a default PMSystem to exist, since its player is dereferenced directly.
            PMPlayerManaged player = PMSystem.GetDefaultPMSystem().m_PMPlayer;

            # region Login 1
           
            // The caller's record object is changed in place: port 6618 and wanted feature 128 are
            // written into it before connecting, and the same object is kept for Relogin.
            record.m_bValid = true;
            record.m_Port = 6618;
            record.m_WantedFeature = 128;

            // Listeners see Out, then LoginProgress, then either In or, if the connection fails,
            // Out again.
            ConnectStatus = (int)ConnectionState.kNSSServer_LoginProgress;

            CurrentControlMode = (int)ControlMode.kNSSServer_Mode_Basic;
            isAdm = false;

            PMPBCManaged CSPBC = null;
            // On success the player fills CSPBC through the ref argument.
            PMPlayerError err = player.Connect(record, "PBC_ConferenceService", ref CSPBC); // Login (server connection)

            if (!(err == PMPlayerError.kPM_Player_Error_NoError))
            {
                ConnectStatus = (int)ConnectionState.kNSSServer_Out;
                return err;
            }

            // The handle is kept so OnPBCStatusChanged can recognise callbacks for this
            // connection; SetGUIDelegate routes player callbacks to this object.
            m_CSPBC = CSPBC;
            m_CSPBC.SetGUIDelegate(this);
            m_hCSPBC = m_CSPBC.GetHandle();

            #endregion

            m_CurrentLoginRecord = record;
            m_LastLoginRecord = record;

            Dictionary<String, Object> param = new Dictionary<string, object>();

            // Cleared so the previous session's flags do not carry into the probes below.
            m_bWorkingAdmExist = false;
            m_isRxControlBackChannel = false;
            m_isConferenceControlDisable = false;

            // Which probes run depends on the record's version. A 2.1 record reads the
            // back-channel flag, then the conference-control and admin flags. A 1.1 record reads
            // only IsAdminExist. A 0.9 record sends CheckAdminExist instead.
            if (record.IsVersionGreaterThan_EqualTo(2, 0))
            {
                // The default is false, so if GetProperty leaves the value untouched the flag
                // stays cleared.
                object flag = false;
                m_CSPBC.GetProperty("IsRxControlBackChannel", ref flag);
                if ((bool)flag)
                {
                    m_isRxControlBackChannel = true;
                }
            }

            if (record.IsVersionGreaterThan_EqualTo(1, 2))
            {
                object isConferenceControlDisable = false;
                m_CSPBC.GetProperty("IsConferenceControlDisable", ref isConferenceControlDisable);
                if ((bool)isConferenceControlDisable)
                {
                    m_isConferenceControlDisable = true;
                }

                object isAdminExist = false;
                m_CSPBC.GetProperty("IsAdminExist", ref isAdminExist);
                if ((bool)isAdminExist)
                {
                    m_bWorkingAdmExist = true;
                }
            }
            else if (record.IsVersionGreaterThan_EqualTo(1, 0))
            {
                object isAdminExist = false;
                m_CSPBC.GetProperty("IsAdminExist", ref isAdminExist);
                if ((bool)isAdminExist)
                {
                    m_bWorkingAdmExist = true;
                }
            }

            else if (m_CommandAssistant.IssueTo(m_CSPBC, "CheckAdminExist", param, OnCheckAdminExistReturn, 0, true, false) != 0)
            {
                // A failed check is only logged; m_bWorkingAdmExist stays false, so login
                // continues in Basic mode.
                Console.WriteLine("issue command check admin exist failed!!!");
            }

            // Login starts in ConferenceControl only when an admin already exists and MixMode is
            // off. isAdm is false either way; this client becomes admin only through
            // EnableConferenceControl.
            if (!Setting.MixMode && m_bWorkingAdmExist == true)
            {
                CurrentControlMode = (int)ControlMode.kNSSServer_Mode_ConferenceControl;
                isAdm = false;
            }
            else
            {
                CurrentControlMode = (int)ControlMode.kNSSServer_Mode_Basic;
                isAdm = false;
            }            

            // Each handle is kept so that teardown can remove it under the same command name it
            // was added with.
            cmdHandleChangeToConfCtrl = m_CSPBC.AddCommandHandler("ChangeToConfCtrl", OnChangeToConfCtrl);
            cmdHandleChangeToNormal = m_CSPBC.AddCommandHandler("ChangeToNormal", OnChangeToNormal);
            cmdHandleStartFeatureRequest = m_CSPBC.AddCommandHandler("NS_CMD_Replay", OnStartFeatureRequest);

            // The document share handlers are registered only when the flag is set at login time;
            // teardown removes only handles that are non-null.
            if (CreatedHandleNotifyDSSession == true)
            {
                cmdHandleNotifyDSSessionStarted = m_CSPBC.AddCommandHandler("NotifyDS_ShareSessionStarted", OnNotifyDSSessionStarted);
                cmdHandleNotifyDSSessionStopped = m_CSPBC.AddCommandHandler("NotifyDS_ShareSessionStopped", OnNotifyDSSessionStopped);
            }

            cmdHandleCheckPresentState = m_CSPBC.AddCommandHandler("NSS_CMD_CheckPresentState", OnCheckPresentState);

            // In is set last, so ConnectStatusChanged handlers run after all flags and command
            // handlers are in place.
            FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_None;
            ConnectStatus = (int)ConnectionState.kNSSServer_In;

            // With this subscription, changes to the display settings resize a running screen
            // mirror through SystemEvents_DisplaySettingsChanged.
            Microsoft.Win32.SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;

            return PMPlayerError.kPM_Player_Error_NoError;
        }

        /// <summary>
        /// Reconnects with the record from the last login, which Logout moves out of
        /// m_CurrentLoginRecord. It fails only when no login has ever succeeded.
        /// </summary>
        public PMPlayerError   Relogin()
        {
            if (m_LastLoginRecord == null)
                return PMPlayerError.kPM_Player_Error_ParameterNoRecord;

            return Login(m_LastLoginRecord);
        }

        /// <summary>
        /// Returns silently unless the client is logged in and no feature is active. It blocks the
        /// calling thread, with no timeout, until the player reports the connection as Stopped.
        /// </summary>
        public void            Logout()
        {
            if (m_ConnectStatus != (int)ConnectionState.kNSSServer_In)
                return;

            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_None)
                return;
            
            // LogoutProgress has to be set before Disconnect, because OnPBCStatusChanged checks it
            // to signal this wait directly instead of dispatching to the GUI thread. Dispatching
            // there could stall if Logout is blocking that thread.
            ConnectStatus = (int)ConnectionState.kNSSServer_LogoutProgress;

            PMSystem.GetDefaultPMSystem().m_PMPlayer.Disconnect(m_CSPBC);

            m_LogoutCompleteEvent.WaitOne();

            // Teardown runs on the calling thread: command handlers are removed, the joiners are
            // cleared and the status becomes Out.
            execSetOutContextInGUIThread();
            m_LastLoginRecord = m_CurrentLoginRecord;
            m_CurrentLoginRecord = null;
        }

        public BelongingsRecordManaged GetCurrentLoginRecord()
        {
            return m_CurrentLoginRecord;
        }

        private void execSetOutContextInGUIThread()
        {
            // The assistant's wait is cancelled first, before ConnectStatus becomes Out and
            // listeners react.
            m_CommandAssistant.CancelWait();

            // Out is raised while m_CSPBC is still set and the handlers are still registered.
            ConnectStatus = (int)ConnectionState.kNSSServer_Out;

            // command handler
            if (cmdHandleChangeToConfCtrl != null)
            {
                // Each handler is removed only if it is registered and then nulled, so teardown
                // also removes the admin handlers left from conference control, and a second
                // teardown skips every one of them.
                m_CSPBC.RemoveCommandHandler("ChangeToConfCtrl", cmdHandleChangeToConfCtrl);
                cmdHandleChangeToConfCtrl = null;
            }
            if (cmdHandleChangeToNormal != null)
            {
                m_CSPBC.RemoveCommandHandler("ChangeToNormal", cmdHandleChangeToNormal);
                cmdHandleChangeToNormal = null;
            }
            if (cmdHandleAddJoiner != null)
            {
                m_CSPBC.RemoveCommandHandler("AddJoiner", cmdHandleAddJoiner);
                cmdHandleAddJoiner = null;
            }
            if (cmdHandleRemoveJoiner != null)
            {
                m_CSPBC.RemoveCommandHandler("RemoveJoiner", cmdHandleRemoveJoiner);
                cmdHandleRemoveJoiner = null;
            }
            if (cmdHandleUpdateAdmUIPlay != null)
            {
                m_CSPBC.RemoveCommandHandler("UpdateAdmUIPlay", cmdHandleUpdateAdmUIPlay);
                cmdHandleUpdateAdmUIPlay = null;
            }
            if (cmdHandleUpdateAdmUIStop != null)
            {
                m_CSPBC.RemoveCommandHandler("UpdateAdmUIStop", cmdHandleUpdateAdmUIStop);
                cmdHandleUpdateAdmUIStop = null;
            }
            if (cmdHandleStartFeatureRequest != null)
            {
                m_CSPBC.RemoveCommandHandler("NS_CMD_Replay", cmdHandleStartFeatureRequest);
                cmdHandleStartFeatureRequest = null;
            }
            if (cmdHandleNotifyDSSessionStarted != null)
            {
                m_CSPBC.RemoveCommandHandler("NotifyDS_ShareSessionStarted", cmdHandleNotifyDSSessionStarted);
                cmdHandleNotifyDSSessionStarted = null;
            }
            if (cmdHandleNotifyDSSessionStopped != null)
            {
                m_CSPBC.RemoveCommandHandler("NotifyDS_ShareSessionStopped", cmdHandleNotifyDSSessionStopped);
                cmdHandleNotifyDSSessionStopped = null;
            }            
            if (cmdHandleUpdateAdmUIFullScreen != null)
            {
                m_CSPBC.RemoveCommandHandler("UpdateAdmUIFullScreen", cmdHandleUpdateAdmUIFullScreen);
                cmdHandleUpdateAdmUIFullScreen = null;
            }
            if (cmdHandleCheckPresentState != null)
            {
                m_CSPBC.RemoveCommandHandler("NSS_CMD_CheckPresentState", cmdHandleCheckPresentState);
                cmdHandleCheckPresentState = null;
            }

            // Dropping both references makes OnPBCStatusChanged ignore any later callbacks, and
            // makes feature calls return early.
            if (m_CSPBC != null)
            {
                m_CSPBC = null;
                m_hCSPBC = null;
            }

            m_Joiners.Clear();
        }
        /* ******* login ******/

        /* *****      EnableConferenceControl      ******/
        /* *****     DisableConferenceControl      ******/
        public int   EnableConferenceControl(String UserName, String Pwd)
        {
            // A server that reported conference control as disabled is refused before any other
            // check.
            if (m_isConferenceControlDisable == true)
                return -1;

            // If conference control is already on, nothing is sent: the result is 0 when this
            // client is the admin and -1 otherwise.
            if (m_CurrentControlMode != (int)ControlMode.kNSSServer_Mode_Basic)
            {
                if (isAdm == true)
                    return 0;
                else
                    return -1;
            }

            Dictionary<string,object> param = new Dictionary<string,object>();

            // MixMode requests the Mix role, otherwise the Adm role; the user name and password go
            // in the same Set_Attributes request.
            if (Setting.MixMode == true)
            {
                param["RoleType"] = (int)NSSRoleType.kNSSRoleType_Mix;
            }
            else
            {
                param["RoleType"] = (int)NSSRoleType.kNSSRoleType_Adm;
            }

            param["UserName"] = UserName;
            param["Password"] = Pwd;

            // Preset to -1 so that, if the command cannot be sent and no wait happens, the later
            // checks read it as a failure.
            m_WorkingCallError = -1;

            m_CMDReturnEvent.Reset();
            // Blocks with no timeout until OnSetAttrReturn signals, once the command is issued.
            if (m_CSPBC.Command("PM_PBC_CMD_Set_Attributes",
                        param,
                        OnSetAttrReturn))
                NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            // Without MixMode a negative reply ends the call, with no handlers added. With MixMode
            // the method goes on even after a negative reply and may return that negative code at
            // the end.
            if (Setting.MixMode == false && m_WorkingCallError < 0)
                return m_WorkingCallError;


            // The admin command handlers are registered before GetJoinerList is sent.
            cmdHandleAddJoiner = m_CSPBC.AddCommandHandler("AddJoiner", OnAddJoiner);

            cmdHandleRemoveJoiner = m_CSPBC.AddCommandHandler("RemoveJoiner", OnRemoveJoiner);

            cmdHandleUpdateAdmUIPlay = m_CSPBC.AddCommandHandler("UpdateAdmUIPlay", OnUpdateAdmUIPlay);

            cmdHandleUpdateAdmUIStop = m_CSPBC.AddCommandHandler("UpdateAdmUIStop", OnUpdateAdmUIStop);

            cmdHandleUpdateAdmUIFullScreen = m_CSPBC.AddCommandHandler("UpdateAdmUIFullScreen", OnUpdateAdmUIFullScreen);

            // The joiner list and m_Self are cleared so that OnReturnGetJoinerList can rebuild
            // them from the server's reply.
            isAdm = true;
            m_Joiners.Clear();
            m_Self = null;

            Dictionary<string, object> param1 = new Dictionary<string, object>();

            // If the list request fails, the role is set back to Basic and the admin state is
            // undone, and the method returns -1. If that Set_Attributes reply is itself negative,
            // its code is returned, with the handlers still registered and isAdm still true.
            if (m_CommandAssistant.IssueTo(m_CSPBC, "GetJoinerList", param1, OnReturnGetJoinerList, 0, true, false) != 0)
            {
                Console.WriteLine("issue command failed!!!");
                // Exit Admin
                param = new Dictionary<string, object>();
                param["RoleType"] = (int)NSSRoleType.kNSSRoleType_Basic;
                m_CMDReturnEvent.Reset();
                if (m_CSPBC.Command("PM_PBC_CMD_Set_Attributes",
                            param,
                            OnSetAttrReturn))
                    NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

                if (m_WorkingCallError < 0)
                    return m_WorkingCallError;

                if (cmdHandleAddJoiner != null)
                {
                    m_CSPBC.RemoveCommandHandler("AddJoiner", cmdHandleAddJoiner);
                    cmdHandleAddJoiner = null;
                }

                if (cmdHandleRemoveJoiner != null)
                {
                    m_CSPBC.RemoveCommandHandler("RemoveJoiner", cmdHandleRemoveJoiner);
                    cmdHandleRemoveJoiner = null;
                }

                if (cmdHandleUpdateAdmUIPlay != null)
                {
                    m_CSPBC.RemoveCommandHandler("UpdateAdmUIPlay", cmdHandleUpdateAdmUIPlay);
                    cmdHandleUpdateAdmUIPlay = null;
                }
                if (cmdHandleUpdateAdmUIStop != null)
                {
                    m_CSPBC.RemoveCommandHandler("UpdateAdmUIStop", cmdHandleUpdateAdmUIStop);
                    cmdHandleUpdateAdmUIStop = null;
                }
                if (cmdHandleUpdateAdmUIFullScreen != null)
                {
                    m_CSPBC.RemoveCommandHandler("UpdateAdmUIFullScreen", cmdHandleUpdateAdmUIFullScreen);
                    cmdHandleUpdateAdmUIFullScreen = null;
                }

                m_Joiners.Clear();
                m_Self = null;
                isAdm = false;                

                return -1;
            }

            // On success the mode becomes ConferenceControl. The return value is the
            // Set_Attributes result: for example 0, 1 after a first authentication, or a negative
            // code in MixMode.
            CurrentControlMode = (int)ControlMode.kNSSServer_Mode_ConferenceControl;

            return m_WorkingCallError;
        }

        /// <summary>
        /// Does not check isAdm. Unlike the enable path, it returns -1 straight away when the
        /// command cannot be sent.
        /// </summary>
        public int  DisableConferenceControl()
        {
            if (m_CurrentControlMode != (int)ControlMode.kNSSServer_Mode_ConferenceControl)
                return -1;

            Dictionary<string, object> param = new Dictionary<string, object>();

            param["RoleType"] = (int)NSSRoleType.kNSSRoleType_Basic;

            m_CMDReturnEvent.Reset();
            if (!m_CSPBC.Command("PM_PBC_CMD_Set_Attributes",
                        param,
                        OnSetAttrReturn))
                return -1;
            NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            // A negative reply returns at once, leaving the admin handlers, the joiners and the
            // mode unchanged.
            if (m_WorkingCallError < 0)
                return m_WorkingCallError;

            if (cmdHandleAddJoiner != null)
            {
                m_CSPBC.RemoveCommandHandler("AddJoiner", cmdHandleAddJoiner);
                cmdHandleAddJoiner = null;
            }

            if (cmdHandleRemoveJoiner != null)
            {
                m_CSPBC.RemoveCommandHandler("RemoveJoiner", cmdHandleRemoveJoiner);
                cmdHandleRemoveJoiner = null;
            }

            if (cmdHandleUpdateAdmUIPlay != null)
            {
                m_CSPBC.RemoveCommandHandler("UpdateAdmUIPlay", cmdHandleUpdateAdmUIPlay);
                cmdHandleUpdateAdmUIPlay = null;
            }
            if (cmdHandleUpdateAdmUIStop != null)
            {
                m_CSPBC.RemoveCommandHandler("UpdateAdmUIStop", cmdHandleUpdateAdmUIStop);
                cmdHandleUpdateAdmUIStop = null;
            }
            if (cmdHandleUpdateAdmUIFullScreen != null)
            {
                m_CSPBC.RemoveCommandHandler("UpdateAdmUIFullScreen", cmdHandleUpdateAdmUIFullScreen);
                cmdHandleUpdateAdmUIFullScreen = null;
            }

            m_Joiners.Clear();
            m_Self = null;
            isAdm = false;
            // The mode is changed last, so ControlModeChanged listeners already see an empty
            // joiner list and isAdm false.
            CurrentControlMode = (int)ControlMode.kNSSServer_Mode_Basic;

            return m_WorkingCallError;
        }

        /* *****      EnableConferenceControl      ******/
        /* *****     DisableConferenceControl      ******/

        /* *****           Feature Control        ******/
        public int StartFeature(NSSFeature Feature)
        {
            return StartFeature(Feature, null);
        }

        /// <summary>
        /// Returns -1 when not connected; every other path calls StartFeatureSelf with the same
        /// arguments.
        /// </summary>
        public int StartFeature(NSSFeature Feature, Dictionary<String, Object>Options)
        {
            if (m_CSPBC == null)
                return -1;

            if (m_CurrentControlMode == (int)ControlMode.kNSSServer_Mode_Basic)
                return StartFeatureSelf(Feature, Options);
            else
            {
                if (m_isAdm == false)
                    return StartFeatureSelf(Feature, Options);

                return StartFeatureSelf(Feature, Options);
            }
        }

        /// <summary>
        /// Returns 0, not an error, when not connected or when the feature is neither Running nor
        /// Suspend, so stopping an idle feature counts as success.
        /// </summary>
        public int StopFeature(NSSFeature Feature)
        {
            if (m_CSPBC == null)
                return 0;

            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Running && m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Suspend)
                return 0;

            // StopFeature just intended for releasing resource
            if (m_CurrentControlMode == (int)ControlMode.kNSSServer_Mode_Basic)
                return StopFeatureSelf(Feature);
            else
            {
                if (m_isAdm == false)
                    return StopFeatureSelf(Feature);

                return StopFeatureSelf(Feature);
            }
        }

        /// <summary>
        /// Returns -1 for a feature that is not the current one, 0 if it is already suspended, -1
        /// unless it is Running, and otherwise the result of SuspendFeatureSelf.
        /// </summary>
        public int SuspendFeature(NSSFeature Feature)
        {
            if (m_CSPBC == null)
                return 0;

            if (CurrentFeature != Feature)
                return -1;

            if (m_FeatureStatue == (int)FeatureState.kNSSServer_FeatureState_Suspend)
                return 0;

            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Running)
                return -1;

            if (m_CurrentControlMode == (int)ControlMode.kNSSServer_Mode_Basic)
                return SuspendFeatureSelf(Feature);
            else
            {
                if (m_isAdm == false)
                    return SuspendFeatureSelf(Feature);
                else
                    return SuspendFeatureSelf(Feature);
            }
        }

        /// <summary>
        /// Mirrors SuspendFeature: it returns 0 if the feature is already Running and -1 unless it
        /// is suspended.
        /// </summary>
        public int ResumeFeature(NSSFeature Feature)
        {

            if (m_CSPBC == null)
                return 0;

            if (CurrentFeature != Feature)
                return -1;

            if (m_FeatureStatue == (int)FeatureState.kNSSServer_FeatureState_Running)
                return 0;

            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Suspend)
                return -1;

            if (m_CurrentControlMode == (int)ControlMode.kNSSServer_Mode_Basic)
                return ResumeFeatureSelf(Feature);
            else
            {
                if (m_isAdm == false)
                    return ResumeFeatureSelf(Feature);
                else
                    return ResumeFeatureSelf(Feature);
            }
        }

        /// <summary>
        /// Requires a login, since it reads the owner ID from m_CurrentLoginRecord.
        /// </summary>
        private int StartFeatureSelf(NSSFeature Feature, Dictionary<String, Object>Options)
        {
            Console.WriteLine("StartFeatureSelf enter!!!");
            // Only one feature at a time: any status other than None returns -1 before anything
            // changes.
            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_None)
                return -1;

            int retValue = 0;

            Dictionary<String, Object> param = new Dictionary<String, Object>();
            // The options are merged with Add, so an option whose key is JobName, NextName or
            // FeatureID throws ArgumentException.
            param["JobName"] = "NS_CMD_Transfer";
            param["NextName"] = m_CurrentLoginRecord.m_OwnerID;
            param["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            if (Options != null)
            {
                foreach (KeyValuePair<String, Object> pair in Options)
                {
                    param.Add(pair.Key, pair.Value);
                }
            }

            m_OperationError = 0;
            // Preparing is raised synchronously. A handler that calls CancelOperation(code) aborts
            // the start, and the method returns that code after the rollback below.
            FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_Preparing;

            if (m_OperationError != 0)
                retValue = m_OperationError;
            else
            {
                CurrentFeature = Feature;
                // The feature handle is cleared here; BeforeFeatureStart supplies the new one when
                // the player starts the mirror.
                m_hFeatureDT = null;

                // A second cancellation check, after the feature has been linked to this server.
                m_OperationError = 0;
                CurrentFeature.m_nSSServer = this;

                if (m_OperationError != 0)
                    retValue = m_OperationError;     
                else
                {
                    // The previous job is dropped; IssueJobTo fills in the new one and is allowed
                    // 20 seconds.
                    if (m_pWorkingJob != null)
                        m_pWorkingJob = null;

                    // allow 20 second timeout
                    retValue = m_CommandAssistant.IssueJobTo(m_CSPBC, 
                                                            "NS_CMD_Transfer", 
                                                            param, 
                                                            ref m_pWorkingJob, 
                                                            true, false, 20); // wait for uploading and application   
                }
            }

            // A result of -10 while the status has already moved on from Preparing is only logged,
            // and the feature is kept. Any other nonzero result, including -10 while still
            // Preparing, unlinks the feature and returns the status to None.
            if (retValue == -10 && FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Preparing)
            {
                PMSystem.OutputDebugMessage("Issue command without ack!!! cmd name:{0}",
                                            "NS_CMD_Transfer");
            }
            else if (retValue != 0)
            {

                if(CurrentFeature != null)
                    CurrentFeature.m_nSSServer = null;

                CurrentFeature = null;
                FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_None;
            }

            return retValue;
        }

        /// <summary>
        /// Stops whatever m_CurrentFeature is; the Feature argument supplies only the FeatureID
        /// sent to the server.
        /// </summary>
        private int StopFeatureSelf(NSSFeature Feature)
        {
            int retValue = 0;

            // Saved so that a failed stop can put back the previous Running or Suspend status.
            int featureStatus = this.FeatureStatus;

            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param["JobName"] = "NSS_CMD_StopFeature";
            param["JoinerID"] = m_CurrentLoginRecord.m_OwnerID;
            param["Requester"] = m_CurrentLoginRecord.m_OwnerID;
            param["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            m_OperationError = 0;
            // Stopping is raised and the feature is told to stop before anything is sent. A
            // CancelOperation from either of those skips both commands.
            FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_Stopping;

            m_CurrentFeature.OnFeatureStop();


            if (m_OperationError != 0)
                retValue = m_OperationError;
            else
            {
                if (m_pWorkingJob != null)
                    m_pWorkingJob = null;

                // allow 20 second timeout
                retValue = m_CommandAssistant.IssueJobTo(m_CSPBC,
                                                        "NSS_CMD_StopFeature",
                                                        param,
                                                        ref m_pWorkingJob,
                                                        true, false, 20); // wait for uploading and application                

                // The player's stop command follows the job whatever the job's result, and its
                // reply is not awaited.
                Dictionary<String, Object> param1 = new Dictionary<String, Object>();
                
                param1["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
                m_CSPBC.Command("PM_PBC_CMD_StopFeature", param1, null);

            }

            // -10 after the status has changed, for example to None by a stop callback, is only
            // logged. Other errors restore the saved status: Running, then Stopping, then back to
            // Running when the job returns -2.
            if (retValue == -10 && FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Stopping)
            {
                PMSystem.OutputDebugMessage("Issue command without ack!!! cmd name:{0}",
                                            "NSS_CMD_StopFeature");
            }
            else if (retValue != 0)
            {
                // must be maybe feature has been closed
                FeatureStatus = featureStatus;
            }

            return retValue;
        }

        /// <summary>
        /// FeatureStatus is not changed here. It becomes Suspend only when OnFeatureStatusChanged
        /// reports Paused for the stored handle.
        /// </summary>
        private int SuspendFeatureSelf(NSSFeature Feature)
        {
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param["JobName"] = "NSS_CMD_SuspendFeature";
            param["JoinerID"] = m_CurrentLoginRecord.m_OwnerID;
            param["Requester"] = m_CurrentLoginRecord.m_OwnerID;
            param["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            return m_CommandAssistant.IssueJobTo(m_CSPBC,
                                                    "NSS_CMD_SuspendFeature",
                                                    param,
                                                    ref m_pWorkingJob,
                                                    true, false);
        }

        /// <summary>
        /// FeatureStatus is not changed here either; only the player's callbacks through
        /// OnFeatureStatusChanged move it.
        /// </summary>
        private int ResumeFeatureSelf(NSSFeature Feature)
        {
            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param["JobName"] = "NSS_CMD_ResumeFeature";
            param["JoinerID"] = m_CurrentLoginRecord.m_OwnerID;
            param["Requester"] = m_CurrentLoginRecord.m_OwnerID;
            param["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            return m_CommandAssistant.IssueJobTo(m_CSPBC,
                                                    "NSS_CMD_ResumeFeature",
                                                    param,
                                                    ref m_pWorkingJob,
                                                    true, false);
        }
        /* *****           Feature Control        ******/

        /* *****           FullScreen Control        ******/
        public int StartFullScreen()
        {
            // Needs a Running or Suspend feature, and an m_Self found through the admin joiner
            // list, since its JoinerID is sent.
            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Running && m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Suspend)
                return -1;

            int opErr = 0;

            Dictionary<String, Object> param = new Dictionary<String, Object>();            
            param["EnterFullViewMode"] = m_Self.JoinerID;

            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            opErr = m_CommandAssistant.IssueJobTo(m_CSPBC,
                                               "EnterFullViewMode",
                                                 param,
                                                 ref m_pWorkingJob,
                                                 true, false);

            // Only a failure changes the status, forcing it to Normal. Success waits for the
            // server's UpdateAdmUIFullScreen command to set Full.
            if (opErr != 0)
                FullScreenStatus = (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal;

            return opErr;
        }

        public int StopFullScreen()
        {
            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Running && m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Suspend)
                return -1;

            int opErr = 0;

            Dictionary<String, Object> param = new Dictionary<String, Object>();
            param["LeaveFullViewMode"] = m_Self.JoinerID;

            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            opErr = m_CommandAssistant.IssueJobTo(m_CSPBC,
                                                 "LeaveFullViewMode",
                                                 param,
                                                 ref m_pWorkingJob,
                                                 true, false);
            // A failure forces Full, the state the request was trying to leave.
            if (opErr != 0)
                FullScreenStatus = (int)FullScreenState.kNSSServer_FullScreenStatus_Full;

            return opErr;
        }

        // Conference Server Administrator
        public int StartJoinerFullScreen(NSSJoiner Joiner)
        {
            // The check catches only a stored null. A JoinerID that is not in the map throws
            // KeyNotFoundException from the indexer.
            if (m_Joiners[Joiner.JoinerID] == null)
                return -1;

            return Joiner.StartFullScreen();
        }

        public int StopJoinerFullScreen(NSSJoiner Joiner)
        {
            if (m_Joiners[Joiner.JoinerID] == null)
                return -1;

            return Joiner.StopFullScreen();
        }
        /* *****           FullScreen Control        ******/

        public Dictionary<String, Object> Joiners
        {
            // Returns the live map, which the command handlers change on other threads.
            get { return m_Joiners; }
        }

        /// <summary>
        /// Returns 0 when not connected. Otherwise it requires the given feature to be the current
        /// one and to be Running.
        /// </summary>
        public int ChangeStreamMode(NSSFeature Feature, PMStream_AttributeSet mode)
        {
            if (m_CSPBC == null)
                return 0; // just return , do nothing

            if (CurrentFeature != Feature)
                return -1;

            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Running)
                return -1;

            Dictionary<String, Object> paras = new Dictionary<string, object>();
            paras["Mode"] = (int)mode;
            paras["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            // Does not wait for the reply, so it is not handled either; 0 means only that the
            // command was issued.
            bool bRet = m_CSPBC.Command("PM_PBC_CMD_Set_StreamMode", paras, null);

            if (bRet == true)
            {
                // do nothing now
                return 0;
            }

            return -1;
        }

        /// <summary>
        /// Returns 0 only when the command is sent and the reply's ErrorCode is 0 or more. The
        /// reply is awaited with no timeout through m_CMDReturnEvent.
        /// </summary>
        public int ChangeVideoDimension(NSSFeature Feature, Int32 Width, Int32 Height)
        {
            if (m_CSPBC == null)
                return 0; // just return , do nothing

            if (CurrentFeature != Feature)
                return -1;

            if (m_FeatureStatue != (int)FeatureState.kNSSServer_FeatureState_Running)
                return -1;

            Dictionary<String, Object> paras = new Dictionary<string, object>();
            paras["Mode"] = (int)PMStream_AttributeSet.kStreamAS_VideoDimension;
            paras["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            paras["Width"] = Width;
            paras["Height"] = Height;

            m_CMDReturnEvent.Reset();
            bool bRet = m_CSPBC.Command("PM_PBC_CMD_Set_StreamMode", paras, OnSetModeReturn);
            if (bRet)
                NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);

            if (m_WorkingResult < 0)
                bRet = false;

            if (bRet == true)
            {
                // do nothing now
                return 0;
            }

            return -1;
        }

        public int       StartJoinerFeature(NSSJoiner Joiner, NSSFeature Feature)
        {
            return StartJoinerFeature(Joiner, Feature, null);
        }

        /// <summary>
        /// Admin only. The joiner is looked up by ID, so the instance stored in the map is the one
        /// that acts, not necessarily the one passed in.
        /// </summary>
        public int       StartJoinerFeature(NSSJoiner Joiner, NSSFeature Feature, Dictionary<string, object> Options)
        {
            if (m_CSPBC == null)
                return -1;

            if (m_CurrentControlMode != (int)ControlMode.kNSSServer_Mode_ConferenceControl)
                return -1;

            if (m_isAdm != true)
                return -1;

            m_WorkingJoiner = (NSSJoiner)m_Joiners[Joiner.JoinerID];
            if (m_WorkingJoiner == null)
                return -1;

            int retValue = m_WorkingJoiner.StartFeature(Feature, Options);
            // Cleared afterwards so that later CancelOperation calls go to this server's own
            // operation again.
            m_WorkingJoiner = null;

            return retValue;
        }

        public int StopJoinerFeature(NSSJoiner Joiner, NSSFeature Feature)
        {
            if (m_CSPBC == null)
                return -1;

            if (m_CurrentControlMode != (int)ControlMode.kNSSServer_Mode_ConferenceControl)
                return -1;

            if (m_isAdm != true)
                return -1;

            m_WorkingJoiner = (NSSJoiner)m_Joiners[Joiner.JoinerID];
            if (m_WorkingJoiner == null)
                return -1;

            int retValue = m_WorkingJoiner.StopFeature(Feature);
            m_WorkingJoiner = null;

            return retValue;
        }

        /// <summary>
        /// Routes the cancel to the joiner operation in progress, if there is one. Otherwise it
        /// stores the code for StartFeatureSelf or StopFeatureSelf to check after their status
        /// change.
        /// </summary>
        public void CancelOperation(int errorCode)
        {
            if (m_WorkingJoiner != null)
            {
                m_WorkingJoiner.CancelOperation(errorCode);
                return;
            }

            m_OperationError = errorCode;
        }

        /// <summary>
        /// Returns true for every feature name.
        /// </summary>
        public bool CanFeatureStart(String FeatureName)
        {
            return true;
        }

        /// <summary>
        /// Acts only for screen mirror. When no feature is current, as with a start that did not
        /// come from StartFeature, it asks FeatureIncoming for one and falls back to a new
        /// NSSFeature.
        /// </summary>
        public void BeforeFeatureStart(String FeatureName, Object FeatureHandle)
        {
            if (NSSFeature.TranslateFeatureName(FeatureName) == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                if (m_CurrentFeature == null)
                {
                    NSSFeature FeatureTO = null;
                    if (FeatureIncoming != null)
                    {
                        FeatureIncoming(this, NSSFeature.TranslateFeatureName(FeatureName), ref FeatureTO);
                    }

                    if (FeatureTO == null)
                    {
                        m_CurrentFeature = new NSSFeature(NSSFeature.TranslateFeatureName(FeatureName));
                        m_CurrentFeature.m_nSSServer = this;
                    }
                    else
                    {
                        m_CurrentFeature = FeatureTO;
                        m_CurrentFeature.m_nSSServer = this;
                    }
                }

                // Stores the player's handle so that OnFeatureStatusChanged accepts later state
                // changes only for this feature.
                m_hFeatureDT = FeatureHandle;

                if (m_CurrentFeature != null)
                    m_CurrentFeature.OnFeatureStart();

            }
        }

        /// <summary>
        /// Resizes only a Running NSSScreenMirror. Mirroring the main display uses the primary
        /// monitor's size; otherwise the first non-primary screen's size is used, or 0 by 0 if
        /// there is none. For example, extending to a 1280x1024 second screen sends 1280 and 1024.
        /// </summary>
        private void SystemEvents_DisplaySettingsChanged(object sender, EventArgs e)
        {
            if (this.FeatureStatus != (int)FeatureState.kNSSServer_FeatureState_Running)
                return;

            int width = 0;
            int height = 0;
            
            if (this.CurrentFeature is NSSScreenMirror)
            {
                NSSScreenMirror currentFeature = (NSSScreenMirror)this.CurrentFeature;
                if ((NSSScreenMirror.MirrorMode)currentFeature.CurrentMode == NSSScreenMirror.MirrorMode.kSM_MirrorMode &&
                    (NSSScreenMirror.DisplayID)currentFeature.CurrentDisplayID == NSSScreenMirror.DisplayID.kSM_MainDisplay)
                {
                    width = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Width;
                    height = System.Windows.Forms.SystemInformation.PrimaryMonitorSize.Height;
                }
                else
                {
                    Screen[] allScreens = Screen.AllScreens;

                    foreach (Screen s in allScreens)
                    { 
                        if (s.Primary == false)
                        {
                            width = s.Bounds.Width;
                            height = s.Bounds.Height;
                            break;
                        }                    
                    }
                }

                // Blocks this event handler until the server replies to the dimension change.
                ChangeVideoDimension(currentFeature, width, height);
            }

        }

        /// <summary>
        /// Only screen mirror is handled. Running is accepted for any handle; Stopped and Paused
        /// only for the handle already stored. Each is applied on the GUI thread with Invoke, so
        /// the callback thread waits for it to finish.
        /// </summary>
        public void OnFeatureStatusChanged(string FeatureName, object FeatureHandle, int State, Dictionary<String, Object> Info)
        {
            #region screen miroring
            if (NSSFeature.TranslateFeatureName(FeatureName) == NSSFeature.FeatureID.kNSSServer_Feature_ScreenMirror)
            {
                // update FeatureHandle info in application, which event is kPM_MirroringEvent_NeedNewHandle
                if (State == (int)PMState.kState_Running)
                {
                    // Without a WPF Application the callback is dropped and no status changes.
                    if (System.Windows.Application.Current == null)
                        return;

                    System.Windows.Application.Current.Dispatcher.Invoke(
                                                                new SetFeatureRunningContextInGUIThread(this.execSetScreenMirroringContextInGUIThread),
                                                                new object[] { FeatureName, FeatureHandle, null });

                    return;
                }

                // Check if it same as running the feature handle
                if (m_hFeatureDT == null)
                    return;

                // Callbacks for any other feature handle are ignored.
                if (m_hFeatureDT.Equals(FeatureHandle) == false)
                    return;

                // OK, Update status
                if (State == (int)PMState.kState_Stopped)
                {
                    // Release screen capturing thread
                    if (System.Windows.Application.Current == null)
                        return;

                    System.Windows.Application.Current.Dispatcher.Invoke(
                                                            new SetFeatureStoppedContextInGUIThread(this.execSetScreenMirrorStoppedContextInGUIThread),
                                                            new object[] { FeatureName, FeatureHandle });

                    return;
                }

                if (State == (int)PMState.kState_Paused)
                {
                    if (System.Windows.Application.Current == null)
                        return;

                    System.Windows.Application.Current.Dispatcher.Invoke(
                                                            new SetFeatureSuspendContextInGUIThread(this.execSetScreenSuspendContextInGUIThread),
                                                            new object[] { FeatureName, FeatureHandle });

                    return;
                }

                return;
            }
            #endregion
        }

        /// <summary>
        /// Refuses a Running report for a different handle only when one is already stored; with
        /// none stored, any handle is accepted. m_CurrentFeature has to be set by then, since it is
        /// told that the mirror started.
        /// </summary>
        void execSetScreenMirroringContextInGUIThread(String FeatureName, object hFeature, Dictionary<String, Object> Info)
        {
            // Check if it same as running the feature handle
            if (m_hFeatureDT != null && m_hFeatureDT.Equals(hFeature) == false)
            {        
                PMSystem.OutputDebugMessage("Logic error, new running feautre is not the same as the current feature. running feature:{0}, new feature:{1}",
                                            m_hFeatureDT, hFeature);

               return;
            }

            // tell feature _MIRRORING STARTED
            m_CurrentFeature.OnFeatureDidStart();

            FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_Running;
        }

        /// <summary>
        /// Runs at most once per stop: once the status is None, later Stopped reports return early.
        /// </summary>
        void execSetScreenMirrorStoppedContextInGUIThread(String FeatureName, object hFeature)
        {
            // force release screen capturing thread, just has to do it once for kPM_MirroringEvent_Stopped
            if (FeatureStatus == (int)FeatureState.kNSSServer_FeatureState_None)
                // or CancelFeature has been invoked
                return;

            PMSystem.OutputDebugMessage("Mirroring stop, feature handle:0x{0}", m_hFeatureDT);

            if (m_CurrentFeature != null)
                m_CurrentFeature.OnFeatureDidStop();

            m_hFeatureDT = null;
            // None is raised before CurrentFeature is cleared, so FeatureStatusChanged handlers
            // can still read the stopped feature.
            FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_None;

            if (CurrentFeature != null)
            {
                CurrentFeature.m_nSSServer = null;
                CurrentFeature = null;
            }

        }

        /// <summary>
        /// Sets Suspend with no further checks; the handle has already been matched in
        /// OnFeatureStatusChanged.
        /// </summary>
        void execSetScreenSuspendContextInGUIThread(String FeatureName, object hFeature)
        {
            FeatureStatus = (int)FeatureState.kNSSServer_FeatureState_Suspend;
        }

        /// <summary>
        /// Only the Full and Normal values are applied, on the GUI thread with Invoke; other values
        /// are ignored. Repeating the current value raises no event.
        /// </summary>
        public void OnFullScreenStatusChanged(int State)
        {
            if (State == (int)FullScreenState.kNSSServer_FullScreenStatus_Full)
            {
                if (System.Windows.Application.Current == null)
                    return;
                
                System.Windows.Application.Current.Dispatcher.Invoke(
                                                        new SetFullScreenContextInGUIThread(this.execSetFullScreenContextInGUIThread),
                                                        null);
                return;
            }
            if (State == (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal)
            {
                if (System.Windows.Application.Current == null)
                    return;
                
                System.Windows.Application.Current.Dispatcher.Invoke(
                                                        new SetFullScreenStoppingContextInGUIThread(this.execFullScreenStoppingContextInGUIThread),
                                                        null);
                return;
            }
        }

        void execSetFullScreenContextInGUIThread()
        {
            FullScreenStatus = (int)FullScreenState.kNSSServer_FullScreenStatus_Full;  
        }

        void execFullScreenStoppingContextInGUIThread()
        {
            FullScreenStatus = (int)FullScreenState.kNSSServer_FullScreenStatus_Nomal;
        }

        /// <summary>
        /// Acts only on a Stopped report for this connection's handle. During a logout it wakes the
        /// waiting Logout; otherwise it treats the stop as a dropped connection and tears down on
        /// the GUI thread.
        /// </summary>
        public void OnPBCStatusChanged(Object PBCHandle, int State, Dictionary<String, Object> Info)
        {

            // Check if the same PBC as playback's 
            if (m_hCSPBC == null)
                return;

            if (m_hCSPBC.Equals(PBCHandle) == false)
                return;

            if (State == (int)PMState.kState_Stopped)
            {
                // disconnecting by Logout
                if (m_ConnectStatus == (int)ConnectionState.kNSSServer_LogoutProgress)
                {
                    // Signals directly instead of dispatching, because Logout itself may be
                    // blocking the GUI thread while it waits.
                    this.m_LogoutCompleteEvent.Set();
                    return;
                }

                if (System.Windows.Application.Current == null)
                    return;
                System.Windows.Application.Current.Dispatcher.Invoke(new SetOutContextInGUIThread(this.execSetOutContextInGUIThread));
            }
        }

        /// <summary>
        /// Each handle is non-null only while its command handler is registered; teardown and the
        /// admin paths null it again after removing it.
        /// </summary>
        Object cmdHandleAddJoiner = null;
        Object cmdHandleChangeToConfCtrl = null;
        Object cmdHandleChangeToNormal = null;
        Object cmdHandleRemoveJoiner = null;
        Object cmdHandleUpdateAdmUIPlay = null;
        Object cmdHandleUpdateAdmUIStop = null;
        Object cmdHandleUpdateAdmUIFullScreen = null;

        Object cmdHandleStartFeatureRequest = null;

        Object cmdHandleNotifyDSSessionStarted = null;
        Object cmdHandleNotifyDSSessionStopped = null;

        Object cmdHandleCheckPresentState = null;

        /// <summary>
        /// Compared with the handle in each player callback; it is null whenever there is no
        /// connection.
        /// </summary>
        private Object m_hCSPBC = null;

        /// <summary>
        /// Shared by the document share start and the video dimension reply; each waiter reads it
        /// after m_CMDReturnEvent is set.
        /// </summary>
        private int m_WorkingResult = 0;
        private PMPBCManaged m_CSPBC = null;
        /// <summary>
        /// The player's handle for the running screen mirror; it is null when no feature is
        /// running.
        /// </summary>
        private Object m_hFeatureDT = null;


        /// <summary>
        /// A true FirstAuth overrides ErrorCode with 1, even when ErrorCode is negative. For
        /// example, ErrorCode 0 with FirstAuth true makes EnableConferenceControl return 1.
        /// </summary>
        void OnSetAttrReturn(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Console.WriteLine("Set Attribute return");
            m_WorkingCallError = (int)InData["ErrorCode"];
            if (InData.ContainsKey("FirstAuth") && (bool)InData["FirstAuth"])
            {
                m_WorkingCallError = 1;
            }

            m_CMDReturnEvent.Set();
         }

        /// <summary>
        /// The joiner IDs are the values of the reply; the keys are only logged. An empty reply
        /// leaves the map empty and m_Self null.
        /// </summary>
        void OnReturnGetJoinerList(Dictionary <String, Object> InData, Dictionary <String, Object> OutData)
        {
            if (InData.Count == 0)
                return;

            foreach (KeyValuePair<String, Object> pair in InData)
            {
                Console.WriteLine("Key = {0}, Value = {1}", pair.Key, pair.Value);

                String joinerID = pair.Value.ToString();

                NSSJoiner joiner = new NSSJoiner(joinerID, m_CSPBC, this);

                // An ID that is already present keeps its earlier entry; the joiner built in this
                // pass is still subscribed and may still become m_Self.
                if(m_Joiners.ContainsKey(joinerID) == false)
                    m_Joiners.Add(joinerID, joiner);

                if(joinerID == m_CurrentLoginRecord.m_OwnerID)
                    m_Self = joiner;

                joiner.FeatureIncoming += m_JoinerFeatureIncomingEventHandler;
            }

        }
        
        /// <summary>
        /// Only the key "JoinerID" is read, and a dictionary has at most one such key, so each
        /// command adds at most one joiner. A duplicate ID makes Add throw before subscribing; the
        /// exception is logged and nothing is reported.
        /// </summary>
        void OnAddJoiner(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Dictionary<String, Object> addList = new Dictionary<string, object>();
            foreach (KeyValuePair<String, Object> pair in InData)
            {
                if (pair.Key == "JoinerID")
                {
                    try
                    {
                        String joinerID = pair.Value.ToString();
                        NSSJoiner joiner = new NSSJoiner(joinerID, m_CSPBC, this);
                        m_Joiners.Add(joinerID, joiner);
                        joiner.FeatureIncoming += m_JoinerFeatureIncomingEventHandler;

                        addList.Add(joinerID, joiner);
                    }
                    catch(Exception ex){
                        Console.WriteLine(ex);
                    }
                }
            }

            if (addList.Count > 0)
            {
                JoinersChanged.Invoke(this, (int)JoinerState.kNSSServer_JoinerState_Join, addList);
            }
        }
        
        /// <summary>
        /// An unknown ID makes the indexer throw KeyNotFoundException before anything is removed;
        /// it is logged and no leave is reported.
        /// </summary>
        void OnRemoveJoiner(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Dictionary<String, Object> removeList = new Dictionary<string, object>();
            foreach (KeyValuePair<String, Object> pair in InData)
            {
                if (pair.Key == "JoinerID")
                {
                    try
                    {
                        String joinerID = pair.Value.ToString();

                        NSSJoiner joiner = (NSSJoiner)m_Joiners[joinerID];
                        removeList.Add(joinerID, joiner);
                        joiner.FeatureIncoming -= m_JoinerFeatureIncomingEventHandler;
                        m_Joiners.Remove(joinerID);
                    }
                    catch (Exception ex) {
                        Console.WriteLine(ex);
                    }
                }
            }

            if (removeList.Count > 0)
            {
                JoinersChanged.Invoke(this, (int)JoinerState.kNSSServer_JoinerState_Leave, removeList);
            }
        }
        
        /// <summary>
        /// Marks the presenting joiner as running the named feature, or the empty name if none is
        /// given. The admin's own entry is skipped. An unknown presenter ID throws inside the try
        /// and is only logged.
        /// </summary>
        void OnUpdateAdmUIPlay(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Object presenter = InData["Presenter"];
            if (presenter == null)
                return;

            try
            {
                String joinerID = presenter.ToString();
                NSSJoiner joiner = (NSSJoiner)m_Joiners[joinerID];
                if (joiner == null)
                    return;

                if (joiner == m_Self)
                    return;

                Object fn = InData["FeatureName"];
                String fname = "";
                if (fn != null)
                    fname = fn.ToString();

                joiner.OnFeatureStatusChanged(fname, NSSJoiner.kFT_Running);               
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// Unlike the play handler, it checks ContainsKey first, so an unknown presenter returns
        /// without raising an exception.
        /// </summary>
        void OnUpdateAdmUIStop(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Object presenter = InData["Presenter"];
            if (presenter == null)
                return;

            try
            {
                String joinerID = presenter.ToString();
                if (!m_Joiners.ContainsKey(joinerID))
                    return;

                NSSJoiner joiner = (NSSJoiner)m_Joiners[joinerID];

                if (joiner == m_Self)
                    return;

                Object fn = InData["FeatureName"];
                String fname = "";
                if(fn != null)
                    fname = fn.ToString();

                joiner.OnFeatureStatusChanged(fname, NSSJoiner.kFT_None);                
            }
            catch (Exception ex) {
                Console.WriteLine(ex);
            }
        }
        
        /// <summary>
        /// Status 1 sets the named presenter to Full: this server when the name matches m_Self,
        /// ignoring case, otherwise that joiner. Status 0 ignores the presenter and returns the
        /// first Full entry in the map to Normal. This needs m_Self set by the joiner list.
        /// </summary>
        void OnUpdateAdmUIFullScreen(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            String presenter = InData["Presenter"].ToString();
            int status = Convert.ToInt32(InData["Status"].ToString());

            if (status == 1)
            {
                if(string.Compare(presenter, m_Self.JoinerID, true) == 0)
                {
                    OnFullScreenStatusChanged((int)FullScreenState.kNSSServer_FullScreenStatus_Full);
                    return;
                }
                NSSJoiner joiner = (NSSJoiner)m_Joiners[presenter];
                joiner.OnFullScreenStatusChanged((int)FullScreenState.kNSSServer_FullScreenStatus_Full);
                return;
            }

            if (status == 0)
            {
                foreach (KeyValuePair<String, Object> pair in m_Joiners)
                {
                    // The admin's own entry is judged by this server's FullScreenStatus, not by
                    // that joiner object's status. For example, with self Normal and joiner B
                    // Full, status 0 sets B to Normal.
                    if(string.Compare(pair.Key, m_Self.JoinerID, true) == 0)
                    {
                        if(this.FullScreenStatus != (int)FullScreenState.kNSSServer_FullScreenStatus_Full)
                            continue;

                        OnFullScreenStatusChanged((int)FullScreenState.kNSSServer_FullScreenStatus_Nomal);
                        return;
                    }

                    NSSJoiner joiner = (NSSJoiner)m_Joiners[pair.Key];
                    if(joiner.FullScreenStatus != (int)FullScreenState.kNSSServer_FullScreenStatus_Full)
                        continue;

                    joiner.OnFullScreenStatusChanged((int)FullScreenState.kNSSServer_FullScreenStatus_Nomal);
                    return;
                }
            }

            return;
        }


        private void OnSetModeReturn(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            Console.WriteLine("OnSetModeReturn");
            m_WorkingResult = (int)InData["ErrorCode"];
            m_CMDReturnEvent.Set();
        }


        /// <summary>
        /// Forwards with the joiner as Sender. A handler can bind its own feature through the ref
        /// argument, which is passed straight back to the joiner.
        /// </summary>
        private void OnJoinersFeatureIncoming(Object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature)
        {
            if (JoinerFeatureIncoming == null)
                return;

            JoinerFeatureIncoming(Sender, id, ref bindingFeature);
        }

        /// <summary>
        /// Reads FileCount paths under the keys File0 to File(n-1); each is Base64 text that
        /// decodes to UTF-8 bytes. For example, FileCount 2 reads "File0" and "File1". The parsing
        /// happens on the delivering thread, and the event is queued on the GUI thread.
        /// </summary>
        void OnNotifyDSSessionStarted(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            if (System.Windows.Application.Current == null)
                return;

            UInt32 SessionID = Convert.ToUInt32(InData["SessionID"]);
            String fromJoiner = (String)InData["FromJoinerID"];
            
            List<string> filePathes = new List<string>();
            int fileCount = Convert.ToInt32(InData["FileCount"]);
            for (int i = 0; i < fileCount; i++)
            {
                String key = "File" + Convert.ToString(i);

                byte[] arr = Convert.FromBase64String((string)InData[key]);
                String path = Encoding.UTF8.GetString(arr);

                filePathes.Add(path);
            }

            // Invoke document share event

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { 
                DocumentShareEvent(this, (int)E_DocumentShareType.NDSR_REQ_SHARE_FILE, fromJoiner, SessionID, fileCount, filePathes);
            }));
        }


        /// <summary>
        /// Takes only the session ID and the sender; the event is queued on the GUI thread with a
        /// file count of 0 and a null path list.
        /// </summary>
        void OnNotifyDSSessionStopped(Dictionary<String, Object> InData, Dictionary<String, Object> OutData)
        {
            if (System.Windows.Application.Current == null)
                return;

            UInt32 SessionID = Convert.ToUInt32(InData["SessionID"]);
            String fromJoiner = (String)InData["FromJoinerID"];

            // Close the documents will be notified from server already
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() => { 
                DocumentShareEvent(this, (int)E_DocumentShareType.NDSR_CANCEL, fromJoiner, SessionID, 0, null ); 
            }));        
        }

    }
}
