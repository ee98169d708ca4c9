using System.Windows.Media;

namespace Perceel
{
    /// <summary>
    /// One series of a graph. Naam is the ResultaatParameter it shows. Boven stacks it above the
    /// axis, Onder below (and counts toward the maxima), Neerslag marks the rain bar.
    /// </summary>
    public class GrafiekParameter
    {
        public string Naam { get; set; }

        public string Omschrijving { get; set; }

        public SolidColorBrush Kleur { get; set; }

        public bool Boven { get; set; }

        public bool Onder { get; set; }

        public bool Neerslag { get; set; }
    }

    public class GrafiekControl
    {
    }
}
