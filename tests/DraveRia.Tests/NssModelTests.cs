using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IxroVo;
using NSSModel;
using ReceiverSdk;
using Xunit;

namespace DraveRia.Tests
{
    // NSSModel (PMSystem, NSSServer) over the receiver-SDK stand-in, each test with its own receivers file.
    // NSSServer's callbacks that name System.Windows.Application (OnPBCStatusChanged, OnFeatureStatusChanged) can't
    // run under Mono, so the tests stop short of them (PLAN.md).
    [Collection("ReceiverSdk")]
    public class NssModelTests : IDisposable
    {
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "NssModelTests_" + Guid.NewGuid().ToString("N"));
        readonly PMSystem m_System;

        class Observer : BelongingsScanObserver
        {
            /// <summary>
            /// Filled by the scan's callback threads and read by the test's waits, so both sides
            /// lock the observer.
            /// </summary>
            public readonly List<string> Added = new List<string>(), Lost = new List<string>();
            public void OnScanEvent(int status) { }
            // DiscoveryForm and DongleConnectionController keep a discovered record only when it announces features 7.
            public void addDiscoverBelongingRecord(BelongingsRecordManaged record) { if (record.m_SupportedFeatures == 7u) lock (this) Added.Add(record.m_Name + "@" + record.m_Address); }
            /// <summary>
            /// Removals are kept whatever the record's features.
            /// </summary>
            public void delDiscoverBelongingRecord(BelongingsRecordManaged record) { lock (this) Lost.Add(record.m_Name); }
        }

        public NssModelTests()
        {
            Directory.CreateDirectory(m_Dir);
            string ini = Path.Combine(m_Dir, "receivers.ini");
            // DISPLAY9 is the name the extended display reports. Room A has code 2468, version 2.5
            // and joiner Alice-PC. Room B has no code and version 1.2.
            File.WriteAllText(ini, "[VirtualDevice]\nDisplayName=\\\\.\\DISPLAY9\n[Room A]\nAddress=127.0.0.11\nLoginCode=2468\nVersion=2.5\nJoiners=Alice-PC\n[Room B]\nAddress=127.0.0.12\nLoginCode=\nVersion=1.2\n");
            Sdk.Load(ini);
            // As InitWindow does: one PMSystem, made by the default NSSServer when none exists.
            NSSServer.ReleaseDefaultNSSServer();
            PMSystem.ReleaseDefaultPMSystem();
            NSSServer.GetDefaultNSSServer();
            m_System = PMSystem.GetDefaultPMSystem();
            // The host name matches the m_OwnerID the logins give, Test-PC.
            m_System.SetHostName("Test-PC");
        }

        public void Dispose()
        {
            // Their sessions end with them, so the next test's receivers start empty.
            foreach (Receiver r in Sdk.Receivers) r.GoAway();
            Directory.Delete(m_Dir, true);
        }

        static void WaitFor(Func<bool> done)
        {
            // Up to 500 × 10 ms = 5 s. The final check runs done again, so a success that comes at
            // the last moment still passes.
            for (int i = 0; i < 500 && !done(); i++) Thread.Sleep(10);
            Assert.True(done());
        }

        BelongingsRecordManaged Probe(string ip)
        {
            // As DiscoveryForm/PairingWindow make a record for an address typed in.
            BelongingsRecordManaged record = new BelongingsRecordManaged();
            record.m_Address = ip;
            record.m_bValid = true;
            record.m_Port = 6618;
            record.m_WantedFeature = 128u;
            // The domain handle is copied from PMSystem when the record is made.
            record.DomainHandle = m_System.m_DomainHandle;
            // Null when no receiver answers at the address.
            return m_System.ProbeBelonging(record) ? record : null;
        }

