using System.Collections.Concurrent;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using IxroVo;
using NSSModel;
using Xunit;

namespace DraveRia.Tests
{
    public class ViewsTests
    {
        /// <summary>
        /// Plays a mouse drag on the area picker through its own mouse events.
        /// </summary>
        private class Picker : Form1
        {
            public Picker() : base(new NSSScreenMirror()) { }

            public void Drag(Point from, Point to)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
            }
        }

        /// <summary>
        /// What the receiver side is told about the mirrored area; changed is set by the last
        /// notification of a change.
        /// </summary>
        private static ConcurrentDictionary<string, object> WatchMirrorArea(AutoResetEvent changed)
        {
            var seen = new ConcurrentDictionary<string, object>();
            NotificationManagerManaged nm = NotificationManagerManaged.defaultNotificationManager();
            foreach (string edge in new[] { "Left", "Top", "Width", "Height" })
                nm.AddNotification("PM_Desktop_MirrorArea_" + edge, d => seen[edge] = d["VALUE"]);
            nm.AddNotification("PM_Desktop_MirrorArea_Change", d => changed.Set());
            return seen;
        }

        [Fact]
        public void AreaPickerMirrorsTheDraggedRectangleAndCloses()
        {
            var changed = new AutoResetEvent(false);
            var seen = WatchMirrorArea(changed);
            using (var picker = new Picker())
            {
                picker.Show();
                // Dragged from the bottom right up to the top left.
                picker.Drag(new Point(300, 200), new Point(100, 50));

                Assert.True(changed.WaitOne(5000));
                Assert.Equal(100, seen["Left"]);
                Assert.Equal(50, seen["Top"]);
                Assert.Equal(200, seen["Width"]);
                Assert.Equal(150, seen["Height"]);
                Assert.True(picker.IsDisposed);
            }
        }
    }
}
