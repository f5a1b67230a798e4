using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Document share of a connection, bound to it by PMPBCManaged.BindFeature("PM_FEATURE_DocumentShare", …).
    /// </summary>
    public sealed partial class PMDocumentShareManaged
    {
        internal Session m_Session;

        /// <summary>
        /// 0 when the session did not start.
        /// </summary>
        public uint StartShareSession(List<string> FilePathes)
        {
            return m_Session == null ? 0 : m_Session.StartShare(FilePathes);
        }

        public void StopShareSession(uint SessionID)
        {
            if (m_Session != null)
                m_Session.StopShare(SessionID);
        }

        public void StartDownloadSession(string JoinerID, uint SessionID)
        {
            m_Session.StartDownloadSession(JoinerID, SessionID);
        }

        public void StopDownloadSession(string JoinerID, uint SessionID)
        {
            m_Session.StopDownloadSession(JoinerID, SessionID);
        }

        /// <summary>
        /// Copies a file of the joiner's session into the TargetPath folder; the observer gets the task's states
        /// (PMTaskState numbers) and returns its task handle.
        /// </summary>
        public uint DownloadFile(string JoinerID, uint SessionID, string FileName, string TargetPath, PMTaskObserverManaged Observer)
        {
            return m_Session.DownloadFile(JoinerID, SessionID, FileName, TargetPath, Observer.OnStateChanged);
        }

        public void CancelDownloadFile(uint TaskHandle)
        {
            m_Session.CancelDownload(TaskHandle);
        }
    }
}
