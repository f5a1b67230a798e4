// Stands in for the vendor SDK's playback controller (PBC): one login of this PC to a receiver box, with its
// command handlers, commands, jobs, data service (previews), input operation and document-share transfers.
// Everything it reports goes out on the SDK's worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;
using System.Threading;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace ReceiverSdk
{
    public sealed class Session
    {
        public readonly Receiver Receiver;
        public readonly string JoinerID, Api;
        public readonly Dict PlayArgs;
        /// <summary>The session's handle; feature handles are made the same way.</summary>
        public readonly IntPtr Handle = new IntPtr(Sdk.NextId());
        public bool Connected { get; private set; }
        // The program's PBC delegate.
        public Func<string, bool> CanFeatureStart;
        public Action<string, object> BeforeFeatureStart;
        public Action<string, object, int, Dict> FeatureStatusChanged;
        public Action<object, int, Dict> StatusChanged;
        readonly Dictionary<string, List<Action<Dict, Dict>>> m_Handlers = new Dictionary<string, List<Action<Dict, Dict>>>();
        readonly Dictionary<string, IntPtr> m_FeatureHandles = new Dictionary<string, IntPtr>();
        readonly Dictionary<uint, Action<Dict>> m_DataReceivers = new Dictionary<uint, Action<Dict>>();
        internal readonly Dictionary<uint, string> Exchanges = new Dictionary<uint, string>();
        readonly HashSet<uint> m_Downloads = new HashSet<uint>(), m_Cancelled = new HashSet<uint>();

        internal Session(Receiver receiver, string joinerID, string api, Dict playArgs)
        {
            Receiver = receiver;
            JoinerID = joinerID;
            Api = api;
            PlayArgs = playArgs ?? new Dict();
            Connected = true;
            // Playing the receiver's media in a window: the player asks the program's display-view controller for the view.
            if (ViewID != 0)
                Sdk.Post(() => InformWall.Default.PlayIn(ViewID));
        }

        /// <summary>The display view the receiver's media plays in; 0 when none.</summary>
        int ViewID
        {
            get { return Api.StartsWith("PBC_MultiMode") && PlayArgs.ContainsKey("PM_Display_DisplayViewID") ? Convert.ToInt32(PlayArgs["PM_Display_DisplayViewID"]) : 0; }
        }

        /// <summary>The receiver's input operation, served while its screen plays in a window of this PC: it records each event it gets.</summary>
        public Action<Dict, Dict> HIDOperation
        {
            get { return ViewID == 0 ? null : new Action<Dict, Dict>((i, o) => { if (Connected) lock (Receiver.HidEvents) Receiver.HidEvents.Add(new Dict(i)); }); }
        }

        public void Disconnect()
        {
            if (Connected) Receiver.Leave(this, true);
        }

        internal void Dropped(bool report)
        {
            Connected = false;
            if (report) Sdk.Post(() => { if (StatusChanged != null) StatusChanged(Handle, Receiver.Stopped, new Dict()); });
            if (ViewID != 0) InformWall.Default.StopIn(ViewID);
        }

        public object AddCommandHandler(string name, Action<Dict, Dict> handler)
        {
            lock (m_Handlers)
            {
                if (!m_Handlers.ContainsKey(name)) m_Handlers[name] = new List<Action<Dict, Dict>>();
                m_Handlers[name].Add(handler);
            }
            // A newcomer hears of the share sessions the other joiners already hold.
            if (name == "NotifyDS_ShareSessionStarted")
                lock (Receiver)
                    foreach (KeyValuePair<uint, KeyValuePair<string, List<string>>> s in Receiver.Shares.Where(s => s.Value.Key != JoinerID))
                    {
                        Dict d = new Dict { { "SessionID", s.Key }, { "FromJoinerID", s.Value.Key }, { "FileCount", s.Value.Value.Count } };
                        for (int i = 0; i < s.Value.Value.Count; i++) d["File" + i] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(s.Value.Value[i]));
                        Sdk.Post(() => handler(d, new Dict()));
                    }
            return handler;
        }

        public void RemoveCommandHandler(string name, object token)
        {
            lock (m_Handlers) { if (m_Handlers.ContainsKey(name)) m_Handlers[name].Remove(token as Action<Dict, Dict>); }
        }

        /// <summary>A command from the receiver to this PC.</summary>
        internal void Deliver(string command, Dict data)
        {
            List<Action<Dict, Dict>> handlers;
            lock (m_Handlers) handlers = m_Handlers.ContainsKey(command) ? m_Handlers[command].ToList() : new List<Action<Dict, Dict>>();
            foreach (Action<Dict, Dict> h in handlers) Sdk.Post(() => h(new Dict(data), new Dict()));
        }

        /// <summary>A PBC command; false when the session is gone. The reply (with ErrorCode) comes on the worker.</summary>
        public bool Command(string name, Dict args, Action<Dict, Dict> reply)
        {
            if (!Connected)
                return false;
            Dict a = new Dict(args ?? new Dict());
            Sdk.Post(() => { Dict r = Receiver.Command(this, name, a); if (reply != null) reply(r, new Dict()); });
            return true;
        }

        /// <summary>A command to the peer; userData comes back in the reply as "UserData".</summary>
        public bool IssueCommand(string name, Dict args, Action<Dict, Dict> reply, uint exchangeID, object userData)
        {
            if (!Connected)
                return false;
            Dict a = new Dict(args ?? new Dict());
            Sdk.Post(() =>
            {
                Dict r = Receiver.Peer(this, name, a, exchangeID);
                if (userData != null) r["UserData"] = userData;
                if (reply != null) reply(r, new Dict());
            });
            return true;
        }

        /// <summary>Issues a job; null when the session is gone. done gets {ErrorCode, JobName} on the worker, after the feature states.</summary>
        public Job IssueJob(string name, Dict args, Action<Dict, Dict> done)
        {
            if (!Connected)
                return null;
            Job job = new Job(name, new Dict(args ?? new Dict()));
            Sdk.Post(() =>
            {
                string next = job.Args.ContainsKey("NextName") ? Convert.ToString(job.Args["NextName"]) : JoinerID;
                uint feature = job.Args.ContainsKey("FeatureID") ? Convert.ToUInt32(job.Args["FeatureID"]) : 1;
                if (name == "NS_CMD_Transfer" && next == JoinerID && CanFeatureStart != null && !CanFeatureStart(feature == 2 ? "PM_Feature_Cam" : "PM_Feature_Desktop"))
                    job.ErrorCode = Receiver.ErrFailed;
                else
                    job.ErrorCode = Receiver.Job(this, name, job.Args);
                job.Done = true;
                // The job's end comes after the feature states it caused, as the program expects (Logout after StopFeature).
                if (done != null) Sdk.Post(() => done(new Dict { { "ErrorCode", job.ErrorCode }, { "JobName", name } }, new Dict()));
            });
            return job;
        }

        /// <summary>The receiver changed a feature of this joiner: a new one is announced with its handle, then its state.</summary>
        internal void FeatureChanged(string feature, int state)
        {
            Sdk.Post(() =>
            {
                IntPtr h;
                lock (m_FeatureHandles)
                {
                    if (!m_FeatureHandles.TryGetValue(feature, out h))
                    {
                        if (state == Receiver.Stopped) return;
                        m_FeatureHandles[feature] = h = new IntPtr(Sdk.NextId());
                        if (BeforeFeatureStart != null) BeforeFeatureStart(feature, h);
                    }
                    if (state == Receiver.Stopped) m_FeatureHandles.Remove(feature);
                }
                if (FeatureStatusChanged != null) FeatureStatusChanged(feature, h, state, new Dict());
            });
        }

        /// <summary>Properties the receiver reports to a logged-in joiner.</summary>
        public object GetProperty(string name)
        {
            switch (name)
            {
                case "IsRxControlBackChannel": return Receiver.ControlsBackChannel;
                case "IsConferenceControlDisable": return !Receiver.ConferenceControl;
                case "IsAdminExist": return Receiver.Moderator != null;
                default: return null;
            }
        }

        // ---- data service: previews ----

        public uint RegisterDataReceiver(Action<Dict> receiver)
        {
            uint ticket = (uint)Sdk.NextId();
            lock (m_DataReceivers) m_DataReceivers[ticket] = receiver;
            return ticket;
        }

        public void UnregisterDataReceiver(uint ticket)
        {
            lock (m_DataReceivers) m_DataReceivers.Remove(ticket);
        }

        /// <summary>Sends the image of the exchange's joiner to the RxTicket: an empty connect event, its 8-byte big-endian length, then units of at most 32 KiB.</summary>
        internal bool SendPreview(Dict a, uint exchangeID)
        {
            string joiner;
            Action<Dict> receiver;
            uint ticket = a.ContainsKey("RxTicket") ? Convert.ToUInt32(a["RxTicket"]) : 0;
            lock (m_DataReceivers) m_DataReceivers.TryGetValue(ticket, out receiver);
            if (!Exchanges.TryGetValue(exchangeID, out joiner) || receiver == null)
                return false;
            byte[] image = Receiver.Preview(joiner, Convert.ToInt32(a["Width"]), Convert.ToInt32(a["Height"]));
            List<byte[]> units = new List<byte[]> { new byte[0], BitConverter.GetBytes(IPAddress.HostToNetworkOrder((long)image.Length)) };
            for (int i = 0; i < image.Length; i += 32768) units.Add(image.Skip(i).Take(32768).ToArray());
            foreach (byte[] unit in units)
                Sdk.Post(() =>
                {
                    IntPtr p = unit.Length > 0 ? Sdk.Native(unit) : IntPtr.Zero;
                    try { receiver(new Dict { { "Ticket", ticket }, { "Event", 2u }, { "DataLen", (uint)unit.Length }, { "Data", p } }); }
                    finally { if (p != IntPtr.Zero) Marshal.FreeHGlobal(p); }
                });
            return true;
        }

        // ---- document share ----

        /// <summary>Offers files of this PC; 0 when there is nothing to share or a file is missing.</summary>
        public uint StartShare(IList<string> files)
        {
            return Connected && files.Count > 0 && files.All(File.Exists) ? (uint)Sdk.NextId() : 0;
        }

        /// <summary>This PC stops sharing: its files are no longer served.</summary>
        public void StopShare(uint session)
        {
            lock (Receiver) if (Receiver.Shares.ContainsKey(session) && Receiver.Shares[session].Key == JoinerID) Receiver.Shares.Remove(session);
        }

        public void StartDownloadSession(string joiner, uint session) { lock (m_Downloads) m_Downloads.Add(session); }

        public void StopDownloadSession(string joiner, uint session) { lock (m_Downloads) m_Downloads.Remove(session); }

        public void CancelDownload(uint task) { lock (m_Downloads) m_Cancelled.Add(task); }

        /// <summary>
        /// Copies a shared file into the target folder. The observer gets the task states: 2 started (TaskHandle),
        /// 7 its SIZE, 4 progress (SIZE written), 5 done, 6 error; 3 stopped ends every task.
        /// </summary>
        public uint DownloadFile(string joiner, uint session, string file, string targetFolder, Action<Dict> observer)
        {
            uint task = (uint)Sdk.NextId();
            Action<int, object> report = (state, size) =>
            {
                Dict d = new Dict { { "State", state }, { "TaskHandle", task } };
                if (size != null) d["SIZE"] = size;
                Sdk.Post(() => observer(d));
            };
            ThreadPool.QueueUserWorkItem(_ =>
            {
                report(2, null);
                string target = null;
                try
                {
                    KeyValuePair<string, List<string>> share;
                    bool open;
                    lock (m_Downloads) open = m_Downloads.Contains(session);
                    lock (Receiver) Receiver.Shares.TryGetValue(session, out share);
                    if (!open || share.Key != joiner || !share.Value.Contains(file))
                        throw new FileNotFoundException("not shared in this session", file);
                    target = Path.Combine(targetFolder, file.Substring(Math.Max(file.LastIndexOf('\\'), file.LastIndexOf('/')) + 1));
                    using (FileStream src = File.OpenRead(file))
                    using (FileStream dst = File.Create(target))
                    {
                        report(7, (ulong)src.Length);
                        byte[] buffer = new byte[32768];
                        for (int n; (n = src.Read(buffer, 0, buffer.Length)) > 0; Thread.Sleep(1))
                        {
                            lock (m_Downloads) if (m_Cancelled.Contains(task) || !m_Downloads.Contains(session)) throw new OperationCanceledException();
                            dst.Write(buffer, 0, n);
                            report(4, (ulong)dst.Length);
                        }
                    }
                    report(5, null);
                }
                catch (OperationCanceledException)
                {
                    File.Delete(target);
                }
                catch (Exception)
                {
                    report(6, null);
                }
                report(3, null);
            });
            return task;
        }
    }

    /// <summary>A job issued to the receiver.</summary>
    public sealed class Job
    {
        public readonly string Name;
        public readonly Dict Args;
        public int ErrorCode;
        public bool Done;

        internal Job(string name, Dict args) { Name = name; Args = args; }
    }
}
