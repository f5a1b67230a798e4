using System;
using System.Collections.Generic;
using System.Linq;
using NSSModel;
using System.Threading;
using System.Runtime.InteropServices;
using System.Net;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.IO;

namespace DraveRia
{
    //预览支持
    //
    // Notes:
    //  This module implements player-side JPEG preview support.
    //  For a CONF session need preview from a peer, we issue a GetPreview s4p command
    //  and implements the data reading via a DataService receiver rx ticket.
    //
    //
    internal class JoinerPreviewer
    {
        #region data interfaces
        /// <summary>
        /// Receive state for one preview image. It arrives as an 8-byte big-endian length header,
        /// then the body in units of at most kFileReceiveOperationBufferSize bytes. m_BufferOffset
        /// counts the bytes filled in m_UnitBuffer, m_BufferLength is the size of the current unit,
        /// and m_DataOffset counts body bytes received against m_DataLen.
        /// </summary>
        private long m_BufferOffset;
        private long m_BufferLength;
        private long m_DataOffset;
        private long m_DataLen;
        private byte[] m_UnitBuffer;
        #endregion
        private IxroVo.PMPBCManaged m_PlaybackController;
        private IxroVo.PMPlayerManaged m_Player;
        private IxroVo.DataServiceManaged m_DataService;

        public string m_JoinerID;
        private uint m_MsgExchangeID;
        private uint m_DataExchangeID;
        private uint m_DataTicket;

        private AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        private int m_WorkingResult;
        private uint m_WorkingMsgExchangeID;
        private uint m_WorkingDataExchangeID;

        private ImageCanvas m_Canvas;

        private bool m_bRunning = false;

        private DispatcherTimer m_Timer;

        //Refresh Scheme Type
        private int m_RefreshScheme;
        private int time = 1;

        /// <summary>
        /// 32 * 1024 = 32768 bytes, the largest body unit.
        /// </summary>
        private int kFileReceiveOperationBufferSize = 32*1024;
       

        //receive state
        FileReceivetate m_ReceiveState;

        //读取流
        MemoryStream m_ReadStream;
        private AppSetting m_Setting;


        public JoinerPreviewer(string JoinerID, IxroVo.PMPlayerManaged Player, IxroVo.PMPBCManaged PlaybackController)
        {
            this.m_Player = Player;
            this.m_PlaybackController = PlaybackController;
            this.m_JoinerID = JoinerID;

        }

        /// <summary>
        /// Blocks the calling thread, with no timeout, until OnOpenMsgDataExchangeReturn signals
        /// m_CMDReturnEvent. Returns false on a negative ErrorCode or when no data service is
        /// found. In that case m_DataService is never set, so StartPreview must not be called.
        /// </summary>
        public bool Init()
        {
            bool result = true;
            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["ExchangeType"] = 0; // open P2P exchange
            InData["JoinerCount"] = 1; // 1 peers
            InData["JoinerID_0"] = m_JoinerID;

            // Cleared so that ids from an earlier call cannot be taken up if the callback leaves
            // them unset.
            m_WorkingResult = 0;
            m_WorkingMsgExchangeID = 0;
            m_WorkingDataExchangeID = 0;

            // now create a P2P msg-data exchange channel for playback controller
            m_PlaybackController.Command("PM_PBC_CMD_OpenMsgDataExchange", InData, OnOpenMsgDataExchangeReturn);
            NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
            if (m_WorkingResult < 0)
            {
                result = false;
            }
            else
            {
                m_MsgExchangeID = m_WorkingMsgExchangeID;
                m_DataExchangeID = m_WorkingDataExchangeID;

                object serviceObj=null;
                result = m_PlaybackController.GetServiceProvider("PMCom_DataService", ref serviceObj);
                if (result == true)
                {
                    m_DataService = (IxroVo.DataServiceManaged)serviceObj;
                    m_DataTicket = 0;
                    m_Setting = AppSetting.GetDefaultSetting();
                    m_Setting.PreviewTimeChanged += new AppSetting.PreviewTimeChangedEventHandler(m_Setting_PreviewTimeChanged);
                    time = m_Setting.PreviewTime;
                }
            }

            return result;
            
        }

