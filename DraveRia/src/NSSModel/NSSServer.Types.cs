/*
 * Callback delegates, state enums for connection, control mode, features and full screen, and an
 * observer for belongings scans. The GUI-thread delegates carry a feature name and an untyped
 * feature handle, plus an info dictionary when a feature starts running; the status-change
 * handlers pass old and new values as int, not as these enums.
 */
namespace NSSModel
{
    using System;
    using System.Collections.Generic;
    using IxroVo;
    using ThreadMessaging;
    using ThreadMessaging.Messages;

    /// <summary>
    /// The ref parameter lets a handler set or replace the feature bound to the incoming ID, and
    /// the caller sees that change.
    /// </summary>
    public delegate void FeatureIncomingEventHandler(Object Sender, NSSFeature.FeatureID id, ref NSSFeature bindingFeature);
    public delegate void SetFullScreenContextInGUIThread();
    public delegate void SetFullScreenStoppingContextInGUIThread();
    public delegate void SetFeatureRunningContextInGUIThread(String FeatureName, Object hFeature, Dictionary<string, Object> info);
    public delegate void SetFeatureSuspendContextInGUIThread(String FeatureName, Object hFeature);
    public delegate void SetFeatureStoppedContextInGUIThread(String FeatureName, Object hFeature);
    public delegate void FeatureStatusChangedEventHandler(Object theServer, int oldValue, int newValue);
    public delegate void FullScreenStatusChangedEventHandler(Object theServer, int oldValue, int newValue);

    public enum ConnectionState
    {
        kNSSServer_In = 0,
        kNSSServer_Out,
        kNSSServer_LoginProgress,
        kNSSServer_LogoutProgress
    };

    public enum ControlMode
    {
        kNSSServer_Mode_Basic = 0,
        kNSSServer_Mode_ConferenceControl
    };

    public enum FeatureState
    {
        kNSSServer_FeatureState_Init = 0,
        kNSSServer_FeatureState_Preparing,
        kNSSServer_FeatureState_Running,
        kNSSServer_FeatureState_Suspend,
        kNSSServer_FeatureState_Stopping,
        /// <summary>
        /// None comes last, so a default FeatureState is Init, not None.
        /// </summary>
        kNSSServer_FeatureState_None
    };

    public enum FullScreenState
    {
        kNSSServer_FullScreenStatus_Nomal = 0,
        kNSSServer_FullScreenStatus_Full
    };

    /// <summary>
    /// Receives a scan status code and each record as it is discovered or removed.
    /// </summary>
    public interface BelongingsScanObserver
    {
        void OnScanEvent(Int32 status);
        void addDiscoverBelongingRecord(BelongingsRecordManaged record);
        void delDiscoverBelongingRecord(BelongingsRecordManaged record);
    };

}
