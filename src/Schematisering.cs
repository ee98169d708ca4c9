using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace Perceel
{
    /// <summary>
    /// A ready-made layout: the tile that shows it and the elements it switches on or off.
    /// </summary>
    public class Schematisering
    {
        public string Naam { get; set; }

        public BitmapImage Tegel { get; set; }

        public ObservableCollection<Element> Elementen { get; set; }
    }
}
