using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// Receives the states of one task: "State" (PMTaskState), "TaskHandle", "SIZE".
    /// </summary>
    public sealed partial class PMTaskObserverManaged
    {
        private TaskStateHandler m_StateHandler;

        public void SetStateObserver(TaskStateHandler Handler)
        {
            m_StateHandler = Handler;
        }

        internal void OnStateChanged(Dictionary<string, object> theData)
        {
            if (m_StateHandler != null)
                m_StateHandler(theData);
        }
    }
}
