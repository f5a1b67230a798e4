namespace DraveRia
{
    /// <summary>
    /// One IP address entry of PairingWindowViewModel. PairingWindow reads the address from IpAddressControl's boxes,
    /// so nothing is bound to it yet.
    /// </summary>
    public class IpAddressViewModel : BaseViewModel
    {
    }
}
