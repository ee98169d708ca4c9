using System;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Threading.Tasks;
using System.Xml;
using Engine = RainToolsEngine.Program;
using Xunit;

namespace Perceel.Tests
{
    /// <summary>
    /// Runs the engine stand-in on simulation folders in the form Rekenen (MainWindow.6.xaml.cs) writes and
    /// checks what ResultatenInlezen (MainWindow.9.xaml.cs) selects from its output.
    /// </summary>
    public class EngineTests : IDisposable
    {
        readonly string map = Path.Combine(Path.GetTempPath(), "engine_" + Guid.NewGuid().ToString("N"));

        public EngineTests() { Directory.CreateDirectory(map); }

        public void Dispose() { Directory.Delete(map, true); }

        // Street (1) drains into its foundation (2) and overflows into the sewer (3); the sewer empties
        // to the treatment plant ("R") and overflows to surface water ("O").
        void Invoer(double straatOpp = 100, double riool = 7, string bui = "<Stap nr=\"0\"><Stap>0</Stap><Hoogte>0</Hoogte></Stap><Stap nr=\"1\"><Stap>600</Stap><Hoogte>2000</Hoogte></Stap><Stap nr=\"2\"><Stap>1800</Stap><Hoogte>0</Hoogte></Stap>", bool reeks = false)
        {
            string o = straatOpp.ToString(CultureInfo.InvariantCulture);
            File.WriteAllText(Path.Combine(map, "perceel_inv.xml"),
                $"<?xml version=\"1.0\" encoding=\"utf-8\"?><Parameters><Pad_default>{map}</Pad_default><Pad_simulatie>{map}</Pad_simulatie>" +
                $"<Bui_regulier>False</Bui_regulier><Bui_extreem>False</Bui_extreem><Bui_aangepast>{!reeks}</Bui_aangepast><Bui_reeks>{reeks}</Bui_reeks>" +
                (reeks ? $"<Datum_begin>1966 06 01</Datum_begin><Datum_eind>1966 06 02</Datum_eind><Neerslag_reeks>{Path.Combine(map, "D260.r15")}</Neerslag_reeks><Vdp_reeks>{Path.Combine(map, "standaard.xml")}</Vdp_reeks>" : "") +
                "<Lozing>False</Lozing><Vdp_snelheid>2</Vdp_snelheid><Vdp_aan_uit>True</Vdp_aan_uit><Scherm>False</Scherm><Voortgang>False</Voortgang><Log_file>False</Log_file></Parameters>");
            File.WriteAllText(Path.Combine(map, "gegevens.xml"), "<gegevens versie=\"0.56\"><belasting><buien Vdp_snelheid=\"2\" Max_duur=\"30\" Bui_aangepast=\"True\" /></belasting></gegevens>");
            File.WriteAllText(Path.Combine(map, "systeem.xml"),
                "<Voorzieningen>" +
                $"<Voorziening nr=\"1\"><groep>straat</groep><bst_led>G002</bst_led><type>FK001</type><afv_opp>{o}</afv_opp><ref_opp>{o}</ref_opp><mvd_niv>-50</mvd_niv><brg_wos>50</brg_wos><brg_bak>2</brg_bak><led1_aan>1</led1_aan><deb_led>60</deb_led><bst_ovl>E003</bst_ovl></Voorziening>" +
                $"<Voorziening nr=\"2\"><groep>straat</groep><type>0G002</type><ref_opp>{o}</ref_opp><ku_vrt>100</ku_vrt><brg_bak>30</brg_bak><deb_led>2</deb_led><bst_led>E003</bst_led></Voorziening>" +
                $"<Voorziening nr=\"3\"><groep>riool</groep><type>0K003</type><bst_led>R</bst_led><bst_ovl>O</bst_ovl><ref_opp>{o}</ref_opp><brg_bak>{riool.ToString(CultureInfo.InvariantCulture)}</brg_bak><deb_led>0.7</deb_led></Voorziening>" +
                "</Voorzieningen>");
            File.WriteAllText(Path.Combine(map, "a_T10.xml"), $"<?xml version=\"1.0\" encoding=\"utf-8\"?><Bui>{bui}</Bui>");
        }

