// Staat in voor de rekenkern van de maker (engine\RainTools Engine.exe), die de eerste commit niet
// bevat. Rekenen (MainWindow.6.xaml.cs) start hem als: "RainTools Engine.exe" "<simulatiemap>" "<pipenaam>".
// Hij leest de invoer die Rekenen in de simulatiemap schrijft (perceel_inv.xml, gegevens.xml,
// systeem.xml, a_<bui>.xml, dbt_hgt_NNN_led.xml, vol_hgt_fNNN.xml en de reeks- en verdampingsbestanden
// uit perceel_inv.xml), rekent per tijdstap een eenvoudige waterbalans per voorziening en schrijft
// wat ResultatenInlezen leest: r_balans.xml (reeks), g_hoogte_a_<bui>.xml en g_debiet_a_<bui>.xml (buien).
// Eenheden: volumes in m3, niveaus en neerslag in mm, debieten (dbt_act) in l/s.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Xml;

namespace RainToolsEngine
{
    public static class Program
    {
        // De namen die ResultatenInlezen per voorziening leest (ViewModel.TijdVerloopResultaat).
        public static readonly string[] Uitvoer = { "Inl.nsl", "Inl.nsl_ref", "Inl.vdp", "Inl.vcht", "Vrz.in", "Vrz.vdp", "Vrz.inf", "Vrz.led", "Vrz.led_ref", "Vrz.led1", "Vrz.led2", "Vrz.vcht", "Vrz.brg_sys", "Vrz.ovl", "Vrz.mvd", "Vrz.drl", "Vrz.brg_wos", "Vrz.brg_lst", "Vrz.wos" };

