/*
 * Holds settings for a group of elements: a description, column names, a label, two flags and an
 * IndelingGroep.
 */
namespace Perceel
{
    public class ElementGroep
    {
        public string Omschrijving { get; set; }

        public string[] Kolommen { get; set; }

        public string OverloopLabel { get; set; }

        public bool Afvoer { get; set; }

        public bool Overloop { get; set; }
        
        public IndelingGroep Indeling { get; set; }

        /// <summary>
        /// Both flags start as true, and the label starts with its default text.
        /// </summary>
        public ElementGroep() { Afvoer = true; Overloop = true; OverloopLabel = "overloop naar"; }
    }
}
