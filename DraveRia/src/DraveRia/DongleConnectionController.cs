/*
 * Drives the connection to a paired device. WifiConnect checks that the WLAN is associated with
 * the paired router and starts a discovery timeout. StartScan clears earlier records and starts
 * scanning, and discovered devices arrive through the BelongingsScanObserver callbacks. A record
 * whose name matches the paired name stops the timer and is logged in; if the timer fires first,
 * scanning stops and the status returns to Initial and then Connecting. Each step is published
 * through ConnectStatus and the ConnectStatusChanged event. The static methods act on the single
 * instance held in a static field, so it must be created before they are called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Threading;
using IxroVo;

namespace DraveRia
{
    class DongleConnectionController : NSSModel.BelongingsScanObserver
    {
        /// <summary>
        /// The steps of a connection, in order; ConnectStatus holds them as ints.
        /// </summary>
        public enum eConnectStatus { Initial, Connecting, WifiConnecting, WifiConnected, Scaning, Connected, Logined }

        /// <summary>
        /// A record's m_SupportedFeatures, as DiscoveryForm's twin check compares them.
        /// </summary>
        enum VideoType { AUDIO_ONLY = 2, AUDIO_VIDEO = 3, AUDIO_VIDEO_DOCUMENT = 7 }

        /// <summary>
        /// Every constructor call overwrites this field, so the newest instance becomes the default
        /// even when it was created directly with new.
        /// </summary>
        private static DongleConnectionController m_DongleConnectionController;
        /// <summary>
        /// Static, but reassigned by each constructor.
        /// </summary>
        private static AppSetting m_Setting;
        private NSSModel.NSSServer m_Server;
        /// <summary>
        /// Starts at 0, which is eConnectStatus.Initial.
        /// </summary>
        private int m_ConnectStatus;
        /// <summary>
        /// Holds accepted discovery records; StartScan clears it, and CheckServerExist searches it
        /// for duplicates.
        /// </summary>
        public ArrayList m_ServerRecord = new ArrayList();
        public event ConnectStatusChangedEventHandler ConnectStatusChanged;
        private delegate void CheckRecords();

        /// <summary>
        /// A Windows Forms timer, so Tick runs on the UI message loop. The interval is
        /// m_WaitingTime seconds, so 10 gives 10000 ms.
        /// </summary>
        System.Windows.Forms.Timer m_trDiscoveryTimer = new System.Windows.Forms.Timer();

        /// <summary>
        /// Registers the new instance as PMSystem's scan observer, so discovery callbacks reach it.
        /// A Windows Forms Timer rejects an Interval below 1, so an m_WaitingTime of 0 makes this
        /// constructor throw.
        /// </summary>
        public DongleConnectionController()
        {
            m_Setting = AppSetting.GetDefaultSetting();

            m_Server = NSSModel.NSSServer.GetDefaultNSSServer();
            m_trDiscoveryTimer.Tick += new EventHandler(DiscoveryTimer_Tick);
            m_trDiscoveryTimer.Interval = InitWindow.m_WaitingTime * 1000;

            NSSModel.PMSystem.GetDefaultPMSystem().m_BelongingsScanObserver = this;

            DongleConnectionController.m_DongleConnectionController = this;
        }

        /// <summary>
        /// Creates the instance on first use; the constructor stores it in the static field itself.
        /// </summary>
        public static DongleConnectionController GetDefaultDongleConnectionController()
        {
            if (m_DongleConnectionController == null)
            {
                m_DongleConnectionController = new DongleConnectionController();
            }
            return m_DongleConnectionController;
        }

        /// <summary>
        /// Clears only the static field; the next Get call builds a new instance, which registers
        /// itself as the observer again.
        /// </summary>
        public static void ReleaseDefaultDongleConnectionController()
        {
            m_DongleConnectionController = null;
        }

        public static void Init()
        {
        }

        /// <summary>
        /// Reports WifiConnecting and shows the startup message, then requires the WLAN interface
        /// to be connected to the paired router's SSID. Only on a match does the status become
        /// WifiConnected; the discovery timeout is started either way, so a mismatch retries later.
        /// </summary>
        public static void WifiConnect()
        {
            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.WifiConnecting;
            InitWindow.StartupWindow.Visibility = Visibility.Visible;

            InitWindow.StartupWindow.tbkMsg.Text = GuiService.GetDefaultGuiService().GetLanuageString("CONNECTING", "Startup", "Connecting...");//"Connecting...";
            Utility.RedrawUi();

            DongleControl.TestConnect();
            Boolean error = false;

            List<TalviVel.ApInfo> ApInfos = DongleControl.GetApInfo();
            ApInfos.Find(x => x.ItemSsid.Contains(m_Setting.m_prRecord.sPairingRouterName));

            // Each of the three failure paths below logs its reason and sets error.
            if (ApInfos != null)
            {
                if (m_Setting.m_psSetting.niWlanInterface != null)
                {
                    if (m_Setting.m_psSetting.niWlanInterface.InterfaceState == TalviVel.Wlan.WlanInterfaceState.Connected)
                    {
                        String currentSsid = Utility.Dot11Ssid2String(m_Setting.m_psSetting.niWlanInterface.CurrentConnection.wlanAssociationAttributes.dot11Ssid);

                        // The compare is case-sensitive, so a router name of "Lab" and a current
                        // SSID of "lab" count as a mismatch; SetStatus, by contrast, ignores case.
                        if (String.Compare(m_Setting.m_prRecord.sPairingRouterName, currentSsid, false) != 0)
                        {
                            NSSModel.PMSystem.OutputDebugMessage_F("Error! Current SSID: {0}, Item SSID: {1}", currentSsid, m_Setting.m_prRecord.sPairingRouterName);
                            error = true;
                        }
                    }
                    else
                    {
                        NSSModel.PMSystem.OutputDebugMessage_F("Error! WiFi interface state: {0}", m_Setting.m_psSetting.niWlanInterface.InterfaceState);
                        error = true;
                    }
                }
                else
                {
                    NSSModel.PMSystem.OutputDebugMessage_F("No WIFI interface");
                    error = true;
                }
            }

            // On error the status stays at WifiConnecting, and the timer's timeout later resets
            // it.
            if (error)
            {
                m_DongleConnectionController.m_trDiscoveryTimer.Start();
                return;
            }

            // The timer starts before the status change, so ConnectStatusChanged handlers for
            // WifiConnected already run with the timeout counting.
            m_DongleConnectionController.m_trDiscoveryTimer.Start();
            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.WifiConnected;
        }

        /// <summary>
        /// Only sets the status; any further action comes from ConnectStatusChanged subscribers.
        /// </summary>
        public static void StartConnect()
        {
            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Connecting;
        }

        /// <summary>
        /// The event fires only on a real change; setting the current value raises nothing. This is
        /// why a failed Login sets Initial and then Connecting, which produces two separate events.
        /// </summary>
        public int ConnectStatus
        {
            get
            {
                return m_ConnectStatus;
            }
            set
            {
                if (m_ConnectStatus == value)
                    return;

                int old = m_ConnectStatus;
                m_ConnectStatus = value;

                if (ConnectStatusChanged != null)
                    ConnectStatusChanged(this, old, value);
            }
        }

        /// <summary>
        /// Records with a non-default comm way are dropped if they duplicate a stored one or if
        /// their features are not AUDIO_VIDEO_DOCUMENT. Any record that remains with positive
        /// features is stored and checked against the paired name. Example: a record with the
        /// default way and features 3 gets m_WantedFeature 2; a record with features 0 is ignored.
        /// </summary>
        public void addDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
            if (record.m_CommWay != default(DiscoveryWay))
            {
                if (CheckServerExist(record))
                    return;

                if (record.m_SupportedFeatures != (Int32)VideoType.AUDIO_VIDEO_DOCUMENT)
                    return;
            }

            if (record.m_SupportedFeatures > 0)
            {
                if (record.m_SupportedFeatures == (Int32)VideoType.AUDIO_ONLY || record.m_SupportedFeatures == (Int32)VideoType.AUDIO_VIDEO)
                {
                    record.m_WantedFeature = 2;
                }
                else
                {
                    record.m_WantedFeature = 1;
                }

                m_ServerRecord.Add(record);

                // The Invoke call runs on a separate thread, so this callback returns without
                // waiting for SetStatus to finish on the UI thread.
                new System.Threading.Thread(new ThreadStart(() =>
                {
                    System.Windows.Application.Current.Dispatcher.Invoke(
                       DispatcherPriority.Normal,
                       new Action<BelongingsRecordManaged>(SetStatus), record);
                })
                ).Start();
            }

        }

        public void delDiscoverBelongingRecord(BelongingsRecordManaged record)
        {
        }

        /// <summary>
        /// Only logs scan progress; no status or UI changes here.
        /// </summary>
        public void OnScanEvent(int status)
        {
            switch (status)
            {
                case (int)BelongsScanStatus.BS_WORKING:
                    NSSModel.PMSystem.OutputDebugMessage("Domain Scan Start");
                    break;
                case 1:
                    break;
                case (int)BelongsScanStatus.BS_FINISHED:
                    NSSModel.PMSystem.OutputDebugMessage("Domain Scan stopped");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STARTED:
                    NSSModel.PMSystem.OutputDebugMessage("Domain probing Start, change UI");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_INPROGRESS:
                    NSSModel.PMSystem.OutputDebugMessage("Domain probing Inprogress");
                    break;
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STOPPED:
                    NSSModel.PMSystem.OutputDebugMessage("Domain probing Stopped, change UI");
                    break;
            }
        }

        /// <summary>
        /// TCP records match by jid and USB records by address. A record whose name equals a stored
        /// USB record's name is also a duplicate, whatever its own way; for example, a TCP record
        /// named like a stored USB device returns true.
        /// </summary>
        private Boolean CheckServerExist(BelongingsRecordManaged record)
        {
            BelongingsRecordManaged thisOne = null;
            for (int i = 0; i < m_ServerRecord.Count; i++)
            {
                thisOne = (BelongingsRecordManaged)m_ServerRecord[i];

                if (record.m_CommWay == DiscoveryWay.TCP)
                {
                    if (record.jid == thisOne.jid)
                        return true;
                }
                else if (record.m_CommWay == DiscoveryWay.USB)
                {
                    if (record.m_Address == thisOne.m_Address)
                        return true;
                }

                if (record.m_Name == thisOne.m_Name)
                {
                    if (thisOne.m_CommWay == DiscoveryWay.USB)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// The name compare ignores case, so "Lab" matches "LAB". The timer stops before the login
        /// so that the timeout cannot reset the status during it.
        /// </summary>
        void SetStatus(BelongingsRecordManaged record)
        {
            if (String.Compare(m_Setting.m_prRecord.sPairingName, record.m_Name, true) == 0)
            {
                m_trDiscoveryTimer.Stop();

                record.m_Password = InitWindow.sDefaultLoginPwd;
                Login(record);
            }
        }

        /// <summary>
        /// Status runs from Connected to Logined and ends at Initial; on failure it runs from
        /// Connected to Initial to Connecting, and the method returns false. In multi-instance mode
        /// the owner ID joins the host name and process id, so host "PC1" with pid 4321 gives
        /// "PC14321".
        /// </summary>
        Boolean Login(BelongingsRecordManaged record)
        {
            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Connected;
            if (m_Setting.m_bMultiInstance)
            {
                int pid = System.Diagnostics.Process.GetCurrentProcess().Id;
                record.m_OwnerID = InitWindow.HostName + Convert.ToString(pid); //記錄ProcessID
            }
            else
                record.m_OwnerID = m_Setting.JoinerID;  //Keep UUID

            NSSModel.NSSServer nns = NSSModel.NSSServer.GetDefaultNSSServer();
            Console.WriteLine("Record - m_Version = " + record.m_Version);
            // The admin panel mode is set before nns.Login: MIRROR_MODE by default, raised to
            // FULL_FLEDGE_MODE only for version 2.0 or later with device type RECEIVER or
            // BOOMERANG.
            InitWindow.ChangeAdminPanelMode(eAdminPanelMode.MIRROR_MODE);
            if (record.IsVersionGreaterThan_EqualTo(2, 0))
            {
                int device_type = record.m_DeviceType;
                if (device_type == (int)NSSModel.BuyerType.RECEIVER || device_type == (int)NSSModel.BuyerType.BOOMERANG)
                {
                    InitWindow.ChangeAdminPanelMode(eAdminPanelMode.FULL_FLEDGE_MODE);
                }
            }
            if (record.IsVersionLessThan(2, 0))
            {
                m_Setting.AllowDocShareControl = false;
            }           

            // On failure the scan stops, and the status returns to Connecting for another attempt.
            if (nns.Login(record) != PMPlayerError.NO_ERROR)
            {
                StopScan();

                m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Initial;
                StartConnect();
                return false;
            }

            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Logined;
            StopScan();

            // In basic control mode, a Host shows the panel, sets scheme 1 and triggers the
            // conference-control click, while any other role starts AutoPlay. Other control modes
            // only show the panel.
            if (m_Server.CurrentControlMode == (int)NSSModel.ControlMode.kNSSServer_Mode_Basic)
            {
                if (m_Setting.m_erRole == Utility.eRole.Host)
                {
                    InitWindow.MainPanel.ShowUp();
                    m_Setting.m_AdmControlPanelScheme = 1;
                    InitWindow.MainPanel.ConfCtrl_Click(null, null);
                }
                else
                    InitWindow.MainPanel.AutoPlay();
            }
            else
                InitWindow.MainPanel.ShowUp();



            // Ending at Initial lets the next connection attempt raise the status events again.
            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Initial;

            return true;
        }

        /// <summary>
        /// Hands the timeout handling to the WPF dispatcher and waits for it to finish.
        /// </summary>
        void DiscoveryTimer_Tick(object sender, EventArgs e)
        {
            NSSModel.PMSystem.OutputDebugMessage_F("In");

            System.Windows.Application.Current.Dispatcher.Invoke(new CheckRecords(CheckRecordsAction));
        }

        /// <summary>
        /// Acts as a one-shot timeout: the timer stops, both scans stop, and the status goes to
        /// Initial and then Connecting.
        /// </summary>
        void CheckRecordsAction()
        {
            m_trDiscoveryTimer.Stop();

            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();    //For Server
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain(); //For Domain dicovery(Client)

            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Initial;
            StartConnect();
        }

        /// <summary>
        /// Clearing the records first keeps devices found in an earlier scan from being treated as
        /// duplicates.
        /// </summary>
        public static void StartScan()
        {
            m_DongleConnectionController.m_ServerRecord.Clear();
            m_DongleConnectionController.ConnectStatus = (int)eConnectStatus.Scaning;

            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartScanBelongings();
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StartProbeLanDomain();
        }

        public static void StopScan()
        {
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopScanBelongings();
            NSSModel.NSSServer.GetDefaultNSSServer().GetPMSystem().StopProbeLanDomain();
        }

        /// <summary>
        /// Receives the previous and new ConnectStatus values as ints from eConnectStatus.
        /// </summary>
        public delegate void ConnectStatusChangedEventHandler(Object Sender, int oldValue, int newValue);
    }
}
