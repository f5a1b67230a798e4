using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Commands that the receivers' remote controls send to this PC (PageUp, PageDown, AspectRatioCycle, SuspendFromRC, StopFromRC).
    /// </summary>
    public sealed partial class CommandManagerManaged
    {
        public object AddCommandHandler(string Command, PBCReturnHandler Handler)
        {
            return Sdk.AddCommandHandler(Command, Handler.Invoke);
        }

        public void RemoveCommandHandler(string Command, object Handle)
        {
            Sdk.RemoveCommandHandler(Command, Handle);
        }
    }
}
