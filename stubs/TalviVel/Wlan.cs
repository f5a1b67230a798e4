// Stand-in for the vendor's Wi-Fi wrapper types (TalviVel.Wlan, in the shape of ManagedWifi's NativeWifi.Wlan over the
// Windows Native Wifi API, wlanapi.dll): only the types and members DraveRia and the stand-in adapter (WlanClient.cs) use.
using System;

namespace TalviVel
{
    public static class Wlan
    {
        public enum WlanInterfaceState
        {
            NotReady = 0,
            Connected = 1,
            Disconnected = 4,
        }

        /// <summary>
        /// Native Wifi also defines 5 (WPA_None), which has no member here, so getAuthAlgorithm
        /// returns the bare number, "5", for it.
        /// </summary>
        public enum Dot11AuthAlgorithm : uint
        {
            IEEE80211_Open = 1,
            IEEE80211_SharedKey = 2,
            WPA = 3,
            WPA_PSK = 4,
            RSNA = 6,
            RSNA_PSK = 7,
        }

        public enum Dot11CipherAlgorithm : uint
        {
            None = 0x00,
            TKIP = 0x02,
            CCMP = 0x04,
            WEP = 0x101,
        }

        public enum Dot11BssType
        {
            Infrastructure = 1,
            Any = 3,
        }

        public enum WlanConnectionMode
        {
            Profile = 0,
            TemporaryProfile,
        }

        [Flags]
        public enum WlanProfileFlags
        {
            AllUser = 0,
            User = 2,
        }

        [Flags]
        public enum WlanGetAvailableNetworkFlags
        {
            IncludeAllAdhocProfiles = 0x1,
            IncludeAllManualHiddenProfiles = 0x2,
        }

        public struct Dot11Ssid
        {
            public uint SSIDLength;
            public byte[] SSID;
        }

        public struct WlanAvailableNetwork
        {
            public Dot11Ssid dot11Ssid;
            public Dot11AuthAlgorithm dot11DefaultAuthAlgorithm;
            public Dot11CipherAlgorithm dot11DefaultCipherAlgorithm;
        }

        public struct WlanBssEntry
        {
            public Dot11Ssid dot11Ssid;
            public byte[] dot11Bssid;
        }

        public struct WlanAssociationAttributes
        {
            public Dot11Ssid dot11Ssid;
            public byte[] dot11Bssid;
        }

        public struct WlanConnectionAttributes
        {
            public WlanInterfaceState isState;
            public string profileName;
            public WlanAssociationAttributes wlanAssociationAttributes;
        }

        /// <summary>The authentication name a WLAN profile's &lt;authentication&gt; element takes ("open", "WPA2PSK"...).</summary>
        public static string getAuthAlgorithm(Dot11AuthAlgorithm authAlgorithm)
        {
            switch (authAlgorithm)
            {
                case Dot11AuthAlgorithm.IEEE80211_Open: return "open";
                case Dot11AuthAlgorithm.IEEE80211_SharedKey: return "shared";
                case Dot11AuthAlgorithm.WPA: return "WPA";
                case Dot11AuthAlgorithm.WPA_PSK: return "WPAPSK";
                case Dot11AuthAlgorithm.RSNA: return "WPA2";
                case Dot11AuthAlgorithm.RSNA_PSK: return "WPA2PSK";
                default: return authAlgorithm.ToString();
            }
        }

        /// <summary>The cipher name a WLAN profile's &lt;encryption&gt; element takes ("none", "AES"...).</summary>
        public static string getCipherAlgorithm(Dot11CipherAlgorithm cipherAlgorithm)
        {
            switch (cipherAlgorithm)
            {
                case Dot11CipherAlgorithm.None: return "none";
                case Dot11CipherAlgorithm.TKIP: return "TKIP";
                case Dot11CipherAlgorithm.CCMP: return "AES";
                case Dot11CipherAlgorithm.WEP: return "WEP";
                default: return cipherAlgorithm.ToString();
            }
        }
    }
}
