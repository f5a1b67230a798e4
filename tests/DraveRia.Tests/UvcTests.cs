using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using IxroVo;
using NSSModel;
using ReceiverSdk;
using Xunit;
using Dict = System.Collections.Generic.Dictionary<string, object>;

namespace DraveRia.Tests
{
    /// <summary>
    /// Wireless conferencing against stand-in receivers of a test settings file. UVCDeviceController is a UserControl and
    /// ScreenShareController a Window, so under Mono the tests take their steps below them: PanelForm's camera commands
    /// through PBCCommandAssistant, UVCDeviceController's device and RTSP calls with a UVCJoiner as the stream's delegate,
    /// and ScreenShareController's wall and display-view calls with AcquireDisplayHelper/ReleaseDisplayHelper.
    /// </summary>
    [Collection("ReceiverSdk")]
    public class UvcTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets its own directory.
        /// </summary>
        readonly string m_Dir = Path.Combine(Path.GetTempPath(), "UvcTests_" + Guid.NewGuid().ToString("N"));
        readonly PMSystem m_System;
        readonly string m_Host = Dns.GetHostName();

        public UvcTests()
        {
            Directory.CreateDirectory(m_Dir);
            string ini = Path.Combine(m_Dir, "receivers.ini");
            File.WriteAllText(ini, "[VirtualDevice]\nWidth=1280\nHeight=720\nFourCC=YUY2\nMicRate=48000\nMicChannels=2\nMicBits=16\n" +
                "[Cam Room]\nAddress=127.0.0.81\nLoginCode=1357\nCameras=USB Camera\nSpeakerphone=1\n");
            Sdk.Load(ini);
            // The default system is reused if there is one; otherwise one is created.
            m_System = PMSystem.GetDefaultPMSystem() ?? new PMSystem(null);
        }

        public void Dispose()
        {
            // Each receiver is sent away before the directory holding their settings file is
            // deleted.
            foreach (Receiver r in Sdk.Receivers) r.GoAway();
            Directory.Delete(m_Dir, true);
        }

        static void WaitFor(Func<bool> done)
        {
            // Up to 500 polls of 10 ms, about 5 s. The final assert checks again, so a condition
            // that becomes true on the last poll still passes.
            for (int i = 0; i < 500 && !done(); i++) Thread.Sleep(10);
            Assert.True(done());
        }

