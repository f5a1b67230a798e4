/*
 * Drives desktop mirroring by posting notifications through the default
 * NotificationManagerManaged, each carrying its value under a single "VALUE" key. Its lifecycle
 * overrides work as follows: start posts the reconstruct and audio settings, did-start records the
 * captured screen size, and stop posts reconstruct and turns off any mirror area. The mode and
 * display setters recompute combined flags in SetDisplayMode2Core. OnScreenChanged measures the
 * screen again while running, reports the size to the server, and then raises ScreenChanged.
 */
using IxroVo;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace NSSModel
{
    public class NSSScreenMirror : NSSFeature
    {
        public enum MirrorMode
        {
            kSM_MirrorMode = 0,
            kSM_ExtendedMode = 1,
        };

        public enum DisplayID
        {
            kSM_MainDisplay = 0,
            kSM_SecondDisplay = 1,
        }

        /// <summary>
        /// Handlers receive only the sender; they read the new state from the mirror's properties.
        /// </summary>
        public delegate void ScreenChangedEventHandler(Object Sender);


        /// <summary>
        /// The status starts at kFT_None explicitly, because that constant is 5, not the int
        /// default of 0.
        /// </summary>
        public NSSScreenMirror()
            : base(FeatureID.kNSSServer_Feature_ScreenMirror)
        {
            m_CurrentStatus = NSSJoiner.kFT_None;

        }

        /// <summary>
        /// Only switches area capture on and always returns true; the bounds are sent separately by
        /// ChangeMirrorArea.
        /// </summary>
        public bool StartMirrorArea()
        {
            //Desktop Mirror Feature.
            NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> pSender = new Dictionary<string, object>();
            pSender.Add("VALUE", (object)true);
            pNM.PostNotification("PM_Desktop_MirrorArea", pSender);

            // OnFeatureStop reads this flag to decide whether to post the area-off notification.
            m_bMirrorArea = true;
            return true;
        }

        public void StopMirrorArea()
        {
            // Desktop Mirror Feature.
            NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> pSender = new Dictionary<string, object>();
            pSender.Add("VALUE", (object)false);
            pNM.PostNotification("PM_Desktop_MirrorArea", pSender);


            m_bMirrorArea = false;
        }

        /// <summary>
        /// Each bound is posted as its own notification, unchecked, and the Change notification
        /// with true comes last, after all four values.
        /// </summary>
        public void ChangeMirrorArea(int left, int top, int width, int height)
        {
            //Desktop Mirror Feature.
            NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> pSender0 = new Dictionary<string, object>();
            pSender0.Add("VALUE", (object)left);
            pNM.PostNotification("PM_Desktop_MirrorArea_Left", pSender0);

            Dictionary<string, object> pSender1 = new Dictionary<string, object>();
            pSender1.Add("VALUE", (object)top);
            pNM.PostNotification("PM_Desktop_MirrorArea_Top", pSender1);

            Dictionary<string, object> pSender2 = new Dictionary<string, object>();
            pSender2.Add("VALUE", (object)width);
            pNM.PostNotification("PM_Desktop_MirrorArea_Width", pSender2);

            Dictionary<string, object> pSender3 = new Dictionary<string, object>();
            pSender3.Add("VALUE", (object)height);
            pNM.PostNotification("PM_Desktop_MirrorArea_Height", pSender3);

            Dictionary<string, object> pSender4 = new Dictionary<string, object>();
            pSender4.Add("VALUE", (object)true);
            pNM.PostNotification("PM_Desktop_MirrorArea_Change", pSender4);

        }

        /// <summary>
        /// Start does exactly what a restart does.
        /// </summary>
        public override void OnFeatureStart()
        {
            OnFeatureRestart();
        }

        /// <summary>
        /// Marks the feature running so that OnScreenChanged acts, and caches the size it later
        /// compares against.
        /// </summary>
        public override void OnFeatureDidStart()
        {
            m_CurrentStatus = NSSJoiner.kFT_Running;
            int iWidth = 0;
            int iheight = 0;

            //螢幕模式修改：延伸模式
            if (m_CurrentMode == MirrorMode.kSM_MirrorMode && m_CurrentDisplayID == DisplayID.kSM_MainDisplay)
            {
                //目前模式為鏡射模式時，是鏡射主螢幕(Primary)
                iWidth = SystemInformation.PrimaryMonitorSize.Width;
                iheight = SystemInformation.PrimaryMonitorSize.Height;
            }
            else
            {
                // With one screen the primary size is used, and with several the second entry of
                // AllScreens is used. With none the size stays 0x0.
                Screen[] sc;
                sc = Screen.AllScreens;
                if (sc.Length == 1)
                {
                    iWidth = SystemInformation.PrimaryMonitorSize.Width;
                    iheight = SystemInformation.PrimaryMonitorSize.Height;
                }
                else if (sc.Length > 1)
                {
                    iWidth = sc[1].Bounds.Width;
                    iheight = sc[1].Bounds.Height;
                }
            }

            m_iScreenWidth = iWidth;
            m_iScreenHeight = iheight;
        }

        /// <summary>
        /// Reconstruct gets true in mirror mode and false in extended mode. The two audio
        /// notifications then set the UAC index to 1 and the reader name.
        /// </summary>
        public override void OnFeatureRestart()
        {
            bool isMirrorMode = false;  //修改是否為延伸螢幕
            if (CurrentMode == MirrorMode.kSM_MirrorMode)
            {
                isMirrorMode = true;
            }

            Dictionary<string, object> pSender = new Dictionary<string, object>();
            pSender.Add("VALUE", (object)isMirrorMode);
            NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();
            //Desktop Mirror Feature.
            pNM.PostNotification("PM_Desktop_Reconstruct", pSender);
            Dictionary<string, object> pSender2 = new Dictionary<string, object>();
            pSender2.Clear();
            pSender2.Add("VALUE", (Object)1);
            pNM.PostNotification("PM_AUDIOINPUTOUTPUT_CONFIG_UAC_Index", pSender2);
            // The dictionary is emptied before refilling, so it holds only the reader name entry.
            pSender2.Clear();
            pSender2.Add("VALUE", (Object)"Audio_Reader_UAC_Win");
            pNM.PostNotification("PM_DESKTOP_CONFIG_AudioReaderName", pSender2);
        }

        public override void OnFeatureDidRestart()
        {

        }

        /// <summary>
        /// Reconstruct is always posted with true, whatever CurrentMode is, and the mirror area is
        /// turned off only if it was on.
        /// </summary>
        public override void OnFeatureStop()
        {
            bool isMirrorMode = true;
            Dictionary<string, object> pSender = new Dictionary<string, object>();
            pSender.Add("VALUE", (object)isMirrorMode);
            NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();

            //Desktop Mirror Feature.
            pNM.PostNotification("PM_Desktop_Reconstruct", pSender);

            if (isMirrorArea)
                StopMirrorArea();

        }

        /// <summary>
        /// Once back at None, OnScreenChanged only raises ScreenChanged.
        /// </summary>
        public override void OnFeatureDidStop()
        {
            m_CurrentStatus = NSSJoiner.kFT_None;
        }

        /// <summary>
        /// Unlike OnFeatureDidStart, the non-main case takes the first non-primary screen in
        /// AllScreens rather than index 1. If none exists, 0x0 is reported.
        /// </summary>
        public void OnScreenChanged()
        {
            if (m_CurrentStatus == NSSJoiner.kFT_Running)
            {
                //Check Resolution
                int iWidth = 0, iheight = 0;

                //螢幕模式修改：延伸模式
                if (m_CurrentMode == MirrorMode.kSM_MirrorMode && m_CurrentDisplayID == DisplayID.kSM_MainDisplay)
                {
                    //目前模式為鏡射模式時，是鏡射主螢幕(Primary)
                    iWidth = SystemInformation.PrimaryMonitorSize.Width;
                    iheight = SystemInformation.PrimaryMonitorSize.Height;
                }
                else
                {
                    Screen[] sc = Screen.AllScreens;
                    foreach (Screen scr in sc)
                    {
                        if (!scr.Primary)
                        {
                            iWidth = scr.Bounds.Width;
                            iheight = scr.Bounds.Height;
                            break;
                        }
                    }
                }

                // ChangeVideoDimension is called whether or not the size changed; the cached size
                // is updated only when it differs.
                if (iWidth != m_iScreenWidth || iheight != m_iScreenHeight)
                {
                    System.Console.WriteLine("Resolution Change!");
                    m_iScreenWidth = iWidth;
                    m_iScreenHeight = iheight;
                    m_nSSServer.ChangeVideoDimension(this, iWidth, iheight);
                }
                else
                {
                    System.Console.WriteLine("Resolution Change!");
                    m_nSSServer.ChangeVideoDimension(this, iWidth, iheight);
                }
            }
            // Raised in every status, including when not running.
            if (ScreenChanged != null)
                ScreenChanged(this);
        }

        public MirrorMode CurrentMode
        {
            get
            {
                return m_CurrentMode;
            }

            // Only a real change triggers SetDisplayMode2Core; assigning the default mirror mode
            // posts nothing.
            set
            {
                if (m_CurrentMode == value)
                    return;
                m_CurrentMode = value;
                SetDisplayMode2Core();
            }
        }

        public DisplayID CurrentDisplayID
        {
            get { return m_CurrentDisplayID; }

            // As with CurrentMode, flags are sent to the core only when the value actually
            // changes.
            set
            {
                if (m_CurrentDisplayID == value)
                    return;
                m_CurrentDisplayID = value;

                SetDisplayMode2Core();
            }
        }

        public string ExtendedDisplayName
        {
            get { return m_ExtendedDisplayName; }

            // Each new name is posted immediately; an equal value posts nothing.
            set
            {
                if (m_ExtendedDisplayName == value)
                    return;
                m_ExtendedDisplayName = value;

                NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();
                Dictionary<string, object> pSender0 = new Dictionary<string, object>();
                pSender0.Add("VALUE", (object)m_ExtendedDisplayName);
                pNM.PostNotification("PM_Desktop_Extended_DisplayName", pSender0);
            }
        }

        public bool isMirrorArea
        {
            get { return m_bMirrorArea; }
        }

        /// <summary>
        /// The backing field is initialised to true and nothing in this class assigns it.
        /// </summary>
        public bool hasVirtualDisplay
        {
            get
            {
                return m_hasVirtualDisplay;
            }
        }

        public event ScreenChangedEventHandler ScreenChanged;

        /// <summary>
        /// Maps mode and display to two flags. Mirror on the main display gives extended false and
        /// mirror-main true. Mirror on the second display gives false and false. Extended gives
        /// true and false. It then posts the support options.
        /// </summary>
        void SetDisplayMode2Core()
        {
            bool isMirrorMode = true; //輸送螢幕編號給core
            bool isExtended = false;  //延伸模式

            if (m_CurrentMode == MirrorMode.kSM_MirrorMode)
            {
                if (m_CurrentDisplayID == DisplayID.kSM_MainDisplay)
                {
                    //在鏡射模架時，DisplayID為主螢幕(Primary)時才是目前的Primary畫面
                    isMirrorMode = true;
                }
                else
                {
                    //在鏡射模架時，DisplayID為其他時，core仍然抓primary的畫面，所以得由GUI Hard code 設成延伸模式
                    isMirrorMode = false;
                }
            }
            else if (m_CurrentMode == MirrorMode.kSM_ExtendedMode)
            {
                isMirrorMode = false;
                isExtended = true;
            }


            NotificationManagerManaged pNM = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, object> pSender0 = new Dictionary<string, object>();
            pSender0.Add("VALUE", (object)isExtended);
            pNM.PostNotification("PM_Desktop_Extended", pSender0);

            Dictionary<string, object> pSender1 = new Dictionary<string, object>();
            pSender1.Add("VALUE", (object)isMirrorMode);
            pNM.PostNotification("PM_Desktop_MirrorMain", pSender1);

            Dictionary<string, object> pSender2 = new Dictionary<string, object>();
            // The base option bits are sent in every case.
            UInt32 temp = 1847u;

            OperatingSystem osInfo = Environment.OSVersion;
            if (isMirrorMode)
            {
                // Version 6.2 or later means major above 6, or major 6 with minor at least 2. In
                // that case, mirror mode gives 1847 | 8192 | 32768 = 42807; otherwise 1847 is
                // sent.
                if ((osInfo.Version.Major == 6 && osInfo.Version.Minor >= 2) ||
                       osInfo.Version.Major > 6)
                {
                    temp |= 8192u;
                    temp |= 32768u;
                }
            }
            pSender2.Add("VALUE", (Object)temp);
            pNM.PostNotification("PM_Desktop_SupportOptions", pSender2);
        }

        MirrorMode m_CurrentMode = MirrorMode.kSM_MirrorMode;
        DisplayID m_CurrentDisplayID = DisplayID.kSM_MainDisplay;
        string m_ExtendedDisplayName = "";
        bool m_bMirrorArea = false;
        bool m_hasVirtualDisplay = true;
        /// <summary>
        /// Holds NSSJoiner feature status constants, set only by the constructor and the did-start
        /// and did-stop hooks.
        /// </summary>
        int m_CurrentStatus;
        int m_iScreenWidth;
        int m_iScreenHeight;
    }

}
