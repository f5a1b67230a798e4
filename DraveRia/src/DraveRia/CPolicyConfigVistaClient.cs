/*
 * Makes an audio endpoint the system default by passing its device ID to a policy-config COM
 * object, either for all three NAudio roles (Console, Multimedia, Communications) or for
 * Communications only; both methods return 0 whatever the calls do.
 */
using System;
using NAudio.CoreAudioApi;
using NAudio.Wave.SampleProviders;

namespace DraveRia
{
    public class CPolicyConfigVistaClient
    {
        private IPolicyConfigVista policyConfigVistaClient = (IPolicyConfigVista)new _CPolicyConfigVistaClient();
	    public int SetDefaultDevice(String deviceID)
        {
            policyConfigVistaClient.SetDefaultEndpoint(deviceID, NAudio.CoreAudioApi.Role.Console);
            policyConfigVistaClient.SetDefaultEndpoint(deviceID, NAudio.CoreAudioApi.Role.Multimedia);
            policyConfigVistaClient.SetDefaultEndpoint(deviceID, NAudio.CoreAudioApi.Role.Communications);            
		    return 0;
	    }
	    public int SetDefaultCommunicationsDevice(String deviceID)
        {
            policyConfigVistaClient.SetDefaultEndpoint(deviceID, NAudio.CoreAudioApi.Role.Communications);
		    return 0;
	    }
    }     
}
