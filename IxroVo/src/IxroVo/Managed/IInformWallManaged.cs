using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Holds the program's IInformWall for the renderer and passes its calls on.
    /// </summary>
    public partial class IInformWallManaged : IWall
    {
        public int[] Rect()
        {
            NSRectManaged rect = m_InformWall.GetWallRect();
            // The order is x, y, width, height.
            return new[] { rect.x, rect.y, rect.width, rect.height };
        }

        public void LayoutChanged(int Layout) { m_InformWall.LayoutDidChanged(Layout); }
        /// <summary>
        /// Each call wraps the view in a new object, so two wrappers of one view are not the same
        /// reference.
        /// </summary>
        public void ViewAcquired(InformWall.View View) { m_InformWall.ViewAcquired(new NSInformViewInformManaged(View)); }
        public void ViewReleased(InformWall.View View) { m_InformWall.ViewRelease(new NSInformViewInformManaged(View)); }
        public void ViewChanged(InformWall.View View) { m_InformWall.ViewAppearanceChanged(new NSInformViewInformManaged(View)); }
        /// <summary>
        /// Hands the program's wall the renderer's wall to report size changes to.
        /// </summary>
        public void SetCallback(InformWall Wall) { m_InformWall.SetCallback(new NSInformWallCallbackManaged(Wall)); }
    }
}
