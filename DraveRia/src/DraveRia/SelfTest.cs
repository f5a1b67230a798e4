/*
 * Self-test modes (none, play/stop, attended-list play/stop or preview) and the standby,
 * play-in-progress and stop-in-progress states of a run.
 */
using System.Management;
using System.Net.NetworkInformation;
using ThreadMessaging;
using ThreadMessaging.Messages;
using Timer = System.Timers.Timer;

namespace DraveRia
{
    internal enum SelfTestMode
    {
        kSTNone = 0,
        kSTPlayStop,
        kSTAttendedListPlayStop,
        kSTAttendedListPreview
    }

    internal enum SelfTestState
    {
        KSTSStandby = 0,
        KSTSPlayCMDProgressing,
        KSTSStopCMDProgressing
    }
}
