using System;
using System.Collections.Generic;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    /// <summary>
    /// The program's one manager of named message threads.
    /// </summary>
    public class ThreadManager : IThreadManager
    {
        private static readonly ThreadManager s_ThreadManager = new ThreadManager();

        private readonly List<IThread> m_Threads = new List<IThread>();

        public event Action<BaseMessage> ReceivedMessage;

        public static ThreadManager GetThreadManager()
        {
            return s_ThreadManager;
        }

        public IThread CreateThread(string threadName, Action<BaseMessage> messageHandler)
        {
            return CreateThread(threadName, messageHandler, 1000);
        }

        /// <summary>
        /// StopThread waits up to waitTimeInMilliseconds for the thread to end. Each message the
        /// thread hands to messageHandler is then raised as ReceivedMessage.
        /// </summary>
        public IThread CreateThread(string threadName, Action<BaseMessage> messageHandler, int waitTimeInMilliseconds)
        {
            IThread thread = new MessageThread(threadName, msg =>
            {
                messageHandler(msg);
                Action<BaseMessage> received = ReceivedMessage;
                if (received != null)
                    received(msg);
            }, waitTimeInMilliseconds);
            m_Threads.Add(thread);
            return thread;
        }

        public List<IThread> GetThreads()
        {
            return new List<IThread>(m_Threads);
        }

        public void StartAllThreads()
        {
            foreach (IThread thread in m_Threads)
                thread.StartThread();
        }

        public void StopAllThreads()
        {
            foreach (IThread thread in m_Threads)
                thread.StopThread();
        }

        public void ClearAllThreads()
        {
            m_Threads.Clear();
        }

        /// <summary>
        /// Sends the message to every thread.
        /// </summary>
        public void SendMessage(BaseMessage msg)
        {
            foreach (IThread thread in m_Threads)
                thread.SendMessage(msg);
        }
    }
}
