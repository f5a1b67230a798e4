using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml.Serialization;
using TalviVel;
using UsbDongle;

namespace DraveRia
{
    /// <summary>
    /// The USB dongle: its HID interface (role, LEDs), its drive (profile, pairing data) and the Wi-Fi adapter that joins
    /// the paired access point. InitWindow calls Init and GetDongleData once at start; GetDongleData sets the
    /// screen-share mode that StartAP branches on.
    /// </summary>
    public class DongleControl
    {
        /// <summary>The dongle drive without a trailing separator, e.g. "E:"; empty while no dongle drive is found.</summary>
        public static string m_strDongleDrive = string.Empty;
        public static bool dongleRemove = true;

        private static DongleDevice m_Device = null;
        private static Utility.ProfileData m_pdProfile = null;
        private static List<ApInfo> m_listApInfo = new List<ApInfo>();
        private static XmlSerializer m_xsRecords = new XmlSerializer(typeof(List<Utility.PairingRecord>));

        /// <summary>
        /// Finds the dongle's HID device, reads its profile and looks for its drive by the profile's label.
        /// </summary>
        public static void Init()
        {
            m_Device = DongleDevice.Find();
            m_pdProfile = null;
            if (m_Device == null)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("No dongle");
                SearchDrive(null);
                return;
            }

            // The profile holds "field=value" lines named after the fields of ProfileData.
            m_pdProfile = new Utility.ProfileData();
            foreach (string sLine in Encoding.UTF8.GetString(m_Device.ReadProfile()).Split('\n'))
            {
                int nIdx = sLine.IndexOf('=');
                FieldInfo fi = nIdx > 0 ? typeof(Utility.ProfileData).GetField(sLine.Substring(0, nIdx).Trim()) : null;
                if (fi == null)
                    continue;
                string sValue = sLine.Substring(nIdx + 1).Trim();
                fi.SetValue(m_pdProfile, fi.FieldType.IsEnum ? Enum.Parse(fi.FieldType, sValue) : Convert.ChangeType(sValue, fi.FieldType));
            }
            SearchDrive(m_pdProfile.sLabelName);
        }

        /// <summary>
        /// Puts the dongle's profile and its drive's pairing records into the settings. Without a dongle the settings
        /// keep their defaults (Normal mode).
        /// </summary>
        public static void GetDongleData()
        {
            if (m_pdProfile == null || dongleRemove)
                return;

            AppSetting setting = AppSetting.GetDefaultSetting();
            setting.m_pdProfile = m_pdProfile;
            setting.m_essmMode = m_pdProfile.essmMode;
            setting.m_strUpdateUrl = m_pdProfile.sUpdateUrl ?? string.Empty;
            setting.m_listDrivesPool.Add(new Utility.DrivesPool(m_pdProfile, m_strDongleDrive, true));
            try
            {
                if (File.Exists(PairingFile()))
                {
                    using (FileStream fs = File.OpenRead(PairingFile()))
                        setting.m_psSetting.listPairingRecords = (List<Utility.PairingRecord>)m_xsRecords.Deserialize(fs);
                }
            }
            catch (Exception e)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Error: {0}", e.Message);
            }

