// Stands in for the devices the vendor's SDK drives on this PC: the virtual camera/microphone/speaker driver and the
// virtual extended display (their formats and names come from the [VirtualDevice] section of receivers.ini; they
// record what is activated), the privileged helper service (records its commands), and the inform-wall renderer
// that shows a receiver's screen in the program's window (its views and layout).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace ReceiverSdk
{
    public sealed class VirtualDevices
    {
        public const uint Camera = 1, Microphone = 2, Speaker = 4;
        public uint Width, Height, FourCC, MicRate, MicChannels, MicBits, DisplayTarget, AttachedTarget;
        public string DisplayName = "", AttachedName;
        /// <summary>The driver ID given to Init; 0 while the driver is not initialised.</summary>
        public uint DriverID;
        /// <summary>Active devices: (index, Camera/Microphone/Speaker) to the annotation they were activated with.</summary>
        public readonly Dictionary<KeyValuePair<int, uint>, string> Active = new Dictionary<KeyValuePair<int, uint>, string>();
        public readonly Dictionary<uint, int> Modes = new Dictionary<uint, int>();
        public readonly Dictionary<KeyValuePair<int, uint>, int> Resets = new Dictionary<KeyValuePair<int, uint>, int>();
        public readonly List<KeyValuePair<string, Dict>> HelperCommands = new List<KeyValuePair<string, Dict>>();
        readonly List<Action<Dict>> m_Observers = new List<Action<Dict>>();

        internal void Load(Dictionary<string, string> s)
        {
            Func<string, uint> get = k => s.ContainsKey(k) ? uint.Parse(s[k]) : 0;
            Width = get("Width"); Height = get("Height");
            MicRate = get("MicRate"); MicChannels = get("MicChannels"); MicBits = get("MicBits");
            FourCC = s.ContainsKey("FourCC") ? BitConverter.ToUInt32(Encoding.ASCII.GetBytes(s["FourCC"].PadRight(4)), 0) : 0;
            DisplayName = s.ContainsKey("DisplayName") ? s["DisplayName"] : "";
            DisplayTarget = get("DisplayTarget");
        }

        public void AddObserver(Action<Dict> observer) { lock (m_Observers) m_Observers.Add(observer); }

        public void Init(uint id) { lock (this) DriverID = id; }

        public void Free() { lock (this) { DriverID = 0; Active.Clear(); } }

        /// <summary>The formats are known only while the driver is initialised; otherwise they read 0.</summary>
        public void GetImageFormat(uint index, out uint width, out uint height, out uint fourcc)
        {
            bool on = DriverID != 0;
            width = on ? Width : 0; height = on ? Height : 0; fourcc = on ? FourCC : 0;
        }

        public void GetMicFormat(uint index, out uint rate, out uint channels, out uint bits)
        {
            bool on = DriverID != 0;
            rate = on ? MicRate : 0; channels = on ? MicChannels : 0; bits = on ? MicBits : 0;
        }

        public void SetMode(uint index, int mode) { lock (this) Modes[index] = mode; }

        /// <summary>0 on success; -1 when the driver is not initialised or the device is already active.</summary>
        public int Activate(int index, uint device, string annotation)
        {
            lock (this)
            {
                KeyValuePair<int, uint> key = new KeyValuePair<int, uint>(index, device);
                if (DriverID == 0 || Active.ContainsKey(key)) return -1;
                Active[key] = annotation;
                return 0;
            }
        }

        public int Deactivate(int index, uint device)
        {
            lock (this) return Active.Remove(new KeyValuePair<int, uint>(index, device)) ? 0 : -1;
        }

        /// <summary>Resets a device type of a slot (stage 0 before its audio starts, 1 after it stops).</summary>
        public void Reset(uint type, uint index, int stage) { lock (this) Resets[new KeyValuePair<int, uint>((int)index, type)] = stage; }

        /// <summary>An application on this PC opens (EVENT 2) or closes (EVENT 0) an active virtual device.</summary>
        public bool Use(uint index, uint device, bool open)
        {
            lock (this) { if (!Active.ContainsKey(new KeyValuePair<int, uint>((int)index, device))) return false; }
            List<Action<Dict>> observers;
            lock (m_Observers) observers = m_Observers.ToList();
            foreach (Action<Dict> o in observers)
                Sdk.Post(() => o(new Dict { { "INDEX", index }, { "EVENT", open ? 2u : 0u }, { "DEVICE", device } }));
            return true;
        }

        /// <summary>Attaches the virtual extended display of the settings; false when none is configured.</summary>
        public bool AttachDisplay()
        {
            if (DisplayName.Length == 0) return false;
            AttachedName = DisplayName;
            AttachedTarget = DisplayTarget;
            return true;
        }

        public void DetachDisplay() { AttachedName = null; AttachedTarget = 0; }

        /// <summary>The helper service runs what it is asked and records it.</summary>
        public bool HelperCommand(string command, Dict args)
        {
            lock (HelperCommands) HelperCommands.Add(new KeyValuePair<string, Dict>(command, new Dict(args ?? new Dict())));
            return true;
        }
    }

    /// <summary>The program's window that shows the wall, as the renderer sees it.</summary>
    public interface IWall
    {
        int[] Rect();
        void LayoutChanged(int layout);
        void ViewAcquired(InformWall.View view);
        void ViewReleased(InformWall.View view);
        void ViewChanged(InformWall.View view);
        void SetCallback(InformWall wall);
    }

    public sealed class InformWall
    {
        public sealed class View
        {
            public int ID, X, Y, Width, Height;
            public IntPtr Handle;
            public Dict Appearance = new Dict();
        }

        public static readonly InformWall Default = new InformWall();
        public bool AutoLayout, Started;
        public int Layout, DisplayMode;
        /// <summary>The program's display-view controller: gives a view handle for a view ID, or null; takes a view back.</summary>
        public Func<int, object> AcquireView;
        public Action<int> ReleaseView;
        readonly Dictionary<int, View> m_Views = new Dictionary<int, View>();
        IWall m_Wall;

        public bool Start() { return Started = true; }

        public void SetWall(IWall wall)
        {
            m_Wall = wall;
            if (wall != null) Sdk.Post(() => { wall.SetCallback(this); wall.LayoutChanged(Layout); });
        }

        /// <summary>Makes a view the size of the wall (asked on the caller's thread); reply gets ErrorCode, ViewID and ViewHandle.</summary>
        public void Acquire(int viewID, Action<Dict, Dict> reply)
        {
            IWall wall = m_Wall;
            int[] r = wall != null ? wall.Rect() : null;
            View v = null;
            if (r != null)
                lock (m_Views)
                {
                    if (viewID <= 0) viewID = m_Views.Count == 0 ? 1 : m_Views.Keys.Max() + 1;
                    if (!m_Views.ContainsKey(viewID))
                        m_Views[viewID] = v = new View { ID = viewID, X = r[0], Y = r[1], Width = r[2], Height = r[3], Handle = new IntPtr(Sdk.NextId()) };
                }
            Sdk.Post(() =>
            {
                if (v != null) wall.ViewAcquired(v);
                reply(v == null ? new Dict { { "ErrorCode", -1 } } : new Dict { { "ErrorCode", 0 }, { "ViewID", v.ID }, { "ViewHandle", v.Handle } }, new Dict());
            });
        }

        public View Find(object handle)
        {
            lock (m_Views) return m_Views.Values.FirstOrDefault(v => handle is IntPtr && v.Handle == (IntPtr)handle);
        }

        public bool ChangeAppearance(int viewID, Dict info)
        {
            View v;
            lock (m_Views) if (!m_Views.TryGetValue(viewID, out v)) return false;
            foreach (KeyValuePair<string, object> i in info ?? new Dict()) v.Appearance[i.Key] = i.Value;
            IWall wall = m_Wall;
            if (wall != null) Sdk.Post(() => wall.ViewChanged(v));
            return true;
        }

        public void Release(int viewID, Action<Dict, Dict> reply)
        {
            View v;
            lock (m_Views) { m_Views.TryGetValue(viewID, out v); m_Views.Remove(viewID); }
            IWall wall = m_Wall;
            Sdk.Post(() =>
            {
                if (v != null && wall != null) wall.ViewReleased(v);
                if (reply != null) reply(new Dict { { "ErrorCode", v == null ? -1 : 0 } }, new Dict());
            });
        }

        /// <summary>The wall was resized: every view takes the new size and the layout is reported again.</summary>
        public void WallSizeChanged(int x, int y, int width, int height)
        {
            lock (m_Views) foreach (View v in m_Views.Values) { v.X = x; v.Y = y; v.Width = width; v.Height = height; }
            IWall wall = m_Wall;
            if (wall != null) Sdk.Post(() => wall.LayoutChanged(Layout));
        }

        /// <summary>Media starts playing into a view: the display-view controller is asked for it, then the layout is reported.</summary>
        internal void PlayIn(int viewID)
        {
            object handle = AcquireView != null ? AcquireView(viewID) : null;
            IWall wall = m_Wall;
            if (handle != null && wall != null) wall.LayoutChanged(Layout);
        }

        /// <summary>
        /// Media stops playing in a view: the display-view controller is told to release it, on a thread of its own,
        /// since the controller waits for the wall's answer, which comes on the worker.
        /// </summary>
        internal void StopIn(int viewID)
        {
            Action<int> release = ReleaseView;
            if (release != null) ThreadPool.QueueUserWorkItem(_ => release(viewID));
        }
    }
}
