// Staat in voor de rekenkern van de maker (engine\RainTools Engine.exe), die de eerste commit niet
// bevat. Rekenen (MainWindow.Rekenen.cs) start hem als: "RainTools Engine.exe" "<simulatiemap>" "<pipenaam>";
// wat hij leest en schrijft staat in README.md. Volumes in m3, niveaus en neerslag in mm, debieten in l/s.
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
    static class Program
    {
        // De namen die ResultatenInlezen per voorziening leest (ViewModel.TijdVerloopResultaat).
        static readonly string[] Uitvoer = { "Inl.nsl", "Inl.nsl_ref", "Inl.vdp", "Inl.vcht", "Vrz.in", "Vrz.vdp", "Vrz.inf", "Vrz.led", "Vrz.led_ref", "Vrz.led1", "Vrz.led2", "Vrz.vcht", "Vrz.brg_sys", "Vrz.ovl", "Vrz.mvd", "Vrz.drl", "Vrz.brg_wos", "Vrz.brg_lst", "Vrz.wos" };

        static int Main(string[] args)
        {
            // Rekenen kijkt na het wachten niet naar de exitcode; een fout staat op stderr en geeft 1.
            if (args.Length < 1)
            {
                Console.Error.WriteLine("gebruik: \"RainTools Engine.exe\" <simulatiemap> [pipenaam]");
                return 1;
            }
            try
            {
                Rekenen(args[0], args.Length > 1 ? args[1] : null);
                return 0;
            }
            catch (Exception Fout)
            {
                Console.Error.WriteLine(Fout.ToString());
                return 1;
            }
        }

        /// <summary>
        /// Rekent alle belastingen die perceel_inv.xml aanzet: elke a_*.xml als bui (Bui_aangepast) en de
        /// neerslagreeks (Bui_reeks).
        /// </summary>
        static void Rekenen(string Map, string PipeNaam)
        {
            // De pipe eerst, zodat OpenPipeReader ook bij een fout in de invoer verbinding krijgt en
            // weer losgelaten wordt.
            using (Voortgang Voortgang = new Voortgang(PipeNaam))
            {
                XmlDocument Invoer = new XmlDocument();
                Invoer.Load(Path.Combine(Map, "perceel_inv.xml"));

                // Max_duur (minuten) staat alleen in gegevens.xml, als attribuut van belasting/buien.
                double MaxDuur = 0;
                if (File.Exists(Path.Combine(Map, "gegevens.xml")))
                {
                    XmlDocument Gegevens = new XmlDocument();
                    Gegevens.Load(Path.Combine(Map, "gegevens.xml"));
                    XmlAttribute Duur = Gegevens.SelectSingleNode("//belasting/buien") is XmlElement Buien ? Buien.GetAttributeNode("Max_duur") : null;
                    if (Duur != null)
                    {
                        MaxDuur = Getal(Duur.Value);
                    }
                }

                bool Verdampen = Tekst(Invoer, "Vdp_aan_uit") != "False";

                if (Tekst(Invoer, "Bui_aangepast") == "True")
                {
                    foreach (string BuiPad in Directory.GetFiles(Map, "a_*.xml").OrderBy(Pad => Pad, StringComparer.Ordinal))
                    {
                        string Code = Path.GetFileNameWithoutExtension(BuiPad);
                        double[] Regen = BuiInlezen(BuiPad, MaxDuur);
                        // Vdp_snelheid is de verdamping tijdens een bui in mm/dag; per minuut gedeeld door 1440.
                        double VerdampingMinuut = Verdampen ? Getal(Tekst(Invoer, "Vdp_snelheid")) / 1440 : 0;
                        Systeem Systeem = new Systeem(Map);
                        BuiRekenen(Systeem, Map, Code, Regen, VerdampingMinuut, Voortgang);
                    }
                }
                if (Tekst(Invoer, "Bui_reeks") == "True")
                {
                    DateTime Begin = Datum(Tekst(Invoer, "Datum_begin"));
                    DateTime Eind = Datum(Tekst(Invoer, "Datum_eind"));
                    List<KeyValuePair<DateTime, double>> Reeks = ReeksInlezen(Tekst(Invoer, "Neerslag_reeks"), Begin, Eind);
                    double[] Verdamping = Verdampen ? VerdampingInlezen(Tekst(Invoer, "Vdp_reeks")) : new double[12];
                    Systeem Systeem = new Systeem(Map);
                    ReeksRekenen(Systeem, Map, Reeks, Verdamping, Voortgang);
                }
            }
        }

        /// <summary>
        /// Neerslag per minuut uit a_&lt;bui&gt;.xml. Elke Stap geeft de tijd in seconden en de neerslag
        /// (Hoogte, in 0,01 mm) die sinds de vorige stap viel; die wordt gelijk over de minuten verdeeld.
        /// Element [m] is de neerslag in minuut m (m = 1..duur); [0] blijft 0, de begintoestand.
        /// </summary>
        static double[] BuiInlezen(string Pad, double MaxDuur)
        {
            XmlDocument Xml = new XmlDocument();
            Xml.Load(Pad);
            List<KeyValuePair<int, double>> Stappen = new List<KeyValuePair<int, double>>();
            foreach (XmlNode Stap in Xml.SelectNodes("/Bui/Stap"))
            {
                Stappen.Add(new KeyValuePair<int, double>((int)Math.Round(Getal(Stap["Stap"].InnerText) / 60), Getal(Stap["Hoogte"].InnerText) / 100));
            }
            int Duur = Stappen.Count > 0 ? Stappen.Max(Stap => Stap.Key) : 0;
            // Rekenen verlengt de bui al tot Max_duur; een langere tabel wordt hier afgekapt, omdat de
            // resultaattabel niet meer dan Max_duur + 1 tijdstappen heeft.
            if (MaxDuur > 0 && Duur > MaxDuur)
            {
                Duur = (int)MaxDuur;
            }

            double[] Regen = new double[Duur + 1];
            int Vorige = 0;
            foreach (KeyValuePair<int, double> Stap in Stappen)
            {
                // De eerste stap (tijd 0) is de begintoestand zonder neerslag.
                if (Stap.Key <= Vorige)
                {
                    continue;
                }
                for (int Minuut = Vorige + 1; Minuut <= Stap.Key; Minuut++)
                {
                    if (Minuut <= Duur)
                    {
                        Regen[Minuut] += Stap.Value / (Stap.Key - Vorige);
                    }
                }
                Vorige = Stap.Key;
            }
            return Regen;
        }

        /// <summary>
        /// Leest een .r15-reeks: per regel "jjjj MM dd uu mm neerslag", de neerslag in mm over het kwartier
        /// dat op dat tijdstip begint. Regels die met '#' beginnen zijn toelichting. Alleen kwartieren van
        /// begin tot (niet tot en met) eind tellen mee.
        /// </summary>
        static List<KeyValuePair<DateTime, double>> ReeksInlezen(string Pad, DateTime Begin, DateTime Eind)
        {
            List<KeyValuePair<DateTime, double>> Reeks = new List<KeyValuePair<DateTime, double>>();
            foreach (string Regel in File.ReadLines(Pad))
            {
                string[] Delen = Regel.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (Delen.Length < 6 || Delen[0].StartsWith("#"))
                {
                    continue;
                }
                DateTime Tijd = new DateTime(int.Parse(Delen[0], CultureInfo.InvariantCulture), int.Parse(Delen[1], CultureInfo.InvariantCulture), int.Parse(Delen[2], CultureInfo.InvariantCulture),
                                             int.Parse(Delen[3], CultureInfo.InvariantCulture), int.Parse(Delen[4], CultureInfo.InvariantCulture), 0);
                if (Tijd >= Begin && Tijd < Eind)
                {
                    Reeks.Add(new KeyValuePair<DateTime, double>(Tijd, Getal(Delen[5])));
                }
            }
            return Reeks;
        }

        /// <summary>
        /// Leest de verdamping: &lt;Verdamping&gt;&lt;Maand nr="1..12" mm_dag="..."/&gt;...; geeft mm/dag per maand (index 0 = januari).
        /// </summary>
        static double[] VerdampingInlezen(string Pad)
        {
            double[] Maanden = new double[12];
            XmlDocument Xml = new XmlDocument();
            Xml.Load(Pad);
            foreach (XmlElement Maand in Xml.SelectNodes("/Verdamping/Maand"))
            {
                Maanden[int.Parse(Maand.GetAttribute("nr"), CultureInfo.InvariantCulture) - 1] = Getal(Maand.GetAttribute("mm_dag"));
            }
            return Maanden;
        }

        static void BuiRekenen(Systeem Systeem, string Map, string Code, double[] Regen, double VerdampingMinuut, Voortgang Voortgang)
        {
            XmlWriterSettings Instellingen = new XmlWriterSettings { Indent = true };
            using (XmlWriter Hoogte = XmlWriter.Create(Path.Combine(Map, $"g_hoogte_{Code}.xml"), Instellingen))
            using (XmlWriter Debiet = XmlWriter.Create(Path.Combine(Map, $"g_debiet_{Code}.xml"), Instellingen))
            {
                Hoogte.WriteStartElement("Resultaat");
                Debiet.WriteStartElement("Resultaat_debiet");
                for (int Tijdstap = 0; Tijdstap < Regen.Length; Tijdstap++)
                {
                    // Tijdstap 0 is de begintoestand; daarna één minuut per tijdstap.
                    if (Tijdstap > 0)
                    {
                        Systeem.Stap(Regen[Tijdstap], VerdampingMinuut, 1);
                    }

                    Hoogte.WriteStartElement("Tijdstap");
                    Hoogte.WriteAttributeString("nr", Tijdstap.ToString(CultureInfo.InvariantCulture));
                    foreach (Voorziening Voorziening in Systeem.Voorzieningen)
                    {
                        Hoogte.WriteStartElement("Voorziening");
                        Hoogte.WriteAttributeString("nr", Voorziening.Nr.ToString(CultureInfo.InvariantCulture));
                        foreach (string Naam in Uitvoer)
                        {
                            Hoogte.WriteAttributeString(Naam, Tekst(Voorziening.Waarde(Naam)));
                        }
                        Hoogte.WriteEndElement();
                    }
                    Hoogte.WriteEndElement();

                    Debiet.WriteStartElement("Tijdstap");
                    Debiet.WriteAttributeString("nr", Tijdstap.ToString(CultureInfo.InvariantCulture));
                    foreach (Relatie Relatie in Systeem.Relaties)
                    {
                        Debiet.WriteStartElement("Relatie_");
                        Debiet.WriteAttributeString("nr_rel", Relatie.Nummer.ToString(CultureInfo.InvariantCulture));
                        Debiet.WriteAttributeString("dbt_act", Tekst(Relatie.Actueel));
                        Debiet.WriteAttributeString("dbt_vol", Tekst(Relatie.Volume));
                        Debiet.WriteEndElement();
                    }
                    Debiet.WriteEndElement();

                    Voortgang.Melden(Code, Tijdstap + 1, Regen.Length);
                }
                Hoogte.WriteEndElement();
                Debiet.WriteEndElement();
            }
        }

        static void ReeksRekenen(Systeem Systeem, string Map, List<KeyValuePair<DateTime, double>> Reeks, double[] Verdamping, Voortgang Voortgang)
        {
            for (int Kwartier = 0; Kwartier < Reeks.Count; Kwartier++)
            {
                // Een kwartier: de maandverdamping in mm/dag maal 15/1440.
                Systeem.Stap(Reeks[Kwartier].Value, Verdamping[Reeks[Kwartier].Key.Month - 1] * 15 / 1440, 15);
                Voortgang.Melden("r", Kwartier + 1, Reeks.Count);
            }

            using (XmlWriter Balans = XmlWriter.Create(Path.Combine(Map, "r_balans.xml"), new XmlWriterSettings { Indent = true }))
            {
                Balans.WriteStartElement("Resultaat");
                foreach (Voorziening Voorziening in Systeem.Voorzieningen)
                {
                    Balans.WriteStartElement("Voorziening");
                    Balans.WriteAttributeString("nr", Voorziening.Nr.ToString(CultureInfo.InvariantCulture));
                    foreach (string Naam in Uitvoer)
                    {
                        Balans.WriteElementString(Naam, Tekst(Voorziening.Waarde(Naam)));
                    }
                    Balans.WriteEndElement();
                }
                Balans.WriteEndElement();
            }
        }

        static string Tekst(XmlDocument Xml, string Naam)
        {
            XmlNode Node = Xml.DocumentElement[Naam];
            return Node == null ? string.Empty : Node.InnerText.Trim();
        }

        static string Tekst(double Waarde)
        {
            return Math.Round(Waarde, 6).ToString(CultureInfo.InvariantCulture);
        }

        internal static double Getal(string Tekst)
        {
            double.TryParse(Tekst, NumberStyles.Any, CultureInfo.InvariantCulture, out double Waarde);
            return Waarde;
        }

        static DateTime Datum(string Tekst)
        {
            return DateTime.ParseExact(Tekst, "yyyy MM dd", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Voortgang over de named pipe: regels "code;pct;verstreken;resterend" (seconden), zoals
    /// OpenPipeReader ze leest. Zonder lezer (geen verbinding binnen 10 s) rekent de engine gewoon door.
    /// </summary>
    sealed class Voortgang : IDisposable
    {
        NamedPipeServerStream Pipe;
        StreamWriter Schrijver;
        readonly Stopwatch Klok = Stopwatch.StartNew();
        int LaatstePercentage = -1;
        string LaatsteCode;

        public Voortgang(string PipeNaam)
        {
            if (string.IsNullOrWhiteSpace(PipeNaam))
            {
                return;
            }
            try
            {
                Pipe = new NamedPipeServerStream(PipeNaam, PipeDirection.Out, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous);
                IAsyncResult Wachten = Pipe.BeginWaitForConnection(null, null);
                if (Wachten.AsyncWaitHandle.WaitOne(10000))
                {
                    Pipe.EndWaitForConnection(Wachten);
                    Schrijver = new StreamWriter(Pipe) { AutoFlush = true };
                    Schrijver.WriteLine("start");
                }
                else
                {
                    Sluiten();
                }
            }
            catch (Exception)
            {
                Sluiten();
            }
        }

        public void Melden(string Code, int Stap, int Aantal)
        {
            int Percentage = Aantal > 0 ? (int)(100L * Stap / Aantal) : 100;
            if (Schrijver == null || (Percentage == LaatstePercentage && Code == LaatsteCode))
            {
                return;
            }
            // Elke bui of reeks heeft zijn eigen klok, zodat de resterende tijd over die run gaat.
            if (Code != LaatsteCode)
            {
                Klok.Restart();
            }
            LaatstePercentage = Percentage;
            LaatsteCode = Code;
            double Verstreken = Klok.Elapsed.TotalSeconds;
            double Resterend = Stap > 0 ? Verstreken / Stap * (Aantal - Stap) : 0;
            try
            {
                Schrijver.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0};{1};{2:0.0};{3:0.0}", Code, Percentage, Verstreken, Resterend));
            }
            catch (IOException)
            {
                Sluiten();
            }
        }

        void Sluiten()
        {
            try
            {
                Schrijver?.Dispose();
            }
            catch (IOException)
            {
            }
            try
            {
                Pipe?.Dispose();
            }
            catch (IOException)
            {
            }
            Schrijver = null;
            Pipe = null;
        }

        public void Dispose()
        {
            Sluiten();
        }
    }
}
