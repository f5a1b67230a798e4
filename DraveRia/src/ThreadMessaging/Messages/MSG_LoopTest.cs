namespace ThreadMessaging.Messages
{
    /// <summary>
    /// The self-test commands: how many runs, and how many ticks between them.
    /// </summary>
    public abstract class MSG_LoopTest : BaseMessage
    {
        /// <summary>
        /// How many runs the test makes.
        /// </summary>
        public int LoopCount { get; private set; }

        /// <summary>
        /// How many ticks pass between two runs.
        /// </summary>
        public int Interval { get; private set; }

        /// <summary>
        /// Protected, so only the concrete test messages below set MsgType, each with its own
        /// MessageType.
        /// </summary>
        protected MSG_LoopTest(MessageType msgType, int loopCount, int interval)
        {
            MsgType = msgType;
            LoopCount = loopCount;
            Interval = interval;
        }
    }

    public class MSG_PlayStopTest : MSG_LoopTest
    {
        public MSG_PlayStopTest(int loopCount, int interval) : base(MessageType.MSG_PlayStopTest, loopCount, interval) { }
    }

    public class MSG_AttendedListPlayStopTest : MSG_LoopTest
    {
        public MSG_AttendedListPlayStopTest(int loopCount, int interval) : base(MessageType.MSG_AttendedListPlayStopTest, loopCount, interval) { }
    }

    public class MSG_AttendedListPreviewTest : MSG_LoopTest
    {
        public MSG_AttendedListPreviewTest(int loopCount, int interval) : base(MessageType.MSG_AttendedListPreviewTest, loopCount, interval) { }
    }
}
