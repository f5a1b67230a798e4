using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Named executors the player hands operations to (for example "GUIThreadExecutor").
    /// </summary>
    public sealed partial class OperationManagerManaged
    {
        private static OperationManagerManaged g_DefaultManager;

        public static OperationManagerManaged defaultOperationManager()
        {
            if (g_DefaultManager == null)
                g_DefaultManager = new OperationManagerManaged();
            return g_DefaultManager;
        }

        public void RegisterExecutor(string ExecutorName, ExecRequestHandler Handler)
        {
            // One listener per executor, holding only this handler.
            ExecRequestManaged listener = new ExecRequestManaged();
            listener.ListenerEvent += Handler;
            // Each request wraps its name and body in a new OperationManaged and passes the wait
            // flag on unchanged.
            Sdk.RegisterExecutor(ExecutorName, (name, body, wait) => listener.raise_ListenerEvent(new OperationManaged(name, body), wait));
        }
    }
}
