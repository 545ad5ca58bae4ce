// Stand-in for XLabs.Data's ObservableObject: a base class that raises PropertyChanged.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace XLabs.Data
{
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Raises PropertyChanged for the named property.</summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
