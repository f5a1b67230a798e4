/*
 * COM interop for enumerating Text Services Framework language profiles, and the profile record
 * that the enumerator fills.
 */
using System.Runtime.InteropServices;
using System;
namespace TSF
{
    [Guid("3d61bf11-ac5f-42c8-a4cb-931bcc28c744")]
    [ComImport]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    interface IEnumTfLanguageProfiles
    {
        void Clone(out IEnumTfLanguageProfiles enumIPP);

        /// <summary>
        /// Returns its HRESULT; SizeParamIndex 2 names fetched, so the marshaler copies back as
        /// many elements as fetched reports.
        /// </summary>
        [PreserveSig]
        Int32 Next(
            Int32 count,
            [MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] [Out] TF_LANGUAGEPROFILE[] profiles,
            out Int32 fetched);

        void Reset();
        void Skip(Int32 count);
    };

    internal struct TF_LANGUAGEPROFILE
    {
        internal Guid clsid;
        internal Int16 langid;
        internal Guid catid;
        /// <summary>
        /// Marshalled as a 4-byte Win32 BOOL so the field layout matches the native record.
        /// </summary>
        [MarshalAs(UnmanagedType.Bool)]
        internal Boolean fActive;
        internal Guid guidProfile;
    };

}
