using System.Runtime.InteropServices;

// The native value types of the wrapper's native half (Module1*.cs), with the 32-bit MSVC sizes
// its pointer code assumes. Module1 reaches their contents by offset.
namespace IxroVo
{
    /// <summary>std::map&lt;std::string, Obj&gt; (ParamMap): head node pointer, size.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct am { }

    /// <summary>The same ParamMap under the name the listeners of Module1.4 give it.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ParameterMap { }

    /// <summary>std::vector&lt;Obj&gt;: first, last, end of storage.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct ParamList { }

    /// <summary>
    /// A parameter value: its ObjType at 0, a length at 4 (strings), the value at 8 (a scalar, or a
    /// 32-bit pointer to the chars, the ParamMap or the ParamList it owns).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)]
    public struct Obj
    {
        public int m_Type;
    }

    public enum ObjType : int
    {
        None = 0,
        Int = 1,
        UInt = 2,
        Bool = 3,
        Double = 4,
        Int64 = 5,
        String = 6,
        Handle = 7,
        Map = 8,
        List = 9,
    }
}
