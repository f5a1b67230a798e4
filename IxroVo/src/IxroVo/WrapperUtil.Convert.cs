using System;
using System.Collections.Generic;

namespace IxroVo
{
    /// <summary>
    /// Conversions of the native parameter types (32-bit layouts, see NativeTypes.cs) to managed values.
    /// </summary>
    public sealed unsafe partial class WrapperUtil
    {
        public static Dictionary<string, object> ConvertParamDict(am* inputMap)
        {
            Dictionary<string, object> dict = new Dictionary<string, object>();
            if (inputMap != null)
            {
                // The head node's parent link is the root; nil nodes end each branch.
                byte* head = (byte*)*(int*)inputMap;
                AddTreeNodes(dict, (byte*)*(int*)(head + 4));
            }
            return dict;
        }

        public static Dictionary<string, object> ConvertParamDict(ParameterMap* inputMap)
        {
            return ConvertParamDict((am*)inputMap);
        }

        private static void AddTreeNodes(Dictionary<string, object> dict, byte* node)
        {
            // Node: left, parent, right links, color and isnil bytes at 12/13, the key string
            // at 16 and its Obj at 40.
            while (node[13] == 0)
            {
                AddTreeNodes(dict, (byte*)*(int*)node);
                dict[ConvertString(Module1.StringPtr((std.aj*)(node + 16)))] = ConvertObject((Obj*)(node + 40));
                node = (byte*)*(int*)(node + 8);
            }
        }

        public static string ConvertString(sbyte* str)
        {
            return str == null ? string.Empty : new string(str);
        }

        public static object ConvertObject(Obj* obj)
        {
            byte* value = (byte*)obj + 8;
            switch ((ObjType)obj->m_Type)
            {
                case ObjType.Int: return *(int*)value;
                case ObjType.UInt: return *(uint*)value;
                case ObjType.Bool: return *value != 0;
                case ObjType.Double: return *(double*)value;
                case ObjType.Int64: return *(long*)value;
                case ObjType.String: return ConvertString((sbyte*)*(int*)value);
                case ObjType.Handle: return new IntPtr(*(int*)value);
                case ObjType.List: return ConvertParamList((ParamList*)*(int*)value);
                default: return null;
            }
        }
    }
}
