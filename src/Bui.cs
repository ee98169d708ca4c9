using System;
using System.Collections.ObjectModel;

namespace Perceel
{
    /// <summary>
    /// A single storm read from buien\*.xml. Code is the file name without extension.
    /// </summary>
    public class Bui
    {
        public int Nummer { get; set; }

        public string Naam { get; set; }

        public string Code { get; set; }

        public string Plaats { get; set; }

        public DateTime? Datum { get; set; }

        public DateTime DatumGewijzigd { get; set; }

        public string Lat { get; set; }

        public string Lng { get; set; }

        public string Toelichting { get; set; }

        public int Versie { get; set; }

        /// <summary>
        /// Total rain in mm.
        /// </summary>
        public double Neerslag { get; set; }

        /// <summary>
        /// Minutes with rain.
        /// </summary>
        public int NatteTijd { get; set; }

        public ObservableCollection<BuiData> BuiTabel { get; set; }
    }

    /// <summary>
    /// One row of a storm: the minute, the rain as read from the file (hundredths of a mm), the
    /// intensity in l/s/ha and the running total.
    /// </summary>
    public class BuiData
    {
        public int Tijd { get; set; }

        public int Neerslag { get; set; }

        public double NeerslagLSHa { get; set; }

        public double NeerslagCum { get; set; }

        public bool AlleenLezen { get; set; }
    }
}
