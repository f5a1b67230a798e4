/*
 * Holds the two IpAddressViewModel instances behind a pairing window. Each is exposed as a
 * property whose setter raises OnPropertyChanged with that property's name, so bound views pick up
 * a replaced instance.
 */
namespace DraveRia
{
    public class PairingWindowViewModel : BaseViewModel
    {
        private IpAddressViewModel _IpAddressViewModel1;
        public IpAddressViewModel IpAddressViewModel1
        {
            get
            {
                return this._IpAddressViewModel1;
            }
            set
            {
                this._IpAddressViewModel1 = value;
                this.OnPropertyChanged("IpAddressViewModel1");
            }
        }

        private IpAddressViewModel _IpAddressViewModel2;
        public IpAddressViewModel IpAddressViewModel2
        {
            get
            {
                return this._IpAddressViewModel2;
            }
            set
            {
                this._IpAddressViewModel2 = value;
                this.OnPropertyChanged("IpAddressViewModel2");
            }
        }

        /// <summary>
        /// Both are created up front so bindings never start on null, and assigning through the
        /// setters raises the change notifications at once.
        /// </summary>
        public PairingWindowViewModel()
        {
            this.IpAddressViewModel1 = new IpAddressViewModel();
            this.IpAddressViewModel2 = new IpAddressViewModel();
        }
    }
}
