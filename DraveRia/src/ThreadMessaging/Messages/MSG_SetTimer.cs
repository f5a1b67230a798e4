using System;

namespace ThreadMessaging.Messages
{
    /// <summary>
    /// Posted by IThread.SetTimer; the thread starts or stops its tick on it.
    /// </summary>
    public class MSG_SetTimer : BaseMessage
    {
        public bool Enable { get; private set; }

        public int Interval { get; private set; }

        public Action<MSG_TickEvent> TickHandler { get; private set; }

        public MSG_SetTimer(bool enable, int interval, Action<MSG_TickEvent> tickHandler)
        {
            MsgType = MessageType.MSG_SetTimer;
            Enable = enable;
            Interval = interval;
            TickHandler = tickHandler;
        }
    }
}