        /// <summary>
        /// A timer is rebuilt only when one already exists for scheme 0 or 2. A new value of 0 or
        /// less stops it. Going from 0 to a positive value starts no timer until the next
        /// StartPreview.
        /// </summary>
        private void m_Setting_PreviewTimeChanged(object Sender, int oldValue, int newValue)
        {
            time = m_Setting.PreviewTime;
            if (m_RefreshScheme == 0 || m_RefreshScheme == 2)
            {
                if (m_Timer != null)
                {
                    m_Timer.Stop();
                    m_Timer = null;
                    if (time > 0)
                    {
                        m_Timer = new DispatcherTimer();
                        m_Timer.Tick += new EventHandler(OnTimedEvent);
                        // The interval is in whole seconds: a PreviewTime of 3 gives a request
                        // every 3 s.
                        m_Timer.Interval = new TimeSpan(0, 0, time);
                        m_Timer.Start();
                    }
                }
            }
        }
        /// <summary>
        /// Changes only the stored interval. A running timer keeps its old interval until
        /// StartPreview or a PreviewTimeChanged event rebuilds it.
        /// </summary>
        public void setPreviewTime(int seconds)
        {
            time = seconds;
        }

        // Caller has to add lock
        public bool StartPreview(ImageCanvas Canvas, int RefreshScheme)
        {
            // Restarting on the same canvas does nothing. Another canvas stops the current preview
            // first.
            if (m_bRunning)
            {
                if (m_Canvas == Canvas)
                {
                    return true;
                }
                StopPreview();
            }

            // locate rx ticket for data channel to peer
            // this rx ticket will be used by player to receive GetPreview pic data
            m_DataTicket = m_DataService.RegisterDataReceiver(0, OnDataEvent2);

            // The ticket is unsigned, so this only catches 0, meaning no receiver was registered.
            if (m_DataTicket <= 0)
            {
                // unavailable, abort !!
                return false;
            }

            m_Canvas = Canvas;
            m_RefreshScheme = RefreshScheme;

            // issue cmd2peer not to get one-time only peer screen image
            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Width"] = m_Canvas.Width;
            InData["Height"] = m_Canvas.Height;
            InData["Quality"] = (int)5;
            InData["RxTicket"] = m_DataTicket;
            InData["ExchangeID"] = m_DataExchangeID;

            bool result = m_PlaybackController.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", InData, OnGetPreviewReturn, m_MsgExchangeID);
            // The state moves to Start only if the request was sent. m_bRunning is set regardless,
            // so StopPreview still unregisters the ticket.
            if (result)
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
            // Schemes 0 and 2 poll on the timer, and scheme 0 also refuses a manual Refresh.
            if (m_RefreshScheme == (int)0 || m_RefreshScheme == (int)2)
            {
                if (time > 0)
                {
                    m_Timer = new DispatcherTimer();
                    m_Timer.Tick += new EventHandler(OnTimedEvent);
                    m_Timer.Interval = new TimeSpan(0, 0, time);
                    m_Timer.Start();
                }
            }
            m_bRunning = true;
            return result;
        }

        // Caller has to add lock
        public void StopPreview()
        {
            if (!m_bRunning)
                return;

            if (m_DataTicket > 0)
            {
                // m_DataTicket is zeroed, so queued data callbacks for the old ticket fail the
                // check in OnDataEvent2 and are dropped.
                m_DataService.UnregisterDataReceiver(m_DataTicket);
                m_DataTicket = 0;
            }

            if (m_Timer != null)
            {
                m_Timer.Stop();
                m_Timer = null;
            }
            m_bRunning = false;
            MemoryStream stream = null;
            m_Canvas.Render(ref stream);
        }

        // Caller has to add lock
        public bool Refresh()
        {
            if (!m_bRunning)
                return false;

            // A transfer is still in progress, so no new request is sent and true is returned.
            if (m_ReceiveState != FileReceivetate.kFileReceiveOperationStateStart)
                return true;

            if (m_RefreshScheme == 0)
                return false;

            // issue cmd2peer not to get one-time only peer screen image
            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Width"] = m_Canvas.Width;
            InData["Height"] = m_Canvas.Height;
            InData["Quality"] = 5;
            InData["RxTicket"] = m_DataTicket;
            InData["ExchangeID"] = m_DataExchangeID;

            return m_PlaybackController.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", InData, OnGetPreviewReturn, m_MsgExchangeID);
        }

