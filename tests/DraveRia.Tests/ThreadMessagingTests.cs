using System.Collections.Generic;
using System.Threading;
using ThreadMessaging;
using ThreadMessaging.Messages;
using Xunit;

namespace DraveRia.Tests
{
    // Through the shared ThreadManager as SelfTestWindow uses it; the test stops and clears its threads.
    public class ThreadMessagingTests
    {
        private static IThreadManager Manager()
        {
            return ThreadManager.GetThreadManager();
        }

        private static void StopAndClear()
        {
            // Threads are stopped before they are cleared. The manager is shared, so this thread
            // must not stay registered for later tests.
            Manager().StopAllThreads();
            Manager().ClearAllThreads();
        }

        [Fact]
        public void TimerTicksUntilTheTickHandlerDisablesIt()
        {
            int ticks = 0;
            var stopped = new ManualResetEventSlim();
            var flushed = new ManualResetEventSlim();
            // Set to null first so the handler can capture the variable; it only reads it once
            // CreateThread has returned.
            IThread thread = null;
            thread = Manager().CreateThread("Self Test Thread", msg =>
            {
                // As execPlayStopTest: the command starts the timer; the check handler stops it after the last run.
                if (msg.MsgType == MessageType.MSG_PlayStopTest)
                    thread.SetTimer(true, 10, tick =>
                    {
                        if (++ticks == 3) { thread.SetTimer(false, -1, null); stopped.Set(); }
                    });
                else if (msg.MsgType == MessageType.MSG_AttendedListPreviewTest)
                    flushed.Set();
            });
            // Messages are handled only after the threads are started.
            Manager().StartAllThreads();
            try
            {
                thread.SendMessage(new MSG_PlayStopTest(3, 0));
                Assert.True(stopped.Wait(5000));
                // Gives any tick that was already queued when the timer was disabled time to run,
                // so ticks == 3 shows the timer stayed off.
                Thread.Sleep(60);
                // Relies on messages being handled in order: once this one is handled, everything
                // sent before it has been handled too.
                thread.SendMessage(new MSG_AttendedListPreviewTest(1, 0));
                Assert.True(flushed.Wait(5000));
                Assert.Equal(3, ticks);
            }
            finally { StopAndClear(); }
        }
    }
}
