using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace NSSModel
{
    public static class NSSModelUtils
    {
        public static readonly TimeSpan InfiniteTimeout = Timeout.InfiniteTimeSpan;

        public delegate bool IsSignaledCallback();

        /// <summary>
        /// Waits for the handle; false when the timeout passed first. On a thread with a
        /// dispatcher (the GUI thread) the dispatcher keeps running while it waits, since the
        /// replies waited for are often delivered through it.
        /// </summary>
        public static bool Wait(WaitHandle Handle, TimeSpan Timeout)
        {
            if (Dispatcher.FromThread(Thread.CurrentThread) == null) return Handle.WaitOne(Timeout);
            return Wait(delegate { return Handle.WaitOne(10); }, Timeout, 0);
        }

        /// <summary>
        /// Asks the callback until it says signalled, sleeping Interval ms between the asks and
        /// keeping the dispatcher of this thread running; false when the timeout passed first.
        /// </summary>
        public static bool Wait(IsSignaledCallback IsSignaled, TimeSpan Timeout, int Interval)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!IsSignaled())
            {
                if (Timeout != InfiniteTimeout && watch.Elapsed >= Timeout) return false;
                if (Dispatcher.FromThread(Thread.CurrentThread) != null)
                {
                    DispatcherFrame frame = new DispatcherFrame(true);
                    Dispatcher.CurrentDispatcher.BeginInvoke(DispatcherPriority.Background,
                        new DispatcherOperationCallback(delegate (object f) { ((DispatcherFrame)f).Continue = false; return null; }), frame);
                    Dispatcher.PushFrame(frame);
                }
                Thread.Sleep(Interval);
            }
            return true;
        }
    }
}
