using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// A playback controller: one connection to a receiver, made by PMPlayerManaged.Connect. Replies, jobs and the
    /// delegate's calls arrive on the player's thread.
    /// </summary>
    public sealed partial class PMPBCManaged
    {
        internal readonly Session m_Session;

        internal PMPBCManaged(Session session)
        {
            m_Session = session;
        }

        public void SetGUIDelegate(IPMPBCGUIDelegate GUIDelegate)
        {
            m_Session.CanFeatureStart = GUIDelegate == null ? null : new System.Func<string, bool>(GUIDelegate.CanFeatureStart);
            m_Session.BeforeFeatureStart = GUIDelegate == null ? null : new System.Action<string, object>(GUIDelegate.BeforeFeatureStart);
            m_Session.FeatureStatusChanged = GUIDelegate == null ? null : new System.Action<string, object, int, Dictionary<string, object>>(GUIDelegate.OnFeatureStatusChanged);
            m_Session.StatusChanged = GUIDelegate == null ? null : new System.Action<object, int, Dictionary<string, object>>(GUIDelegate.OnPBCStatusChanged);
        }

        /// <summary>
        /// A boxed IntPtr, equal to the PBC handle the delegate is given.
        /// </summary>
        public object GetHandle()
        {
            return m_Session.Handle;
        }

        /// <summary>
        /// Value is left as it is when the receiver does not report the property.
        /// </summary>
        public bool GetProperty(string Name, ref object Value)
        {
            object value = m_Session.GetProperty(Name);
            if (value == null)
                return false;
            Value = value;
            return true;
        }

        /// <summary>
        /// "PMCom_DataService" gives a DataServiceManaged; "ProcessHIDEvent", while the receiver's screen plays, the
        /// OperationManaged that sends input to it.
        /// </summary>
        public bool GetServiceProvider(string Name, ref object Provider)
        {
            if (!m_Session.Connected)
                return false;
            if (Name == "PMCom_DataService")
                Provider = new DataServiceManaged(m_Session);
            else if (Name == "ProcessHIDEvent" && m_Session.HIDOperation != null)
                Provider = new OperationManaged(Name, m_Session.HIDOperation);
            else
                return false;
            return true;
        }

        public void BindFeature(string FeatureName, PMDocumentShareManaged Feature)
        {
            Feature.m_Session = m_Session;
        }

        public object AddCommandHandler(string Command, PBCReturnHandler Handler)
        {
            return m_Session.AddCommandHandler(Command, Handler.Invoke);
        }

        public void RemoveCommandHandler(string Command, object Handle)
        {
            m_Session.RemoveCommandHandler(Command, Handle);
        }

        public bool Command(string Command, Dictionary<string, object> Params, PBCReturnHandler Handler)
        {
            return m_Session.Command(Command, Params, Handler == null ? null : new System.Action<Dictionary<string, object>, Dictionary<string, object>>(Handler));
        }

        /// <summary>
        /// UserData comes back to Handler as InData["UserData"].
        /// </summary>
        public bool IssueCommand2Peer(string Command, Dictionary<string, object> Params, PBCReturnHandler Handler, uint ExchangeID, PBCReturnHandler UserData = null)
        {
            return m_Session.IssueCommand(Command, Params, Handler == null ? null : new System.Action<Dictionary<string, object>, Dictionary<string, object>>(Handler), ExchangeID, UserData);
        }

        /// <summary>
        /// Null when the job cannot be issued; its result comes to Handler as InData["ErrorCode"].
        /// </summary>
        public PMJobManaged IssueJob2Peer(string JobName, Dictionary<string, object> Params, JobEventHandler Handler)
        {
            Job job = m_Session.IssueJob(JobName, Params, Handler == null ? null : new System.Action<Dictionary<string, object>, Dictionary<string, object>>(Handler));
            return job == null ? null : new PMJobManaged(job);
        }
    }
}
