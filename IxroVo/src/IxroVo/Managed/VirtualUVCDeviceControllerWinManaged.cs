using System.Collections.Generic;
using ReceiverSdk;

namespace IxroVo
{
    /// <summary>
    /// The virtual camera, microphone and speaker driver that makes a receiver's devices this PC's.
    /// Its notifications carry "INDEX", "EVENT" (2 start, 0 stop) and "DEVICE" (1 camera, 2 microphone, 4 speaker), as uint.
    /// </summary>
    public sealed partial class VirtualUVCDeviceControllerWinManaged
    {
        private static VirtualUVCDeviceControllerWinManaged g_DefaultController;

        public static VirtualUVCDeviceControllerWinManaged defaultVirtualUVCDeviceController()
        {
            // The instance is made on the first call and the same one is returned from then on.
            if (g_DefaultController == null)
                g_DefaultController = new VirtualUVCDeviceControllerWinManaged();
            return g_DefaultController;
        }

        public void AddNotification(VirtualUVCNotificationHandler Handler)
        {
            VirtualUVCNotificationManaged listener = new VirtualUVCNotificationManaged();
            listener.ListenerEvent += Handler;
            // Each call adds a separate listener, so the same handler added twice is registered
            // twice.
            Sdk.Devices.AddObserver(listener.raise_ListenerEvent);
        }

        public void DeviceInit(uint DeviceID)
        {
            Sdk.Devices.Init(DeviceID);
        }

        public void DeviceFree()
        {
            Sdk.Devices.Free();
        }

        public void GetImageFormat(uint Index, ref uint Width, ref uint Height, ref uint FourCC)
        {
            // The ref arguments are passed on as out, so whatever they held on entry is
            // overwritten.
            Sdk.Devices.GetImageFormat(Index, out Width, out Height, out FourCC);
        }

        public void GetMicFormat(uint Index, ref uint SampleRate, ref uint Channels, ref uint BitsPerSample)
        {
            // The same applies here: SampleRate, Channels and BitsPerSample are overwritten
            // whatever they held.
            Sdk.Devices.GetMicFormat(Index, out SampleRate, out Channels, out BitsPerSample);
        }

        public void SetUVCMode(uint Index, int Mode)
        {
            Sdk.Devices.SetMode(Index, Mode);
        }

        public int ActivateCamDevice(int Index, string Annotation, Dictionary<string, object> Args)
        {
            return Sdk.Devices.Activate(Index, VirtualDevices.Camera, Annotation);
        }

        public int DeactivateCamDevice(int Index)
        {
            return Sdk.Devices.Deactivate(Index, VirtualDevices.Camera);
        }

        public int ActivateMicDevice(int Index, string Annotation)
        {
            return Sdk.Devices.Activate(Index, VirtualDevices.Microphone, Annotation);
        }

        public int DeactivateMicDevice(int Index)
        {
            return Sdk.Devices.Deactivate(Index, VirtualDevices.Microphone);
        }

        public int ActivateSpkDevice(int Index, string Annotation)
        {
            return Sdk.Devices.Activate(Index, VirtualDevices.Speaker, Annotation);
        }

        public int ActivateSpkDevice(uint Index, string Annotation)
        {
            // In an unchecked context, indices above int.MaxValue wrap to negative, so 4294967295
            // arrives as -1.
            return ActivateSpkDevice((int)Index, Annotation);
        }

        public int DeactivateSpkDevice(int Index)
        {
            return Sdk.Devices.Deactivate(Index, VirtualDevices.Speaker);
        }

        public int DeactivateSpkDevice(uint Index)
        {
            // The index is converted the same way as in the uint ActivateSpkDevice.
            return DeactivateSpkDevice((int)Index);
        }

        public void ResetDevice(uint DeviceType, uint Index, int Stage)
        {
            Sdk.Devices.Reset(DeviceType, Index, Stage);
        }
    }
}
