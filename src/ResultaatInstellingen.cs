using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;

namespace Perceel
{
    /// <summary>
    /// The descriptions of the five simulations, shown as headers in the report and as labels in
    /// the graphs. Toelichtingen holds them in simulation order (uitgangssituatie, maatregel,
    /// variant 1 to 3); the named properties read and write the same entries.
    /// </summary>
    public class ResultaatInstellingen : INotifyPropertyChanged
    {
        private static readonly string[] Namen = { "Uitgangssituatie", "Maatregel", "EersteVariant", "TweedeVariant", "DerdeVariant" };

        public ObservableCollection<string> Toelichtingen { get; set; }

        public string Uitgangssituatie
        {
            get { return Toelichtingen[0]; }
            set { Toelichtingen[0] = value; }
        }

        public string Maatregel
        {
            get { return Toelichtingen[1]; }
            set { Toelichtingen[1] = value; }
        }

        public string EersteVariant
        {
            get { return Toelichtingen[2]; }
            set { Toelichtingen[2] = value; }
        }

        public string TweedeVariant
        {
            get { return Toelichtingen[3]; }
            set { Toelichtingen[3] = value; }
        }

        public string DerdeVariant
        {
            get { return Toelichtingen[4]; }
            set { Toelichtingen[4] = value; }
        }

        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Constructors
        public ResultaatInstellingen()
        {
            Toelichtingen = new ObservableCollection<string> { string.Empty, string.Empty, string.Empty, string.Empty, string.Empty };
            // A change through either path is reported under the property name as well.
            Toelichtingen.CollectionChanged += (object sender, NotifyCollectionChangedEventArgs e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Replace && this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs(Namen[e.NewStartingIndex]));
            };
        }
    }
}
