namespace ThreadMessaging.Messages
{
    /// <summary>
    /// A message taken by IThread.SendMessage. A plain BaseMessage keeps MsgType 0, StopThread.
    /// </summary>
    public class BaseMessage
    {
        public MessageType MsgType { get; protected set; }
    }
}
