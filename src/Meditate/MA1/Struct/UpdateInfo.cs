/*
 * Every setter stores its value and then raises PropertyChanged with the property's own name, even
 * when the value has not changed, so a bound control refreshes after each assignment.
 */
using System.ComponentModel;

namespace Norremex.Meditate.MA1.Struct
{
    /// <summary>
    /// The update's state, progress and status text, set by the update thread and bound by the
    /// window.
    /// </summary>
    public class UpdateInfo : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        private UpdateState updateState = UpdateState.Init;
        private int statePercent;
        private string stateText = "";

        public UpdateState UpdateState
        {
            get { return updateState; }
            set { updateState = value; OnPropertyChanged("UpdateState"); }
        }

        public int StatePercent
        {
            get { return statePercent; }
            set { statePercent = value; OnPropertyChanged("StatePercent"); }
        }

        public string StateText
        {
            get { return stateText; }
            set { stateText = value; OnPropertyChanged("StateText"); }
        }

        /// <summary>
        /// Goes through the setters rather than the fields, so the reset raises three change
        /// notifications, one per property.
        /// </summary>
        public void Clear()
        {
            UpdateState = UpdateState.Init;
            StatePercent = 0;
            StateText = "";
        }

        private void OnPropertyChanged(string name)
        {
            if (PropertyChanged != null) PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
