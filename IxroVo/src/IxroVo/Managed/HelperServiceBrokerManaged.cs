using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// Commands for the privileged helper service (for example "PM_HS_CMD_Routing_SetMetricByGateway").
    /// </summary>
    public sealed partial class HelperServiceBrokerManaged
    {
        private static HelperServiceBrokerManaged g_DefaultBroker;

        public static HelperServiceBrokerManaged defaultHelperServiceBroker()
        {
            if (g_DefaultBroker == null)
                g_DefaultBroker = new HelperServiceBrokerManaged();
            return g_DefaultBroker;
        }

        public bool IssueCommand(string Command, Dictionary<string, object> Params, PBCReturnHandler Handler)
        {
            // Runs the command and gets its result before Handler is called.
            bool result = Sdk.Devices.HelperCommand(Command, Params);
            if (Handler != null)
                Sdk.Post(() => Handler(new Dictionary<string, object> { { "ErrorCode", result ? 0 : -1 } }, new Dictionary<string, object>()));
            return result;
        }
    }
}
