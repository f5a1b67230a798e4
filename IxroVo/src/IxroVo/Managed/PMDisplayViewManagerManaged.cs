using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Lets the program's display-view controller give the player the views it plays receivers in.
    /// </summary>
    public sealed partial class PMDisplayViewManagerManaged
    {
        private static PMDisplayViewManagerManaged g_DefaultManager;

        public static PMDisplayViewManagerManaged defaultDisplayViewManager()
        {
            if (g_DefaultManager == null)
                g_DefaultManager = new PMDisplayViewManagerManaged();
            return g_DefaultManager;
        }

        public void SetDisplayMode(int Mode)
        {
            InformWall.Default.DisplayMode = Mode;
        }

        /// <summary>
        /// A view handle is taken only when the controller returns true with a boxed IntPtr; the controller releases
        /// the view when what plays in it stops.
        /// </summary>
        public void SetDisplayViewController(IPMGUIDisplayViewController Controller)
        {
            if (Controller == null)
            {
                InformWall.Default.AcquireView = null;
                InformWall.Default.ReleaseView = null;
                return;
            }
            InformWall.Default.ReleaseView = Controller.ReleaseDisplayView;
            InformWall.Default.AcquireView = ViewID =>
            {
                object handle = null;
                return Controller.AcquireDisplayView(ViewID, ref handle) && handle is System.IntPtr ? handle : null;
            };
        }
    }
}
