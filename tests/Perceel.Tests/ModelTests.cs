using System.Collections.ObjectModel;
using System.Linq;
using Xunit;

namespace Perceel.Tests
{
    /// <summary>
    /// Rules the model types carry for the input pages, saving and the report
    /// (MainWindow.SimulatieWijziging, MainWindow.PerceelOpenen, MainWindow.Opslaan, the graphs).
    /// </summary>
    public class ModelTests
    {
        static Element Dak()
        {
            return new Element
            {
                Omschrijving = "dak voor",
                Parameters = new ObservableCollection<Parameter> { new Parameter { Naam = "afv_opp" }, new Parameter { Naam = "mvd_niv" } }
            };
        }

        static string Oppervlak(Element element)
        {
            return element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double;
        }

        [Fact]
        public void LengteEnBreedteGevenHetAfvoerendOppervlak()
        {
            Element Element = Dak();
            Element.Lengte = "12";
            Assert.Null(Oppervlak(Element));

            // A comma is read as a decimal point; the area is written as invariant text.
            Element.Breedte = "2,5";
            Assert.Equal("30", Oppervlak(Element));
        }

        [Fact]
        public void LengteEnBreedteWissenLaatHetGetypteOppervlakStaan()
        {
            // SimulatieWijziging clears length and width when the area is typed by hand.
            Element Element = Dak();
            Element.Parameters[0].Double = "75";
            Element.Lengte = string.Empty;
            Element.Breedte = string.Empty;

            Assert.Equal("75", Oppervlak(Element));
        }
    }
}
