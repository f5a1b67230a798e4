using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// What the program's wall tells the renderer.
    /// </summary>
    public sealed partial class NSInformWallCallbackManaged
    {
        private InformWall m_Wall;

        internal NSInformWallCallbackManaged(InformWall Wall)
        {
            m_Wall = Wall;
        }

        public void WallSizeChanged(NSRectManaged Rect)
        {
            m_Wall.WallSizeChanged(Rect.x, Rect.y, Rect.width, Rect.height);
        }
    }
}
