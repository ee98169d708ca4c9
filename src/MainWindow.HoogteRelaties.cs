/*
 * Keeps volume-height relations and simulation results in step with the view model. It reads and
 * writes XML step tables of height, volume and wall, head and bottom areas, and stores each table
 * on an Element as its top layer or foundation by Index and DirectoryIndex. It also runs an engine
 * assembly embedded as a resource and shows the progress lines that arrive on a named pipe.
 * ExecuteResourceExe hands PipeNaam to the engine, and OpenPipeReader connects to that same name.
 * ResultatenAanmaken builds the result tables in the order that ResultaatTabellenUpdaten later
 * pairs with the grids.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Xml;
using Microsoft.Maps.MapControl.WPF;
using Path = System.IO.Path;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Walks the children of RapportTabellenGrid in order and pairs the n-th DataGrid with
        /// ResultaatTabellen[n], skipping children of other types. There must be at least as many
        /// tables as DataGrids, and every table after the first needs an entry at
        /// Instellingen.Tijdstip once it has any time points.
        /// </summary>
        public void ResultaatTabellenUpdaten()
        {
            // Counts DataGrids only, not all children, so a label between grids does not shift the
            // pairing.
            int i = 0;
            if (ViewModel.ResultaatTabellen.Count > 0)
            {
                foreach (var Child in RapportTabellenGrid.Children)
                {
                    if (Child.GetType().Equals(typeof(DataGrid)))
                    {
                        if (ViewModel.ResultaatTabellen[i].Tijdstippen.Count > 0)
                        {
                            // The first table, the "reeks" table from ResultatenAanmaken, always
                            // shows its first time point and ignores the chosen Tijdstip.
                            if (i.Equals(0))
                            {
                                (Child as DataGrid).ItemsSource = new ObservableCollection<ResultaatTabelRij>(ViewModel.ResultaatTabellen[i].Tijdstippen[0].Rijen);
                            }
                            else
                            {
                                (Child as DataGrid).ItemsSource = new ObservableCollection<ResultaatTabelRij>(ViewModel.ResultaatTabellen[i].Tijdstippen[ViewModel.Instellingen.Tijdstip].Rijen);
                            }             
                        }
                        else
                        {
                            (Child as DataGrid).ItemsSource = null;
                        }
                        // Advanced only inside the DataGrid branch, so grids stay matched to
                        // tables by position among grids.
                        i++;
                    }
                }
            }
        }

        #region Inlezen
        /// <summary>
        /// Does nothing if the file is missing; a malformed file throws from Load, since only
        /// NullReferenceException is caught below.
        /// </summary>
        private void HoogteRelatiesInlezen(string Pad, Element Element, int Index, int DirectoryIndex)
        {
            if(File.Exists(Pad))
            {
                XmlDocument HoogteRelXml = new XmlDocument();
                HoogteRelXml.Load(Pad);

                ObservableCollection<HoogteRelatie> NieuweCollectie = new ObservableCollection<HoogteRelatie>();

                // Declared outside the loop, so a Stap that lacks an element keeps the previous
                // Stap's value. An element whose text does not parse gives 0 instead, because
                // TryParse sets its output to 0 on failure.
                double Volume = 0;
                double Druk = 0;
                double Hoogte = 0;
                double HoogteNap = 0;

                double WandOppervlak = 0;
                double KopOppervlak = 0;
                double BodemOppervlak = 0;

                try
                {
                    // The descendant axes match a Stap at any depth under Volume_h, not only
                    // direct children.
                    XmlNodeList StapNodeLijst = HoogteRelXml.SelectNodes("//Volume_hoogte_relatie//Volume_h//Stap");
                    foreach (XmlNode Stap in StapNodeLijst)
                    {
                        try
                        {
                            double.TryParse(Stap.SelectSingleNode("F_volume").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Volume);
                        }
                        catch (NullReferenceException) { }
                        try
                        {
                            double.TryParse(Stap.SelectSingleNode("F_druk").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Druk);
                        }
                        catch (NullReferenceException) { }
                        try
                        {
                            double.TryParse(Stap.SelectSingleNode("F_hoogte_NAP").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteNap);
                        }
                        catch (NullReferenceException) { }
                        try
                        {
                            double.TryParse(Stap.SelectSingleNode("F_hoogte").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Hoogte);
                        }
                        catch (NullReferenceException) { }
                        try
                        {
                            // F_oppervlak_hor goes to WandOppervlak, F_oppervlak_hor2 to
                            // KopOppervlak and F_oppervlak_vrt to BodemOppervlak, the same mapping
                            // BergingHoogteRelatiesAanmaken uses when writing.
                            double.TryParse(Stap.SelectSingleNode("F_oppervlak_hor").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out WandOppervlak);
                        }
                        catch (NullReferenceException) { }
                        try
                        {
                            double.TryParse(Stap.SelectSingleNode("F_oppervlak_hor2").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out KopOppervlak);
                        }
                        catch (NullReferenceException) { }
                        try
                        {
                            double.TryParse(Stap.SelectSingleNode("F_oppervlak_vrt").InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out BodemOppervlak);
                        }
                        catch (NullReferenceException) { }
                        NieuweCollectie.Add(new HoogteRelatie{ Hoogte = Hoogte, HoogteNAP = HoogteNap, Volume = Volume, Druk = Druk, WandOppervlak = WandOppervlak, KopOppervlak = KopOppervlak, BodemOppervlak = BodemOppervlak});                  
                    }
                }
                catch (NullReferenceException)
                {
                }
                // With Peil, the writer appends an extra closing Stap at NAP 100 that is not part
                // of its in-memory table. Dropping the last row here makes a re-read file match
                // what the writer stored.
                if (Element.Groep.Indeling.Peil)
                {
                    NieuweCollectie.Remove(NieuweCollectie.LastOrDefault());
                }
                // Index 0 selects the top layer and 1 the foundation. Any other Index parses the
                // file but stores nothing.
                if (Index.Equals(0))
                {
                    Element.ToplaagHoogteRelaties[DirectoryIndex] = NieuweCollectie;
                }
                else if (Index.Equals(1))
                {
                    Element.FunderingHoogteRelaties[DirectoryIndex] = NieuweCollectie;
                }
            }
        }
        #endregion

        #region Aanmaken

        /// <summary>
        /// Writes vol_hgt_f plus Nummer padded to three digits (Nummer 7 gives vol_hgt_f007.xml)
        /// into Pad. The file holds a Maxima block and one Stap per 0.01 of height, and the same
        /// rows are stored on the Element exactly as HoogteRelatiesInlezen would store them.
        /// </summary>
        private void BergingHoogteRelatiesAanmaken(string Pad, int Nummer, double StartHoogte, double Lengte, double Breedte, double Hoogte, double TopLaagLengte, double TopLaagBreedte, double TopLaagHoogte, Element Element, int Index, int DirectoryIndex)
        {
            ObservableCollection<HoogteRelatie> NieuweCollectie = new ObservableCollection<HoogteRelatie>();
            using (XmlWriter HrWriter = XmlWriter.Create(Path.Combine(Pad, "vol_hgt_f" + Nummer.ToString("D3") + ".xml")))
            {
                HrWriter.WriteStartDocument();
                HrWriter.WriteStartElement("Volume_hoogte_relatie");

                HrWriter.WriteStartElement("Maxima");
                // With Peil, the top is fixed at NAP 100, so the maximum height is measured up to
                // 100. For example, StartHoogte -2 gives H_max 102. In both branches the top-layer
                // box volume is subtracted from Vol_max.
                if (Element.Groep.Indeling.Peil)
                {
                    HrWriter.WriteElementString("H_max", (100 - StartHoogte).ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("H_max_NAP", 100.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("Vol_max", ((Lengte * Breedte * (100 - StartHoogte)) - (TopLaagLengte * TopLaagBreedte * TopLaagHoogte)).ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    HrWriter.WriteElementString("H_max", Hoogte.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("H_max_NAP", (Hoogte + StartHoogte).ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("Vol_max", ((Lengte * Breedte * Hoogte) - (TopLaagLengte * TopLaagBreedte * TopLaagHoogte)).ToString(CultureInfo.InvariantCulture));
                }
                

                // Fixed constants written to every file; nothing in this code reads them back.
                HrWriter.WriteElementString("Ref_p0", 0.25.ToString(CultureInfo.InvariantCulture));
                HrWriter.WriteElementString("Ref_p_exp", 0.5.ToString(CultureInfo.InvariantCulture));
                HrWriter.WriteElementString("Ref_s_opp", "p");

                // Twice length times height, the area of the two long walls at full height.
                HrWriter.WriteElementString("Opp_hor_max", (2 * Lengte * Hoogte).ToString(CultureInfo.InvariantCulture));

                if (Element.Groep.Indeling.Peil)
                {
                    // With Peil, the head-wall maximum is written as zero.
                    HrWriter.WriteElementString("Opp_hor2_max", 0.ToString(CultureInfo.InvariantCulture));
                }
                else
                {
                    HrWriter.WriteElementString("Opp_hor2_max", (2 * Breedte * Hoogte).ToString(CultureInfo.InvariantCulture));
                }

                HrWriter.WriteElementString("Opp_vrt_max", (Lengte * Breedte).ToString(CultureInfo.InvariantCulture));

                HrWriter.WriteEndElement();

                HrWriter.WriteStartElement("Volume_h");
                int Teller = 0;
                // i is the current NAP level, starting at StartHoogte and rising by 0.01 per row.
                double i = StartHoogte;
                // Hoogte is stepped in 0.01 increments, with one extra row so that height 0 and
                // the top are both written. For example, Hoogte 0.5 gives Floor(50) + 1 = 51 rows.
                // Because i is advanced by repeated addition of 0.01, the NAP heights can carry
                // small floating-point drift. The quotient is rounded first, so 0.29 / 0.01 =
                // 28.999999999999996 still counts 29 steps.
                for (int j = 0; j < (int)(Math.Floor(Math.Round(Hoogte / 0.01, 6)) + 1); j++)
                {
                    // Height above the start level, while TempHoogteNap keeps the absolute level.
                    double TempHoogte = (i - StartHoogte);
                    double TempHoogteNap = i;
                    double TempVolume = (Lengte * Breedte * TempHoogte);
                    // The top-layer volume is subtracted only when the NAP level is above 0, and
                    // it scales with i, not with TempHoogte. For example, L 10, B 5, start 0, top
                    // layer 2 by 2, i 0.5 gives 25 - 2 = 23.
                    if (i > 0)
                    {
                        TempVolume -= (TopLaagLengte * TopLaagBreedte * i);
                    }

                    double TempOppervlakHor = (2 * Lengte * TempHoogte);
                    double TempOppervlakHor2 = (2 * Breedte * TempHoogte);

                    // The bottom area does not depend on height, so every row has the same value.
                    double TempOppervlakVrt = Lengte * Breedte;

                    // Teller gives the 1-based nr attribute and runs on into the extra Peil Stap.
                    Teller++;
                    HrWriter.WriteStartElement("Stap");
                    HrWriter.WriteAttributeString("nr", Teller.ToString());
                    HrWriter.WriteElementString("F_hoogte_NAP", TempHoogteNap.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_hoogte", TempHoogte.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_volume", TempVolume.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_druk", 0.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_oppervlak_hor", TempOppervlakHor.ToString(CultureInfo.InvariantCulture));
                    // With Peil, the file gets zero for the head-wall area, while the in-memory
                    // row below still carries TempOppervlakHor2.
                    if (Element.Groep.Indeling.Peil)
                    {
                        HrWriter.WriteElementString("F_oppervlak_hor2", 0.ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        HrWriter.WriteElementString("F_oppervlak_hor2", TempOppervlakHor2.ToString(CultureInfo.InvariantCulture));
                    }
                    
                    HrWriter.WriteElementString("F_oppervlak_vrt", TempOppervlakVrt.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteEndElement();

                    NieuweCollectie.Add(new HoogteRelatie{HoogteNAP = TempHoogteNap, Hoogte = TempHoogte, Volume = TempVolume, Druk = 0, WandOppervlak = TempOppervlakHor, KopOppervlak = TempOppervlakHor2, BodemOppervlak = TempOppervlakVrt});

                    i += 0.01;
                }
                // With Peil, one more Stap closes the table at NAP 100. It reuses the areas of the
                // last stepped row and is written to the file only, not to NieuweCollectie. At
                // this point i is already one step past that last row.
                if(Element.Groep.Indeling.Peil)
                {
                    double TempVolume = Lengte * Breedte * (100 - StartHoogte);
                    if (i > 0)
                    {
                        TempVolume -= (TopLaagLengte * TopLaagBreedte * i);
                    }

                    Teller++;
                    HrWriter.WriteStartElement("Stap");
                    HrWriter.WriteAttributeString("nr", Teller.ToString());
                    HrWriter.WriteElementString("F_hoogte_NAP", 100.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_hoogte", (100 - StartHoogte).ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_volume", TempVolume.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_druk", 0.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_oppervlak_hor", NieuweCollectie.LastOrDefault().WandOppervlak.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_oppervlak_hor2", NieuweCollectie.LastOrDefault().KopOppervlak.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteElementString("F_oppervlak_vrt", NieuweCollectie.LastOrDefault().BodemOppervlak.ToString(CultureInfo.InvariantCulture));
                    HrWriter.WriteEndElement();
                }


                // Closes Volume_h and then the root element, in the reverse of the order they were
                // opened.
                HrWriter.WriteEndElement();
                HrWriter.WriteEndElement();
                HrWriter.WriteEndDocument();
            }

            // Stored the same way as in HoogteRelatiesInlezen: Index 0 for the top layer, 1 for
            // the foundation, and any other value stores nothing.
            if (Index.Equals(0))
            {
                Element.ToplaagHoogteRelaties[DirectoryIndex] = NieuweCollectie;
            }
            else if (Index.Equals(1))
            {
                Element.FunderingHoogteRelaties[DirectoryIndex] = NieuweCollectie;
            }
        }

        /// <summary>
        /// Connects to the local pipe PipeNaam for reading and blocks in Connect until the other
        /// side is there. It then handles lines until the stream ends. Each progress line must have
        /// at least four semicolon-separated fields: code, percentage, elapsed seconds and
        /// remaining seconds. For example, "a_X; 45,5; 120; 300" sets the progress to 0.455 and
        /// shows 02:00 and 05:00.
        /// </summary>
        private void OpenPipeReader(object sender, EventArgs e)
        {
            //Pipe aanmaken
            using (NamedPipeClientStream pipe = new NamedPipeClientStream(".", PipeNaam, PipeDirection.In))
            {
                //Verbinding maken met .exe
                pipe.Connect();

                //Pipe inlezen
                using (StreamReader Sr = new StreamReader(pipe))
                {
                    double Voortgang = 0;
                    double Elapsed = 0;
                    double Remaining = 0;

                    string line = string.Empty;

                    while ((line = Sr.ReadLine()) != null) //Als er een lijn in de pipe komt
                    {
                        // Lines containing "start" carry no progress and are skipped.
                        if (!line.Contains("start"))
                        {
                            // Spaces are removed and decimal commas turned into points below, so
                            // both "45,5" and "45.5" parse under the invariant culture.
                            string[] VoortgangArray = line.Replace(" ", "").Split(';'); //Voortgang opdelen in vooruitgang, verstreken en resterende tijd

                            double.TryParse(VoortgangArray[1].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Voortgang);
                            double.TryParse(VoortgangArray[2].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Elapsed);
                            double.TryParse(VoortgangArray[3].Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out Remaining);

                            TimeSpan Ts = TimeSpan.FromSeconds(Elapsed);
                            TimeSpan Tr = TimeSpan.FromSeconds(Remaining);

                            // The two-character prefix is cut off and the rest is matched to a Bui
                            // code. The length check keeps Substring from throwing on short codes.
                            Bui NeerslagBui = ViewModel.Buien.Where(Parameter => VoortgangArray[0].Length > 2 && VoortgangArray[0].Substring(2).Equals(Parameter.Code)).FirstOrDefault();
                            string SimulatieNaam = string.Empty;
                            // Codes with these prefixes take their name from the matching rainfall
                            // event, the code after the prefix. Any other code, or one that
                            // matches no event, is shown as a series run, with the code in
                            // brackets.
                            if (NeerslagBui != null && (VoortgangArray[0].Contains("s_") || VoortgangArray[0].Contains("e_") || VoortgangArray[0].Contains("a_") || VoortgangArray[0].Contains("l_")))
                            {
                                SimulatieNaam = ActieveSimulatie + " - " + NeerslagBui.Naam;
                            }
                            else
                            {
                                // Series runs are named after the third entry of ReeksParameters.
                                SimulatieNaam = ActieveSimulatie + " - " + ViewModel.ReeksParameters[2].String + " [" + VoortgangArray[0] + "]";
                            }

                            // Clamped so the dialog fraction never exceeds 1.
                            if (Voortgang > 100)
                            {
                                Voortgang = 100;
                            }
                        
                            // The mm:ss format shows only the minutes and seconds parts, so 3700
                            // seconds appear as 01:40.
                            VoortgangsDialoog.SetProgress(Voortgang / 100);
                            VoortgangsDialoog.SetMessage("Bezig met het simuleren." 
                                + Environment.NewLine 
                                + Environment.NewLine
                                + "Voortgang: " + SimulatieNaam
                                + Environment.NewLine 
                                + "Verstreken tijd: " + Ts.ToString(@"mm\:ss")
                                + Environment.NewLine 
                                + "Resterende tijd: " + Tr.ToString(@"mm\:ss"));
                        }
                    }
                }

                pipe.Dispose();
            }
        }

        /// <summary>
        /// Loads an embedded resource into memory as a managed assembly and calls its entry point
        /// with OutputDirectory and PipeNaam. The call returns only when the entry point returns.
        /// If no resource has the name given by ResourceName.ToString(), nothing happens.
        /// </summary>
        public void ExecuteResourceExe(object ResourceName)
        {
            using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(ResourceName.ToString()))
            {
                if (stream != null)
                {
                    byte[] currentfile = new byte[stream.Length];

                    stream.Read(currentfile, 0, (int)stream.Length);

                    try
                    {
                        Assembly assembly = System.Reflection.Assembly.Load(currentfile);
                        // The entry point must take a single string array, because exactly one
                        // argument is passed.
                        assembly.EntryPoint.Invoke(null, new object[] { new string[] { OutputDirectory, PipeNaam } });
                    }
                    catch (TargetInvocationException)
                    {
                        // On a failure inside the engine, the buffer reference is dropped and a
                        // collection is forced before the exception is rethrown. Exceptions of
                        // other types pass through without this step.
                        currentfile = null;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        // The engine's failure goes on to the caller.
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// For each of the five scenarios, adds a "reeks" entry with Neerslag 0 and then one entry
        /// per Bui, numbered from 1. With two Buien that makes 3 entries per scenario, 15 in all.
        /// Both collections are appended to, not cleared.
        /// </summary>
        private void ResultatenAanmaken()
        {
            string[] Simulaties = { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };
            foreach (string Simulatie in Simulaties)
            {
                // Reset per scenario, so the same Bui gets the same Neerslag number in every
                // scenario.
                int ResultaatTeller = 0;
                ViewModel.ResultatenCollectie.Add(new Resultaten { Code = "reeks", BestandCode = "r", Simulatie = Simulatie, Neerslag = ResultaatTeller });
                ResultaatTeller++;
                foreach (Bui Bui in ViewModel.Buien)
                {
                    // The "a_" prefix plus the Bui code is the form OpenPipeReader matches against
                    // the Buien.
                    ViewModel.ResultatenCollectie.Add(new Resultaten { Code = Bui.Naam, BestandCode = "a_" + Bui.Code, Simulatie = Simulatie, Neerslag = ResultaatTeller });
                    ResultaatTeller++;
                }
            }

            // Tables are added "reeks" first and then in Buien order, which is the order
            // ResultaatTabellenUpdaten pairs with the DataGrids.
            ViewModel.ResultaatTabellen.Add(new ResultaatTabel { Code = "reeks"});
            foreach (Bui Bui in ViewModel.Buien)
            {
                ViewModel.ResultaatTabellen.Add(new ResultaatTabel{Code = Bui.Naam});
            }
        }

        #endregion
    }
}
