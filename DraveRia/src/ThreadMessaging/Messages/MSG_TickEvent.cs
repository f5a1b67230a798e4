namespace ThreadMessaging.Messages
{
    /// <summary>
    /// Posted by the thread's timer callback; it carries no data.
    /// </summary>
    public class MSG_TickEvent : BaseMessage
    {
        public MSG_TickEvent()
        {
            MsgType = MessageType.MSG_TickEvent;
        }
    }
}
