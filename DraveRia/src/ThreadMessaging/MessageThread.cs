using System;
using System.Collections.Concurrent;
using System.Threading;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    /// <summary>
    /// A worker that hands the messages sent to it to its handler one at a time, in the order sent.
    /// Its timer posts one MSG_TickEvent at a time and arms again only after that tick was handled,
    /// so a SetTimer(false, ...) made by the tick handler is taken before any later tick.
    /// </summary>
    internal class MessageThread : IThread
    {
        private readonly BlockingCollection<BaseMessage> m_Queue = new BlockingCollection<BaseMessage>();
        private readonly Action<BaseMessage> m_MessageHandler;
        private readonly int m_WaitTime;
        private readonly Thread m_Thread;
        private Timer m_Timer;
        private int m_Interval;
        private Action<MSG_TickEvent> m_TickHandler;

        public string Name { get; private set; }

        public MessageThread(string name, Action<BaseMessage> messageHandler, int waitTimeInMilliseconds)
        {
            Name = name;
            m_MessageHandler = messageHandler;
            m_WaitTime = waitTimeInMilliseconds;
            m_Thread = new Thread(Run) { Name = name, IsBackground = true };
        }

        /// <summary>
        /// StartAllThreads reaches threads that were started before; those are left as they are.
        /// </summary>
        public void StartThread()
        {
            if ((m_Thread.ThreadState & ThreadState.Unstarted) != 0)
                m_Thread.Start();
        }

        /// <summary>
        /// The thread ends once it takes this message, after those sent before it. This waits
        /// up to the thread's wait time for that.
        /// </summary>
        public void StopThread()
        {
            SendMessage(new BaseMessage());
            if (m_Thread.IsAlive)
                m_Thread.Join(m_WaitTime);
        }

        public void SendMessage(BaseMessage msg)
        {
            m_Queue.Add(msg);
        }

        public void SetTimer(bool enable, int interval, Action<MSG_TickEvent> tickHandler)
        {
            SendMessage(new MSG_SetTimer(enable, interval, tickHandler));
        }

        private void Run()
        {
            m_Timer = new Timer(delegate { SendMessage(new MSG_TickEvent()); });
            for (BaseMessage msg = m_Queue.Take(); msg.MsgType != MessageType.StopThread; msg = m_Queue.Take())
            {
                if (msg.MsgType == MessageType.MSG_SetTimer)
                {
                    MSG_SetTimer setTimer = (MSG_SetTimer)msg;
                    m_TickHandler = setTimer.Enable ? setTimer.TickHandler : null;
                    m_Interval = setTimer.Interval;
                    m_Timer.Change(setTimer.Enable ? m_Interval : Timeout.Infinite, Timeout.Infinite);
                    continue;
                }

                bool tick = (msg.MsgType == MessageType.MSG_TickEvent);
                if (tick)
                {
                    // A tick posted before the timer was stopped is dropped.
                    if (m_TickHandler == null)
                        continue;
                    m_TickHandler((MSG_TickEvent)msg);
                }

                m_MessageHandler(msg);

                if (tick)
                    m_Timer.Change(m_Interval, Timeout.Infinite);
            }
            m_Timer.Dispose();
        }
    }
}
