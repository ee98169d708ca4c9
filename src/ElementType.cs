using System.Collections.ObjectModel;

namespace Perceel
{
    /// <summary>
    /// One choice from a parameter file (tuin, verharding, dak_substraat, ...). Categorie is the
    /// name of that file; the choice "geen" means nothing is built in that layer.
    /// </summary>
    public class ElementType
    {
        public bool Actief { get; set; }

        public string Categorie { get; set; }

        public string Omschrijving { get; set; }

        public string Toelichting { get; set; }

        public ObservableCollection<Parameter> Parameters { get; set; }

        public ElementType() { Actief = true; }
    }
}
