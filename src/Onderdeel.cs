/*
 * Holds a part's description, a coupling flag and parameters, notifying listeners when the
 * description changes.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Perceel
{
    public class Onderdeel : INotifyPropertyChanged
    {
        // Properties
        #region Omschrijving
        public string Omschrijving
        {
            get { return _omschrijving;  }
            set
            {
                _omschrijving = value;
                // Fires on every assignment, even an unchanged value; skipped when nobody has
                // subscribed.
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Omschrijving"));
            }
        }
        private string _omschrijving = string.Empty;
        #endregion


        #region KoppelingMogelijk
        /// <summary>
        /// Auto-property, so changing it raises no PropertyChanged event.
        /// </summary>
        public bool KoppelingMogelijk { get; set; }
        #endregion



        /// <summary>
        /// Starts null, since the constructor never creates it.
        /// </summary>
        public ObservableCollection<OnderdeelParameter> Parameters { get; set; }


        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Constructors
        public Onderdeel()
        {

        }

      
    }
}
