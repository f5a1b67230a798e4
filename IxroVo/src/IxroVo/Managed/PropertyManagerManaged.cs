using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The player's properties of this PC (PM_Property_Encoder_HasMFX264, PM_Property_Decoder_HasQS264, PM_Property_RenderType...).
    /// </summary>
    public sealed partial class PropertyManagerManaged
    {
        private static PropertyManagerManaged g_DefaultManager;

        public static PropertyManagerManaged defaultPropertyManager()
        {
            if (g_DefaultManager == null)
                g_DefaultManager = new PropertyManagerManaged();
            return g_DefaultManager;
        }

        /// <summary>
        /// Value is left as it is when the property is unknown.
        /// </summary>
        public bool GetProperty(string Name, ref object Value)
        {
            object value;
            if (!TryGet(Name, out value))
                return false;
            Value = value;
            return true;
        }

        /// <summary>
        /// The out form callers use; the last parameter only tells it apart from the ref form.
        /// </summary>
        public bool GetProperty(string Name, out object Value, bool OutForm = true)
        {
            return TryGet(Name, out Value);
        }

        private static bool TryGet(string Name, out object Value)
        {
            lock (Sdk.Properties)
                return Sdk.Properties.TryGetValue(Name, out Value);
        }

        public object AddObserver(string Name, PropertyEventHandler Handler)
        {
            PropertyEventManaged listener = new PropertyEventManaged();
            listener.ListenerEvent += Handler;
            return Sdk.ObserveProperty(Name, listener.raise_ListenerEvent);
        }
    }
}
