using System.Collections.ObjectModel;

namespace Perceel
{
    /// <summary>
    /// The results of one simulation for one rain case. Neerslag 0 with BestandCode "r" is the
    /// long series; Neerslag k is Buien[k - 1]. Openbaar and Particulier hold one Resultaat per
    /// time step (the series has one).
    /// </summary>
    public class Resultaten
    {
        public string Code { get; set; }

        public string BestandCode { get; set; }

        public string Simulatie { get; set; }

        public int Neerslag { get; set; }

        public ObservableCollection<Resultaat> Openbaar { get; set; }

        public ObservableCollection<Resultaat> Particulier { get; set; }

        public double MaximumOpenbaar { get; set; }

        public double MaximumParticulier { get; set; }

        /// <summary>
        /// Per facility, in engine order: position + 1 is the facility number.
        /// </summary>
        public ObservableCollection<VoorzieningResultaat> Voorzieningen { get; set; }

        public ObservableCollection<RelatieResultaat> Relaties { get; set; }

        public Resultaten()
        {
            Openbaar = new ObservableCollection<Resultaat>();
            Particulier = new ObservableCollection<Resultaat>();
            Voorzieningen = new ObservableCollection<VoorzieningResultaat>();
            Relaties = new ObservableCollection<RelatieResultaat>();
        }
    }

    /// <summary>
    /// The values of one time step, by name ("Inl.nsl", "Vrz.led", "Dbt_vol", ...).
    /// </summary>
    public class Resultaat
    {
        public ObservableCollection<ResultaatParameter> Resultaten { get; set; }
    }

    public class ResultaatParameter
    {
        public string Naam { get; set; }

        public double? Double { get; set; }
    }

    /// <summary>
    /// The time course of one facility. Element is the element's Omschrijving (plus " laagte"
    /// for its surface storage), Omschrijving that of the layer.
    /// </summary>
    public class VoorzieningResultaat
    {
        public string Element { get; set; }

        public string Omschrijving { get; set; }

        public ObservableCollection<Resultaat> TijdVerloop { get; set; }

        public VoorzieningResultaat() { TijdVerloop = new ObservableCollection<Resultaat>(); }
    }

    /// <summary>
    /// The time course of one relation between two facilities (numbers as in Voorzieningen);
    /// Type is a RelatieType.
    /// </summary>
    public class RelatieResultaat
    {
        public int Nummer { get; set; }

        public int Van { get; set; }

        public int Naar { get; set; }

        public int Type { get; set; }

        public ObservableCollection<Resultaat> TijdVerloop { get; set; }

        public RelatieResultaat() { TijdVerloop = new ObservableCollection<Resultaat>(); }
    }
}
