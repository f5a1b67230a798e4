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
        /// <summary>
        /// Every member starts empty rather than null, and Copy replaces them all.
        /// </summary>
        private Dictionary<string, object> m_PlayArgsValue = new Dictionary<string, object>();
        private string m_NameValue = "";
        private string m_AddressValue = "";
        private string m_PasswordValue = "";
        private string m_OwnerIDValue = "";
        private string jidValue = "";
        private string m_DisplayVersionNumberValue = "";
        private string m_OptionsValue = "";
        private string serverTypeValue = "";

        public BelongingsRecordManaged()
        {
            // AllocHGlobal does not clear memory, so the record is zeroed next, before any field
            // is read.
            m_pRecord = (BelongingsRecordWin_Export*)Marshal.AllocHGlobal(sizeof(BelongingsRecordWin_Export));
            *m_pRecord = default(BelongingsRecordWin_Export);
        }

        private void Dealloc()
        {
            // The null check and the reset to null make a second call do nothing.
            if (m_pRecord != null)
            {
                Marshal.FreeHGlobal((IntPtr)m_pRecord);
                m_pRecord = null;
            }
        }

        private void CopyManagedMembers(BelongingsRecordManaged record)
        {
            // A new dictionary, so adding to one record's play arguments does not change the
            // other's; the values themselves are shared.
            m_PlayArgsValue = new Dictionary<string, object>(record.m_PlayArgsValue);
            // Strings are immutable, so copying the reference is enough.
            m_Name = record.m_Name;
            m_Address = record.m_Address;
            m_Password = record.m_Password;
            m_OwnerID = record.m_OwnerID;
            jid = record.jid;
            m_DisplayVersionNumber = record.m_DisplayVersionNumber;
            m_Options = record.m_Options;
            serverType = record.serverType;
        }

        public string m_Name
        {
            get { return m_NameValue; }
            set { m_NameValue = value; }
        }
        public string m_Address
        {
            get { return m_AddressValue; }
            set { m_AddressValue = value; }
        }
        public string m_Password
        {
            get { return m_PasswordValue; }
            set { m_PasswordValue = value; }
        }
        public string m_OwnerID
        {
            get { return m_OwnerIDValue; }
            set { m_OwnerIDValue = value; }
        }
        public string jid
        {
            get { return jidValue; }
            set { jidValue = value; }
        }
        public string m_DisplayVersionNumber
        {
            get { return m_DisplayVersionNumberValue; }
            set { m_DisplayVersionNumberValue = value; }
        }
        public string m_Options
        {
            get { return m_OptionsValue; }
            set { m_OptionsValue = value; }
        }
        public string serverType
        {
            get { return serverTypeValue; }
            set { serverTypeValue = value; }
        }
    }
}
