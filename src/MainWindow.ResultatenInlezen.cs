/*
 * Reads the RainTools engine output for the project into the view model and its summary tables.
 * For each entry of ViewModel.ResultatenCollectie picked by the Reeks or Buien flag, it first
 * lists the active facilities for that entry's simulation. It then reads either a series balance
 * file or a storm's height and discharge files under RainTools/BestandNaam/wijk/<simulation>.
 * Values go into public and private parameter lists, into time series per facility and per
 * relation, and into ViewModel.ResultaatTabellen, where column i + 3 holds simulation i of a fixed
 * five-name list. RelatiesInlezen runs first because the discharge step copies the relations it
 * fills.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Perceel
{
    public partial class MainWindow
    {
        /// <summary>
        /// Reeks selects the entries whose BestandCode is "r" and Buien selects all others; both
        /// may be true in one call. The tables are rebuilt from empty before any file is read, so a
        /// selected kind whose files are missing still ends with cleared tables that hold only
        /// their label columns. A simulation whose output file is missing is passed over without
        /// error, and its flag in VariantenReeksResultaten or VariantenBuiResultaten is left as it
        /// was.
        /// </summary>
        private void ResultatenInlezen(bool Reeks, bool Buien)
        {
            // Relations must be current before the discharge files are read, because each
            // RelatieResultaat below is a copy of ViewModel.Relaties.Varianten[simulation
            // index].Relaties and is matched to the Relatie_ nodes by its number.
            RelatiesInlezen();
            
            // Position in this list is the simulation index used everywhere below. Index 0 keeps
            // the element's own settings, 1 takes Waarden[0] of an active measure, and 2 to 4 take
            // Waarden[index - 1] when Varianten[index - 2] is set, else Waarden[0]. The same index
            // plus 3 selects the table column, so "variant 2" (index 3) writes to column 6.
            var Simulaties = new List<String>() {"uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3"};
            // This folder holds the .perceel and .temp files next to the RainTools work tree that
            // all result paths below start from.
            var Directory = ViewModel.Instellingen.ProjectenDirectory;
            
            // File.Copy without its overwrite argument throws when the target exists, so a .temp
            // file left from an earlier read is removed first.
            if (File.Exists(Path.Combine(Directory, BestandNaam + ".temp")))
            {
                File.Delete(Path.Combine(Directory, BestandNaam + ".temp"));
            }

            // The .temp copy is made before any result is read; if the .perceel file is absent
            // File.Copy throws and nothing below runs.
            File.Copy(Path.Combine(Directory, BestandNaam + ".perceel"), Path.Combine(Directory, BestandNaam + ".temp"));

            // Root of the engine's work folders; each simulation has a subfolder named exactly as
            // in Simulaties, holding systeem.xml, the vol_hgt files and the result files.
            var Map = Path.Combine(Directory, "RainTools", BestandNaam, "wijk");

            double DuurInSec;
            // The storm duration sets how many time slots each storm table gets. A value that does
            // not parse leaves DuurInSec at 0, which still yields one slot because the loop below
            // includes its upper bound.
            double.TryParse(ViewModel.BuiParameters[1].Double, NumberStyles.Any, CultureInfo.InvariantCulture,out DuurInSec);

            ResultaatTabel ResultaatTabel = null;

            if (Reeks)
            {
                // The series table is taken to be the first table. The summing code further down
                // writes to ResultaatTabellen[0].Tijdstippen[0] directly, so it relies on this
                // table holding the single time slot built here. With no tables at all this block
                // is skipped.
                ResultaatTabel = ViewModel.ResultaatTabellen.FirstOrDefault();
                if (ResultaatTabel != null)
                {
                    // Clearing first keeps a repeated read from stacking a second slot; only
                    // Tijdstippen[0] is ever written for the series.
                    ResultaatTabel.Tijdstippen
                        .Clear();

                    var ResultaatTijdstip = new ResultaatTabelTijdstip();
                    // Six rows of eight columns: columns 0 to 2 hold the labels set below and
                    // columns 3 to 7 receive one value per simulation. The row numbers are fixed,
                    // since the series summing addresses rows 0 to 5 by number.
                    for (int i = 0; i < 6; i++)
                    {
                        var Rij = new ResultaatTabelRij();

                        for (int j = 0; j < Simulaties.Count+3; j++)
                        {
                            Rij.Kolommen.Add(new ResultaatTabelKolom());
                        }

                        ResultaatTijdstip.Rijen.Add(Rij);
                    }

                    // Row 0 collects Vrz.led of public elements, row 1 Vrz.ovl of public elements,
                    // row 2 Vrz.inf and row 3 evaporation, each as a percentage of the summed
                    // Inl.nsl. Row 4 is the ratio of the public Onder total to public
                    // precipitation, and row 5 compares private emptying with water demand.
                    ResultaatTijdstip.Rijen[0].Kolommen[0].String = "afvoer naar RWZI";
                    ResultaatTijdstip.Rijen[0].Kolommen[1].String = "lediging via rioolgemaal";
                    ResultaatTijdstip.Rijen[0].Kolommen[2].String = "% neerslag referentie";

                    ResultaatTijdstip.Rijen[1].Kolommen[0].String = "overloop naar oppervlaktewater";
                    ResultaatTijdstip.Rijen[1].Kolommen[1].String = "overloop rioolstelsel";
                    ResultaatTijdstip.Rijen[1].Kolommen[2].String = "% neerslag referentie";

                    ResultaatTijdstip.Rijen[2].Kolommen[0].String = "afvoer ondergrond";
                    ResultaatTijdstip.Rijen[2].Kolommen[1].String = "infiltratie";
                    ResultaatTijdstip.Rijen[2].Kolommen[2].String = "% neerslag referentie";

                    ResultaatTijdstip.Rijen[3].Kolommen[0].String = "afvoer atmosfeer";
                    ResultaatTijdstip.Rijen[3].Kolommen[1].String = "verdamping";
                    ResultaatTijdstip.Rijen[3].Kolommen[2].String = "% neerslag referentie";

                    ResultaatTijdstip.Rijen[4].Kolommen[0].String = "particulier-openbaar";
                    ResultaatTijdstip.Rijen[4].Kolommen[1].String = "afvoer vanaf particulier";
                    ResultaatTijdstip.Rijen[4].Kolommen[2].String = "factor";

                    ResultaatTijdstip.Rijen[5].Kolommen[0].String = "benutten regenwater";
                    ResultaatTijdstip.Rijen[5].Kolommen[1].String = "gebruik";
                    ResultaatTijdstip.Rijen[5].Kolommen[2].String = "% watervraag";

                    ResultaatTabel.Tijdstippen.Add(ResultaatTijdstip);
                }
            }

            if (Buien)
            {
                foreach (var Bui in ViewModel.Buien)
                {
                    // Each storm has its own table, found here by Code. The writes further down
                    // reach that table by position instead, at the Bui's index in ViewModel.Buien
                    // plus one, so the storm tables must follow the series table in the order of
                    // ViewModel.Buien.
                    ResultaatTabel = ViewModel.ResultaatTabellen.Where(Parameter => Parameter.Code.Equals(Bui.Naam)).FirstOrDefault();
                    if (ResultaatTabel != null)
                    {
                        ResultaatTabel.Tijdstippen
                            .Clear();
                        // The bound is inclusive, so a duration of 3600 gives 3601 slots numbered
                        // 0 to 3600. A storm height file may hold at most this many Tijdstap
                        // nodes, because the step counter indexes these slots directly.
                        for (int a = 0; a <= DuurInSec; a++)
                        {
                            var ResultaatTijdstip = new ResultaatTabelTijdstip();
                            // Five rows of nine columns: labels in 0 to 2, simulations in 3 to 7,
                            // and column 8, added after the inner loop, which holds the baseline's
                            // summed value that the factors in rows 3 and 4 divide by.
                            for (int j = 0; j < 5; j++)
                            {
                                var Rij = new ResultaatTabelRij();

                                for (int i = 0; i < Simulaties.Count+3; i++)
                                {
                                    Rij.Kolommen.Add(new ResultaatTabelKolom());
                                }

                                Rij.Kolommen.Add(new ResultaatTabelKolom());
                                ResultaatTijdstip.Rijen.Add(Rij);
                            }

                            // Row 0 takes Vrz.brg_lst, rows 1 and 2 take Vrz.brg_wos for front and
                            // back elements, row 3 takes Vrz.inf and row 4 evaporation, the last
                            // two as factors against the baseline at the same step.
                            ResultaatTijdstip.Rijen[0].Kolommen[0].String = "wateroverlast";
                            ResultaatTijdstip.Rijen[0].Kolommen[1].String = "waterstand boven drempel";
                            ResultaatTijdstip.Rijen[0].Kolommen[2].String = "mm boven REF niveau";
                            
                            ResultaatTijdstip.Rijen[1].Kolommen[0].String = "water op straat (voor)";
                            ResultaatTijdstip.Rijen[1].Kolommen[1].String = "waterstand onder drempel (voor)";
                            ResultaatTijdstip.Rijen[1].Kolommen[2].String = "mm onder REF niveau";

                            ResultaatTijdstip.Rijen[2].Kolommen[0].String = "water op straat (achter)";
                            ResultaatTijdstip.Rijen[2].Kolommen[1].String = "waterstand onder drempel (achter)";
                            ResultaatTijdstip.Rijen[2].Kolommen[2].String = "mm onder REF niveau";

                            ResultaatTijdstip.Rijen[3].Kolommen[0].String = "infiltratie";
                            ResultaatTijdstip.Rijen[3].Kolommen[1].String = "afvoer naar bodem";
                            ResultaatTijdstip.Rijen[3].Kolommen[2].String = "factor";

                            ResultaatTijdstip.Rijen[4].Kolommen[0].String = "verdamping";
                            ResultaatTijdstip.Rijen[4].Kolommen[1].String = "afvoer naar atmosfeer";
                            ResultaatTijdstip.Rijen[4].Kolommen[2].String = "factor";

                            ResultaatTabel.Tijdstippen.Add(ResultaatTijdstip);
                        }
                    }
                }
            }

            // Counts the entries that will be processed so that the progress dialog can report a
            // fraction; the selection test must stay the same as the one in the main loop.
            int NumberOfResultParts = 0;
            foreach (var Resultaat in ViewModel.ResultatenCollectie)
            {
                var Execute = false;
                // BestandCode "r" marks the series entry; any other code is a storm and follows
                // the Buien flag.
                if (Resultaat.BestandCode.Equals("r"))
                {
                    Execute = Reeks;
                }
                else
                {
                    Execute = Buien;
                }

                if (Execute)
                {
                    NumberOfResultParts++;
                }
            }

            // Number of processed entries so far; it advances only for selected entries, after the
            // progress report.
            int CurrentResultPart = 0;
            
            foreach (var Resultaat in ViewModel.ResultatenCollectie)
            {
                var Verwerken = false;
                if (Resultaat.BestandCode.Equals("r"))
                {
                    Verwerken = Reeks;
                }
                else
                {
                    Verwerken = Buien;
                }

                if (Verwerken)
                {
                    // New collections per read drop anything from an earlier call, and the storm
                    // branch later appends to Voorzieningen[...].TijdVerloop, which therefore
                    // starts empty as well.
                    Resultaat.Openbaar = new ObservableCollection<Resultaat>();
                    Resultaat.Particulier = new ObservableCollection<Resultaat>();
                    Resultaat.Voorzieningen = new ObservableCollection<VoorzieningResultaat>();
                    Resultaat.Relaties = new ObservableCollection<RelatieResultaat>();
                    // Builds the facility list for this entry's simulation. Its positions must
                    // line up with the engine's facility numbers, because the storm branch reaches
                    // a facility as Voorzieningen[Nummer - 1].
                    foreach (var Element in ViewModel.Elementen)
                    {
                        // Start from the element's own settings, which the baseline (index 0) uses
                        // unchanged.
                        var ElementActief = Element.Actief;
                        var PrimaireOptie = Element.PrimaireOptie;
                        var TertiaireOptie = Element.TertiaireOptie;
                        
                        // An unknown Simulatie name gives index -1 and, like the baseline, keeps
                        // the element's own settings.
                        if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                        {
                            // Measure 0 switches the element on or off. For "maatregel" Waarden[0]
                            // applies; for "variant 1" (index 2) Varianten[0] is checked and, when
                            // set, Waarden[1] applies, otherwise the maatregel value. Bool.Value
                            // throws when the chosen value holds no boolean.
                            if (Element.Maatregelen[0].Actief)
                            {
                                if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                {
                                    ElementActief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                                }
                                else
                                {
                                    if (Element.Maatregelen[0].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                    {
                                        ElementActief = Element.Maatregelen[0].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Bool.Value;
                                    }
                                    else
                                    {
                                        ElementActief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                                    }
                                }
                            }
                            // Measure 3 replaces the primary option, chosen by the same index rule
                            // as measure 0; the primary option decides whether a top-layer entry
                            // is listed.
                            if (Element.Maatregelen[3].Actief)
                            {
                                if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                {
                                    PrimaireOptie = Element.Maatregelen[3].Waarden[0].ElementType;
                                }
                                else
                                {
                                    if (Element.Maatregelen[3].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                    {
                                        PrimaireOptie = Element.Maatregelen[3].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].ElementType;
                                    }
                                    else
                                    {
                                        PrimaireOptie = Element.Maatregelen[3].Waarden[0].ElementType;
                                    }
                                }
                                
                                
                            }
                            // Measure 5 replaces the tertiary option by the same rule; only the
                            // tertiary option decides whether the low-lying entries below are
                            // added.
                            if (Element.Maatregelen[5].Actief)
                            {
                                if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                {
                                    TertiaireOptie = Element.Maatregelen[5].Waarden[0].ElementType;
                                }
                                else
                                {
                                    if (Element.Maatregelen[5].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                    {
                                        TertiaireOptie = Element.Maatregelen[5].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].ElementType;
                                    }
                                    else
                                    {
                                        TertiaireOptie = Element.Maatregelen[5].Waarden[0].ElementType;
                                    }
                                }
                            }
                        }
                        
                        if (ElementActief)
                        {
                            // A top-layer entry is listed unless the primary option is described
                            // as "geen"; a foundation entry follows whenever the element has a
                            // foundation part, whatever the primary option.
                            if (!PrimaireOptie.Omschrijving.Equals("geen"))
                            {
                                Resultaat.Voorzieningen.Add(new VoorzieningResultaat()
                                {
                                    Element = Element.Omschrijving,
                                    Omschrijving = Element.ToplaagOnderdeel.Omschrijving
                                });
                            }

                            if (Element.FunderingOnderdeel != null)
                            {
                                Resultaat.Voorzieningen.Add(new VoorzieningResultaat()
                                {
                                    Element = Element.Omschrijving,
                                    Omschrijving = Element.FunderingOnderdeel.Omschrijving
                                });
                            }

                            // A tertiary option that carries both laa_prc and laa_niv and is not
                            // described as "geen" adds a second pair of entries, with " laagte"
                            // appended to the element name, for the top layer and, if present, the
                            // foundation.
                            if (TertiaireOptie != null)
                            {
                                if (TertiaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                {
                                    if (TertiaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault() != null && !TertiaireOptie.Omschrijving.Equals("geen"))
                                    {
                                        Resultaat.Voorzieningen.Add(new VoorzieningResultaat()
                                        {
                                            Element = Element.Omschrijving + " laagte",
                                            Omschrijving = Element.ToplaagOnderdeel.Omschrijving
                                        });

                                        if (Element.FunderingOnderdeel != null)
                                        {
                                            Resultaat.Voorzieningen.Add(new VoorzieningResultaat()
                                            {
                                                Element = Element.Omschrijving + " laagte",
                                                Omschrijving = Element.FunderingOnderdeel.Omschrijving
                                            });
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // Maxima start at 0 so they track only this read; a series entry contributes
                    // one total, a storm entry one per time step. A total that stays below 0
                    // leaves the maximum at 0.
                    Resultaat.MaximumOpenbaar = 0;
                    Resultaat.MaximumParticulier = 0;
                    var Balans = string.Empty;
                    var HoogteGrond = string.Empty;
                    var DebietGrond = string.Empty;
                    // The series entry reads one balance file named from its code, "r_balans.xml".
                    // Any other code names a storm, which has a height file and a discharge file,
                    // so a code b1 would read g_hoogte_b1.xml and g_debiet_b1.xml. Exactly one of
                    // the two kinds of branch below then runs for the entry.
                    if (Resultaat.BestandCode.Equals("r"))
                    {
                        Balans = Resultaat.BestandCode + "_balans.xml";
                        HoogteGrond = string.Empty;
                        DebietGrond = string.Empty;
                    }
                    else
                    {
                        Balans = string.Empty;
                        HoogteGrond = "g_hoogte_" + Resultaat.BestandCode + ".xml";
                        DebietGrond = "g_debiet_" + Resultaat.BestandCode + ".xml";
                    }

                    ResultaatTabel = ViewModel.ResultaatTabellen.Where(Parameter => Parameter.Code.Equals(Resultaat.Code)).FirstOrDefault();

                    // Pad is this simulation's work folder, used for systeem.xml and for the
                    // vol_hgt files of the height relations.
                    var Pad = Path.Combine(Map, Resultaat.Simulatie);
                    var BestandModel = Path.Combine(Pad, "systeem.xml");
                    
                    // Series branch: reads one balance file and produces a single pair of public
                    // and private results plus the percentages in table 0.
                    if (!string.IsNullOrWhiteSpace(Balans))
                    {
                        var Bestand = Path.Combine(Directory, "RainTools", BestandNaam, "wijk", Resultaat.Simulatie, Balans);
                        // Maps facility numbers to element positions: entry k belongs to the
                        // facility with nr k + 1 in systeem.xml order. systeem.xml must exist
                        // whenever the balance file does, since the lookup by Nummer below indexes
                        // this list.
                        var ElementIndexPerVoorziening = new List<int>();
                        if (File.Exists(BestandModel))
                        {
                            var XmlModel = new XmlDocument();
                            XmlModel.Load(BestandModel);
                            foreach (var Voorziening in XmlModel.SelectNodes("//Voorzieningen//Voorziening"))
                            {
                                // The low-lying part of an element is listed as its group plus "
                                // laagte", so removing that suffix maps both parts to the same
                                // element. A group with no matching Omschrijving gives -1, and
                                // indexing Elementen with it throws further down.
                                var Omschrijving = (Voorziening as XmlNode)["groep"].InnerText.Replace(" laagte", string.Empty);
                                ElementIndexPerVoorziening.Add(ViewModel.Elementen.IndexOf(ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(Omschrijving)).FirstOrDefault()));
                            }
                        }
                        // Without the balance file this simulation is passed over: no flags, no
                        // results, and its table columns stay at 0.
                        if (File.Exists(Bestand))
                        {
                            // These flags are set here and never cleared in this method, so they
                            // report any simulation found in this or an earlier read.
                            this.Resultaten = true;
                            ReeksResultaten = true;
                            VariantenReeksResultaten[Simulaties.IndexOf(Resultaat.Simulatie)] = true;

                            var XmlReeks = new XmlDocument();
                            XmlReeks.Load(Bestand);
                            // Every Voorziening under Resultaat is one facility of the balance;
                            // the same node list is walked twice below.
                            var Voorzieningen = XmlReeks.SelectNodes("//Resultaat//Voorziening");

                           
                            // Running totals of the parameters whose balance-graph entry has Onder
                            // set, kept apart for public and private elements; they feed table row
                            // 4 and the maxima.
                            double OnderTotaalOpenbaar = 0;
                            double OnderTotaalParticulier = 0;
                            
                            double NeerslagVoorziening = 0;
                            
                            // Both lists hold every name of ViewModel.TijdVerloopResultaat in the
                            // same order, starting at 0, so a name found in one is found in the
                            // other. The code below assumes names such as Vrz.vdp, Vrz.vcht,
                            // Inl.nsl, Inl.nsl_ref and Vrz.led_ref are among them, since
                            // FirstOrDefault would otherwise return null.
                            var OpenbaarResultaatParameters = new ObservableCollection<ResultaatParameter>();
                            var ParticulierResultaatParameters = new ObservableCollection<ResultaatParameter>();
                            foreach (var Parameter in ViewModel.TijdVerloopResultaat)
                            {
                                OpenbaarResultaatParameters.Add(new ResultaatParameter(){Naam = Parameter.Naam, Double = 0});
                                ParticulierResultaatParameters.Add(new ResultaatParameter(){Naam = Parameter.Naam, Double = 0});
                            }

                            // Percentages need the full precipitation before any facility is
                            // summed, hence this separate first pass over the same nodes.
                            double NeerslagTotaal = 0;
                            
                            foreach (XmlNode Voorziening in Voorzieningen)
                            {
                                // In the balance file each facility carries its values as child
                                // elements. A text that does not parse adds 0 to the total.
                                double.TryParse(Voorziening["Inl.nsl"].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out NeerslagVoorziening);
                                NeerslagTotaal = NeerslagTotaal + NeerslagVoorziening;
                            }
                            
                            foreach (XmlNode Voorziening in Voorzieningen)
                            {
                                int Nummer;
                                // nr counts from 1 in the engine output, so Nummer - 1 is the
                                // position in ElementIndexPerVoorziening.
                                int.TryParse(Voorziening.Attributes["nr"].Value, out Nummer);

                                var Element = ViewModel.Elementen[ElementIndexPerVoorziening[Nummer - 1]];

                                // Height relations are read at most once per element and
                                // simulation: only when neither the top-layer nor the foundation
                                // slot for this index is filled and the element's own primary
                                // option, not the measure's, has elm_bre.
                                if (Element.ToplaagHoogteRelaties[Simulaties.IndexOf(Resultaat.Simulatie)] == null)
                                {
                                    if (Element.FunderingHoogteRelaties[Simulaties.IndexOf(Resultaat.Simulatie)] == null)
                                    {
                                        if (Element.PrimaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null)
                                        {
                                            // "D3" pads to three digits, so facility 7 reads
                                            // vol_hgt_f007.xml into slot 0.
                                            var BestandV = Path.Combine(Pad, "vol_hgt_f" + Nummer.ToString("D3") + ".xml");

                                            HoogteRelatiesInlezen(BestandV, Element, 0, Simulaties.IndexOf(Resultaat.Simulatie));

                                            // A top layer of type "N" has a second facility
                                            // numbered one higher, so facility 7 then also reads
                                            // vol_hgt_f008.xml into slot 1. The top layer must
                                            // carry a parameter with code "type", or
                                            // FirstOrDefault returns null here.
                                            if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N"))
                                            {
                                                var BestandD = Path.Combine(Pad, "vol_hgt_f" + (Nummer + 1).ToString("D3") + ".xml");

                                                HoogteRelatiesInlezen(BestandD, Element, 1, Simulaties.IndexOf(Resultaat.Simulatie));
                                            }
                                        }
                                    }
                                }

                                // Primary and secondary options for this simulation, by the same
                                // index rule as above; measure 4 supplies the secondary option,
                                // whose wat_vra sets the demand used for private emptying.
                                var PrimaireOptie = Element.PrimaireOptie;
                                var SecundaireOptie = Element.SecundaireOptie;

                                if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                {
                                    if (Element.Maatregelen[3].Actief)
                                    {
                                        if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                        {
                                            PrimaireOptie = Element.Maatregelen[3].Waarden[0].ElementType;
                                        }
                                        else
                                        {
                                            if (Element.Maatregelen[3].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                            {
                                                PrimaireOptie = Element.Maatregelen[3].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].ElementType;
                                            }
                                            else
                                            {
                                                PrimaireOptie = Element.Maatregelen[3].Waarden[0].ElementType;
                                            }
                                        }
                                    }

                                    if (Element.Maatregelen[4].Actief)
                                    {
                                        if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                        {
                                            SecundaireOptie = Element.Maatregelen[4].Waarden[0].ElementType;
                                        }
                                        else
                                        {
                                            if (Element.Maatregelen[4].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                            {
                                                SecundaireOptie = Element.Maatregelen[4].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].ElementType;
                                            }
                                            else
                                            {
                                                SecundaireOptie = Element.Maatregelen[4].Waarden[0].ElementType;
                                            }
                                        }
                                    }
                                }

                                // Area and ground level come from afv_opp and mvd_niv and may be
                                // replaced by measures 1 and 2. A measure value is used only when
                                // not blank; one that does not parse sets the value to 0, since
                                // TryParse writes 0 on failure.
                                double AfstromingOppervlakte = 0;
                                double MaaiveldNiveau = 0;
                                if (Element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                {
                                    double.TryParse(Element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                }
                                if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                {
                                    // Measure 1 replaces the area for this simulation, with
                                    // Waarden chosen as for measure 0.
                                    if (Element.Maatregelen[1].Actief)
                                    {
                                        if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                        {
                                            if (!string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double))
                                            {
                                                double.TryParse(Element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                            }
                                        }
                                        else
                                        {
                                            if (Element.Maatregelen[1].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                            {
                                                if (!string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double))
                                                {
                                                    double.TryParse(Element.Maatregelen[1].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                                }
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double))
                                                {
                                                    double.TryParse(Element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                                }
                                            }
                                        }
                                    }
                                }

                                if (Element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                {
                                    double.TryParse(Element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                }
                                if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                {
                                    // Measure 2 replaces the ground level in the same way.
                                    if (Element.Maatregelen[2].Actief)
                                    {
                                        if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                        {
                                            if (!string.IsNullOrWhiteSpace(Element.Maatregelen[2].Waarden[0].Double))
                                            {
                                                double.TryParse(Element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                            }
                                        }
                                        else
                                        {
                                            if (Element.Maatregelen[2].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                            {
                                                if (!string.IsNullOrWhiteSpace(Element.Maatregelen[2].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double))
                                                {
                                                    double.TryParse(Element.Maatregelen[2].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                                }
                                            }
                                            else
                                            {
                                                if (!string.IsNullOrWhiteSpace(Element.Maatregelen[2].Waarden[0].Double))
                                                {
                                                    double.TryParse(Element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                                }
                                            }
                                        }
                                    }
                                }
                                
                                // Walks every parameter name once per facility. Some names are
                                // handled only through side effects and switched off with Execute;
                                // the rest read the facility's value and add it to the list entry
                                // of the same name on the element's side.
                                foreach (var ResultaatParameter in OpenbaarResultaatParameters)
                                {
                                    var Execute = true;
                                    // Inl.nsl_ref is never read from the file; it is built below
                                    // from the Inl.nsl of "straat" and roof elements.
                                    if (ResultaatParameter.Naam.Equals("Inl.nsl_ref"))
                                    {
                                        Execute = false;
                                    }
                                    // Inlet evaporation is not kept under its own name but added
                                    // to Vrz.vdp on the element's side, to the Onder total when
                                    // Vrz.vdp has Onder set, and to table row 3.
                                    if (ResultaatParameter.Naam.Equals("Inl.vdp"))
                                    {
                                        Execute = false;
                                        double Waarde;
                                        double.TryParse(Voorziening[ResultaatParameter.Naam].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                        // TryParse accepts the invariant text "NaN"; such a value
                                        // is left out of every sum.
                                        if (!double.IsNaN(Waarde))
                                        {
                                            if (Element.Openbaar)
                                            {
                                                var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                                parameter.Double = parameter.Double + Waarde;
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault() != null)
                                                {
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Onder)
                                                    {
                                                        OnderTotaalOpenbaar = OnderTotaalOpenbaar + Waarde;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                                parameter.Double = parameter.Double + Waarde;
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault() != null)
                                                {
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Onder)
                                                    {
                                                        OnderTotaalParticulier = OnderTotaalParticulier + Waarde;
                                                    }
                                                }
                                            }
                                            // Row 3 gets the share of total precipitation in
                                            // percent: a Waarde of 12 against a NeerslagTotaal of
                                            // 400 adds 3 to this simulation's column.
                                            ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[3].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[3].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde / NeerslagTotaal) * 100);
                                        }
                                    }
                                    // Inlet moisture is likewise moved into Vrz.vcht on the
                                    // element's side, with the same Onder handling, but adds
                                    // nothing to the table.
                                    if (ResultaatParameter.Naam.Equals("Inl.vcht"))
                                    {
                                        Execute = false;

                                        double Waarde;
                                        double.TryParse(Voorziening[ResultaatParameter.Naam].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                        if (!double.IsNaN(Waarde))
                                        {
                                            if (Element.Openbaar)
                                            {
                                                var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                parameter.Double = parameter.Double + Waarde;
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                {
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                    {
                                                        OnderTotaalOpenbaar = OnderTotaalOpenbaar + Waarde;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                
                                                var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                parameter.Double = parameter.Double + Waarde;
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                {
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                    {
                                                        OnderTotaalParticulier = OnderTotaalParticulier + Waarde;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    
                                    // Vrz.vcht is not read as such; it is built from Inl.vcht
                                    // above and from the retained part of Vrz.brg_sys below.
                                    if (ResultaatParameter.Naam.Equals("Vrz.vcht"))
                                    {
                                        Execute = false;
                                    }
                                    
                                    // Emptying counts only for elements whose top layer has
                                    // bst_led set to "R"; without that parameter it is left out.
                                    if (ResultaatParameter.Naam.Equals("Vrz.led"))
                                    {
                                        Execute = false;
                                        if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_led")).FirstOrDefault() != null)
                                        {
                                            if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_led")).FirstOrDefault().BeginWaarde.Equals("R"))
                                            {
                                                Execute = true;
                                            }
                                        }
                                    }

                                    // Vrz.led_ref is derived from water demand further down, not
                                    // read from the file.
                                    if (ResultaatParameter.Naam.Equals("Vrz.led_ref"))
                                    {
                                        Execute = false;
                                    }
                                    
                                    // Overflow counts only when the top layer's bst_ovl is "O".
                                    if (ResultaatParameter.Naam.Equals("Vrz.ovl"))
                                    {
                                        Execute = false;
                                        if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_ovl")).FirstOrDefault() != null)
                                        {
                                            if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_ovl")).FirstOrDefault().BeginWaarde.Equals("O"))
                                            {
                                                Execute = true;
                                            }
                                        }
                                    }
                                    
                                    if (Execute)
                                    {
                                        double Waarde;
                                        // Value of the child element named after the parameter;
                                        // the node must have one, since the indexer returns null
                                        // otherwise and InnerText would throw.
                                        double.TryParse(Voorziening[ResultaatParameter.Naam].InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);

                                        if (ResultaatParameter.Naam.Equals("Inl.nsl"))
                                        {

                                            // Precipitation on "straat" and on any element whose
                                            // description contains "dak" also goes to Inl.nsl_ref,
                                            // besides the normal Inl.nsl sum in the generic step.
                                            if (Element.Omschrijving.Equals("straat") || Element.Omschrijving.Contains("dak"))
                                            {
                                                if (Element.Openbaar)
                                                {
                                                    var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + Waarde;
                                                }
                                                else
                                                {
                                                    var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + Waarde;
                                                }

                                            }

                                        }
                                        // Infiltration as a percentage of all precipitation,
                                        // summed over all elements into row 2.
                                        if (ResultaatParameter.Naam.Equals("Vrz.inf"))
                                        {
                                            ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[2].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[2].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde / NeerslagTotaal) * 100);
                                        }

                                        // Vrz.vdp adds to row 3 as Inl.vdp does above, so both
                                        // evaporation sources share one percentage.
                                        if (ResultaatParameter.Naam.Equals("Vrz.vdp"))
                                        {
                                            ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[3].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[3].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde / NeerslagTotaal) * 100);
                                        }
                                        
                                        // Public emptying goes to row 0. Private emptying feeds
                                        // the usage row as a percentage of the demand over the
                                        // series. For example, wat_vra 120 and 364 days between
                                        // the series dates give 0.12 * (364 + 1) = 43.8, so Waarde
                                        // 21.9 adds 50 to row 5.
                                        if (ResultaatParameter.Naam.Equals("Vrz.led"))
                                        {
                                            if (Element.Openbaar)
                                            {
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[0].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[0].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde / NeerslagTotaal) * 100);
                                            }
                                            else
                                            {
                                                // Private emptying feeds Vrz.led_ref and row 5 only
                                                // when the secondary option has wat_vra; otherwise
                                                // it reaches only the generic private sum.
                                                if (SecundaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault() != null)
                                                {
                                                    double WatervraagVoorziening;
                                                    double.TryParse(SecundaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out WatervraagVoorziening);

                                                    var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led_ref")).FirstOrDefault();
                                                    // Both ReeksParameters dates must be set, as .Value
                                                    // is taken on each; the same demand is used for the
                                                    // reference sum and for the row 5 divisor.
                                                    parameter.Double = parameter.Double + ((WatervraagVoorziening / 1000) * ((ViewModel.ReeksParameters[4].DateTime.Value - ViewModel.ReeksParameters[3].DateTime.Value).TotalDays + 1));
                                                   ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[5].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                        ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[5].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde / ((WatervraagVoorziening / 1000) * ((ViewModel.ReeksParameters[4].DateTime.Value - ViewModel.ReeksParameters[3].DateTime.Value).TotalDays + 1))) * 100);
                                                }
                                            }
                                        }
                                        // Only public overflow enters row 1; private overflow
                                        // still reaches the private Vrz.ovl sum in the generic
                                        // step.
                                        if (ResultaatParameter.Naam.Equals("Vrz.ovl"))
                                        {
                                            if (Element.Openbaar)
                                            {
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[1].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[1].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde / NeerslagTotaal) * 100);
                                            }
                                        }
                                        
                                        // The primary option's vocht_brg times the area, divided
                                        // by 1000, is the volume the element retains. With
                                        // vocht_brg 20 and area 50 that is 1.0: a Waarde of 1.5
                                        // sends 1.0 to Vrz.vcht and leaves 0.5 for Vrz.brg_sys,
                                        // while 0.4 goes wholly to Vrz.vcht and leaves 0.
                                        if (ResultaatParameter.Naam.Equals("Vrz.brg_sys"))
                                        {
                                            if (PrimaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                            {
                                                double VochtVasthoudend;
                                                double.TryParse(PrimaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VochtVasthoudend);
                                                var WaardeBalans = 0.0;
                                                // With a zero area or vocht_brg the cap is 0, so any
                                                // value of 0 or more takes the else branch, retains
                                                // nothing and passes in full to Vrz.brg_sys.
                                                if (Waarde < VochtVasthoudend * AfstromingOppervlakte / 1000)
                                                {
                                                    WaardeBalans = Waarde;
                                                    Waarde = 0;
                                                }
                                                else
                                                {
                                                    WaardeBalans = VochtVasthoudend * AfstromingOppervlakte / 1000;
                                                    Waarde = Waarde - (VochtVasthoudend * AfstromingOppervlakte / 1000);
                                                }
                                                // The retained part goes to Vrz.vcht on the
                                                // element's side and to its Onder total when
                                                // Vrz.vcht has Onder set.
                                                if (Element.Openbaar)
                                                {
                                                    var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + WaardeBalans;
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                    {
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                        {
                                                            OnderTotaalOpenbaar = OnderTotaalOpenbaar + WaardeBalans;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + WaardeBalans;
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                    {
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                        {
                                                            OnderTotaalParticulier = OnderTotaalParticulier + WaardeBalans;
                                                        }
                                                    }
                                                }
                                            }
                                        }


                                        // Generic step for every executed name: Waarde, already
                                        // reduced for Vrz.brg_sys, is added to the same name on
                                        // the element's side and to the Onder total when that name
                                        // is flagged.
                                        if (Element.Openbaar)
                                        {
                                            var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                            parameter.Double = parameter.Double + Waarde;
                                            if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault() != null)
                                            {
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Onder)
                                                {
                                                    OnderTotaalOpenbaar = OnderTotaalOpenbaar + Waarde;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                            parameter.Double = parameter.Double + Waarde;
                                            if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault() != null)
                                            {
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Onder)
                                                {
                                                    OnderTotaalParticulier = OnderTotaalParticulier + Waarde;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            
                            // Row 4 is the public Onder total over public precipitation: 300
                            // against an Inl.nsl of 1200 adds 0.25. The public list must hold
                            // Inl.nsl with a value, since .Value is taken.
                            var Kolom = ViewModel.ResultaatTabellen[0].Tijdstippen[0].Rijen[4].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3];
                            Kolom.Double = Kolom.Double + ((OnderTotaalOpenbaar / OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value));

                            if (OnderTotaalOpenbaar > Resultaat.MaximumOpenbaar)
                            {
                                Resultaat.MaximumOpenbaar = OnderTotaalOpenbaar;
                            }
                            if (OnderTotaalParticulier > Resultaat.MaximumParticulier)
                            {
                                Resultaat.MaximumParticulier = OnderTotaalParticulier;
                            }
                            // The series entry gets one Openbaar and one Particulier result,
                            // holding the lists just summed.
                            Resultaat.Openbaar.Add(new Resultaat(){Resultaten = OpenbaarResultaatParameters});
                            Resultaat.Particulier.Add(new Resultaat(){Resultaten = ParticulierResultaatParameters});
                        }
                    }
                    
                    // Storm branch: reads the height file step by step, producing one public and
                    // private result per Tijdstap, one value set per facility per step, and the
                    // storm table rows.
                    if (!string.IsNullOrWhiteSpace(HoogteGrond))
                    {
                        var Bestand = Path.Combine(Directory, "RainTools", BestandNaam, "wijk", Resultaat.Simulatie, HoogteGrond);
                        var ElementIndexPerVoorziening = new List<int>();
                        if (File.Exists(BestandModel))
                        {
                            var XmlModel = new XmlDocument();
                            XmlModel.Load(BestandModel);
                            foreach (var Voorziening in XmlModel.SelectNodes("//Voorzieningen//Voorziening"))
                            {
                                // Unlike the series mapping, the groups "infiltreren" and
                                // "benutten" are renamed to the element descriptions they stand
                                // for; every other group, with " laagte" removed, must equal some
                                // element's Omschrijving.
                                var GroepOmschrijving = (Voorziening as XmlNode)["groep"].InnerText.Replace(" laagte", string.Empty);
                                if (GroepOmschrijving.Equals("infiltreren"))
                                {
                                    GroepOmschrijving = "infiltratievoorziening";
                                }
                                if (GroepOmschrijving.Equals("benutten"))
                                {
                                    GroepOmschrijving = "benuttingstank";
                                }
                                ElementIndexPerVoorziening.Add(ViewModel.Elementen.IndexOf(ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(GroepOmschrijving)).FirstOrDefault()));
                            }
                        }
                        // Sets the storm flags; as above, they are not reset when a file is
                        // missing.
                        if (File.Exists(Bestand))
                        {
                            this.Resultaten = true;
                            BuienResultaten = true;
                            VariantenBuiResultaten[Simulaties.IndexOf(Resultaat.Simulatie)] = true;

                            var XmlBuien = new XmlDocument();
                            XmlBuien.Load(Bestand);

                            // Zero-based step number: it selects the storm table slot and scales
                            // water demand for Vrz.led_ref.
                            int Tijdstap = 0;

                            foreach (XmlNode Timestamp in XmlBuien.SelectNodes("//Resultaat//Tijdstap"))
                            {

                                // Totals and lists are new for each step, so each Tijdstap yields
                                // its own pair of result entries.
                                double OnderTotaalOpenbaarBuien = 0;
                                double OnderTotaalParticulierBuien = 0;
                                
                                var OpenbaarResultaatParameters = new ObservableCollection<ResultaatParameter>();
                                var ParticulierResultaatParameters = new ObservableCollection<ResultaatParameter>();
                                foreach (var Parameter in ViewModel.TijdVerloopResultaat)
                                {
                                    OpenbaarResultaatParameters.Add(new ResultaatParameter(){Naam = Parameter.Naam, Double = 0});
                                    ParticulierResultaatParameters.Add(new ResultaatParameter(){Naam = Parameter.Naam, Double = 0});
                                }

                                // Appends one zeroed entry to every facility's time series at the
                                // start of each step, so TijdVerloop.Last() below is this step's
                                // entry and each series grows by one per Tijdstap.
                                foreach (var Voorziening in Resultaat.Voorzieningen)
                                {
                                    ObservableCollection<ResultaatParameter> PlanDetailResultaatParameters = new ObservableCollection<ResultaatParameter>();
                                    foreach (var Parameter in ViewModel.TijdVerloopResultaat)
                                    {
                                        PlanDetailResultaatParameters.Add(new ResultaatParameter(){Naam = Parameter.Naam, Double = 0});
                                    }
                                    Voorziening.TijdVerloop.Add(new Resultaat(){Resultaten = PlanDetailResultaatParameters});
                                }

                                // Counts of elements whose top layer has KoppelingMogelijk, in all
                                // and split into front (Voor) and back. They divide the
                                // per-facility levels in rows 0 to 2, so those rows hold averages
                                // rather than sums.
                                var TeBergenVoorzieningVoor = ViewModel.Elementen.Where(Parameter => Parameter.ToplaagOnderdeel != null && Parameter.ToplaagOnderdeel.KoppelingMogelijk).Count();
                                var TeBergenVoorzieningVoorVoor = ViewModel.Elementen.Where(Parameter => Parameter.ToplaagOnderdeel != null && Parameter.ToplaagOnderdeel.KoppelingMogelijk && Parameter.Voor).Count();
                                var TeBergenVoorzieningVoorAchter = ViewModel.Elementen.Where(Parameter => Parameter.ToplaagOnderdeel != null && Parameter.ToplaagOnderdeel.KoppelingMogelijk && !Parameter.Voor).Count();
                                
                                // Every child of the step is one facility; here values sit in
                                // attributes rather than child elements, and each attribute read
                                // must exist or .Value throws.
                                foreach (XmlNode Voorziening in Timestamp.ChildNodes)
                                {
                                    
                                    int Nummer;
                                    int.TryParse(Voorziening.Attributes["nr"].Value, out Nummer);

                                    // Same number-to-element lookup as in the series branch,
                                    // against the storm mapping built above.
                                    var Element = ViewModel.Elementen[ElementIndexPerVoorziening[Nummer - 1]];

                                    // Same one-time reading of height relations as in the series
                                    // branch.
                                    if(Element.ToplaagHoogteRelaties[Simulaties.IndexOf(Resultaat.Simulatie)] == null)
                                    {
                                        if (Element.FunderingHoogteRelaties[Simulaties.IndexOf(Resultaat.Simulatie)] == null)
                                        {
                                            if (Element.PrimaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null)
                                            {
                                                var BestandV = Path.Combine(Pad, "vol_hgt_f" + Nummer.ToString("D3") + ".xml");

                                                HoogteRelatiesInlezen(BestandV, Element, 0, Simulaties.IndexOf(Resultaat.Simulatie));

                                                if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N"))
                                                {
                                                    var BestandD = Path.Combine(Pad, "vol_hgt_f" + (Nummer + 1).ToString("D3") + ".xml");

                                                    HoogteRelatiesInlezen(BestandD, Element, 1, Simulaties.IndexOf(Resultaat.Simulatie));
                                                }
                                            }
                                        }
                                    }
                                    
                                    // Simulation-specific primary and secondary options, chosen as
                                    // in the series branch.
                                    var PrimaireOptie = Element.PrimaireOptie;
                                    var SecundaireOptie = Element.SecundaireOptie;

                                    if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                    {
                                        if (Element.Maatregelen[3].Actief)
                                        {
                                            if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                            {
                                                PrimaireOptie = Element.Maatregelen[3].Waarden[0].ElementType;
                                            }
                                            else
                                            {
                                                if (Element.Maatregelen[3].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                                {
                                                    PrimaireOptie = Element.Maatregelen[3].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].ElementType;
                                                }
                                                else
                                                {
                                                    PrimaireOptie = Element.Maatregelen[3].Waarden[0].ElementType;
                                                }
                                            }
                                        }

                                        if (Element.Maatregelen[4].Actief)
                                        {
                                            if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                            {
                                                SecundaireOptie = Element.Maatregelen[4].Waarden[0].ElementType;
                                            }
                                            else
                                            {
                                                if (Element.Maatregelen[4].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                                {
                                                    SecundaireOptie = Element.Maatregelen[4].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].ElementType;
                                                }
                                                else
                                                {
                                                    SecundaireOptie = Element.Maatregelen[4].Waarden[0].ElementType;
                                                }
                                            }
                                        }
                                    }

                                    
                                    // Area and ground level with their measure overrides, as in
                                    // the series branch; brg_wos and brg_lst below divide by the
                                    // area and add no table value when it is not above 0.
                                    double AfstromingOppervlakte = 0;
                                    double MaaiveldNiveau = 0;
                                    
                                    if (Element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                                    {
                                        double.TryParse(Element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                    }
                                    if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                    {
                                        if (Element.Maatregelen[1].Actief)
                                        {
                                            if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                            {
                                                if (!string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double))
                                                {
                                                    double.TryParse(Element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                                }
                                            }
                                            else
                                            {
                                                if (Element.Maatregelen[1].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                                {
                                                    if (!string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double))
                                                    {
                                                        double.TryParse(Element.Maatregelen[1].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                                    }
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double))
                                                    {
                                                        double.TryParse(Element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out AfstromingOppervlakte);
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    if (Element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                                    {
                                        double.TryParse(Element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                    }
                                    if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                    {
                                        if (Element.Maatregelen[2].Actief)
                                        {
                                            if (Simulaties.IndexOf(Resultaat.Simulatie).Equals(1))
                                            {
                                                if (!string.IsNullOrWhiteSpace(Element.Maatregelen[2].Waarden[0].Double))
                                                {
                                                    double.TryParse(Element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                                }
                                            }
                                            else
                                            {
                                                if (Element.Maatregelen[2].Varianten[Simulaties.IndexOf(Resultaat.Simulatie) - 2])
                                                {
                                                    if (!string.IsNullOrWhiteSpace(Element.Maatregelen[2].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double))
                                                    {
                                                        double.TryParse(Element.Maatregelen[2].Waarden[Simulaties.IndexOf(Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                                    }
                                                }
                                                else
                                                {
                                                    if (!string.IsNullOrWhiteSpace(Element.Maatregelen[2].Waarden[0].Double))
                                                    {
                                                        double.TryParse(Element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldNiveau);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Same name walk as in the series branch, with storm table
                                    // rows instead of percentages and with per-facility values
                                    // recorded for some names.
                                    foreach (var ResultaatParameter in OpenbaarResultaatParameters)
                                    {
                                        var Execute = true;
                                        if (ResultaatParameter.Naam.Equals("Inl.nsl_ref"))
                                        {
                                            Execute = false;
                                        }
                                        // Inlet evaporation joins Vrz.vdp as in the series branch
                                        // and also forms the row 4 factor.
                                        if (ResultaatParameter.Naam.Equals("Inl.vdp"))
                                        {
                                            Execute = false;
                                            double Waarde;
                                            double.TryParse(Voorziening.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                            if (!double.IsNaN(Waarde))
                                            {
                                                if (Element.Openbaar)
                                                {
                                                    var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + Waarde;
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault() != null)
                                                    {
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Onder)
                                                        {
                                                            OnderTotaalOpenbaarBuien = OnderTotaalOpenbaarBuien + Waarde;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + Waarde;
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault() != null)
                                                    {
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vdp")).FirstOrDefault().Onder)
                                                        {
                                                            OnderTotaalParticulierBuien = OnderTotaalParticulierBuien + Waarde;
                                                        }
                                                    }
                                                }

                                                // Row 4 compares evaporation with the baseline at
                                                // the same step. The baseline stores 1 in its own
                                                // column and sums its values into column 8; a later
                                                // simulation adds each positive value divided by
                                                // that sum. Baseline values 2 and 3 give column 8 =
                                                // 5, and a measure value of 4 then adds 0.8. This
                                                // holds only when the baseline entry comes before
                                                // the others in ResultatenCollectie.
                                                if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                                {
                                                    if (Waarde > 0)
                                                    {
                                                        // The storm's table is found from the position of
                                                        // the Bui whose Naam equals the entry's Code, plus
                                                        // one to step past the series table.
                                                        var Kolom = ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3];
                                                        Kolom.Double = Kolom.Double + (Waarde / ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[8].Double);
                                                    }
                                                }
                                                else
                                                {
                                                    // The baseline writes 1 rather than adding, so
                                                    // several baseline facilities still leave 1, while
                                                    // column 8 grows by each baseline value.
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double = 1;
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[8].Double = ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[8].Double + Waarde;
                                                }
                                            }
                                        }
                                        // Inlet moisture goes to Vrz.vcht as in the series branch.
                                        if (ResultaatParameter.Naam.Equals("Inl.vcht"))
                                        {
                                            Execute = false;

                                            double Waarde;
                                            double.TryParse(Voorziening.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                            if (!double.IsNaN(Waarde))
                                            {
                                                if (Element.Openbaar)
                                                {
                                                    var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + Waarde;
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                    {
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                        {
                                                            OnderTotaalOpenbaarBuien = OnderTotaalOpenbaarBuien + Waarde;
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                    parameter.Double = parameter.Double + Waarde;
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                    {
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                        {
                                                            OnderTotaalParticulierBuien = OnderTotaalParticulierBuien + Waarde;
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        if (ResultaatParameter.Naam.Equals("Vrz.vcht"))
                                        {
                                            Execute = false;
                                        }
                                        
                                        // Whether or not emptying counts toward the sums, the raw
                                        // Vrz.led attribute is stored in this step's facility
                                        // entry.
                                        if (ResultaatParameter.Naam.Equals("Vrz.led"))
                                        {
                                            Execute = false;
                                            if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_led")).FirstOrDefault() != null)
                                            {
                                                if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_led")).FirstOrDefault().BeginWaarde.Equals("R"))
                                                {
                                                    Execute = true;
                                                }
                                            }
                                            double Waarde;
                                            double.TryParse(Voorziening.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                            
                                            // Nummer - 1 indexes Resultaat.Voorzieningen, so the
                                            // order built at the top of the entry must match the
                                            // engine's facility numbering.
                                            Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double = Waarde;
                                        }
                                        
                                        if (ResultaatParameter.Naam.Equals("Vrz.led_ref"))
                                        {
                                            Execute = false;
                                        }
                                        
                                        // Overflow likewise counts only for bst_ovl "O", and is
                                        // stored for the facility in every case.
                                        if (ResultaatParameter.Naam.Equals("Vrz.ovl"))
                                        {
                                            Execute = false;
                                            if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_ovl")).FirstOrDefault() != null)
                                            {
                                                if (Element.ToplaagOnderdeel.Parameters.Where(Parameter => Parameter.Code.Equals("bst_ovl")).FirstOrDefault().BeginWaarde.Equals("O"))
                                                {
                                                    Execute = true;
                                                }
                                            }
                                            double Waarde;
                                            double.TryParse(Voorziening.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                            
                                            Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.ovl")).FirstOrDefault().Double = Waarde;
                                        }
                                        
                                        // Vrz.mvd is only stored per facility and never summed.
                                        if (ResultaatParameter.Naam.Equals("Vrz.mvd"))
                                        {
                                            Execute = false;
                                            
                                            double Waarde;
                                            double.TryParse(Voorziening.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                                            
                                            Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.mvd")).FirstOrDefault().Double = Waarde;
                                            
                                        }
                                        // Executed names read the step's attribute value and pass
                                        // the storm-specific steps below before the generic sum.
                                        if (Execute)
                                        {
                                            double Waarde;
                                            double.TryParse(Voorziening.Attributes[ResultaatParameter.Naam].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);

                                            if (ResultaatParameter.Naam.Equals("Inl.nsl"))
                                            {

                                                if (Element.Omschrijving.Equals("straat") || Element.Omschrijving.Contains("dak"))
                                                {
                                                    if (Element.Openbaar)
                                                    {
                                                        var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault();
                                                        parameter.Double = parameter.Double + Waarde;
                                                    }
                                                    else
                                                    {

                                                        var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault();
                                                        parameter.Double = parameter.Double + Waarde;
                                                    }
                                                    
                                                }

                                            }

                                            // Vrz.vdp shares the row 4 factor with Inl.vdp: the
                                            // baseline adds to column 8 and other simulations add
                                            // their positive value over it.
                                            if (ResultaatParameter.Naam.Equals("Vrz.vdp"))
                                            {
                                                if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                                {
                                                    if (Waarde > 0)
                                                    {
                                                        var Kolom = ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3];
                                                        Kolom.Double = Kolom.Double + (Waarde / ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[8].Double);
                                                    }
                                                }
                                                else
                                                {
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double = 1;
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[8].Double = ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[4].Kolommen[8].Double + Waarde;
                                                }
                                                
                                            }
                                            // Infiltration uses the same baseline factor scheme in
                                            // row 3, with that row's own column 8.
                                            if (ResultaatParameter.Naam.Equals("Vrz.inf"))
                                            {
                                                if (Simulaties.IndexOf(Resultaat.Simulatie) > 0)
                                                {
                                                    if (Waarde > 0)
                                                    {
                                                        var Kolom = ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[3].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3];
                                                        Kolom.Double = Kolom.Double + (Waarde / ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[3].Kolommen[8].Double);
                                                    }
                                                }
                                                else
                                                {
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[3].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double = 1;
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[3].Kolommen[8].Double = ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[3].Kolommen[8].Double + Waarde;
                                                }
                                                
                                            }
                                            // Private emptying with a wat_vra adds demand scaled
                                            // by the step number to Vrz.led_ref: wat_vra 144 at
                                            // Tijdstap 30 adds 144 / 1000 / 24 / 60 * 30 = 0.003.
                                            // Public elements and private ones without wat_vra add
                                            // nothing here.
                                            if (ResultaatParameter.Naam.Equals("Vrz.led"))
                                            {
                                                if (!Element.Openbaar)
                                                {
                                                    if (SecundaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault() != null)
                                                    {
                                                        double WatervraagVoorziening;
                                                        double.TryParse(SecundaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out WatervraagVoorziening);
                                                        var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.led_ref")).FirstOrDefault();
                                                        parameter.Double = parameter.Double + (((WatervraagVoorziening / 1000) / 24 / 60) * Tijdstap);
                                                    }
                                                }
                                            }
                                            // Same retention split as in the series branch; the
                                            // retained part is also stored as this step's Vrz.vcht
                                            // for the facility.
                                            if (ResultaatParameter.Naam.Equals("Vrz.brg_sys"))
                                            {
                                                if (PrimaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                {
                                                    double VochtVasthoudend;
                                                    double.TryParse(PrimaireOptie.Parameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VochtVasthoudend);
                                                    var WaardeBalans = 0.0;
                                                    // As in the series branch, a cap of 0 sends any
                                                    // value of 0 or more in full to the remainder.
                                                    if (Waarde < VochtVasthoudend * AfstromingOppervlakte / 1000)
                                                    {
                                                        WaardeBalans = Waarde;
                                                        Waarde = 0;
                                                    }
                                                    else
                                                    {
                                                        WaardeBalans = VochtVasthoudend * AfstromingOppervlakte / 1000;
                                                        Waarde = Waarde - (VochtVasthoudend * AfstromingOppervlakte / 1000);
                                                    }
                                                    // The facility's entry holds the retained part for
                                                    // this step; the side's total is updated next.
                                                    Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double = WaardeBalans;

                                                    if (Element.Openbaar)
                                                    {
                                                        var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                        parameter.Double = parameter.Double + WaardeBalans;
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                        {
                                                            if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                            {
                                                                OnderTotaalOpenbaarBuien = OnderTotaalOpenbaarBuien + WaardeBalans;
                                                            }
                                                        }
                                                    }
                                                    else
                                                    {
                                                        var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault();
                                                        parameter.Double = parameter.Double + WaardeBalans;
                                                        if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault() != null)
                                                        {
                                                            if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Onder)
                                                            {
                                                                OnderTotaalParticulierBuien = OnderTotaalParticulierBuien + WaardeBalans;
                                                            }
                                                        }
                                                    }
                                                }

                                                // The facility keeps the remainder as Vrz.brg_sys,
                                                // or the raw value when the primary option has no
                                                // vocht_brg.
                                                Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double = Waarde;
                                            }
                                            // Rows 1 and 2 (front, back) get the ground level
                                            // negated minus the stored volume as a height over the
                                            // area, averaged over that side's elements. With
                                            // mvd_niv -300, Waarde 5 and area 100 the height is
                                            // 50, giving 300 - 50 = 250; with two front elements
                                            // row 1 gains 125.
                                            if (ResultaatParameter.Naam.Equals("Vrz.brg_wos"))
                                            {
                                                if (AfstromingOppervlakte > 0)
                                                {
                                                    if (Element.Voor)
                                                    {
                                                        ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[1].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                            ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[1].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + (((MaaiveldNiveau*-1) - ((Waarde / AfstromingOppervlakte)*1000))/TeBergenVoorzieningVoorVoor);
                                                    }
                                                    else
                                                    {
                                                        ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[2].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                            ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[2].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + (((MaaiveldNiveau*-1) - ((Waarde / AfstromingOppervlakte)*1000))/TeBergenVoorzieningVoorAchter);
                                                    }
                                                    
                                                }
                                                // The raw brg_wos value is stored for the facility
                                                // whether or not the area allowed a table value.
                                                Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double = Waarde;
                                            }
                                            // Row 0 gets the stored volume as a height over the
                                            // area, averaged over all KoppelingMogelijk elements:
                                            // Waarde 0.2 on area 40 is 5, and with four such
                                            // elements row 0 gains 1.25. Values of 0 or less and a
                                            // zero area add nothing.
                                            if (ResultaatParameter.Naam.Equals("Vrz.brg_lst"))
                                            {
                                                if (Waarde > 0 && AfstromingOppervlakte > 0)
                                                {
                                                    ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[0].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double =
                                                        ViewModel.ResultaatTabellen[ViewModel.Buien.IndexOf(ViewModel.Buien.Where(Parameter => Parameter.Naam.Equals(Resultaat.Code)).FirstOrDefault()) + 1].Tijdstippen[Tijdstap].Rijen[0].Kolommen[Simulaties.IndexOf(Resultaat.Simulatie) + 3].Double + ((Waarde/AfstromingOppervlakte)*1000/TeBergenVoorzieningVoor);
                                                }
                                                Resultaat.Voorzieningen[Nummer - 1].TijdVerloop.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double = Waarde;
                                            }
                                            // Generic sum for the step, as in the series branch.
                                            if (Element.Openbaar)
                                            {
                                                var parameter = OpenbaarResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                                parameter.Double = parameter.Double + Waarde;
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault() != null)
                                                {
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Onder)
                                                    {
                                                        OnderTotaalOpenbaarBuien = OnderTotaalOpenbaarBuien + Waarde;
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                var parameter = ParticulierResultaatParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault();
                                                parameter.Double = parameter.Double + Waarde;
                                                if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault() != null)
                                                {
                                                    if (ViewModel.BalansGrafiekParameters.Where(Parameter => Parameter.Naam.Equals(ResultaatParameter.Naam)).FirstOrDefault().Onder)
                                                    {
                                                        OnderTotaalParticulierBuien = OnderTotaalParticulierBuien + Waarde;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }

                                // The maxima keep the highest per-step Onder total over the whole
                                // storm.
                                if (OnderTotaalOpenbaarBuien > Resultaat.MaximumOpenbaar)
                                {
                                    Resultaat.MaximumOpenbaar = OnderTotaalOpenbaarBuien;
                                }
                                if (OnderTotaalParticulierBuien > Resultaat.MaximumParticulier)
                                {
                                    Resultaat.MaximumParticulier = OnderTotaalParticulierBuien;
                                }
                                // One public and one private result per step, appended in step
                                // order.
                                Resultaat.Openbaar.Add(new Resultaat(){Resultaten = OpenbaarResultaatParameters});
                                Resultaat.Particulier.Add(new Resultaat(){Resultaten = ParticulierResultaatParameters});
                                Tijdstap++;
                            }
                        }
                    }
                    
                    // Discharge branch: fills each relation's time series from g_debiet; with no
                    // file the entry gets no relations.
                    if (!string.IsNullOrWhiteSpace(DebietGrond))
                    {
                        var Bestand = Path.Combine(Directory, "RainTools", BestandNaam, "wijk", Resultaat.Simulatie, DebietGrond);
                        if (File.Exists(Bestand))
                        {
                            var XmlBuien = new XmlDocument();
                            XmlBuien.Load(Bestand);

                            // Copies the relations RelatiesInlezen read for this simulation, so
                            // each copy carries its own TijdVerloop for this entry.
                            foreach (var Relatie in ViewModel.Relaties.Varianten[Simulaties.IndexOf(Resultaat.Simulatie)].Relaties)
                            {
                                var RelatieResultaat = new RelatieResultaat()
                                {
                                    Nummer = Relatie.Nummer, Van = Relatie.Van, Naar = Relatie.Naar, Type = Relatie.Type
                                };
                                Resultaat.Relaties.Add(RelatieResultaat);
                            }

                            foreach (XmlNode Timestamp in XmlBuien.SelectNodes("//Resultaat_debiet//Tijdstap"))
                            {
                                foreach (RelatieResultaat Relatie in Resultaat.Relaties)
                                {
                                    // Selects the Relatie_ child whose nr_rel equals the relation
                                    // number. A relation without a node in a step gets no entry
                                    // for that step, so its series can be shorter than the step
                                    // count.
                                    var RelatieNode = Timestamp.SelectSingleNode("Relatie_[@nr_rel='" + Relatie.Nummer + "']");
                                    if (RelatieNode != null)
                                    {
                                        double Dbtact;
                                        // Both dbt_act and dbt_vol must be present on a matched
                                        // node; text that does not parse gives 0.
                                        double.TryParse(RelatieNode.Attributes["dbt_act"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Dbtact);
                                        double Dbtvol;
                                        double.TryParse(RelatieNode.Attributes["dbt_vol"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Dbtvol);
                                        var RelatieResultaat = new Resultaat()
                                        {
                                            Resultaten = new ObservableCollection<ResultaatParameter>()
                                            {
                                                new ResultaatParameter()
                                                {
                                                    Naam = "Dbt_act", Double = Dbtact
                                                },
                                                new ResultaatParameter()
                                                {
                                                    Naam = "Dbt_vol", Double = Dbtvol
                                                }
                                            }
                                        };
                                        Relatie.TijdVerloop.Add(RelatieResultaat);
                                    }
                                }
                            }
                        }
                    }
                    // Progress is reported before the counter moves, so with four entries the
                    // dialog sees 0, 0.25, 0.5 and 0.75; NumberOfResultParts is at least 1
                    // whenever this runs.
                    if (OpenenVoortgangsDialoog != null)
                    {
                        OpenenVoortgangsDialoog.SetProgress((double)CurrentResultPart / (double)NumberOfResultParts);
                    }

                    CurrentResultPart++;
                }
            }
            // Storm tables (index above 0) get rows 0 to 2 rounded to whole numbers in the
            // simulation columns 3 to 7; their factor rows and the series table stay unrounded.
            foreach (var Result in ViewModel.ResultaatTabellen)
            {
                if (ViewModel.ResultaatTabellen.IndexOf(Result) > 0)
                {
                    foreach (var Timestamp in Result.Tijdstippen)
                    {
                        for (int i= 0; i < Simulaties.Count; i++)
                        {
                            Timestamp.Rijen[0].Kolommen[i + 3].Double = Math.Round(Timestamp.Rijen[0].Kolommen[i + 3].Double);
                            Timestamp.Rijen[1].Kolommen[i + 3].Double = Math.Round(Timestamp.Rijen[1].Kolommen[i + 3].Double);
                            Timestamp.Rijen[2].Kolommen[i + 3].Double = Math.Round(Timestamp.Rijen[2].Kolommen[i + 3].Double);
                        }
                    }
                }
                
            }
            // The graphs are drawn from the filled results before the report is built.
            GrafiekenTekenen();
            // Dispatcher.Invoke runs the report synchronously on the window's thread, so the
            // method returns only after RapportAanmaken finishes.
            Dispatcher.Invoke(() =>
            {
                RapportAanmaken();
            });
        }

        /// <summary>
        /// Reads the relations between the facilities of every simulation from its systeem.xml, as
        /// Rekenen wrote it. The engine numbers them the same way, and that number is the nr_rel of the
        /// Relatie_ nodes in its g_debiet files.
        /// </summary>
        private void RelatiesInlezen()
        {
            // Same five names in the same order as in ResultatenInlezen; the position is the index
            // into ViewModel.Relaties.Varianten.
            var Simulaties = new List<String>() {"uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3"};
            foreach (var Simulatie in Simulaties)
            {
                var Relaties = ViewModel.Relaties.Varianten[Simulaties.IndexOf(Simulatie)].Relaties;
                // Cleared before the file check, so a simulation without systeem.xml ends with no
                // relations instead of those of an earlier read.
                Relaties.Clear();

                var BestandModel = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "RainTools", BestandNaam, "wijk", Simulatie, "systeem.xml");
                if (File.Exists(BestandModel))
                {
                    var XmlModel = new XmlDocument();
                    XmlModel.Load(BestandModel);
                    // Numbering restarts at 0 for each simulation and runs across all facilities,
                    // so the first match in the file becomes relation 1.
                    int Nummer = 0;
                    foreach (XmlNode Voorziening in XmlModel.SelectNodes("//Voorzieningen//Voorziening"))
                    {
                        int Van;
                        // The facility's own nr becomes the source; a nr that does not parse gives
                        // 0.
                        int.TryParse(Voorziening.Attributes["nr"].Value, out Van);
                        // Every bst_ element that points at a facility is one relation, numbered from 1
                        // in file order: a letter and three digits, such as E005, G005 or K003D for a
                        // passage. "R" and "O" leave the system and are no relation.
                        foreach (XmlNode Bestemming in Voorziening.ChildNodes)
                        {
                            // Trimmed so whitespace around the text in the XML does not break the
                            // length and digit tests.
                            var Code = Bestemming.InnerText.Trim();
                            int Naar;
                            // NumberStyles.None takes only the three digits, with no sign or
                            // spaces: "G012" yields Naar 12 and "K003D" yields Naar 3, while
                            // "E12", "E01A" or "K003X" are not counted and leave Nummer unchanged.
                            if (Bestemming.Name.StartsWith("bst_") && Code.Length >= 4 && char.IsLetter(Code[0])
                                && int.TryParse(Code.Substring(1, 3), NumberStyles.None, CultureInfo.InvariantCulture, out Naar)
                                && (Code.Length == 4 || Code.Substring(4).Equals("D")))
                            {
                                Nummer++;
                                // Overflow (bst_ovl) and passage (bst_drl) are the types the cross-section
                                // looks for. Emptying (bst_led, bst_led2) has no RelatieType and keeps 0.
                                var Type = 0;
                                if (Bestemming.Name.Equals("bst_ovl")) { Type = (int)RelatieType.Overstorten; }
                                else if (Bestemming.Name.Equals("bst_drl")) { Type = (int)RelatieType.Bergen; }

                                // Each relation records its number, source, target and type;
                                // Nummer is what the discharge reading matches against nr_rel.
                                Relaties.Add(new Relatie() { Nummer = Nummer, Van = Van, Naar = Naar, Type = Type });
                            }
                        }
                    }
                }
            }
        }
    }
}
