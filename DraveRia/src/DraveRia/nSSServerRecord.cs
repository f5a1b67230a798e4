/*
 * Bundles a record with a server and a feature, and lets the record be swapped later for a
 * non-null one.
 */
using System.Net.Sockets;
using IxroVo;
using NSSModel;

namespace DraveRia
{
    class nSSServerRecord
    {
        public BelongingsRecordManaged m_Record;
        public NSSServer m_Server;

        public NSSFeature m_Feature;

        public nSSServerRecord(BelongingsRecordManaged record, NSSServer server, NSSFeature feature)
        {
            m_Record = record;
            m_Server = server;
            m_Feature = feature;
        }

        public void setCurrentRecord(BelongingsRecordManaged record)
        {
            // A null argument leaves the current record unchanged rather than clearing it.
            if (record == null) return;

            if (m_Record != null)
            {
                m_Record = null;
            }

            m_Record = record;
        }

    }
}
