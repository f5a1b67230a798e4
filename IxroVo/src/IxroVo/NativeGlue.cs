using System;
using System.Collections.Generic;

// The members of IxroVo's managed classes that the native half (Module1*.cs) uses: the
// constructors from SDK export pointers, the holder fields its forwarders read, and the
// raise_ListenerEvent of the event holders. Their other members are in their own files.
namespace IxroVo
{
    public sealed unsafe partial class OperationManaged
    {
        private PMOperationWin_Export* m_pExport;

        public OperationManaged(PMOperationWin_Export* pExport)
        {
            // Only the pointer is kept, so the export must stay alive while this wrapper uses it.
            m_pExport = pExport;
        }
    }

    public sealed unsafe partial class NSInformWallCallbackManaged
    {
        private NSInformWallCallback_Export* m_pExport;

        public NSInformWallCallbackManaged(NSInformWallCallback_Export* pExport)
        {
            // Only the pointer is kept here too, so the export's owner keeps it alive.
            m_pExport = pExport;
        }
    }

    public sealed unsafe partial class PMJobManaged : IDisposable
    {
        private PMJobWin_Export* m_pExport;

        public PMJobManaged(PMJobWin_Export* pExport)
        {
            m_pExport = pExport;
        }

        /// <summary>
        /// Lets go of the native job, so that disposing this wrapper leaves the job alone.
        /// </summary>
        public void DeattachExport()
        {
            m_pExport = null;
        }

        /// <summary>
        /// Dispose only clears the pointer, the same as DeattachExport, so the native job is left
        /// to its owner. Calling it twice is allowed.
        /// </summary>
        public void Dispose()
        {
            m_pExport = null;
        }
    }

    public partial class CommandManaged { }

    public partial class ConferenceHostReturnCallManaged { }

    public partial class DataManaged
    {
        public event NotificationHandler ListenerEvent;

        /// <summary>
        /// Handlers run on the raising thread in the order they were added. An exception from one
        /// stops the rest.
        /// </summary>
        public void raise_ListenerEvent(Dictionary<string, object> theData)
        {
            // The delegate is copied first so that a handler removed on another thread between the
            // check and the call cannot leave a null to invoke.
            NotificationHandler handler = ListenerEvent;
            if (handler != null)
                handler(theData);
        }
    }

    public partial class ExecRequestManaged
    {
        public event ExecRequestHandler ListenerEvent;

        public void raise_ListenerEvent(OperationManaged Operation, bool bWait)
        {
            // This uses the same copy-then-check as DataManaged.raise_ListenerEvent.
            ExecRequestHandler handler = ListenerEvent;
            if (handler != null)
                handler(Operation, bWait);
        }
    }

    public partial class ExecuteEventManaged { }

    public partial class GUIEventManaged
    {
        public event OnReturnHandler ListenerEvent;

        public void raise_ListenerEvent(string EventName, Dictionary<string, object> InData)
        {
            // This uses the same copy-then-check as DataManaged.raise_ListenerEvent.
            OnReturnHandler handler = ListenerEvent;
            if (handler != null)
                handler(EventName, InData);
        }
    }

    public partial class IInformWallManaged
    {
        internal IInformWall m_InformWall;
    }

    public partial class IPMJobImplManaged
    {
        internal IPMJobImpl m_Impl;
    }

    public partial class JobEventManaged { }

    public partial class NSIWReturnCallManaged { }

    public partial class NotificationManaged
    {
        public event NotificationHandler ListenerEvent;

        public void raise_ListenerEvent(Dictionary<string, object> theData)
        {
            NotificationHandler handler = ListenerEvent;
            if (handler != null)
                handler(theData);
        }
    }

    public partial class PBCReturnCallManaged { }

    public partial class PMConferenceHostManaged { }

    public partial class PMConferenceObserverManaged
    {
        internal IPMConferenceObserver m_Observer;
    }

    public partial class PMGUIDisplayViewControllerManaged
    {
        internal IPMGUIDisplayViewController m_ViewController;
    }

    public partial class PMJobDelegateManaged
    {
        internal IPMJobDelegate m_GUIDelegate;
    }

    public partial class PMOperationExecutorManaged
    {
        internal IPMOperationExecutor m_Executor;
    }

    public partial class PMPBCGUIDelegateManaged
    {
        internal IPMPBCGUIDelegate m_GUIDelegate;
    }

    public partial class PropertyEventManaged
    {
        public event PropertyEventHandler ListenerEvent;

        public void raise_ListenerEvent(object oldValue, object newValue)
        {
            // This uses the same copy-then-check. The old and new values are passed as they come.
            PropertyEventHandler handler = ListenerEvent;
            if (handler != null)
                handler(oldValue, newValue);
        }
    }

    public partial class ReturnEventManaged
    {
        public event OnReturnHandler ListenerEvent;

        public void raise_ListenerEvent(string OperationName, Dictionary<string, object> InData)
        {
            OnReturnHandler handler = ListenerEvent;
            if (handler != null)
                handler(OperationName, InData);
        }
    }

    public partial class RtspPairingServiceWinManaged { }

    public partial class TaskStateManaged
    {
        public event TaskStateHandler ListenerEvent;

        public void raise_ListenerEvent(Dictionary<string, object> theData)
        {
            // This uses the same copy-then-check as DataManaged.raise_ListenerEvent.
            TaskStateHandler handler = ListenerEvent;
            if (handler != null)
                handler(theData);
        }
    }

    public partial class VirtualUVCNotificationManaged
    {
        public event VirtualUVCNotificationHandler ListenerEvent;

        public void raise_ListenerEvent(Dictionary<string, object> theData)
        {
            // This uses the same copy-then-check as DataManaged.raise_ListenerEvent.
            VirtualUVCNotificationHandler handler = ListenerEvent;
            if (handler != null)
                handler(theData);
        }
    }
}
