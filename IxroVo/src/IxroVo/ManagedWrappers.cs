/*
 * Wraps a native belongings record and a native belongings manager in managed classes, and
 * provides static helpers for native strings, parameter lists, logging and the application folder.
 * BelongingsRecordManaged holds a pointer to a native record, and every property except m_PlayArgs
 * reads and writes that record's fields directly, so changes are seen natively at once. Its
 * version checks pack major and minor into one number. Disposal, whether explicit or by finalizer,
 * runs Dealloc, while BelongingsManagerManaged only keeps the pointer it is given.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;

namespace IxroVo
{
	public sealed unsafe partial class BelongingsRecordManaged : IDisposable
	{
		/// <summary>
		/// Native record that the forwarding properties and version checks dereference; it must
		/// point to a live record before any of them is used.
		/// </summary>
		private BelongingsRecordWin_Export* m_pRecord;

		/// <summary>
		/// The native fields are copied first by the native Copy, then the managed-only members by
		/// CopyManagedMembers; record is dereferenced, so it must not be null.
		/// </summary>
		public void Copy(BelongingsRecordManaged record)
		{
			m_pRecord->Copy(record.m_pRecord);
			CopyManagedMembers(record);
		}

		public bool Validate()
		{
			return m_pRecord->Validate();
		}

		public BelongingsRecordWin_Export* GetBelongingsRecord()
		{
			return m_pRecord;
		}

		public bool IsVersionGreaterThan(uint major, uint minor)
		{
			// Major goes into the upper 16 bits and the low 16 bits of minor into the lower ones,
			// since & binds tighter than |. Major 2, minor 5 gives 0x00020005 = 131077, so
			// m_Version must use the same layout; a minor of 0x10001 is cut to 1.
			return m_pRecord->m_Version > (major << 16 | minor & 0xFFFFu);
		}

		public bool IsVersionGreaterThan_EqualTo(uint major, uint minor)
		{
			// Same packing as IsVersionGreaterThan, so an exact match on major and minor returns
			// true here.
			return m_pRecord->m_Version >= (major << 16 | minor & 0xFFFFu);
		}

		public bool IsVersionLessThan(uint major, uint minor)
		{
			// Same packing as IsVersionGreaterThan; an exact match returns false.
			return m_pRecord->m_Version < (major << 16 | minor & 0xFFFFu);
		}

		//BelongingsRecord::m_bValid
		public bool m_bValid
		{
			get { return m_pRecord->m_bValid; }
			set { m_pRecord->m_bValid = value; }
		}
		public uint m_DefaultFeature
		{
			get { return m_pRecord->m_DefaultFeature; }
			set { m_pRecord->m_DefaultFeature = value; }
		}
		public uint m_SupportedFeatures
		{
			get { return m_pRecord->m_SupportedFeatures; }
			set { m_pRecord->m_SupportedFeatures = value; }
		}
		public uint m_WantedFeature
		{
			get { return m_pRecord->m_WantedFeature; }
			set { m_pRecord->m_WantedFeature = value; }
		}
		public uint m_FeatureOptions
		{
			get { return m_pRecord->m_FeatureOptions; }
			set { m_pRecord->m_FeatureOptions = value; }
		}
		//BelongingsRecord::m_Port
		public int m_Port
		{
			get { return m_pRecord->m_Port; }
			set { m_pRecord->m_Port = value; }
		}

		//BelongingsRecord::m_DeviceType
		public int m_DeviceType
		{
			get { return m_pRecord->m_DeviceType; }
			set { m_pRecord->m_DeviceType = value; }
		}
		//BelongingsRecord::m_DiscoveringState
		public BelongingsState m_DiscoveringState
		{
			get { return (BelongingsState)m_pRecord->m_DiscoveringState; }
			// Converts by numeric value between the managed enum and the global enum of the same
			// name, so their members must line up.
			set { m_pRecord->m_DiscoveringState = (global::BelongingsState)value; }
		}

		//BelongingsRecord::m_CommWay
		public DiscoveryWay m_CommWay
		{
			get { return (DiscoveryWay)m_pRecord->m_CommWay; }
			// Numeric cast between the managed and global DiscoveryWay, as for m_DiscoveringState.
			set { m_pRecord->m_CommWay = (global::DiscoveryWay)value; }
		}
		// BelongingsRecord::m_UID
		public IntPtr m_UID
		{
			get { return new IntPtr((void*)m_pRecord->m_UID); }
			// Stores only the address given, not the bytes it points to, so the buffer must stay
			// valid while the record refers to it.
			set { m_pRecord->m_UID = (byte*)value.ToPointer(); }
		}
		//BelongingsRecord::m_UIDLength
		public int m_UIDLength
		{
			get { return m_pRecord->m_UIDLength; }
			set { m_pRecord->m_UIDLength = value; }
		}
		//BelongingsRecord::m_MAC
		public IntPtr m_MAC
		{
			get { return new IntPtr((void*)m_pRecord->m_MAC); }
			// As with m_UID, only the address is stored; m_MACLength is set separately and is not
			// checked against the buffer.
			set { m_pRecord->m_MAC = (byte*)value.ToPointer(); }
		}
		//BelongingsRecord::m_MACLength
		public int m_MACLength
		{
			get { return m_pRecord->m_MACLength; }
			set { m_pRecord->m_MACLength = value; }
		}
		//BelongingsRecord::m_Attr
		public int m_Attr
		{
			get { return m_pRecord->m_Attr; }
			// The native field is a byte, so the setter truncates: 300 is stored as 44 and the
			// getter then returns 44.
			set { m_pRecord->m_Attr = (byte)value; }
		}
		//BelongingsRecord::xmppSupport
		public bool xmppSupport
		{
			get { return m_pRecord->xmppSupport; }
			set { m_pRecord->xmppSupport = value; }
		}
		//BelongingsRecord::xfOptions
		public int xfOptions
		{
			get { return m_pRecord->xfOptions; }
			set { m_pRecord->xfOptions = value; }
		}
		//BelongingsRecord::wanIP
		public uint wanIP
		{
			get { return m_pRecord->wanIP; }
			set { m_pRecord->wanIP = value; }
		}
		//BelongingsRecord::wanAuthPort
		public ushort wanAuthPort
		{
			get { return m_pRecord->wanAuthPort; }
			set { m_pRecord->wanAuthPort = value; }
		}
		//BelongingsRecord::wanVideoPort
		public ushort wanVideoPort
		{
			get { return m_pRecord->wanVideoPort; }
			set { m_pRecord->wanVideoPort = value; }
		}
		//BelongingsRecord::wanAudioPort
		public ushort wanAudioPort
		{
			get { return m_pRecord->wanAudioPort; }
			set { m_pRecord->wanAudioPort = value; }
		}
		//BelongingsRecord::DomainHandle
		public IntPtr DomainHandle
		{
			get { return new IntPtr(m_pRecord->DomainHandle); }
			// The handle is stored as an untyped pointer and returned wrapped in an IntPtr
			// unchanged.
			set { m_pRecord->DomainHandle = value.ToPointer(); }
		}

		public uint m_Version
		{
			get { return m_pRecord->m_Version; }
			set { m_pRecord->m_Version = value; }
		}
		public uint VideoWidth
		{
			get { return m_pRecord->VideoWidth; }
			set { m_pRecord->VideoWidth = value; }
		}
		public uint VideoHeight
		{
			get { return m_pRecord->VideoHeight; }
			set { m_pRecord->VideoHeight = value; }
		}
		public uint UseHostVideoDim
		{
			get { return m_pRecord->UseHostVideoDim; }
			set { m_pRecord->UseHostVideoDim = value; }
		}
		public uint FPS
		{
			get { return m_pRecord->FPS; }
			set { m_pRecord->FPS = value; }
		}
		public uint Brightness
		{
			get { return m_pRecord->Brightness; }
			set { m_pRecord->Brightness = value; }
		}
		public uint Contrast
		{
			get { return m_pRecord->Contrast; }
			set { m_pRecord->Contrast = value; }
		}
		public uint Hue
		{
			get { return m_pRecord->Hue; }
			set { m_pRecord->Hue = value; }
		}
		public uint Saturation
		{
			get { return m_pRecord->Saturation; }
			set { m_pRecord->Saturation = value; }
		}
		public uint Website
		{
			get { return m_pRecord->Website; }
			set { m_pRecord->Website = value; }
		}
		public bool LiveStreamingFlag
		{
			get { return m_pRecord->LiveStreamingFlag; }
			set { m_pRecord->LiveStreamingFlag = value; }
		}
		public Dictionary<string, object> m_PlayArgs
		{
			// Unlike the other properties, this value is held in a managed field and is not stored
			// in the native record.
			get { return m_PlayArgsValue; }
			set { m_PlayArgsValue = value; }
		}

		/// <summary>
		/// Free managed resources and native unmanaged resources in class; if disposing[flag] is false,
		/// called by garbage collector, so may not reference managed resources.
		/// </summary>
		[HandleProcessCorruptedStateExceptions]
		protected void Dispose(bool disposing)
		{
			// Both branches call Dealloc, so the native release happens whether Dispose or the
			// finalizer started it.
			if (disposing)
			{
				// Dispose managed resources.
				Dealloc();
			}
			else
			{
				// Clean up unmanaged resources only.
				Dealloc();
			}
		}

		/// <summary>
		/// Interface implementation for release resources explicitly.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from running Dealloc a second time after an explicit Dispose.
			GC.SuppressFinalize(this);
		}

		~BelongingsRecordManaged()
		{
			// Finalizer path, taken only if Dispose was never called.
			Dispose(false);
		}
	}

	public sealed unsafe partial class BelongingsManagerManaged : IDisposable
	{
		private BelongingsManagerWin_Export* m_pBelongingsManagerWin_Export;

		[Description("BelongingsManager wrapper for managed cpp")]
		[Category("IxroVo")]
		public BelongingsManagerManaged(BelongingsManagerWin_Export* pExport)
		{
			// Keeps the given pointer as is; it is never checked for null.
			m_pBelongingsManagerWin_Export = pExport;
		}

		/// <summary>
		/// Free managed resources and native unmanaged resources in class; if disposing[flag] is false,
		/// called by garbage collector, so may not reference managed resources.
		/// </summary>
		protected void Dispose(bool disposing)
		{
			// The wrapped manager is not owned here, so nothing is released.
		}

		/// <summary>
		/// Interface implementation for release resources explicitly.
		/// </summary>
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~BelongingsManagerManaged()
		{
			// Dispose(false) does nothing, so finalization leaves the native manager untouched.
			Dispose(false);
		}
	} // BelongingsManagerManaged

	/// <summary>
	/// static functions...
	/// </summary>
	public sealed unsafe partial class WrapperUtil
	{
		/// <summary>
		/// getters for the current top directory the process have been assoc'ed with in the OS (eg: C:\IxroVo).
		/// </summary>
		public static string ApplicationDirectory
		{
			get
			{
				// Takes the parent of the executable's full path, which is the folder that
				// contains the executable.
				return Directory.GetParent(System.Windows.Forms.Application.ExecutablePath).FullName;
			}
		}

		/// <summary>
		/// Converts wstring to managed string.
		/// </summary>
		/// <param name="str">wstring.</param>
		/// <returns>String.</returns>
		public static string ConvertWString(char* str)
		{
			// Reads characters until the first null character and copies them into a new managed
			// string.
			return new string(str);
		}

		public static List<object> ConvertParamList(ParamList* inputList)
		{
			List<object> playArgs_c = new List<object>();
			// The list's first int is used as the cursor and the next int as the end value; if
			// they are equal, the loop is skipped and an empty list is returned.
			int type_i = *(int*)inputList;
			int* end_p = (int*)inputList + 1;
			while (type_i != *end_p)
			{
				// The cursor value itself is passed to ConvertObject as the element's address.
				object val_c = ConvertObject((Obj*)type_i);
				playArgs_c.Add(val_c);
				// Advances by 24 each step, so the loop stops only when the cursor lands exactly
				// on the end value.
				type_i += 24;
			}

			return playArgs_c;
		}

		public static void OutputLog(int sev, string log)
		{
			// Allocates unmanaged memory holding a null-terminated ANSI copy of log for the native
			// call to read.
			sbyte* nativelog = (sbyte*)Marshal.StringToHGlobalAnsi(log).ToPointer();
			try
			{
				Module1.OutputLogMessage(sev, nativelog);
			}
			finally
			{
				// Freed in finally, so the buffer is released even if OutputLogMessage throws.
				Marshal.FreeHGlobal(new IntPtr(nativelog));
			}
		}

		public WrapperUtil()
		{
		}
	} // WrapperUtil
} // namespace IxroVo
