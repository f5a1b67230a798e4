using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using IxroVo;

/// <summary>
/// Module1 functions that are called but were not decompiled with the rest: allocation, the
/// CRT helpers, and the std members of the ParamMap tree, the map&lt;uint&gt;, the Obj values and
/// their vectors. Same 32-bit layouts as the rest of Module1.
/// </summary>
internal partial class Module1
{
    internal unsafe static void* @new(uint _Size)
    {
        return Marshal.AllocHGlobal((IntPtr)(long)_Size).ToPointer();
    }

    internal unsafe static void delete(void* _Ptr, uint _Size)
    {
        Marshal.FreeHGlobal((IntPtr)_Ptr);
    }

    /// <summary>
    /// Frees a block from AllocateRaw/AllocateChars: 4096 bytes or more came from AllocateAligned,
    /// which keeps the raw pointer just before the block.
    /// </summary>
    internal unsafe static void DeallocateBytes(void* _Ptr, uint _Bytes)
    {
        if (_Bytes >= 4096u)
        {
            _Ptr = (void*)*(int*)((byte*)_Ptr - 4);
        }
        delete(_Ptr, _Bytes);
    }

    internal unsafe static void __ExceptionPtrDestroy(std.exception_ptr* _Ptr)
    {
        *(long*)_Ptr = 0;
    }

    internal unsafe static void __ExceptionPtrCopy(std.exception_ptr* _Dest, std.exception_ptr* _Src)
    {
        *(long*)_Dest = *(long*)_Src;
    }

    internal static void _invalid_parameter_noinfo_noreturn()
    {
        throw new InvalidOperationException("Invalid parameter passed to a C runtime function.");
    }

    internal static void bft()
    {
        throw new InvalidOperationException("map/set<T> too long");
    }

    internal unsafe static int _atexit_m(delegate*<void> _Func)
    {
        IntPtr func = (IntPtr)_Func;
        AppDomain.CurrentDomain.ProcessExit += delegate { ((delegate*<void>)func)(); };
        return 0;
    }

    /// <summary>
    /// The module keeps no native static objects of its own, so there is nothing to construct
    /// (bra) or to destroy at exit (coe).
    /// </summary>
    internal static void bra()
    {
    }

    internal static void coe()
    {
    }

    /// <summary>
    /// ParamMap _Tidy: frees every node, then the head.
    /// </summary>
    internal unsafe static void bcg(std.cf* h, std.cg* _Al)
    {
        std.cz* head = (std.cz*)*(int*)h;
        EraseSubtree(h, _Al, (std.cz*)*(int*)((byte*)head + 4));
        FreeTreeNode(_Al, head);
    }

    /// <summary>
    /// Frees one ParamMap node after destroying its key string (16) and its Obj (40).
    /// </summary>
    internal unsafe static void bdk(std.cg* _Al, std.cz* _Ptr)
    {
        byte* key = (byte*)_Ptr + 16;
        uint capacity = *(uint*)(key + 20);
        if (capacity >= 16u)
        {
            DeallocateBytes((void*)*(int*)key, capacity + 1u);
        }
        DestroyObj((Obj*)((byte*)_Ptr + 40));
        FreeTreeNode(_Al, _Ptr);
    }

    /// <summary>
    /// map&lt;uint&gt; _Tidy: frees every node, then the head.
    /// </summary>
    internal unsafe static void bhf(std.ff* h, std.fg* _Al)
    {
        std.fe* head = (std.fe*)*(int*)h;
        _Erase(h, _Al, (std.fe*)*(int*)((byte*)head + 4));
        _Deallocate(_Al, head);
    }

    /// <summary>
    /// map&lt;uint&gt; find: the lower bound of the key if it holds the key, else the head.
    /// </summary>
    internal unsafe static std.fe* bhe(std.fc* h, uint* _Keyval)
    {
        std.fe* head = (std.fe*)*(int*)h;
        std.fe* bound = head;
        std.fe* node = (std.fe*)*(int*)((byte*)head + 4);
        while (*((byte*)node + 13) == 0)
        {
            if (_Lt(_Getcomp(h), (uint*)((byte*)node + 16), _Keyval))
            {
                node = (std.fe*)*(int*)((byte*)node + 8);
            }
            else
            {
                bound = node;
                node = (std.fe*)*(int*)node;
            }
        }
        return _Kfn(h, bound, _Keyval) ? bound : head;
    }

