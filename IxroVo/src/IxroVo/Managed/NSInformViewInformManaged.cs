using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// A view on the inform wall: its ID and where it lies.
    /// </summary>
    public sealed partial class NSInformViewInformManaged
    {
        private readonly InformWall.View m_View;

        internal NSInformViewInformManaged(InformWall.View View)
        {
            m_View = View;
        }

        public uint ID
        {
            get { return (uint)m_View.ID; }
        }

        public NSRectManaged Rect
        {
            get { return new NSRectManaged(m_View.X, m_View.Y, m_View.Width, m_View.Height); }
        }
    }
}
