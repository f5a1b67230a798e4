using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxroVo;
using NSSModel;
using Xunit;

namespace DraveRia.Tests
{
    /// <summary>
    /// Moderator jobs against stand-in receivers of a test settings file, one receiver a test. The PCs log in and are not
    /// logged out (NSSServer.Logout waits on a callback that names WPF); the admin panels' calls are made on NSSServer
    /// and NSSJoiner, whose waits have no timeout, so each call runs within a bounded wait here.
    /// </summary>
    public sealed class ConferenceFixture : IDisposable
    {
        readonly string m_Folder = Path.Combine(Path.GetTempPath(), "ConferenceTests-" + Guid.NewGuid().ToString("N"));

        public ConferenceFixture()
        {
            Directory.CreateDirectory(m_Folder);
            string ini = Path.Combine(m_Folder, "receivers.ini");
            string room = "\r\nLoginCode=\r\nVersion=2.5\r\nJoiners=Alice-PC,Bob-PC\r\n";
            File.WriteAllText(ini, "[Room 1]\r\nAddress=127.0.0.71\r\nAdminPassword=secret" + room + "[Room 2]\r\nAddress=127.0.0.72\r\nAdminPassword=secret" + room +
                "[Room 3]\r\nAddress=127.0.0.73\r\nAdminPassword=secret" + room + "[Room 6]\r\nAddress=127.0.0.76" + room +
                "[Room 4]\r\nAddress=127.0.0.74\r\nConferenceControl=0" + room +
                "[Room 5]\r\nAddress=127.0.0.75\r\nAdminPassword=secret" + room);
            ReceiverSdk.Sdk.Load(ini);
        }

        public void Dispose()
        {
            try { Directory.Delete(m_Folder, true); } catch (IOException) { }
        }
    }

    [Collection("ReceiverSdk")]
    public class ConferenceTests : IClassFixture<ConferenceFixture>
    {
        public ConferenceTests(ConferenceFixture f) { }

        static T Within<T>(Func<T> call)
        {
            Task<T> task = Task.Run(call);
            Assert.True(task.Wait(TimeSpan.FromSeconds(20)), "no answer from the receiver");
            return task.Result;
        }

        static NSSServer Login(string address, string owner)
        {
            NSSServer server = new NSSServer(null);
            server.CreatedHandleNotifyDSSession = false;
            BelongingsRecordManaged record = new BelongingsRecordManaged { m_Address = address, m_Password = "", m_OwnerID = owner, m_Version = 0x20005 };
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, server.Login(record));
            return server;
        }

        [Fact]
        public void ModeratorNeedsTheAdminPasswordThenSeesTheAttendeesAndLeaves()
        {
            NSSServer me = Login("127.0.0.71", "Carol-PC");

            Assert.Equal(-3, Within(() => me.EnableConferenceControl("Carol", "wrong")));
            Assert.Equal(0, me.CurrentControlMode);
            Assert.False(me.isAdm);

            // A stream-mode change first, whose reply (not waited for) has come before the moderator's call.
            NSSScreenMirror mirror = new NSSScreenMirror();
            Assert.Equal(0, me.StartFeature(mirror));
            me.FeatureStatus = 2;
            Assert.Equal(0, me.ChangeStreamMode(mirror, PMStream_AttributeSet.kVideoMode));
            ManualResetEventSlim replied = new ManualResetEventSlim();
            ReceiverSdk.Sdk.Post(replied.Set);
            Assert.True(replied.Wait(TimeSpan.FromSeconds(20)));

            Assert.Equal(0, Within(() => me.EnableConferenceControl("Carol", "secret")));
            Assert.Equal(1, me.CurrentControlMode);
            Assert.True(me.isAdm);
            Assert.Equal(new[] { "Alice-PC", "Bob-PC", "Carol-PC" }, me.Joiners.Keys.OrderBy(k => k));

            // A PC logging in now joins the moderator's list, under conference control, and cannot take his place.
            ManualResetEventSlim joined = new ManualResetEventSlim();
            me.JoinersChanged += (s, state, list) => { if (state == 0 && list.ContainsKey("Dave-PC")) joined.Set(); };
            NSSServer dave = Login("127.0.0.71", "Dave-PC");
            Assert.True(joined.Wait(TimeSpan.FromSeconds(20)));
            Assert.IsType<NSSJoiner>(me.Joiners["Dave-PC"]);
            Assert.Equal(1, dave.CurrentControlMode);
            Assert.Equal(-1, Within(() => dave.EnableConferenceControl("Dave", "secret")));

            Assert.Equal(0, Within(() => me.DisableConferenceControl()));
            Assert.Equal(0, me.CurrentControlMode);
            Assert.False(me.isAdm);
            Assert.Empty(me.Joiners);
        }

