using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The virtual extended display; null from defaultExtendedDisplayController when this PC has none.
    /// </summary>
    public sealed partial class ExtendedDisplayControllerManaged
    {
        private static ExtendedDisplayControllerManaged g_DefaultController;

        public static ExtendedDisplayControllerManaged defaultExtendedDisplayController()
        {
            // Made only once a display name is reported; until then every call checks again and
            // returns null.
            if (g_DefaultController == null && Sdk.Devices.DisplayName.Length > 0)
                g_DefaultController = new ExtendedDisplayControllerManaged();
            return g_DefaultController;
        }

        public bool AttachExtendedDisplay()
        {
            // All members go to Sdk.Devices; the instance keeps no state of its own.
            return Sdk.Devices.AttachDisplay();
        }

        public void DeattachExtendedDisplay()
        {
            Sdk.Devices.DetachDisplay();
        }

        public string AttachedDeviceName
        {
            get { return Sdk.Devices.AttachedName; }
        }

        public uint AttachedTargetID
        {
            get { return Sdk.Devices.AttachedTarget; }
        }
    }
}
