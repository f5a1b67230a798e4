using System.Threading;

namespace NSSModel
{
    /// <summary>
    /// The twin of ReleaseDisplayHelper: asks the wall manager for a display view and waits for
    /// its answer.
    /// </summary>
    public class AcquireDisplayHelper
    {
        public AcquireDisplayHelper(IxroVo.NSInformWallManagerManaged informWallManager)
        {
            m_InformWallManager = informWallManager;
        }

        /// <summary>
        /// The handle of a new view (ViewID 0: the wall manager picks it), or null when the wall
        /// manager returns an error.
        /// </summary>
        public object AcquireDisplayView()
        {
            m_WorkingAcquireDisplayViewError = 0;
            m_WorkingDisplayViewHandle = null;
            m_AcquireDisplayViewEvent.Reset();
            m_InformWallManager.AcquireDisplayView(0, OnAcquireDisplayViewReturn);
            NSSModelUtils.Wait(m_AcquireDisplayViewEvent, NSSModelUtils.InfiniteTimeout);
            return (m_WorkingAcquireDisplayViewError == 0) ? m_WorkingDisplayViewHandle : null;
        }

        void OnAcquireDisplayViewReturn(
            System.Collections.Generic.Dictionary<string, object> InData,
            System.Collections.Generic.Dictionary<string, object> OutData)
        {
            m_WorkingAcquireDisplayViewError = (int)InData["ErrorCode"];
            if (InData.ContainsKey("ViewHandle")) m_WorkingDisplayViewHandle = InData["ViewHandle"];
            PMSystem.OutputDebugMessage("OnAcquireDisplayViewReturn, ret:{0}", m_WorkingAcquireDisplayViewError);
            m_AcquireDisplayViewEvent.Set();
        }

        IxroVo.NSInformWallManagerManaged m_InformWallManager;
        int m_WorkingAcquireDisplayViewError;
        object m_WorkingDisplayViewHandle;
        AutoResetEvent m_AcquireDisplayViewEvent = new AutoResetEvent(false);
    }
}
