using System;
using System.Collections.Generic;

// The members of IxroVo's managed classes that the native half (Module1*.cs) uses: the
// constructors from SDK export pointers, the holder fields its forwarders read, and the
// raise_ListenerEvent of the event holders. Their other members are in their own files.
namespace IxroVo
{
    public sealed unsafe partial class OperationManaged
    {
        private PMOperationWin_Export* m_pExport;

        public OperationManaged(PMOperationWin_Export* pExport)
        {
            m_pExport = pExport;
        }
    }

    public sealed unsafe partial class NSInformWallCallbackManaged
    {
        private NSInformWallCallback_Export* m_pExport;

        public NSInformWallCallbackManaged(NSInformWallCallback_Export* pExport)
        {
            m_pExport = pExport;
        }
    }

    public sealed partial class NSInformViewInformManaged { }

    public sealed partial class NSRectManaged { }
}