        // step1, 异步返回获得预览的请求
        private void OnOpenMsgDataExchangeReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // These values must be a boxed int and boxed uints, or the casts throw.
            m_WorkingResult = (int)InData["ErrorCode"];
            if (m_WorkingResult >= 0)
            {
                object MsgExchangeID = InData["MsgExchangeID"];
                object DataExchangeID = InData["DataExchangeID"];

                if (MsgExchangeID != null)
                {
                    m_WorkingMsgExchangeID = (uint)MsgExchangeID;
                    if (DataExchangeID != null)
                    {
                        m_WorkingDataExchangeID = (uint)DataExchangeID;
                    }
                }
            }

            // Set on failure too, otherwise Init would wait forever.
            m_CMDReturnEvent.Set();
        }

        // step2.5, read predata from an open data file, 必须和 OnGetPreviewReturn 分开成2个函数回调
        private void OnDataEvent2(Dictionary<string, object> InData)
        {
            if (m_bRunning == false)
                return;

            // The unmanaged data is copied here on the callback thread. The queued lambda uses
            // only this managed copy and the captured values.
            uint dataTicket = (uint)InData["Ticket"];
            uint theEvent = (uint)InData["Event"];
            uint bytesRead = (uint)InData["DataLen"];
            byte[] byteArray = null;
            if (bytesRead > 0)
            {
                byteArray = new byte[bytesRead];
                Marshal.Copy((System.IntPtr)InData["Data"], byteArray, 0, (int)bytesRead);
            }
            // Receive state is changed only inside this queued lambda on the application
            // dispatcher.
            Application.Current.Dispatcher.BeginInvoke(
                DispatcherPriority.Render, (Action)(() =>
                {
                    // Drops data for a ticket that has since been unregistered or replaced.
                    if (dataTicket != m_DataTicket)
                        return;

                    switch (theEvent)
                    {
                        // Only event 2 is handled, and other event codes are ignored.
                        case 2:
                            {
                                // At fetch startup, we'll need to read out the HEADER
                                if (m_ReceiveState == FileReceivetate.kFileReceiveOperationStateStart)
                                {
                                    // Prepare state machine to READ_FILEHDR_START
                                    m_BufferOffset = 0;
                                    m_BufferLength = 0;
                                    m_DataOffset = 0;
                                    m_ReadStream = new MemoryStream();
                                    // Must match ProcessHeaderBuffer()
                                    m_BufferLength = sizeof(UInt64);
                                    // An 8-byte unit for the length header.
                                    m_UnitBuffer = new byte[m_BufferLength];

                                    m_ReceiveState = FileReceivetate.kFileReceiveOperationStateHeader;
                                }

                                // ReadResult each piece of uploaded data as it is uploaded
                                //
                                //This is the connect event and no data received
                                if (bytesRead <= 0)
                                {
                                    // An empty piece changes nothing beyond the Start-to-Header
                                    // step above.
                                    break;
                                }
                                // A piece larger than the rest of the current unit does not belong to this transfer
                                if (m_UnitBuffer == null || bytesRead > m_BufferLength - m_BufferOffset)
                                {
                                    // After this reset the next piece starts a fresh header, so a
                                    // partly received image is dropped.
                                    m_BufferOffset = 0;
                                    m_BufferLength = 0;
                                    m_DataOffset = 0;
                                    m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
                                    break;
                                }
                                // The int casts hold because bytesRead fits within the unit, which
                                // is at most 32768 bytes.
                                Buffer.BlockCopy(byteArray, 0, m_UnitBuffer, (int)m_BufferOffset, (int)bytesRead);
                                //
                                m_BufferOffset += bytesRead;
                                // The unit is complete, so it goes to the current stage and the
                                // next one is sized.
                                if (m_BufferOffset == m_BufferLength)
                                {
                                    m_BufferOffset = 0;
                                    switch (m_ReceiveState)
                                    {
                                        default:
                                            // just do nothing now
                                            break;

                                        case FileReceivetate.kFileReceiveOperationStateHeader:
                                            ProcessHeaderBuffer(m_UnitBuffer);
                                            SetupNextReceiveBuffer();
                                            break;

                                        case FileReceivetate.kFileReceiveOperationStateBody:
                                            ProcessBodyBuffer(m_UnitBuffer);
                                            SetupNextReceiveBuffer();
                                            break;

                                        case FileReceivetate.kFileReceiveOperationStateTrailer:
                                            ProcessTrailerBuffer(m_UnitBuffer);
                                            break;
                                    }
                                }
                            }
                            break;
                    }
                }));
        }

