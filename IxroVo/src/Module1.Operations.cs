/*
 * Lets native structures reached through raw pointers work with managed objects by reading and
 * writing fixed word offsets. Small helpers swap pointer slots, build and tear down runs of
 * 24-byte objects, allocate single tree nodes, and find the character data of string structures
 * before comparing them. Each handle slot keeps a GCHandle in its first 32-bit word:
 * ConstructHandle allocates it, Deref, GetTarget and Assign read or change its target, and
 * FreeHandle releases it and zeroes the word, so a slot must be constructed before any other call
 * and freed last. Listener callbacks convert native parameter blocks through WrapperUtil and raise
 * events on the managed object whose handle sits at a fixed offset. The executor wrapper forwards
 * operations to its m_Executor.
 */
using System;
using System.Runtime.InteropServices;
using IxroVo;

internal partial class Module1
{
	/// <summary>
	/// Copies only the first 32-bit word of the source slot into the destination slot; the first
	/// argument is not read.
	/// </summary>
	internal unsafe static void cdz(std.aaa* __unnamed000, std.zy** _Ptr, std.zy** h)
	{
		*(int*)_Ptr = *(int*)h;
	}

	/// <summary>
	/// Exchange: the old word is read before the new one is written, so the caller gets back the
	/// value being replaced; reversing the two steps would return the new value instead.
	/// </summary>
	internal unsafe static std.cz* cea(std.cz** _Val, void** _New_val)
	{
		std.cz* result = (std.cz*)*(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return result;
	}

	/// <summary>
	/// Same exchange as cea, for zy pointer slots.
	/// </summary>
	internal unsafe static std.zy* ceb(std.zy** _Val, void** _New_val)
	{
		std.zy* result = (std.zy*)*(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return result;
	}

	/// <summary>
	/// Leaves the slot untouched, so any cleanup of what it points at rests with the caller.
	/// </summary>
	internal unsafe static void cec(std.aaa* __unnamed000, std.zy** _Ptr)
	{
	}

	internal unsafe static std.zr* ced(std.zr* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Doubles a count but saturates instead of wrapping: 10 gives 20, while 3,000,000,000 is above
	/// 2147483647 and yields uint.MaxValue (4294967295).
	/// </summary>
	internal static uint ceg(uint _Count)
	{
		// The product is computed before the range check and is returned only when the count is at
		// most 2147483647, the largest count whose double (4294967294) still fits in a uint.
		uint num = _Count * 2u;
		uint result;
		if (2147483647u >= _Count)
		{
			result = num;
		}
		else
		{
			result = uint.MaxValue;
		}
		return result;
	}

	/// <summary>
	/// Destroys the 24-byte element through DestroyObj, then frees its storage only when bit 0 of the
	/// flags is set. Without that bit the memory stays with the caller, as for array or in-place
	/// elements.
	/// </summary>
	internal unsafe static void* cei(IxroVo.Obj* h, uint A_0)
	{
		// The object is torn down before the flag test, so it is destroyed whether or not its
		// memory is released.
		DestroyObj(h);
		if ((A_0 & 1u) != 0)
		{
			delete((void*)h, 24u);
		}
		// The same address is returned even after the memory is freed, so callers must not
		// dereference it when bit 0 was set.
		return (void*)h;
	}

	/// <summary>
	/// Moves the first word (start of the built range) up to the second word (current end) and
	/// returns that position. After this, cem sees an empty range and destroys nothing, so the
	/// elements built so far stay alive.
	/// </summary>
	internal unsafe static IxroVo.Obj* cel(std.aav* h)
	{
		IxroVo.Obj* result = (IxroVo.Obj*)*(int*)((byte*)h + 4);
		*(int*)h = (int)result;
		return result;
	}

	internal unsafe static void cem(std.aav* h)
	{
		// Walks from the first word up to, but not including, the second word, stepping 24 bytes
		// per element and destroying each one; when both words are equal nothing happens.
		IxroVo.Obj* end = (IxroVo.Obj*)*(int*)((byte*)h + 4);
		IxroVo.Obj* result = (IxroVo.Obj*)*(int*)h;
		while (result != end)
		{
			DestroyObj(result);
			result = (IxroVo.Obj*)((byte*)result + 24);
		}
	}

	/// <summary>
	/// Starts an empty range at _Dest, with start and end equal, and keeps the allocator pointer in
	/// the third word. cfr or cfs then grow the end, and cem or cel decide what happens to the
	/// elements built.
	/// </summary>
	internal unsafe static std.aav* cen(std.aav* h, IxroVo.Obj* _Dest, std.zw* _Al_)
	{
		*(int*)h = (int)_Dest;
		*(int*)((byte*)h + 4) = (int)_Dest;
		*(int*)((byte*)h + 8) = (int)_Al_;
		return h;
	}

	/// <summary>
	/// Sets both words of the pair to zero.
	/// </summary>
	internal unsafe static std.zz* ceq(std.zz* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	internal unsafe static std.aaa* ces(std.aaa* h)
	{
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cet(std.aab* h, IxroVo.Obj* _Left, IxroVo.Obj* _Right)
	{
		// Orders two objects only by ObjLess; the comparator object itself is not read.
		return ObjLess(_Left, _Right);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ceu(std.ch* h, std.aj* _Left, std.aj* _Right)
	{
		// True only when cfw gives a negative result, meaning the left string sorts before the
		// right.
		return (byte)(cfw(_Left, _Right) < 0 ? 1 : 0) != 0;
	}

	/// <summary>
	/// Clears the second word first, then fills it with one node from AllocateTreeNodes, taken
	/// from the allocator in the first word.
	/// </summary>
	internal unsafe static void cev(std.aak* h)
	{
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 4) = (int)AllocateTreeNodes((std.cg*)*(int*)h, 1u);
	}

	/// <summary>
	/// Records the allocator and clears the node slot; cev reads the allocator from this first
	/// word, so cew must run first.
	/// </summary>
	internal unsafe static std.aak* cew(std.aak* h, std.cg* _Al_)
	{
		*(int*)h = (int)_Al_;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	/// <summary>
	/// Same pattern as cev, but the single allocation goes through cbl using the allocator word.
	/// </summary>
	internal unsafe static void cex(std.aam* h)
	{
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 4) = cbl(*(int*)h, 1u);
	}

	/// <summary>
	/// Stores the allocator and clears the second word, ready for cex.
	/// </summary>
	internal unsafe static std.aam* cey(std.aam* h, std.aaa* _Al_)
	{
		*(int*)h = (int)_Al_;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}

	internal unsafe static std.aab* cez(std.aab* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.zy** cfa(std.zy** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reinterprets the pointer as an Obj pointer without any offset.
	/// </summary>
	internal unsafe static IxroVo.Obj* cfb(std.zr* _Val)
	{
		return (IxroVo.Obj*)_Val;
	}

	internal unsafe static std.zy** cfc(std.zy** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the object pointer in the first word so cgl can read it back later.
	/// </summary>
	internal unsafe static std.aas* cfd(std.aas* h, IxroVo.Obj* _This_arg)
	{
		*(int*)h = (int)_This_arg;
		return h;
	}

	internal unsafe static std.aas* cfe(std.aas* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.zy** cfg(std.zy** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reinterprets a db pointer as an aj string pointer with no offset.
	/// </summary>
	internal unsafe static std.aj* cfh(std.db* _Val)
	{
		return (std.aj*)_Val;
	}

	internal unsafe static std.cz** cfi(std.cz** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Stores the aj pointer in the first word so cgn can read it back.
	/// </summary>
	internal unsafe static std.aau* cfj(std.aau* h, std.aj* _This_arg)
	{
		*(int*)h = (int)_This_arg;
		return h;
	}

	internal unsafe static std.aau* cfk(std.aau* _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.cz** cfm(std.cz** _Arg)
	{
		return _Arg;
	}

	internal unsafe static char** cfn(char** _Arg)
	{
		return _Arg;
	}

	internal unsafe static std.zy** cfo(std.zy** _Arg)
	{
		return _Arg;
	}

	internal unsafe static IxroVo.Obj* cfp(IxroVo.Obj* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static IxroVo.Obj* cfq(IxroVo.Obj* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copy-constructs m into the slot at the end pointer, then moves the end on by one 24-byte
	/// element. The slot must already be allocated, and the end pointer only advances after CopyConstructObj
	/// returns.
	/// </summary>
	internal unsafe static void cfr(std.aav* h, IxroVo.Obj* m)
	{
		// If CopyConstructObj throws, the increment below never runs, so cem will not try to
		// destroy a slot that was never built.
		CopyConstructObj((IxroVo.Obj*)*(int*)((byte*)h + 4), m);
		*(int*)((byte*)h + 4) = *(int*)((byte*)h + 4) + 24;
	}

	/// <summary>
	/// Identical to cfr: copy into the end slot, then advance by 24 bytes.
	/// </summary>
	internal unsafe static void cfs(std.aav* h, IxroVo.Obj* m)
	{
		CopyConstructObj((IxroVo.Obj*)*(int*)((byte*)h + 4), m);
		*(int*)((byte*)h + 4) = *(int*)((byte*)h + 4) + 24;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cft(std.aj* _Left, std.aj* _Right)
	{
		return (byte)(cfw(_Left, _Right) < 0 ? 1 : 0) != 0;
	}

	/// <summary>
	/// Finds each operand's character data, then passes both data pointers and their lengths (the
	/// word at offset 16) to cgf; ceu and cft treat a negative result as h sorting before _Right.
	/// </summary>
	internal unsafe static int cfw(std.aj* h, std.aj* _Right)
	{
		sbyte* ptr = (sbyte*)_Right;
		uint num;
		// A word at offset 20 of 16 or more means the characters sit behind the pointer in the
		// first word; below that they sit inline at the start of the structure. For example, 15
		// uses the inline bytes and 31 follows the pointer.
		if (16u <= (uint)*(int*)((byte*)_Right + 20))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			ptr = (sbyte*)*(int*)_Right;
		}

		// The same inline-or-pointer choice is made for the left operand.
		sbyte* ptr2 = (sbyte*)h;
		if (16u <= (uint)*(int*)((byte*)h + 20))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			ptr2 = (sbyte*)*(int*)h;
		}
		return cgf(ptr2, (uint)*(int*)((byte*)h + 16), ptr, (uint)*(int*)((byte*)_Right + 16));
	}

	/// <summary>
	/// Same store as cfd; the tag argument only selects this overload.
	/// </summary>
	internal unsafe static std.aas* cfx(std.aas* h, std._Exact_args_t __unnamed000, IxroVo.Obj* _This_arg)
	{
		*(int*)h = (int)_This_arg;
		return h;
	}

	internal unsafe static std.aau* cfz(std.aau* h, std._Exact_args_t __unnamed000, std.aj* _This_arg)
	{
		*(int*)h = (int)_This_arg;
		return h;
	}

	internal unsafe static IxroVo.Obj* cgb(IxroVo.Obj* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copy-constructs h into the storage at _Ptr; the allocator argument is not read.
	/// </summary>
	internal unsafe static void cgc(std.zw* __unnamed000, IxroVo.Obj* _Ptr, IxroVo.Obj* h)
	{
		CopyConstructObj(_Ptr, h);
	}

	internal unsafe static IxroVo.Obj* cgd(IxroVo.Obj* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void cge(std.zw* __unnamed000, IxroVo.Obj* _Ptr, IxroVo.Obj* h)
	{
		CopyConstructObj(_Ptr, h);
	}

	/// <summary>
	/// Stores the pointer in the first word of the holder.
	/// </summary>
	internal unsafe static std.aay* cgg(std.aay* h, IxroVo.Obj* _Arg)
	{
		*(int*)h = (int)_Arg;
		return h;
	}

	internal unsafe static std.aaz* cgi(std.aaz* h, std.aj* _Arg)
	{
		*(int*)h = (int)_Arg;
		return h;
	}

	internal unsafe static std.aas* cgk(std.aas* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads back the Obj pointer stored by cfd or cfx.
	/// </summary>
	internal unsafe static IxroVo.Obj* cgl(std.aas* _Tuple)
	{
		return (IxroVo.Obj*)*(int*)_Tuple;
	}

	internal unsafe static std.aau* cgm(std.aau* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Reads back the aj pointer stored by cfj or cfz.
	/// </summary>
	internal unsafe static std.aj* cgn(std.aau* _Tuple)
	{
		return (std.aj*)*(int*)_Tuple;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ExtendedDisplayControllerManaged Deref(aba* h)
	{
		// The slot's first 32-bit word holds the GCHandle value. The cast throws
		// InvalidCastException if the target is of another type, and yields null for a handle
		// allocated with null.
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ExtendedDisplayControllerManaged)target.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static aba* Assign(aba* h, ExtendedDisplayControllerManaged t)
	{
		// Changes the target of the existing handle rather than allocating a new one, so the slot
		// must already hold a handle from ConstructHandle.
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Target = t;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(aba* h)
	{
		// Frees the handle so the object can be collected, then zeroes the word so the slot no
		// longer names a freed handle.
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static aba* ConstructHandle(aba* h, aba* r)
	{
		// Allocates a second, independent handle to the same object as r, so each slot owns its
		// own handle and each must be freed separately.
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static aba* ConstructHandle(aba* h, ExtendedDisplayControllerManaged t)
	{
		// A handle of the default type keeps t reachable until FreeHandle runs.
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	/// <summary>
	/// Same inline-or-pointer choice as cfw, but for wide characters the threshold on the word at
	/// offset 20 is 8: a value of 7 returns the structure's own address, while 8 or more returns
	/// the pointer in the first word.
	/// </summary>
	internal unsafe static char* cgv(std.ak* h)
	{
		char* result = (char*)h;
		uint num;
		if (8u <= (uint)*(int*)((byte*)h + 20))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			result = (char*)*(int*)h;
		}
		return result;
	}

	/// <summary>
	/// Same logic as cgv, for the cd structure.
	/// </summary>
	internal unsafe static char* dex(std.cd* h)
	{
		char* result = (char*)h;
		uint num;
		if (8u <= (uint)*(int*)((byte*)h + 20))
		{
			num = 1;
		}
		else
		{
			num = 0;
		}
		if ((byte)num != 0)
		{
			result = (char*)*(int*)h;
		}
		return result;
	}

	/// <summary>
	/// Returns h unchanged; _Al is not read.
	/// </summary>
	internal unsafe static std.cn* cgw(std.cn* h, std.cn* _Al)
	{
		return h;
	}

	/// <summary>
	/// Converts the native parameter block to a Dictionary first, then raises the event on the
	/// NotificationManaged whose handle sits 4 bytes into the listener.
	/// </summary>
	internal unsafe static void cha(IxroVo.NotificationListener* h, IxroVo.am* p)
	{
		System.Collections.Generic.Dictionary<string, object> data = WrapperUtil.ConvertParamDict(p);
		Deref((abi*)((byte*)h + 4)).raise_ListenerEvent(data);
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static NotificationManagerManaged Deref(abj* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (NotificationManagerManaged)target.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static abj* Assign(abj* h, NotificationManagerManaged t)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Target = t;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abj* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abj* ConstructHandle(abj* h, abj* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abj* ConstructHandle(abj* h, NotificationManagerManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static NotificationManaged Deref(abi* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (NotificationManaged)target.Target;
	}

	/// <summary>
	/// Copies the target of r into the handle already held by h; both slots then reach the same
	/// object through their own handles.
	/// </summary>
	internal unsafe static abi* Assign(abi* h, abi* r)
	{
		NotificationManaged target = GetTarget(r);
		GCHandle target2 = (GCHandle)(IntPtr)(*(int*)h);
		target2.Target = target;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abi* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abi* ConstructHandle(abi* h, abi* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abi* ConstructHandle(abi* h, NotificationManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static abi* ConstructHandle(abi* h)
	{
		// Allocates a handle with no target so later Assign calls have a handle to update; Deref
		// returns null until then.
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static NotificationManaged GetTarget(abi* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (NotificationManaged)target.Target;
	}

	/// <summary>
	/// Converts the operation name and the input parameters, then raises the event on the
	/// ReturnEventManaged whose handle sits 8 bytes into the object.
	/// </summary>
	internal unsafe static void chr(IxroVo.OPDefsManaged* h, sbyte* OperationName, IxroVo.am* InData)
	{
		System.Collections.Generic.Dictionary<string, object> data = null;
		string opName = WrapperUtil.ConvertString(OperationName);
		data = WrapperUtil.ConvertParamDict(InData);
		Deref((abs*)((byte*)h + 8)).raise_ListenerEvent(opName, data);
	}

	/// <summary>
	/// Wraps the native export in a new OperationManaged and passes it, with bWait, to the
	/// ExecRequestManaged found through the handle at offset 4.
	/// </summary>
	internal unsafe static void chv(IxroVo.OPExecutorManaged* h, IxroVo.PMOperationWin_Export* pOperationExport, [MarshalAs(UnmanagedType.U1)] bool bWait)
	{
		Deref((abt*)((byte*)h + 4)).raise_ListenerEvent(new OperationManaged(pOperationExport), bWait);
	}

	/// <summary>
	/// Ignores its arguments and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool chw(IxroVo.OPExecutorManaged* h, IxroVo.PMOperationWin_Export* pOperationExport, [MarshalAs(UnmanagedType.U1)] bool bWait)
	{
		return false;
	}

	/// <summary>
	/// Ignores its arguments and returns false, leaving OutData as it is.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool chx(IxroVo.OPExecutorManaged* h, sbyte* OperationName, IxroVo.am* InData, IxroVo.am* OutData)
	{
		return false;
	}

	/// <summary>
	/// Ignores its arguments and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool chy(IxroVo.OPExecutorManaged* h, IxroVo.PMOperationWin_Export* pOperationExport, uint BindingID)
	{
		return false;
	}

	/// <summary>
	/// Ignores BindingID and returns false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool chz(IxroVo.OPExecutorManaged* h, uint BindingID)
	{
		return false;
	}

	/// <summary>
	/// Forwards to m_Executor of the PMOperationExecutorManaged at offset 4; any result of
	/// ExecOperation is dropped.
	/// </summary>
	internal unsafe static void cid(IxroVo.OPExecutorWrapper* h, IxroVo.PMOperationWin_Export* pOperationExport, [MarshalAs(UnmanagedType.U1)] bool bWait)
	{
		OperationManaged operationManaged = new OperationManaged(pOperationExport);
		Deref((abu*)((byte*)h + 4)).m_Executor.ExecOperation(operationManaged, bWait);
	}

	/// <summary>
	/// Same forwarding as cid, but the executor's result is passed back to native code.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cie(IxroVo.OPExecutorWrapper* h, IxroVo.PMOperationWin_Export* pOperationExport, [MarshalAs(UnmanagedType.U1)] bool bWait)
	{
		OperationManaged operationManaged = new OperationManaged(pOperationExport);
		return Deref((abu*)((byte*)h + 4)).m_Executor.ExecOperation(operationManaged, bWait);
	}

	/// <summary>
	/// Wraps the export and binds it under BindingID through SetOperation.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cig(IxroVo.OPExecutorWrapper* h, IxroVo.PMOperationWin_Export* pOperationExport, uint BindingID)
	{
		OperationManaged operationManaged = new OperationManaged(pOperationExport);
		return Deref((abu*)((byte*)h + 4)).m_Executor.SetOperation(operationManaged, BindingID);
	}

	/// <summary>
	/// Removes by BindingID alone; no OperationManaged is created.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool cih(IxroVo.OPExecutorWrapper* h, uint BindingID)
	{
		return Deref((abu*)((byte*)h + 4)).m_Executor.RemoveOperation(BindingID);
	}

	/// <summary>
	/// Same handle-slot pattern as above, for OperationManagerManaged.
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static OperationManagerManaged Deref(abv* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (OperationManagerManaged)target.Target;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static abv* Assign(abv* h, OperationManagerManaged t)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Target = t;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abv* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abv* ConstructHandle(abv* h, abv* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abv* ConstructHandle(abv* h, OperationManagerManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static PMOperationExecutorManaged Deref(abu* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (PMOperationExecutorManaged)target.Target;
	}

	/// <summary>
	/// Goes through GetTarget(r), so both slots keep separate handles to one
	/// PMOperationExecutorManaged.
	/// </summary>
	internal unsafe static abu* Assign(abu* h, abu* r)
	{
		PMOperationExecutorManaged target = GetTarget(r);
		GCHandle target2 = (GCHandle)(IntPtr)(*(int*)h);
		target2.Target = target;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abu* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abu* ConstructHandle(abu* h, abu* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abu* ConstructHandle(abu* h, PMOperationExecutorManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static abu* ConstructHandle(abu* h)
	{
		// Allocates an empty handle for a later Assign.
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ExecRequestManaged Deref(abt* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ExecRequestManaged)target.Target;
	}

	internal unsafe static abt* Assign(abt* h, abt* r)
	{
		ExecRequestManaged target = GetTarget(r);
		GCHandle target2 = (GCHandle)(IntPtr)(*(int*)h);
		target2.Target = target;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abt* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abt* ConstructHandle(abt* h, abt* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abt* ConstructHandle(abt* h, ExecRequestManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static abt* ConstructHandle(abt* h)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ReturnEventManaged Deref(abs* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ReturnEventManaged)target.Target;
	}

	internal unsafe static abs* Assign(abs* h, abs* r)
	{
		ReturnEventManaged target = GetTarget(r);
		GCHandle target2 = (GCHandle)(IntPtr)(*(int*)h);
		target2.Target = target;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abs* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abs* ConstructHandle(abs* h, abs* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abs* ConstructHandle(abs* h, ReturnEventManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static abs* ConstructHandle(abs* h)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ExecuteEventManaged Deref(abr* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ExecuteEventManaged)target.Target;
	}

	internal unsafe static abr* Assign(abr* h, abr* r)
	{
		ExecuteEventManaged target = GetTarget(r);
		GCHandle target2 = (GCHandle)(IntPtr)(*(int*)h);
		target2.Target = target;
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecurityCritical]
	internal unsafe static void FreeHandle(abr* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		target.Free();
		*(int*)h = 0;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal unsafe static abr* ConstructHandle(abr* h, abr* r)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)r);
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(target.Target);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	internal unsafe static abr* ConstructHandle(abr* h, ExecuteEventManaged t)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	[System.Diagnostics.DebuggerStepThrough]
	[System.Security.SecuritySafeCritical]
	internal unsafe static abr* ConstructHandle(abr* h)
	{
		IntPtr gCHandle = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)gCHandle.ToPointer();
		return h;
	}

	/// <summary>
	/// Performs the same read as Deref(abu*).
	/// </summary>
	[System.Security.SecuritySafeCritical]
	internal unsafe static PMOperationExecutorManaged GetTarget(abu* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (PMOperationExecutorManaged)target.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ExecRequestManaged GetTarget(abt* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ExecRequestManaged)target.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ReturnEventManaged GetTarget(abs* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ReturnEventManaged)target.Target;
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static ExecuteEventManaged GetTarget(abr* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (ExecuteEventManaged)target.Target;
	}

	/// <summary>
	/// Converts the event name and the parameters, then raises the event on the GUIEventManaged
	/// whose handle sits at offset 4.
	/// </summary>
	internal unsafe static void cjm(IxroVo.GUIEventListener* h, sbyte* strEventName, IxroVo.am* InData)
	{
		System.Collections.Generic.Dictionary<string, object> data = null;
		string eventName = WrapperUtil.ConvertString(strEventName);
		data = WrapperUtil.ConvertParamDict(InData);
		Deref((gq*)((byte*)h + 4)).raise_ListenerEvent(eventName, data);
	}

	[System.Security.SecuritySafeCritical]
	internal unsafe static GUIEventManaged Deref(gq* h)
	{
		GCHandle target = (GCHandle)(IntPtr)(*(int*)h);
		return (GUIEventManaged)target.Target;
	}
}
