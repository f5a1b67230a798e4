using System.Collections.Generic;
using System.Threading;
using ThreadMessaging;
using ThreadMessaging.Messages;
using Xunit;

namespace DraveRia.Tests
{
    // Through the shared ThreadManager as SelfTestWindow uses it; each test stops and clears its threads.
    public class ThreadMessagingTests
    {
        private static IThreadManager Manager()
        {
            return ThreadManager.GetThreadManager();
        }

        private static void StopAndClear()
        {
            Manager().StopAllThreads();
            Manager().ClearAllThreads();
        }

        [Fact]
        public void MessagesReachTheNamedThreadsHandlerInOrder()
        {
            var got = new List<string>();
            var done = new ManualResetEventSlim();
            IThread thread = Manager().CreateThread("Self Test Thread", msg =>
            {
                var test = (MSG_LoopTest)msg;
                got.Add(msg.MsgType + ":" + test.LoopCount + "/" + test.Interval);
                if (got.Count == 3) done.Set();
            });
            Manager().StartAllThreads();
            try
            {
                thread.SendMessage(new MSG_PlayStopTest(3, 2));
                thread.SendMessage(new MSG_AttendedListPlayStopTest(4, 0));
                thread.SendMessage(new MSG_AttendedListPreviewTest(5, 1));
                Assert.True(done.Wait(5000));
                Assert.Equal(new[] { "MSG_PlayStopTest:3/2", "MSG_AttendedListPlayStopTest:4/0", "MSG_AttendedListPreviewTest:5/1" }, got);
            }
            finally { StopAndClear(); }
        }

        [Fact]
        public void TimerTicksUntilTheTickHandlerDisablesIt()
        {
            int ticks = 0;
            var stopped = new ManualResetEventSlim();
            var flushed = new ManualResetEventSlim();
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
            Manager().StartAllThreads();
            try
            {
                thread.SendMessage(new MSG_PlayStopTest(3, 0));
                Assert.True(stopped.Wait(5000));
                Thread.Sleep(60);
                thread.SendMessage(new MSG_AttendedListPreviewTest(1, 0));
                Assert.True(flushed.Wait(5000));
                Assert.Equal(3, ticks);
            }
            finally { StopAndClear(); }
        }

        [Fact]
        public void StopAllThreadsEndsThemAndClearAllThreadsForgetsThem()
        {
            Thread worker = null;
            var seen = new ManualResetEventSlim();
            Manager().CreateThread("Self Test Thread", msg => { worker = Thread.CurrentThread; seen.Set(); });
            Manager().StartAllThreads();
            Manager().SendMessage(new MSG_PlayStopTest(1, 0));
            Assert.True(seen.Wait(5000));
            Assert.True(worker.IsAlive);

            Manager().StopAllThreads();
            Assert.False(worker.IsAlive);
            Manager().ClearAllThreads();
            Assert.Empty(Manager().GetThreads());
        }

        [Fact]
        public void StartAllThreadsAgainLeavesRunningThreadsAndStopSkipsUnstartedOnes()
        {
            // A second self-test window starts all threads again while the first thread runs.
            int first = 0, second = 0;
            var done = new CountdownEvent(2);
            IThread a = Manager().CreateThread("Self Test Thread", msg => { first++; done.Signal(); });
            Manager().StartAllThreads();
            IThread b = Manager().CreateThread("Self Test Thread", msg => { second++; done.Signal(); });
            Manager().StartAllThreads();
            Manager().CreateThread("Never started", msg => { });
            try
            {
                a.SendMessage(new MSG_PlayStopTest(1, 0));
                b.SendMessage(new MSG_PlayStopTest(1, 0));
                Assert.True(done.Wait(5000));
                Assert.Equal(1, first);
                Assert.Equal(1, second);
            }
            finally { StopAndClear(); }
        }
    }
}
