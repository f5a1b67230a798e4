using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// A job issued to a receiver through PMPBCManaged.IssueJob2Peer.
    /// </summary>
    public sealed partial class PMJobManaged
    {
        private Job m_Job;

        internal PMJobManaged(Job job)
        {
            m_Job = job;
        }
    }
}
