using System;
using System.Runtime.InteropServices;

namespace DraveRia
{
    /// <summary>
    /// The user's folders that the program writes to.
    /// </summary>
    public enum KnownFolder
    {
        Downloads
    }

    /// <summary>
    /// Paths of the user's known folders, from the shell (SHGetKnownFolderPath).
    /// </summary>
    public static class KnownFolders
    {
        // FOLDERID_* of each KnownFolder, in its order.
        private static readonly Guid[] s_FolderIDs = { new Guid("374DE290-123F-4565-9164-39C4925E467B") };

        [DllImport("shell32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
        private static extern string SHGetKnownFolderPath([MarshalAs(UnmanagedType.LPStruct)] Guid rfid, uint dwFlags, IntPtr hToken);

        public static string GetPath(KnownFolder knownFolder)
        {
            return SHGetKnownFolderPath(s_FolderIDs[(int)knownFolder], 0, IntPtr.Zero);
        }
    }
}
