/*
 * Declares an IUnknown-based COM interface, bound by its GUID, whose methods map to vtable slots
 * in declaration order; SetDefaultEndpoint is the only one declared with parameters.
 */
using System;
using System.Runtime.InteropServices;
using NAudio.CoreAudioApi;


namespace DraveRia
{
    [ComImport]
    [Guid("568b9108-44bf-40b4-9006-86afe5b5a620")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    internal interface IPolicyConfigVista
    {
        [PreserveSig]
        int GetMixFormat();

        [PreserveSig]
        int GetDeviceFormat();

        [PreserveSig]
        int SetDeviceFormat();

        [PreserveSig]
        int GetProcessingPeriod();

        [PreserveSig]
        int SetProcessingPeriod();

        [PreserveSig]
        int GetShareMode();

        [PreserveSig]
        int SetShareMode();

        [PreserveSig]
        int GetPropertyValue();

        [PreserveSig]
        int SetPropertyValue();

        /// <summary>
        /// Returns the raw HRESULT because of PreserveSig, so callers check it themselves; the
        /// device ID goes across as a UTF-16 string pointer.
        /// </summary>
        [PreserveSig]
        int SetDefaultEndpoint([MarshalAs(UnmanagedType.LPWStr)] string wszDeviceId, Role eRole);

        [PreserveSig]
        int SetEndpointVisibility();
    }
}
