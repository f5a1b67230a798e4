/*
 * Manages four virtual UVC slots, each of which can expose a virtual camera, microphone and
 * speaker for a selected transmitter item, and drives playback into them. UVCDevicePlugged picks a
 * free slot and activates that slot's virtual devices. The native controller then reports camera,
 * mic and speaker start and stop events to OnVirtualUVCNotified, which calls
 * PlayVirtualUVC/StopVirtualUVC and StartAudioInputOutput/StopAudioInputOutput. Each of these hops
 * to the GUI dispatcher and runs a small state machine, one per slot (UVCDeviceStatus) or a single
 * one for audio (m_AudioInputOutputState), with a signed job counter that records requests made
 * while busy and replays them once the state settles. Playback connects a player to the item's
 * record or to a built RTSP address, and the RTSP status notification and the feature command
 * callbacks move the states forward.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using IxroVo;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using System.Windows.Controls;
using System.Windows;

using NSSModel;

using System.Windows.Forms;



namespace DraveRia
{
	/// <summary>
	/// Each instance registers checkpoint and RTSP status handlers in its constructor, so a second
	/// instance would add its own handlers, while InitUVC would do nothing because isUVCInited is
	/// static.
	/// </summary>
	public class UVCDeviceController : System.Windows.Controls.UserControl
	{
        /// <summary>
        /// Static, so it is shared by every instance; FreeUVCDevice does not reset it, so after a
        /// free a later InitUVC call does nothing.
        /// </summary>
        private static bool isUVCInited = false;


        /// <summary>
        /// Startup directory of the executable, read once when the type is initialised.
        /// </summary>
        public static string AppFolder = System.Windows.Forms.Application.StartupPath;

        /// <summary>
        /// The bit values 1, 2 and 4 are the same numbers OnVirtualUVCNotified compares against the
        /// DEVICE field to tell camera, microphone and speaker events apart.
        /// </summary>
        private enum DeviceConfiguration
        {
            
            eDevConfigCam = 0x00000001,
            eDevConfigMic = 0x00000002,
            eDevConfigSpk = 0x00000004
        }

        /// <summary>
        /// Members take 0 to 4 in declaration order; OnRTSPConnectionStatusChange casts the
        /// incoming Status value to this type, so reordering would change how each status is read.
        /// </summary>
        private enum RTSP_CONNECT_STATUS
        {
            RTSP_DISCONNECT,
            RTSP_CONNECT_FAIL,
            RTSP_CONNECTED,
            RTSP_UNAUTHORIZED,
            RTSP_ABORT
        }
        /// <summary>
        /// Per-slot lifecycle: STOPPED, then CONNECTING in execPlayVirtualUVC, PLAYING once the
        /// RTSP stream reports connected, STOPPING in execStopVirtualUVC, and back to STOPPED;
        /// connect failures jump straight back to STOPPED.
        /// </summary>
        private enum UVC_DEVICE_STATUS
        {
            UVC_STOPPED = 0,
            UVC_CONNECTING = 1,
            UVC_PLAYING = 2,
            UVC_STOPPING = 3
        }

        private static UVCDeviceController g_UVCDeviceController = null;
		/// <summary>
		/// Created lazily on the first call and reused afterwards, so through this path the
		/// constructor and its registrations run once.
		/// </summary>
		public static UVCDeviceController GetDefaultUVCDeviceController()
		{
			if (g_UVCDeviceController == null)
				g_UVCDeviceController = new UVCDeviceController();

			return g_UVCDeviceController;
		}

        /// <summary>
        /// Playback-control mode names passed to PMPlayer.Connect: the first for Mac and AV station
        /// records, the RTSP one for other records and for RTSP cameras.
        /// </summary>
        private string PM_PLAYBACKCONTROL_MULTIMODE = "PBC_MultiMode";
        private string PM_PLAYBACKCONTROL_MULTIMODE_RTSP = "PBC_MultiModeRTSP";
        /// <summary>
        /// Keys written into the record's play arguments in execPlayVirtualUVC: slot index, whether
        /// to keep the transmitter's resolution, and the target width and height taken from the
        /// virtual camera's image format.
        /// </summary>
        private string PM_UVC_INDEX = "PM_UVC_Index";
        private string PM_Display_UseTxResolution = "PM_Display_UseTxResolution";
        private string PM_Display_Width = "PM_Display_Width";
        private string PM_Display_Height = "PM_Display_Height";
        private string PM_UVC_CUSTOMIZED_ADDRESS = "PM_UVC_CUSTOMIZED_ADDRESS";
        private string PM_UVC_RTSP_USERNAME = "PM_UVC_RTSP_USERNAME";
        private string PM_UVC_RTSP_PASSWORD = "PM_UVC_RTSP_PASSWORD";
        /// <summary>
        /// Key in a record's play arguments holding the stream's codec; UVCDevicePlugged compares
        /// its value with VS_VideoCode_MJPEG.
        /// </summary>
        private string PM_UVC_VIDEO_CODEC = "PM_UVC_VIDEO_CODEC";
        /// <summary>
        /// Resolution and pixel-format names used as keys in the Args passed to ActivateCamDevice;
        /// each maps to a bool saying whether the virtual camera offers that option.
        /// </summary>
        private string PM_UVC_360P = "360P";
        private string PM_UVC_720P = "720P";
        private string PM_UVC_1080P = "1080P";
        private string PM_UVC_RGB24 = "RGB24";
        private string PM_UVC_RGB32 = "RGB32";
        private string PM_UVC_I420 = "I420";
        private string PM_UVC_MJPG = "MJPG";
        private string PM_UVC_H264 = "H264";
        private string PM_UVC_NV12 = "NV12";
        private string PM_UVC_YUY2 = "YUY2";
        /// <summary>
        /// Notification name subscribed in the constructor; its data carries Status and DeviceID.
        /// </summary>
        private string PM_UVC_RTSP_CONNECTION_STATUS = "PM_UVC_RTSP_CONNECTION_STATUS";




        /// <summary>
        /// Slot count used by the loops; the per-slot arrays below are sized with a literal 4, so
        /// changing this value means resizing them as well.
        /// </summary>
        private int VirtualUVCDeviceCount = 4;
        private int VS_VideoCode_H264 = 5;
        /// <summary>
        /// An RTSP camera record whose codec argument equals this value gets MJPG enabled among the
        /// virtual camera formats.
        /// </summary>
        private int VS_VideoCode_MJPEG = 6;

        /// <summary>
        /// Transmitter device name bound to each slot. An empty string marks the slot free for
        /// GetFreeVirtualUVCDevice, and matching a name here is how the status callback and the
        /// play and stop paths find the slot's owner.
        /// </summary>
        private string[] UVCDeviceMap = new string[] { "", "", "", "" };
        /// <summary>
        /// Per-slot flags set when the driver reports a start that this controller acted on: camera
        /// capture, the combined audio feature, speaker and microphone. The mic and speaker flags
        /// together decide when the shared audio feature may stop.
        /// </summary>
        private bool[] m_bCameraCaptureStart = new bool[4] { false, false, false, false };
        private bool[] m_bSpeakerPhoneStart = new bool[4] { false, false, false, false };
        private bool[] m_bSpeakerStart = new bool[4] { false, false, false, false };
        private bool[] m_bMicStart = new bool[4] { false, false, false, false };

        /// <summary>
        /// Records which virtual devices were actually activated in each slot;
        /// CheckActivatDeviceWithSetting compares them with the current settings, and
        /// DeactivateVirtualUVCDevice uses them to tear down only what exists.
        /// </summary>
        private bool[] m_bCamActivated = new bool[4] { false, false, false, false };
        private bool[] m_bMicActivated = new bool[4] { false, false, false, false };
        private bool[] m_bSpkActivated = new bool[4] { false, false, false, false };

        /// <summary>
        /// Passed to DeviceInit on the background init thread.
        /// </summary>
        private UInt32 VirtualUVCDeviceID = 401;
        /// <summary>
        /// Slot index used for the standalone virtual speaker made by CreateVirtualSpeaker;
        /// speaker-start events on this index are not turned into audio feature starts.
        /// </summary>
        private UInt32 VirtualSpeakerIdxPMDesktop = 1;
        /// <summary>
        /// Appended right after /mjpg in the RTSP address built for RTSP cameras; while empty the
        /// path is just /mjpg.
        /// </summary>
        public string m_CameraToken = "";


        private UVC_DEVICE_STATUS[] UVCDeviceStatus = new UVC_DEVICE_STATUS[] { UVC_DEVICE_STATUS.UVC_STOPPED, UVC_DEVICE_STATUS.UVC_STOPPED, UVC_DEVICE_STATUS.UVC_STOPPED, UVC_DEVICE_STATUS.UVC_STOPPED};
        /// <summary>
        /// Signed per-slot count of deferred requests: execPlayVirtualUVC adds one while the slot
        /// is busy, execStopVirtualUVC subtracts one while it is not running, and
        /// CheckVirtualUVCJobQueue acts on the sign once the slot settles and then resets it to 0.
        /// </summary>
        private int[] UVCDeviceJobQueue = new int[] { 0, 0, 0, 0 };
        public NSSModel.NSSServer m_Server; // To access current sharing.
        /// <summary>
        /// Milliseconds (DateTime ticks divided by TicksPerMillisecond) of each slot's last stop;
        /// execPlayVirtualUVC waits until 1000 ms have passed since then. It starts at 0, so the
        /// first play never waits.
        /// </summary>
        private long[] DeviceStopTime;
        
        /// <summary>
        /// The TxItem currently bound to a slot, or null; typed as object because it is set from an
        /// event sender and cast back to TxItem wherever it is read.
        /// </summary>
        public object ActivatedUVCDevice;

        /// <summary>
        /// Settings singleton whose CameraCapture and SpeakerPhone flags decide which virtual
        /// devices get created and which driver start events are acted on.
        /// </summary>
        private AppSetting m_Setting;
        public object locker = new object();

        public UVCDeviceController()
        {
            this.m_Server = NSSModel.NSSServer.GetDefaultNSSServer();
            this.m_Setting = AppSetting.GetDefaultSetting();


            // Registers OnVirtualUVCNotified before the devices exist, so the driver's first
            // events already reach this instance.
            InitUVC();

            // Sized from VirtualUVCDeviceCount and zeroed, which execPlayVirtualUVC reads as a
            // stop long ago, so no wait applies.
            this.DeviceStopTime = new long[this.VirtualUVCDeviceCount];
            for (int i = 0; i < this.VirtualUVCDeviceCount; i++)
            {
                this.DeviceStopTime[i] = 0;
            }

   
            // Posts a VALUE of true under a service-enable notification each time an instance is
            // built.
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, Object> notificationData = null;
            notificationData = new Dictionary<string, object>();
            notificationData.Add("VALUE", (bool)true);
            notificationManager.PostNotification("EZCastService_Enable", notificationData);

            // Check points
            notificationManager.AddNotification("Notification_CheckPoints", OnCheckPoints);

            // callbacks for RTSP connection status
            notificationManager.AddNotification(this.PM_UVC_RTSP_CONNECTION_STATUS, this.OnRTSPConnectionStatusChange);
        }

        /// <summary>
        /// The driver calls run on a background thread, so the constructor returns before the
        /// devices exist. isUVCInited becomes true as soon as that thread is started.
        /// </summary>
        public void InitUVC()
        {
            // Guarded by the static flag, so only the first call across all instances registers
            // the handler and starts the init thread.
            if (isUVCInited == false)
            {
                PMSystem.OutputDebugMessage("InitUVC ----------------------------");

                VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
                // Registered before the thread starts, so events raised while DeviceInit runs can
                // already reach OnVirtualUVCNotified.
                pVirtualUVCDeviceController.AddNotification(new VirtualUVCNotificationHandler(this.OnVirtualUVCNotified));
                Thread thread = new Thread(() =>
                {
                    // Runs init, free, then init again in that order on the worker thread, all
                    // with VirtualUVCDeviceID; none of their results is checked.
                    pVirtualUVCDeviceController.DeviceInit(this.VirtualUVCDeviceID);
                    pVirtualUVCDeviceController.DeviceFree();
                    pVirtualUVCDeviceController.DeviceInit(this.VirtualUVCDeviceID);
                });
                isUVCInited = true;

                thread.Start();
            }
        }
        

        /// <summary>
        /// Releases the driver's devices directly; it changes none of this class's slot arrays or
        /// flags, and isUVCInited stays true.
        /// </summary>
        public void FreeUVCDevice()
        {
            PMSystem.OutputDebugMessage("FreeUVCDevice ----------------------------");
            VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController().DeviceFree();
        }

        /// <summary>
        /// Called on whatever thread posts the notification: it resolves the slot index from
        /// DeviceID first, then defers every state change to the WPF dispatcher. Example: a
        /// DeviceID equal to UVCDeviceMap[2] gives index 2; a name not in the map gives -1, so only
        /// the joiner cleanup can run.
        /// </summary>
        private void OnRTSPConnectionStatusChange(Dictionary<string, Object> theData)
        {
            RTSP_CONNECT_STATUS status = (RTSP_CONNECT_STATUS)theData["Status"];
            string deviceName = (string)theData["DeviceID"];
            int index = -1;
            for (int i = 0; i < this.VirtualUVCDeviceCount; i++)
            {
                if (String.Equals(deviceName, this.UVCDeviceMap[i]))
                {
                    index = i;
                    break;
                }
            }
            PMSystem.OutputDebugMessage("OnRTSPConnectionStatusChange ----------------------------->  status:{0} deviceName:{1} ", status, deviceName);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                // Failure, disconnect and unauthorized all end the slot's playback; RTSP_ABORT
                // matches neither branch and changes nothing.
                if (status == RTSP_CONNECT_STATUS.RTSP_CONNECT_FAIL ||
                status == RTSP_CONNECT_STATUS.RTSP_DISCONNECT ||
                status == RTSP_CONNECT_STATUS.RTSP_UNAUTHORIZED)
                {
                    TxItem thisItem = null;
                    thisItem = (TxItem)this.ActivatedUVCDevice;
                    if (thisItem != null && String.Equals(deviceName, thisItem.DeviceName))
                    {
                        if (thisItem.joiner != null)
                        {
                            if (thisItem.joiner.JoinerPBC != null)
                            {
                                // Blocks the dispatcher thread, with no timeout, until the joiner
                                // signals its command-return event, and only then drops the
                                // playback control.
                                NSSModelUtils.Wait(thisItem.joiner.m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                                thisItem.joiner.JoinerPBC = null;
                                if (index != -1)
                                {
                                    // Stamps the stop time so the next execPlayVirtualUVC on this
                                    // slot waits out the 1000 ms gap.
                                    DeviceStopTime[index] = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                                }
                            }
                        }
                    }
                    if (index != -1)
                    {
                        PMSystem.OutputDebugMessage("OnRTSPConnectionStatusChange ---------------------------- UVC_STOPPED");
                        // Settling into STOPPED lets CheckVirtualUVCJobQueue start a play that was
                        // counted while the slot was busy.
                        UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPED;
                        this.CheckVirtualUVCJobQueue((UInt32)index);
                    }
                   

                }
                else if (status == RTSP_CONNECT_STATUS.RTSP_CONNECTED)
                {
                    PMSystem.OutputDebugMessage("OnRTSPConnectionStatusChange ----------------------------->  status:{0} deviceName:{1} CONNECTED ", status, deviceName);
                    if (index != -1)
                    {
                        PMSystem.OutputDebugMessage("OnRTSPConnectionStatusChange ---------------------------- UVC_PLAYING");
                        // PLAYING is set only here, once the stream has connected; the queue check
                        // then clears any plays counted while connecting, because a playing slot
                        // acts only on a negative count.
                        UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_PLAYING;
                        this.CheckVirtualUVCJobQueue((UInt32)index);
                    }
                }
            }));
        }


        /// <summary>
        /// Static handler that only writes a debug message when the checkpoint is
        /// VirtualDisplayOpen; every other type is ignored.
        /// </summary>
        private static void OnCheckPoints(Dictionary<string, Object> theData)
        {
            PMCheckPointType type = (PMCheckPointType)theData["CHECKPOINT"];
            if (type == PMCheckPointType.PMCheckPointType_VirtualDisplayOpen)
            {
                PMSystem.OutputDebugMessage(" nora -------------> OnCheckPoints, type:{0}", (Int32)type);
            }
        }

        /// <summary>
        /// Posts the frame renderer, audio renderer, video decoder and audio output format the
        /// player should use for UVC output before a connect. With bUVCMode false nothing is posted
        /// and it returns false; with true it always returns true. The data dictionary is cleared
        /// before each post, so every post carries a single VALUE.
        /// </summary>
        private bool EnableUVCMode(bool bUVCMode, UInt32 SampleRate, UInt32 Channels, UInt32 BitsPerSample)
        {
            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<string, Object> notificationData = new Dictionary<string, object>();

            if (bUVCMode)
            {
                notificationData.Clear();
                notificationData.Add("VALUE", "VideoFrame_Render_UVC_Win");
                notificationManager.PostNotification("PM_DESKTOP_CONFIG_FrameRenderName", notificationData);

                notificationData.Clear();
                notificationData.Add("VALUE", "PM_DESKTOP_CONFIG_AudioRender_FromVideo");
                notificationManager.PostNotification("PM_DESKTOP_CONFIG_AudioRenderName", notificationData);

                notificationData.Clear();
                notificationData.Add("VALUE", "Video_Decoder_ffmpeg");
                notificationManager.PostNotification("PM_VSC_VSVideoDecoder_Name", notificationData);


                notificationData.Clear();
                // 8-bit audio maps to output format 1; any other bit depth, such as 16, maps to 0.
                if (BitsPerSample == 8)
                {
                    notificationData.Add("VALUE", (Int32)1);
                }
                else
                {
                    notificationData.Add("VALUE", (Int32)0);
                }
                
                notificationManager.PostNotification("VS_Audio_Decoder_Output_Format", notificationData);

                notificationData.Clear();
                notificationData.Add("VALUE", SampleRate);
                notificationManager.PostNotification("VS_Audio_Decoder_Output_SampleRate", notificationData);

                notificationData.Clear();
                notificationData.Add("VALUE", Channels);
                notificationManager.PostNotification("VS_Audio_Decoder_Output_Channel_Count", notificationData);
                return true;
            }
            return false;
            
        }

        /// <summary>
        /// Handler that only writes a debug message.
        /// </summary>
        private void UserControl_Load(object sender, EventArgs e)
        {
            PMSystem.OutputDebugMessage(" UserControl_Load ............. ");

        }


        /// <summary>
        /// True when the item's slot has exactly the camera, mic and speaker activation the current
        /// settings would create, which lets UVCDevicePlugged skip re-activation. Mic and speaker
        /// are both checked against SpeakerPhone because activation passes SpeakerPhone for both.
        /// An item whose UVCIndex is below 0 has no slot and returns false.
        /// </summary>
        public bool CheckActivatDeviceWithSetting(TxItem item)
        {
            int index = item.UVCIndex;
            if (index < 0)
            { return false; }

            if (this.m_bCamActivated[index] != this.m_Setting.CameraCapture)
            {
                return false;
            }

            if (this.m_bMicActivated[index] != this.m_Setting.SpeakerPhone)
            {
                return false;
            }

            if (this.m_bSpkActivated[index] != this.m_Setting.SpeakerPhone)
            {
                return false;
            }

            return true;
        }


        /// <summary>
        /// Activates the speaker in slot VirtualSpeakerIdxPMDesktop with the given name as its
        /// annotation; the driver's return code is discarded.
        /// </summary>
        public void CreateVirtualSpeaker(String name)
        {
            this.ActivateVirtualSpeaker(name);

        }

        /// <summary>
        /// Deactivates the same standalone speaker slot; the return code is discarded.
        /// </summary>
        public void RemoveVirtualSpeaker()
        {
            this.DeactiveVirtualSpeaker(); 

        }






        /// <summary>
        /// Binds the virtual UVC devices to the selected item, the sender. Re-selecting the bound
        /// item does nothing only while its slot still matches the settings; otherwise, and for any
        /// new item, the previously bound item is torn down first. A null sender while an item is
        /// bound unbinds it and leaves ActivatedUVCDevice null.
        /// </summary>
        public void UVCDevicePlugged(object sender, RoutedEventArgs e)
        {
            PMSystem.OutputDebugMessage("UVCDevicePlugged ----------------------------");
			if (this.ActivatedUVCDevice == null && sender == null)
			{
                PMSystem.OutputDebugMessage("UVCDevicePlugged no device ---------------------------- ");
                return;
            }
			
            // If it is the same item as pervious one, do nothing.
            if (this.ActivatedUVCDevice == sender)
			{
                // When the settings changed since activation this test fails, so the same item is
                // deactivated below and activated again with the new device set.
                if (this.CheckActivatDeviceWithSetting((TxItem)this.ActivatedUVCDevice))
                {
                    PMSystem.OutputDebugMessage("UVCDevicePlugged ---------------------------- already activated");
                    return;
                } 
            }
			

            // Disable uvc device if the one has been activated.
            if (this.ActivatedUVCDevice != null && this.ActivatedUVCDevice is TxItem)
            {
                // Tears down the old item's player and its slot before a slot is looked up, so its
                // slot can be reused at once.
                PMSystem.OutputDebugMessage("UVCDevicePlugged ---------------------------- Deactivate org activated device");
                TxItem item = (TxItem)this.ActivatedUVCDevice;
                this.DeactivateVirtualUVCDevice(item);
            }

			// Stored before activation, so the item stays recorded as the bound one even when no
			// slot is free or activation fails.
			this.ActivatedUVCDevice = sender;
			
            if (sender is TxItem)
            {
                TxItem sel_tx_item = (TxItem)sender;


                if (isUVCInited == false)
                {
                    this.InitUVC();
                }

                // find an empty slot
                int free_index = this.GetFreeVirtualUVCDevice();
                // Example: with UVCDeviceMap {"A", "", "B", ""} the free slot is 1; with all four
                // named it is -1 and nothing is activated.
                if (free_index >= 0)
                {
                    Dictionary<string, Object> Args = new Dictionary<string, object>();

                    // Builds the format list the virtual camera offers. An item without a record
                    // passes an empty Args, and an RTSP camera without a codec argument gets only
                    // the three resolutions.
                    if (sel_tx_item.record != null)
                    {
                        if (sel_tx_item.record.m_DeviceType == (Int32)DeviceType.kDeviceType_RTSPCamera)
                        {
                            if (sel_tx_item.record.m_PlayArgs.ContainsKey(this.PM_UVC_VIDEO_CODEC))
                            {
                                // MJPEG sources also offer MJPG; every other case offers RGB32,
                                // I420 and YUY2 only, with RGB24, H264 and NV12 off.
                                if ((Int32)sel_tx_item.record.m_PlayArgs[this.PM_UVC_VIDEO_CODEC] == this.VS_VideoCode_MJPEG)
                                {
                                    Args[this.PM_UVC_RGB24] = false;
                                    Args[this.PM_UVC_RGB32] = true;
                                    Args[this.PM_UVC_I420] = true;
                                    Args[this.PM_UVC_MJPG] = true;
                                    Args[this.PM_UVC_H264] = false;
                                    Args[this.PM_UVC_NV12] = false;
                                    Args[this.PM_UVC_YUY2] = true;
                                }
                                else
                                {
                                    Args[this.PM_UVC_RGB24] = false;
                                    Args[this.PM_UVC_RGB32] = true;
                                    Args[this.PM_UVC_I420] = true;
                                    Args[this.PM_UVC_MJPG] = false;
                                    Args[this.PM_UVC_H264] = false;
                                    Args[this.PM_UVC_NV12] = false;
                                    Args[this.PM_UVC_YUY2] = true;
                                }
                                
                            
                               

                            }
                        }
                        else
                        {
                            Args[this.PM_UVC_RGB24] = false;
                            Args[this.PM_UVC_RGB32] = true;
                            Args[this.PM_UVC_I420] = true;
                            Args[this.PM_UVC_MJPG] = false;
                            Args[this.PM_UVC_H264] = false;
                            Args[this.PM_UVC_NV12] = false;
                            Args[this.PM_UVC_YUY2] = true;
                        }
                       

                        Args[this.PM_UVC_360P] = true;
                        Args[this.PM_UVC_720P] = true;
                        Args[this.PM_UVC_1080P] = true;

                    }




                    PMSystem.OutputDebugMessage("UVCDevicePlugged ---------------------------- ActivateVirtualUVCDevice index:{0}  name:{1}", free_index, sel_tx_item.DeviceName);
                    // The camera follows CameraCapture, while mic and speaker both follow
                    // SpeakerPhone, which is what CheckActivatDeviceWithSetting expects. UVCIndex
                    // is written only when the driver accepts the activation.
                    if (this.ActivateVirtualUVCDevice(free_index, sel_tx_item.DeviceName, sel_tx_item.DeviceName, Args, this.m_Setting.CameraCapture, this.m_Setting.SpeakerPhone, this.m_Setting.SpeakerPhone) >= 0)
                    {
                        sel_tx_item.UVCIndex = free_index;
                    }
                    else
                    {
                        PMSystem.OutputDebugMessage(" ActivateVirtualUVCDevice failed ");
                    }
                }
                else
                {
                    PMSystem.OutputDebugMessage(" GetFreeVirtualUVCDevice failed ");
                }


            }
        }


        /// <summary>
        /// Replays deferred requests once a slot has settled. STOPPED with a positive count starts
        /// a play, PLAYING with a negative count starts a stop, and every other combination does
        /// nothing. The count is reset before acting, so several queued requests collapse into one.
        /// Example: a play arrives while STOPPING, the count becomes 1, execStopVirtualUVC ends in
        /// STOPPED and calls this, and one play follows.
        /// </summary>
        private void CheckVirtualUVCJobQueue(UInt32 index)
        {
            bool need_play = false;
            bool need_stop = false;
            PMSystem.OutputDebugMessage("C#  CheckVirtualUVCJobQueue   index:{0} status:{1}  Queue:{2}", index, this.UVCDeviceStatus[index], this.UVCDeviceJobQueue[index]);
            if (this.UVCDeviceStatus[index] == UVC_DEVICE_STATUS.UVC_STOPPED)
            {
                if (this.UVCDeviceJobQueue[index] >= 0)
                {
                    if (this.UVCDeviceJobQueue[index] > 0)
                    {
                        need_play = true;
                        PMSystem.OutputDebugMessage("C#  CheckVirtualUVCJobQueue   index:{0} status:{1}  Queue:{2} Need Play", index, this.UVCDeviceStatus[index], this.UVCDeviceJobQueue[index]);
                    }  
                    
                }
            }
            else if (this.UVCDeviceStatus[index] == UVC_DEVICE_STATUS.UVC_PLAYING)
            {
                if (this.UVCDeviceJobQueue[index] < 0)
                {
                    need_stop = true;
                    PMSystem.OutputDebugMessage("C#  CheckVirtualUVCJobQueue   index:{0} status:{1}  Queue:{2} Need Stop", index, this.UVCDeviceStatus[index], this.UVCDeviceJobQueue[index]);
                }
            }

            // Cleared before Play or Stop so that request starts from a zero count; the exec
            // methods also reset it when they go ahead.
            this.UVCDeviceJobQueue[index] = 0;
            if (need_stop == true)
            {
                StopVirtualUVC(index);
            }
            else if (need_play == true)
            {
                PlayVirtualUVC(index);
            }
            

        }


        /// <summary>
        /// Runs execPlayVirtualUVC at once when already on the server's GUI thread; otherwise
        /// queues it on the WPF application dispatcher and returns immediately, so callers on
        /// driver threads never change slot state directly.
        /// </summary>
        private void PlayVirtualUVC(UInt32 index)
        {
            PMSystem.OutputDebugMessage("PlayVirtualUVC ---------------------------- index:{0}", index);
            if (Thread.CurrentThread == this.m_Server.m_GuiThread)
            {
                this.execPlayVirtualUVC(index);
            }
            else
            {
                UInt32 targetIndex = index;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.execPlayVirtualUVC(targetIndex);
                }));
            }
        }
        /// <summary>
        /// Same thread hop as PlayVirtualUVC, for execStopVirtualUVC.
        /// </summary>
        private void StopVirtualUVC(UInt32 index)
        {
            PMSystem.OutputDebugMessage("StopVirtualUVC ---------------------------- index:{0}", index);
            if (Thread.CurrentThread == this.m_Server.m_GuiThread)
            {
                this.execStopVirtualUVC(index);
            }
            else
            {
                UInt32 targetIndex = index;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.execStopVirtualUVC(targetIndex);
                }));
            }
        }

        /// <summary>
        /// Starts playback into slot index: marks it CONNECTING, waits out the stop gap, reads the
        /// virtual camera and mic formats from the driver, configures UVC rendering, then connects
        /// a player according to the kind of item bound. The slot becomes PLAYING later, in
        /// OnRTSPConnectionStatusChange, when the stream reports connected.
        /// </summary>
        private void execPlayVirtualUVC(UInt32 index)
        {
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            PMSystem.OutputDebugMessage("C#  execPlayVirtualUVC ------------Play----------------->  index:{0} #", (Int32)index);
            // Queue the request while the device is busy
            if (this.UVCDeviceStatus[index] != UVC_DEVICE_STATUS.UVC_STOPPED)
            {
                // Any state other than STOPPED counts the play for later; CheckVirtualUVCJobQueue
                // runs it once the slot is STOPPED again.
                this.UVCDeviceJobQueue[index]++;
                PMSystem.OutputDebugMessage("C#  execPlayVirtualUVC  Queue Play Job index:{0} status:{1}  Queue:{2}", (Int32)index, this.UVCDeviceStatus[index], this.UVCDeviceJobQueue[index]);
                return;
            }
            
            this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_CONNECTING;
            this.UVCDeviceJobQueue[index] = 0;

            // Example: a stop stamped at 5000 ms and a play at 5300 ms give Diff 300, so the
            // thread sleeps 700 ms. Reached through PlayVirtualUVC this sleep blocks the GUI
            // thread.
            Int64 Diff = (DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond) - this.DeviceStopTime[index];
            if (Diff < 1000)
            {
                Thread.Sleep((Int32)(1000 - Diff));
            }

            UInt32 image_width = 0;
            UInt32 image_height = 0;
            UInt32 image_fourcc = 0;
            // The driver fills these refs for the slot; a zero width or height ends the play just
            // below.
            pVirtualUVCDeviceController.GetImageFormat(index, ref image_width, ref image_height, ref image_fourcc);

            UInt32 mic_samplerate = 0;
            UInt32 mic_channel = 0;
            UInt32 mic_bitspersample = 0;
            pVirtualUVCDeviceController.GetMicFormat(index, ref mic_samplerate, ref mic_channel, ref mic_bitspersample);
            // Without a frame size nothing is streamed, so the slot goes back to STOPPED and any
            // queued request is replayed at once.
            if (image_width == 0 || image_height == 0)
            {
                this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPED;
                this.CheckVirtualUVCJobQueue(index);
                PMSystem.OutputDebugMessage("C#  execPlayVirtualUVC ----------------------------->  width:{0} height:{1} worng", index, image_width, image_height);
                return;
            }
            
            string tx_name = this.UVCDeviceMap[index];
            TxItem item = (TxItem)ActivatedUVCDevice;
            // Only the item whose name is still mapped to this slot is played.
            if (item != null && String.Equals(tx_name, item.DeviceName))
            {
                PMPBCManaged temp_pbc = null;
               
                // Uses the virtual mic's reported audio format when all three values are non-zero,
                // and otherwise falls back to 44100 Hz, 2 channels, 16 bits.
                if (mic_samplerate != 0 && mic_channel != 0 && mic_bitspersample != 0)
                {
                    this.EnableUVCMode(true, mic_samplerate, mic_channel, mic_bitspersample);
                }
                else
                {
                    this.EnableUVCMode(true, 44100, 2, 16);
                }
                

                

                // isModeSwith picks the driver's resolution mode: true passes 0, false passes 1.
                if (item.isModeSwith == true)
                {
                    // Change resolution mode set 1 setting
                    pVirtualUVCDeviceController.SetUVCMode(index, 0);
                }
                else
                {
                    // Change resolution mode set 2 setting
                    pVirtualUVCDeviceController.SetUVCMode(index, 1);
                }
                

                BelongingsRecordManaged record = item.record;

                // Three connect paths: Mac and AV station records use MULTIMODE with the display
                // size forced to the camera's; other non-RTSP-camera records use the RTSP mode
                // with VideoWidth and VideoHeight set on the record; RTSP cameras get a new record
                // with a built address.
                if (item.isRtspCamera == false)
                {
               
                    
                    if (record.m_DeviceType == (Int32)DeviceType.kDeviceType_Mac || record.m_DeviceType == (Int32)DeviceType.kDeviceType_AVStation)
                    {
                        // Overwrites the item's own record in place (port, discovery state, wanted
                        // feature and play arguments), so these values stay on the item after this
                        // call.
                        record.m_Port = this.m_Setting.PlaybackPort;
                        record.m_DiscoveringState = BelongingsState.kDiscoveringState_AuthCompleted;
                        record.m_WantedFeature = (UInt32)BelongingsDefaultFeature.kBLDFeature_Contents;


                        Dictionary<string, Object> Args = new Dictionary<string, object>();
                        Args[this.PM_UVC_INDEX] = index;
                        Args[this.PM_Display_UseTxResolution] = false;
                        Args[this.PM_Display_Width] = image_width;
                        Args[this.PM_Display_Height] = image_height;
                        Args["PM_Display_NoView"] = true;
                        record.m_PlayArgs = Args;



                        PMPlayerError error = PMSystem.GetDefaultPMSystem().m_PMPlayer.Connect(record, PM_PLAYBACKCONTROL_MULTIMODE, ref temp_pbc);
                        // On this path the device type is Mac or AV station, so the second half of
                        // the test is false and a joiner is made only when Connect returned a
                        // playback control, which is why SetGUIDelegate needs no null check here.
                        if (temp_pbc != null || (error == 0 && record.m_DeviceType != (Int32)DeviceType.kDeviceType_AVStation && record.m_DeviceType != (Int32)DeviceType.kDeviceType_Mac))
                        {
                            // The joiner becomes the control's GUI delegate; its m_CMDReturnEvent
                            // is what the stop paths wait on after Disconnect.
                            UVCJoiner new_joiner = new UVCJoiner();
                            new_joiner.JoinerPBC = temp_pbc;
                            new_joiner.JoinerPBC.SetGUIDelegate(new_joiner);
                            item.joiner = new_joiner;
                        }

                        else
                        {
                            if (record.m_DeviceType != (Int32)DeviceType.kDeviceType_AVStation && record.m_DeviceType != (Int32)DeviceType.kDeviceType_Mac)
                            {
                                this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPED;
                                this.UVCDeviceJobQueue[index] = 0;
                                System.Windows.MessageBox.Show("connect failed");
                            }
                        }

                    }
                    else
                    {
                        record.m_Port = this.m_Setting.PlaybackPort;
                        record.VideoWidth = image_width;
                        record.VideoHeight = image_height;
                        record.m_DiscoveringState = BelongingsState.kDiscoveringState_AuthCompleted;

                        Dictionary<string, Object> Args = new Dictionary<string, object>();
                        Args[this.PM_UVC_INDEX] = index;
                        Args["PM_Display_NoView"] = true;
                        record.m_PlayArgs = Args;


                        // Other record types may report success with no control returned, so here
                        // a joiner can hold a null JoinerPBC, and the stop paths then skip the
                        // disconnect for it.
                        PMPlayerError error = PMSystem.GetDefaultPMSystem().m_PMPlayer.Connect(record, PM_PLAYBACKCONTROL_MULTIMODE_RTSP, ref temp_pbc);
                        if (temp_pbc != null || (error == 0 && record.m_DeviceType != (Int32)DeviceType.kDeviceType_AVStation && record.m_DeviceType != (Int32)DeviceType.kDeviceType_Mac))
                        {
                            UVCJoiner new_joiner = new UVCJoiner();
                            new_joiner.JoinerPBC = temp_pbc;
                            if (new_joiner.JoinerPBC != null)
                                new_joiner.JoinerPBC.SetGUIDelegate(new_joiner);
                            item.joiner = new_joiner;
                        }

                        else
                        {
                            if (record.m_DeviceType != (Int32)DeviceType.kDeviceType_AVStation && record.m_DeviceType != (Int32)DeviceType.kDeviceType_Mac)
                            {
                                this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPED;
                                this.UVCDeviceJobQueue[index] = 0;
                                System.Windows.MessageBox.Show("connect failed");
                            }
                        }
                    }

                    

              
                        
                }
                else
                {
                    // A fresh record is built instead of reusing item.record; the item's own
                    // record is only read for its address.
                    BelongingsRecordManaged tempRecord = new BelongingsRecordManaged();
                    tempRecord.LiveStreamingFlag = true;
                    tempRecord.m_Attr = (Int32)BelongingsAttribute.kBLAttr_Device;
                    tempRecord.m_CommWay = DiscoveryWay.kDiscoveryWay_TCPClient;
                    tempRecord.m_DefaultFeature = 0;
                    tempRecord.m_DeviceType = (Int32)DeviceType.kDeviceType_RTSPCamera;
                    // m_DiscoveringState is set twice; the later AuthCompleted value is the one
                    // Connect sees.
                    tempRecord.m_DiscoveringState = BelongingsState.kDiscoveringState_AuthNeeded;
                    tempRecord.m_FeatureOptions = 0xffff;
                    tempRecord.m_Name = item.DeviceName;
                    tempRecord.m_Port = this.m_Setting.PlaybackPort;
                    tempRecord.m_SupportedFeatures = (UInt32)BelongingsDefaultFeature.kBLDFeature_Control;
                    tempRecord.m_WantedFeature = (UInt32)BelongingsDefaultFeature.kBLDFeature_Contents;
                    tempRecord.VideoWidth = image_width;
                    tempRecord.VideoHeight = image_height;
                    tempRecord.m_DiscoveringState = BelongingsState.kDiscoveringState_AuthCompleted;

                    Dictionary<string, Object> Args = new Dictionary<string, object>();
                    Args[this.PM_UVC_INDEX] = index;



                    Args[this.PM_UVC_CUSTOMIZED_ADDRESS] = "rtsp://" + item.record.m_Address + ":"
                        + ((UInt32)RTSPVideoChannels.kRTSPVideoCode_H264).ToString() + "/mjpg" + this.m_CameraToken + "?w=" + image_width.ToString() + "&h=" + image_height.ToString();



                    Args["PM_Display_NoView"] = true;
                    tempRecord.m_PlayArgs = Args;

                    PMPlayerError error = PMSystem.GetDefaultPMSystem().m_PMPlayer.Connect(tempRecord, PM_PLAYBACKCONTROL_MULTIMODE_RTSP, ref temp_pbc);
                    // Unlike the other paths, a zero error counts as success here even when no
                    // control comes back.
                    if (temp_pbc != null || error == 0)
                    {
                        UVCJoiner new_joiner = new UVCJoiner();
                        new_joiner.JoinerPBC = temp_pbc;
                        if (new_joiner.JoinerPBC != null)
                            new_joiner.JoinerPBC.SetGUIDelegate(new_joiner);
                        item.joiner = new_joiner;
                    }

                    else
                    {
                        // A failed connect returns the slot to STOPPED and drops its queue without
                        // replaying it, then shows a blocking message box.
                        this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPED;
                        this.UVCDeviceJobQueue[index] = 0;
                        System.Windows.MessageBox.Show("RtspCamera connect failed");
                    }

                }
            }

            PMSystem.OutputDebugMessage("C#  execPlayVirtualUVC End------------Play----------------->  index:{0}", (Int32)index);
        }

        /// <summary>
        /// Stops playback in slot index: marks it STOPPING, disconnects the bound item's player and
        /// waits for its command to return, then settles to STOPPED and replays queued requests. A
        /// stop during CONNECTING goes ahead at once instead of being counted.
        /// </summary>
        private void execStopVirtualUVC(UInt32 index)
        {
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            PMSystem.OutputDebugMessage("C# execStopVirtualUVC -----------Stop--------------------->  index:{0}", index);
            // Queue the request while the device is not running
            if (this.UVCDeviceStatus[index] != UVC_DEVICE_STATUS.UVC_PLAYING && this.UVCDeviceStatus[index] != UVC_DEVICE_STATUS.UVC_CONNECTING)
            { 
                // A stop arriving while STOPPED or STOPPING is counted negative;
                // CheckVirtualUVCJobQueue acts on a negative count only once the slot is PLAYING.
                this.UVCDeviceJobQueue[index]--;
                PMSystem.OutputDebugMessage("C#  execStopVirtualUVC  Queue Stop Job index:{0} status:{1}  Queue:{2}", index, this.UVCDeviceStatus[index], this.UVCDeviceJobQueue[index]);
                return;
            }
            
            this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPING;
            this.UVCDeviceJobQueue[index] = 0;
            // The stop time is stamped now and again after a disconnect completes, so when a
            // player was running the 1000 ms gap in execPlayVirtualUVC counts from the later
            // moment.
            this.DeviceStopTime[index] = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;

            string tx_name = this.UVCDeviceMap[index];
            TxItem item = null;
            item = (TxItem)this.ActivatedUVCDevice;
            if (item != null && String.Equals(tx_name, item.DeviceName))
            {

                if (item.joiner != null)
                {
                    if (item.joiner.JoinerPBC != null)
                    {
                        PMSystem.GetDefaultPMSystem().m_PMPlayer.Disconnect(item.joiner.JoinerPBC);
                        // Waits with no timeout on the joiner's command-return event, so this call
                        // does not return until the player signals the disconnect.
                        NSSModelUtils.Wait(item.joiner.m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                        item.joiner.JoinerPBC = null;
                        this.DeviceStopTime[index] = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
                    }
                }


               
            }
            
            // Reached whether or not a player was attached, so a slot whose bound item changed
            // still ends STOPPED.
            this.UVCDeviceStatus[index] = UVC_DEVICE_STATUS.UVC_STOPPED;
            PMSystem.OutputDebugMessage("C# execStopVirtualUVC  End -----------Stop--------------------->  index:{0}", index);
            this.CheckVirtualUVCJobQueue(index);

        }


        /// <summary>
        /// Driver callback for virtual device events, carrying INDEX (slot), EVENT and DEVICE.
        /// DEVICE uses the DeviceConfiguration values: 1 camera, 2 mic, 4 speaker. EVENT 2 is a
        /// start, 0 a stop, and any other value is ignored. Starts are acted on only when the
        /// matching setting is on, and the start flags make sure a stop is forwarded only for a
        /// start that was acted on.
        /// </summary>
        private void OnVirtualUVCNotified(Dictionary<string, Object> theData)
        {
            UInt32 index = (UInt32)theData["INDEX"];
            UInt32 eventId = (UInt32)theData["EVENT"];
            UInt32 devCat = (UInt32)theData["DEVICE"];
            VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            PMSystem.OutputDebugMessage_F("OnVirtualUVCNotified index:{0} eventId:{1} devCat:{2}", index, eventId, devCat);

            if (devCat == 1u)
            {
                if (eventId == 2u)
                {
                    // VirualCamere Start
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Cam Play");
                    if (this.m_Setting.CameraCapture)
                    {
                        PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  PlayVirtualUVC");
                        this.m_bCameraCaptureStart[index] = true;
                        this.PlayVirtualUVC(index);
                    }
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Cam Play End");
                }

                if (eventId == 0u)
                {
                    
                    // VirtualCamera Stop
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Cam Stop");
                    // Only a camera start that passed the CameraCapture check set this flag, so
                    // the stop for an ignored start is dropped.
                    if (this.m_bCameraCaptureStart[index])
                    {
                        PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  StopVirtualUVC");
                        this.m_bCameraCaptureStart[index] = false;
                        this.StopVirtualUVC(index);
                    }
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Cam Stop End");
                }
            }


            if (devCat == 2u)
            {
                if (eventId == 2u)
                {
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Mic Play");
                    // Mic and speaker on the same slot share one audio feature: the first of them
                    // to start launches it, and m_bSpeakerPhoneStart keeps the second from
                    // launching it again.
                    if (this.m_Setting.SpeakerPhone)
                    {
                        this.m_bMicStart[index] = true;
                        if (!(this.m_bSpeakerPhoneStart[index]))
                        {
                            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  StartAudioInputOutput");
                            this.m_bSpeakerPhoneStart[index] = true;
                            this.StartAudioInputOutput(index);
                        }
                    }



                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Mic Play End");

                }

                if (eventId == 0u)
                {
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Mic Stop");
                    this.m_bMicStart[index] = false;

                    // The feature stops only when both mic and speaker on this slot have stopped.
                    // Example: mic start, speaker start, then mic stop keeps it running because
                    // m_bSpeakerStart is still true; the following speaker stop ends it.
                    if (this.m_bSpeakerPhoneStart[index] && !(this.m_bMicStart[index]) && !(this.m_bSpeakerStart[index]))
                    {
                        PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  StopAudioInputOutput");
                        this.m_bSpeakerPhoneStart[index] = false;
                        this.StopAudioInputOutput(index);
                    }
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Mic Stop End");
                }

            }

            if (devCat == 4u)
            {
                if (eventId == 2u)
                {
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Speaker Play");
                    if (this.m_Setting.SpeakerPhone)
                    {
                        // Speaker starts on the standalone speaker slot neither set
                        // m_bSpeakerStart nor start the feature.
                        if (index == this.VirtualSpeakerIdxPMDesktop)
                        {
                            // we will enable this speaker device until someone start using it
                        }
                        else
                        {
                            this.m_bSpeakerStart[index] = true;

                            if (this.m_bSpeakerPhoneStart[index] != true)
                            {
                                PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  StartAudioInputOutput");
                                this.m_bSpeakerPhoneStart[index] = true;
                                this.StartAudioInputOutput(index);
                            }
                        }
                    }



                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Speaker Play End");

                }

                if (eventId == 0u)
                {
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Speaker Stop");
                    // Cleared unconditionally; the stop test still needs m_bSpeakerPhoneStart, so
                    // a start that was not acted on leads to no stop.
                    this.m_bSpeakerStart[index] = false;

                    if (this.m_bSpeakerPhoneStart[index] && !(this.m_bMicStart[index]) && !(this.m_bSpeakerStart[index]))
                    {
                        PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  StopAudioInputOutput");
                        this.m_bSpeakerPhoneStart[index] = false;
                        this.StopAudioInputOutput(index);

                    }
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnVirtualUVCNotified  Speaker Stop End");
                }

            }
            
        }


        /// <summary>
        /// Linear scan for the lowest slot whose mapped name is empty; returns -1 when all
        /// VirtualUVCDeviceCount slots are taken.
        /// </summary>
        private int GetFreeVirtualUVCDevice()
        {
            int index = -1;
            for (int i = 0; i < this.VirtualUVCDeviceCount; i++)
            {
                if (UVCDeviceMap[i] == "")
                {
                    index = i;
                    break;
                }
            }
            
            
            return index;
        }

        private int ActivateVirtualSpeaker(String Annotation)
        {
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            return pVirtualUVCDeviceController.ActivateSpkDevice(this.VirtualSpeakerIdxPMDesktop, Annotation);
        }

        private int DeactiveVirtualSpeaker()
        {
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            return pVirtualUVCDeviceController.DeactivateSpkDevice(this.VirtualSpeakerIdxPMDesktop);
        }

        /// <summary>
        /// Activates the slot's virtual camera, mic and speaker in that order, each only if
        /// requested, and rolls back the earlier ones when a later one fails. The result is the
        /// last driver code seen, so -1 also comes back when none of the three is requested. On
        /// success the slot is claimed by writing Tx_name into UVCDeviceMap.
        /// </summary>
        private int ActivateVirtualUVCDevice(int index, String Annotation, String Tx_name, Dictionary<string, Object> Args, bool bCam, bool bMic, bool bSpk)
        {
            int ret = -1;
            PMSystem.OutputDebugMessage("ActivateVirtualUVCDevice  ------- index:{0}    Tx_name:{1} ", index, Tx_name);
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();

            if (bCam == true)
            {
                ret = pVirtualUVCDeviceController.ActivateCamDevice(index, Annotation, Args);
                if (ret >= 0)
                {
                    this.m_bCamActivated[index] = true;
                }
                PMSystem.OutputDebugMessage("ActivateCamDevice  ------- ret:{0}  ", ret);
                if (ret < 0)
                {
                    // The jump skips mic and speaker; ret is negative at END, so the slot stays
                    // free.
                    goto END;
                }

                
            }

            if (bMic == true)
            {
                ret = pVirtualUVCDeviceController.ActivateMicDevice(index, Annotation);
                if (ret >= 0)
                {
                    this.m_bMicActivated[index] = true;
                }
                PMSystem.OutputDebugMessage("ActivateMicDevice  ------- ret:{0}  ", ret);
                if (ret < 0)
                {
                    if (bCam == true)
                    {
                        this.m_bCamActivated[index] = false;
                        pVirtualUVCDeviceController.DeactivateCamDevice(index);
                    }
                    
                    goto END;
                }

                // Sleeps 2 s, blocking the calling thread, then takes the first active capture
                // endpoint whose friendly name contains Annotation and sets it as the default
                // communications device; when no name matches, the default is left as it was.
                System.Threading.Thread.Sleep(2000);
                // There will be only one uvc microphone
                MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
                MMDevice audevice = null;
                foreach (var endpoint in
                         enumerator.EnumerateAudioEndPoints(DataFlow.Capture, DeviceState.Active))
                {

                    if (endpoint.FriendlyName.Contains(Annotation))
                    {


                        audevice = endpoint;
                        break;


                    }

                }
                if (audevice != null)
                {
                    CPolicyConfigVistaClient pPolicyConfig = new CPolicyConfigVistaClient();
                    pPolicyConfig.SetDefaultCommunicationsDevice(audevice.ID);
                }
            }


            if (bSpk == true)
            {
                ret = pVirtualUVCDeviceController.ActivateSpkDevice(index, Annotation);
                if (ret >= 0)
                {
                    // Claims the slot as soon as the speaker succeeds; END writes the same name
                    // again.
                    this.UVCDeviceMap[index] = Tx_name;
                    this.m_bSpkActivated[index] = true;
                }
                PMSystem.OutputDebugMessage("ActivateSpkDevice  ------- ret:{0}  ", ret);
                if (ret < 0)
                {
                    // A failed speaker rolls back this slot's camera and mic; ret stays negative,
                    // so END leaves the map slot untouched.
                    if (bCam == true)
                    {
                        this.m_bCamActivated[index] = false;
                        pVirtualUVCDeviceController.DeactivateCamDevice(index);
                    }

                    if (bMic == true)
                    {
                        this.m_bMicActivated[index] = false;
                        pVirtualUVCDeviceController.DeactivateMicDevice(index);
                    }

                   
                }
                else
                {
                    // Same 2 s wait and name match as for the mic, over active render endpoints.
                    System.Threading.Thread.Sleep(2000);
                    // There will be only one uvc speaker
                    MMDeviceEnumerator enumerator = new MMDeviceEnumerator();
                    MMDevice audevice = null;
                    foreach (var endpoint in
                             enumerator.EnumerateAudioEndPoints(DataFlow.Render, DeviceState.Active))
                    {

                        if (endpoint.FriendlyName.Contains(Annotation))
                        {


                            audevice = endpoint;
                            break;


                        }

                    }
                    if (audevice != null)
                    {
                        CPolicyConfigVistaClient pPolicyConfig = new CPolicyConfigVistaClient();
                        pPolicyConfig.SetDefaultCommunicationsDevice(audevice.ID);
                    }

                }
            }


// Shared exit for every path: a non-negative ret claims the slot under Tx_name.
END:

            if (ret >= 0)
            {
                this.UVCDeviceMap[index] = Tx_name;
            }
            PMSystem.OutputDebugMessage("ActivateVirtualUVCDevice  End ------- index:{0}    Tx_name:{1} ", index, Tx_name);
            return ret;
            
        }
        /// <summary>
        /// Undoes UVCDevicePlugged for item: disconnects its player and waits for the command to
        /// return, then deactivates whichever virtual devices the slot's flags show as active,
        /// stops the shared audio feature if this slot started it, and frees the slot name. An item
        /// whose UVCIndex is below 0 only gets the player disconnect.
        /// </summary>
        private int DeactivateVirtualUVCDevice(TxItem item)
        {
            int ret = -1;

            int index = item.UVCIndex;
            PMSystem.OutputDebugMessage("DeactivateVirtualUVCDevice  ------- index:{0}  ", index);
            if (item.joiner != null)
            {

                if (item.joiner.JoinerPBC != null)
                {
                    PMSystem.OutputDebugMessage("DeactivateVirtualUVCDevice  ------- Disconnect:{0}  ", index);
                    PMSystem.GetDefaultPMSystem().m_PMPlayer.Disconnect(item.joiner.JoinerPBC);
                    NSSModelUtils.Wait(item.joiner.m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                    item.joiner.JoinerPBC = null;
                    
                }
            }

            if (index >= 0)
            {
                // Cleared first, so CheckActivatDeviceWithSetting treats the item as unbound from
                // here on.
                item.UVCIndex = -1;
                VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
                if (this.m_bCamActivated[index])
                {
                    this.m_bCamActivated[index] = false;
                    pVirtualUVCDeviceController.DeactivateCamDevice(index);
                }
                if (this.m_bSpeakerPhoneStart[index])
                {
                    this.m_bSpeakerPhoneStart[index] = false;
                    this.StopAudioInputOutput((UInt32)index);
                    // Forces the shared audio state to None right after the stop request, so a
                    // later start on any slot is not counted as queued behind it.
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;
                }

                if (this.m_bMicActivated[index])
                {
                    this.m_bMicActivated[index] = false;
                    pVirtualUVCDeviceController.DeactivateMicDevice(index);
                }

                if (this.m_bSpkActivated[index])
                {
                    this.m_bSpkActivated[index] = false;
                    pVirtualUVCDeviceController.DeactivateSpkDevice(index);
                }

                // An empty name makes the slot available to GetFreeVirtualUVCDevice again.
                this.UVCDeviceMap[index] = "";
            }
            
            PMSystem.OutputDebugMessage("DeactivateVirtualUVCDevice  End ------- index:{0}  ", index);
            return ret;

        }


        /// <summary>
        /// Lifecycle of the single audio input/output feature shared by all slots: None, Preparing
        /// once the start command is sent, Running once it is confirmed, Stopping once the stop
        /// command is sent, then None again.
        /// </summary>
        public enum AudioInputOutputState
        {
            kAudioInputOutput_FeatureState_None   = 0,
            kAudioInputOutput_FeatureState_Preparing = 1,
            kAudioInputOutput_FeatureState_Running   = 2,
            kAudioInputOutput_FeatureState_Stopping    = 3
        }

        private AudioInputOutputState m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;
        /// <summary>
        /// Signed count of audio start and stop requests made while the feature was busy, read like
        /// UVCDeviceJobQueue: positive means pending starts, negative pending stops.
        /// </summary>
        private Int32 AudioInputOutputJobQueue = 0;

        /// <summary>
        /// Slot index most recently passed to execStartAudioInputOutput; queued starts and stops
        /// are replayed with it, so with several slots the replay targets the last slot that asked
        /// to start.
        /// </summary>
        private UInt32 m_UACIndex = 0;

        /// <summary>
        /// Same settle-and-replay rule as CheckVirtualUVCJobQueue, for the audio feature: None with
        /// a positive count starts, Running with a negative count stops, and the count is then
        /// reset so repeated requests collapse into one.
        /// </summary>
        private void CheckVirtualAudioInputOutputJobQueue()
        {
            bool need_play = false;
            bool need_stop = false;
            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~CheckVirtualAudioInputOutputJobQueue");
            PMSystem.OutputDebugMessage("C#  CheckVirtualAudioInputOutputJobQueue    state:{0}  Queue:{1} ", this.m_AudioInputOutputState, this.AudioInputOutputJobQueue);
            if (this.m_AudioInputOutputState == AudioInputOutputState.kAudioInputOutput_FeatureState_None)
            {
                if (this.AudioInputOutputJobQueue >= 0)
                {
                    if (this.AudioInputOutputJobQueue > 0)
                    {
                        need_play = true;
                        PMSystem.OutputDebugMessage("C#  CheckVirtualAudioInputOutputJobQueue  state:{0}  Queue:{1} Need Play", this.m_AudioInputOutputState, this.AudioInputOutputJobQueue);
                    }

                }
            }
            else if (this.m_AudioInputOutputState == AudioInputOutputState.kAudioInputOutput_FeatureState_Running)
            {
                if (this.AudioInputOutputJobQueue < 0)
                {
                    need_stop = true;
                    PMSystem.OutputDebugMessage("C#  CheckVirtualAudioInputOutputJobQueue  status:{0}  Queue:{1} Need Stop", this.m_AudioInputOutputState , this.AudioInputOutputJobQueue);
                }
            }

            this.AudioInputOutputJobQueue = 0;
            if (need_stop == true)
            {
                StopAudioInputOutput(this.m_UACIndex);
            }
            else if (need_play == true)
            {
                StartAudioInputOutput(this.m_UACIndex);
            }
            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~CheckVirtualAudioInputOutputJobQueue  End");

        }
        /// <summary>
        /// Same thread hop as PlayVirtualUVC, here for execStartAudioInputOutput;
        /// StopAudioInputOutput below does the same for the stop.
        /// </summary>
        private void StartAudioInputOutput(UInt32 index)
        {
            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~StartAudioInputOutput");

            if (Thread.CurrentThread == this.m_Server.m_GuiThread)
            {
                this.execStartAudioInputOutput(index);
            }
            else
            {
                UInt32 targetIndex = index;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.execStartAudioInputOutput(targetIndex);
                }));
            }
        }
        private void StopAudioInputOutput(UInt32 index)
        {
            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~StopAudioInputOutput");
            if (Thread.CurrentThread == this.m_Server.m_GuiThread)
            {
                this.execStopAudioInputOutput(index);
            }
            else
            {
                UInt32 targetIndex = index;
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    this.execStopAudioInputOutput(targetIndex);
                }));
            }
        }

        /// <summary>
        /// Starts the audio feature for slot index: configures the audio pipeline through
        /// notifications, then sends PM_PBC_CMD_StartFeature to the playback controller. The state
        /// stays Preparing until OnStartAudioInputOutputReturn reports the outcome.
        /// </summary>
        private void execStartAudioInputOutput(UInt32 index)
        {
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();
            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~execStartAudioInputOutput");

            // Saved before the busy check, so even a start that only gets counted updates the
            // index a later replay will use.
            this.m_UACIndex = index;
            

            // Queue the request while the feature is busy
            if (this.m_AudioInputOutputState != AudioInputOutputState.kAudioInputOutput_FeatureState_None)
            {
                this.AudioInputOutputJobQueue++;
                PMSystem.OutputDebugMessage("C#  execStartAudioInputOutput  Queue Start Job index:{0} status:{1}  Queue:{2}", index, this.m_AudioInputOutputState, this.AudioInputOutputJobQueue);
                return;
            }

            // Marks Preparing and clears the count, then resets the slot's virtual speaker with a
            // last argument of 0; the stop path passes 1.
            this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Preparing;
            this.AudioInputOutputJobQueue = 0;



            // we should set uac device
            pVirtualUVCDeviceController.ResetDevice((UInt32)VirtualUVCDeviceType.kVirtualUVCDeviceType_Speaker, index, 0);

            NotificationManagerManaged notificationManager = NotificationManagerManaged.defaultNotificationManager();

            // Posts the receiver name, empty decoder and encoder names, push mode, the UAC
            // renderer and reader names and the slot index, one VALUE each, before the start
            // command is sent.
            Dictionary<string, Object> notificationData = new Dictionary<string, object>();
            notificationData.Add("VALUE", "VS_Audio_Receiver_Active");
            notificationManager.PostNotification("PM_ASC_ASAudioReceiver_Name", notificationData);
            notificationData.Clear();
            notificationData.Add("VALUE", "");
            notificationManager.PostNotification("PM_ASC_ASAudioDecoder_Name", notificationData);
            notificationData.Clear();
            notificationData.Add("VALUE", "");
            notificationManager.PostNotification("PM_ASP_ASAudioEncoder_Name", notificationData);
            notificationData.Clear();
            notificationData.Add("VALUE", "PM_VS_Mode_Push");
            notificationManager.PostNotification("PM_AS_Audio_Mode", notificationData);
            notificationData.Clear();
            notificationData.Add("VALUE", "Audio_Render_UAC_Win");
            notificationManager.PostNotification("PM_AUDIOINPUTOUTPUT_CONFIG_AudioRenderName", notificationData);
            notificationData.Clear();
            notificationData.Add("VALUE", "Audio_Reader_UAC_Win");
            notificationManager.PostNotification("PM_AUDIOINPUTOUTPUT_CONFIG_AudioReaderName", notificationData);
            notificationData.Clear();
            notificationData.Add("VALUE", index);
            notificationManager.PostNotification("PM_AUDIOINPUTOUTPUT_CONFIG_UAC_Index", notificationData);
            notificationData.Clear();


            PMSystem.OutputDebugMessage("Feature to start, feature id:{0}", (UInt32)BelongingsDefaultFeature.kBLDFeature_AudioInputOutput);



            // Width and height stay 0, so the two tests below never add Width or Height to Args.
            UInt32 m_DisplayID = 0;
            Int32 m_DisplayMode = 0;
            UInt32 width;
            UInt32 height;
            width = 0;
            height = 0;

            Dictionary<string, Object> Args = new Dictionary<string, object>();
            Args["FeatureID"] = (UInt32)BelongingsDefaultFeature.kBLDFeature_AudioInputOutput;
            Args["UseHostResolution"] = true;
            Args["DisplayMode"] = m_DisplayMode;
            Args["DisplayID"] = m_DisplayID;
            if (width != 0)
            {
                Args["Width"] = width;
            }
            if (height != 0)
            {
                Args["Height"] = height;
            }

            UInt32 uFeaturePara = 8192;
            Args["Requirement"] = uFeaturePara;

            // JoinerID is the owner ID of the server's current login record.
            Args["JoinerID"] = this.m_Server.GetCurrentLoginRecord().m_OwnerID;


            if (this.m_Server != null && this.m_Server.PlaybackController != null)
            {
                // A rejected command returns the state to None and replays any queued request at
                // once; an accepted one waits for the callback.
                if (!this.m_Server.PlaybackController.Command("PM_PBC_CMD_StartFeature", Args, OnStartAudioInputOutputReturn))
                {
                    PMSystem.OutputDebugMessage("Start Feature commnad failed!!! Set wall layout as previous one");
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;
                    this.CheckVirtualAudioInputOutputJobQueue();
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~execStartAudioInputOutput  End error");
                    return;
                }

            }
            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~execStartAudioInputOutput End");
        }

        /// <summary>
        /// Stops the shared audio feature; it goes ahead only while Running, otherwise the stop is
        /// counted negative for later. It resets the speaker device with argument 1 and sends
        /// PM_PBC_CMD_StopFeature, and OnStopAudioInputOutputReturn finishes the transition.
        /// </summary>
        private void execStopAudioInputOutput(UInt32 index)
        {
            VirtualUVCDeviceControllerWinManaged pVirtualUVCDeviceController = VirtualUVCDeviceControllerWinManaged.defaultVirtualUVCDeviceController();

            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~execStopAudioInputOutput");
            // Queue the request while the feature is not running
            if (this.m_AudioInputOutputState != AudioInputOutputState.kAudioInputOutput_FeatureState_Running)
            {
                this.AudioInputOutputJobQueue--;
                PMSystem.OutputDebugMessage("C#  execStopAudioInputOutput  Queue Stop Job index:{0} state:{1}  Queue:{2}", index, this.m_AudioInputOutputState, this.AudioInputOutputJobQueue);
                return;
            }

            
            this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Stopping;
            this.AudioInputOutputJobQueue = 0;

            pVirtualUVCDeviceController.ResetDevice((UInt32)VirtualUVCDeviceType.kVirtualUVCDeviceType_Speaker, index, 1);

            UInt32 stop_feature = (UInt32)BelongingsDefaultFeature.kBLDFeature_AudioInputOutput;
            PMSystem.OutputDebugMessage("Feature to start, feature id:{0}", stop_feature);


            Dictionary<string, Object> Args = new Dictionary<string, object>();
            Args["FeatureID"] = stop_feature;

            Args["JoinerID"] = this.m_Server.GetCurrentLoginRecord().m_OwnerID;


            if (this.m_Server != null && this.m_Server.PlaybackController != null)
            {
                if (!this.m_Server.PlaybackController.Command("PM_PBC_CMD_StopFeature", Args, OnStopAudioInputOutputReturn))
                {
                    // A rejected stop command puts the state back to Running, so a later stop
                    // request can try again.
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Running;
                    this.CheckVirtualAudioInputOutputJobQueue();
                    PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~execStopAudioInputOutput  End error " );
                    return;
                }

            }

            PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~execStopAudioInputOutput  End");

        }

        /// <summary>
        /// Command callback, moved onto the dispatcher. A missing ErrorCode is read as -1. Code 0
        /// moves to Running and a negative code back to None, each followed by a queue check; a
        /// positive code changes nothing and leaves the state Preparing.
        /// </summary>
        private void OnStartAudioInputOutputReturn(Dictionary<string, Object> InData, Dictionary<string, Object> OutData)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                int code = -1;
                PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnStartAudioInputOutputReturn ");
                if (InData.ContainsKey("ErrorCode"))
                {
                    code = (int)InData["ErrorCode"];
                }
                PMSystem.OutputDebugMessage("Get return from StartAudioInputOutput!!!,error code:{0}", code);
                if (code == 0)
                {
                    PMSystem.OutputDebugMessage(" Get return from StartAudioInputOutput Success!!!,error code:{0}", code);
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Running;
                    this.CheckVirtualAudioInputOutputJobQueue();

                }

                else if (code < 0)
                {
                    PMSystem.OutputDebugMessage("Get return from StartAudioInputOutput!!!,error code:{0}", code);
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;
                    this.CheckVirtualAudioInputOutputJobQueue();
                }
                PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnStartAudioInputOutputReturn  End");
            }));



        }

        /// <summary>
        /// Stop counterpart: 0 moves to None and a negative code back to Running, each followed by
        /// a queue check. Unlike the start callback, ErrorCode must be present here, since it is
        /// read without a ContainsKey test.
        /// </summary>
        private void OnStopAudioInputOutputReturn(Dictionary<string, Object> InData, Dictionary<string, Object> OutData)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnStopAudioInputOutputReturn");
                int code = (int)InData["ErrorCode"];
                PMSystem.OutputDebugMessage("Get return from StopAudioInputOutput!!!,error code:{0}", code);
                if (code == 0)
                {
                    PMSystem.OutputDebugMessage("Get return from StopAudioInputOutput Success!!!,error code:{0}", code);
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_None;
                    this.CheckVirtualAudioInputOutputJobQueue();

                }

                else if (code < 0)
                {
                    PMSystem.OutputDebugMessage("Get return from StopAudioInputOutput!!!,error code:{0}", code);
                    this.m_AudioInputOutputState = AudioInputOutputState.kAudioInputOutput_FeatureState_Running;
                    this.CheckVirtualAudioInputOutputJobQueue();
                }
                PMSystem.OutputDebugMessage(" ~~~~~~~~~~~~~~~~~~~~~~OnStopAudioInputOutputReturn  End");
            }));



        }
	}



	
}
