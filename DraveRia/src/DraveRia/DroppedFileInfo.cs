/*
 * Holds a dropped file's path, name and icon, the controls that show it, and its label size.
 */
using System.Windows;
using System.Windows.Controls;

namespace DraveRia
{
    public class DroppedFileInfo
    {
        public string FilePath;
        public string FileName;
        public System.Drawing.Icon FileIcon;
        public Image ImageControl;
        public Label FileLabel;
        public System.Windows.Size FileLabelSize;
    }
}
