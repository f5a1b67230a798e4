/*
 * Acts as one row of a multicast list box. It holds a server record along with the WPF controls,
 * images and flags shown for that server, and turns connect, disconnect, play and stop clicks into
 * calls on the record's server. Before logging in, connect fills the login record's owner ID and
 * password. Play and stop read the server's feature status and choose whether to start, suspend,
 * resume or stop the record's feature. A failed server call is only written to the debug log, and
 * nothing is returned or thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using NSSModel;


/// <summary>
/// For Multicast listbox
/// </summary>

namespace DraveRia
{
    class MultiCastAttendeeInfoForListBox
    {
        public String ServerName { get; set; }
        public ImageSource ConnectPicPath { get; set; }
        public ImageSource PlayPicPath { get; set; }
        public ImageSource StopPicPath { get; set; }
        public ImageSource MutePicPath { get; set; }
        public CheckBox SelectBt { get; set; }
        public Image ConnectBt { get; set; }
        public Image DisConnectBt { get; set; }
        public Image PlayBt { get; set; }
        public Image StopBt { get; set; }
        public Image MuteBt { get; set; }
        public Slider VolumeSr { get; set; }
        /// <summary>
        /// Supplies the server, its login record and its feature to every handler here.
        /// imLogout_Click and imConnect_Click do nothing while it is null, but imPlay_Click and
        /// imStop_Click dereference it directly, so it must be set before those are called.
        /// </summary>
        public nSSServerRecord NSSServerRecord { get; set; }
        public int VolumeValue { get; set; }
        public bool IsMute { get; set; }
        public bool SelectBtState { get; set; }
        public String SelectColor { get; set; }
        /// <summary>
        /// None of the addEventHandler_ flags are read or written by any method in this class.
        /// </summary>
        public bool addEventHandler_SelectCb { get; set; }
        public bool addEventHandler_ConnectBt { get; set; }
        public bool addEventHandler_DisConnectBt { get; set; }
        public bool addEventHandler_PlayBt { get; set; }
        public bool addEventHandler_StopBt { get; set; }
        public bool addEventHandler_MuteBt { get; set; }
        public bool addEventHandler_VolumeSr { get; set; }

        /// <summary>
        /// Logs out from the server unless its feature is idle.
        /// </summary>
        public void imLogout_Click() // disconnect button
        {
            if (NSSServerRecord != null)
            {
                // Logout is skipped only while the feature status is idle; every other status,
                // including ready, play and suspend, leads to Logout.
                if (NSSServerRecord.m_Server.FeatureStatus != NSSModel.FeatureStatusDef.STATUS_IDLE)
                {
                    //disconnect
                    NSSServerRecord.m_Server.Logout();
                }

            }

        }

        /// <summary>
        /// Pass joiner name set at multicast wizard
        /// </summary>
        public void imConnect_Click() // connect button
        {
            if (NSSServerRecord != null)
            {
                AppSetting setting = AppSetting.GetDefaultSetting();
                // A null JoinerID leaves whatever owner ID the record already holds.
                if (setting.JoinerID != null)
                {
                    NSSServerRecord.m_Record.m_OwnerID = setting.JoinerID;
                }

                // Tests the user-password bit of the record's attribute flags. If the bit is set,
                // the stored password is cleared to an empty string; if it is clear, the record
                // gets the shared default password from InitWindow. For example, an attribute
                // value with only that bit set yields an empty password.
                if ((NSSServerRecord.m_Record.m_Attr & (int)NSSModel.ServerAttrDef.ATTR_USER_PASSWORD) != 0)
                {
                    NSSServerRecord.m_Record.m_Password = "";
                }
                else
                {
                    NSSServerRecord.m_Record.m_Password = InitWindow.sDefaultLoginPwd;
                }

                // Only the no-error code counts as success; any other login result is logged with
                // this row's server name, and the record keeps the owner ID and password set
                // above.
                if (NSSServerRecord.m_Server.Login(NSSServerRecord.m_Record) != IxroVo.PMPlayerError.PMPLAYER_SEC_NO_ERROR)
                {
                    NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - imConnect_Click is called - server name = " + this.ServerName + " - login fail");

                }
            }
        }

        /// <summary>
        /// Starts, pauses or resumes the multicast depending on the current state.
        /// </summary>
        public void imPlay_Click() // play button
        {
            // Ready starts the feature, play suspends it and suspend resumes it, so after the
            // first start repeated clicks toggle between play and suspend. Any other status, such
            // as idle, makes the click do nothing.
            if (NSSServerRecord.m_Server.FeatureStatus == NSSModel.FeatureStatusDef.STATUS_READY)
            {
                //start multicast
                StartMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
            }
            else if (NSSServerRecord.m_Server.FeatureStatus == NSSModel.FeatureStatusDef.STATUS_PLAY)
            {
                //suspend multicast
                SuspendMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
            }
            else if (NSSServerRecord.m_Server.FeatureStatus == NSSModel.FeatureStatusDef.STATUS_SUSPEND)
            {
                //resume multicast
                ResumeMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
            }

        }

        /// <summary>
        /// Stops the multicast while it is playing or suspended.
        /// </summary>
        public void imStop_Click()// stop button
        {
            // Stop applies only after the feature has started; a ready or idle status ignores the
            // click.
            if (NSSServerRecord.m_Server.FeatureStatus == NSSModel.FeatureStatusDef.STATUS_SUSPEND ||
                NSSServerRecord.m_Server.FeatureStatus == NSSModel.FeatureStatusDef.STATUS_PLAY)
            {
                StopMirror(NSSServerRecord.m_Server, NSSServerRecord.m_Feature);
            }

        }

        /// <summary>
        /// Starts the multicast and logs a failure.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="feature"></param>
        private void StartMirror(NSSModel.NSSServer server, NSSModel.NSSFeature feature)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            // The two back-channel options are added only when the login record's version is at
            // least the multicast protocol major and minor version and the server's
            // isRxControlBackChannel is false. Otherwise the dictionary carries only the Force
            // entry.
            if (server.GetCurrentLoginRecord().IsVersionGreaterThan_EqualTo((uint)NSSProtocolVersionDef.MCAST_PROTOCOL_VERSION_MAJOR, (uint)NSSProtocolVersionDef.MCAST_PROTOCOL_VERSION_MINOR) == true &&
              server.isRxControlBackChannel == false)
            {
                parameters["EnableUSBBackChannel"] = AppSetting.GetDefaultSetting().m_bUSBBackChannelEnable;
                parameters["EnableRemoteCursor"] = AppSetting.GetDefaultSetting().m_bRemoteCursorEnable;

            }
            // Force is set on every start, whatever the outcome of the version check.
            parameters["Force"] = true;
            // StartFeature signals success with 0; any other value is logged and not retried.
            if (server.StartFeature(feature, parameters) != 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - StartMirror is called - server name = " + this.ServerName + " StartMirror fail");

            }
        }

        /// <summary>
        /// Suspends the multicast and logs a failure.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="feature"></param>
        private void SuspendMirror(NSSModel.NSSServer server, NSSModel.NSSFeature feature)
        {
            // A nonzero result from SuspendFeature is only logged, and the status check in
            // imPlay_Click decides what the next click does.
            if (server.SuspendFeature(feature) != 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - SuspendMirror is called - server name = " + this.ServerName + " SuspendMirror fail");
            }
        }

        /// <summary>
        /// Resumes the multicast and logs a failure.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="feature"></param>
        private void ResumeMirror(NSSModel.NSSServer server, NSSModel.NSSFeature feature)
        {
            if (server.ResumeFeature(feature) != 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - ResumeMirror is called - server name = " + this.ServerName + " ResumeMirror fail");
            }
        }

        /// <summary>
        /// Stops the multicast and logs a failure.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="feature"></param>
        public void StopMirror(NSSModel.NSSServer server, NSSModel.NSSFeature feature)
        {
            // StopMirror is public, unlike the other three helpers, so it can be called with any
            // server and feature. Its log line still names this row's ServerName, even when the
            // server passed in is a different one.
            if (server.StopFeature(feature) != 0)
            {
                NSSModel.PMSystem.OutputDebugMessage_F("20191220 - MultiCastAttendeeInfoForListBox - StopMirror is called - server name = " + this.ServerName + " StopMirror fail");

            }
        }
    }
}
