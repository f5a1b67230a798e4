/*
 * Bridges native callers to managed objects, and also holds small helpers for a linked structure
 * built from 24-byte nodes. Each managed object is reached through a GCHandle whose value is
 * stored as a 32-bit int in the first four bytes of a slot. Wrapper entry points find that slot
 * four bytes into the wrapper, recover the object with Deref, convert native strings and parameter
 * blocks through WrapperUtil, and then forward the call. A slot must be filled by a
 * ConstructHandle overload before Deref, GetTarget or Assign can read it, and FreeHandle ends its
 * life by freeing the handle and writing 0 back. The node helpers read links and flags at fixed
 * byte offsets, and they free blocks with delete using a size of 24.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

internal partial class Module1
{
	/// <summary>
	/// Writes nothing to h or _Ptr; the body is empty.
	/// </summary>
	unsafe internal static void _Construct(std.ff* h, std.fe* _Ptr)
	{
	}
	/// <summary>
	/// Returns the same constant bound that _Get_size_of_n checks before it multiplies by 24, so a
	/// count this method allows gives a size that still fits in a uint.
	/// </summary>
	unsafe internal static uint max_size(std.fc* h)
	{
		return 178956970u;
	}
	unsafe internal static uint max_size(std.fg* allocator)
	{
		return 178956970u;
	}
	/// <summary>
	/// The pointer is only reinterpreted, not offset, so the allocator is read from the very start
	/// of the object at h.
	/// </summary>
	unsafe internal static std.fg* _Getal(std.fc* h)
	{
		return (std.fg*)h;
	}
	unsafe internal static std.fg* _Getal(std.fi* h)
	{
		return (std.fg*)h;
	}
	/// <summary>
	/// Returns true only when the byte at offset 13 of _Bound is zero and *_Keyval is not below the
	/// uint at offset 16. For example, with a zero flag and a stored 5, a key of 5 or 7 gives true
	/// and a key of 4 gives false. A nonzero flag gives false for any key.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool _Kfn(std.fc* h, std.fe* _Bound, uint* _Keyval)
	{
		int m;
		// Both reads use fixed offsets into _Bound, so a change to the node layout must keep the
		// flag at byte 13 and the key at byte 16.
		if (*(sbyte*)((byte*)_Bound + 13) == 0 && !(*_Keyval < *(uint*)((byte*)_Bound + 16)))
		{
			m = 1;
		}
		else
		{
			m = 0;
		}
		return (byte)m != 0;
	}
	unsafe internal static void _Erase(std.ff* h, std.fg* _Al, std.fe* _Rootnode)
	{
		// A nonzero byte at offset 13 ends the walk, so a call that starts on such a node frees
		// nothing.
		if (*(sbyte*)((byte*)_Rootnode + 13) == 0)
		{
			do
			{
				// The subtree reached through offset 8 is freed by recursion first, and the loop
				// then follows the link at offset 0 without recursing, so the recursion depth
				// grows only along the offset-8 links.
				_Erase(h, _Al, *(std.fe**)((byte*)_Rootnode + 8));
				// The current node is kept aside and its offset-0 link is read before the delete.
				// Reading that link after the block is freed would touch released memory.
				std.fe* node = _Rootnode;
				_Rootnode = *(std.fe**)_Rootnode;
				delete(node, 24u);
			} while (*(sbyte*)((byte*)_Rootnode + 13) == 0);
		}
	}
	/// <summary>
	/// Frees a single node as a 24-byte block; _Al is not used.
	/// </summary>
	unsafe internal static void _Deallocate(std.fg* _Al, std.fe* _Ptr)
	{
		delete(_Ptr, 24u);
	}
	/// <summary>
	/// The pointer value goes into bytes 0–3 and the bool goes into byte 4 of h, the same layout
	/// that _Make_pair writes.
	/// </summary>
	unsafe internal static std.fj* _Pair(std.fj* h, std.fe** _Val1, bool* _Val2)
	{
		*(int*)h = *(int*)_Val1;
		*((byte*)h + 4) = *(byte*)_Val2;
		return h;
	}
	unsafe internal static uint* _Forward(uint* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Stores the address m as a 32-bit int in the first four bytes of h, where get later reads it
	/// back.
	/// </summary>
	unsafe internal static std.fr* _StorePointer(std.fr* h, uint* m)
	{
		*(int*)h = (int)m;
		return h;
	}
	unsafe internal static std.br* _Forward(std.br* h)
	{
		return h;
	}
	unsafe internal static std.fj* _Make_pair(std.fj* h, std.fe** _Val1, bool* _Val2)
	{
		*(int*)h = *(int*)_Val1;
		*((byte*)h + 4) = *(byte*)_Val2;
		return h;
	}
	unsafe internal static std.fh* _Forward(std.fh* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Sets both 4-byte fields of h to zero; the tag argument is not read.
	/// </summary>
	unsafe internal static std.fi* _Compressed_pair(std.fi* h, std._Zero_then_variadic_args_t A_0)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}
	unsafe internal static std.fe** _Unfancy(std.fe** _Val)
	{
		return _Val;
	}
	/// <summary>
	/// Copies the 4-byte pointer value from _Val into _Ptr; the allocator is not used.
	/// </summary>
	unsafe internal static void construct(std.fg* allocator, std.fe** _Ptr, std.fe** _Val)
	{
		*(int*)_Ptr = *(int*)_Val;
	}
	/// <summary>
	/// Returns the old value of *_Val after it has been replaced with *_New_val, so the caller can
	/// still release the old pointer.
	/// </summary>
	unsafe internal static std.fe* exchange(std.fe** _Val, void** _New_val)
	{
		int h = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.fe*)h;
	}
	unsafe internal static void destroy(std.fg* allocator, std.fe** _Ptr)
	{
	}
	unsafe internal static void destroy(std.fg* allocator, std.fa* _Ptr)
	{
	}
	/// <summary>
	/// Turns a node count into a byte size at 24 bytes per node. A count of 2 gives 48, and a count
	/// of 0 gives 0. Any count above the constant returns uint.MaxValue instead of a product that
	/// has wrapped around, so a later allocation of that size fails instead of returning a block
	/// that is too small.
	/// </summary>
	internal static uint _Get_size_of_n(uint _Count)
	{
		uint h = _Count * 24u;
		uint m;
		if (178956970u >= _Count)
		{
			m = h;
		}
		else
		{
			m = uint.MaxValue;
		}
		h = m;
		return h;
	}
	unsafe internal static std.ff* _Unfancy(std.ff* _Val)
	{
		return _Val;
	}
	unsafe internal static void deallocate(std.fg* _Al, std.fe* _Ptr)
	{
		delete(_Ptr, 24u);
	}
	/// <summary>
	/// Swaps two single bytes through a temporary value.
	/// </summary>
	unsafe internal static void swap(sbyte* _Left, sbyte* _Right)
	{
		sbyte m = *_Left;
		*_Left = *_Right;
		*_Right = m;
	}
	/// <summary>
	/// Sets both 4-byte fields at h to zero.
	/// </summary>
	unsafe internal static std.ff* _Tree_val(std.ff* h)
	{
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}
	unsafe internal static std.fg* _Wrap_alloc(std.fg* h)
	{
		return h;
	}
	unsafe internal static std.fh* _Getcomp(std.fc* h)
	{
		return (std.fh*)h;
	}
	/// <summary>
	/// Compares with a plain unsigned less-than, so equal keys give false both ways. The object at
	/// h is not read.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool _Lt(std.fh* h, uint* _Left, uint* _Right)
	{
		return *_Left < *_Right;
	}
	/// <summary>
	/// Reads the allocator pointer that _Tree stored at offset 0, so _Tree has to run first. Offset
	/// 4 is cleared before the call, so it holds 0 and not a stale value until AllocateMapNodes
	/// returns its single node.
	/// </summary>
	unsafe internal static void _Init_head(std.fl* h)
	{
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 4) = (int)AllocateMapNodes((std.fg*)*(int*)h, 1u);
	}
	/// <summary>
	/// Stores the allocator at offset 0 and leaves offset 4 empty for _Init_head to fill.
	/// </summary>
	unsafe internal static std.fl* _Tree(std.fl* h, std.fg* _Al_)
	{
		*(int*)h = (int)_Al_;
		*(int*)((byte*)h + 4) = 0;
		return h;
	}
	unsafe internal static std.fh* _Getcomp(std.fk* h)
	{
		return (std.fh*)h;
	}
	unsafe internal static uint* _Unfancy(std.fa* _Val)
	{
		return (uint*)_Val;
	}
	unsafe internal static std.fe* exchange(std.fe** _Val, std.fe** _New_val)
	{
		int h = *(int*)_Val;
		*(int*)_Val = *(int*)_New_val;
		return (std.fe*)h;
	}
	unsafe internal static std.fe** _Forward(std.fe** _Arg)
	{
		return _Arg;
	}
	unsafe internal static bool* _Forward(bool* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Stores the address _This_arg as an int in the first four bytes, the field that get reads.
	/// </summary>
	unsafe internal static std.fr* _Tuple_val(std.fr* h, uint* _This_arg)
	{
		*(int*)h = (int)_This_arg;
		return h;
	}
	unsafe internal static std.piecewise_construct_t* _Forward(std.piecewise_construct_t* _Arg)
	{
		return _Arg;
	}
	unsafe internal static std.fr* _Forward(std.fr* _Arg)
	{
		return _Arg;
	}
	unsafe internal static std.br* _Move(std.br* _Arg)
	{
		return _Arg;
	}
	unsafe internal static std.fe** _Move(std.fe** _Arg)
	{
		return _Arg;
	}
	unsafe internal static std.fe** addressof(std.fe** _Arg)
	{
		return _Arg;
	}
	unsafe internal static sbyte* _Forward(sbyte* _Arg)
	{
		return _Arg;
	}
	unsafe internal static std.fr* _Tuple_val(std.fr* h, std._Exact_args_t exactArgs, uint* _This_arg)
	{
		*(int*)h = (int)_This_arg;
		return h;
	}
	unsafe internal static std.br* _Compressed_pair(std.br* h, std._Exact_args_t A_0)
	{
		return h;
	}
	unsafe internal static std.ft* _Tuple_val(std.ft* h, uint* _Arg)
	{
		*(int*)h = (int)_Arg;
		return h;
	}
	unsafe internal static std.fr* _Move(std.fr* _Arg)
	{
		return _Arg;
	}
	/// <summary>
	/// Reads the first four bytes of the tuple back as a pointer, which undoes what _Tuple_val and
	/// _StorePointer write.
	/// </summary>
	unsafe internal static uint* get(std.fr* _Tuple)
	{
		return (uint*)*(int*)_Tuple;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.HelperServiceBrokerManaged Deref(gd* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.HelperServiceBrokerManaged)n.Target;
	}
	/// <summary>
	/// Changes the target of the handle already in the slot. No new handle is allocated, so the int
	/// stored in the slot stays the same.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static gd* Assign(gd* h, IxroVo.HelperServiceBrokerManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
	/// <summary>
	/// Frees the handle and then writes 0 into the slot, so the slot no longer holds the value of
	/// the freed handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(gd* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	/// <summary>
	/// Allocates a second handle to the same target instead of copying the int. The two slots are
	/// then independent, and each needs its own FreeHandle.
	/// </summary>
	unsafe internal static gd* ConstructHandle(gd* h, gd* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	/// <summary>
	/// Allocates a new handle for t and stores its value as a 32-bit int in the slot.
	/// </summary>
	unsafe internal static gd* ConstructHandle(gd* h, IxroVo.HelperServiceBrokerManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	/// <summary>
	/// Turns the native parameter block into a dictionary before the managed observer is reached
	/// through the handle slot at offset 4 of the wrapper.
	/// </summary>
	unsafe internal static void OnStatusChange(IxroVo.PMConferenceObserverWrapper* h, uint State, IxroVo.am* InfoData)
	{
		Dictionary<string, object> m = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
		Deref((gl*)((byte*)h + 4)).m_Observer.OnStatusChange(State, m);
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMConferenceHostManaged Deref(gn* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMConferenceHostManaged)n.Target;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static gn* Assign(gn* h, IxroVo.PMConferenceHostManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(gn* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	unsafe internal static gn* ConstructHandle(gn* h, gn* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static gn* ConstructHandle(gn* h, IxroVo.PMConferenceHostManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.ConferenceHostReturnCallManaged Deref(gm* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.ConferenceHostReturnCallManaged)n.Target;
	}
	/// <summary>
	/// The target of r is read before h's handle is changed, so the same handle can be the source
	/// and the destination.
	/// </summary>
	unsafe internal static gm* Assign(gm* h, gm* r)
	{
		IntPtr m;
		IxroVo.ConferenceHostReturnCallManaged n = GetTarget(r);
		m = new IntPtr(*(int*)h);
		GCHandle o = GCHandle.FromIntPtr(m);
		o.Target = n;
		return h;
	}
	[SecurityCritical]
	[DebuggerStepThrough]
	unsafe internal static gm* Assign(gm* h, IxroVo.ConferenceHostReturnCallManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(gm* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	unsafe internal static gm* ConstructHandle(gm* h, gm* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static gm* ConstructHandle(gm* h, IxroVo.ConferenceHostReturnCallManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	/// <summary>
	/// Allocates a handle with a null target, so a later Assign can set the object without
	/// allocating a new handle.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	unsafe internal static gm* ConstructHandle(gm* h)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMConferenceObserverManaged Deref(gl* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMConferenceObserverManaged)n.Target;
	}
	/// <summary>
	/// Does the same as Deref for this slot type; Assign(gl*, gl*) reads the source through it.
	/// </summary>
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMConferenceObserverManaged GetTarget(gl* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMConferenceObserverManaged)n.Target;
	}
	unsafe internal static gl* Assign(gl* h, gl* r)
	{
		IntPtr m;
		IxroVo.PMConferenceObserverManaged n = GetTarget(r);
		m = new IntPtr(*(int*)h);
		GCHandle o = GCHandle.FromIntPtr(m);
		o.Target = n;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static gl* Assign(gl* h, IxroVo.PMConferenceObserverManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(gl* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	unsafe internal static gl* ConstructHandle(gl* h, gl* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static gl* ConstructHandle(gl* h, IxroVo.PMConferenceObserverManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	unsafe internal static gl* ConstructHandle(gl* h)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.ConferenceHostReturnCallManaged GetTarget(gm* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.ConferenceHostReturnCallManaged)n.Target;
	}
	/// <summary>
	/// Forwards the new mode to the managed view controller held at offset 4 of the wrapper and
	/// returns its answer.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool ChangeDisplayMode(IxroVo.PMGUIDisplayViewControllerWrapper* h, int NewModeID)
	{
		return Deref((hd*)((byte*)h + 4)).m_ViewController.ChangeDisplayMode(NewModeID);
	}
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool ChangeAppearance(IxroVo.PMGUIDisplayViewControllerWrapper* h, int ViewID, IxroVo.am* InfoData)
	{
		Dictionary<string, object> m = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
		return Deref((hd*)((byte*)h + 4)).m_ViewController.ChangeAppearance(ViewID, m);
	}
	/// <summary>
	/// n starts as null, and *pViewHandle is written only when the managed call returns true,
	/// pViewHandle is not null and the returned object is a boxed IntPtr. In every other case the
	/// caller's value is left as it was, while the managed result is still returned.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool AcquireDisplayView(IxroVo.PMGUIDisplayViewControllerWrapper* h, int ViewID, void** pViewHandle)
	{
		bool m;
		object n = null;
		m = Deref((hd*)((byte*)h + 4)).m_ViewController.AcquireDisplayView(ViewID, ref n);
		if (m && pViewHandle != null && n is IntPtr)
		{
			IntPtr o = (IntPtr)n;
			*pViewHandle = o.ToPointer();
		}
		return m;
	}
	unsafe internal static void ReleaseDisplayView(IxroVo.PMGUIDisplayViewControllerWrapper* h, int ViewID)
	{
		Deref((hd*)((byte*)h + 4)).m_ViewController.ReleaseDisplayView(ViewID);
	}
	/// <summary>
	/// Returns the mode number that the managed view controller reports.
	/// </summary>
	unsafe internal static int GetDisplayMode(IxroVo.PMGUIDisplayViewControllerWrapper* h)
	{
		return Deref((hd*)((byte*)h + 4)).m_ViewController.GetDisplayMode();
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMDisplayViewManagerManaged Deref(he* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMDisplayViewManagerManaged)n.Target;
	}
	[SecurityCritical]
	[DebuggerStepThrough]
	unsafe internal static he* Assign(he* h, IxroVo.PMDisplayViewManagerManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(he* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	unsafe internal static he* ConstructHandle(he* h, he* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static he* ConstructHandle(he* h, IxroVo.PMDisplayViewManagerManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMGUIDisplayViewControllerManaged Deref(hd* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMGUIDisplayViewControllerManaged)n.Target;
	}
	unsafe internal static hd* Assign(hd* h, hd* r)
	{
		IntPtr m;
		IxroVo.PMGUIDisplayViewControllerManaged n = GetTarget(r);
		m = new IntPtr(*(int*)h);
		GCHandle o = GCHandle.FromIntPtr(m);
		o.Target = n;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(hd* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	unsafe internal static hd* ConstructHandle(hd* h, hd* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static hd* ConstructHandle(hd* h, IxroVo.PMGUIDisplayViewControllerManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	unsafe internal static hd* ConstructHandle(hd* h)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMGUIDisplayViewControllerManaged GetTarget(hd* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMGUIDisplayViewControllerManaged)n.Target;
	}
	/// <summary>
	/// Wraps the export in a new managed job before asking the delegate about it.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool OnNewJob(IxroVo.PMJobDelegateWrapper* h, sbyte* JobName, IxroVo.PMJobWin_Export* pJobExport)
	{
		IxroVo.PMJobManaged m;
		bool n;
		string o = IxroVo.WrapperUtil.ConvertString(JobName);
		m = new IxroVo.PMJobManaged(pJobExport);
		n = Deref((ho*)((byte*)h + 4)).m_GUIDelegate.OnNewJob(o, m);
		// When the delegate rejects the job, the export is detached first and the managed wrapper
		// is disposed after that. When the delegate accepts, the job is not disposed here.
		if (!n)
		{
			m.DeattachExport();
			if (m != null)
			{
				((IDisposable)m).Dispose();
			}
		}
		return n;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMJobDelegateManaged Deref(ho* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMJobDelegateManaged)n.Target;
	}
	unsafe internal static ho* Assign(ho* h, ho* r)
	{
		IntPtr m;
		IxroVo.PMJobDelegateManaged n = GetTarget(r);
		m = new IntPtr(*(int*)h);
		GCHandle o = GCHandle.FromIntPtr(m);
		o.Target = n;
		return h;
	}
	[DebuggerStepThrough]
	[SecurityCritical]
	unsafe internal static void FreeHandle(ho* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	unsafe internal static ho* ConstructHandle(ho* h, ho* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static ho* ConstructHandle(ho* h, IxroVo.PMJobDelegateManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	unsafe internal static ho* ConstructHandle(ho* h)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMJobDelegateManaged GetTarget(ho* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMJobDelegateManaged)n.Target;
	}
	/// <summary>
	/// Converts the native feature name and returns the managed delegate's decision.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	unsafe internal static bool CanFeatureStart(IxroVo.PMPBCGUIDelegateWrapper* h, sbyte* FeatureName)
	{
		string m = IxroVo.WrapperUtil.ConvertString(FeatureName);
		return Deref((gp*)((byte*)h + 4)).m_GUIDelegate.CanFeatureStart(m);
	}
	/// <summary>
	/// The raw native handle is boxed as an IntPtr object, so the managed side gets an opaque value
	/// and not a pointer.
	/// </summary>
	unsafe internal static void BeforeFeatureStart(IxroVo.PMPBCGUIDelegateWrapper* h, sbyte* FeatureName, void* theHandle)
	{
		object m;
		IntPtr n;
		string o = IxroVo.WrapperUtil.ConvertString(FeatureName);
		n = new IntPtr(theHandle);
		m = n;
		Deref((gp*)((byte*)h + 4)).m_GUIDelegate.BeforeFeatureStart(o, m);
	}
	/// <summary>
	/// Converts the name, the parameter block and the boxed handle first, then forwards all of them
	/// with the state.
	/// </summary>
	unsafe internal static void OnFeatureStatusChanged(IxroVo.PMPBCGUIDelegateWrapper* h, sbyte* FeatureName, void* theHandle, int State, IxroVo.am* InfoData)
	{
		object m;
		IntPtr n;
		Dictionary<string, object> o;
		string p = IxroVo.WrapperUtil.ConvertString(FeatureName);
		o = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
		n = new IntPtr(theHandle);
		m = n;
		Deref((gp*)((byte*)h + 4)).m_GUIDelegate.OnFeatureStatusChanged(p, m, State, o);
	}
	/// <summary>
	/// Same forwarding as the feature callback, but no name is passed.
	/// </summary>
	unsafe internal static void OnPBCStatusChanged(IxroVo.PMPBCGUIDelegateWrapper* h, void* theHandle, int State, IxroVo.am* InfoData)
	{
		object m;
		IntPtr n;
		Dictionary<string, object> o = IxroVo.WrapperUtil.ConvertParamDict(InfoData);
		n = new IntPtr(theHandle);
		m = n;
		Deref((gp*)((byte*)h + 4)).m_GUIDelegate.OnPBCStatusChanged(m, State, o);
	}
	/// <summary>
	/// Rebuilds the handle from the slot and casts its target to the return-call type.
	/// </summary>
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PBCReturnCallManaged Deref(go* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PBCReturnCallManaged)n.Target;
	}
	/// <summary>
	/// The target is read from the source slot through Deref and then set on this slot's existing
	/// handle.
	/// </summary>
	unsafe internal static go* Assign(go* h, go* r)
	{
		IntPtr m;
		IxroVo.PBCReturnCallManaged n = Deref(r);
		m = new IntPtr(*(int*)h);
		GCHandle o = GCHandle.FromIntPtr(m);
		o.Target = n;
		return h;
	}
	/// <summary>
	/// Changes the target in place, so no second handle is created.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	unsafe internal static go* Assign(go* h, IxroVo.PBCReturnCallManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
	[SecurityCritical]
	[DebuggerStepThrough]
	unsafe internal static void FreeHandle(go* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Free();
		*(int*)h = 0;
	}
	/// <summary>
	/// Allocates an independent handle that points to the same target as r; it must be freed on its
	/// own.
	/// </summary>
	unsafe internal static go* ConstructHandle(go* h, go* r)
	{
		IntPtr m = new IntPtr(*(int*)r);
		GCHandle o = GCHandle.FromIntPtr(m);
		IntPtr n = GCHandle.ToIntPtr(GCHandle.Alloc(o.Target));
		*(int*)h = (int)n.ToPointer();
		return h;
	}
	unsafe internal static go* ConstructHandle(go* h, IxroVo.PBCReturnCallManaged t)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(t));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	/// <summary>
	/// Allocates a handle with no target, so Deref returns null until Assign sets one.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	unsafe internal static go* ConstructHandle(go* h)
	{
		IntPtr m = GCHandle.ToIntPtr(GCHandle.Alloc(null));
		*(int*)h = (int)m.ToPointer();
		return h;
	}
	/// <summary>
	/// Rebuilds the handle from the slot and returns its target as the GUI delegate used by the
	/// feature callbacks above.
	/// </summary>
	[SecuritySafeCritical]
	unsafe internal static IxroVo.PMPBCGUIDelegateManaged Deref(gp* h)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		return (IxroVo.PMPBCGUIDelegateManaged)n.Target;
	}
	/// <summary>
	/// The target is read from the source slot through Deref and then set on this slot's existing
	/// handle.
	/// </summary>
	unsafe internal static gp* Assign(gp* h, gp* r)
	{
		IntPtr m;
		IxroVo.PMPBCGUIDelegateManaged n = Deref(r);
		m = new IntPtr(*(int*)h);
		GCHandle o = GCHandle.FromIntPtr(m);
		o.Target = n;
		return h;
	}
	/// <summary>
	/// Changes the target of the handle already in the slot; the slot's int value stays the same.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	unsafe internal static gp* Assign(gp* h, IxroVo.PMPBCGUIDelegateManaged t)
	{
		IntPtr m = new IntPtr(*(int*)h);
		GCHandle n = GCHandle.FromIntPtr(m);
		n.Target = t;
		return h;
	}
}
