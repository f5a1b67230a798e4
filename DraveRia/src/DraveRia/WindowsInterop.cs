using System;
using System.Runtime.InteropServices;

namespace DraveRia
{
    /// <summary>The Windows folders DownloadCellController asks for.</summary>
    public enum KnownFolder { Downloads }

    public static class KnownFolders
    {
        // FOLDERID_Downloads, in KnownFolder's order.
        static readonly Guid[] m_FolderIDs = { new Guid("374DE290-123F-4565-9164-39C4925E467B") };

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true)]
        static extern int SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken, out string ppszPath);

        /// <summary>
        /// The enum value indexes m_FolderIDs, so each new KnownFolder member needs its GUID at the
        /// same position in the array.
        /// </summary>
        public static string GetPath(KnownFolder Folder)
        {
            string path;
            // A failing HRESULT becomes an exception, so a path is returned only on success; flags
            // 0 and a null token ask for the current user's default location.
            Marshal.ThrowExceptionForHR(SHGetKnownFolderPath(m_FolderIDs[(int)Folder], 0, IntPtr.Zero, out path));
            return path;
        }
    }

    /// <summary>The Windows audio policy-config COM class behind IPolicyConfigVista.</summary>
    [ComImport, Guid("294935CE-F637-4E7C-A41B-AB255460B862")]
    internal class _CPolicyConfigVistaClient
    {
    }
}
