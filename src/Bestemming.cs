using System.ComponentModel;

namespace Perceel
{
    /// <summary>
    /// A destination in the drain or overflow list of an element. Actief follows the destination
    /// element in the current situation, ActiefMaatregel follows it with the measures applied.
    /// </summary>
    public class Bestemming : INotifyPropertyChanged
    {
        public string Omschrijving { get; set; }

        #region Actief
        public bool Actief
        {
            get { return _actief; }
            set
            {
                _actief = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Actief"));
            }
        }
        private bool _actief;
        #endregion

        #region ActiefMaatregel
        public bool ActiefMaatregel
        {
            get { return _actiefMaatregel; }
            set
            {
                _actiefMaatregel = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ActiefMaatregel"));
            }
        }
        private bool _actiefMaatregel;
        #endregion

        // Events
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
