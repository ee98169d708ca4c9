using System.Collections.ObjectModel;

namespace Perceel
{
    /// <summary>
    /// The relations between facilities that the engine reports, one set per simulation
    /// (uitgangssituatie, maatregel, variant 1 to 3).
    /// </summary>
    public class Relaties
    {
        public ObservableCollection<RelatieVariant> Varianten { get; set; }

        public Relaties()
        {
            Varianten = new ObservableCollection<RelatieVariant>();
            for (int Simulatie = 0; Simulatie < 5; Simulatie++)
            {
                Varianten.Add(new RelatieVariant());
            }
        }
    }

    public class RelatieVariant
    {
        public ObservableCollection<Relatie> Relaties { get; set; }

        public RelatieVariant() { Relaties = new ObservableCollection<Relatie>(); }
    }

    /// <summary>
    /// One relation: its engine number, the facility numbers it runs from and to, and its
    /// RelatieType.
    /// </summary>
    public class Relatie
    {
        public int Nummer { get; set; }

        public int Van { get; set; }

        public int Naar { get; set; }

        public int Type { get; set; }
    }
}
