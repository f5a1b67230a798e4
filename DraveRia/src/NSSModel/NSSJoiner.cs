/*
 * Tracks one remote joiner's feature state and full-screen state, and sends start, stop and
 * full-view commands to it through PBCCommandAssistant.IssueJobTo over the stored PBC. Every state
 * change goes through the FeatureStatus or FullScreenStatus setter, which raises the matching
 * event with the old and new values. Incoming remote notifications enter through
 * OnFeatureStatusChanged and OnFullScreenStatusChanged and are marshalled to the WPF dispatcher
 * before they change state. Each command is refused with -1 unless the joiner is in the state it
 * needs: None to start, Running to stop, and Running or Viewing for full view.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;

namespace NSSModel
{
    public class NSSJoiner
    {

        /// <summary>
        /// Raised synchronously inside the setter, so handlers run in the middle of StartFeature
        /// and StopFeature and can call CancelOperation to abort the pending command.
        /// </summary>
        public event FeatureStatusChangedEventHandler FeatureStatusChanged;

        /// <summary>
        /// Raised when a Running notification arrives while no feature is current. A handler may
        /// assign the ref argument to supply the feature object; otherwise a plain NSSFeature is
        /// created.
        /// </summary>
        public event FeatureIncomingEventHandler FeatureIncoming;

        public event FullScreenStatusChangedEventHandler FullScreenStatusChanged;

        /// <summary>
        /// The setter only stores the value; unlike FullScreenStatus it raises no event.
        /// </summary>
        public int OldFullScreenStatus
        {
            get
            {
                return m_OldFullScreenStatus;
            }
            set
            {
                if (m_OldFullScreenStatus == value)
                    return;
                m_OldFullScreenStatus = value;
            }
        }

        public int FullScreenStatus
        {
            get
            {
                return m_FullScreenStatus;
            }
            set
            {
                if (m_FullScreenStatus == value)
                    return;
                // The previous value is copied into m_OldFullScreenStatus before the event fires.
                // Assigning the current value returns early, so no event is raised.
                int oldStatus = m_FullScreenStatus;
                m_OldFullScreenStatus = oldStatus;
                m_FullScreenStatus = value;

                if (FullScreenStatusChanged != null)
                    FullScreenStatusChanged(this, oldStatus, value);
            }
        }

        /// <summary>
        /// Success leaves FullScreenStatus unchanged; it becomes Running only when
        /// OnFullScreenStatusChanged later reports it.
        /// </summary>
        public int StartFullScreen()
        {
            if (m_FeatureStatue != kFT_Running
                && m_FeatureStatue != kFT_Viewing)
                return -1;

            int error = 0;

            Dictionary<string, object> pInputObject = new Dictionary<string, object>();
            pInputObject["EnterFullViewMode"] = m_JoinerID;

            // The field is cleared so that IssueJobTo, which takes it by ref, fills it for this
            // job alone.
            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            error = m_CommandAssistant.IssueJobTo(m_CSPBC,
                    "EnterFullViewMode",
                    pInputObject,
                    ref m_pWorkingJob,
                    true,
                    false);

            // On failure the status is forced to none, which raises FullScreenStatusChanged only
            // if it was Running.
            if (error != 0)
            {
                FullScreenStatus = kFST_None;
            }

            return error;
        }

        /// <summary>
        /// Works like StartFullScreen, but on failure it restores Running instead of none.
        /// </summary>
        public int StopFullScreen()
        {
            if (m_FeatureStatue != kFT_Running
               && m_FeatureStatue != kFT_Viewing)
                return -1;

            int error = 0;

            Dictionary<string, object> pInputObject = new Dictionary<string, object>();
            pInputObject["LeaveFullViewMode"] = m_JoinerID;

            if (m_pWorkingJob != null)
                m_pWorkingJob = null;

            error = m_CommandAssistant.IssueJobTo(m_CSPBC,
                    "LeaveFullViewMode",
                    pInputObject,
                    ref m_pWorkingJob,
                    true,
                    false);

            if (error != 0)
            {
                FullScreenStatus = kFST_Running;
            }

            return error;
        }

        /// <summary>
        /// Sends the transfer command for Feature, built from three preset keys plus any caller
        /// options.
        /// </summary>
        public int StartFeature(NSSFeature Feature,
            Dictionary<string, object> Options)
        {
            if (m_FeatureStatue != kFT_None)
                return -1;

            int error = 0;

            // preset parameters
            Dictionary<string, object> pInputObject = new Dictionary<string, object>();
            pInputObject["JobName"] = "NS_CMD_Transfer";
            pInputObject["NextName"] = m_JoinerID;
            pInputObject["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);
            // An option key equal to JobName, NextName or FeatureID makes Dictionary.Add throw
            // ArgumentException.
            if (Options != null)
            {
                foreach (KeyValuePair<string, object> option in Options)
                    pInputObject.Add(option.Key, option.Value);
            }

            // send cmd
            m_OperationError = 0;
            // Active makes a second start fail the None check. The setter's event also gives
            // handlers a chance to call CancelOperation.
            FeatureStatus = kFT_Active; // here change status so that would not start twice (since the joiner would respond the same cmd) 
            // m_OperationError was zeroed just above and only CancelOperation sets it, so a
            // nonzero value here means a FeatureStatusChanged handler cancelled.
            if (m_OperationError != 0)
            {
                error = m_OperationError;
            }
            else
            {
                // This is set before sending, so that if the Running notification arrives during
                // the job, the GUI handler finds this feature and does not ask FeatureIncoming for
                // one.
                CurrentFeature = Feature;
                if (m_pWorkingJob != null)
                    m_pWorkingJob = null;

                error = m_CommandAssistant.IssueJobTo(m_CSPBC, "NS_CMD_Transfer", pInputObject, ref m_pWorkingJob, true, false, 20);
                // A failed job counts as success when the joiner has already reported Running in
                // the meantime.
                if (error != 0 && FeatureStatus == kFT_Running)
                {
                    error = 0; // ok; if the connection is disabled...
                }
            }

            // If the job returns -10 after a notification has already moved the status off Active,
            // the error is only logged and the state is left as the callback set it. Any other
            // nonzero error rolls back to no feature and None.
            if (error == -10 && FeatureStatus != kFT_Active)
            {
                PMSystem.OutputDebugMessage(
                   "Issue command without ack!!! cmd name:{0}",
                   "NS_CMD_Transfer");
            }
            else
            {
                // ok; if the connection is disabled...
                if (error != 0)
                {
                    CurrentFeature = null;
                    FeatureStatus = kFT_None;
                }
            }

            return error;
        }

        /// <summary>
        /// Mirrors StartFeature: sets Stopping, sends the stop command, and on failure restores the
        /// status saved before the change.
        /// </summary>
        public int StopFeature(NSSFeature Feature)
        {
            if (m_FeatureStatue != kFT_Running)
                return -1;

            int error = 0;
            int lastFeatureStatus = m_FeatureStatue;

            Dictionary<string, object> pInputObject = new Dictionary<string, object>();
            pInputObject["JobName"] = "NSS_CMD_StopFeature";
            pInputObject["JoinerID"] = m_JoinerID;
            // The requester is the owner ID of the server's current login record.
            pInputObject["Requester"] = m_Server.GetCurrentLoginRecord().m_OwnerID;
            pInputObject["FeatureID"] = NSSFeature.TranslateFeatureID(Feature.m_FeatureID);

            m_OperationError = 0;
            FeatureStatus = kFT_Stopping;
            if (m_OperationError != 0)
            {
                error = m_OperationError;
            }
            else
            {
                if (m_pWorkingJob != null)
                    m_pWorkingJob = null;
                error = m_CommandAssistant.IssueJobTo(m_CSPBC, "NSS_CMD_StopFeature", pInputObject, ref m_pWorkingJob, true, false, 20);
                // A failed job counts as success when the joiner has already reported None.
                if (error != 0 && FeatureStatus == kFT_None)
                {
                    error = 0; // ok; if the connection is disabled...
                }
            }

            if (error == -10 && FeatureStatus != kFT_Stopping)
            {
                PMSystem.OutputDebugMessage(
                    "Issue command without ack!!! cmd name:{0}",
                    "NSS_CMD_StopFeature");
            }
            else
            {
                if (error != 0)
                {
                    FeatureStatus = lastFeatureStatus;
                }
                else
                {
                    // On success this is called directly on the caller's thread rather than
                    // through the dispatcher. It sets None and clears CurrentFeature; the event
                    // fires here unless a None notification already did it.
                    execSetScreenMirrorStoppedContextInGUIThread(null, null);
                }
            }

            return error;
        }

        /// <summary>
        /// A repeated state is logged and dropped. Running always dispatches the running handler.
        /// None dispatches the stopped handler only when the name maps to the current feature's ID.
        /// Every other state is ignored.
        /// </summary>
        public void OnFeatureStatusChanged(string FeatureName, int State)
        {
            if (State == FeatureStatus)
            {
                PMSystem.OutputDebugMessage_F(
                    "already in the same state, state:{0}",
                    State);
                return;
            }

            if (State == kFT_Running)
            {
                // Without a WPF Application the notification is dropped. Dispatcher.Invoke is
                // synchronous, so the caller blocks until the UI thread has run the handler.
                if (System.Windows.Application.Current == null)
                    return;
                System.Windows.Application.Current.Dispatcher.Invoke(
                    new SetFeatureRunningContextInGUIThread(
                        execSetScreenMirroringContextInGUIThread),
                            FeatureName, null, null);
            }
            else if (m_CurrentFeature != null
                && m_CurrentFeature.m_FeatureID == NSSFeature.TranslateFeatureName(FeatureName)
                && State == kFT_None)
            {
                if (System.Windows.Application.Current == null)
                    return;
                System.Windows.Application.Current.Dispatcher.Invoke(
                    new SetFeatureStoppedContextInGUIThread(
                        execSetScreenMirrorStoppedContextInGUIThread),
                        FeatureName, null);
            }
        }

        /// <summary>
        /// Only the none and running values are acted on; other values are ignored.
        /// </summary>
        public void OnFullScreenStatusChanged(int State)
        {
            if (State == kFST_Running)
            {
                if (System.Windows.Application.Current == null)
                    return;
                System.Windows.Application.Current.Dispatcher.Invoke(
                    new SetFullScreenContextInGUIThread(
                        execSetFullScreenContextInGUIThread));
            }
            else if (State == kFST_None)
            {
                if (System.Windows.Application.Current == null)
                    return;
                System.Windows.Application.Current.Dispatcher.Invoke(
                    new SetFullScreenStoppingContextInGUIThread(
                        execFullScreenStoppingContextInGUIThread));
            }
        }

        void execSetFullScreenContextInGUIThread()
        {

            FullScreenStatus = kFST_Running;
        }
        void execFullScreenStoppingContextInGUIThread()
        {
            FullScreenStatus = kFST_None;
        }

        /// <summary>
        /// Takes effect only when called from a FeatureStatusChanged handler during StartFeature or
        /// StopFeature, which read the value right after changing the status.
        /// </summary>
        public void CancelOperation(int errorCode)
        {
            m_OperationError = errorCode;
        }


        public NSSJoiner(String ID, IxroVo.PMPBCManaged pbc, NSSServer theServer)
        {
            m_CSPBC = pbc;
            m_JoinerID = ID;
            m_Server = theServer;
        }

        /// <summary>
        /// A notification for a feature other than the current one is ignored. For example, if the
        /// current feature is Cam, a "PM_Feature_Desktop" notification maps to ScreenMirror and
        /// returns here.
        /// </summary>
        void execSetScreenMirroringContextInGUIThread(
            String FeatureName,
            object hFeature,
            Dictionary<string, object> Info)
        {
            if (m_CurrentFeature != null
                && m_CurrentFeature.m_FeatureID != NSSFeature.TranslateFeatureName(FeatureName)) return;

            if (m_CurrentFeature == null)
            {
                NSSFeature feature = null;
                if (FeatureIncoming != null)
                    FeatureIncoming(this, NSSFeature.TranslateFeatureName(FeatureName), ref feature);

                // Without a supplied feature, a base NSSFeature is created, so no subclass
                // lifecycle overrides apply.
                if (feature == null)
                    m_CurrentFeature = new NSSFeature(NSSFeature.TranslateFeatureName(FeatureName));
                else
                    m_CurrentFeature = feature;
            }

            FeatureStatus = kFT_Running;
        }

        /// <summary>
        /// Both arguments are ignored; it always resets to None and clears the current feature.
        /// </summary>
        void execSetScreenMirrorStoppedContextInGUIThread(String FeatureName, object hFeature)
        {
            FeatureStatus = kFT_None;
            CurrentFeature = null;
        }

        public NSSFeature CurrentFeature
        {
            get
            {
                return m_CurrentFeature;
            }
            set
            {
                m_CurrentFeature = value;
            }
        }

        public int FeatureStatus
        {
            get
            {
                return m_FeatureStatue;
            }
            set
            {
                // Assigning the current value does nothing, so FeatureStatusChanged fires only on
                // a real change.
                if (m_FeatureStatue == value) return;
                int lastStatus = m_FeatureStatue;
                m_FeatureStatue = value;
                if (FeatureStatusChanged != null)
                    FeatureStatusChanged(this, lastStatus, value);
            }
        }

        public string JoinerID
        {
            get { return m_JoinerID; }
        }

        /// <summary>
        /// None is 5 rather than 0, which is why the status fields are initialised to it
        /// explicitly.
        /// </summary>
        public const int kFT_None = 5;
        public const int kFT_Active = 1;
        public const int kFT_Running = 2;
        public const int kFT_Viewing = 3;
        public const int kFT_Stopping = 4;


        /// <summary>
        /// The full-screen values are private, so callers can only compare against 0 and 1.
        /// </summary>
        const int kFST_None = 0;
        const int kFST_Running = 1;

        NSSFeature m_CurrentFeature;
        int m_FeatureStatue = kFT_None;
        int m_OldFeatureStatus = kFT_None;

        int m_FullScreenStatus = kFST_None;
        int m_OldFullScreenStatus = kFST_None;

        int m_OperationError = 0;

        string m_JoinerID = "";
        IxroVo.PMPBCManaged m_CSPBC = null;
        /// <summary>
        /// Holds the job from the most recent IssueJobTo; each command replaces it.
        /// </summary>
        IxroVo.PMJobManaged m_pWorkingJob = null;

        AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        PBCCommandAssistant m_CommandAssistant = new PBCCommandAssistant();
        NSSServer m_Server;
    }

}
