using System.Collections.ObjectModel;
using System.Windows.Media;

namespace Perceel
{
    /// <summary>
    /// The legend of one graph (Balans, Overlast, Lediging, Benutten).
    /// </summary>
    public class Legenda
    {
        public string Omschrijving { get; set; }

        public ObservableCollection<LegendaKleur> Kleuren { get; set; }
    }

    /// <summary>
    /// One legend entry; RGB is Kleur written as decimal text.
    /// </summary>
    public class LegendaKleur
    {
        public SolidColorBrush Kleur { get; set; }

        public string Term { get; set; }

        public string RGB { get; set; }

        public string Omschrijving { get; set; }
    }
}
