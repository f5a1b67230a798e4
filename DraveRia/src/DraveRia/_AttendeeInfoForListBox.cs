/*
 * Bindable attendee list entry: name, picture source and selection flag.
 */
using System.Windows.Media;

namespace DraveRia
{
    class _AttendeeInfoForListBox
    {
        public string JoinerName { get; set; }
        public ImageSource InfoPicPath { get; set; }
        public bool IsSelected { get; set; }
    }
}
