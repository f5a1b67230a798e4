// Stands in for the vendor's native receiver SDK DLL (player core, discovery, notification bus, property
// manager, operation manager) and, through Receiver.cs, for the receiver boxes it drives. The receivers it knows
// come from receivers.ini beside the program (a test may Load another file). Every callback and notification
// goes out on the SDK's own worker thread, never inline.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace ReceiverSdk
{
    public static class Sdk
    {
        public const string ScanNotification = "PM_Notification_Belongings_Scan_Status";
        // Scan report statuses: 0 scan started, 1 record, 2 scan stopped, 3 probing started, 4 probed record, 5 probing stopped.
        const int FoundState = (int)BelongingsState.BELONGING_FINDED, LostState = (int)BelongingsState.BELONGING_LOST;

        static readonly object s_Lock = new object();
        static readonly BlockingCollection<Action> s_Queue = new BlockingCollection<Action>();
        static readonly Dictionary<string, List<Action<Dict>>> s_Observers = new Dictionary<string, List<Action<Dict>>>();
        static readonly Dictionary<string, Action<string, Action<Dict, Dict>, bool>> s_Executors = new Dictionary<string, Action<string, Action<Dict, Dict>, bool>>();
        static List<Receiver> s_Receivers;
        static bool s_Scanning, s_Probing;
        static IntPtr s_DomainHandle;
        static int s_NextId = 1;
        // While a scan runs, the receivers on the network announce themselves again every 10 s, as on a LAN (the
        // program drops a receiver that is not seen again within 30 s).
        static readonly Timer s_Announce = new Timer(_ => { if (s_Scanning) Announce(); }, null, 10000, 10000);

        /// <summary>Last value posted for every configuration key (PM_Desktop_*, PM_VS_*, ...).</summary>
        public static readonly Dict Config = new Dict();
        /// <summary>This PC's hardware properties, from the [Properties] section.</summary>
        public static readonly Dict Properties = new Dict();
        /// <summary>Mouse and keyboard events a receiver's back channel injected into this PC (ProcessHIDEvent run by the program's executor).</summary>
        public static readonly List<Dict> Injected = new List<Dict>();
        /// <summary>The virtual camera, microphone and speaker driver.</summary>
        public static readonly VirtualDevices Devices = new VirtualDevices();
        public static string SettingsPath { get; private set; }
        public static string HostName;
        public static bool Initialized, ServiceRunning;

        static Sdk()
        {
            Thread worker = new Thread(() => { foreach (Action a in s_Queue.GetConsumingEnumerable()) Run(a); });
            worker.IsBackground = true;
            worker.Name = "ReceiverSdk worker";
            worker.Start();
        }

        static void Run(Action a)
        {
            try { a(); }
            catch (Exception e) { Console.Error.WriteLine("ReceiverSdk callback failed: " + e); }
        }

        /// <summary>Queues a callback on the SDK's worker thread.</summary>
        public static void Post(Action a) { s_Queue.Add(a); }

        internal static int NextId() { return Interlocked.Increment(ref s_NextId); }

        public static IList<Receiver> Receivers
        {
            get { lock (s_Lock) { if (s_Receivers == null) Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "receivers.ini")); return s_Receivers.ToList(); } }
        }

        public static Receiver Find(string address)
        {
            return Receivers.FirstOrDefault(r => r.Online && string.Equals(r.Address, address, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Loads the receivers, the virtual device formats and the properties from an ini file. Receivers of the
        /// previous file that the new one lacks go away: they are reported lost and their sessions drop.
        /// </summary>
        public static void Load(string path)
        {
            Dictionary<string, Dictionary<string, string>> ini = ReadIni(path);
            string folder = Path.GetDirectoryName(Path.GetFullPath(path));
            List<Receiver> gone;
            lock (s_Lock)
            {
                SettingsPath = path;
                List<Receiver> old = s_Receivers ?? new List<Receiver>();
                s_Receivers = new List<Receiver>();
                foreach (KeyValuePair<string, Dictionary<string, string>> s in ini)
                {
                    if (s.Key == "Properties")
                        foreach (KeyValuePair<string, string> p in s.Value)
                        {
                            object now = ParseValue(p.Value), was;
                            lock (Properties) { Properties.TryGetValue(p.Key, out was); Properties[p.Key] = now; }
                            if (was != null && !was.Equals(now)) Notify("Property:" + p.Key, new Dict { { "OLD", was }, { "NEW", now } });
                        }
                    else if (s.Key == "VirtualDevice")
                        Devices.Load(s.Value);
                    else
                    {
                        Receiver kept = old.FirstOrDefault(r => r.Name == s.Key && r.Online);
                        s_Receivers.Add(kept ?? new Receiver(s.Key, s.Value, folder));
                    }
                }
                gone = old.Where(r => !s_Receivers.Contains(r)).ToList();
            }
            foreach (Receiver r in gone) r.GoAway();
        }

        static Dictionary<string, Dictionary<string, string>> ReadIni(string path)
        {
            Dictionary<string, Dictionary<string, string>> ini = new Dictionary<string, Dictionary<string, string>>();
            Dictionary<string, string> section = null;
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                    continue;
                if (line[0] == '[')
                    ini[line.Trim('[', ']').Trim()] = section = new Dictionary<string, string>();
                else if (section != null && line.Contains('='))
                    section[line.Substring(0, line.IndexOf('=')).Trim()] = line.Substring(line.IndexOf('=') + 1).Trim();
            }
            return ini;
        }

        static object ParseValue(string v)
        {
            bool b; int i;
            if (bool.TryParse(v, out b)) return b;
            if (int.TryParse(v, out i)) return i;
            return v;
        }

        // ---- notification bus ----

        public static object Observe(string name, Action<Dict> handler)
        {
            lock (s_Observers)
            {
                if (!s_Observers.ContainsKey(name)) s_Observers[name] = new List<Action<Dict>>();
                s_Observers[name].Add(handler);
            }
            return handler;
        }

        public static void Unobserve(string name, object token)
        {
            lock (s_Observers) { if (s_Observers.ContainsKey(name)) s_Observers[name].Remove(token as Action<Dict>); }
        }

        /// <summary>Observes a property of this PC; the handler gets its old and new value when a loaded settings file changes it.</summary>
        public static object ObserveProperty(string name, Action<object, object> handler)
        {
            return Observe("Property:" + name, d => handler(d["OLD"], d["NEW"]));
        }

        /// <summary>Delivers a notification to every observer of its name, each with its own copy, on the worker.</summary>
        public static void Notify(string name, Dict data)
        {
            List<Action<Dict>> handlers;
            lock (s_Observers) { handlers = s_Observers.ContainsKey(name) ? s_Observers[name].ToList() : new List<Action<Dict>>(); }
            foreach (Action<Dict> h in handlers)
                Post(() => h(new Dict(data ?? new Dict())));
        }

        /// <summary>A notification posted by the program: its value is kept as configuration, then delivered.</summary>
        public static void PostNotification(string name, Dict data)
        {
            lock (Config) Config[name] = data != null && data.ContainsKey("VALUE") ? data["VALUE"] : data;
            Notify(name, data);
        }

        // ---- operation manager: operations run through a named executor ----

        public static void RegisterExecutor(string name, Action<string, Action<Dict, Dict>, bool> executor)
        {
            lock (s_Executors) s_Executors[name] = executor;
        }

        /// <summary>Hands a named operation to its executor on the worker; false when no such executor is registered.</summary>
        public static bool Execute(string executor, string operation, Action<Dict, Dict> body, bool wait)
        {
            Action<string, Action<Dict, Dict>, bool> e;
            lock (s_Executors) s_Executors.TryGetValue(executor, out e);
            if (e == null)
                return false;
            Post(() => e(operation, body, wait));
            return true;
        }

        // ---- remote-control commands of the receivers to this PC ----

        public static object AddCommandHandler(string name, Action<Dict, Dict> handler)
        {
            return Observe("Command:" + name, d => handler(d, new Dict()));
        }

        public static void RemoveCommandHandler(string name, object token) { Unobserve("Command:" + name, token); }

        // ---- player ----

        public static void Init() { Initialized = true; Notify("Notification_CheckPoints", new Dict { { "CHECKPOINT", 1 } }); }

        public static bool StartService()
        {
            ServiceRunning = Initialized;
            if (ServiceRunning) Notify("Notification_CheckPoints", new Dict { { "CHECKPOINT", 2 } });
            return ServiceRunning;
        }

        public static void StopService()
        {
            ServiceRunning = false;
            Notify("Notification_CheckPoints", new Dict { { "CHECKPOINT", 3 } });
        }

        /// <summary>Logs in to the LAN domain; its state (1 = enabled) and handle go out under notificationName.</summary>
        public static void LoginDomain(string domain, string user, string password, string notificationName)
        {
            lock (s_Lock) { if (s_DomainHandle == IntPtr.Zero) s_DomainHandle = new IntPtr(NextId()); }
            Notify(notificationName, new Dict { { "STATE", 1 }, { "DOMAINHANDLE", s_DomainHandle }, { "DOMAIN", domain } });
        }

        public static IntPtr DomainHandle { get { return s_DomainHandle; } }

        // ---- discovery ----

        public static void StartScan()
        {
            s_Scanning = true;
            Notify(ScanNotification, new Dict { { "Status", 0 } });
            Announce();
        }

        static void Announce()
        {
            foreach (Receiver r in Receivers.Where(r => r.Online)) Notify(ScanNotification, r.Report(1, FoundState));
        }

        public static void StopScan()
        {
            s_Scanning = false;
            Notify(ScanNotification, new Dict { { "Status", 2 } });
        }

        /// <summary>Probing needs the handle of the logged-in domain.</summary>
        public static bool StartProbeDomain(IntPtr domain)
        {
            if (domain == IntPtr.Zero || domain != s_DomainHandle)
                return false;
            s_Probing = true;
            Notify(ScanNotification, new Dict { { "Status", 3 } });
            foreach (Receiver r in Receivers.Where(r => r.Online)) Notify(ScanNotification, r.Report(4, FoundState));
            return true;
        }

        public static void StopProbeDomain(IntPtr domain)
        {
            if (!s_Probing || domain != s_DomainHandle)
                return;
            s_Probing = false;
            Notify(ScanNotification, new Dict { { "Status", 5 } });
        }

        /// <summary>Asks the receiver at an address for its record; null (nothing reported) when nobody answers there.</summary>
        public static Dict Probe(string address)
        {
            Receiver r = Find(address);
            return r == null ? null : r.Report(1, FoundState);
        }

        internal static void ReportLost(Receiver r)
        {
            if (s_Scanning) Notify(ScanNotification, r.Report(1, LostState));
            if (s_Probing) Notify(ScanNotification, r.Report(4, LostState));
        }

        internal static IntPtr Native(byte[] bytes)
        {
            IntPtr p = Marshal.AllocHGlobal(bytes.Length);
            Marshal.Copy(bytes, 0, p, bytes.Length);
            return p;
        }
    }
}
