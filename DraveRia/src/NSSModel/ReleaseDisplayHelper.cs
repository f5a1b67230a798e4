/*
 * Turns the wall manager's callback-based display-view release into a blocking call, recording the
 * error code the callback returns.
 */
using System.Threading;

namespace NSSModel
{
    public class ReleaseDisplayHelper
    {
        public ReleaseDisplayHelper(IxroVo.NSInformWallManagerManaged informWallManager)
        {
            m_InformWallManager = informWallManager;
        }

        public void ReleaseDisplayView(int ViewID)
        {
            m_WorkingReleaseDisplayViewError = 0;
            // The event is reset before the request, so a leftover signal cannot end the wait
            // early.
            m_ReleaseDisplayViewEvent.Reset();
            m_InformWallManager.ReleaseDisplayView(ViewID, OnReleaseDisplayViewReturn);
            // Waits without a timeout, so the caller stays blocked until
            // OnReleaseDisplayViewReturn runs.
            NSSModelUtils.Wait(m_ReleaseDisplayViewEvent, NSSModelUtils.InfiniteTimeout);
        }

        void OnReleaseDisplayViewReturn(
            System.Collections.Generic.Dictionary<string, object> InData,
            System.Collections.Generic.Dictionary<string, object> OutData)
        {
            // InData must contain an int "ErrorCode"; otherwise this throws before the event is
            // set.
            m_WorkingReleaseDisplayViewError = (int)InData["ErrorCode"];
            PMSystem.OutputDebugMessage("OnReleaseDisplayViewReturn, ret:{0}", m_WorkingReleaseDisplayViewError);
            m_ReleaseDisplayViewEvent.Set();
        }

        IxroVo.NSInformWallManagerManaged m_InformWallManager;
        int m_WorkingReleaseDisplayViewError;
        AutoResetEvent m_ReleaseDisplayViewEvent = new AutoResetEvent(false);
    }
}
