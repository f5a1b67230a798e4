/*
 * Creates named threads that handle messages through a delegate, optionally with a wait time in
 * milliseconds; starts, stops and clears them together, sends messages, and raises
 * ReceivedMessage.
 */
using System;
using System.Collections.Generic;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    public interface IThreadManager
    {
        IThread CreateThread(string threadName, Action<BaseMessage> messageHandler);

        IThread CreateThread(string threadName, Action<BaseMessage> messageHandler, int waitTimeInMilliseconds);

        List<IThread> GetThreads();

        void StartAllThreads();

        void StopAllThreads();

        void ClearAllThreads();

        void SendMessage(BaseMessage msg);

        event Action<BaseMessage> ReceivedMessage;
    }
}
