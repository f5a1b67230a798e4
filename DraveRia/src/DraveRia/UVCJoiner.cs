/*
 * Holds one entry of a device list (TxItem) and a UVCJoiner that receives callbacks through
 * IPMPBCGUIDelegate. UVCJoiner keeps an int FeatureStatus and raises FeatureStatusChanged only
 * when the value really changes. It allows every feature to start and routes status changes for
 * "PM_Feature_Desktop" to a handler. It signals m_CMDReturnEvent when the PBC status callback
 * reports state 1004, so a thread waiting on that event is released.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using NSSModel;
using System.Security.Cryptography;

using System.Net.Sockets;
using System.Net.NetworkInformation;
using IxroVo;

namespace DraveRia
{
    /// <summary>
    /// This class represent a entry of the UVC Device list
    /// Each entry should contain a logical UVC Device
    /// </summary>
    public class TxItem
    {
        public UVCJoiner joiner;
        public BelongingsRecordManaged record;
        /// <summary>
        /// -1 means no device index has been assigned yet.
        /// </summary>
        public int UVCIndex;

        public TxItem()
        {
            this.isRtspCamera = false;
            this.joiner = null;
            this.record = null;
            this.UVCIndex = -1;
        }
        public String DeviceName { get; set; }
        public Boolean isRtspCamera { get; set; }
        /// <summary>
        /// Not set in the constructor, so it starts as false, as isRtspCamera is set explicitly.
        /// </summary>
        public Boolean isModeSwith { get; set; }
    }

    public class UVCJoiner : IPMPBCGUIDelegate
    {
        public PMPBCManaged JoinerPBC;
        /// <summary>
        /// AutoResetEvent releases one waiting thread per Set and then resets itself, so each 1004
        /// callback wakes at most one waiter.
        /// </summary>
        public AutoResetEvent m_CMDReturnEvent = new AutoResetEvent(false);
        public event FeatureStatusChangedEventHandler FeatureStatusChanged;

        /// <summary>
        /// Starts at 5 without raising FeatureStatusChanged; only later assignments through the
        /// property notify listeners.
        /// </summary>
        private int m_FeatureStatue = 5;
        public int FeatureStatus
        {
            get { return m_FeatureStatue; }
            // An equal value returns early with no event. The new value is stored before the event
            // is raised, so handlers that read FeatureStatus see the new value, with the old value
            // passed separately.
            set
            {
                if (m_FeatureStatue == value) return;
                int oldValue = m_FeatureStatue;
                m_FeatureStatue = value;
                if (FeatureStatusChanged != null)
                    FeatureStatusChanged(this, oldValue, value);
            }
        }

        public UVCJoiner()
        {
        }
        ~UVCJoiner()
        {
        }

        private void HandleScreenMirrorFeature(String FeatureName, Object FeatureHandle, int State, Dictionary<String, Object> Info)
        {

        }

        #region IPMPBCGUIDelegate Members

        bool IPMPBCGUIDelegate.CanFeatureStart(String FeatureName)
        {
            return true;
        }
        void IPMPBCGUIDelegate.BeforeFeatureStart(String FeatureName, Object FeatureHandle)
        {
        }

        /// <summary>
        /// Every call is logged with its State. Only the "PM_Feature_Desktop" feature is forwarded,
        /// and its handler has an empty body.
        /// </summary>
        void IPMPBCGUIDelegate.OnFeatureStatusChanged(String FeatureName, Object FeatureHandle, int State, Dictionary<String, Object> Info)
        {
            PMSystem.OutputDebugMessage("jdoe, ==================================> GUIDelegate.OnFeatureStatusChanged:{0} ", State);

            if (FeatureName == "PM_Feature_Desktop")
            {
                HandleScreenMirrorFeature(FeatureName, FeatureHandle, State, Info);
            }
        }

        void IPMPBCGUIDelegate.OnPBCStatusChanged(Object PBCHandle, int State, Dictionary<String, Object> Info)
        {
            // Any other State value is ignored, so waiters on m_CMDReturnEvent are released only
            // by 1004.
            if (State == 1004)
            {
                m_CMDReturnEvent.Set();
            }
        }
        #endregion
    }
}