        XmlDocument Laden(string naam)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(Path.Combine(map, naam));
            return xml;
        }

        // The value ResultatenInlezen reads for facility nr at the last storm step.
        double Eind(string naam, int nr)
        {
            XmlNode stap = Laden("g_hoogte_a_T10.xml").SelectNodes("//Resultaat//Tijdstap").Cast<XmlNode>().Last();
            XmlNode voorziening = stap.ChildNodes.Cast<XmlNode>().Single(v => v.Attributes["nr"].Value == nr.ToString());
            return double.Parse(voorziening.Attributes[naam].Value, CultureInfo.InvariantCulture);
        }

        [Fact]
        public void StormOutputCarriesWhatResultatenInlezenSelects()
        {
            Invoer();
            Assert.Equal(0, Engine.Main(new[] { map }));

            // Max_duur 30 minutes: steps 0..30, the size of the storm result table.
            XmlNodeList stappen = Laden("g_hoogte_a_T10.xml").SelectNodes("//Resultaat//Tijdstap");
            Assert.Equal(31, stappen.Count);
            foreach (XmlNode voorziening in stappen[30].ChildNodes)
            {
                Assert.NotNull(voorziening.Attributes["nr"]);
                foreach (string naam in Engine.Uitvoer) { Assert.NotNull(voorziening.Attributes[naam]); }
            }
            // Relations are numbered in the order of the bst_ elements that point to a facility:
            // 1 = 1->2 (led), 2 = 1->3 (ovl), 3 = 2->3 (led).
            XmlNodeList debiet = Laden("g_debiet_a_T10.xml").SelectNodes("//Resultaat_debiet//Tijdstap");
            Assert.Equal(31, debiet.Count);
            XmlNode relatie = debiet[30].SelectSingleNode("Relatie_[@nr_rel='3']");
            Assert.True(double.Parse(relatie.Attributes["dbt_vol"].Value, CultureInfo.InvariantCulture) > 0);
            Assert.NotNull(relatie.Attributes["dbt_act"]);
            Assert.Null(debiet[30].SelectSingleNode("Relatie_[@nr_rel='4']"));
        }

        [Fact]
        public void RainfallFollowsRainAndArea()
        {
            Invoer();
            Engine.Rekenen(map, null);
            Assert.Equal(2.0, Eind("Inl.nsl", 1), 6); // 20 mm on 100 m2

            Invoer(straatOpp: 50, bui: "<Stap nr=\"0\"><Stap>600</Stap><Hoogte>1000</Hoogte></Stap>");
            Engine.Rekenen(map, null);
            Assert.Equal(0.5, Eind("Inl.nsl", 1), 6);
        }

        [Fact]
        public void EveryFacilityBalances()
        {
            Invoer();
            Engine.Rekenen(map, null);
            foreach (int nr in new[] { 1, 2, 3 })
            {
                double inkomend = Eind("Inl.nsl", nr) + Eind("Vrz.in", nr);
                double uitgaand = Eind("Inl.vdp", nr) + Eind("Vrz.vdp", nr) + Eind("Vrz.inf", nr) + Eind("Vrz.led", nr) + Eind("Vrz.ovl", nr) + Eind("Vrz.drl", nr)
                                  + Eind("Vrz.brg_sys", nr) + Eind("Vrz.brg_wos", nr) + Eind("Vrz.brg_lst", nr);
                Assert.Equal(inkomend, uitgaand, 4);
            }
            Assert.True(Eind("Vrz.inf", 2) > 0);
        }

        const string Zwaar = "<Stap nr=\"0\"><Stap>300</Stap><Hoogte>12000</Hoogte></Stap>";

        [Fact]
        public void OverflowOnlyWhenStorageIsFull()
        {
            // 20 mm fits in street, foundation and street storage: no overflow.
            Invoer();
            Engine.Rekenen(map, null);
            Assert.Equal(0, Eind("Vrz.ovl", 1));

            // 120 mm does not: the street overflows into the sewer, which overflows only when it is full.
            Invoer(riool: 500, bui: Zwaar);
            Engine.Rekenen(map, null);
            Assert.True(Eind("Vrz.ovl", 1) > 0);
            Assert.Equal(0, Eind("Vrz.ovl", 3));

            Invoer(riool: 2, bui: Zwaar);
            Engine.Rekenen(map, null);
            Assert.True(Eind("Vrz.ovl", 3) > 0);
        }

