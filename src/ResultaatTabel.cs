using System.Collections.ObjectModel;

namespace Perceel
{
    /// <summary>
    /// A result table per rain case ("reeks" or a storm), per time step, rows of columns.
    /// Columns 0 to 2 are labels, the next ones hold a value per simulation.
    /// </summary>
    public class ResultaatTabel
    {
        public string Code { get; set; }

        public ObservableCollection<ResultaatTabelTijdstip> Tijdstippen { get; set; }

        public ResultaatTabel() { Tijdstippen = new ObservableCollection<ResultaatTabelTijdstip>(); }
    }

    public class ResultaatTabelTijdstip
    {
        public ObservableCollection<ResultaatTabelRij> Rijen { get; set; }

        public ResultaatTabelTijdstip() { Rijen = new ObservableCollection<ResultaatTabelRij>(); }
    }

    public class ResultaatTabelRij
    {
        public ObservableCollection<ResultaatTabelKolom> Kolommen { get; set; }

        public ResultaatTabelRij() { Kolommen = new ObservableCollection<ResultaatTabelKolom>(); }
    }

    public class ResultaatTabelKolom
    {
        public string String { get; set; }

        public double Double { get; set; }
    }
}
