using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// An operation of the player, run by the executor it was handed to.
    /// </summary>
    public sealed partial class OperationManaged
    {
        private string m_Name;
        private Action<Dictionary<string, object>, Dictionary<string, object>> m_Body;

        internal OperationManaged(string Name, Action<Dictionary<string, object>, Dictionary<string, object>> Body)
        {
            m_Name = Name;
            m_Body = Body;
        }

        /// <summary>
        /// True when the operation has no body here and runs in an executor of its own.
        /// </summary>
        public bool DoesExecutorDef()
        {
            return m_Body == null;
        }

        public string GetOperationName()
        {
            return m_Name;
        }

        public void ExecOperation()
        {
            m_Body(new Dictionary<string, object>(), new Dictionary<string, object>());
        }

        /// <summary>
        /// OutData is made when it is null and filled by the operation.
        /// </summary>
        public void ExecOperation(Dictionary<string, object> InData, ref Dictionary<string, object> OutData)
        {
            if (OutData == null)
                OutData = new Dictionary<string, object>();
            m_Body(InData, OutData);
        }
    }
}
