/*
 * Holds four static, writable name strings; the public constructor creates instances that carry no
 * state of their own.
 */
using System;

namespace DraveRia
{
    class CustomerInfo
    {
        public CustomerInfo() { }
        public static String m_NssProductionName = "SynCast";
        public static String m_PriorityName = "ViewSync3";
        public static String m_ProductionName = "AutoProject Key";
        public static String m_DriveLabel = "AutoProject";
    }
}
