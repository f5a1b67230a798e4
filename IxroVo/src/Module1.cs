/*
 * Implements, as static functions over raw memory, the native-side helpers that the job and data
 * wrappers use. It covers four things: reading the 32-bit string layout, sized and 32-byte-aligned
 * allocation, two node-based trees (64-byte and 24-byte nodes) whose head sentinel links to
 * itself, and GCHandle-backed roots that let native structures hold managed objects. The construct
 * helpers install a head from CreateTreeHead or CreateMapHead before any other use, and ClearTree
 * plus SwapTree give assignment its move behaviour. Each root follows Alloc on construct, retarget
 * on assign and Free on destroy. JobImplDoJob, JobImplOnTimeOut and ListenerOnData turn native
 * calls into managed calls. Pointers are stored and compared as 32-bit ints, so every offset
 * assumes 4-byte pointers.
 */
using IxroVo;
using std;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
    /// <summary>
    /// Placement form: returns _Where unchanged and allocates nothing; _Size is ignored.
    /// </summary>
    internal static unsafe void* @new(uint _Size, void* _Where) { return _Where; }

    /// <summary>
    /// 예외 포인터를 파괴합니다.
    /// </summary>
    /// <param name="self">예외 포인터입니다.</param>
    internal static unsafe void DestroyExceptionPtr(exception_ptr* self) { __ExceptionPtrDestroy(self); }

    /// <summary>
    /// 예외 포인터에 할당연산자를 적용시킵니다.
    /// </summary>
    /// <param name="self">예외 포인터입니다.</param>
    /// <param name="_Rhs">예외 포인터입니다.</param>
    [SpecialName]
    internal static unsafe exception_ptr* AssignExceptionPtr(exception_ptr* self, exception_ptr* _Rhs)
    {
        // Copies through __ExceptionPtrCopy, then returns self so the result can be chained like
        // an assignment expression.
        __ExceptionPtrCopy(self, _Rhs);
        return self;
    }

    /// <summary>
    /// 최대 크기를 반환합니다.
    /// </summary>
    /// <returns>int로 캐스팅된 최대 크기를 반환합니다.</returns>
    internal static int GetMaxInt() { return int.MaxValue; }

    /// <summary>
    /// 카운트를 반환합니다.
    /// </summary>
    internal static uint PassCount(uint _Count) { return _Count; }

    /// <summary>
    /// 랩퍼 뉴.
    /// </summary>
    internal static unsafe void* NewBytes(uint _Bytes) { return @new(_Bytes); }

    internal static unsafe void ContainerBaseNoOp(_Container_base0* self) { }

    /// <summary>
    /// Copies the parent's first word into the iterator's first word, or writes zero when _Parent
    /// is null, so an iterator without a container carries a zero link.
    /// </summary>
    internal static unsafe void AdoptIterator(_Iterator_base12* self, _Container_base12* _Parent)
    {
        if (null == _Parent) 
        { 
            *(int*)self = 0; 
        }
        else 
        { 
            *(int*)self = *(int*)_Parent; 
        }
    }

    /// <summary>
    /// Returns self without touching allocator or container; ReleaseFakeProxy is the matching
    /// no-op.
    /// </summary>
    internal static unsafe _Fake_proxy_ptr_impl* ConstructFakeProxy(_Fake_proxy_ptr_impl* self, _Fake_allocator* allocator, _Container_base0* container) { return self; }

    internal static unsafe void ReleaseFakeProxy(_Fake_proxy_ptr_impl* self) { }

    [SpecialName]
    internal static unsafe br* AssignBr(br* self, br* other) { return self; }

    /// <summary>
    /// The 8-byte object is a head pointer at offset 0 and an element count at offset 4. Both are
    /// zeroed first, then the head slot receives a freshly allocated self-linked sentinel from
    /// CreateTreeHead. ConstructTree and ConstructTreeBs repeat the same steps.
    /// </summary>
    internal static unsafe IxroVo.am* ConstructParams(IxroVo.am* self) 
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0; 
        *(int*)self = (int)CreateTreeHead((cg*)self);
        return self; 
    }

    /// <summary>
    /// The data and allocator views share the address self, so the same pointer is handed to bcg
    /// twice; DestroyTreeBs and DestroyTree do the same.
    /// </summary>
    internal static unsafe void DestroyParams(IxroVo.am* self) { bcg((cf*)self, (cg*)self); }

    internal static unsafe void DestroyTreeBs(bs* self) { bcg((cf*)self, (cg*)self); }

    internal static unsafe void DestroyTree(bt* self) { bcg((cf*)self, (cg*)self); }

    internal static unsafe bs* ConstructTreeBs(bs* self)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0; 
        *(int*)self = (int)CreateTreeHead((cg*)self); 
        return self; 
    }

    /// <summary>
    /// Returns where the characters live. When the int at offset 20 is below 16 they sit inline
    /// starting at self; otherwise the first word holds a pointer to them. Example: a value of 15
    /// returns self, while 16 returns the address read from offset 0.
    /// </summary>
    internal static unsafe sbyte* StringPtr(aj* self) { sbyte* result = (sbyte*)self; 
        int isLarge; 
        if (16u > (uint)(*(int*)((int)self + 20)))
        {
            isLarge = 0; 
        }
        else
        {
            isLarge = 1;
        } 
        
        if (0 != (byte)isLarge)
        { 
            result = (sbyte*)(*(int*)self); 
        } 
        
        return result;
    }

    internal static unsafe void StringAllocNoOp(ca* self) { }

    internal static unsafe void StringValNoOp(ce* self) { }

    /// <summary>
    /// The tree object doubles as its data, allocator and compare views at one address, so these
    /// getters only retype the pointer.
    /// </summary>
    internal static unsafe cf* TreeGetData(bt* self) { return (cf*)self; }

    internal static unsafe cg* TreeGetAlloc(bt* self) { return (cg*)self; }

    internal static unsafe bt* ConstructTree(bt* self, ch* _Parg)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        *(int*)self = (int)CreateTreeHead((cg*)self);
        return self;
    }

    internal static unsafe void BxtyNoOp(ce._Bxty* self) { }

    /// <summary>
    /// Same rule as StringPtr, applied to the ce view at the same address.
    /// </summary>
    internal static unsafe sbyte* StringValPtr(ce* self)
    {
        sbyte* result = (sbyte*)self;
        int isLarge;
        if (16u > (uint)(*(int*)((int)self + 20)))
        {
            isLarge = 0;
        }
        else
        {
            isLarge = 1;
        }

        if (0 != (byte)isLarge)
        {
            result = (sbyte*)(*(int*)self);
        }

        return result;
    }

    internal static unsafe cj* CopyCharAlloc(cj* self, cj* _Al) 
    { return self; }

    /// <summary>
    /// The string object and its ce and cj views all start at self, so these getters only retype
    /// the pointer.
    /// </summary>
    internal static unsafe ce* GetStringVal(aj* self) { return (ce*)self; }

    internal static unsafe ce* GetStringValConst(aj* self) { return (ce*)self; }

    internal static unsafe cj* GetStringAlloc(aj* self) { return (cj*)self; }

    internal static unsafe cg* GetPairAlloc(ck* self) { return (cg*)self; }

    /// <summary>
    /// Overwrites the head slot with a new sentinel without releasing whatever the slot held
    /// before, so it fits objects whose head slot has nothing to free.
    /// </summary>
    internal static unsafe void ResetTreeHead(bt* self) { *(int*)self = (int)CreateTreeHead((cg*)self); }

    internal static unsafe cj* GetCharAllocFromBase(ca* self) { return (cj*)self; }

    /// <summary>
    /// True when the int at offset 20 is 16 or more, the same case in which StringPtr and
    /// StringValPtr follow the stored pointer.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IsLargeString(ce* self)
    {
        int isLarge;
        if (16u > (uint)(*(int*)((int)self + 20)))
        {
            isLarge = 0;
        }
        else
        {
            isLarge = 1;
        }
        return 0 != (byte)isLarge;
    }

    /// <summary>
    /// Compares the pointed-to values as unsigned and returns a pointer, not a value; on a tie
    /// _Left wins, so 5 and 5 yields _Left.
    /// </summary>
    internal static unsafe uint* MaxOf(uint* _Left, uint* _Right) 
    {
        uint* result;
        if ((uint)(*(int*)_Left) >= (uint)(*(int*)_Right))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        } 
        
        return result;
    }

    internal static unsafe cj* GetStringAllocConst(aj* self) { return (cj*)self;}

    /// <summary>
    /// Reports 2147483647 regardless of self, the same bound GetMaxInt returns.
    /// </summary>
    internal static unsafe uint StringMaxSize(aj* self) { return 2147483647u; }

    internal static unsafe void AssignChar(sbyte* _Left, sbyte* _Right) 
    {
        *_Left = *_Right;
    }

    internal static unsafe sbyte* AllocateChars(cj* self, uint _Count) 
    {
        void* memory; 
        if (_Count >= 4096u)
        {
            memory = AllocateAligned(_Count);
        }
        else if (_Count != 0u)
        {
            memory = @new(_Count);
        }
        else
        {
            memory = null;
        }
        return (sbyte*)memory;
    }

    internal static unsafe cj* GetCharAllocConst(ca* self) { return (cj*)self; }

    internal static unsafe uint CharAllocMaxSize(cj* allocator) 
    { 
        return uint.MaxValue;
    }

    internal static unsafe cf* ForwardTreeVal(cf* _Val) { return _Val;}

    /// <summary>
    /// Copies the tag arguments and zeroes the head and count words but, unlike ConstructTree,
    /// allocates no sentinel, so the head slot stays zero here.
    /// </summary>
    internal static unsafe cv* ConstructCompressedTree(cv* self, _One_then_variadic_args_t tag, ch* _Val1, _Zero_then_variadic_args_t* args)
    {
        _Zero_then_variadic_args_t argsCopy = *args;
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        return self;
    }

    internal static unsafe sbyte* PassChars(sbyte* _Ptr) { return _Ptr; }

    internal static unsafe sbyte** PassCharPtr(sbyte** _Val) { return _Val; }

    internal static unsafe void DestroyCharPtr(cj* allocator, sbyte** _Ptr) { }

    /// <summary>
    /// Returns _Left whenever _Right is not smaller, so ties also favour _Left; values compare as
    /// unsigned.
    /// </summary>
    internal static unsafe uint* MinOf(uint* _Left, uint* _Right) 
    {
        uint* result;
        if ((uint)(*(int*)_Right) >= (uint)(*(int*)_Left))
        {
            result = _Left;
        }
        else
        {
            result = _Right;
        }
        return result;
    }

    /// <summary>
    /// Copies only the 4-byte pointer value; the characters it points to are not duplicated.
    /// </summary>
    internal static unsafe void ConstructCharPtr(cj* allocator, sbyte** _Ptr, sbyte** source)
    {
        *(int*)_Ptr = *(int*)source;
    }

    /// <summary>
    /// Allocates one 64-byte node and makes it the sentinel: its three link words at offsets 0, 4
    /// and 8 all point back to itself, and the bytes at 12 and 13 are set to 1. EraseSubtree and
    /// ClearTree stop at any node whose byte 13 is non-zero, so an empty tree is just this node.
    /// </summary>
    internal static unsafe cz* CreateTreeHead(cg* _Al) 
    {
        cz* head = AllocateTreeNodes(_Al, 1u); 
        *(int*)head = (int)head; 
        *(int*)((int)head + 4) = (int)head; 
        *(int*)((int)head + 8) = (int)head;
        *(sbyte*)((int)head + 12) = 1; 
        *(sbyte*)((int)head + 13) = 1;
        return head;
    }

    internal static unsafe void* AllocateRaw(uint _Bytes) 
    {
        if (_Bytes >= 4096u)
        {
            return AllocateAligned(_Bytes);
        }
        if (_Bytes != 0u)
        {
            return @new(_Bytes);
        }
        return null;
    }

    internal static unsafe cz* AllocateTreeNodes(cg* self, uint _Count)
    {
        uint bytes = _Count * 64u; 
        void* memory;
        if (67108863u < _Count) 
        { 
            bytes = uint.MaxValue; 
        } 
        
        if (bytes >= 4096u) 
        { 
            memory = AllocateAligned(bytes); 
        } 
        else if (bytes != 0u) 
        { 
            memory = @new(bytes); 
        } 
        else 
        { 
            memory = null; 
        } 
        
        return (cz*)memory;
    }

    internal static unsafe ce._Bxty* PassBxty(ce._Bxty* self) { return self; }

    /// <summary>
    /// Frees every node below _Rootnode. It recurses into the child linked at offset 8, then
    /// follows the link at offset 0 iteratively, freeing through bdk each node it leaves. The walk
    /// ends at any node whose byte 13 is non-zero, which is how the sentinel from CreateTreeHead
    /// terminates each branch.
    /// </summary>
    internal static unsafe void EraseSubtree(cf* self, cg* _Al, cz* _Rootnode)
    {
        if (0 == *(sbyte*)((int)_Rootnode + 13))
        {
            do
            {
                EraseSubtree(self, _Al, (cz*)(*(int*)((int)_Rootnode + 8)));
                // The node is saved before stepping on because bdk receives it afterwards, and its
                // offset-0 link must be read first.
                cz* node = _Rootnode; 
                _Rootnode = (cz*)(*(int*)_Rootnode); 
                bdk(_Al, node);
            } while (0 == *(sbyte*)((int)_Rootnode + 13));
        }
    }

    internal static unsafe void FreeTreeNode(cg* _Al, cz* _Ptr)
    {
        void* memory;
        uint nodeSize = 64u;
        memory = (void*)_Ptr; 
        delete((void*)_Ptr, 64u);
    }

    internal static unsafe cj* PassCharAlloc(cj* _Arg) { return _Arg; }

    internal static unsafe ch* PassCh(ch* _Arg) { return _Arg; }

    internal static unsafe _Zero_then_variadic_args_t* PassZeroArgs(_Zero_then_variadic_args_t* _Arg) { return _Arg; }

    /// <summary>
    /// Zeroes the two words of the pair; no head node is allocated here.
    /// </summary>
    internal static unsafe ck* ConstructPairAlloc(ck* self, _Zero_then_variadic_args_t tag)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        return self;
    }

    internal static unsafe sbyte** ForwardCharPtr(sbyte** _Arg) { return _Arg; }

    internal static unsafe cz** PassNodePtr(cz** _Val) { return _Val; }

    internal static unsafe void ConstructNodePtr(cg* allocator, cz** _Ptr, cz** source)
    {
        *(int*)_Ptr = *(int*)source;
    }

    /// <summary>
    /// Over-allocates by 35 bytes and rounds up to a 32-byte boundary by clearing the low five
    /// bits. It then stores the raw address in the 4 bytes just below the returned pointer. The
    /// extra 35 is 31 for rounding plus 4 for that stored word, so the aligned address is at least
    /// raw + 4. Example: raw 4100 gives (4100 + 35) &amp; ~31 = 4128, and 4100 is written at 4124.
    /// </summary>
    internal static unsafe void* AllocateAligned(uint _Bytes) 
    {
        uint padded = _Bytes + 35u;
        uint size;
        // If adding 35 wrapped around, the request saturates to uint.MaxValue instead of becoming
        // a tiny size.
        if (padded > _Bytes)
        {
            size = padded;
        }
        else
        {
            size = uint.MaxValue;
        }
        padded = size;
        uint raw = (uint)@new(padded);
        if (raw != 0u)
        {
            void* aligned = (void*)(raw + 35u & 4294967264u);
            *(int*)((int)aligned - 4) = (int)raw;
            return aligned;
        }
        // Reached only when @new returned zero; null is returned after the call.
        _invalid_parameter_noinfo_noreturn();
        return null;
    }

    /// <summary>
    /// Same saturating size rule as AllocateTreeNodes, without allocating: 2 nodes give 128, and
    /// 67108864 nodes give uint.MaxValue.
    /// </summary>
    internal static uint TreeNodeBytes(uint _Count) 
    { 
        uint bytes = _Count * 64u; 
        uint result; 
        if (67108863u >= _Count) 
        { 
            result = bytes; 
        } 
        else 
        { 
            result = uint.MaxValue; 
        } 
        bytes = result; 
        return bytes;
    }

    /// <summary>
    /// Zeroes head and count only; no sentinel is allocated.
    /// </summary>
    internal static unsafe cf* ConstructTreeVal(cf* self)
    {
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0; 
        return self;
    }

    internal static unsafe cg* PassTreeAlloc(cg* self) { return self; }

    /// <summary>
    /// Stores *_New_val into *_Val and returns the value *_Val held before.
    /// </summary>
    internal static unsafe cz* ExchangeNodePtr(cz** _Val, cz** _New_val)
    {
        int old = *(int*)_Val;
        *(int*)_Val = *(int*)_New_val;
        return (cz*)old;
    }

    internal static unsafe void DestroyNodePtr(cg* allocator, cz** _Ptr) {}

    internal static unsafe cz** ForwardNodePtr(cz** _Arg) { return _Arg; }

    internal static unsafe db* PassDb(db* _Val) { return _Val; }

    internal static unsafe void SwapContainerBase(_Container_base0* self, _Container_base0* other) { }

    /// <summary>
    /// Move-assigns in two steps. ClearTree frees self's nodes, then SwapTree trades head pointer
    /// and count, leaving other with self's now-empty sentinel. The identity check matters because
    /// clearing and swapping one object with itself would discard its contents.
    /// </summary>
    internal static unsafe IxroVo.am* AssignParams(IxroVo.am* self, IxroVo.am* other)
    {
        if ((int)self != (int)other) 
        { 
            ClearTree((bt*)self); 
            SwapTree((bt*)self, (bt*)other); 
        } 
        
        return self;
    }

    /// <summary>
    /// The wrapper keeps its job-implementation root at offset 4; GetJobImpl resolves that GCHandle
    /// to the managed object before the call.
    /// </summary>
    internal static unsafe void JobImplDoJob(PMJobImplWrapper* self, IxroVo.am* JobParameters)
    {
        // 매니지드 측 데이터 형식으로 변환한다.
        Dictionary<string, object> transet = WrapperUtil.ConvertParamDict(JobParameters);
        // 매니지드 측 로직으로 처리한다.
        (Module1.GetJobImpl((ed*)((int)self + 4))).m_Impl.DoJob(transet);
    }

    /// <summary>
    /// Passes cms unchanged to the same managed implementation that JobImplDoJob uses.
    /// </summary>
    internal static unsafe void JobImplOnTimeOut(PMJobImplWrapper* self, uint cms)
    {
        Module1.GetJobImpl((ed*)((int)self + 4)).m_Impl.OnTimeOut(cms);
    }

    /// <summary>
    /// Tears down the tree through bcg, then frees the 8-byte object itself only when bit 0 of
    /// flags is set. With flags 0 the memory stays with the caller, and self is returned either
    /// way.
    /// </summary>
    internal static unsafe void* DeleteParams(IxroVo.am* self, uint flags)
    {
        bcg((cf*)self, (cg*)self);
        if ((flags & 1u) != 0u)
        {
            delete(self, 8u);
        }
        return self;
    }

    /// <summary>
    /// The first word of ee holds a GCHandle as an int. The handle is rebuilt from that word, and
    /// its Target is cast to CommandManaged, which throws if the target has another type.
    /// </summary>
    [SecuritySafeCritical()]
    internal static unsafe CommandManaged GetCommand(ee* self)
    {
        System.IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (CommandManaged)handle.Target;
    }

    /// <summary>
    /// Retargets self's existing handle to r's object rather than allocating one, so both roots
    /// reference the same object through two distinct handles.
    /// </summary>
    internal static unsafe ee* AssignCommandRoot(ee* self, ee* r)
    {
        IntPtr ptr;
        CommandManaged target = Module1.GetCommandValue(r);
        ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = target;
        return self;
    }

    /// <summary>
    /// Frees the handle and zeroes the slot. Each root's handle must be freed once; a zeroed slot
    /// cannot be converted back into a handle.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe void FreeCommandRoot(ee* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Copy construction allocates a separate handle to r's target, so freeing either root later
    /// leaves the other's handle valid.
    /// </summary>
    [SpecialName]
    internal static unsafe ee* ConstructCommandRoot(ee* self, ee* r)
    {
        IntPtr ptr = new System.IntPtr(*(int*)r);
        IntPtr value; 
        GCHandle handle = (GCHandle)ptr; 
        value = (IntPtr)GCHandle.Alloc(handle.Target); 
        *(int*)self = (int)value.ToPointer(); 
        return self;
    }

    /// <summary>
    /// Allocates a normal, non-pinned handle for t; t may be null.
    /// </summary>
    internal static unsafe ee* ConstructCommandRoot(ee* self, CommandManaged t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    /// <summary>
    /// Default construction still allocates a handle, with a null target, so later assign and free
    /// calls find a live handle in the slot.
    /// </summary>
    [SecuritySafeCritical()]
    [DebuggerStepThrough()]
    internal static unsafe ee* ConstructCommandRoot(ee* self)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    /// <summary>
    /// Same layout as the command root: the first word is the handle, and its target is cast to
    /// IPMJobImplManaged.
    /// </summary>
    [SecuritySafeCritical()]
    internal static unsafe IPMJobImplManaged GetJobImpl(ed* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (IPMJobImplManaged)handle.Target;
    }

    internal static unsafe ed* AssignJobImplRoot(ed* self, ed* r)
    {
        IntPtr ptr; 
        IPMJobImplManaged target = Module1.GetJobImplValue(r); 
        ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = target;
        return self;
    }

    /// <summary>
    /// Sets the target of the handle self already owns; no handle is allocated or freed.
    /// </summary>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe ed* AssignJobImplRoot(ed* self, IPMJobImplManaged t)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        return self;
    }

    /// <summary>
    /// IPMJobImplManaged를 해제합니다.
    /// </summary>
    /// <param name="self">this</param>
    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe void FreeJobImplRoot(ed* self)
    {
        // The slot is zeroed after Free so it no longer carries the released handle value.
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(int*)self = 0;
    }

    /// <summary>
    /// Like ConstructCommandRoot from another root: a new handle to the same target, owned
    /// independently.
    /// </summary>
    [SpecialName()]
    internal static unsafe ed* ConstructJobImplRoot(ed* self, ed* r)
    {
        IntPtr ptr = new System.IntPtr(*(int*)r); 
        IntPtr value; 
        GCHandle handle = (GCHandle)ptr; 
        value = (IntPtr)GCHandle.Alloc(handle.Target); 
        *(int*)self = (int)value.ToPointer(); 
        return self;
    }

    internal static unsafe ed* ConstructJobImplRoot(ed* self, IPMJobImplManaged t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    [SecuritySafeCritical()]
    [DebuggerStepThrough()]
    internal static unsafe ed* ConstructJobImplRoot(ed* self)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    /// <summary>
    /// Same clear-then-swap move as AssignParams, applied to the bs view.
    /// </summary>
    internal static unsafe bs* AssignTreeBs(bs* self, bs* _Right)
    {
        if ((int)self != (int)_Right) 
        { 
            ClearTree((bt*)self); 
            SwapTree((bt*)self, (bt*)_Right); 
        } 
        
        return self;
    }

    /// <summary>
    /// First word is the handle; its target is cast to JobEventManaged.
    /// </summary>
    [SecuritySafeCritical()]
    internal static unsafe JobEventManaged GetJobEvent(ec* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (JobEventManaged)handle.Target;
    }

    /// <summary>
    /// Reads r's object and stores it as the target of self's existing handle, without allocating.
    /// </summary>
    internal static unsafe ec* AssignJobEventRoot(ec* self, ec* r)
    {
        IntPtr ptr; 
        JobEventManaged target = Module1.GetJobEventValue(r); 
        ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe void FreeJobEventRoot(ec* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(int*)self = 0;
    }

    [SpecialName()]
    internal static unsafe ec* ConstructJobEventRoot(ec* self, ec* r)
    {
        IntPtr ptr = new System.IntPtr(*(int*)r);
        IntPtr value; 
        GCHandle handle = (GCHandle)ptr; 
        value = (IntPtr)GCHandle.Alloc(handle.Target); 
        *(int*)self = (int)value.ToPointer(); 
        return self;
    }

    internal static unsafe ec* ConstructJobEventRoot(ec* self, JobEventManaged t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    [SecuritySafeCritical()]
    [DebuggerStepThrough()]
    internal static unsafe ec* ConstructJobEventRoot(ec* self)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    [SecuritySafeCritical()]
    internal static unsafe CommandManaged GetCommandValue(ee* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (CommandManaged)handle.Target;
    }

    [SecuritySafeCritical()]
    internal static unsafe IPMJobImplManaged GetJobImplValue(ed* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (IPMJobImplManaged)handle.Target;
    }

    /// <summary>
    /// AssignTree and MoveAssignTree share the clear-and-swap sequence; only AssignTree checks for
    /// self-assignment first.
    /// </summary>
    internal static unsafe bt* AssignTree(bt* self, bt* _Right)
    {
        if ((int)self != (int)_Right) 
        {
            ClearTree(self); 
            SwapTree(self, _Right); 
        } 
        
        return self;
    }

    [SecuritySafeCritical()]
    internal static unsafe JobEventManaged GetJobEventValue(ec* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (JobEventManaged)handle.Target;
    }

    /// <summary>
    /// Runs ClearTree then SwapTree with no identity check; _Right ends up holding self's emptied
    /// sentinel.
    /// </summary>
    internal static unsafe void MoveAssignTree(bt* self, bt* _Right, _Equal_allocators tag)
    {
        ClearTree(self); 
        SwapTree(self, _Right);
    }

    internal static unsafe ch* GetTreeCompare(bt* self) { return (ch*)self; }

    /// <summary>
    /// Starts from the node linked at head offset 4 and walks it the way EraseSubtree does, freeing
    /// each node with bdk. It then relinks the sentinel's three words to itself and zeroes the
    /// count at offset 4. The head itself is kept, so the tree stays usable.
    /// </summary>
    internal static unsafe void ClearTree(bt* self)
    {
        cz* node; 
        cz* head = (cz*)(*(int*)self);
        node = (cz*)(*(int*)((int)head + 4)); 
        if (0 == *(sbyte*)((int)node + 13))
        {
            do
            {
                EraseSubtree((cf*)self, (cg*)self, (cz*)(*(int*)((int)node + 8))); 
                cz* current = node; 
                node = (cz*)(*(int*)node); 
                bdk((cg*)self, current);
            } while (0 == *(sbyte*)((int)node + 13));
        }
        *(int*)((int)head + 4) = (int)head; 
        *(int*)head = (int)head;
        *(int*)((int)head + 8) = (int)head; 
        *(int*)((int)self + 4) = 0;
    }

    /// <summary>
    /// Swaps only the head pointer at offset 0 and the count at offset 4; no nodes are copied, so
    /// the cost does not depend on tree size.
    /// </summary>
    internal static unsafe void SwapTree(bt* self, bt* _Right)
    {
        uint size;
        cz* head;
        head = (cz*)(*(int*)self); 
        *(int*)self = *(int*)_Right; 
        *(int*)_Right = (int)head; 
        size = (uint)(*(int*)((int)self + 4)); 
        *(int*)((int)self + 4) = *(int*)((int)_Right + 4); 
        *(int*)((int)_Right + 4) = (int)size;
    }

    internal static unsafe ch* GetCompressedCompare(cv* self) { return (ch*)self; }

    internal static unsafe void OrphanNode(cf* self, cz* _Ptr) { }

    internal static unsafe bs* ForwardTreeBs(bs* _Arg) { return _Arg; }

    internal static unsafe bt* ForwardTree(bt* _Val) { return _Val; }

    internal static unsafe void SwapTreeAlloc(cg* _Left, cg* _Right) { }

    internal static unsafe void SwapCompare(ch* _Left, ch* _Right) { }

    internal static unsafe void SwapNodePtr(cz** _Left, cz** _Right)
    {
        cz* temp = (cz*)(*(int*)_Left); 
        *(int*)_Left = *(int*)_Right; 
        *(int*)_Right = (int)temp;
    }

    internal static unsafe void SwapUInt(uint* _Left, uint* _Right)
    {
        uint temp = (uint)(*(int*)_Left); 
        *(int*)_Left = *(int*)_Right; 
        *(int*)_Right = (int)temp;
    }

    internal static unsafe void SwapCompareAlt(ch* _Left, ch* _Right) { }

    internal static unsafe void SwapNodePtrAlt(cz** _Left, cz** _Right)
    {
        cz* temp = (cz*)(*(int*)_Left); 
        *(int*)_Left = *(int*)_Right; 
        *(int*)_Right = (int)temp;
    }

    internal static unsafe cg* ForwardTreeAlloc(cg* _Arg) { return _Arg; }

    internal static unsafe uint* ForwardUInt(uint* _Arg) { return _Arg; }

    internal static unsafe ch* ForwardCompare(ch* _Arg) { return _Arg; }

    internal static unsafe cz** MoveNodePtr(cz** _Arg) { return _Arg; }

    internal static unsafe void AdoptIteratorBase0(_Iterator_base0* self, void* container) { }

    internal static unsafe _Container_base0* GetIteratorContainer(_Iterator_base0* self) { return null; }

    internal static unsafe br* InitBr(br* self)
    {
        return self;
    }

    /// <summary>
    /// The listener's data root sits at offset 4. The native parameter tree is converted to a
    /// managed dictionary and raised through raise_ListenerEvent on the resolved DataManaged.
    /// </summary>
    internal static unsafe void ListenerOnData(DataListener* self, IxroVo.am* InData)
    {
        Module1.GetDataManaged((ez*)((int)self + 4)).raise_ListenerEvent(WrapperUtil.ConvertParamDict(InData));
    }

    /// <summary>
    /// Same pattern as DeleteParams: bhf tears down the contents, and the 8-byte object is deleted
    /// only when bit 0 of flags is set.
    /// </summary>
    internal static unsafe void* DeleteList(et* self, uint flags)
    {
        bhf((ff*)self, (fg*)self);

        if ((flags & 1u) != 0u)
        {
            delete(self, 8u);
        }
        return self;
    }

    internal static unsafe void DestroyList(et* self) { bhf((ff*)self, (fg*)self); }

    /// <summary>
    /// An iterator is a single node pointer; the stored value begins 16 bytes into the 24-byte map
    /// node, after the link words at 0, 4, 8 and the flag bytes at 12 and 13.
    /// </summary>
    internal static unsafe fa* ListIteratorValue(eu* self) { return (fa*)(*(int*)self + 16); }

    /// <summary>
    /// Iterators compare by their node pointer alone; IteratorEqual is the plain equality form of
    /// the same test.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorNotEqual(fb* self, fb* _Right)
    {
        return 0 != (byte)((0 == (*(int*)self == *(int*)_Right ? 1 : 0)) ? 1 : 0);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal static unsafe bool IteratorEqual(fb* self, fb* _Right)
    {
        return 0 != (byte)((*(int*)self == *(int*)_Right ? 1 : 0));
    }

    /// <summary>
    /// Stores in result the node pointer that bhe returns for _Keyval, then returns result.
    /// </summary>
    internal static unsafe eu* FindByKey(fc* self, eu* result, uint* _Keyval)
    {
        *(int*)result = (int)Module1.bhe(self, _Keyval); 
        return result;
    }

    /// <summary>
    /// Copies the map's first word, the head slot set by ConstructMap, into result.
    /// </summary>
    internal static unsafe eu* BeginIterator(fc* self, eu* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    internal static unsafe void DestroyMap(fc* self) { bhf((ff*)self, (fg*)self); }

    /// <summary>
    /// Same two-word layout as the tree: zeroed first, then given a self-linked sentinel from
    /// CreateMapHead.
    /// </summary>
    internal static unsafe et* ConstructList(et* self)
    {
        *(int*)self = 0; 
        *(int*)((int)self + 4) = 0; 
        *(int*)self = (int)CreateMapHead((fg*)self); 
        return self;
    }

    /// <summary>
    /// First word is the handle; its target is cast to DataManaged.
    /// </summary>
    [SecuritySafeCritical()]
    internal static unsafe DataManaged GetDataManaged(ez* self) 
    { 
        IntPtr ptr = new System.IntPtr(*(int*)self); 
        GCHandle handle = (GCHandle)ptr; 
        return (DataManaged)handle.Target;
    }

    /// <summary>
    /// Retargets self's existing handle to r's object; no new handle is allocated.
    /// </summary>
    internal static unsafe ez* AssignDataRoot(ez* self, ez* r)
    {
        IntPtr ptr;
        DataManaged target = Module1.GetDataManagedValue(r);
        ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = target;
        return self;
    }

    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe ez* AssignDataRoot(ez* self, DataManaged t)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Target = t;
        return self;
    }

    [SecurityCritical()]
    [DebuggerStepThrough()]
    internal static unsafe void FreeDataRoot(ez* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        handle.Free();
        *(int*)self = 0;
    }

    [SpecialName()]
    internal static unsafe ez* ConstructDataRoot(ez* self, ez* r)
    {
        IntPtr ptr = new System.IntPtr(*(int*)r);
        IntPtr value; 
        GCHandle handle = (GCHandle)ptr; 
        value = (IntPtr)GCHandle.Alloc(handle.Target); 
        *(int*)self = (int)value.ToPointer(); 
        return self;
    }

    internal static unsafe ez* ConstructDataRoot(ez* self, DataManaged t)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(t);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    [SecuritySafeCritical()]
    [DebuggerStepThrough()]
    internal static unsafe ez* ConstructDataRoot(ez* self)
    {
        IntPtr value = (IntPtr)GCHandle.Alloc(null);
        *(int*)self = (int)value.ToPointer();
        return self;
    }

    internal static unsafe fa* ForwardMapValue(fa* _Val) { return _Val; }


    internal static unsafe fa* MapIteratorValue(eu* self) { return (fa*)(*(int*)self + 16); }

    /// <summary>
    /// Keeps only _Pnode; _Plist is not stored anywhere.
    /// </summary>
    internal static unsafe eu* ConstructMapIterator(eu* self, fe* _Pnode, ff* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    /// <summary>
    /// Passes self to bgx through its base view and returns self so calls can chain.
    /// </summary>
    internal static unsafe fb* IncrementIterator(fb* self)
    {
        bgx((ev*)self);
        return self;
    }

    internal static unsafe ff* GetMapImpl(fc* self) { return (ff*)self; }

    internal static unsafe fg* GetMapAlloc(fc* self) { return (fg*)self; }

    internal static unsafe fc* ConstructMap(fc* self, fh* _Parg)
    {
        *(int*)self = 0; 
        *(int*)((int)self + 4) = 0; 
        *(int*)self = (int)CreateMapHead((fg*)self); 
        return self;
    }

    [SecuritySafeCritical()]
    internal static unsafe DataManaged GetDataManagedValue(ez* self)
    {
        IntPtr ptr = new System.IntPtr(*(int*)self);
        GCHandle handle = (GCHandle)ptr;
        return (DataManaged)handle.Target;
    }

    internal static unsafe fg* GetNodeAlloc(fi* self) { return (fg*)self; }

    internal static unsafe fa* ConstIteratorValue(fb* self) { return (fa*)(*(int*)self + 16); }

    internal static unsafe fb* ConstructConstIterator(fb* self, fe* _Pnode, ff* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    /// <summary>
    /// Installs a new sentinel from CreateMapHead without releasing whatever the slot held before.
    /// </summary>
    internal static unsafe void ResetMapHead(fc* self)
    {
        *(int*)self = (int)CreateMapHead((fg*)self);
    }

    /// <summary>
    /// Like the other iterator constructors, stores only the node pointer.
    /// </summary>
    internal static unsafe ev* ConstructIteratorBase(ev* self, fe* _Pnode, ff* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }

    internal static unsafe fa* PassMapValue(fa* _Val) { return _Val; }

    internal static unsafe ff* PassMapImpl(ff* _Val) { return _Val; }

    /// <summary>
    /// Copies the tag arguments and zeroes both words; no sentinel is allocated, unlike
    /// ConstructMap.
    /// </summary>
    internal static unsafe fk* ConstructCompressedMap(fk* self, _One_then_variadic_args_t tag, fh* _Val1, _Zero_then_variadic_args_t* args)
    {
        _Zero_then_variadic_args_t argsCopy = *args;
        *(int*)self = 0;
        *(int*)((int)self + 4) = 0;
        return self;
    }

    /// <summary>
    /// Same sentinel setup as CreateTreeHead, but on a 24-byte node from AllocateMapNodes.
    /// </summary>
    internal static unsafe fe* CreateMapHead(fg* _Al)
    {
        fe* head = AllocateMapNodes(_Al, 1u); 
        *(int*)head = (int)head; 
        *(int*)((int)head + 4) = (int)head; 
        *(int*)((int)head + 8) = (int)head; 
        *(sbyte*)((int)head + 12) = 1; 
        *(sbyte*)((int)head + 13) = 1;
        return head;
    }

    /// <summary>
    /// Hands over the node held at offset 4 and zeroes that slot, so a later FreeHeldNode on the
    /// same holder frees nothing.
    /// </summary>
    internal static unsafe fe* ReleaseNode(fl* self)
    {
        int node = *(int*)((int)self + 4); 
        *(int*)((int)self + 4) = 0; 
        return (fe*)node;
    }

    internal static unsafe void DestroyNodeHolder(fm* self) { FreeHeldNode((fl*)self); }

    /// <summary>
    /// Copies the node pointer into result; both iterator kinds share this single-word layout.
    /// </summary>
    internal static unsafe fn* ConvertIterator(eu* self, fn* result)
    {
        *(int*)result = *(int*)self;
        return result;
    }

    /// <summary>
    /// Uses 24 bytes per node. Above 178956970 nodes the product would pass 2^32, while 178956970 *
    /// 24 = 4294967280 still fits, so larger counts saturate to uint.MaxValue. The aligned path
    /// starts at 171 nodes, 4104 bytes.
    /// </summary>
    internal static unsafe fe* AllocateMapNodes(fg* self, uint _Count)
    {
        uint bytes = _Count * 24u; 
        void* memory;
        if (178956970u < _Count) 
        { 
            bytes = uint.MaxValue; 
        } 
        
        if (bytes >= 4096u) 
        { 
            memory = AllocateAligned(bytes); 
        } 
        else if (bytes != 0u) 
        { 
            memory = @new(bytes); 
        } 
        else 
        { 
            memory = null; 
        } 
        
        return (fe*)memory;
    }

    internal static unsafe ff* GetMapImplConst(fc* self) { return (ff*)self; }

    /// <summary>
    /// Calls bft when the count at offset 4 already equals 178956970, the largest node count
    /// AllocateMapNodes can size without saturating.
    /// </summary>
    internal static unsafe void CheckMapSize(fc* self)
    {
        if (178956970 == *(int*)((int)self + 4))
        {
            bft();
        }
    }

    internal static unsafe void DestroyNodeHolderAlt(fo* self) { FreeHeldNode((fl*)self); }

    /// <summary>
    /// Deletes the 24-byte node held at offset 4 only when it is non-zero; a holder emptied by
    /// ReleaseNode is skipped.
    /// </summary>
    internal static unsafe void FreeHeldNode(fl* self)
    {
        uint node = (uint)(*(int*)((int)self + 4)); 
        if (node != 0u)
        {
            uint nodeSize = 24u; 
            delete((void*)node, 24u);
        }
    }

    internal static unsafe fn* ConstructNodeIterator(fn* self, fe* _Pnode, ff* _Plist)
    {
        *(int*)self = (int)_Pnode;
        return self;
    }
}
