// Stand-in for the vendor's Wi-Fi client (TalviVel.WlanClient, in the shape of ManagedWifi's NativeWifi.WlanClient over
// wlanapi.dll) and the Wi-Fi adapter behind it. The adapter and the networks in its range come from a settings file:
// Wlan.ini next to the program, or WlanClient.SettingsFile (set it before creating a client to use another file).
// Its connection is kept for the whole process, as the adapter's would be; connects and disconnects are recorded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Stubs;

namespace TalviVel
{
    public class WlanClient
    {
        public static string SettingsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Wlan.ini");
        private static string s_LoadedFile;
        private static WlanInterface[] s_Interfaces;

        /// <summary>No [Adapter] Name in the settings file: no Wi-Fi interface.</summary>
        public WlanClient()
        {
            if (s_LoadedFile != SettingsFile)
            {
                List<string[]> entries = StubSettings.Read(SettingsFile);
                string[] name = entries.Find(e => e[0] == "Adapter" && e[1] == "Name");
                s_Interfaces = name == null ? new WlanInterface[0] : new[] { new WlanInterface(SettingsFile) };
                s_LoadedFile = SettingsFile;
            }
        }

        public WlanInterface[] Interfaces
        {
            get { return s_Interfaces; }
        }

        public class WlanInterface
        {
            private readonly string m_SettingsFile;
            private List<string[]> m_Networks = new List<string[]>();   // SSID, BSSID, auth, cipher, key
            private readonly Dictionary<string, string[]> m_Profiles = new Dictionary<string, string[]>();   // name: SSID, key
            private string m_ConnectedSsid;
            private string m_ConnectedProfile;
            private bool m_bOurConnection;

            /// <summary>"connect SSID", "connect-failed SSID", "disconnect SSID", in order.</summary>
            public readonly List<string> History = new List<string>();

            internal WlanInterface(string settingsFile)
            {
                m_SettingsFile = settingsFile;
                Scan();
                string[] connected = StubSettings.Read(settingsFile).Find(e => e[0] == "Adapter" && e[1] == "Connected");
                if (connected != null && FindNetwork(connected[2]) != null)
                    m_ConnectedSsid = m_ConnectedProfile = connected[2];
            }

            public Wlan.WlanInterfaceState InterfaceState
            {
                get { return m_ConnectedSsid != null ? Wlan.WlanInterfaceState.Connected : Wlan.WlanInterfaceState.Disconnected; }
            }

            public Wlan.WlanConnectionAttributes CurrentConnection
            {
                get
                {
                    string[] network = m_ConnectedSsid == null ? null : FindNetwork(m_ConnectedSsid);
                    Wlan.WlanConnectionAttributes attributes = new Wlan.WlanConnectionAttributes();
                    attributes.isState = InterfaceState;
                    attributes.profileName = m_ConnectedProfile;
                    attributes.wlanAssociationAttributes.dot11Ssid = ToSsid(m_ConnectedSsid ?? "");
                    attributes.wlanAssociationAttributes.dot11Bssid = network == null ? new byte[6] : ToMac(network[1]);
                    return attributes;
                }
            }

            /// <summary>Reads the networks in range again from the settings file.</summary>
            public void Scan()
            {
                m_Networks = StubSettings.Read(m_SettingsFile).Where(e => e[0] == "Networks" && e[1] == "Network")
                    .Select(e => e[2].Split(',').Select(s => s.Trim()).ToArray()).Where(n => n.Length >= 5).ToList();
            }

            public Wlan.WlanAvailableNetwork[] GetAvailableNetworkList(Wlan.WlanGetAvailableNetworkFlags flags)
            {
                return m_Networks.Select(n => new Wlan.WlanAvailableNetwork
                {
                    dot11Ssid = ToSsid(n[0]),
                    dot11DefaultAuthAlgorithm = Enum.GetValues(typeof(Wlan.Dot11AuthAlgorithm)).Cast<Wlan.Dot11AuthAlgorithm>()
                        .First(a => string.Compare(Wlan.getAuthAlgorithm(a), n[2], true) == 0),
                    dot11DefaultCipherAlgorithm = Enum.GetValues(typeof(Wlan.Dot11CipherAlgorithm)).Cast<Wlan.Dot11CipherAlgorithm>()
                        .First(c => string.Compare(Wlan.getCipherAlgorithm(c), n[3], true) == 0),
                }).ToArray();
            }

            public Wlan.WlanBssEntry[] GetNetworkBssList()
            {
                return m_Networks.Select(n => new Wlan.WlanBssEntry { dot11Ssid = ToSsid(n[0]), dot11Bssid = ToMac(n[1]) }).ToArray();
            }

            /// <summary>Stores a WLAN profile (WLANProfile XML: name, SSIDConfig/SSID/name, keyMaterial).</summary>
            public void SetProfile(Wlan.WlanProfileFlags flags, string profileXml, bool overwrite)
            {
                XElement root = XElement.Parse(profileXml);
                XNamespace ns = root.Name.Namespace;
                string name = (string)root.Element(ns + "name");
                if (m_Profiles.ContainsKey(name) && !overwrite)
                    throw new InvalidOperationException("Profile already exists: " + name);
                XElement key = root.Descendants(ns + "keyMaterial").FirstOrDefault();
                m_Profiles[name] = new[] { (string)root.Descendants(ns + "SSID").Elements(ns + "name").First(), key == null ? "" : key.Value };
            }

            /// <summary>
            /// Joins the profile's network when it is in range and the profile's key is the network's (none for an open
            /// one). A failed attempt leaves the adapter disconnected, as a real one is after it.
            /// </summary>
            public bool ConnectSynchronously(Wlan.WlanConnectionMode connectionMode, Wlan.Dot11BssType bssType, string profile, int connectTimeout)
            {
                string[] stored;
                string[] network = m_Profiles.TryGetValue(profile, out stored) ? FindNetwork(stored[0]) : null;
                if (m_ConnectedSsid != null)
                    Disconnect();
                if (network == null || network[4] != stored[1])
                {
                    History.Add("connect-failed " + (stored == null ? profile : stored[0]));
                    return false;
                }
                m_ConnectedSsid = network[0];
                m_ConnectedProfile = profile;
                m_bOurConnection = true;
                History.Add("connect " + m_ConnectedSsid);
                return true;
            }

            /// <summary>Drops the link only when it was made through a profile this client set.</summary>
            public void DisconnectOurConnection()
            {
                if (m_ConnectedSsid != null && m_bOurConnection)
                    Disconnect();
            }

            private void Disconnect()
            {
                History.Add("disconnect " + m_ConnectedSsid);
                m_ConnectedSsid = m_ConnectedProfile = null;
                m_bOurConnection = false;
            }

            private string[] FindNetwork(string ssid)
            {
                return m_Networks.Find(n => n[0] == ssid);
            }

            private static Wlan.Dot11Ssid ToSsid(string ssid)
            {
                byte[] bytes = Encoding.UTF8.GetBytes(ssid);
                Wlan.Dot11Ssid dot11Ssid = new Wlan.Dot11Ssid { SSID = new byte[32], SSIDLength = (uint)bytes.Length };
                Array.Copy(bytes, dot11Ssid.SSID, bytes.Length);
                return dot11Ssid;
            }

            private static byte[] ToMac(string mac)
            {
                return mac.Split(':', '-').Select(b => Convert.ToByte(b, 16)).ToArray();
            }
        }
    }
}
