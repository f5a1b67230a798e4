/*
 * Runs a screen-sharing session for a WPF app. It posts player preferences, opens a share window,
 * connects one device record to a player session and shows the video in a single display view
 * taken from the inform wall manager. The class serves the player library in three roles: display
 * view controller, session GUI delegate, and the inform wall, which it answers with the share
 * window's handle and the client area's pixel size. Callers run ShowShareWindow before PlayMedia,
 * and end with StopMedia or by closing the window. StopMedia blocks until OnPBCStatusChanged
 * reports the end through a shared event, and calls arriving on other threads are run on the GUI
 * thread before they reach the wall manager.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using NSSModel;
using IxroVo;
using System.Windows.Media;
using System.Windows.Interop;

namespace DraveRia
{
    /// <summary>
    /// ScreenShareController.xaml 的交互逻辑
    /// </summary>
    public partial class ScreenShareController : Window, IPMGUIDisplayViewController, IPMPBCGUIDelegate, IInformWall
    {
        /// <summary>
        /// DefaultSVCtrl Set when StreamViewer instantiate.
        /// </summary>
        private static ScreenShareController m_DefaultSVCtrl;

        /// <summary>
        /// Reuses the default player system if one exists and otherwise creates one; its m_PMPlayer
        /// handles connect, disconnect and service start and stop.
        /// </summary>
        private PMSystem m_System;
        /// <summary>
        /// The session and its handle are set together in PlayMedia and cleared together in
        /// OnPBCStatusChanged.
        /// </summary>
        private PMPBCManaged m_PBC;
        private Object m_hPBC;
        /// <summary>
        /// Starts unsignalled; OnPBCStatusChanged sets it when a session ends, and StopMedia waits
        /// on it. Auto-reset means each Set releases a single wait.
        /// </summary>
        private AutoResetEvent m_StopMediaFinishEvent = new AutoResetEvent(false);

        /// <summary>
        /// Handle of the one display view in use; AcquireDisplayView returns it only for the
        /// matching view ID.
        /// </summary>
        private Object m_DisplayViewHandle;
        private int m_DisplayMode;
        private int m_DisplayId;

        private NSInformWallManagerManaged m_InformWallManager;
        private NSInformViewInformManaged m_InformView;

        /// <summary>
        /// The thread that ran the constructor. ChangeAppearance and ReleaseDisplayView run
        /// directly only on this thread and otherwise go through the application's dispatcher.
        /// </summary>
        private Thread m_GuiThread = null;
        /// <summary>
        /// Lets ReleaseDisplayView hand execReleaseDisplayView and its int argument to
        /// Dispatcher.Invoke.
        /// </summary>
        private delegate void ReleaseDisplayViewInGUIThread(int ViewID);

        private Point m_CurrentSize;
        /// <summary>
        /// True after EnableQuickSync posts the QuickSync decoder, and false after the ffmpeg or
        /// software decoder name is posted.
        /// </summary>
        private bool m_bEnableQuickSync;
        private ScreenShareWin m_ShareWin;

        /// <summary>
        /// Set only through SetCallback; until then, size changes of the share window are not
        /// reported.
        /// </summary>
        private NSInformWallCallbackManaged m_WallCall;
		
		/// <summary>
		/// Sets up the player system, then the inform wall manager with automatic layout, then the
		/// display view manager, and finally posts the preferences. Failures of the wall manager
		/// calls are only logged.
		/// </summary>
		public ScreenShareController()
        {
            // Each construction overwrites the static, so GetDefaultSVCtrl returns the most
            // recently built controller.
            m_DefaultSVCtrl = this;
            m_GuiThread = Thread.CurrentThread;

            //  Create PMSystem.
            String LogName = "PMPlayer_ShowVideo.log";
            m_System = PMSystem.GetDefaultPMSystem();
            if (m_System == null)
            {
                m_System = new PMSystem(LogName);
            }

            //  Create and start InforWallManager.
            m_InformWallManager = NSInformWallManagerManaged.GetDefaultInformWallManager();
            if (m_InformWallManager == null)
            {
                Logger.OutputLog(4, "Create default informwall manager failed!!!");
            }

            if (m_InformWallManager.EnableAutoChangeLayout(true) == false)
            {
                Logger.OutputLog(4, "Enable auto change layout failed!!!");
            }

            if (m_InformWallManager.Start() == false)
            {
                Logger.OutputLog(4, "Start informwall manager failed!!!");
            }

            //Use my own display view controller.
            PMDisplayViewManagerManaged DVM = PMDisplayViewManagerManaged.defaultDisplayViewManager();
            // Passes -1 as the mode and registers this object as the display view controller,
            // which is implemented by the explicit IPMGUIDisplayViewController members below.
            DVM.SetDisplayMode(-1);
            DVM.SetDisplayViewController(this);

            SetPreference();
        }

        /** @brief 设置播放参数
         *
         * @param 无参数
         * @return 无返回值
         */
        private void SetPreference()
        {
            //  Set Preference           
            NotificationManagerManaged NM = NotificationManagerManaged.defaultNotificationManager();

            //  LanDomainLib protocol
            int PM_LanDomain_Protocol = 65537;
            PM_LanDomain_Protocol = 65536 | PM_LanDomain_Protocol;
            // Each setting is posted as a notification whose dictionary holds a single VALUE
            // entry. This first one has its own dictionary; the rest share ParamDic and clear it
            // before every post.
            Dictionary<String, Object> ParamDic1 = new Dictionary<string, object>();
            ParamDic1.Add("VALUE", PM_LanDomain_Protocol);
            NM.PostNotification("PM_LanDomain_Config_AdvProtocol", ParamDic1);

            //DesktopShare Preference setting
            Dictionary<String, Object> ParamDic = new Dictionary<String, Object>();
            UInt32 nSupportOptions = 61302u;
            ParamDic.Add("VALUE", nSupportOptions);
            NM.PostNotification("PM_Desktop_SupportOptions", ParamDic);

            //VideoStreamViewer Preference setting    
            //video filter
            ParamDic.Clear();
            ParamDic.Add("VALUE", "");
            NM.PostNotification("PM_VSC_VSFilter_Name", ParamDic);

            //Video AudioReceiver
            ParamDic.Clear();
            ParamDic.Add("VALUE", "VS_Audio_Receiver_Active");
            NM.PostNotification("PM_VSC_VSAudioReceiver_Name", ParamDic);

            //Video AudioDecoder
            ParamDic.Clear();
            ParamDic.Add("VALUE", "Decoder_AAC");
            NM.PostNotification("PM_VSC_VSAudioDecoder_Name", ParamDic);

            //Video Audio Mode
            ParamDic.Clear();
            ParamDic.Add("VALUE", "PM_VS_Mode_Push");
            NM.PostNotification("PM_VS_Audio_Mode", ParamDic);

            //Feature requirement
            ParamDic.Clear();
            UInt32 eFeatures = 8192u;
            ParamDic.Add("VALUE", eFeatures);
            NM.PostNotification("PM_Feature_Requirement", ParamDic);

            //  Enable stream resize
            ParamDic.Clear();
            ParamDic.Add("VALUE", true);
            NM.PostNotification("PM_VS_EnableVideoStreamResize", ParamDic);

            //  Set renderer and decoder for InformWall
            Version d3d11 = new Version(6, 2);
            String render = "";
            if (Environment.OSVersion.Version.CompareTo(d3d11) >= 0)
            {
                render = "D3D11";
            }
            else
            {
                render = "D3D9";
            }

            ParamDic.Clear();
            ParamDic.Add("VALUE", render);
            NM.PostNotification("InformWall_VideoRender_Name", ParamDic);

            ParamDic.Clear();
            ParamDic.Add("VALUE", "VideoFrame_Render_InformView");
            NM.PostNotification("PM_DESKTOP_CONFIG_FrameRenderName", ParamDic);

            ParamDic.Clear();
            ParamDic.Add("VALUE", "Video_Decoder_ffmpeg_RenderingService");
            NM.PostNotification("PM_VSC_VSVideoDecoder_Name", ParamDic);
            // That name replaces any QuickSync decoder posted before.
            m_bEnableQuickSync = false;

            // The flag was just reset, so this call always rechecks support. It posts QuickSync
            // when that decoder is available; otherwise it returns false and the ffmpeg name stays
            // in effect.
            EnableQuickSync(true);
        }

        /// <summary>
        /// Posts a decoder name only when the request changes the current state. Enabling requires
        /// HasQS264 true and RenderType 0. Disabling posts the software H.264 name. For example,
        /// Has264 true with RenderType 1 returns false and posts nothing.
        /// </summary>
        private bool EnableQuickSync(bool enable)
        {
            PropertyManagerManaged PM = PropertyManagerManaged.defaultPropertyManager();
            // The casts below see false and 0 unless GetProperty replaces these values.
            Object Has264 = false;
            Object RenderType = 0;

            PM.GetProperty("PM_Property_Decoder_HasQS264", ref Has264);
            PM.GetProperty("PM_Property_RenderType", ref RenderType);
            if (enable && !m_bEnableQuickSync)
            {
                if ((((bool)Has264 == false) || ((int)RenderType != 0)))
                {
                    Logger.OutputLog(2, "Quicksync decoder not support!!!");
                    return false;
                }
            }

            // Covers enabling when already on and disabling when already off; nothing is posted in
            // either case.
            if (enable == m_bEnableQuickSync)
            {
                return true;
            }

            // With enable true, this branch is reached only after the support check above has
            // passed, so it posts QuickSync.
            if (enable && ((bool)Has264) && ((int)RenderType == 0))
            {
                Dictionary<String, Object> ParamDic = new Dictionary<String, Object>();
                NotificationManagerManaged NM = NotificationManagerManaged.defaultNotificationManager();
                ParamDic.Add("VALUE", "Video_Decoder_QuickSync");
                NM.PostNotification("PM_VSC_VSVideoDecoder_Name", ParamDic);
                m_bEnableQuickSync = true;
            }
            else if (!enable)
            {
                Dictionary<String, Object> ParamDic = new Dictionary<String, Object>();
                NotificationManagerManaged NM = NotificationManagerManaged.defaultNotificationManager();
                ParamDic.Add("VALUE", "VIDEO_DECODER_Software_h264");
                NM.PostNotification("PM_VSC_VSVideoDecoder_Name", ParamDic);
                m_bEnableQuickSync = false;
            }

            return true;
        }

        /** @brief 获取ScreenShareController实例
         *
         * @param 无参数
         * @return ScreenShareController实例
         */
        public static ScreenShareController GetDefaultSVCtrl()
        {
            // Returns null until a controller has been constructed.
            return m_DefaultSVCtrl;
        }

        /** @brief 显示ShowVideo界面
         *
         * @param 无参数
         * @return 无返回值
         */
        public void ShowShareWindow()
        {
            m_ShareWin = new ScreenShareWin();
            m_ShareWin.Show();
            // Polls CheckWinLoad with no timeout until the window has a native handle, which
            // PlayMedia and the wall methods read.
            NSSModelUtils.Wait(new NSSModelUtils.IsSignaledCallback(CheckWinLoad), NSSModelUtils.InfiniteTimeout, 0);

            // Both the window and its client area trigger the resize report, because the wall
            // callback receives the client area's pixel size.
            m_ShareWin.SizeChanged += delegate(Object sender, SizeChangedEventArgs e)
            {
                ShareWindow_SizeChanged();
            };

            m_ShareWin.imClientArea.SizeChanged += delegate(Object sender, SizeChangedEventArgs e)
            {
                ShareWindow_SizeChanged();
            };

            // Closing stops any running session before the wall is detached and the window
            // reference is dropped.
            m_ShareWin.Closing += new System.ComponentModel.CancelEventHandler(ShareWindow_Closing);

            // The wall is registered only once the window has a handle, because
            // GetWallWindowHandle and GetWallRect read m_ShareWin.
            m_InformWallManager.SetInformWall(this);
        }

        /** @brief 关闭共享窗口
         *
         * @param 无参数
         * @return 无返回值
         */
        public void CloseShareWindow()
        {
            // Does nothing when no window is open; otherwise Close raises Closing, and its handler
            // tears the session down.
            if (m_ShareWin == null)
            {
                return;
            }

            m_ShareWin.Close();
        }

        private void ShareWindow_Closing(object sender, EventArgs e)
        {
            if (m_PBC != null)
            {
                StopMedia();
            }

            // Runs after StopMedia has returned from its wait, so the session is over before the
            // wall is detached.
            m_InformWallManager.SetInformWall(null);
            m_ShareWin = null;
        }

        /** @brief  WallSizeChanged is called when Wall size changed.
 	     * @param 无参数
         * @return 无返回值
         */
        private void ShareWindow_SizeChanged()
        {
            if (m_WallCall == null)
            {
                return;
            }

            // Example: an 800x600 client area at a 1.5 device scale is reported as a 1200x900 rect
            // at origin 0,0.
            Size size = GetElementPixelSize(m_ShareWin.imClientArea);
            NSRectManaged screenRect = new NSRectManaged(0, 0, (int)size.Width, (int)size.Height);
            m_WallCall.WallSizeChanged(screenRect);
        }

        /** @brief 获取共享窗口的窗口句柄
         *
         * @param 无参数
         * @return IntPtr类型，共享窗口的窗口句柄
         */
        public IntPtr GetWindowHandle()
        {
            if (m_ShareWin != null)
            {
                return m_ShareWin.GetWindowHandle();
            }

            // IntPtr.Zero means no window is open.
            return IntPtr.Zero;
        }

        /** @brief 窗口句柄检查
         *
         * @param 无参数
         * @return 无返回值
         */
        private bool CheckWinLoad()
        {
            // Polled by the wait in ShowShareWindow; it turns true once the window reports a
            // non-zero handle.
            if (m_ShareWin.GetWindowHandle() != IntPtr.Zero)
            {
                return true;
            }

            return false;
        }

        /** @brief 播放
         *
         * @param record 设备信息
         * @return 0:成功 非0:失败
         */
        public Int32 PlayMedia(BelongingsRecordManaged record)
        {
            // Returns 31 when there is no window handle or no display view, the Connect error as
            // an int when connecting fails, and 0 on success.
            int RetCode = 0;
            if (m_ShareWin.GetWindowHandle() == IntPtr.Zero)
            {
                RetCode = 31;
                return RetCode;
            }

            AcquireDisplayHelper AcquireDH = new AcquireDisplayHelper(m_InformWallManager);
            object data = AcquireDH.AcquireDisplayView();
            if (data == null)
            {
                RetCode = 31;
                return RetCode;
            }
            // Kept so that AcquireDisplayView can return this handle when asked for this view's
            // ID.
            m_DisplayViewHandle = data;
            m_InformView = m_InformWallManager.GetInformViewInform(m_DisplayViewHandle);

            //  Initialize Property
            String APIName = "PBC_MultiMode";
            String multiName = "PBC_MultiModeRTSP";
            record.m_WantedFeature = 1u; //如果屏共享则其他不使能   
            record.VideoWidth = (UInt32)m_InformView.Rect.width;
            record.VideoHeight = (UInt32)m_InformView.Rect.height;

            UInt32 bFeatureOptions = record.m_FeatureOptions;
            // The view ID is shifted by the library constant and ORed into the existing options,
            // so earlier option bits stay set.
            bFeatureOptions |= m_InformView.ID << IxroVo.PMConstants.kFeatureOptionShiftDisplayView;
            record.m_FeatureOptions = bFeatureOptions; 

            // Set display arguments
            Dictionary<string, object> desc = new Dictionary<string, object>();
            // The play arguments carry the view's width, height and ID, with
            // PM_Display_UseTxResolution false and mode 0.
            desc.Add("PM_Display_UseTxResolution", false);
            desc.Add("PM_Display_Width", m_InformView.Rect.width);
            desc.Add("PM_Display_Height", m_InformView.Rect.height);
            desc.Add("PM_Display_Mode", 0);
            desc.Add("PM_Display_DisplayViewID", m_InformView.ID);
            record.m_PlayArgs = desc;

            //control mobile
            if (record.m_DeviceType == 12)
            {
                // Device type 12 waits for returned info and connects through PBC_MultiModeRTSP
                // instead of PBC_MultiMode.
                record.m_DiscoveringState = BelongingsState.RecordWaitingForReturnedInfo;
                APIName = multiName;
            }
            NotificationManagerManaged NM = NotificationManagerManaged.defaultNotificationManager();
            Dictionary<String, Object> ParamDic = new Dictionary<String, Object>();

            ParamDic.Clear();
            // Null VALUEs are posted for the audio decoder output format, sample rate and channel
            // count before connecting.
            ParamDic.Add("VALUE", null);
            NM.PostNotification("VS_Audio_Decoder_Output_Format", ParamDic);
            ParamDic.Clear();
            ParamDic.Add("VALUE", null);
            NM.PostNotification("VS_Audio_Decoder_Output_SampleRate", ParamDic);
            ParamDic.Clear();
            ParamDic.Add("VALUE", null);
            NM.PostNotification("VS_Audio_Decoder_Output_Channel_Count", ParamDic);

            // The preferences are posted again before every connect, which also repeats the
            // QuickSync decision.
            SetPreference();

            PMPBCManaged newPBC = null;
            PMPlayerError Ret = m_System.m_PMPlayer.Connect(record, APIName, ref newPBC);
            if (Ret != PMPlayerError.NoError)
            {
                // On failure, m_PBC keeps its previous value.
                RetCode = (int)Ret;
                return RetCode;
            }

            m_PBC = newPBC;
            // Registering as the GUI delegate lets OnPBCStatusChanged end StopMedia's wait for
            // this session.
            m_PBC.SetGUIDelegate(this);
            m_hPBC = m_PBC.GetHandle();

            // The window's mouse and keyboard go to the receiver through the session's HID operation.
            Object hidOperation = null;
            if (m_PBC.GetServiceProvider("ProcessHIDEvent", ref hidOperation))
            {
                m_ShareWin.SetHIDOperation((OperationManaged)hidOperation);
            }

            return RetCode;
        }

        /** @brief 停止分享
         *
         * @param 无参数
         * @return 无返回值
         */
        public void StopMedia()
        {
            // Returns at once when there is no session.
            if (m_PBC == null || m_hPBC == null)
            {
                return;
            }
            // Reset before disconnecting, so the report of the end cannot come before it and be lost.
            m_StopMediaFinishEvent.Reset();
            m_System.m_PMPlayer.Disconnect(m_PBC);
            // There is no timeout, so the caller stays blocked until OnPBCStatusChanged reports
            // the end.
            NSSModelUtils.Wait(m_StopMediaFinishEvent, NSSModelUtils.InfiniteTimeout);
        }

        /** @brief 播放器初始化
         *
         * @param 无参数
         * @return true:成功 false:失败
         */
        public bool StartService()
        {
            return m_System.m_PMPlayer.StartService();
        }

        /** @brief 播放器注销
         *
         * @param 无参数
         * @return 无返回值
         */
        public void StopService()
        {
            m_System.m_PMPlayer.StopService();
        }

        // ********getter and setter for private member********
        public PMPBCManaged GetPBC()
        {
            return m_PBC;
        }

        public void SetPBC(PMPBCManaged pPBC)
        {
            // Replaces only m_PBC; StopMedia still needs m_hPBC, which only PlayMedia sets.
            m_PBC = pPBC;
        }
        public Int32 GetCurrentDisplayID()
        {
            return m_DisplayId;
        }

        // ********IPMGUIDisplayViewController********
        bool IPMGUIDisplayViewController.ChangeDisplayMode(int NewModeID)
        {
            // Mode changes are always refused.
            return false;
        }

        bool IPMGUIDisplayViewController.ChangeAppearance(int ViewID, Dictionary<string, object> Info)
        {
            bool noerr = true;
            // On the GUI thread the wall manager is called directly. Elsewhere, Dispatcher.Invoke
            // runs the call synchronously, and the result comes back through noerr.
            if (Thread.CurrentThread == m_GuiThread)
            {
                return m_InformWallManager.ChangeAppearance(ViewID, Info);
            }
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                noerr = m_InformWallManager.ChangeAppearance(ViewID, Info);; 
            }));
            return noerr;
        }

        bool IPMGUIDisplayViewController.AcquireDisplayView(int ViewID, ref Object ViewHandle)
        {
            // No current view or a different ID returns false and leaves ViewHandle unchanged.
            if (m_InformView == null)
            {
                return false;
            }

            if (m_InformView.ID != ViewID)
            {
                return false;
            }

            ViewHandle = m_DisplayViewHandle;
            return true;
        }

        void IPMGUIDisplayViewController.ReleaseDisplayView(int ViewID)
        {
            // Follows the same thread rule as ChangeAppearance; Invoke returns only after the
            // release has run.
            if (Thread.CurrentThread == m_GuiThread)
            {
                execReleaseDisplayView(ViewID);
            }
            else
            {
                System.Windows.Application.Current.Dispatcher.Invoke(new ReleaseDisplayViewInGUIThread(execReleaseDisplayView), ViewID);
            }
        }
        int IPMGUIDisplayViewController.GetDisplayMode()
        {
            // Reports 0 while automatic layout is on, and the manager's current layout otherwise.
            if (m_InformWallManager.IsAutoChangeLayout())
            {
                return 0;
            }

            return m_InformWallManager.GetCurrentLayout();
        }

        private void execReleaseDisplayView(int ViewID)
        {
            // A release for any ID other than the held view does nothing, so a late or repeated
            // call is ignored.
            if (m_InformView == null)
            {
                return;
            }

            if (m_InformView.ID != ViewID)
            {
                return;
            }

            PMSystem.OutputDebugMessage("execReleaseDisplayView enter");
            // Once the helper releases the view, both fields are cleared, so AcquireDisplayView
            // returns false until PlayMedia acquires a new view.
            ReleaseDisplayHelper ReleaseDH = new ReleaseDisplayHelper(m_InformWallManager);
            ReleaseDH.ReleaseDisplayView(ViewID);

            //  Inform InformView is destroyed.
            m_InformView = null;
            m_DisplayViewHandle = null;
        }

        // ********IPMPBCGUIDelegate********
        bool IPMPBCGUIDelegate.CanFeatureStart(String FeatureName)
        {
            // Every feature may start; the next two callbacks do nothing.
            return true;
        }

        void IPMPBCGUIDelegate.BeforeFeatureStart(String FeatureName, Object FeatureHandle)
        {
        }

        void IPMPBCGUIDelegate.OnFeatureStatusChanged(String FeatureName, Object FeatureHandle, Int32 State, Dictionary<String, Object> Info)
        {
        }

        void IPMPBCGUIDelegate.OnPBCStatusChanged(Object PBCHandle, Int32 State, Dictionary<String, Object> Info)
        {
            // Only state 1004 is handled: it clears both session fields and signals the event
            // StopMedia waits on. Every other state is ignored.
            if (State == 1004)
            {
                m_PBC = null;
                m_hPBC = null;
                m_StopMediaFinishEvent.Set();
            }
        }

        // ********IInformWall********
        public IntPtr GetWallWindowHandle()
        {
            // Reads m_ShareWin directly, so a window must be open.
            return m_ShareWin.GetWindowHandle();
        }

        public void LayoutDidChanged(int type)
        {
        }

        public void ViewAcquired(NSInformViewInformManaged viewInform)
        {
        }

        public void ViewRelease(NSInformViewInformManaged viewInform)
        {
        }

        public void ViewAppearanceChanged(NSInformViewInformManaged viewInform)
        {
        }

        public NSRectManaged GetWallRect()
        {
            // The same pixel size that resize reports send, with the origin at 0,0.
            Size size = GetElementPixelSize(m_ShareWin.imClientArea);
            return new NSRectManaged(0, 0, (int)size.Width, (int)size.Height);
        }

        public void SetCallback(NSInformWallCallbackManaged callback)
        {
            // Stored for ShareWindow_SizeChanged; a null callback stops resize reports.
            m_WallCall = callback;
        }

        public Size GetElementPixelSize(UIElement element)
        {
            Matrix transformToDevice;
            // The presentation source's TransformToDevice maps device-independent units to device
            // pixels.
            var source = PresentationSource.FromVisual(element);

            // With no presentation source, a temporary HwndSource supplies the transform and is
            // disposed right after.
            if (source != null)
                transformToDevice = source.CompositionTarget.TransformToDevice;
            else
                using (var src = new HwndSource(new HwndSourceParameters()))
                    transformToDevice = src.CompositionTarget.TransformToDevice;

            if (element.DesiredSize == new Size())
                element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

            // Example: a RenderSize of 400x300 under a 1.5 scale gives 600x450; callers cast to
            // int, dropping any fraction.
            return (Size)transformToDevice.Transform((Vector)element.RenderSize);
        }
    }
}