        PMPBCManaged Login(string address, string code)
        {
            PMPBCManaged pbc = null;
            BelongingsRecordManaged record = new BelongingsRecordManaged { m_Address = address, m_Password = code, m_OwnerID = m_Host };
            // The owner is the host name, which is also the JoinerID the camera commands send.
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, m_System.m_PMPlayer.Connect(record, "PBC_ConferenceService", ref pbc));
            return pbc;
        }

        /// <summary>The program's waits have no timeout: here they run within a bounded one.</summary>
        static T Within<T>(Func<T> call)
        {
            // Runs on the pool so that a call that never returns fails the test after 5 s; the
            // task is left running. Result rethrows a failure wrapped in an AggregateException.
            Task<T> task = Task.Run(call);
            Assert.True(task.Wait(5000), "no answer");
            return task.Result;
        }

        /// <summary>As PanelForm issues GetCameraList/AcquireCamera/ReleaseCamera (waiting, with a reply handler).</summary>
        Dict Issue(PMPBCManaged pbc, string command, Dict args, out int error)
        {
            Dict reply = null;
            // reply is whatever the handler was given as its first argument, and stays null if the
            // handler is not called.
            error = Within(() => new PBCCommandAssistant().IssueTo(pbc, command, args, (i, o) => reply = i, 0, true, false));
            return reply;
        }

        Dict Joiner(string token = null)
        {
            Dict args = new Dict { { "JoinerID", m_Host } };
            // Only ReleaseCamera sends a token: the one AcquireCamera returned.
            if (token != null) args["Token"] = token;
            return args;
        }

        /// <summary>The record UVCDeviceController.execPlayVirtualUVC plays a receiver's camera with.</summary>
        static BelongingsRecordManaged CameraRecord(string device, string address, string token, uint width, uint height)
        {
            BelongingsRecordManaged record = new BelongingsRecordManaged { m_Name = device, m_DeviceType = (int)DeviceType.kDeviceType_RTSPCamera };
            record.m_PlayArgs = new Dict { { "PM_UVC_Index", 0u }, { "PM_Display_NoView", true }, { "PM_UVC_CUSTOMIZED_ADDRESS", "rtsp://" + address + ":"
                + ((uint)RTSPVideoChannels.kRTSPVideoCode_H264).ToString() + "/mjpg" + token + "?w=" + width + "&h=" + height } };
            return record;
        }

        [Fact]
        public void ReceiverCameraBecomesThisPCsCameraAndIsGivenBack()
        {
            PMPBCManaged login = Login("127.0.0.81", "1357");
            int error;
            Assert.True(Convert.ToBoolean(Issue(login, "GetCameraList", Joiner(), out error)["GetCameraList"]));
            Dict acquired = Issue(login, "AcquireCamera", Joiner(), out error);
            Assert.Equal(m_Host, acquired["JoinerID"]);
            string token = (string)acquired["Token"];

            // UVCDeviceController.InitUVC and ActivateVirtualUVCDevice; an application opening the camera starts the play.
            VirtualUVCDeviceControllerWinManaged uvc = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            List<string> events = new List<string>();
            // Each event is keyed as INDEX/EVENT/DEVICE. "0/2/1" is awaited below as the sign that
            // the camera was opened.
            uvc.AddNotification(d => { lock (events) events.Add((uint)d["INDEX"] + "/" + (uint)d["EVENT"] + "/" + (uint)d["DEVICE"]); });
            uvc.DeviceInit(401);
            Assert.Equal(0, uvc.ActivateCamDevice(0, "Cam Room Camera", new Dict { { "YUY2", true }, { "720P", true } }));
            // Opens the virtual camera the way an application would, which starts the play.
            Assert.True(Sdk.Devices.Use(0, VirtualDevices.Camera, true));
            WaitFor(() => { lock (events) return events.Contains("0/2/1"); });

            uint width = 0, height = 0, fourcc = 0;
            uvc.GetImageFormat(0, ref width, ref height, ref fourcc);
            // YUY2 packed little-endian ('Y' 0x59, 'U' 0x55, 'Y' 0x59, '2' 0x32) gives 0x32595559,
            // as in the ini.
            Assert.Equal(new uint[] { 1280, 720, 0x32595559 }, new[] { width, height, fourcc });
            List<string> rtsp = new List<string>();
            // Subscribed before Connect so the status-2 report for the camera is not missed.
            NotificationManagerManaged.defaultNotificationManager().AddNotification("PM_UVC_RTSP_CONNECTION_STATUS",
                d => { lock (rtsp) rtsp.Add((int)d["Status"] + " " + (string)d["DeviceID"]); });
            PMPBCManaged stream = null;
            Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, m_System.m_PMPlayer.Connect(CameraRecord("Cam Room Camera", "127.0.0.81", token, width, height), "PBC_MultiModeRTSP", ref stream));
            UVCJoiner joiner = new UVCJoiner { JoinerPBC = stream };
            // The joiner signals m_CMDReturnEvent when the stream ends. The wait below depends on
            // that signal.
            stream.SetGUIDelegate(joiner);
            WaitFor(() => { lock (rtsp) return rtsp.Contains("2 Cam Room Camera"); });

            // execStopVirtualUVC waits for the joiner's end; then the device goes and the camera is released.
            m_System.m_PMPlayer.Disconnect(stream);
            Assert.True(joiner.m_CMDReturnEvent.WaitOne(5000));
            // The device is deactivated only after the stream has ended.
            Assert.Equal(0, uvc.DeactivateCamDevice(0));
            Assert.Equal(m_Host, Issue(login, "ReleaseCamera", Joiner(token), out error)["JoinerID"]);
            Assert.Equal(0, error);
        }

        /// <summary>ScreenShareController's wall and display-view parts, as the window gives them.</summary>
        class ShareWindow : IInformWall, IPMGUIDisplayViewController
        {
            public NSInformWallManagerManaged Manager;
            public NSInformWallCallbackManaged Callback;
            public uint ViewID;
            public object ViewHandle;
            public readonly List<string> Seen = new List<string>();

            void Saw(string what) { lock (Seen) Seen.Add(what); }
            /// <summary>
            /// True only when every string given has been seen, in any order.
            /// </summary>
            public bool Saw(params string[] what) { lock (Seen) return Array.TrueForAll(what, Seen.Contains); }
            /// <summary>
            /// Any nonzero handle will do for the wall.
            /// </summary>
            public IntPtr GetWallWindowHandle() { return new IntPtr(1); }
            public void LayoutDidChanged(int type) { Saw("layout"); }
            public void ViewAcquired(NSInformViewInformManaged view) { Saw("acquired " + view.ID); }
            public void ViewRelease(NSInformViewInformManaged view) { Saw("released " + view.ID); }
            public void ViewAppearanceChanged(NSInformViewInformManaged view) { }
            public NSRectManaged GetWallRect() { return new NSRectManaged(0, 0, 1280, 720); }
            public void SetCallback(NSInformWallCallbackManaged callback) { Callback = callback; }
            bool IPMGUIDisplayViewController.ChangeDisplayMode(int mode) { return false; }
            bool IPMGUIDisplayViewController.ChangeAppearance(int id, Dict info) { return Manager.ChangeAppearance(id, info); }
            int IPMGUIDisplayViewController.GetDisplayMode() { return 0; }

            bool IPMGUIDisplayViewController.AcquireDisplayView(int id, ref object handle)
            {
                Saw("asked " + id);
                // Only the view this test acquired is handed out. Requests for any other ID are
                // refused.
                if (ViewID != id) return false;
                handle = ViewHandle;
                return true;
            }

            void IPMGUIDisplayViewController.ReleaseDisplayView(int id)
            {
                // Other IDs are ignored. "gave back" is recorded only after the manager has
                // released the view.
                if (ViewID != id) return;
                new ReleaseDisplayHelper(Manager).ReleaseDisplayView(id);
                Saw("gave back " + id);
            }
        }

        [Fact]
        public void ReceiverScreenPlaysInAViewOfTheWallUntilItStops()
        {
            NSInformWallManagerManaged manager = NSInformWallManagerManaged.GetDefaultInformWallManager();
            // Start is not called if enabling the automatic layout fails.
            Assert.True(manager.EnableAutoChangeLayout(true) && manager.Start());
            ShareWindow window = new ShareWindow { Manager = manager };
            PMDisplayViewManagerManaged.defaultDisplayViewManager().SetDisplayViewController(window);
            manager.SetInformWall(window);
            // The manager passes its callback through SetCallback. WallSizeChanged below cannot
            // run until it has arrived.
            WaitFor(() => window.Callback != null);
            try
            {
                // PlayMedia: a view of the wall's size, its ID in the play arguments.
                object handle = Within(() => new AcquireDisplayHelper(manager).AcquireDisplayView());
                NSInformViewInformManaged view = manager.GetInformViewInform(handle);
                Assert.Equal(new[] { 1280, 720 }, new[] { view.Rect.width, view.Rect.height });
                window.ViewID = view.ID;
                window.ViewHandle = handle;
                BelongingsRecordManaged record = new BelongingsRecordManaged { m_Address = "127.0.0.81", m_Password = "1357", m_OwnerID = m_Host };
                // With UseTxResolution false, the display takes the view's size, 1280x720.
                record.m_PlayArgs = new Dict { { "PM_Display_UseTxResolution", false }, { "PM_Display_Width", view.Rect.width },
                    { "PM_Display_Height", view.Rect.height }, { "PM_Display_Mode", 0 }, { "PM_Display_DisplayViewID", view.ID } };
                PMPBCManaged pbc = null;
                Assert.Equal(PMPlayerError.kPM_Player_Error_NoError, m_System.m_PMPlayer.Connect(record, "PBC_MultiMode", ref pbc));
                // All three must be seen. Their order is not checked.
                WaitFor(() => window.Saw("acquired " + view.ID, "asked " + view.ID, "layout"));

                // PlayMedia hands the window the session's HID operation; a key the window sends reaches the receiver.
                object hid = null;
                Assert.True(pbc.GetServiceProvider("ProcessHIDEvent", ref hid));
                Dict none = null;
                ((OperationManaged)hid).ExecOperation(new Dict { { "HIDType", 2 }, { "HIDAction", 8 }, { "Symbol", 0x41 } }, ref none);
                // Exactly one HID event must reach the receiver, carrying the symbol unchanged.
                Assert.Equal(0x41, Assert.Single(Sdk.Find("127.0.0.81").HidEvents)["Symbol"]);

                // The window is resized: the view follows.
                window.Callback.WallSizeChanged(new NSRectManaged(0, 0, 1600, 900));
                // The wall grows from 1280x720 to 1600x900, so the view's width goes from 1280 to
                // 1600.
                Assert.Equal(1600, manager.GetInformViewInform(handle).Rect.width);

                // StopMedia: the player gives the view back through ReleaseDisplayHelper.
                m_System.m_PMPlayer.Disconnect(pbc);
                WaitFor(() => window.Saw("gave back " + view.ID, "released " + view.ID));
                // Once released, the handle no longer resolves to a view.
                Assert.Null(manager.GetInformViewInform(handle));
            }
            finally
            {
                // Unregistered so that later tests in the collection do not call into this window.
                manager.SetInformWall(null);
                PMDisplayViewManagerManaged.defaultDisplayViewManager().SetDisplayViewController(null);
            }
        }
    }
}
