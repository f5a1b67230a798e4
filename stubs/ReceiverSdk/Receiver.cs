// Stands in for a presentation receiver box (the PBC peer on another machine) as the vendor's SDK sees it: its
// settings come from one section of receivers.ini; it keeps its attributes (volume, mute, resolution, aspect ratio,
// stream mode...), its joiners and what each one runs with which start options, the moderator and its password, shared
// documents, cameras and the input it gets, and answers commands and jobs from that state; its USB back channel sends
// input to the presenting PC.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace ReceiverSdk
{
    public sealed class Receiver
    {
        public const int Running = 1002, Stopped = 1004, Paused = 1005;
        public const int ErrNone = 0, ErrFailed = -1, ErrAuth = -3, ErrPresenterExist = -8;

        public readonly string Name, Address, LoginCode, DisplayVersion;
        public readonly int Port, DeviceType, Attr;
        public readonly uint Version, SupportedFeatures;
        public string AdminPassword, Moderator, FullScreen, CameraHolder, CameraToken;
        public bool Online = true;
        public readonly bool Speakerphone, ConferenceControl;
        public readonly List<string> Cameras, OtherJoiners;
        /// <summary>Attributes set by Set* commands and read back by Get* commands (Volume, Mute, Res, AspectRatio, StreamMode...).</summary>
        public readonly Dict Attributes = new Dict();
        /// <summary>Running features per joiner: joiner ID, then feature ID to state (1002 running, 1005 paused).</summary>
        public readonly Dictionary<string, Dictionary<uint, int>> Features = new Dictionary<string, Dictionary<uint, int>>();
        /// <summary>The options each joiner started its presenting feature with (EnableUSBBackChannel, EnableRemoteCursor, Force).</summary>
        public readonly Dictionary<string, Dict> StartOptions = new Dictionary<string, Dict>();
        /// <summary>Mouse, keyboard and touch events a window of this PC sent to the receiver's screen (HIDType, HIDAction, MouseParam1/2 or Symbol).</summary>
        public readonly List<Dict> HidEvents = new List<Dict>();
        /// <summary>Shared documents: session ID to the sharer and the paths of its files.</summary>
        public readonly Dictionary<uint, KeyValuePair<string, List<string>>> Shares = new Dictionary<uint, KeyValuePair<string, List<string>>>();
        readonly List<Session> m_Sessions = new List<Session>();
        string m_Invited;       // the PC the moderator last asked to present
        readonly IntPtr m_UID, m_MAC;
        readonly byte[] m_UIDBytes, m_MACBytes;

        internal Receiver(string name, Dictionary<string, string> s, string folder)
        {
            Func<string, string, string> get = (k, d) => s.ContainsKey(k) ? s[k] : d;
            Name = name;
            Address = get("Address", "");
            Port = int.Parse(get("Port", "6618"));
            LoginCode = get("LoginCode", "");
            DisplayVersion = get("Version", "2.0");
            string[] v = DisplayVersion.Split('.');
            Version = (uint.Parse(v[0]) << 16) | (v.Length > 1 ? uint.Parse(v[1]) & 0xFFFF : 0);
            DeviceType = int.Parse(get("DeviceType", "8"));
            Attr = int.Parse(get("Attr", "0"));
            SupportedFeatures = uint.Parse(get("SupportedFeatures", "7"));
            AdminPassword = get("AdminPassword", "");
            Speakerphone = get("Speakerphone", "0") == "1";
            ConferenceControl = get("ConferenceControl", "1") == "1";
            Cameras = List(get("Cameras", ""));
            OtherJoiners = List(get("Joiners", ""));
            foreach (string j in OtherJoiners)
            {
                Features[j] = new Dictionary<uint, int>();
                if (s.ContainsKey("Share." + j))
                    Shares[(uint)Sdk.NextId()] = new KeyValuePair<string, List<string>>(j, List(s["Share." + j]).Select(f => Path.Combine(folder, f)).ToList());
            }
            foreach (string k in new[] { "Volume=50", "Mute=0", "Res=0", "AspectRatio=0", "Type=0", "RadioBand=5", "StreamMode=1" })
                Attributes[k.Split('=')[0]] = int.Parse(k.Split('=')[1]);
            foreach (KeyValuePair<string, string> a in s.Where(a => a.Key.StartsWith("Attr.")))
                Attributes[a.Key.Substring(5)] = int.Parse(a.Value);
            m_UIDBytes = Encoding.ASCII.GetBytes(Name + "@" + Address);
            m_MACBytes = new byte[] { 0x02, 0, 0 }.Concat(Address.Split('.').Select(b => byte.Parse(b)).Skip(1)).ToArray();
            m_UID = Sdk.Native(m_UIDBytes);
            m_MAC = Sdk.Native(m_MACBytes);
        }

        static List<string> List(string s)
        {
            return s.Split(new[] { ',', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => x.Trim()).ToList();
        }

        /// <summary>The record this receiver announces, with the types the discovery report carries.</summary>
        public Dict Report(int status, int state)
        {
            return new Dict {
                { "Status", status }, { "m_SupportedFeatures", SupportedFeatures }, { "m_WantedFeature", 128u }, { "m_Name", Name },
                { "m_DisplayVersionNumber", DisplayVersion }, { "m_Password", "" }, { "m_Address", Address }, { "m_Options", "" },
                { "m_Port", Port }, { "m_DeviceType", DeviceType }, { "m_DiscoveringState", state }, { "m_CommWay", (int)DiscoveryWay.Lan },
                { "m_Attr", Attr }, { "m_UIDLength", m_UIDBytes.Length }, { "m_UID", m_UID }, { "m_MACLength", m_MACBytes.Length },
                { "m_MAC", m_MAC }, { "jid", Name + "@" + Address }, { "serverType", "Receiver" }, { "xmppSupport", false },
                { "xfOptions", 0 }, { "wanIP", 0u }, { "wanAuthPort", (ushort)0 }, { "wanAudioPort", (ushort)0 },
                { "wanVideoPort", (ushort)0 }, { "DomainHandle", Sdk.DomainHandle }, { "m_Version", Version } };
        }

        public IList<string> Joiners
        {
            get { lock (this) return OtherJoiners.Concat(m_Sessions.Select(x => x.JoinerID)).Distinct().ToList(); }
        }

        public string Presenter
        {
            get { lock (this) return Features.Where(f => f.Value.Keys.Any(Presenting)).Select(f => f.Key).FirstOrDefault(); }
        }

        /// <summary>Desktop (1) and camera (2) present; the audio input/output feature (0x1000) runs beside them.</summary>
        static bool Presenting(uint feature) { return feature == 1 || feature == 2; }

        /// <summary>Logs a joiner in with the login code; null when the code is wrong.</summary>
        public Session Connect(string joinerID, string loginCode, string api, Dict playArgs)
        {
            if (!Online || (LoginCode.Length > 0 && loginCode != LoginCode))
                return null;
            Session s = new Session(this, joinerID ?? "", api, playArgs);
            bool first;
            lock (this)
            {
                first = !m_Sessions.Any(x => x.JoinerID == s.JoinerID);
                m_Sessions.Add(s);
                if (!Features.ContainsKey(s.JoinerID)) Features[s.JoinerID] = new Dictionary<uint, int>();
            }
            if (first) SendToModerator("AddJoiner", new Dict { { "JoinerID", s.JoinerID } });
            return s;
        }

        /// <summary>
        /// Serves the receiver's camera and speakerphone over RTSP (rtsp://address:554/mjpg&lt;token&gt;?w=&amp;h=) to the
        /// camera holder's token only; null otherwise. The stream is one more session of the holder, and its device is
        /// reported connected (PM_UVC_RTSP_CONNECTION_STATUS: Status 2, DeviceID).
        /// </summary>
        public Session Stream(string device, Uri url, string api, Dict playArgs)
        {
            string holder;
            lock (this) holder = Online && CameraHolder != null && url.AbsolutePath == "/mjpg" + CameraToken ? CameraHolder : null;
            if (holder == null)
                return null;
            Session s = new Session(this, holder, api, playArgs);
            lock (this) m_Sessions.Add(s);
            Sdk.Notify("PM_UVC_RTSP_CONNECTION_STATUS", new Dict { { "Status", 2 }, { "DeviceID", device } });
            return s;
        }

        /// <summary>A joiner is gone with its last session (a PC may hold more: screen view, camera stream).</summary>
        internal void Leave(Session s, bool report)
        {
            bool last, moderator;
            lock (this)
            {
                m_Sessions.Remove(s);
                last = !m_Sessions.Any(x => x.JoinerID == s.JoinerID);
                if (last) Features.Remove(s.JoinerID);
                if (moderator = last && Moderator == s.JoinerID) Moderator = null;
                if (last && CameraHolder == s.JoinerID) CameraHolder = null;
            }
            s.Dropped(report);
            if (last) SendToModerator("RemoveJoiner", new Dict { { "JoinerID", s.JoinerID } });
            if (moderator) Send("ChangeToNormal", new Dict(), x => true);
        }

        /// <summary>The receiver is switched off or leaves the network: it is reported lost and every session drops.</summary>
        public void GoAway()
        {
            Online = false;
            Sdk.ReportLost(this);
            foreach (Session s in Sessions()) Leave(s, true);
        }

        List<Session> Sessions() { lock (this) return m_Sessions.ToList(); }

        /// <summary>A key of the receiver's remote control (PageUp, PageDown, AspectRatioCycle, SuspendFromRC, StopFromRC) goes to the logged-in PC, its name under "index".</summary>
        public bool RemoteControl(string key)
        {
            if (Sessions().Count == 0) return false;
            Sdk.Notify("Command:" + key, new Dict { { "index", key } });
            return true;
        }

        /// <summary>A receiver of version 2.0 or later runs its USB back channel itself (IsRxControlBackChannel).</summary>
        public bool ControlsBackChannel { get { return Version >= 0x20000; } }

        /// <summary>
        /// An event of the receiver's USB back channel (HIDType, HIDAction, MouseParam1/2 or Symbol) goes to the presenting PC
        /// through its GUIThreadExecutor (ProcessHIDEvent), only while the back channel is on: the receiver runs it itself or the
        /// presenter started with EnableUSBBackChannel. The operation injects it there (Sdk.Injected). False when it is not sent.
        /// </summary>
        public bool BackChannel(Dict hidEvent)
        {
            string presenter = Presenter;
            Dict options;
            lock (this)
                if (presenter == null || !m_Sessions.Any(s => s.JoinerID == presenter) || !(ControlsBackChannel || StartOptions.TryGetValue(presenter, out options)
                        && options.ContainsKey("EnableUSBBackChannel") && (bool)options["EnableUSBBackChannel"]))
                    return false;
            Dict e = new Dict(hidEvent);
            return Sdk.Execute("GUIThreadExecutor", "ProcessHIDEvent", (i, o) => { lock (Sdk.Injected) Sdk.Injected.Add(e); }, false);
        }

        /// <summary>Sends a receiver command to every session's handlers of that name (except one).</summary>
        internal void Send(string command, Dict data, Func<Session, bool> to)
        {
            foreach (Session s in Sessions().Where(to)) s.Deliver(command, data);
        }

        void SendToModerator(string command, Dict data) { Send(command, data, s => s.JoinerID == Moderator); }

        /// <summary>Sends a command to a joiner's own PCs; false when the joiner is only listed in the settings (the receiver acts for it).</summary>
        bool AskJoiner(string joiner, string command, Dict data)
        {
            if (!Sessions().Any(s => s.JoinerID == joiner)) return false;
            Send(command, data, s => s.JoinerID == joiner);
            return true;
        }

        static string Feature(uint id) { return id == 2 ? "PM_Feature_Cam" : id == 0x1000 ? "PM_Feature_AudioInputOutput" : "PM_Feature_Desktop"; }

        /// <summary>Sets a joiner's feature state and tells that joiner's sessions and the moderator.</summary>
        int SetFeature(string joiner, uint feature, int state, Dict options = null)
        {
            lock (this)
            {
                if (!Features.ContainsKey(joiner)) return ErrFailed;
                Dictionary<uint, int> f = Features[joiner];
                if (state == Running && !f.ContainsKey(feature))
                {
                    string other = Presenter;       // one presenter at a time: the one before stops
                    if (Presenting(feature) && other != null && other != joiner) foreach (uint id in Features[other].Keys.Where(Presenting).ToList()) SetFeature(other, id, Stopped);
                    if (Presenting(feature)) StartOptions[joiner] = options ?? new Dict();
                }
                else if (!f.ContainsKey(feature)) return ErrFailed;
                if (state == Stopped) f.Remove(feature); else f[feature] = state;
            }
            foreach (Session s in Sessions().Where(x => x.JoinerID == joiner)) s.FeatureChanged(Feature(feature), state);
            if (Presenting(feature)) SendToModerator(state == Stopped ? "UpdateAdmUIStop" : "UpdateAdmUIPlay", new Dict { { "Presenter", joiner }, { "FeatureName", Feature(feature) } });
            return ErrNone;
        }

        /// <summary>Answers a PBC command (PM_PBC_CMD_*) of a session.</summary>
        internal Dict Command(Session from, string name, Dict a)
        {
            uint feature = a.ContainsKey("FeatureID") ? Convert.ToUInt32(a["FeatureID"]) : 1;
            int err = ErrNone;
            Dict reply = new Dict();
            switch (name)
            {
                case "PM_PBC_CMD_StartDocumentShare":
                case "PM_PBC_CMD_StopDocumentShare":
                    break;
                case "PM_PBC_CMD_StartFeature":
                    err = SetFeature(from.JoinerID, feature, Running);
                    break;
                case "PM_PBC_CMD_StopFeature":
                    err = SetFeature(from.JoinerID, feature, Stopped);
                    break;
                case "PM_PBC_CMD_Set_StreamMode":
                    lock (this)
                    {
                        if (!Features[from.JoinerID].ContainsKey(feature)) { err = ErrFailed; break; }
                        Attributes["StreamMode"] = Convert.ToInt32(a["Mode"]);
                        if (a.ContainsKey("Width")) { Attributes["Width"] = Convert.ToInt32(a["Width"]); Attributes["Height"] = Convert.ToInt32(a["Height"]); }
                    }
                    break;
                case "PM_PBC_CMD_Set_Attributes":
                    err = SetRole(from, a, reply);
                    break;
                case "PM_PBC_CMD_OpenMsgDataExchange":
                    string peer = a.ContainsKey("JoinerID_0") ? a["JoinerID_0"] as string : null;
                    if (!Joiners.Contains(peer)) { err = ErrFailed; break; }
                    uint exchange = (uint)Sdk.NextId();
                    from.Exchanges[exchange] = peer;
                    reply["MsgExchangeID"] = exchange;
                    reply["DataExchangeID"] = (uint)Sdk.NextId();
                    break;
                default:
                    err = ErrFailed;
                    break;
            }
            reply["ErrorCode"] = err;
            return reply;
        }

        /// <summary>
        /// RoleType 2 or 3 asks to become moderator with the admin password; the first password sets it. 1 leaves. The other
        /// joiners follow: conference control under a moderator of role 2 (the mixed role 3 leaves them as they are), normal after.
        /// </summary>
        int SetRole(Session from, Dict a, Dict reply)
        {
            int role = Convert.ToInt32(a["RoleType"]);
            lock (this)
            {
                if (role == 1)
                {
                    if (Moderator == from.JoinerID) { Moderator = null; Send("ChangeToNormal", new Dict(), s => s.JoinerID != from.JoinerID); }
                    return ErrNone;
                }
                string pwd = a.ContainsKey("Password") ? a["Password"] as string ?? "" : "";
                if (!ConferenceControl || (Moderator != null && Moderator != from.JoinerID))
                    return ErrFailed;
                if (AdminPassword.Length == 0)
                {
                    AdminPassword = pwd;
                    reply["FirstAuth"] = true;
                }
                else if (pwd != AdminPassword)
                    return ErrAuth;
                Moderator = from.JoinerID;
                if (role == 2) Send("ChangeToConfCtrl", new Dict(), s => s.JoinerID != from.JoinerID);
            }
            return ErrNone;
        }

        /// <summary>Answers a command issued to the peer (IssueCommand2Peer). GetJoinerList replies with the joiner IDs only.</summary>
        internal Dict Peer(Session from, string name, Dict a, uint exchangeID)
        {
            Dict reply = new Dict();
            int err = ErrNone;
            string joiner = a.ContainsKey("JoinerID") ? Convert.ToString(a["JoinerID"]) : from.JoinerID;
            lock (this)
            {
                switch (name)
                {
                    case "GetJoinerList":
                        int n = 0;
                        foreach (string j in Joiners) reply["Joiner" + n++] = j;
                        return reply;
                    case "CheckAdminExist":
                        reply["AdminExist"] = Moderator != null;     // a moderator is in: newcomers join under conference control
                        break;
                    case "SetAdminPassword":
                        if (Moderator != null && Moderator != from.JoinerID) err = ErrFailed;
                        else AdminPassword = a["Password"] as string ?? "";
                        break;
                    case "ResetAdminPassword":
                        if (Moderator != null && Moderator != from.JoinerID) err = ErrFailed;
                        else AdminPassword = "";
                        break;
                    case "GetCameraList":
                        reply["GetCameraList"] = Cameras.Count > 0;
                        reply["GetSpeakphone"] = Speakerphone;
                        break;
                    case "AcquireCamera":
                        if (Cameras.Count == 0 && !Speakerphone) { err = ErrFailed; break; }
                        if (CameraHolder == null) { CameraHolder = joiner; CameraToken = Guid.NewGuid().ToString("N"); }
                        reply["JoinerID"] = CameraHolder;
                        if (CameraHolder == joiner) reply["Token"] = CameraToken;
                        break;
                    case "ReleaseCamera":
                        if (CameraHolder != joiner || (a.ContainsKey("Token") && a["Token"] as string != CameraToken)) { err = ErrFailed; break; }
                        CameraHolder = CameraToken = null;
                        reply["JoinerID"] = joiner;
                        break;
                    case "GetAirViewAddress":
                        reply["AirViewAddress"] = "http://" + Address + ":" + Port + "/airview";
                        break;
                    case "GetPlayerAttributes":
                        foreach (KeyValuePair<string, object> attr in Attributes) reply[attr.Key] = attr.Value;
                        reply["ServerIP"] = Address;
                        break;
                    case "PMS_Command_Cal_Statistics":
                        reply["Joiners"] = Joiners.Count;
                        break;
                    case "PM_DTS_CMD_GetPreview2":
                        err = from.SendPreview(a, exchangeID) ? ErrNone : ErrFailed;
                        break;
                    case "NotifyDS_ShareSessionStarted":
                    case "NotifyDS_ShareSessionStopped":
                        uint id = Convert.ToUInt32(a["SessionID"]);
                        if (name.EndsWith("Started"))
                            Shares[id] = new KeyValuePair<string, List<string>>(from.JoinerID, Enumerable.Range(0, Convert.ToInt32(a["FileCount"]))
                                .Select(i => Encoding.UTF8.GetString(Convert.FromBase64String((string)a["File" + i]))).ToList());
                        else
                            Shares.Remove(id);
                        // The notices go to the chosen joiners (Joiner0...), to every other joiner when none is chosen.
                        List<object> to = Enumerable.Range(0, a.ContainsKey("JoinerCount") ? Convert.ToInt32(a["JoinerCount"]) : 0).Select(i => a["Joiner" + i]).ToList();
                        Send(name, a, s => s != from && (to.Count == 0 || to.Contains(s.JoinerID)));
                        break;
                    default:
                        // Get<Name> reads back what Set<Name> (its Index) or another command (its first value) kept.
                        string key = (name.StartsWith("Get") || name.StartsWith("Set") ? name.Substring(3) : name).Replace("AudioVolume", "Volume")
                                         .Replace("AudioMute", "Mute").Replace("Resolution", "Res").Replace("OutputType", "Type");
                        if (!name.StartsWith("Get")) Attributes[key] = a.ContainsKey("Index") ? a["Index"] : a.Values.FirstOrDefault();
                        else if (Attributes.ContainsKey(key)) reply[key] = Attributes[key];
                        else err = ErrFailed;
                        break;
                }
            }
            reply["ErrorCode"] = err;
            return reply;
        }

        /// <summary>Runs a job (IssueJob2Peer) and returns its ErrorCode.</summary>
        internal int Job(Session from, string name, Dict a)
        {
            uint feature = a.ContainsKey("FeatureID") ? Convert.ToUInt32(a["FeatureID"]) : 1;
            string joiner = a.ContainsKey("JoinerID") ? Convert.ToString(a["JoinerID"]) : a.ContainsKey("NextName") ? Convert.ToString(a["NextName"]) : from.JoinerID;
            // Only the moderator acts on another joiner.
            if (joiner != from.JoinerID && Moderator != from.JoinerID)
                return ErrFailed;
            switch (name)
            {
                case "NS_CMD_Transfer":
                    if (feature != 1 && feature != 2) return ErrFailed;
                    // Another joiner presenting is replaced only when the start says Force, or by the moderator (or the PC he asked).
                    string presenter = Presenter;
                    if (presenter != null && presenter != joiner && Moderator != from.JoinerID && m_Invited != joiner && !(a.ContainsKey("Force") && (bool)a["Force"]))
                        return ErrPresenterExist;
                    // A PC the moderator puts on screen is asked to present (it starts its feature itself).
                    if (joiner != from.JoinerID && AskJoiner(joiner, "NS_CMD_Replay", new Dict { { "FeatureID", feature } })) { m_Invited = joiner; return ErrNone; }
                    if (m_Invited == joiner) m_Invited = null;
                    return SetFeature(joiner, feature, Running, a);
                case "NSS_CMD_StopFeature":
                    // A PC the moderator stops is told its presenting state, stopped, and stops its feature itself.
                    if (joiner != from.JoinerID && AskJoiner(joiner, "NSS_CMD_CheckPresentState", new Dict { { "State", Stopped }, { "FeatureID", feature } })) return ErrNone;
                    return SetFeature(joiner, feature, Stopped);
                case "NSS_CMD_SuspendFeature":
                    return SetFeature(joiner, feature, Paused);
                case "NSS_CMD_ResumeFeature":
                    return SetFeature(joiner, feature, Running);
                case "EnterFullViewMode":
                case "LeaveFullViewMode":
                    bool enter = name[0] == 'E';
                    string who = Convert.ToString(a[name]);
                    lock (this)
                    {
                        if (!Features.ContainsKey(who) || Features[who].Count == 0) return ErrFailed;
                        FullScreen = enter ? who : null;
                    }
                    SendToModerator("UpdateAdmUIFullScreen", new Dict { { "Presenter", who }, { "Status", enter ? 1 : 0 } });
                    return ErrNone;
                default:
                    return ErrFailed;
            }
        }

        /// <summary>A preview of a joiner's screen: a 24-bit BMP of the requested size in a colour made from the joiner's state.</summary>
        internal byte[] Preview(string joiner, int width, int height)
        {
            width = Math.Max(1, Math.Min(width, 640));
            height = Math.Max(1, Math.Min(height, 480));
            int hash = joiner.Aggregate(17, (h, c) => h * 31 + c);
            bool presenting = Presenter == joiner;
            byte[] pixel = { (byte)hash, (byte)(hash >> 8), (byte)(presenting ? 255 : 64) };
            int stride = (width * 3 + 3) & ~3;
            byte[] bmp = new byte[54 + stride * height];
            Encoding.ASCII.GetBytes("BM").CopyTo(bmp, 0);
            BitConverter.GetBytes(bmp.Length).CopyTo(bmp, 2);
            BitConverter.GetBytes(54).CopyTo(bmp, 10);
            BitConverter.GetBytes(40).CopyTo(bmp, 14);
            BitConverter.GetBytes(width).CopyTo(bmp, 18);
            BitConverter.GetBytes(height).CopyTo(bmp, 22);
            BitConverter.GetBytes((short)1).CopyTo(bmp, 26);
            BitConverter.GetBytes((short)24).CopyTo(bmp, 28);
            BitConverter.GetBytes(stride * height).CopyTo(bmp, 34);
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    pixel.CopyTo(bmp, 54 + y * stride + x * 3);
            return bmp;
        }
    }
}
