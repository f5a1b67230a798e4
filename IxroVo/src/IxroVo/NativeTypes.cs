using System.Runtime.InteropServices;

// The native value types of the wrapper's native half (Module1*.cs): std template instances, gcroot
// slots, parameter values and the native wrapper and listener classes, with the 32-bit MSVC sizes
// its pointer code assumes (4-byte pointers). Module1 reaches their contents by offset. Types with
// no size hold no data of their own (allocators, compare objects, tags).
namespace std
{
    /// <summary>std::exception_ptr</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct exception_ptr { }
    public struct _Container_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct _Container_base12 { }
    public struct _Iterator_base0 { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct _Iterator_base12 { }
    public struct _Fake_allocator { }
    public struct _Fake_proxy_ptr_impl { }
    public struct _Equal_allocators { }
    public struct _One_then_variadic_args_t { }
    public struct _Zero_then_variadic_args_t { }
    public struct _Exact_args_t { }
    public struct piecewise_construct_t { }
    public struct NonscalarPtrTag { }
    public struct IteratorCategory { }
    /// <summary>std::string</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct aj { }
    /// <summary>the string's allocator base (holds its _String_val)</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ca { }
    /// <summary>allocator&lt;char&gt;</summary>
    public struct cj { }
    /// <summary>std::wstring</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ak { }
    /// <summary>the wstring's _String_val</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct cd { }
    /// <summary>allocator&lt;wchar_t&gt;</summary>
    public struct cn { }
    public struct br { }
    /// <summary>pair&lt;const string, Obj&gt;, the ParamMap value</summary>
    [StructLayout(LayoutKind.Sequential, Size = 48)] public struct db { }
    /// <summary>the ParamMap tree: head node, size</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct bt { }
    /// <summary>the same tree, other instantiation</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct bs { }
    /// <summary>the tree's _Tree_val</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct cf { }
    /// <summary>compressed pair of compare and _Tree_val</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct cv { }
    /// <summary>compressed pair of allocator and _Tree_val</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct ck { }
    /// <summary>the ParamMap node allocator</summary>
    public struct cg { }
    /// <summary>less&lt;string&gt;</summary>
    public struct ch { }
    /// <summary>ParamMap tree node: links at 0/4/8, color 12, isnil 13, pair&lt;string, Obj&gt; at 16</summary>
    [StructLayout(LayoutKind.Sequential, Size = 64)] public struct cz { }
    /// <summary>std::map&lt;uint, 4-byte value&gt;: head node, size</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fc { }
    /// <summary>its _Tree_val</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct ff { }
    /// <summary>compressed pair of allocator and _Tree_val</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fi { }
    /// <summary>compressed pair of compare and the pair above</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fk { }
    /// <summary>a list or set of the same nodes</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct et { }
    /// <summary>map node: links at 0/4/8, color 12, isnil 13, key 16, value 20</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct fe { }
    /// <summary>pair&lt;const uint, value&gt;</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fa { }
    /// <summary>pair&lt;node*, bool&gt;</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fj { }
    /// <summary>node holder: allocator, node</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fl { }
    /// <summary>node holder</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fm { }
    /// <summary>node holder</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct fo { }
    /// <summary>the map node allocator</summary>
    public struct fg { }
    /// <summary>less&lt;uint&gt;</summary>
    public struct fh { }
    /// <summary>map iterator (node pointer)</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct eu { }
    /// <summary>iterator base (node pointer)</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ev { }
    /// <summary>const map iterator (node pointer)</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct fb { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct fn { }
    /// <summary>tuple of one pointer</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct fr { }
    /// <summary>tuple of one pointer</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ft { }
    /// <summary>allocator of the set&lt;Obj&gt; nodes</summary>
    public struct aaa { }
    /// <summary>less&lt;Obj&gt;</summary>
    public struct aab { }
    /// <summary>ParamMap node holder: allocator, node</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct aak { }
    /// <summary>set&lt;Obj&gt; node holder: allocator, node</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct aam { }
    /// <summary>tuple&lt;Obj*&gt;</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct aas { }
    /// <summary>tuple&lt;string*&gt;</summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct aau { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct aay { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct aaz { }
    /// <summary>backout range of Obj: first, last, allocator</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct aav { }
    /// <summary>set&lt;Obj&gt; value</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct zr { }
    /// <summary>allocator&lt;Obj&gt;</summary>
    public struct zw { }
    /// <summary>set&lt;Obj&gt; tree node: links, color, isnil, Obj at 16</summary>
    [StructLayout(LayoutKind.Sequential, Size = 40)] public struct zy { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct zz { }
    /// <summary>ParamList element (an Obj)</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct Item { }
    public struct ItemAllocator { }
    /// <summary>first, last, allocator</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ItemBackout { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct ItemBuffer { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ItemPair { }
    /// <summary>first, last, end</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ItemValues { }
    /// <summary>first, last, end</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct ItemVector { }
    public struct InformViewAllocator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct InformViewConstIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 4)] public struct InformViewIterator { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct InformViewPair { }
    /// <summary>first, last, end</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct InformViewValues { }
    /// <summary>vector&lt;NSInformViewInform*&gt;: first, last, end</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct InformViewVector { }
    /// <summary>The string's _String_val: the inline buffer or pointer (_Bx), size at 16, capacity at 20.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 24)] public struct ce
    {
        [StructLayout(LayoutKind.Sequential, Size = 16)] public struct _Bxty { }
    }
}

// gcroot<T> slots: the 32-bit GCHandle of the managed target, each slot type its own target.
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct gd { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct ec { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct ed { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct ee { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct ez { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct gl { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct gm { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct gn { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct go { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct gp { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct gq { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct hd { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct he { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct ho { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct aba { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abi { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abj { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abr { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abs { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abt { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abu { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct abv { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct GUIEventHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct TaskStateHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct PropertyEventHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct PropertyManagerHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct ReturnCallHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct RectHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct InformWallHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct RtspPairingServiceHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct VirtualUVCControllerHandle { }
[StructLayout(LayoutKind.Sequential, Size = 4)] public struct VirtualUVCNotificationHandle { }

namespace IxroVo
{

    /// <summary>std::map&lt;std::string, Obj&gt; (ParamMap): head node pointer, size.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct am { }

    /// <summary>The same ParamMap under the name the listeners of Module1.InformWall.cs give it.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct ParameterMap { }

    /// <summary>std::vector&lt;Obj&gt;: first, last, end of storage.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct ParamList { }

    /// <summary>
    /// A parameter value: its ObjType at 0, a length at 4 (strings), the value at 8 (a scalar, or a
    /// 32-bit pointer to the chars or the ParamList it owns).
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
        List = 8,
    }

    /// <summary>vector&lt;NSInformViewInform*&gt;: first, last, end.</summary>
    [StructLayout(LayoutKind.Sequential, Size = 12)]
    public struct InformViewList { }

    public struct NSInformViewInform { }

    // IxroVo's native wrapper and listener classes: a 4-byte vptr, then the gcroot slot of their
    // managed holder (OPDefsManaged has its slot at 8).
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct PMConferenceObserverWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct PMGUIDisplayViewControllerWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct PMJobDelegateWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct PMJobImplWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct PMPBCGUIDelegateWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OPExecutorWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct IInformWallWrapper { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct DataListener { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct NotificationListener { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct GUIEventListener { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct TaskStateListener { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct PropertyObserver { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct VirtualUVCNotificationListener { }
    [StructLayout(LayoutKind.Sequential, Size = 8)] public struct OPExecutorManaged { }
    [StructLayout(LayoutKind.Sequential, Size = 12)] public struct OPDefsManaged { }
}
