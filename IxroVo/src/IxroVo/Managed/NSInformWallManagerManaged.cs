using System;
using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The inform wall: the renderer that shows receivers in the program's window, in views laid out on the wall.
    /// </summary>
    public sealed partial class NSInformWallManagerManaged
    {
        private static NSInformWallManagerManaged g_DefaultManager;

        public static NSInformWallManagerManaged GetDefaultInformWallManager()
        {
            if (g_DefaultManager == null)
                g_DefaultManager = new NSInformWallManagerManaged();
            return g_DefaultManager;
        }

        public bool EnableAutoChangeLayout(bool Enable)
        {
            InformWall.Default.AutoLayout = Enable;
            return true;
        }

        public bool Start()
        {
            return InformWall.Default.Start();
        }

        public bool IsAutoChangeLayout()
        {
            return InformWall.Default.AutoLayout;
        }

        public int GetCurrentLayout()
        {
            return InformWall.Default.Layout;
        }

        /// <summary>
        /// Null detaches the wall.
        /// </summary>
        public void SetInformWall(IInformWall Wall)
        {
            InformWall.Default.SetWall(Wall == null ? null : new IInformWallManaged { m_InformWall = Wall });
        }

        public NSInformViewInformManaged GetInformViewInform(object ViewHandle)
        {
            InformWall.View view = InformWall.Default.Find(ViewHandle);
            return view == null ? null : new NSInformViewInformManaged(view);
        }

        public bool ChangeAppearance(int ViewID, Dictionary<string, object> Info)
        {
            return InformWall.Default.ChangeAppearance(ViewID, Info);
        }

        /// <summary>
        /// Makes a view on the wall; Handler gets "ErrorCode", "ViewID" and "ViewHandle" (a boxed IntPtr).
        /// </summary>
        public void AcquireDisplayView(int ViewID, PBCReturnHandler Handler)
        {
            InformWall.Default.Acquire(ViewID, Handler.Invoke);
        }

        /// <summary>
        /// Handler gets "ErrorCode" once the view is gone.
        /// </summary>
        public void ReleaseDisplayView(int ViewID, PBCReturnHandler Handler)
        {
            InformWall.Default.Release(ViewID, Handler == null ? null : new Action<Dictionary<string, object>, Dictionary<string, object>>(Handler));
        }
    }
}
