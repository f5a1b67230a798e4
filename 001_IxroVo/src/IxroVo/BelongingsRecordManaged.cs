using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    /// <summary>
    /// The record's own allocation and the members kept on the managed side: the strings and the
    /// play arguments, which Copy carries over too.
    /// </summary>
    public sealed unsafe partial class BelongingsRecordManaged
    {
        private Dictionary<string, object> m_PlayArgsValue = new Dictionary<string, object>();

        public BelongingsRecordManaged()
        {
            m_pRecord = (BelongingsRecordWin_Export*)Marshal.AllocHGlobal(sizeof(BelongingsRecordWin_Export));
            *m_pRecord = default(BelongingsRecordWin_Export);
        }

        private void Dealloc()
        {
            if (m_pRecord != null)
            {
                Marshal.FreeHGlobal((IntPtr)m_pRecord);
                m_pRecord = null;
            }
        }

        private void CopyManagedMembers(BelongingsRecordManaged record)
        {
            m_PlayArgsValue = new Dictionary<string, object>(record.m_PlayArgsValue);
            m_Name = record.m_Name;
            m_Address = record.m_Address;
            m_Password = record.m_Password;
            m_OwnerID = record.m_OwnerID;
            jid = record.jid;
            m_DisplayVersionNumber = record.m_DisplayVersionNumber;
            m_Options = record.m_Options;
            serverType = record.serverType;
        }

        public string m_Name { get; set; } = "";
        public string m_Address { get; set; } = "";
        public string m_Password { get; set; } = "";
        public string m_OwnerID { get; set; } = "";
        public string jid { get; set; } = "";
        public string m_DisplayVersionNumber { get; set; } = "";
        public string m_Options { get; set; } = "";
        public string serverType { get; set; } = "";
    }
}
