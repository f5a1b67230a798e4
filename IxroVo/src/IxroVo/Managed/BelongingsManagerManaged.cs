using System;
using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Finding receivers: scan and LAN-domain probe report through the notification
    /// "PM_Notification_Belongings_Scan_Status"; ProbeBelonging asks one address.
    /// </summary>
    public sealed partial class BelongingsManagerManaged
    {
        public void StartScanBelongings()
        {
            Sdk.StartScan();
        }

        public void StopScanBelongings()
        {
            Sdk.StopScan();
        }

        public bool StartProbeDomain(IntPtr DomainHandle)
        {
            return Sdk.StartProbeDomain(DomainHandle);
        }

        public void StopProbeDomain(IntPtr DomainHandle)
        {
            Sdk.StopProbeDomain(DomainHandle);
        }

        /// <summary>
        /// Fills the record from the receiver that answers at its address; false when none does.
        /// </summary>
        public bool ProbeBelonging(BelongingsRecordManaged Record)
        {
            Dictionary<string, object> found = Sdk.Probe(Record.m_Address);
            if (found == null)
                return false;

            Record.m_Name = (string)found["m_Name"];
            Record.m_DisplayVersionNumber = (string)found["m_DisplayVersionNumber"];
            Record.jid = (string)found["jid"];
            Record.serverType = (string)found["serverType"];
            Record.m_Version = (uint)found["m_Version"];
            Record.m_DeviceType = (int)found["m_DeviceType"];
            Record.m_SupportedFeatures = (uint)found["m_SupportedFeatures"];
            Record.m_UID = (IntPtr)found["m_UID"];
            Record.m_UIDLength = (int)found["m_UIDLength"];
            Record.m_MAC = (IntPtr)found["m_MAC"];
            Record.m_MACLength = (int)found["m_MACLength"];
            return true;
        }
    }
}
