using System.Drawing;
using System.Windows.Forms;
using NSSModel;

namespace DraveRia
{
    /// <summary>
    /// The desktop-area picker of "Mirror specific area". The panel that opens it has already
    /// called StartMirrorArea and hidden itself; it places this form maximized on the mirrored
    /// display. The user drags a rectangle over the translucent form: the rectangle, in that
    /// display's coordinates, becomes the mirrored area (ChangeMirrorArea), the form closes and the
    /// panel (InstanceRef) is shown again.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// The WPF panel that opened the picker. Typed object so that this WinForms class loads
        /// where PresentationFramework is absent; only ShowInstanceRef names Window.
        /// </summary>
        public object InstanceRef;

        private NSSScreenMirror m_ScreenMirror;
        private Point m_StartPoint;
        private Rectangle m_Selection;
        private bool m_bSelecting = false;

        public Form1(NSSScreenMirror screenMirror)
        {
            m_ScreenMirror = screenMirror;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.Black;
            Opacity = 0.4;
            Cursor = Cursors.Cross;
            DoubleBuffered = true;
            MouseDown += Form1_MouseDown;
            MouseMove += Form1_MouseMove;
            MouseUp += Form1_MouseUp;
            Paint += Form1_Paint;
            FormClosed += Form1_FormClosed;
        }

        private void Form1_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            m_StartPoint = e.Location;
            m_Selection = Rectangle.Empty;
            m_bSelecting = true;
        }

        private void Form1_MouseMove(object sender, MouseEventArgs e)
        {
            if (!m_bSelecting)
                return;
            // Dragging up or to the left works too: the rectangle spans both corners.
            m_Selection = Rectangle.FromLTRB(System.Math.Min(m_StartPoint.X, e.X), System.Math.Min(m_StartPoint.Y, e.Y),
                                             System.Math.Max(m_StartPoint.X, e.X), System.Math.Max(m_StartPoint.Y, e.Y));
            Invalidate();
        }

        private void Form1_MouseUp(object sender, MouseEventArgs e)
        {
            if (!m_bSelecting || e.Button != MouseButtons.Left)
                return;
            Form1_MouseMove(sender, e);
            m_bSelecting = false;
            // A click without a drag selects no area: the picker stays up for another try.
            if (m_Selection.Width == 0 || m_Selection.Height == 0)
            {
                Invalidate();
                return;
            }
            m_ScreenMirror.ChangeMirrorArea(m_Selection.Left, m_Selection.Top, m_Selection.Width, m_Selection.Height);
            Close();
        }

        private void Form1_Paint(object sender, PaintEventArgs e)
        {
            if (m_bSelecting)
            {
                using (Pen pen = new Pen(Color.Red, 2))
                    e.Graphics.DrawRectangle(pen, m_Selection);
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (InstanceRef != null)
                ShowInstanceRef();
        }

        private void ShowInstanceRef()
        {
            ((System.Windows.Window)InstanceRef).Show();
        }
    }
}
