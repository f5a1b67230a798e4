// Stand-in for the vendor's Wi-Fi wrapper type TalviVel.ApInfo: one access point of a scan (SSID, BSSID and the
// available-network entry it was listed with).
namespace TalviVel
{
    public class ApInfo
    {
        public string ItemSsid { get; private set; }
        public byte[] ItemMac { get; private set; }
        public Wlan.WlanAvailableNetwork ItemValue { get; private set; }

        public ApInfo(string ssid, byte[] mac, Wlan.WlanAvailableNetwork value)
        {
            ItemSsid = ssid;
            ItemMac = mac;
            ItemValue = value;
        }
    }
}
