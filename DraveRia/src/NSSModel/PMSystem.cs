/*
 * Wraps a managed player for device discovery and peer commands, and adds helpers that format log
 * messages and forward them to WrapperUtil. The PMSystem constructor posts an optional log path,
 * creates and initializes the player, and takes its belongings and command managers. It then
 * subscribes to domain status and scan notifications, logs in to the LAN domain, registers a
 * GUI-thread executor, and publishes itself as the shared default instance. Notification handlers
 * later update the domain handle used for probing and turn scan reports into records for the
 * attached observer. PBCCommandAssistant sends commands or jobs to a peer and can block until a
 * return handler stores the result and signals the event it shares with the waiting methods, while
 * PMSystemDefines holds the notification and domain names those calls use.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;
using System.Net.Sockets;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using IxroVo;

namespace NSSModel
{
    /**!< 关于logger类*/
    public class Logger
    {
        //0---表示打印详细日志
        //1---表示debug日志
        //2----表示info日志
        //3---表示warning info
        //4---表示error info
        public const int LS_SENSITIVE = 0;
        public const int LS_VERBOSE = 1;
        public const int LS_INFO = 2;
        public const int LS_WARNING = 3;
        public const int LS_ERROR = 4;

        //!< 输出日志
        public static void OutputLog(int level, string sFotmat, params object[] objects)
        {
            // string.Format throws FormatException when sFotmat refers to more arguments than were
            // passed, and nothing is logged in that case.
            string logMessage = string.Format(sFotmat, objects);
            WrapperUtil.OutputLog(level, logMessage);
        }
    }

    //处于统一的编程风格，所有的operation返回值全部使用Dictionary<string,object>的类型
    //变量名前是通用变量名的方式
    public class PMSystem
    {
        /// <summary>
        /// Created and initialized in the constructor; the belongings and command managers below
        /// are taken from it.
        /// </summary>
        public PMPlayerManaged m_PMPlayer;
        /// <summary>
        /// Not assigned in this class; scan reports reach an observer only after a caller sets one
        /// here.
        /// </summary>
        public BelongingsScanObserver m_BelongingsScanObserver;
        public BelongingsManagerManaged m_BelongingsManager;
        public CommandManagerManaged m_CommandManager;
        /// <summary>
        /// Shared default instance, set as the last step of the constructor and cleared by
        /// ReleaseDefaultPMSystem.
        /// </summary>
        static PMSystem g_PMSystem;
        /// <summary>
        /// Static credentials that the constructor reads for the LAN domain login, so they must be
        /// set before a PMSystem is created.
        /// </summary>
        static string m_LanDomainUserName;
        static string m_LanDomainUserPassword;

        static public string LanDomainUserName
        {
            get { return m_LanDomainUserName; }
            set { m_LanDomainUserName = value; }
        }

        static public string LanDomainUserPassword
        {
            get { return m_LanDomainUserPassword; }
            set { m_LanDomainUserPassword = value; }
        }

        /// <summary>
        /// Returns null before the first PMSystem is constructed and after ReleaseDefaultPMSystem.
        /// </summary>
        static public PMSystem GetDefaultPMSystem()
        {
            return g_PMSystem;
        }

        static public void ReleaseDefaultPMSystem()
        {
            // Only drops the static reference; the instance, its player and its notification
            // handlers are not touched here.
            g_PMSystem = null;
        }
      

        public unsafe PMSystem(string LogPath)
        {
            // The domain handle starts at zero and is replaced only when a PM_DOMAIN_ENABLE status
            // arrives, so probing before that passes a zero handle.
            m_DomainHandle = (IntPtr)(void*)((uint)0);

            /*add notification 用于系统启动*/
            NotificationManagerManaged NM = NotificationManagerManaged.defaultNotificationManager();

            // 自定义log存储路径
            if (LogPath != null) {
                // The log path is posted before the player is created and initialized; a null
                // LogPath posts nothing.
                Dictionary<string, object> dataList = new Dictionary<string, object>();
                dataList.Add("VALUE", LogPath);
                NM.PostNotification(PMSystemDefines.PM_PLAYER_CONFIG_LOGFILE,dataList);
            }

           

            m_PMPlayer = new PMPlayerManaged();
            m_PMPlayer.Init();
            m_BelongingsManager = m_PMPlayer.GetBelongingsManager();
            m_CommandManager = m_PMPlayer.GetCommandManager();

            // The status handler is added before LoginDomain, which names the same notification,
            // so any status posted under that name from then on reaches OnLanDomainStatusChange.
            NM.AddNotification(PMSystemDefines.PM_NOTIFICATION_DOMAIN_STATUS_CHANGE, OnLanDomainStatusChange);
            m_PMPlayer.LoginDomain(PMSystemDefines.PM_LIVEDOMAIN_LAN, m_LanDomainUserName, m_LanDomainUserPassword,
                                   PMSystemDefines.PM_NOTIFICATION_DOMAIN_STATUS_CHANGE);

            NM.AddNotification(PMSystemDefines.PM_NOTIFICATION_BELONGINGS_SCAN_STATUS, OnBelongingsScanReport);

            PM_EXECUTOR_GUITHREAD_OP_PROCESSHIDEVENT = "ProcessHIDEvent";
            string ExecutorName = "GUIThreadExecutor";
            // Operations dispatched to the executor named GUIThreadExecutor arrive in
            // OnExecOperation.
            OperationManagerManaged.defaultOperationManager().RegisterExecutor(ExecutorName, OnExecOperation);

            // Published last, so GetDefaultPMSystem returns null while construction is still
            // running.
            g_PMSystem = this;
        }

        #region Lan domain operations
        public IntPtr m_DomainHandle;
       
        #endregion

        #region members

        String PM_EXECUTOR_GUITHREAD_OP_PROCESSHIDEVENT;
        #endregion

        #region UI notifications

        #endregion

        #region network operations...

        public void SetHostName(string HostName)
        {
            m_PMPlayer.SetHostName(HostName);
        }
            
        public bool StartScanBelongings()
        {
            m_BelongingsManager.StartScanBelongings();
            // Returns true whenever StartScanBelongings returns without throwing.
            return true;
        }

        public void StopScanBelongings()
        {
            m_BelongingsManager.StopScanBelongings();
        }

        public bool StartProbeLanDomain()
        {
            // Uses the handle stored by the last PM_DOMAIN_ENABLE status, which is zero until
            // then.
            return m_BelongingsManager.StartProbeDomain(m_DomainHandle);
        }

        public void StopProbeLanDomain()
        {
            m_BelongingsManager.StopProbeDomain(m_DomainHandle);
        }

        public bool ProbeBelonging(BelongingsRecordManaged rc)
        {
            return m_BelongingsManager.ProbeBelonging(rc);
        }

        #endregion
        #region external event

        void OnLanDomainStatusChange(Dictionary<string,object> theData)
        {
            // Only PM_DOMAIN_ENABLE changes state here, by storing the handle from DOMAINHANDLE;
            // the other states are accepted and ignored. A missing STATE or DOMAINHANDLE key
            // throws KeyNotFoundException.
            PMDomainStatus eStatus = (PMDomainStatus)theData["STATE"];
            switch(eStatus)
            {
                case PMDomainStatus.PM_DOMAIN_ENABLE:
                    m_DomainHandle = (IntPtr)theData["DOMAINHANDLE"];
                    break;
                case PMDomainStatus.PM_DOMAIN_ENABLING:
                    break;
                case PMDomainStatus.PM_DOMAIN_DISABLE:
                    break;
                case PMDomainStatus.PM_DOMAIN_DISABLING:
                    break;
                default:
                    break;
            }
        }

        void OnBelongingsScanReport(Dictionary<string,object> theData)
        {
            // Status is unboxed as int, so the notification must box it as an int.
            int ErrorCode = (int)theData["Status"];
            // bUpdateData is cleared only for status 1 and BS_PROBING_DOMAIN_INPROGRESS, and only
            // those two statuses get past the return below to build a record.
            bool bUpdateData = true;
            switch (ErrorCode)
            {
                //0
                case (int)BelongsScanStatus.BS_WORKING:
                    
                    PMSystem.OutputDebugMessage_F("Domain Scan Start");
                    break;
                //1    
                case 1:
                    bUpdateData = false;
                    break;
                //2
                case (int)BelongsScanStatus.BS_FINISHED:
                    PMSystem.OutputDebugMessage_F("Domain Scan stopped");
                    break;
                //3    
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STARTED:
                    PMSystem.OutputDebugMessage_F("Domain probing Start, change UI");
                    break;
                 //4   
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_INPROGRESS:
                    PMSystem.OutputDebugMessage_F("Domain probing Inprogress");
                    bUpdateData = false;
                    break;
                 //5   
                case (int)BelongsScanStatus.BS_PROBING_DOMAIN_STOPPED:
                    PMSystem.OutputDebugMessage_F("Domain probing Stopped, change UI");                    
                    break;
                // An unlisted status returns before the observer is told anything.
                default :
                    return;
            }

            // The observer receives every listed status, including the two that go on to build a
            // record.
            if (m_BelongingsScanObserver != null)
                m_BelongingsScanObserver.OnScanEvent(ErrorCode);

            // True here means a start, finish or stop status, which ends the handler after the
            // observer call.
            if (bUpdateData)
                return;


            // Each field is unboxed from the key of the same name, so a missing key or a value
            // boxed as another type throws; the three ports go through Convert.ToUInt16, which
            // accepts any numeric type in range, so a boxed int 8080 gives 8080.
            BelongingsRecordManaged rc = new BelongingsRecordManaged();
            rc.m_bValid = true;
            rc.m_SupportedFeatures = (UInt32)theData["m_SupportedFeatures"];
            rc.m_WantedFeature = (UInt32)theData["m_WantedFeature"];
            rc.m_Name = (String)theData["m_Name"];
            rc.m_DisplayVersionNumber = (String)theData["m_DisplayVersionNumber"];
            rc.m_Password = (String)theData["m_Password"];
            rc.m_Address = (String)theData["m_Address"];
            rc.m_Options = (String)theData["m_Options"];
            rc.m_Port = (Int32)theData["m_Port"];
            rc.m_DeviceType = (Int32)theData["m_DeviceType"];
            rc.m_DiscoveringState = (BelongingsState)theData["m_DiscoveringState"];
            rc.m_CommWay = (DiscoveryWay)theData["m_CommWay"];
            rc.m_Attr = (Int32)theData["m_Attr"];
            rc.m_UIDLength = (Int32)theData["m_UIDLength"];
            rc.m_UID = (IntPtr)theData["m_UID"];
            rc.m_MACLength = (Int32)theData["m_MACLength"];
            rc.m_MAC = (IntPtr)theData["m_MAC"];
            rc.jid = (String)theData["jid"];
            rc.serverType = (String)theData["serverType"];
            rc.xmppSupport = (Boolean)theData["xmppSupport"];
            rc.xfOptions = (Int32)theData["xfOptions"];
            rc.wanIP = (UInt32)theData["wanIP"];
            rc.wanAuthPort = Convert.ToUInt16(theData["wanAuthPort"]);
            rc.wanAudioPort = Convert.ToUInt16(theData["wanAudioPort"]);
            rc.wanVideoPort = Convert.ToUInt16(theData["wanVideoPort"]);
            rc.DomainHandle = (IntPtr)theData["DomainHandle"];
            rc.m_Version = (UInt32)theData["m_Version"];

            // Found records are added to the observer and lost ones removed; records in any other
            // state are dropped.
            if (rc.m_DiscoveringState == BelongingsState.BELONGING_FINDED)
            {
                if (m_BelongingsScanObserver != null)
                    m_BelongingsScanObserver.addDiscoverBelongingRecord(rc);
            }
            else if (rc.m_DiscoveringState == BelongingsState.BELONGING_LOST)
            {
                if (m_BelongingsScanObserver != null)
                    m_BelongingsScanObserver.delDiscoverBelongingRecord(rc);
            }

        }
        /// <summary>
        /// Runs an operation on the WPF UI thread, blocking the caller when bWait is true.
        /// </summary>
        void OnExecOperation(OperationManaged Operation, bool bWait)
        {
            // Operations for which DoesExecutorDef is true return here without being executed.
            if (Operation.DoesExecutorDef())
            {
                String pOperationName = Operation.GetOperationName();
                return;
            }

            // Without a WPF Application there is no dispatcher, so the operation is skipped.
            if( Application.Current == null )
                return;

            if( bWait )
                Application.Current.Dispatcher.Invoke((Action)delegate
                                    {
                                        Operation.ExecOperation();
                                    });
            else
                Application.Current.Dispatcher.BeginInvoke((Action)delegate
                                    {
                                        Operation.ExecOperation();
                                    });
        }

        #endregion

        static public void OutputDebugMessage(string sFotmat, params object[] objects)
        {
            // Always logged at LS_INFO, with no caller prefix.
            string logMessage = string.Format(sFotmat, objects);
            WrapperUtil.OutputLog(Logger.LS_INFO, logMessage);
        }

        static public void OutputDebugMessage_F(string sFotmat, params object[] objects)
        {
            // Frame 1 is the caller of this method, and its class and method name prefix the
            // message.
            StackFrame stackFrame = new StackFrame(1, true);
            System.Reflection.MethodBase methodName = stackFrame.GetMethod();
            string sClassName = methodName.DeclaringType.Name;

            string logMessage = string.Format(sFotmat, objects);

            string functionName = stackFrame.GetMethod().Name;

            // Constructors report names such as .ctor, so a name that starts with a dot is
            // replaced by the class name.
            if (functionName.StartsWith("."))
                functionName = sClassName;
            
            
            // A call from PBCCommandAssistant.OnJobEvent at 14:05:09 produces [NSS] [<date>
            // 02:05:09] PBCCommandAssistant:OnJobEvent, followed by the message; hh gives a
            // 12-hour clock with no AM/PM marker.
            logMessage = "[NSS] [" + DateTime.Now.ToString("yyyy-MM-dd hh:mm:ss") + "] "  + sClassName + ":" + functionName
                                      + ", " + logMessage;
            WrapperUtil.OutputLog(Logger.LS_INFO , logMessage);
        }
    }//end of PMSystem

    /// <summary>
    /// Each instance keeps one result field and one reset event that all its issue methods and
    /// return handlers share, so it supports one waiting call at a time; a second call resets the
    /// event and overwrites the result of the first.
    /// </summary>
    public class PBCCommandAssistant
    {
        /// <summary>
        /// Starts unsignaled; every waiting call resets it before issuing, and the return handlers
        /// or CancelWait set it.
        /// </summary>
        System.Threading.ManualResetEvent m_CMDReturnEvent = new System.Threading.ManualResetEvent(false);

        //use Windows event to do menually wait peer's return
        private int m_WorkingResult;
        /// <summary>
        /// Returns 0 or the peer's error code. Without bWait no return handler is passed and 0
        /// comes back as soon as the command is issued; with bWait, bLockThread chooses a plain
        /// WaitOne over NSSModelUtils.Wait with InfiniteTimeout.
        /// </summary>
        public int IssueTo(PMPBCManaged Target, String Command, Dictionary<string, object> Argument, UInt32 ExchangeID, bool bWait, bool bLockThread)
        {
            if (Target == null)
                return (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;

            m_WorkingResult = 0;
            //init event
            PBCReturnHandler eReturnDelegate = null;
            if (bWait)
            {
                eReturnDelegate = this.OnCmdReturn;
                // The reset happens before issuing, so a reply that arrives right after
                // IssueCommand2Peer still signals a wait that has not yet begun.
                m_CMDReturnEvent.Reset();
            }
      

            if (Target.IssueCommand2Peer(Command, Argument, eReturnDelegate, ExchangeID))
            {
                if (bWait)
                {
                    if (bLockThread)
                    {
                        m_CMDReturnEvent.WaitOne();
                    }
                    else
                    {
                        NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                    }
                }
            }
            else
            {
                // A rejected issue is reported as PBC_NETWORK_ERROR, and nothing waits.
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            }
            return m_WorkingResult;
        }

        /// <summary>
        /// Sends without waiting for the reply (ExchangeID 0); the 4-argument form hands the reply
        /// to Callback.
        /// </summary>
        public int IssueTo(PMPBCManaged Target, String Command, Dictionary<string, object> Argument)
        {
            return IssueTo(Target, Command, Argument, 0, false, false);
        }

        public int IssueTo(PMPBCManaged Target, String Command, Dictionary<string, object> Argument, PBCReturnHandler Callback)
        {
            // Passes the callback to the 7-argument IssueTo without waiting, so the result is 0
            // unless issuing fails.
            return IssueTo(Target, Command, Argument, Callback, 0, false, false);
        }

        //use Callback instead of Windows event to wait peer's return
        public int IssueTo(PMPBCManaged Target ,
                           String      Command,
                           Dictionary<string, object> Argument ,
                           PBCReturnHandler Callback,
                           UInt32      ExchangeID,
                           bool        bWait, 
                           bool        bLockThread)
        {
            if (Target == null)
                return (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;

            //initialize the result var
            m_WorkingResult = 0;

            PBCReturnHandler eReturnDelegate = null;
            // With bWait, the Signal handler stores the result, runs the callback and then sets
            // the event, so the callback finishes before the waiter resumes; without bWait, the
            // plain handler only forwards to the callback and the result stays 0.
            if (bWait)
            {
                eReturnDelegate = this.OnCmdReturn_NotifyTarget_Signal;
                m_CMDReturnEvent.Reset();
            }
            else
                eReturnDelegate = this.OnCmdReturn_NotifyTarget;

            // The callback goes to IssueCommand2Peer alongside the return delegate; the handlers
            // below look for a callback under UserData in the returned data.
            if( Target.IssueCommand2Peer( Command , Argument , eReturnDelegate , ExchangeID , Callback ) == false )
            {
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            }
            else
            {
                //如果Wait为真那么持有这个对象直到收到对方回应
                if (bWait)
                {
                    if (bLockThread)
                    {
                        m_CMDReturnEvent.WaitOne();
                    }
                    else
                    {
                        NSSModelUtils.Wait(m_CMDReturnEvent, NSSModelUtils.InfiniteTimeout);
                    }
                }
            }
            
            return m_WorkingResult;
        }

        //use windows event
        public int IssueJobTo(PMPBCManaged Target , 
                              String      JobName , 
                              Dictionary<string, object> Argument ,
                              ref PMJobManaged    outJob ,
                              bool        bWait, 
                              bool        bLockThread)
        {
            if (Target == null)
                return (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            PMJobManaged eJob = null;
            //initialize the result var
            m_WorkingResult = 0;

            // Without bWait no job handler is registered, so a non-null job is returned through
            // outJob with result 0 right away.
            JobEventHandler eJobHandlerdelegate = null;
            if (bWait)
            {
                eJobHandlerdelegate = this.OnJobEvent;
                m_CMDReturnEvent.Reset();
            }

            eJob = Target.IssueJob2Peer(JobName, Argument, eJobHandlerdelegate);

            // A null job is reported as PBC_NETWORK_ERROR, and outJob is left untouched.
            if (eJob == null)
            {
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            }
            else
            {
                
                //如果Wait为真那么持有这个对象直到收到对方回应
                if (bWait)
                {
                    PMSystem.OutputDebugMessage_F("Issue job, {0} and wait for result", JobName);
                    if (bLockThread)
                    {
                        m_CMDReturnEvent.WaitOne();
                    }
                    else
                    {
                        NSSModelUtils.Wait(m_CMDReturnEvent , NSSModelUtils.InfiniteTimeout);
                    }
                }
                // outJob is written only when the result is 0; on any error the caller's variable
                // keeps its earlier value.
                if (m_WorkingResult == 0)
                    outJob = eJob;
            }
            return m_WorkingResult;
        }

        //use windows time out event
        public int IssueJobTo(PMPBCManaged Target,
                                      String JobName,
                                      Dictionary<string, object> Argument,
                                      ref PMJobManaged outJob,
                                      bool bWait,
                                      bool bLockThread,
                                      int TimeOutSec )
        {
            if (Target == null)
                return (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            PMJobManaged eJob = null;
            //initialize the result var
            m_WorkingResult = 0;

            JobEventHandler eJobHandlerdelegate = null;
            // TimeOutSec is converted to a TimeSpan, so 30 gives 30 seconds; it limits only the
            // NSSModelUtils.Wait path.
            TimeSpan  eTimeout = TimeSpan.FromSeconds(TimeOutSec);
            if (bWait)
            {
                eJobHandlerdelegate = this.OnJobEvent;
                m_CMDReturnEvent.Reset();
            }

            eJob = Target.IssueJob2Peer(JobName, Argument, eJobHandlerdelegate);

            if (eJob == null)
            {
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            }
            else
            {
                //如果Wait为真那么持有这个对象直到收到对方回应
                if (bWait)
                {
                    PMSystem.OutputDebugMessage_F("Issue job, {0} and wait for result", JobName);
                    if (bLockThread)
                    {
                        // With bLockThread the wait ignores TimeOutSec and blocks until a job
                        // event or CancelWait.
                        m_CMDReturnEvent.WaitOne();
                    }
                    else
                    {
                        // A false return from the wait counts as a timeout and is reported as
                        // PBC_NETWORK_ERROR, so outJob is left unset.
                        if (!NSSModelUtils.Wait(m_CMDReturnEvent, eTimeout))
                        {
                            m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
                        }
                    }
                }
                
                if (m_WorkingResult == 0)
                    outJob = eJob;
            }
            return m_WorkingResult;
        }

        //cancel wait
        public void CancelWait()
        {
            // The error is stored before the event is set, so a released waiter reads
            // PBC_NETWORK_ERROR; if nothing is waiting, the next waiting call's Reset discards the
            // signal.
            m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;
            m_CMDReturnEvent.Set();
        }

        //OnCmdReturn
        private void OnCmdReturn(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            PMSystem.OutputDebugMessage_F("cmd return");
            // ErrorCode is unboxed as int; when it is absent the return counts as success (0).
            if (InData.ContainsKey("ErrorCode"))
                m_WorkingResult = (int)InData["ErrorCode"];
            else
                m_WorkingResult = 0;
            //tPC_ERROR_CODE.PBC_TARGET_BUSY
            if ((int)PBC_ERROR_CODE.PBC_TARGET_BUSY == m_WorkingResult)
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;

            // Set last, after the busy-to-network-error mapping above, so the waiting call reads
            // the final result.
            m_CMDReturnEvent.Set();
        }

        //OnJobEvent
        private void OnJobEvent(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            if (InData.ContainsKey("ErrorCode"))
                m_WorkingResult = (int)InData["ErrorCode"];
            else
                m_WorkingResult = 0;
            //tPC_ERROR_CODE.PBC_TARGET_BUSY
            if ((int)PBC_ERROR_CODE.PBC_TARGET_BUSY == m_WorkingResult)
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;

            // Same result mapping as OnCmdReturn; the result is logged before the waiting
            // IssueJobTo is released.
            PMSystem.OutputDebugMessage_F("OnJobEvent - m_WorkingResult = {0}", m_WorkingResult);
            m_CMDReturnEvent.Set();
        }

        private void OnCmdReturn_NotifyTarget_Signal(Dictionary<string, object> InData , Dictionary<string, object> OutData)
                                                    
        {
            if (InData.ContainsKey("ErrorCode"))
                m_WorkingResult = (int)InData["ErrorCode"];
            else
                m_WorkingResult = 0;
            //tPC_ERROR_CODE.PBC_TARGET_BUSY
            if ((int)PBC_ERROR_CODE.PBC_TARGET_BUSY == m_WorkingResult)
                m_WorkingResult = (int)PBC_ERROR_CODE.PBC_NETWORK_ERROR;

            // UserData is removed before the callback runs, so the callback sees the peer's data
            // without it, and the result is already stored by then.
            if (InData.ContainsKey("UserData")) 
            { 
                PBCReturnHandler Callback = (PBCReturnHandler)InData["UserData"];
                InData.Remove("UserData");

                Callback(InData, OutData);
            }

            // Set only after the callback returns, so the waiting IssueTo resumes after it.
            m_CMDReturnEvent.Set();
        }

        //throughed callback
        private void OnCmdReturn_NotifyTarget(Dictionary<string, object> InData, Dictionary<string, object> OutData)
        {
            // Used when nothing waits: no result is stored and no event is set, and data without
            // UserData is ignored.
            if (InData.ContainsKey("UserData"))
            {
                PBCReturnHandler Callback = (PBCReturnHandler)InData["UserData"];
                InData.Remove("UserData");

                Callback(InData, OutData);
            }
        }
        
    }//end of PBCCommandAssistant

    //about commands
    class PMSystemDefines
    {
        public PMSystemDefines() 
        {
           
        }

        //!< Lan Domain
        public static string PM_NOTIFICATION_DOMAIN_STATUS_CHANGE = "PM_Notification_Domain_Status_Changed";
        //!< Lan Domain
        public static string PM_LIVEDOMAIN_LAN = "LiveDomain_Lan";
        //!< Jingle Domain
        public static string PM_NOTIFICATION_JINGLEDOMAIN_STATUS_CHANGE = "PM_Notification_JingleDomain_Status_Changed";
        //!< Jingle Domain
        public static string PM_LIVEDOMAIN_JINGLE = "LiveDomain_Jingle";
        /// <summary>
        /// Name under which scan status reports reach OnBelongingsScanReport.
        /// </summary>
        public static string PM_NOTIFICATION_BELONGINGS_SCAN_STATUS = "PM_Notification_Belongings_Scan_Status";
        //!< Log file
        public static string PM_PLAYER_CONFIG_LOGFILE = "PM_Player_Config_LogFile";
    }
        
}
