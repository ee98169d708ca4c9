/*
 * Holds seven double values with no logic of its own.
 */
namespace Perceel
{
    public class HoogteRelatie
    {
        public double HoogteNAP { get; set; }

        public double Hoogte { get; set; }

        public double Volume { get; set; }

        public double WandOppervlak { get; set; }

        public double KopOppervlak { get; set; }

        public double BodemOppervlak { get; set; }

        public double Druk { get; set; }
    }
}
