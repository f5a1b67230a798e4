/*
 * Thread message kinds: stop, timer setup and tick, and three self-test runs.
 */
namespace ThreadMessaging.Messages
{
    public enum MessageType
    {
        StopThread = 0,
        MSG_SetTimer,
        MSG_TickEvent,
        MSG_PlayStopTest,
        MSG_AttendedListPlayStopTest,
        MSG_AttendedListPreviewTest
    }
}
