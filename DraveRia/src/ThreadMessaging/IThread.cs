/*
 * A named worker thread: start, stop, send messages, and toggle a timer that calls a tick handler.
 */
using System;
using ThreadMessaging.Messages;

namespace ThreadMessaging
{
    public interface IThread
    {
        string Name { get; }

        void StartThread();

        void StopThread();

        void SendMessage(BaseMessage msg);

        void SetTimer(bool enable, int interval, Action<MSG_TickEvent> tickHandler);
    }
}