        [Fact]
        public void ModeratorCallsWaitForTheirOwnReplyAndACancelReachesTheOwnStart()
        {
            NSSServer me = Login("127.0.0.73", "Carol-PC");
            Assert.NotNull(Within(() => me.RetainDocumentShare()));

            // The last release sends its stop without waiting; its reply comes while the moderator's call waits for its own.
            ManualResetEventSlim stopReply = new ManualResetEventSlim(), ownReply = new ManualResetEventSlim();
            ReceiverSdk.Sdk.Post(() => stopReply.Wait());
            me.ReleaseDocumentShare();
            ReceiverSdk.Sdk.Post(() => ownReply.Wait());
            Task<int> enable = Task.Run(() => me.EnableConferenceControl("Carol", "secret"));
            Thread.Sleep(300);
            stopReply.Set();
            Thread.Sleep(300);
            ownReply.Set();
            Assert.True(enable.Wait(TimeSpan.FromSeconds(20)));
            Assert.Equal(0, enable.Result);
            Assert.True(me.isAdm);

            // Stopping an attendee who isn't presenting fails; a cancel made later goes to the moderator's own start.
            NSSScreenMirror mirror = new NSSScreenMirror();
            Assert.Equal(-1, Within(() => me.StopJoinerFeature((NSSJoiner)me.Joiners["Alice-PC"], mirror)));
            me.FeatureStatusChanged += (s, o, n) => { if (n == (int)FeatureState.kNSSServer_FeatureState_Preparing) me.CancelOperation(-7); };
            Assert.Equal(-7, Within(() => me.StartFeature(mirror)));
        }

        [Fact]
        public void StreamSizeChangeThatCannotBeSentFailsAtOnce()
        {
            NSSServer me = Login("127.0.0.76", "Carol-PC");
            NSSScreenMirror mirror = new NSSScreenMirror();
            Assert.Equal(0, me.StartFeature(mirror));
            me.FeatureStatus = 2;
            Assert.Equal(0, Within(() => me.ChangeVideoDimension(mirror, 1280, 720)));

            ReceiverSdk.Sdk.Receivers.First(r => r.Address == "127.0.0.76").GoAway();
            Assert.Equal(-1, Within(() => me.ChangeVideoDimension(mirror, 1280, 720)));
        }

        [Fact]
        public void ReceiverWithoutConferenceControlRefusesAModerator()
        {
            NSSServer me = Login("127.0.0.74", "Carol-PC");
            Assert.True(me.isConferenceControlDisable);     // as the receiver told at login
            Assert.Equal(-1, Within(() => me.EnableConferenceControl("Carol", "secret")));
            Assert.Equal(0, me.CurrentControlMode);
            Assert.False(me.isAdm);

            // The next receiver of the run, on the same server. Logout's teardown (ConnectStatus 1) can't be reached
            // under Mono: it waits on OnPBCStatusChanged, which names WPF.
            me.ConnectStatus = 1;
            BelongingsRecordManaged next = new BelongingsRecordManaged { m_Address = "127.0.0.75", m_Password = "", m_OwnerID = "Carol-PC", m_Version = 0x20005 };
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, me.Login(next));
            Assert.Equal(0, Within(() => me.EnableConferenceControl("Carol", "secret")));
        }

        [Fact]
        public void AdminPasswordSetByTheModeratorIsTheOneAskedNextAndResetLetsTheNextOneSetIt()
        {
            NSSServer me = Login("127.0.0.72", "Carol-PC");
            Assert.Equal(0, Within(() => me.EnableConferenceControl("Carol", "secret")));
            Assert.Equal(0, me.ChangeAdminPassword("secret", "n3w"));
            Assert.Equal(0, Within(() => me.DisableConferenceControl()));

            Assert.Equal(-3, Within(() => me.EnableConferenceControl("Carol", "secret")));
            Assert.Equal(0, Within(() => me.EnableConferenceControl("Carol", "n3w")));

            Assert.Equal(0, me.ResetAdminPassword());
            Assert.Equal(0, Within(() => me.DisableConferenceControl()));
            // The first password given after a reset becomes the admin password (FirstAuth).
            Assert.Equal(1, Within(() => me.EnableConferenceControl("Carol", "other")));
            Assert.True(me.isAdm);
        }
    }
}
