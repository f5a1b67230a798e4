/*
 * Base for view models that raise PropertyChanged, filling in the property name from the calling
 * member when no name is passed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DraveRia
{
    public class BaseViewModel : INotifyPropertyChanged
    {
        protected void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