        public static int Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.Error.WriteLine("gebruik: \"RainTools Engine.exe\" <simulatiemap> [pipenaam]");
                return 2;
            }
            // Rekenen kijkt na het wachten niet naar de exitcode; een fout staat op stderr en geeft 1.
            try { Rekenen(args[0], args.Length > 1 ? args[1] : null); return 0; }
            catch (Exception ex) { Console.Error.WriteLine(ex.ToString()); return 1; }
        }

        /// <summary>
        /// Rekent alle belastingen die perceel_inv.xml aanzet: elke a_*.xml als bui (Bui_aangepast) en de
        /// neerslagreeks (Bui_reeks).
        /// </summary>
        public static void Rekenen(string map, string pipeNaam)
        {
            // De pipe eerst, zodat OpenPipeReader ook bij een fout in de invoer verbinding krijgt en
            // weer losgelaten wordt.
            using (Voortgang voortgang = new Voortgang(pipeNaam))
            {
                XmlDocument inv = new XmlDocument();
                inv.Load(Path.Combine(map, "perceel_inv.xml"));

                // Max_duur (minuten) staat alleen in gegevens.xml, als attribuut van belasting/buien.
                double maxDuur = 0;
                if (File.Exists(Path.Combine(map, "gegevens.xml")))
                {
                    XmlDocument gegevens = new XmlDocument();
                    gegevens.Load(Path.Combine(map, "gegevens.xml"));
                    XmlAttribute duur = gegevens.SelectSingleNode("//belasting/buien") is XmlElement buien ? buien.GetAttributeNode("Max_duur") : null;
                    if (duur != null) { maxDuur = Getal(duur.Value); }
                }

                bool verdampen = Tekst(inv, "Vdp_aan_uit") != "False";

                if (Tekst(inv, "Bui_aangepast") == "True")
                {
                    foreach (string buiPad in Directory.GetFiles(map, "a_*.xml").OrderBy(p => p, StringComparer.Ordinal))
                    {
                        string code = Path.GetFileNameWithoutExtension(buiPad);
                        double[] regen = BuiInlezen(buiPad, maxDuur);
                        // Vdp_snelheid is de verdamping tijdens een bui in mm/dag; per minuut gedeeld door 1440.
                        double vdpMinuut = verdampen ? Getal(Tekst(inv, "Vdp_snelheid")) / 1440 : 0;
                        Systeem systeem = new Systeem(map);
                        BuiRekenen(systeem, map, code, regen, vdpMinuut, voortgang);
                    }
                }
                if (Tekst(inv, "Bui_reeks") == "True")
                {
                    DateTime begin = Datum(Tekst(inv, "Datum_begin"));
                    DateTime eind = Datum(Tekst(inv, "Datum_eind"));
                    List<KeyValuePair<DateTime, double>> reeks = ReeksInlezen(Tekst(inv, "Neerslag_reeks"), begin, eind);
                    double[] verdamping = verdampen ? VerdampingInlezen(Tekst(inv, "Vdp_reeks")) : new double[12];
                    Systeem systeem = new Systeem(map);
                    ReeksRekenen(systeem, map, reeks, verdamping, voortgang);
                }
            }
        }

        /// <summary>
        /// Neerslag per minuut uit a_&lt;bui&gt;.xml. Elke Stap geeft de tijd in seconden en de neerslag
        /// (Hoogte, in 0,01 mm) die sinds de vorige stap viel; die wordt gelijk over de minuten verdeeld.
        /// Element [m] is de neerslag in minuut m (m = 1..duur); [0] blijft 0, de begintoestand.
        /// </summary>
        public static double[] BuiInlezen(string pad, double maxDuur)
        {
            XmlDocument xml = new XmlDocument();
            xml.Load(pad);
            List<KeyValuePair<int, double>> stappen = new List<KeyValuePair<int, double>>();
            foreach (XmlNode stap in xml.SelectNodes("/Bui/Stap"))
            {
                stappen.Add(new KeyValuePair<int, double>((int)Math.Round(Getal(stap["Stap"].InnerText) / 60), Getal(stap["Hoogte"].InnerText) / 100));
            }
            int duur = stappen.Count > 0 ? stappen.Max(s => s.Key) : 0;
            // Rekenen verlengt de bui al tot Max_duur; een langere tabel wordt hier afgekapt, omdat de
            // resultaattabel niet meer dan Max_duur + 1 tijdstappen heeft.
            if (maxDuur > 0 && duur > maxDuur) { duur = (int)maxDuur; }

            double[] regen = new double[duur + 1];
            int vorige = 0;
            foreach (KeyValuePair<int, double> stap in stappen)
            {
                if (stap.Key <= vorige) { if (stap.Value > 0 && duur > 0) { regen[Math.Max(1, Math.Min(vorige, duur))] += stap.Value; } continue; }
                for (int m = vorige + 1; m <= stap.Key; m++) { if (m <= duur) { regen[m] += stap.Value / (stap.Key - vorige); } }
                vorige = stap.Key;
            }
            return regen;
        }

        /// <summary>
        /// Leest een .r15-reeks: per regel "jjjj MM dd uu mm neerslag", de neerslag in mm over het kwartier
        /// dat op dat tijdstip begint. Regels die met '#' beginnen zijn toelichting. Alleen kwartieren van
        /// begin tot (niet tot en met) eind tellen mee.
        /// </summary>
        public static List<KeyValuePair<DateTime, double>> ReeksInlezen(string pad, DateTime begin, DateTime eind)
        {
            List<KeyValuePair<DateTime, double>> reeks = new List<KeyValuePair<DateTime, double>>();
            foreach (string regel in File.ReadLines(pad))
            {
                string[] delen = regel.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (delen.Length < 6 || delen[0].StartsWith("#")) { continue; }
                DateTime tijd = new DateTime(int.Parse(delen[0], CultureInfo.InvariantCulture), int.Parse(delen[1], CultureInfo.InvariantCulture), int.Parse(delen[2], CultureInfo.InvariantCulture),
                                             int.Parse(delen[3], CultureInfo.InvariantCulture), int.Parse(delen[4], CultureInfo.InvariantCulture), 0);
                if (tijd >= begin && tijd < eind) { reeks.Add(new KeyValuePair<DateTime, double>(tijd, Getal(delen[5]))); }
            }
            return reeks;
        }

        /// <summary>
        /// Leest de verdamping: &lt;Verdamping&gt;&lt;Maand nr="1..12" mm_dag="..."/&gt;...; geeft mm/dag per maand (index 0 = januari).
        /// </summary>
        public static double[] VerdampingInlezen(string pad)
        {
            double[] maanden = new double[12];
            XmlDocument xml = new XmlDocument();
            xml.Load(pad);
            foreach (XmlElement maand in xml.SelectNodes("/Verdamping/Maand"))
            {
                maanden[int.Parse(maand.GetAttribute("nr"), CultureInfo.InvariantCulture) - 1] = Getal(maand.GetAttribute("mm_dag"));
            }
            return maanden;
        }

        static void BuiRekenen(Systeem systeem, string map, string code, double[] regen, double vdpMinuut, Voortgang voortgang)
        {
            XmlWriterSettings instellingen = new XmlWriterSettings { Indent = true };
            using (XmlWriter hoogte = XmlWriter.Create(Path.Combine(map, $"g_hoogte_{code}.xml"), instellingen))
            using (XmlWriter debiet = XmlWriter.Create(Path.Combine(map, $"g_debiet_{code}.xml"), instellingen))
            {
                hoogte.WriteStartElement("Resultaat");
                debiet.WriteStartElement("Resultaat_debiet");
                for (int t = 0; t < regen.Length; t++)
                {
                    // Tijdstap 0 is de begintoestand; daarna één minuut per tijdstap.
                    if (t > 0) { systeem.Stap(regen[t], vdpMinuut, 1); }

                    hoogte.WriteStartElement("Tijdstap");
                    hoogte.WriteAttributeString("nr", t.ToString(CultureInfo.InvariantCulture));
                    hoogte.WriteAttributeString("tijd", (t * 60).ToString(CultureInfo.InvariantCulture));
                    foreach (Voorziening voorziening in systeem.Voorzieningen)
                    {
                        hoogte.WriteStartElement("Voorziening");
                        hoogte.WriteAttributeString("nr", voorziening.Nr.ToString(CultureInfo.InvariantCulture));
                        foreach (string naam in Uitvoer) { hoogte.WriteAttributeString(naam, Tekst(voorziening.Waarde(naam))); }
                        hoogte.WriteEndElement();
                    }
                    hoogte.WriteEndElement();

                    debiet.WriteStartElement("Tijdstap");
                    debiet.WriteAttributeString("nr", t.ToString(CultureInfo.InvariantCulture));
                    debiet.WriteAttributeString("tijd", (t * 60).ToString(CultureInfo.InvariantCulture));
                    foreach (Relatie relatie in systeem.Relaties)
                    {
                        debiet.WriteStartElement("Relatie_");
                        debiet.WriteAttributeString("nr_rel", relatie.Nummer.ToString(CultureInfo.InvariantCulture));
                        debiet.WriteAttributeString("dbt_act", Tekst(relatie.Actueel));
                        debiet.WriteAttributeString("dbt_vol", Tekst(relatie.Volume));
                        debiet.WriteEndElement();
                    }
                    debiet.WriteEndElement();

                    voortgang.Melden(code, t + 1, regen.Length);
                }
                hoogte.WriteEndElement();
                debiet.WriteEndElement();
            }
        }

        static void ReeksRekenen(Systeem systeem, string map, List<KeyValuePair<DateTime, double>> reeks, double[] verdamping, Voortgang voortgang)
        {
            for (int i = 0; i < reeks.Count; i++)
            {
                // Een kwartier: de maandverdamping in mm/dag maal 15/1440.
                systeem.Stap(reeks[i].Value, verdamping[reeks[i].Key.Month - 1] * 15 / 1440, 15);
                voortgang.Melden("r", i + 1, reeks.Count);
            }

            using (XmlWriter balans = XmlWriter.Create(Path.Combine(map, "r_balans.xml"), new XmlWriterSettings { Indent = true }))
            {
                balans.WriteStartElement("Resultaat");
                if (reeks.Count > 0)
                {
                    balans.WriteAttributeString("begin", reeks[0].Key.ToString("yyyy MM dd HH:mm", CultureInfo.InvariantCulture));
                    balans.WriteAttributeString("eind", reeks[reeks.Count - 1].Key.AddMinutes(15).ToString("yyyy MM dd HH:mm", CultureInfo.InvariantCulture));
                }
                foreach (Voorziening voorziening in systeem.Voorzieningen)
                {
                    balans.WriteStartElement("Voorziening");
                    balans.WriteAttributeString("nr", voorziening.Nr.ToString(CultureInfo.InvariantCulture));
                    foreach (string naam in Uitvoer) { balans.WriteElementString(naam, Tekst(voorziening.Waarde(naam))); }
                    balans.WriteEndElement();
                }
                balans.WriteEndElement();
            }
        }

        public static string Tekst(XmlDocument xml, string naam)
        {
            XmlNode node = xml.DocumentElement[naam];
            return node == null ? string.Empty : node.InnerText.Trim();
        }

        public static string Tekst(double waarde)
        {
            return Math.Round(waarde, 6).ToString(CultureInfo.InvariantCulture);
        }

        public static double Getal(string tekst)
        {
            double.TryParse(tekst, NumberStyles.Any, CultureInfo.InvariantCulture, out double waarde);
            return waarde;
        }

        static DateTime Datum(string tekst)
        {
            return DateTime.ParseExact(tekst, "yyyy MM dd", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Voortgang over de named pipe: regels "code;pct;verstreken;resterend" (seconden), zoals
    /// OpenPipeReader ze leest. Zonder lezer (geen verbinding binnen de wachttijd) rekent de engine gewoon door.
    /// </summary>
    public sealed class Voortgang : IDisposable
    {
        NamedPipeServerStream pipe;
        StreamWriter schrijver;
        readonly Stopwatch klok = Stopwatch.StartNew();
        int laatste = -1;
        string laatsteCode;

        public Voortgang(string pipeNaam, int wachttijd = 10000)
        {
            if (string.IsNullOrWhiteSpace(pipeNaam)) { return; }
            try
            {
                pipe = new NamedPipeServerStream(pipeNaam, PipeDirection.Out, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                IAsyncResult wachten = pipe.BeginWaitForConnection(null, null);
                if (wachten.AsyncWaitHandle.WaitOne(wachttijd))
                {
                    pipe.EndWaitForConnection(wachten);
                    schrijver = new StreamWriter(pipe) { AutoFlush = true };
                    schrijver.WriteLine("start");
                }
                else { Sluiten(); }
            }
            catch (Exception) { Sluiten(); }
        }

        public void Melden(string code, int stap, int aantal)
        {
            int pct = aantal > 0 ? (int)(100L * stap / aantal) : 100;
            if (schrijver == null || (pct == laatste && code == laatsteCode)) { return; }
            // Elke bui of reeks heeft zijn eigen klok, zodat de resterende tijd over die run gaat.
            if (code != laatsteCode) { klok.Restart(); }
            laatste = pct; laatsteCode = code;
            double verstreken = klok.Elapsed.TotalSeconds;
            double resterend = stap > 0 ? verstreken / stap * (aantal - stap) : 0;
            try { schrijver.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2:0.0};{3:0.0}", code, pct, verstreken, resterend)); }
            catch (IOException) { Sluiten(); }
        }

        void Sluiten()
        {
            try { schrijver?.Dispose(); } catch (IOException) { }
            try { pipe?.Dispose(); } catch (IOException) { }
            schrijver = null; pipe = null;
        }

        public void Dispose() { Sluiten(); }
    }
}