        [Fact]
        public void WaterAboveStreetStorageBecomesNuisance()
        {
            // Without an overflow the street keeps the water: 50 mm street storage, the rest is nuisance.
            Invoer(bui: Zwaar);
            File.WriteAllText(Path.Combine(map, "systeem.xml"), File.ReadAllText(Path.Combine(map, "systeem.xml")).Replace("<bst_ovl>E003</bst_ovl>", ""));
            Engine.Rekenen(map, null);
            Assert.Equal(5.0, Eind("Vrz.brg_wos", 1), 6);
            Assert.True(Eind("Vrz.brg_lst", 1) > 0);
        }

        [Fact]
        public void DrainageStopsWhenTheLayerBelowIsFull()
        {
            // Unlimited drainage from the street into a foundation of 3 m3: the rest stays on the street.
            Invoer(bui: Zwaar);
            File.WriteAllText(Path.Combine(map, "systeem.xml"), File.ReadAllText(Path.Combine(map, "systeem.xml")).Replace("<deb_led>60</deb_led>", "<deb_led>-1</deb_led>"));
            Engine.Rekenen(map, null);
            Assert.Equal(3.0, Eind("Vrz.brg_sys", 2), 1);
            Assert.Equal(0, Eind("Vrz.brg_lst", 2));
            Assert.True(Eind("Vrz.brg_wos", 1) > 0);
        }

        [Fact]
        public void EmptyingIsLimitedByDebLed()
        {
            Invoer();
            Engine.Rekenen(map, null);
            // deb_led 0.7 mm/h on 100 m2 for 30 minutes.
            Assert.Equal(0.7 / 60 * 30 * 100 / 1000, Eind("Vrz.led", 3), 6);
        }

        [Fact]
        public void SeriesBalanceCountsOnlyTheChosenDays()
        {
            Invoer(reeks: true);
            File.WriteAllLines(Path.Combine(map, "D260.r15"), new[] { "# test", "1966 05 31 23 45 9.0", "1966 06 01 10 00 1.5", "1966 06 01 10 15 2.5", "1966 06 02 00 00 7.0" });
            File.WriteAllText(Path.Combine(map, "standaard.xml"), "<Verdamping><Maand nr=\"6\" mm_dag=\"3.2\" /></Verdamping>");
            Engine.Rekenen(map, null);

            XmlNode straat = Laden("r_balans.xml").SelectSingleNode("//Resultaat//Voorziening[@nr='1']");
            Assert.Equal(0.4, double.Parse(straat["Inl.nsl"].InnerText, CultureInfo.InvariantCulture), 6);
            Assert.True(double.Parse(straat["Vrz.vdp"].InnerText, CultureInfo.InvariantCulture) > 0);
            foreach (string naam in Engine.Uitvoer) { Assert.NotNull(straat[naam]); }
        }

        [Fact]
        public async Task ProgressReachesThePipeReader()
        {
            Invoer();
            string naam = "RainToolsPipe_test_" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Task<string[]> lezer = Task.Run(() =>
            {
                using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", naam, PipeDirection.In))
                {
                    pipe.Connect(10000);
                    using (StreamReader reader = new StreamReader(pipe)) { return reader.ReadToEnd().Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries); }
                }
            });
            Engine.Rekenen(map, naam);
            string[] regels = (await lezer).Where(r => !r.Contains("start")).ToArray();
            Assert.Equal(new[] { "a_T10", "100" }, regels.Last().Trim().Split(';').Take(2));
            Assert.Equal(4, regels.Last().Split(';').Length);
        }

        [Fact]
        public void RunWithoutPipeReaderStillCompletes()
        {
            Invoer();
            Engine.Rekenen(map, "RainToolsPipe_niemand_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            Assert.True(File.Exists(Path.Combine(map, "g_debiet_a_T10.xml")));
        }

        [Fact]
        public void MissingInputGivesExitCodeOne()
        {
            Assert.Equal(1, Engine.Main(new[] { Path.Combine(map, "bestaat niet") }));
        }
    }
}