        NSSServer Login(string code)
        {
            BelongingsRecordManaged record = Probe("127.0.0.11");
            record.m_Password = code;
            record.m_OwnerID = "Test-PC";
            // The same default server across calls within a test, so a second Login meets its
            // existing session.
            NSSServer server = NSSServer.GetDefaultNSSServer();
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, server.Login(record));
            return server;
        }

        [Fact]
        public void ScanReportsEachReceiverAndOneGoneIsLost()
        {
            Observer observer = new Observer();
            m_System.m_BelongingsScanObserver = observer;
            m_System.StartScanBelongings();
            // Two: both rooms of the file.
            WaitFor(() => { lock (observer) return observer.Added.Count == 2; });
            Assert.Equal(new[] { "Room A@127.0.0.11", "Room B@127.0.0.12" }, observer.Added.OrderBy(n => n));

            // Ending Room B's presence must reach the observer as a loss.
            Sdk.Find("127.0.0.12").GoAway();
            WaitFor(() => { lock (observer) return observer.Lost.Contains("Room B"); });
            // Stopped so no callback reaches this observer after the test.
            m_System.StopScanBelongings();
        }

        [Fact]
        public void LanDomainLoginGivesTheHandleThatProbingNeeds()
        {
            // The domain status notification reaches PMSystem's handler, which keeps the handle.
            WaitFor(() => m_System.m_DomainHandle != IntPtr.Zero);
            Observer observer = new Observer();
            m_System.m_BelongingsScanObserver = observer;
            Assert.True(m_System.StartProbeLanDomain());
            WaitFor(() => { lock (observer) return observer.Added.Count == 2; });
            m_System.StopProbeLanDomain();
        }

        [Fact]
        public void ProbeByAddressFindsAReceiverOnlyWhereOneIs()
        {
            Assert.Equal("Room A", Probe("127.0.0.11").m_Name);
            Assert.Null(Probe("127.0.0.99"));
        }

        [Fact]
        public void LoginWithTheCodeConnectsAndAWrongCodeIsRefused()
        {
            BelongingsRecordManaged record = Probe("127.0.0.11");
            record.m_Password = "1111";
            record.m_OwnerID = "Test-PC";
            NSSServer server = NSSServer.GetDefaultNSSServer();
            // A wrong code is refused and the server stays disconnected (status 1).
            Assert.Equal(PMPlayerError.kPMSError_AuthenticationFailed, server.Login(record));
            Assert.Equal(1, server.ConnectStatus);

            Login("2468");
            Assert.Equal(0, server.ConnectStatus);
            Assert.Contains("Test-PC", Sdk.Find("127.0.0.11").Joiners);
            // Once connected, a further Login is refused as busy, whatever the record.
            Assert.Equal(PMPlayerError.kPM_Player_Error_Busy, server.Login(record));
        }

        [Fact]
        public void MirroringJobMakesThisPCThePresenterAndTheFeatureStarts()
        {
            NSSServer server = Login("2468");
            // Cleared so the wait below can only be met by this mirror's own start.
            lock (Sdk.Config) Sdk.Config.Remove("PM_Desktop_Reconstruct");
            NSSScreenMirror mirror = new NSSScreenMirror();
            Assert.Equal(0, server.StartFeature(mirror));
            Assert.Equal("Test-PC", Sdk.Find("127.0.0.11").Presenter);
            // The receiver's BeforeFeatureStart reaches NSSServer, which hands the start to the mirror.
            WaitFor(() => { lock (Sdk.Config) return Sdk.Config.ContainsKey("PM_Desktop_Reconstruct"); });
            Assert.Same(mirror, server.CurrentFeature);
        }

        [Fact]
        public void StartingWhileAnotherPresentsNeedsForce()
        {
            Receiver room = Sdk.Find("127.0.0.11");
            // Other-PC connects to the room directly and transfers feature 1, taking the
            // presenter's place.
            room.Connect("Other-PC", "2468", "PBC_ConferenceService", null).IssueJob("NS_CMD_Transfer", new Dictionary<string, object> { { "FeatureID", 1u } }, null);
            WaitFor(() => room.Presenter == "Other-PC");
            NSSServer server = Login("2468");
            // Auto-play doesn't force: the receiver is occupied (-8); the Play button forces and takes over.
            Assert.Equal(-8, server.StartFeature(new NSSScreenMirror(), new Dictionary<string, object> { { "Force", false } }));
            Assert.Equal(5, server.FeatureStatus);
            Assert.Equal(0, server.StartFeature(new NSSScreenMirror(), new Dictionary<string, object> { { "Force", true } }));
            Assert.Equal("Test-PC", room.Presenter);
        }

        [Fact]
        public void ModeratorPutsAJoinerOnScreen()
        {
            NSSServer server = Login("2468");
            // The first admin password given becomes the receiver's (FirstAuth: 1).
            Task<int> enable = Task.Run(() => server.EnableConferenceControl("Test-PC", "secret"));
            // EnableConferenceControl waits without a timeout, so the wait here is bounded.
            Assert.True(enable.Wait(5000));
            Assert.Equal(1, enable.Result);
            // Alice-PC comes from the room's joiners in the file.
            NSSJoiner alice = (NSSJoiner)server.Joiners["Alice-PC"];
            Assert.Equal(0, server.StartJoinerFeature(alice, new NSSScreenMirror()));
            Assert.Equal("Alice-PC", Sdk.Find("127.0.0.11").Presenter);
        }

        [Fact]
        public void ModeratorPutsTheJoinerOnScreenFullScreen()
        {
            NSSServer server = Login("2468");
            Task<int> enable = Task.Run(() => server.EnableConferenceControl("Test-PC", "secret"));
            Assert.True(enable.Wait(5000));
            NSSJoiner alice = (NSSJoiner)server.Joiners["Alice-PC"];
            Assert.Equal(0, server.StartJoinerFeature(alice, new NSSScreenMirror()));
            // Alice's Running report reaches NSSJoiner through WPF's Application, which Mono lacks: set as it would.
            alice.FeatureStatus = 2;
            // As NewAdminControlPanel's full-screen button does for the selected row.
            Assert.Equal(0, server.StartJoinerFullScreen(alice));
            Assert.Equal("Alice-PC", Sdk.Find("127.0.0.11").FullScreen);
        }

        [Fact]
        public void VolumeSetIsReadBack()
        {
            NSSServer server = Login("2468");
            PBCCommandAssistant assistant = new PBCCommandAssistant();
            Assert.Equal(0, assistant.IssueTo(server.PlaybackController, "SetAudioVolume", new Dictionary<string, object> { { "Index", 17 } }, 0, false, false));
            object volume = null;
            assistant.IssueTo(server.PlaybackController, "GetAudioVolume", new Dictionary<string, object>(), (i, o) => volume = i["Volume"], 0, false, false);
            WaitFor(() => volume != null);
            // The volume comes back as the boxed int that was set.
            Assert.Equal(17, volume);
        }

        [Fact]
        public void BackChannelReachesThisPCOnlyWhileItsStartTurnedItOn()
        {
            // Room B has an empty code, so no password is given.
            BelongingsRecordManaged record = Probe("127.0.0.12");
            record.m_OwnerID = "Test-PC";
            NSSServer server = NSSServer.GetDefaultNSSServer();
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, server.Login(record));
            Receiver room = Sdk.Find("127.0.0.12");
            Dictionary<string, object> key = new Dictionary<string, object> { { "HIDType", 2 }, { "HIDAction", 8 }, { "Symbol", 0x21 } };
            // Before any start, the receiver does not pass the key to this PC.
            Assert.False(room.BackChannel(key));
            // As PanelForm.StartMirror starts a receiver that leaves the back channel to this PC (1.0 or later).
            Assert.False(server.isRxControlBackChannel);
            // EnableUSBBackChannel is what turns the back channel on. Force keeps a presenter
            // elsewhere from refusing the start.
            Assert.Equal(0, server.StartFeature(new NSSScreenMirror(), new Dictionary<string, object> { { "EnableUSBBackChannel", true }, { "EnableRemoteCursor", false }, { "Force", true } }));
            // The event goes to the executor PMSystem registers (its body, Dispatcher-bound, can't run under Mono).
            Assert.True(room.BackChannel(key));
        }

        [Fact]
        public void LogoutEndsTheSession()
        {
            NSSServer server = Login("2468");
            // Logout waits for the disconnect through OnPBCStatusChanged, which Mono can't run: it waits on its own thread.
            Thread logout = new Thread(server.Logout) { IsBackground = true };
            logout.Start();
            WaitFor(() => !Sdk.Find("127.0.0.11").Joiners.Contains("Test-PC"));
            Assert.Equal(3, server.ConnectStatus);
        }

        [Fact]
        public void DisplayChosenInTheMenuIsTheOneCaptured()
        {
            // PanelForm's MenuExtend, MirrorExtendDisplay and MirrorMainDisplay in turn.
            NSSScreenMirror mirror = new NSSScreenMirror();
            ExtendedDisplayControllerManaged edc = ExtendedDisplayControllerManaged.defaultExtendedDisplayController();
            // Attaching gives the device name the mirror is told to capture.
            Assert.True(edc.AttachExtendedDisplay());
            mirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_ExtendedMode;
            mirror.ExtendedDisplayName = edc.AttachedDeviceName;
            // The setters write Sdk.Config at once, so it is read straight after. The lock is
            // taken as everywhere else these tests touch Sdk.Config.
            Func<object[]> capture = () => { lock (Sdk.Config) return new[] { Sdk.Config["PM_Desktop_Extended"], Sdk.Config["PM_Desktop_MirrorMain"] }; };
            Assert.Equal(new object[] { true, false }, capture());
            lock (Sdk.Config) Assert.Equal(@"\\.\DISPLAY9", Sdk.Config["PM_Desktop_Extended_DisplayName"]);

            // With the extended display detached and mirror mode on the second display, neither
            // flag is set.
            edc.DeattachExtendedDisplay();
            mirror.CurrentMode = NSSScreenMirror.MirrorMode.kSM_MirrorMode;
            mirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_SecondDisplay;
            Assert.Equal(new object[] { false, false }, capture());

            mirror.CurrentDisplayID = NSSScreenMirror.DisplayID.kSM_MainDisplay;
            Assert.Equal(new object[] { false, true }, capture());
        }

        [Fact]
        public void StreamModeItemsOfEachPanelSwitchTheReceiver()
        {
            NSSServer server = Login("2468");
            NSSScreenMirror mirror = new NSSScreenMirror();
            Assert.Equal(0, server.StartFeature(mirror));
            // The receiver's "running" reaches NSSServer through OnFeatureStatusChanged, which names WPF: its step here.
            server.FeatureStatus = 2;
            Receiver room = Sdk.Find("127.0.0.11");
            // The video then the presentation item of PanelForm, AdminControlPanel and NewAdminControlPanel.
            PMStream_AttributeSet[,] items = { { PMStream_AttributeSet.VIDEOTEXT_MODE, PMStream_AttributeSet.TEXT_MODE },
                { PMStream_AttributeSet.PM_LowLatency, PMStream_AttributeSet.PM_BetterQualityHighLatency },
                { PMStream_AttributeSet.kVideoMode, PMStream_AttributeSet.kPresentationMode } };
            for (int i = 0; i < items.GetLength(0); i++)
            {
                Assert.Equal(0, server.ChangeStreamMode(mirror, items[i, 0]));
                // The first item of each row must give the receiver the video stream mode, the
                // second the presentation mode. The room is locked while its attributes are read.
                WaitFor(() => { lock (room) return (int)PMStream_AttributeSet.kStreamAS_Video == (int)room.Attributes["StreamMode"]; });
                Assert.Equal(0, server.ChangeStreamMode(mirror, items[i, 1]));
                WaitFor(() => { lock (room) return (int)PMStream_AttributeSet.kStreamAS_Presentation == (int)room.Attributes["StreamMode"]; });
            }
        }

        [Fact]
        public void ResolutionAndAspectRatioPickedAreTheReceiversAfter()
        {
            NSSServer server = Login("2468");
            PBCCommandAssistant assistant = new PBCCommandAssistant();
            // PanelForm's setResolution(5) (720P 50) and setAspectRatio(4) (16:9), then getPlayerAttributes.
            Assert.Equal(0, assistant.IssueTo(server.PlaybackController, "SetResolution", new Dictionary<string, object> { { "Index", 5 } }, 0, false, false));
            Assert.Equal(0, assistant.IssueTo(server.PlaybackController, "SetAspectRatio", new Dictionary<string, object> { { "Index", 4 } }));
            Dictionary<string, object> attributes = null;
            assistant.IssueTo(server.PlaybackController, "GetPlayerAttributes", new Dictionary<string, object>(), (i, o) => attributes = i);
            WaitFor(() => attributes != null);
            // Both come back as the boxed ints that were set.
            Assert.Equal(new object[] { 5, 4 }, new[] { attributes["Res"], attributes["AspectRatio"] });
        }
    }
}
