/*
 * Bridges native objects to managed wrapper objects and supplies the raw memory routines for two
 * native vector layouts. Each handle type is one 32-bit slot holding a GCHandle value. Construct
 * allocates a handle, either empty, around a given object, or around the target of another slot.
 * Assign retargets an existing handle, GetManaged or GetSourceManaged reads its target back, and
 * Free releases it and zeroes the slot. The Raise and InformWall entry points read the handle slot
 * 4 bytes into a native object and forward converted arguments to the managed object behind it,
 * while the vector routines treat a vector as three 32-bit words (first, last, end of storage)
 * over 24-byte Items or 4-byte view pointers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using IxroVo;

internal partial class Module1
{
	/// <summary>
	/// Retargets the handle already stored in h to the object behind param0 rather than allocating
	/// a new one; both slots keep their own handle afterwards, so h must have been built by a
	/// Construct overload first.
	/// </summary>
	internal unsafe static GUIEventHandle* Assign(GUIEventHandle* h, GUIEventHandle* param0) {
		GUIEventManaged t = GetSourceManaged(param0);
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	/// <summary>
	/// Releases the GCHandle so it no longer keeps the managed object alive, then writes 0 into the
	/// slot; the slot must be constructed again before any further GetManaged, Assign or Free.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void Free(GUIEventHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	/// <summary>
	/// Copy construction: allocates a second, independent handle to the same target, so the source
	/// and the copy each own one handle and each must be passed to Free.
	/// </summary>
	[SpecialName]
	internal unsafe static GUIEventHandle* Construct(GUIEventHandle* h, GUIEventHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	/// <summary>
	/// Allocates a normal GCHandle around t, which keeps t reachable until Free, and stores the
	/// handle value as a 32-bit int in h's first word.
	/// </summary>
	internal unsafe static GUIEventHandle* Construct(GUIEventHandle* h, GUIEventManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	/// <summary>
	/// Allocates a handle with a null target so the slot is valid for a later Assign; reading it
	/// before that returns null.
	/// </summary>
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static GUIEventHandle* Construct(GUIEventHandle* h) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	/// <summary>
	/// A null target comes back as null, and a target of another type makes the cast throw
	/// InvalidCastException.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static GUIEventManaged GetSourceManaged(GUIEventHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (GUIEventManaged)gCHandle.Target;
	}

	/// <summary>
	/// Converts the native parameter map into a dictionary first, then finds the managed owner
	/// through the handle stored 4 bytes into the listener and raises its ListenerEvent with that
	/// dictionary.
	/// </summary>
	internal unsafe static void RaiseTaskStateEvent(TaskStateListener* h, ParameterMap* p) {
		Dictionary<string, object> param0 = WrapperUtil.ConvertParamDict(p);
		GetManaged((TaskStateHandle*)((byte*)h + 4)).raise_ListenerEvent(param0);
	}

	[SecuritySafeCritical]
	internal unsafe static TaskStateManaged GetManaged(TaskStateHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (TaskStateManaged)gCHandle.Target;
	}

	/// <summary>
	/// Same retargeting as the GUIEvent Assign: the target is read from param0 and written into h's
	/// existing handle, so no handle is allocated or freed.
	/// </summary>
	internal unsafe static TaskStateHandle* Assign(TaskStateHandle* h, TaskStateHandle* param0) {
		TaskStateManaged t = GetSourceManaged(param0);
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	/// <summary>
	/// After this call the slot holds 0, so a second Free on the same slot cannot release the
	/// handle twice through its old value.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void Free(TaskStateHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	/// <summary>
	/// The new handle in h is separate from the one in param0; freeing one leaves the other's
	/// target reachable.
	/// </summary>
	[SpecialName]
	internal unsafe static TaskStateHandle* Construct(TaskStateHandle* h, TaskStateHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static TaskStateHandle* Construct(TaskStateHandle* h, TaskStateManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static TaskStateHandle* Construct(TaskStateHandle* h) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static TaskStateManaged GetSourceManaged(TaskStateHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (TaskStateManaged)gCHandle.Target;
	}

	/// <summary>
	/// Both values are converted before the lookup, so a throwing conversion leaves the event
	/// unraised; the handle 4 bytes into the observer is read as a PropertyEventHandle, not a
	/// PropertyManagerHandle.
	/// </summary>
	internal unsafe static void RaisePropertyChanged(PropertyObserver* h, Obj* oldValue, Obj* newValue) {
		object param0 = WrapperUtil.ConvertObject(oldValue);
		object paramb0 = WrapperUtil.ConvertObject(newValue);
		GetManaged((PropertyEventHandle*)((byte*)h + 4)).raise_ListenerEvent(param0, paramb0);
	}

	[SecuritySafeCritical]
	internal unsafe static PropertyManagerManaged GetManaged(PropertyManagerHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (PropertyManagerManaged)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static PropertyManagerHandle* Assign(PropertyManagerHandle* h, PropertyManagerManaged t) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Free(PropertyManagerHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	[SpecialName]
	internal unsafe static PropertyManagerHandle* Construct(PropertyManagerHandle* h, PropertyManagerHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static PropertyManagerHandle* Construct(PropertyManagerHandle* h, PropertyManagerManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static PropertyEventManaged GetManaged(PropertyEventHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (PropertyEventManaged)gCHandle.Target;
	}

	/// <summary>
	/// Reads param0 through GetSourceManaged, then writes that target into h's existing handle.
	/// </summary>
	internal unsafe static PropertyEventHandle* Assign(PropertyEventHandle* h, PropertyEventHandle* param0) {
		PropertyEventManaged t = GetSourceManaged(param0);
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Free(PropertyEventHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	[SpecialName]
	internal unsafe static PropertyEventHandle* Construct(PropertyEventHandle* h, PropertyEventHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static PropertyEventHandle* Construct(PropertyEventHandle* h, PropertyEventManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static PropertyEventHandle* Construct(PropertyEventHandle* h) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static PropertyEventManaged GetSourceManaged(PropertyEventHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (PropertyEventManaged)gCHandle.Target;
	}

	/// <summary>
	/// Asks the wall object behind the handle 4 bytes into the wrapper for its window handle and
	/// hands the raw pointer back to native code.
	/// </summary>
	internal unsafe static void* GetWallWindowHandle(IInformWallWrapper* h) {
		IntPtr windowHandle = GetManaged((InformWallHandle*)((byte*)h + 4)).m_InformWall.GetWallWindowHandle();
		return windowHandle.ToPointer();
	}

	/// <summary>
	/// Passes the layout type number through unchanged to the managed wall's LayoutDidChanged.
	/// </summary>
	internal unsafe static void LayoutDidChanged(IInformWallWrapper* h, int type) {
		GetManaged((InformWallHandle*)((byte*)h + 4)).m_InformWall.LayoutDidChanged(type);
	}

	/// <summary>
	/// Wraps the native callback pointer in a new NSInformWallCallbackManaged on each call and
	/// gives it to the managed wall's SetCallback.
	/// </summary>
	internal unsafe static void SetInformWallCallback(IInformWallWrapper* h, NSInformWallCallback_Export* callback) {
		NSInformWallCallbackManaged callback2 = new NSInformWallCallbackManaged(callback);
		GetManaged((InformWallHandle*)((byte*)h + 4)).m_InformWall.SetCallback(callback2);
	}

	/// <summary>
	/// Zeroes first, last and end of storage, which is the empty state the Begin and End readers
	/// expect: both return 0, so iteration takes no steps.
	/// </summary>
	internal unsafe static InformViewList* ConstructInformViewList(InformViewList* h) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	/// <summary>
	/// Hands the list to cme as an InformViewVector, so both types share the same three-word
	/// layout.
	/// </summary>
	internal unsafe static void DestroyInformViewList(InformViewList* h) {
		cme((std.InformViewVector*)h);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorNotEquals(std.InformViewConstIterator* h, std.InformViewConstIterator* _Right) {
		return *(int*)h != *(int*)_Right;
	}

	/// <summary>
	/// Moves forward by 4 bytes, the size of one stored NSInformViewInform pointer in this 32-bit
	/// layout, so starting from base b the next element is at b + 4.
	/// </summary>
	internal unsafe static std.InformViewConstIterator* IteratorIncrement(std.InformViewConstIterator* h) {
		*(int*)h += 4;
		return h;
	}

	/// <summary>
	/// Returns the address held in the iterator as a pointer to the element slot, so the caller
	/// dereferences once more to reach the view.
	/// </summary>
	internal unsafe static NSInformViewInform** IteratorDereference(std.InformViewConstIterator* h) {
		return (NSInformViewInform**)*(int*)h;
	}

	/// <summary>
	/// End is read from the second word (last used), not from end of storage, so unused capacity is
	/// never iterated.
	/// </summary>
	internal unsafe static std.InformViewIterator* End(std.InformViewVector* h, std.InformViewIterator* m) {
		*(int*)m = *(int*)((byte*)h + 4);
		return m;
	}

	/// <summary>
	/// Begin is the first word; for an empty vector it equals End, both being 0.
	/// </summary>
	internal unsafe static std.InformViewIterator* Begin(std.InformViewVector* h, std.InformViewIterator* m) {
		*(int*)m = *(int*)h;
		return m;
	}

	internal unsafe static void DestroyInformViewVector(std.InformViewVector* h) {
		cme(h);
	}

	/// <summary>
	/// Same zeroed three-word empty state as ConstructInformViewList.
	/// </summary>
	internal unsafe static std.InformViewVector* ConstructInformViewVector(std.InformViewVector* h) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static NSIWReturnCallManaged GetManaged(ReturnCallHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (NSIWReturnCallManaged)gCHandle.Target;
	}

	/// <summary>
	/// Copies the target of param0 into h's existing handle; neither slot's handle is replaced.
	/// </summary>
	internal unsafe static ReturnCallHandle* Assign(ReturnCallHandle* h, ReturnCallHandle* param0) {
		NSIWReturnCallManaged t = GetSourceManaged(param0);
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static ReturnCallHandle* Assign(ReturnCallHandle* h, NSIWReturnCallManaged t) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void Free(ReturnCallHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	[SpecialName]
	internal unsafe static ReturnCallHandle* Construct(ReturnCallHandle* h, ReturnCallHandle* param0) {
		// Allocates a fresh handle to param0's target, so h and param0 must each be freed.
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static ReturnCallHandle* Construct(ReturnCallHandle* h, NSIWReturnCallManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static ReturnCallHandle* Construct(ReturnCallHandle* h) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static NSRectManaged GetManaged(RectHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (NSRectManaged)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static NSRectManaged GetSourceManaged(RectHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (NSRectManaged)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void Free(RectHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	internal unsafe static RectHandle* Construct(RectHandle* h, NSRectManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static IInformWallManaged GetManaged(InformWallHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (IInformWallManaged)gCHandle.Target;
	}

	/// <summary>
	/// Reads param0's wall target and stores it in h's existing handle.
	/// </summary>
	internal unsafe static InformWallHandle* Assign(InformWallHandle* h, InformWallHandle* param0) {
		IInformWallManaged t = GetSourceManaged(param0);
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static InformWallHandle* Assign(InformWallHandle* h, IInformWallManaged t) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Free(InformWallHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	[SpecialName]
	internal unsafe static InformWallHandle* Construct(InformWallHandle* h, InformWallHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static InformWallHandle* Construct(InformWallHandle* h, IInformWallManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static InformWallHandle* Construct(InformWallHandle* h) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(null);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IteratorEquals(std.InformViewConstIterator* h, std.InformViewConstIterator* _Right) {
		return *(int*)h == *(int*)_Right;
	}

	/// <summary>
	/// Stores _Parg as the iterator word; _Pvector is not read.
	/// </summary>
	internal unsafe static std.InformViewIterator* ConstructIterator(std.InformViewIterator* h, NSInformViewInform** _Parg, std._Container_base0* _Pvector) {
		*(int*)h = (int)_Parg;
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static NSIWReturnCallManaged GetSourceManaged(ReturnCallHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (NSIWReturnCallManaged)gCHandle.Target;
	}

	[SecuritySafeCritical]
	internal unsafe static IInformWallManaged GetSourceManaged(InformWallHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (IInformWallManaged)gCHandle.Target;
	}

	internal unsafe static void CheckCompatible(std.InformViewConstIterator* h, std.InformViewConstIterator* _Right) {
	}

	internal unsafe static std.InformViewConstIterator* ConstructIterator(std.InformViewConstIterator* h, NSInformViewInform** _Parg, std._Container_base0* _Pvector) {
		*(int*)h = (int)_Parg;
		return h;
	}

	/// <summary>
	/// The allocator is reinterpreted at the vector's own address; no separate storage is read.
	/// </summary>
	internal unsafe static std.InformViewAllocator* GetAllocator(std.InformViewVector* h) {
		return (std.InformViewAllocator*)h;
	}

	internal unsafe static void DestroyRange(std.InformViewVector* h, NSInformViewInform** _First, NSInformViewInform** _Last) {
	}

	internal unsafe static std.InformViewAllocator* GetAllocator(std.InformViewPair* h) {
		return (std.InformViewAllocator*)h;
	}

	internal unsafe static std.InformViewValues* ForwardValues(std.InformViewValues* _Val) {
		return _Val;
	}

	/// <summary>
	/// Zeroes all three words, giving the same empty layout as the vector constructors.
	/// </summary>
	internal unsafe static std.InformViewPair* ConstructPair(std.InformViewPair* h, std._Zero_then_variadic_args_t A_0) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal unsafe static void DestroyRange(NSInformViewInform** _First, NSInformViewInform** _Last, std.InformViewAllocator* _Al) {
	}

	internal unsafe static std.InformViewValues* ConstructValues(std.InformViewValues* h) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal unsafe static std.InformViewAllocator* ForwardAllocator(std.InformViewAllocator* h) {
		return h;
	}

	internal unsafe static void RegisterAtExit() {
		_atexit_m(&coe);
	}

	internal unsafe static void RunModuleInitializer() {
		bra();
	}

	/// <summary>
	/// Reads last from the second word and compares it with end of storage in the third: when they
	/// differ, coj is called with the value; when equal, the vector is full and coy receives the
	/// current last pointer along with the value.
	/// </summary>
	internal unsafe static void PushBack(std.ItemVector* h, std.Item* _Val) {
		uint last = (uint)(*(int*)((byte*)h + 4));
		if ((int)last != *(int*)((byte*)h + 8)) {
			coj(h, _Val);
		} else {
			coy(h, last, _Val);
		}
	}

	/// <summary>
	/// Same branch as PushBack; the two differ only in the parameter name.
	/// </summary>
	internal unsafe static void PushBackMove(std.ItemVector* h, std.Item* value) {
		uint last = (uint)(*(int*)((byte*)h + 4));
		if ((int)last != *(int*)((byte*)h + 8)) {
			coj(h, value);
		} else {
			coy(h, last, value);
		}
	}

	internal unsafe static void DestroyItemVector(std.ItemVector* h) {
		coq(h);
	}

	/// <summary>
	/// Zeroed words mean no buffer, zero size and zero capacity.
	/// </summary>
	internal unsafe static std.ItemVector* ConstructItemVector(std.ItemVector* h) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal unsafe static std.ItemAllocator* CopyAllocator(std.ItemAllocator* h, std.ItemAllocator* _Al) {
		return h;
	}

	/// <summary>
	/// A zero first word means no buffer was allocated, so coq is called only for a non-null
	/// buffer.
	/// </summary>
	internal unsafe static void ReleaseBuffer(std.ItemBuffer* h) {
		uint first = (uint)(*(int*)h);
		if (first != 0u) {
			coq(first);
		}
	}

	internal unsafe static std.ItemAllocator* GetAllocator(std.ItemVector* h) {
		return (std.ItemAllocator*)h;
	}

	internal unsafe static std.ItemAllocator* GetAllocatorConst(std.ItemVector* h) {
		return (std.ItemAllocator*)h;
	}

	internal unsafe static void DestroyRange(std.ItemVector* h, std.Item* _First, std.Item* _Last) {
	}

	/// <summary>
	/// Allocates _Newcapacity Items and makes the vector empty over them: first and last both point
	/// at the buffer and end of storage at buffer + 24 * count, so 3 Items give an end 72 bytes
	/// past the start. The earlier first word is overwritten without being released here.
	/// </summary>
	internal unsafe static void Buy(std.ItemVector* h, uint _Newcapacity) {
		std.Item* buffer = Allocate((std.ItemAllocator*)h, _Newcapacity);
		*(int*)h = (int)buffer;
		*(int*)((byte*)h + 4) = (int)buffer;
		*(int*)((byte*)h + 8) = (int)_Newcapacity * 24 + (int)buffer;
	}

	internal unsafe static std.ItemAllocator* GetAllocator(std.ItemPair* h) {
		return (std.ItemAllocator*)h;
	}

	internal unsafe static std.ItemAllocator* GetAllocatorConst(std.ItemPair* h) {
		return (std.ItemAllocator*)h;
	}

	/// <summary>
	/// Each Item takes 24 bytes; above 178956970 Items the product no longer fits in a uint
	/// (178956970 * 24 = 4294967280), so size is forced to uint.MaxValue instead of wrapping to a
	/// small value.
	/// </summary>
	internal unsafe static std.Item* Allocate(std.ItemAllocator* h, uint _Count) {
		uint size = _Count * 24u;
		if (178956970u < _Count) {
			size = uint.MaxValue;
		}
		void* memory;
		// Requests of 4096 bytes or more go through AllocateAligned and smaller ones through new;
		// a zero count yields null, so an empty request never allocates.
		if (size >= 4096u) {
			memory = AllocateAligned(size);
		} else if (size != 0u) {
			memory = @new(size);
		} else {
			memory = null;
		}
		return (std.Item*)memory;
	}

	internal unsafe static std.Item* Unfancy(std.Item* _Ptr) {
		return _Ptr;
	}

	/// <summary>
	/// _Val1 is not stored; the pair is just zeroed to the empty layout.
	/// </summary>
	internal unsafe static std.ItemPair* ConstructPair(std.ItemPair* h, std._One_then_variadic_args_t __unnamed000, std.ItemAllocator* _Val1) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	/// <summary>
	/// Delegates to cpp with the vector itself passed as the allocator, matching GetAllocator's
	/// reinterpretation.
	/// </summary>
	internal unsafe static std.Item* UninitializedMove(std.ItemVector* h, std.Item* _First, std.Item* _Last, std.Item* _Dest) {
		return cpp(_First, _Last, _Dest, (std.ItemAllocator*)h);
	}

	internal unsafe static std.ItemPair* ConstructPair(std.ItemPair* h, std._Zero_then_variadic_args_t A_0) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	internal unsafe static std.ItemValues* ConstructValues(std.ItemValues* h) {
		*(int*)h = 0;
		*(int*)((byte*)h + 4) = 0;
		*(int*)((byte*)h + 8) = 0;
		return h;
	}

	/// <summary>
	/// Grows by half the current capacity: capacity 10 gives 15, which is returned when _Newsize is
	/// at most 15, otherwise _Newsize (say 20) wins. When adding the half would pass the 178956970
	/// limit, _Newsize is returned unchanged.
	/// </summary>
	internal unsafe static uint CalculateGrowth(std.ItemVector* h, uint _Newsize) {
		// Capacity is the byte span from first to end of storage divided by the 24-byte Item size.
		uint capacity = (uint)((*(int*)((byte*)h + 8) - *(int*)h) / 24);
		uint half = capacity >> 1;
		if (capacity > 178956970u - half) {
			return _Newsize;
		}
		uint grown = half + capacity;
		uint result;
		if (grown >= _Newsize) {
			result = grown;
		} else {
			result = _Newsize;
		}
		return result;
	}

	/// <summary>
	/// Calls cpr and discards its result, whereas UninitializedCopy returns it.
	/// </summary>
	internal unsafe static void MoveOrCopy(std.ItemVector* h, std.Item* _First, std.Item* _Last, std.Item* _Dest) {
		cpr(_First, _Last, _Dest, (std.ItemAllocator*)h);
	}

	internal unsafe static std.Item* UninitializedCopy(std.ItemVector* h, std.Item* _First, std.Item* _Last, std.Item* _Dest) {
		return cpr(_First, _Last, _Dest, (std.ItemAllocator*)h);
	}

	/// <summary>
	/// Same limit as Allocate's overflow guard: the largest Item count whose byte size fits in a
	/// uint.
	/// </summary>
	internal unsafe static uint MaxSize(std.ItemVector* h) {
		return 178956970u;
	}

	internal unsafe static std.ItemAllocator* AllocatorForCopy(std.ItemAllocator* h) {
		return h;
	}

	internal unsafe static uint MaxSize(std.ItemAllocator* A_0) {
		return 178956970u;
	}

	internal unsafe static void MoveOrCopy(std.ItemVector* h, std.Item* _First, std.Item* _Last, std.Item* _Dest, std.NonscalarPtrTag __unnamed003) {
		cpr(_First, _Last, _Dest, (std.ItemAllocator*)h);
	}

	/// <summary>
	/// Counts slots, not used items: an end 72 bytes past first gives 3 even if last equals first.
	/// </summary>
	internal unsafe static uint Capacity(std.ItemVector* h) {
		return (uint)((*(int*)((byte*)h + 8) - *(int*)h) / 24);
	}

	internal unsafe static std.ItemAllocator* ForwardAllocator(std.ItemAllocator* _Arg) {
		return _Arg;
	}

	/// <summary>
	/// Sets first equal to last and returns that pointer, so the backout's range becomes empty and
	/// the items it built are kept.
	/// </summary>
	internal unsafe static std.Item* ReleaseBackout(std.ItemBackout* h) {
		int last = *(int*)((byte*)h + 4);
		*(int*)h = last;
		return (std.Item*)last;
	}

	/// <summary>
	/// First and last both start at _Dest and the allocator pointer goes in the third word; the
	/// range from first to last grows as EmplaceBack builds items.
	/// </summary>
	internal unsafe static std.ItemBackout* ConstructBackout(std.ItemBackout* h, std.Item* _Dest, std.ItemAllocator* _Al_) {
		*(int*)h = (int)_Dest;
		*(int*)((byte*)h + 4) = (int)_Dest;
		*(int*)((byte*)h + 8) = (int)_Al_;
		return h;
	}

	internal unsafe static std.Item* ToAddress(std.Item* _Ptr) {
		return _Ptr;
	}

	internal unsafe static std.Item* ForwardItem(std.Item* _Arg) {
		return _Arg;
	}

	/// <summary>
	/// Builds the item through dea at the current last, then moves last forward by one 24-byte
	/// Item; if dea throws, last is not advanced, so the range covers only finished items.
	/// </summary>
	internal unsafe static void EmplaceBack(std.ItemBackout* h, std.Item* value) {
		dea(*(int*)((byte*)h + 4), value);
		*(int*)((byte*)h + 4) = *(int*)((byte*)h + 4) + 24;
	}

	internal unsafe static std.Item* MoveItem(std.Item* _Arg) {
		return _Arg;
	}

	internal unsafe static std.Item* AddressOf(std.Item* _Arg) {
		return _Arg;
	}

	/// <summary>
	/// The allocator argument is ignored; construction happens in place through dea.
	/// </summary>
	internal unsafe static void ConstructItem(std.ItemAllocator* __unnamed000, std.Item* _Ptr, std.Item* value) {
		dea(_Ptr, value);
	}

	[SecuritySafeCritical]
	internal unsafe static RtspPairingServiceWinManaged GetManaged(RtspPairingServiceHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (RtspPairingServiceWinManaged)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static RtspPairingServiceHandle* Assign(RtspPairingServiceHandle* h, RtspPairingServiceWinManaged t) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void Free(RtspPairingServiceHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	[SpecialName]
	internal unsafe static RtspPairingServiceHandle* Construct(RtspPairingServiceHandle* h, RtspPairingServiceHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static RtspPairingServiceHandle* Construct(RtspPairingServiceHandle* h, RtspPairingServiceWinManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static std.Item* ForwardValue(std.Item* _Val) {
		return _Val;
	}

	internal unsafe static void VerifyRange(std.IteratorCategory* _Left, std.IteratorCategory* _Right) {
	}

	/// <summary>
	/// Converts the parameter map before the lookup, then raises ListenerEvent on the notification
	/// object whose handle sits 4 bytes into the listener.
	/// </summary>
	internal unsafe static void RaiseVirtualUVCEvent(VirtualUVCNotificationListener* h, ParameterMap* p) {
		Dictionary<string, object> param0 = WrapperUtil.ConvertParamDict(p);
		GetManaged((VirtualUVCNotificationHandle*)((byte*)h + 4)).raise_ListenerEvent(param0);
	}

	[SecuritySafeCritical]
	internal unsafe static VirtualUVCDeviceControllerWinManaged GetManaged(VirtualUVCControllerHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (VirtualUVCDeviceControllerWinManaged)gCHandle.Target;
	}

	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static VirtualUVCControllerHandle* Assign(VirtualUVCControllerHandle* h, VirtualUVCDeviceControllerWinManaged t) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void Free(VirtualUVCControllerHandle* h) {
		IntPtr ptr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)ptr;
		gCHandle.Free();
		*(int*)h = 0;
	}

	[SpecialName]
	internal unsafe static VirtualUVCControllerHandle* Construct(VirtualUVCControllerHandle* h, VirtualUVCControllerHandle* param0) {
		IntPtr ptr = new IntPtr(*(int*)param0);
		ptr = (IntPtr)GCHandle.Alloc(((GCHandle)ptr).Target);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	internal unsafe static VirtualUVCControllerHandle* Construct(VirtualUVCControllerHandle* h, VirtualUVCDeviceControllerWinManaged t) {
		IntPtr ptr = (IntPtr)GCHandle.Alloc(t);
		*(int*)h = (int)ptr.ToPointer();
		return h;
	}

	[SecuritySafeCritical]
	internal unsafe static VirtualUVCNotificationManaged GetManaged(VirtualUVCNotificationHandle* h) {
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		return (VirtualUVCNotificationManaged)gCHandle.Target;
	}

	/// <summary>
	/// h must already hold a constructed handle; param0's handle is only read and stays unchanged.
	/// </summary>
	internal unsafe static VirtualUVCNotificationHandle* Assign(VirtualUVCNotificationHandle* h, VirtualUVCNotificationHandle* param0) {
		// The source target is read through GetManaged and the existing handle in h is retargeted, as in
		// the other Assign overloads.
		VirtualUVCNotificationManaged t = GetManaged(param0);
		IntPtr intPtr = new IntPtr(*(int*)h);
		GCHandle gCHandle = (GCHandle)intPtr;
		gCHandle.Target = t;
		return h;
	}
}
