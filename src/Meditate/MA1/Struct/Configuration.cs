/*
 * Holds a connection flag for data binding, and every set of OnConnected raises PropertyChanged
 * under that name, even when the value is unchanged.
 */
using System.ComponentModel;

namespace Norremex.Meditate.MA1.Struct
{
    /// <summary>
    /// The connection state that the window binds to.
    /// </summary>
    public class Configuration : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private bool onConnected;

        public bool OnConnected
        {
            get { return onConnected; }
            // The event's name string must match the property's name, or bound views will not
            // refresh.
            set { onConnected = value; if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs("OnConnected")); }
        }
    }
}