    /// <summary>
    /// Tree iterator ++: the leftmost node of the right subtree, else the first ancestor reached
    /// from a left child.
    /// </summary>
    internal unsafe static void bgx(std.ev* h)
    {
        byte* node = (byte*)*(int*)h;
        byte* next = (byte*)*(int*)(node + 8);
        if (next[13] == 0)
        {
            while (((byte*)*(int*)next)[13] == 0)
            {
                next = (byte*)*(int*)next;
            }
        }
        else
        {
            while ((next = (byte*)*(int*)(node + 4))[13] == 0 && node == (byte*)*(int*)(next + 8))
            {
                node = next;
            }
        }
        *(int*)h = (int)next;
    }

    /// <summary>
    /// Allocates set&lt;Obj&gt; nodes of 40 bytes.
    /// </summary>
    internal unsafe static int cbl(int _Al, uint _Count)
    {
        return (int)AllocateRaw(107374182u < _Count ? uint.MaxValue : _Count * 40u);
    }

    /// <summary>
    /// char_traits compare: bytes as unsigned, then the shorter string first.
    /// </summary>
    internal unsafe static int cgf(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        uint count = _Left_size < _Right_size ? _Left_size : _Right_size;
        for (uint i = 0; i < count; i++)
        {
            if (_Left[i] != _Right[i])
            {
                return (byte)_Left[i] < (byte)_Right[i] ? -1 : 1;
            }
        }
        return _Left_size < _Right_size ? -1 : (_Left_size > _Right_size ? 1 : 0);
    }

    /// <summary>
    /// vector&lt;NSInformViewInform*&gt; _Tidy: frees the buffer and empties the vector.
    /// </summary>
    internal unsafe static void cme(std.InformViewVector* h)
    {
        int first = *(int*)h;
        if (first != 0)
        {
            DeallocateBytes((void*)first, (uint)(*(int*)((byte*)h + 8) - first));
            *(int*)h = 0;
            *(int*)((byte*)h + 4) = 0;
            *(int*)((byte*)h + 8) = 0;
        }
    }

    /// <summary>
    /// ParamList _Tidy: destroys the items, frees the buffer and empties the vector.
    /// </summary>
    internal unsafe static void coq(std.ItemVector* h)
    {
        int first = *(int*)h;
        if (first != 0)
        {
            cem((std.aav*)h);
            DeallocateBytes((void*)first, (uint)(*(int*)((byte*)h + 8) - first));
            *(int*)h = 0;
            *(int*)((byte*)h + 4) = 0;
            *(int*)((byte*)h + 8) = 0;
        }
    }

    internal unsafe static void coq(uint _First)
    {
        delete((void*)_First, 0u);
    }

    /// <summary>
    /// Constructs the item at the end; the vector has room (ItemVector and ItemBackout share the
    /// first and last words).
    /// </summary>
    internal unsafe static void coj(std.ItemVector* h, std.Item* _Val)
    {
        EmplaceBack((std.ItemBackout*)h, _Val);
    }

    /// <summary>
    /// Constructs the item at _Where in a grown buffer, moves the others around it and frees the
    /// old buffer.
    /// </summary>
    internal unsafe static void coy(std.ItemVector* h, uint _Where, std.Item* _Val)
    {
        int first = *(int*)h;
        int last = *(int*)((byte*)h + 4);
        uint size = (uint)((last - first) / 24);
        if (size == MaxSize(h))
        {
            throw new InvalidOperationException("vector<T> too long");
        }
        uint capacity = CalculateGrowth(h, size + 1u);
        std.Item* buffer = Allocate((std.ItemAllocator*)h, capacity);
        std.Item* at = (std.Item*)((byte*)buffer + ((int)_Where - first));
        dea(at, _Val);
        UninitializedMove(h, (std.Item*)first, (std.Item*)_Where, buffer);
        UninitializedMove(h, (std.Item*)_Where, (std.Item*)last, (std.Item*)((byte*)at + 24));
        coq(h);
        *(int*)h = (int)buffer;
        *(int*)((byte*)h + 4) = (int)buffer + (int)(size + 1u) * 24;
        *(int*)((byte*)h + 8) = (int)buffer + (int)capacity * 24;
    }

