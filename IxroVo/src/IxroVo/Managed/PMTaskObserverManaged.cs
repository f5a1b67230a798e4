using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// Receives the states of one task: "State" (PMTaskState), "TaskHandle", "SIZE".
    /// </summary>
    public sealed partial class PMTaskObserverManaged
    {
        private TaskStateManaged m_Listener;

        /// <summary>
        /// Replaces the observer set before.
        /// </summary>
        public void SetStateObserver(TaskStateHandler Handler)
        {
            m_Listener = new TaskStateManaged();
            m_Listener.ListenerEvent += Handler;
        }

        internal void OnStateChanged(Dictionary<string, object> theData)
        {
            if (m_Listener != null)
                m_Listener.raise_ListenerEvent(theData);
        }
    }
}
