using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The data channel of a connection (PMPBCManaged.GetServiceProvider("PMCom_DataService")). Data comes to a
    /// receiver as "Ticket", "Event", "DataLen" (uint) and "Data" (an IntPtr valid during the call).
    /// </summary>
    public sealed partial class DataServiceManaged
    {
        private readonly Session m_Session;

        internal DataServiceManaged(Session session)
        {
            m_Session = session;
        }

        /// <summary>
        /// Returns the ticket the peer sends to.
        /// </summary>
        public uint RegisterDataReceiver(uint Channel, NotificationHandler Receiver)
        {
            DataManaged listener = new DataManaged();
            listener.ListenerEvent += Receiver;
            return m_Session.RegisterDataReceiver(listener.raise_ListenerEvent);
        }

        public void UnregisterDataReceiver(uint Ticket)
        {
            m_Session.UnregisterDataReceiver(Ticket);
        }
    }
}
