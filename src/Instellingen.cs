using Microsoft.Maps.MapControl.WPF;
using System.ComponentModel;

namespace Perceel
{
    /// <summary>
    /// Settings of the running program: version, projects folder, the selected time step, the
    /// two maps (input page and report) and the licence status shown on the welcome page.
    /// </summary>
    public class Instellingen : INotifyPropertyChanged
    {
        public string VersieNummer { get; set; }

        #region ProjectenDirectory
        public string ProjectenDirectory
        {
            get { return _projectenDirectory; }
            set
            {
                _projectenDirectory = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ProjectenDirectory"));
            }
        }
        private string _projectenDirectory;
        #endregion

        #region Tijdstip
        /// <summary>
        /// The selected time step in minutes; every time series is indexed with it.
        /// </summary>
        public int Tijdstip
        {
            get { return _tijdstip; }
            set
            {
                _tijdstip = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Tijdstip"));
            }
        }
        private int _tijdstip;
        #endregion

        #region WelkomStatus
        public string WelkomStatus
        {
            get { return _welkomStatus; }
            set
            {
                _welkomStatus = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("WelkomStatus"));
            }
        }
        private string _welkomStatus;
        #endregion

        public Map Kaart { get; set; }

        public Map RapportageKaart { get; set; }

        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Constructors
        public Instellingen()
        {
            // Nothing else creates the maps; the pages show these two.
            Kaart = new Map();
            RapportageKaart = new Map();
        }
    }
}
