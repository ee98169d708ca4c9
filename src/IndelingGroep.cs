/*
 * Holds a description and four flags for a group.
 */
namespace Perceel
{
    using Maps;
    using MSUI = Microsoft.Maps.MapControl.WPF;
    using Controls;
    
    public class IndelingGroep
    {
        public string Omschrijving { get; set; }

        public bool Oppervlak { get; set; }

        public bool Peil { get; set; }

        public bool Optie { get; set; }

        public bool Zichtbaar { get; set; }

        /// <summary>
        /// Every flag starts as true except Optie, which starts as false.
        /// </summary>
        public IndelingGroep() { Oppervlak = true; Peil = true; Optie = false; Zichtbaar = true; }
    }
}
