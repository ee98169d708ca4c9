using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Xunit;

namespace Perceel.Tests
{
    /// <summary>
    /// The data folders shipped beside Perceel.exe (copied to the test output as well), read with the
    /// selections of their readers: ParametersInlezen and BuienInlezen (MainWindow.SimulatieWijziging.cs) at the
    /// start, PerceelOpenen (MainWindow.PerceelOpenen.cs) for default\default.perceel. The readers themselves
    /// live on the WPF window, so only their selection paths are repeated here.
    /// </summary>
    public class DataTests
    {
        static readonly string Basis = AppDomain.CurrentDomain.BaseDirectory;

        static XmlDocument Laden(string Pad)
        {
            XmlDocument XmlDocument = new XmlDocument();
            XmlDocument.XmlResolver = null;
            XmlDocument.Load(Pad);
            return XmlDocument;
        }

        static bool Getal(string Tekst)
        {
            return double.TryParse(Tekst, NumberStyles.Any, CultureInfo.InvariantCulture, out _);
        }

        [Fact]
        public void ParametersEnBuienWordenIngelezen()
        {
            // ParametersInlezen: every type node with omschrijving and toelichting, every child with
            // omschrijving, code, eenheid and an invariant number; the category is the file name.
            string[] Categorieen = Directory.GetFiles(Path.Combine(Basis, "parameters")).Select(Path.GetFileNameWithoutExtension).ToArray();
            foreach (string Categorie in new[] { "tuin", "cunet_porositeit", "laagteberging", "verharding", "cunet", "porositeit", "dak_substraat", "dak_drainage", "dak_afvoer", "breedte", "dikte", "infiltratie_voorziening", "volume_voorziening", "watervraag", "riool", "grondsoort", "overloopleiding" })
            {
                Assert.Contains(Categorie, Categorieen);
            }
            foreach (string Bestand in Directory.GetFiles(Path.Combine(Basis, "parameters")))
            {
                XmlNodeList Typen = Laden(Bestand).SelectNodes("//typen//type");
                Assert.True(Typen.Count > 0, Bestand);
                foreach (XmlNode XmlType in Typen)
                {
                    Assert.NotNull(XmlType.Attributes["omschrijving"]);
                    Assert.NotNull(XmlType.Attributes["toelichting"]);
                    foreach (XmlNode XmlParameter in XmlType.ChildNodes)
                    {
                        Assert.NotNull(XmlParameter.Attributes["omschrijving"]);
                        Assert.NotNull(XmlParameter.Attributes["code"]);
                        Assert.NotNull(XmlParameter.Attributes["eenheid"]);
                        Assert.True(Getal(XmlParameter.InnerText), Bestand + ": " + XmlParameter.OuterXml);
                    }
                }
            }

            // BuienInlezen: //bui with its attributes, rows with integer tijd and neerslag in rising time.
            string[] Buien = Directory.GetFiles(Path.Combine(Basis, "buien"));
            Assert.InRange(Buien.Length, 1, 6);
            foreach (string BuiPad in Buien)
            {
                XmlNode Bui = Laden(BuiPad).SelectSingleNode("//bui");
                foreach (string Naam in new[] { "naam", "plaats", "datum", "lat", "lng", "toelichting", "versie" })
                {
                    Assert.NotNull(Bui.Attributes[Naam]);
                }
                int Vorige = -1;
                foreach (XmlNode BuiData in Bui)
                {
                    Assert.True(int.TryParse(BuiData.Attributes["tijd"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out int Tijd));
                    Assert.True(int.TryParse(BuiData.Attributes["neerslag"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out _));
                    Assert.True(Tijd > Vorige, BuiPad);
                    Vorige = Tijd;
                }
                Assert.True(Vorige > 0, BuiPad);
            }
        }

        [Fact]
        public void DefaultPerceelWordtGeopend()
        {
            XmlDocument Perceel = Laden(Path.Combine(Basis, "default", "default.perceel"));

            // PerceelOpenen: the version parses with the invariant culture, the parameters node exists.
            double.TryParse(Perceel.SelectSingleNode("//gegevens").Attributes["versie"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out double Versie);
            Assert.Equal(0.7, Versie);
            Assert.NotNull(Perceel.SelectSingleNode("//gegevens//parameters"));
            Assert.Equal(5, Perceel.SelectSingleNode("//gegevens//toelichtingen").Attributes.Count);

            // Every type index of an element points into its category at the type the file names in
            // rekenparameters (the categories live in ViewModel, which cannot load here).
            XmlNodeList Elementen = Perceel.SelectNodes("//gegevens//elementen//element");
            Assert.Equal(18, Elementen.Count);
            foreach (XmlNode Element in Elementen)
            {
                string Omschrijving = Element.Attributes["omschrijving"].Value;
                XmlNode Uitgangssituatie = Perceel.SelectSingleNode("//gegevens//rekenparameters//element[@omschrijving='" + Omschrijving + "']/uitgangssituatie");
                foreach (string Soort in new[] { "primair", "secundair", "tertiair" })
                {
                    int Index = int.Parse(Element.Attributes[Soort].Value, CultureInfo.InvariantCulture);
                    XmlNode Keuze = Uitgangssituatie.SelectSingleNode(Soort);
                    Assert.Equal(Index.Equals(-1), Keuze == null);
                    if (Keuze != null)
                    {
                        XmlNodeList Typen = Laden(Path.Combine(Basis, "parameters", Keuze.Attributes["categorie"].Value + ".xml")).SelectNodes("//typen//type");
                        Assert.Equal(Keuze.Attributes["omschrijving"].Value, Typen[Index].Attributes["omschrijving"].Value);
                    }
                }
                foreach (XmlNode ParameterNode in Element.ChildNodes)
                {
                    Assert.True(ParameterNode.InnerText.Length == 0 || Getal(ParameterNode.InnerText), Omschrijving + ": " + ParameterNode.OuterXml);
                }
            }

            // Soil and overflow pipe are indices into their categories as well.
            XmlNode Parameters = Perceel.SelectSingleNode("//gegevens//parameters");
            Assert.InRange(int.Parse(Parameters["grondsoort"].InnerText), 0, Laden(Path.Combine(Basis, "parameters", "grondsoort.xml")).SelectNodes("//typen//type").Count - 1);
            Assert.InRange(int.Parse(Parameters["doorlaat_type"].InnerText), 0, Laden(Path.Combine(Basis, "parameters", "overloopleiding.xml")).SelectNodes("//typen//type").Count - 1);

            // The series run reads default\reeksen\DIG_15m\D260.r15 from datum_begin to datum_eind: the
            // shipped series covers that period.
            string[] Regels = File.ReadAllLines(Path.Combine(Basis, "default", "reeksen", "DIG_15m", "D260.r15")).Where(Regel => !Regel.StartsWith("#")).ToArray();
            Assert.True(DateTime.ParseExact(Regels.First().Substring(0, 10), "yyyy MM dd", CultureInfo.InvariantCulture) <= DateTime.ParseExact(Parameters["datum_begin"].InnerText, "yyyyMMdd", CultureInfo.InvariantCulture));
            Assert.True(DateTime.ParseExact(Regels.Last().Substring(0, 10), "yyyy MM dd", CultureInfo.InvariantCulture) >= DateTime.ParseExact(Parameters["datum_eind"].InnerText, "yyyyMMdd", CultureInfo.InvariantCulture));

            // Measures map to the eight Maatregelen by position, each with the attributes of version 0.4+.
            foreach (XmlNode Maatregel in Perceel.SelectNodes("//gegevens//maatregelen//element"))
            {
                Assert.Equal(8, Maatregel.ChildNodes.Count);
                foreach (XmlNode Maatregel2 in Maatregel.ChildNodes)
                {
                    foreach (string Naam in new[] { "actief", "variant1", "variant2", "variant3", "ref", "v1", "v2", "v3" })
                    {
                        Assert.NotNull(Maatregel2.Attributes[Naam]);
                    }
                }
            }
        }
    }
}
