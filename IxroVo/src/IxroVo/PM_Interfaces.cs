using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// Called back for a job issued to the peer: InData holds "ErrorCode" (int, a missing key means 0).
    /// </summary>
    public delegate void JobEventHandler(Dictionary<string, object> InData, Dictionary<string, object> OutData);

    /// <summary>
    /// Runs an operation handed to a registered executor; bWait tells whether the issuer waits for it.
    /// </summary>
    public delegate void ExecRequestHandler(OperationManaged Operation, bool bWait);

    /// <summary>
    /// Feature and PBC state changes of a connection. States are PMState numbers (1002 running,
    /// 1004 stopped, 1005 paused); handles are boxed IntPtr values.
    /// </summary>
    public interface IPMPBCGUIDelegate
    {
        bool CanFeatureStart(string FeatureName);
        void BeforeFeatureStart(string FeatureName, object FeatureHandle);
        void OnFeatureStatusChanged(string FeatureName, object FeatureHandle, int State, Dictionary<string, object> Info);
        void OnPBCStatusChanged(object PBCHandle, int State, Dictionary<string, object> Info);
    }

    public interface IPMGUIDisplayViewController
    {
        bool ChangeDisplayMode(int NewModeID);
        bool ChangeAppearance(int ViewID, Dictionary<string, object> Info);
        /// <summary>The handle is passed on only when true is returned and it is a boxed IntPtr.</summary>
        bool AcquireDisplayView(int ViewID, ref object ViewHandle);
        void ReleaseDisplayView(int ViewID);
        int GetDisplayMode();
    }

    public interface IInformWall
    {
        IntPtr GetWallWindowHandle();
        void LayoutDidChanged(int type);
        void ViewAcquired(NSInformViewInformManaged viewInform);
        void ViewRelease(NSInformViewInformManaged viewInform);
        void ViewAppearanceChanged(NSInformViewInformManaged viewInform);
        NSRectManaged GetWallRect();
        void SetCallback(NSInformWallCallbackManaged callback);
    }

    // The callback interfaces whose native wrappers (Module1) forward to them.
    public interface IPMConferenceObserver
    {
        void OnStatusChange(uint State, Dictionary<string, object> Info);
    }

    public interface IPMJobDelegate
    {
        bool OnNewJob(string JobName, PMJobManaged Job);
    }

    public interface IPMJobImpl
    {
        void DoJob(Dictionary<string, object> JobParameters);
        void OnTimeOut(uint cms);
    }

    public interface IPMOperationExecutor
    {
        bool ExecOperation(OperationManaged Operation, bool bWait);
        bool SetOperation(OperationManaged Operation, uint BindingID);
        bool RemoveOperation(uint BindingID);
    }
}
