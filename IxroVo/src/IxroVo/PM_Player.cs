using System;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The player: its start-up, the LAN domain, the service, and the connections (PBC) to receivers.
    /// </summary>
    public sealed partial class PMPlayerManaged
    {
        private BelongingsManagerManaged m_BelongingsManager;
        private CommandManagerManaged m_CommandManager;

        public void Init()
        {
            Sdk.Init();
        }

        public unsafe BelongingsManagerManaged GetBelongingsManager()
        {
            if (m_BelongingsManager == null)
                m_BelongingsManager = new BelongingsManagerManaged(null);
            return m_BelongingsManager;
        }

        public CommandManagerManaged GetCommandManager()
        {
            if (m_CommandManager == null)
                m_CommandManager = new CommandManagerManaged();
            return m_CommandManager;
        }

        /// <summary>
        /// The domain's state and handle come back as the notification named NotificationName.
        /// </summary>
        public void LoginDomain(string Domain, string UserName, string Password, string NotificationName)
        {
            Sdk.LoginDomain(Domain, UserName, Password, NotificationName);
        }

        public void SetHostName(string HostName)
        {
            Sdk.HostName = HostName;
        }

        public bool StartService()
        {
            return Sdk.StartService();
        }

        public void StopService()
        {
            Sdk.StopService();
        }

        /// <summary>
        /// Logs in to the receiver at the record's address as joiner m_OwnerID with the login code in m_Password;
        /// with a "PM_UVC_CUSTOMIZED_ADDRESS" play argument, plays that RTSP address for the device m_Name instead.
        /// PBC is set only on success.
        /// </summary>
        public PMPlayerError Connect(BelongingsRecordManaged Record, string APIName, ref PMPBCManaged PBC)
        {
            object rtsp;
            Uri url = Record.m_PlayArgs.TryGetValue("PM_UVC_CUSTOMIZED_ADDRESS", out rtsp) ? new Uri((string)rtsp) : null;
            Receiver receiver = Sdk.Find(url != null ? url.Host : Record.m_Address);
            if (receiver == null)
                return PMPlayerError.kPMSError_PeerUnreachable;

            Session session = url != null ? receiver.Stream(Record.m_Name, url, APIName, Record.m_PlayArgs)
                                          : receiver.Connect(Record.m_OwnerID, Record.m_Password, APIName, Record.m_PlayArgs);
            if (session == null)
                return PMPlayerError.kPMSError_AuthenticationFailed;

            PBC = new PMPBCManaged(session);
            return PMPlayerError.kPMSError_NoError;
        }

        /// <summary>
        /// The end of the connection is reported to the PBC's delegate (OnPBCStatusChanged, 1004).
        /// </summary>
        public void Disconnect(PMPBCManaged PBC)
        {
            if (PBC != null)
                PBC.m_Session.Disconnect();
        }
    }
}
