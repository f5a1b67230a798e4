using System.Windows.Controls;

namespace DraveRia
{
    /// <summary>
    /// IPv4 entry of PairingWindow: one box an octet, part1 to part4, that PairingWindow joins with dots.
    /// </summary>
    public partial class IpAddressControl : UserControl
    {
        public IpAddressControl()
        {
            InitializeComponent();
        }
    }
}
