using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace IxroVo
{
    /// <summary>
    /// The record's own allocation and its string members, which live on the managed side.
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