    internal unsafe static std.Item* cpp(std.Item* _First, std.Item* _Last, std.Item* _Dest, std.ItemAllocator* _Al)
    {
        return cpr(_First, _Last, _Dest, _Al);
    }

    internal unsafe static std.Item* cpr(std.Item* _First, std.Item* _Last, std.Item* _Dest, std.ItemAllocator* _Al)
    {
        for (; _First != _Last; _First = (std.Item*)((byte*)_First + 24), _Dest = (std.Item*)((byte*)_Dest + 24))
        {
            dea(_Dest, _First);
        }
        return _Dest;
    }

    internal unsafe static void dea(int _Ptr, std.Item* _Val)
    {
        dea((std.Item*)_Ptr, _Val);
    }

    internal unsafe static void dea(std.Item* _Ptr, std.Item* _Val)
    {
        CopyConstructObj((Obj*)_Ptr, (Obj*)_Val);
    }

    /// <summary>
    /// Obj destructor: frees the chars of a string or the ParamList it owns.
    /// </summary>
    internal unsafe static void DestroyObj(Obj* h)
    {
        int owned = *(int*)((byte*)h + 8);
        if (h->m_Type == (int)ObjType.String && owned != 0)
        {
            DeallocateBytes((void*)owned, (uint)*(int*)((byte*)h + 4) + 1u);
        }
        else if (h->m_Type == (int)ObjType.List && owned != 0)
        {
            coq((std.ItemVector*)owned);
            delete((void*)owned, 12u);
        }
        h->m_Type = (int)ObjType.None;
    }

    /// <summary>
    /// Obj copy constructor: a string or a ParamList is copied, not shared.
    /// </summary>
    internal unsafe static void CopyConstructObj(Obj* h, Obj* _Right)
    {
        Buffer.MemoryCopy(_Right, h, 24, 24);
        int owned = *(int*)((byte*)_Right + 8);
        if (h->m_Type == (int)ObjType.String && owned != 0)
        {
            uint bytes = (uint)*(int*)((byte*)_Right + 4) + 1u;
            sbyte* chars = AllocateChars(null, bytes);
            Buffer.MemoryCopy((void*)owned, chars, bytes, bytes);
            *(int*)((byte*)h + 8) = (int)chars;
        }
        else if (h->m_Type == (int)ObjType.List && owned != 0)
        {
            std.ItemVector* list = ConstructItemVector((std.ItemVector*)@new(12u));
            for (int item = *(int*)owned; item != *(int*)((byte*)owned + 4); item += 24)
            {
                PushBack(list, (std.Item*)item);
            }
            *(int*)((byte*)h + 8) = (int)list;
        }
    }

    /// <summary>
    /// Obj operator&lt;: by type first, then by value (strings as char_traits compare, lists
    /// item by item).
    /// </summary>
    internal unsafe static bool ObjLess(Obj* _Left, Obj* _Right)
    {
        if (_Left->m_Type != _Right->m_Type)
        {
            return _Left->m_Type < _Right->m_Type;
        }
        byte* left = (byte*)_Left + 8;
        byte* right = (byte*)_Right + 8;
        switch ((ObjType)_Left->m_Type)
        {
            case ObjType.Int: return *(int*)left < *(int*)right;
            case ObjType.Double: return *(double*)left < *(double*)right;
            case ObjType.Int64: return *(long*)left < *(long*)right;
            case ObjType.String:
                return cgf((sbyte*)*(int*)left, (uint)*(int*)((byte*)_Left + 4), (sbyte*)*(int*)right, (uint)*(int*)((byte*)_Right + 4)) < 0;
            case ObjType.List:
                int l = *(int*)left, r = *(int*)right;
                int li = *(int*)l, ri = *(int*)r;
                for (; li != *(int*)(l + 4) && ri != *(int*)(r + 4); li += 24, ri += 24)
                {
                    if (ObjLess((Obj*)li, (Obj*)ri)) return true;
                    if (ObjLess((Obj*)ri, (Obj*)li)) return false;
                }
                return li == *(int*)(l + 4) && ri != *(int*)(r + 4);
            case ObjType.None: return false;
            default: return *(uint*)left < *(uint*)right;
        }
    }

    /// <summary>
    /// Writes one log line: its severity, then the text.
    /// </summary>
    internal unsafe static void OutputLogMessage(int severity, sbyte* message)
    {
        Trace.WriteLine(new string(message), "IxroVo[" + severity + "]");
    }
}