            // GoShare keeps one pairing: DiscoveryForm connects to its receiver by itself once it shows up.
            if (setting.m_essmMode == Utility.eScreenShareMode.GoShare && setting.m_psSetting.listPairingRecords.Count > 0)
            {
                setting.m_psSetting.bEnable = true;
                setting.m_prRecord = setting.m_psSetting.listPairingRecords[0];
            }
        }

        /// <summary>
        /// Writes the pairing records back to the dongle drive.
        /// </summary>
        public static void SavePairingData()
        {
            if (m_pdProfile == null || dongleRemove)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("No dongle drive");
                return;
            }

            try
            {
                using (FileStream fs = File.Create(PairingFile()))
                    m_xsRecords.Serialize(fs, AppSetting.GetDefaultSetting().m_psSetting.listPairingRecords);
            }
            catch (Exception e)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Error: {0}", e.Message);
            }
        }

        public static Utility.eRole GetRole()
        {
            if (m_Device == null)
                return Utility.eRole.None;

            return (Utility.eRole)Utility.ToDongleInfo(m_Device.ReadReport()).nRole;
        }

        /// <summary>
        /// Sends the LED action for a role to the dongle; eRole.None addresses every role.
        /// </summary>
        public static void SetDongleLed(Utility.eRole erRole, Utility.eLedAction elAction)
        {
            if (m_Device == null || dongleRemove)
                return;

            Utility.DongleInfo di = new Utility.DongleInfo();
            di.nRole = (int)erRole;
            di.nAction = (int)elAction;
            di.sMemo = string.Empty;
            m_Device.WriteReport(di.ToByteArray());
        }

        /// <summary>
        /// Turns every LED of every role off.
        /// </summary>
        public static void ResetLedStatus()
        {
            SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_OFF);
            SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_RING_OFF);
            SetDongleLed(Utility.eRole.None, Utility.eLedAction.LED_TWINKLE_OFF);
        }

        /// <summary>
        /// Looks for the dongle drive by its volume label; dongleRemove tells whether it has gone.
        /// </summary>
        public static void SearchDrive(string sLabel)
        {
            DongleDevice device = DongleDevice.Find();
            dongleRemove = device == null || String.Compare(device.VolumeLabel, sLabel, true) != 0;
            m_strDongleDrive = dongleRemove ? string.Empty : device.RootDirectory.TrimEnd('\\', '/');
        }

        /// <summary>
        /// Opens the Wi-Fi interface, lists the access points in range and joins the router of the current pairing when
        /// it is in range and not joined already.
        /// </summary>
        public static void TestConnect()
        {
            AppSetting setting = AppSetting.GetDefaultSetting();
            try
            {
                WlanClient.WlanInterface[] interfaces = new WlanClient().Interfaces;
                setting.m_psSetting.niWlanInterface = interfaces.Length > 0 ? interfaces[0] : null;
            }
            catch (Exception e)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("No WLAN service: {0}", e.Message);
                setting.m_psSetting.niWlanInterface = null;
            }
            RefreshAp(1, true);

            WlanClient.WlanInterface wi = setting.m_psSetting.niWlanInterface;
            string sRouter = setting.m_prRecord.sPairingRouterName;
            ApInfo ap = m_listApInfo.Find(x => x.ItemSsid == sRouter);
            if (ap == null || (wi.InterfaceState == Wlan.WlanInterfaceState.Connected && wi.CurrentConnection.profileName == sRouter))
                return;

            Connect2Ap(ap.ItemValue, setting.m_prRecord.sPairingRouterWord, true);
        }

        /// <summary>
        /// The access points of the last scan; empty without a Wi-Fi interface.
        /// </summary>
        public static List<ApInfo> GetApInfo()
        {
            return m_listApInfo;
        }

        /// <summary>
        /// Lists the access points in range again; with bScan it scans first and gives the scan nWaitSeconds.
        /// </summary>
        public static void RefreshAp(int nWaitSeconds, bool bScan)
        {
            List<ApInfo> listApInfo = new List<ApInfo>();
            WlanClient.WlanInterface wi = AppSetting.GetDefaultSetting().m_psSetting.niWlanInterface;
            try
            {
                if (wi != null && bScan)
                {
                    wi.Scan();
                    Thread.Sleep(nWaitSeconds * 1000);
                }
                Wlan.WlanBssEntry[] bssList = wi == null ? new Wlan.WlanBssEntry[0] : wi.GetNetworkBssList();
                foreach (Wlan.WlanAvailableNetwork network in wi == null ? new Wlan.WlanAvailableNetwork[0] : wi.GetAvailableNetworkList(0))
                {
                    // Hidden networks have no SSID; a network with a profile is listed twice.
                    string sSsid = SsidString(network.dot11Ssid);
                    if (sSsid.Length == 0 || listApInfo.Exists(x => x.ItemSsid == sSsid))
                        continue;
                    Wlan.WlanBssEntry bss = Array.Find(bssList, x => SsidString(x.dot11Ssid) == sSsid);
                    listApInfo.Add(new ApInfo(sSsid, bss.dot11Bssid ?? new byte[6], network));
                }
            }
            catch (Exception e)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Error: {0}", e.Message);
            }
            m_listApInfo = listApInfo;
        }

        /// <summary>
        /// Joins an access point of the last scan through a WLAN profile named after its SSID
        /// (Properties.Resources.Wifi_Profile). The key comes encrypted by Utility.Encrypt, as sPairingRouterWord keeps
        /// it, or empty for an open network. bOverwrite replaces a profile of the same name.
        /// </summary>
        public static bool Connect2Ap(Wlan.WlanAvailableNetwork ap, string sEncPwd, bool bOverwrite)
        {
            WlanClient.WlanInterface wi = AppSetting.GetDefaultSetting().m_psSetting.niWlanInterface;
            string sSsid = SsidString(ap.dot11Ssid);
            if (wi == null || !m_listApInfo.Exists(x => x.ItemSsid == sSsid))
            {
                NSSModel.PMSystem.OutputDebugMessage_F("AP not found: {0}", sSsid);
                return false;
            }

            try
            {
                string sKey = String.IsNullOrEmpty(sEncPwd) ? string.Empty : Utility.Decrypt(sEncPwd);
                string sProfile = String.Format(Properties.Resources.Wifi_Profile, SecurityElement.Escape(sSsid),
                    Wlan.getAuthAlgorithm(ap.dot11DefaultAuthAlgorithm), Wlan.getCipherAlgorithm(ap.dot11DefaultCipherAlgorithm), SecurityElement.Escape(sKey));
                wi.SetProfile(Wlan.WlanProfileFlags.AllUser, sProfile, bOverwrite);
                return wi.ConnectSynchronously(Wlan.WlanConnectionMode.Profile, Wlan.Dot11BssType.Any, sSsid, 10000);
            }
            catch (Exception e)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("Error: {0}", e.Message);
                return false;
            }
        }

        private static string PairingFile()
        {
            return m_strDongleDrive + Path.DirectorySeparatorChar + m_pdProfile.sConfigPath;
        }

        /// <summary>
        /// Utility.Dot11Ssid2String's conversion. Listing and joining networks do without Utility's static constructor,
        /// which needs InitWindow, so they also run where the windows can't (the tests under Mono).
        /// </summary>
        private static string SsidString(Wlan.Dot11Ssid ssid)
        {
            return Encoding.UTF8.GetString(ssid.SSID, 0, (int)ssid.SSIDLength);
        }
    }
}