        private void ProcessHeaderBuffer(byte[] byteBuffer)
        {
            UInt64 net2host = BitConverter.ToUInt64(byteBuffer, 0);
            // The length arrives big-endian. The bytes 00 00 00 00 00 00 A0 00 give 40960,
            // received as units of 32768 and 8192.
            m_DataLen = IPAddress.NetworkToHostOrder((Int64)net2host);
            m_DataOffset = 0;
        }

        /// <summary>
        /// Appends the whole unit. SetupNextReceiveBuffer sizes m_UnitBuffer to exactly
        /// m_BufferLength, so no stale bytes are written.
        /// </summary>
        private void ProcessBodyBuffer(byte[] byteBuffer)
        {
            //stream得到渲染
            m_ReadStream.Write(byteBuffer, 0, byteBuffer.Count());
            m_DataOffset += m_BufferLength;
        }

        private void ProcessTrailerBuffer(byte[] byteBuffer)
        {
        }
        private void SetupNextReceiveBuffer()
        {
            // A length of 0, or a negative one, skips the body and renders an empty stream.
            if (m_DataOffset < m_DataLen)
            {
                long bytesLeftData = m_DataLen - m_DataOffset;

                // Optimize the the receive sizing to each unit of the header, body and trailer
                if (bytesLeftData > kFileReceiveOperationBufferSize)
                {
                    bytesLeftData = kFileReceiveOperationBufferSize;
                }
                m_BufferLength = bytesLeftData;
                // Reallocated only when the unit size changes, so full 32768-byte units reuse one
                // array.
                if (m_UnitBuffer == null || m_UnitBuffer.Length != m_BufferLength)
                {
                    m_UnitBuffer = new byte[m_BufferLength];
                }
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateBody;
            }
            else
            {
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateTrailer;

                
                // If the preview was stopped meanwhile, nothing is rendered and the state stays
                // Trailer until StartPreview succeeds again.
                if (m_bRunning == false)
                    return;

                
                // Rewound so the canvas reads the image from its first byte.
                m_ReadStream.Position = 0;
                m_Canvas.Render(ref m_ReadStream);
                m_BufferOffset = 0;
                m_BufferLength = 0;
                m_DataOffset = 0;
                
                // Going back to Start lets the timer or Refresh issue the next request. The next
                // header replaces m_ReadStream instead of appending to the rendered one.
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
            }
        }

        private void OnGetPreviewReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            m_WorkingResult = (int)InData["ErrorCode"];
            if (m_WorkingResult < 0)
            {
                Console.WriteLine("GetPreview return failed!!!");
            }
        }

        #region 事件处理

        /// <summary>
        /// 定时触发获取预览图请求
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnTimedEvent(object sender, EventArgs e)
        {
            // Skips the tick while an image is still arriving, so requests never overlap.
            if (m_ReceiveState != FileReceivetate.kFileReceiveOperationStateStart)
                return;
            // issue cmd2peer not to get one-time only peer screen image
            Dictionary<string, object> InData = new Dictionary<string, object>();
            InData["Width"] = m_Canvas.Width;
            InData["Height"] = m_Canvas.Height;
            InData["Quality"] = 5;
            InData["RxTicket"] = m_DataTicket;
            InData["ExchangeID"] = m_DataExchangeID;

            bool result = m_PlaybackController.IssueCommand2Peer("PM_DTS_CMD_GetPreview2", InData, OnGetPreviewReturn, m_MsgExchangeID);
            if (result)
                m_ReceiveState = FileReceivetate.kFileReceiveOperationStateStart;
        }

        #endregion

    }
}
