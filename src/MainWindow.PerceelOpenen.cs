/*
 * Loads a saved parcel file, an XML document with a gegevens root, into the shared ViewModel, then
 * redraws the plan and either reads existing results or resets them. PerceelOpenen takes the path
 * from a BackgroundWorker argument or from the sender and reads the file's version number. It then
 * walks the administratie, toelichtingen, parameters, elementen and maatregelen sections in that
 * order. Wherever a stored option index is used, older file layouts are converted through
 * VersieTypeCorrectie. Changes to the title, menu and tab content go through Dispatcher.Invoke,
 * while ViewModel objects are written directly. Two small helpers show MahApps dialogs using the
 * window's dialog options.
 */
using Microsoft.Maps.MapControl.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using System.Xml;
using System.Windows.Threading;
using System.Collections.ObjectModel;
using Perceel.Properties;
using System.Management;
using System.Windows.Markup;
using Microsoft.Win32;
using NGif;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        // Het functionaliteit om een .bde bestand te openen
        private void PerceelOpenen(object sender, EventArgs e)
        {
            // The path comes from DoWorkEventArgs.Argument when the method runs as a
            // BackgroundWorker DoWork handler; for any other EventArgs the sender itself is
            // converted to a string and used as the path.
            string FileName = String.Empty;
            if (e is System.ComponentModel.DoWorkEventArgs)
            {
                FileName = (e as System.ComponentModel.DoWorkEventArgs).Argument.ToString();
            }
            else
            {
                FileName = sender.ToString();
            }
            // A file whose name without extension is exactly "default" (case-sensitive) is treated
            // as unnamed: BestandNaam becomes empty, the title carries no file name, and later the
            // results folder lookup is skipped and the results are reset instead.
            if (!System.IO.Path.GetFileNameWithoutExtension(FileName).Equals("default"))
            {
                BestandNaam = System.IO.Path.GetFileNameWithoutExtension(FileName);

                // Het teksterurfuctionaliteit  om de titel van de applicatie te veranderen
                this.Dispatcher.Invoke(new Action(() => { this.Title = "perceeltool v" + ViewModel.Instellingen.VersieNummer + @" - effectiviteit maatregelen regenwater op eigen terrein [" + BestandNaam + "]"; }));
            }
            else
            {
                BestandNaam = String.Empty;
                // Het teksterurfuctionaliteit  om de titel van de applicatie te veranderen
                this.Dispatcher.Invoke(new Action(() => { this.Title = "perceeltool v" + ViewModel.Instellingen.VersieNummer + @" - effectiviteit maatregelen regenwater op eigen terrein"; }));
            }
            // Load reads the whole file into memory and throws if the file cannot be read or is
            // not well-formed XML.
            XmlDocument PerceelBestand = new XmlDocument();
            PerceelBestand.Load(FileName);

            // Stays 0.0 when the versie attribute is absent or not a number, so such files count
            // as older than every version threshold below and go through all compatibility
            // conversions.
            double VersieDecimal = 0.0;

            XmlNode Gegevens = PerceelBestand.SelectSingleNode("//gegevens");
            if (Gegevens.Attributes["versie"] != null)
            {
                // Parsed with the invariant culture, so "0.4" reads as 0.4 whatever the user's
                // decimal separator is.
                double.TryParse(Gegevens.Attributes["versie"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out VersieDecimal);
            }
            // Exact equality on the parsed double: only a file stamped 0.1 (or an equivalent
            // spelling such as 0.10) deactivates the element described as achterom.
            if (VersieDecimal.Equals(0.1))
            {
                ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("achterom")).FirstOrDefault().Actief = false;
            }

            // The // axes match these nodes at any depth below gegevens; SelectSingleNode returns
            // the first match or null, and SelectNodes returns an empty list when nothing matches,
            // so absent element or measure sections simply skip their loops.
            XmlNode Administratie = PerceelBestand.SelectSingleNode("//gegevens//administratie");
            XmlNode Toelichtingen = PerceelBestand.SelectSingleNode("//gegevens//toelichtingen");
            XmlNode Parameters = PerceelBestand.SelectSingleNode("//gegevens//parameters");
            XmlNodeList Elementen = PerceelBestand.SelectNodes("//gegevens//elementen//element");
            XmlNodeList Maatregelen = PerceelBestand.SelectNodes("//gegevens//maatregelen//element");
            XmlNodeList Rekenparameters = PerceelBestand.SelectNodes("//gegevens//rekenparameters//element");

            // Each child element name is matched against a Naam in ViewModel.Administratie;
            // children with no matching entry are ignored.
            if (Administratie != null)
            {
                // Administratie gegevens inlezen
                foreach (XmlNode ParameterNode in Administratie.ChildNodes)
                {
                    if (ViewModel.Administratie.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault() != null)
                    {
                        // Latitude and longitude go through a numeric parse and are stored back as
                        // invariant text, so "52.10" becomes "52.1" and unparsable text becomes
                        // "0".
                        if (ParameterNode.Name.Equals("breedtegraad") || ParameterNode.Name.Equals("lengtegraad"))
                        {
                            if (!String.IsNullOrWhiteSpace(ParameterNode.InnerText))
                            {
                                double ValueDouble;
                                double.TryParse(ParameterNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out ValueDouble);
                                ViewModel.Administratie.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double = ValueDouble.ToString(CultureInfo.InvariantCulture);
                            }
                            else if(!String.IsNullOrWhiteSpace(ViewModel.Administratie.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double))
                            {
                                ViewModel.Administratie.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double = ParameterNode.InnerText;
                            }
                        }
                        else
                        {
                            // All other administration fields are copied as raw text, empty text
                            // included.
                            ViewModel.Administratie.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().String = ParameterNode.InnerText;
                        }
                    }
                }
            }
            if (Toelichtingen != null)
            {
                // All five attributes are read together whenever the toelichtingen node exists, so
                // each must be present on it.
                ViewModel.ResultaatInstellingen.Uitgangssituatie = Toelichtingen.Attributes["uitgangssituatie"].Value;
                ViewModel.ResultaatInstellingen.Maatregel = Toelichtingen.Attributes["maatregel"].Value;
                ViewModel.ResultaatInstellingen.EersteVariant = Toelichtingen.Attributes["variant1"].Value;
                ViewModel.ResultaatInstellingen.TweedeVariant = Toelichtingen.Attributes["variant2"].Value;
                ViewModel.ResultaatInstellingen.DerdeVariant = Toelichtingen.Attributes["variant3"].Value;
            }

            // Parameters inlezen
            foreach (XmlNode ParameterNode in Parameters.ChildNodes)
            {
                // Each known child name is routed to a fixed slot in the ViewModel collections;
                // names not handled by the explicit branches fall through to the parameter list of
                // OnderwaterElementen[1], and anything not found there is ignored.
                if (ParameterNode.Name.Equals("simulatieduur"))
                {
                    double Simulatieduur;
                    double.TryParse(ParameterNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Simulatieduur);

                    // Stored back as invariant text; a value that fails to parse becomes "0".
                    ViewModel.BuiParameters[1].Double = Simulatieduur.ToString(CultureInfo.InvariantCulture);
                }
                else if (ParameterNode.Name.Equals("datum_begin") || ParameterNode.Name.Equals("datum_eind"))
                {
                    DateTime Datum;
                    // Dates are stored as yyyyMMdd, for example 20200131; text that does not match
                    // exactly leaves Datum at DateTime.MinValue, which is then assigned anyway.
                    DateTime.TryParseExact(ParameterNode.InnerText, "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out Datum);
                    if (ParameterNode.Name.Equals("datum_begin"))
                    {
                        ViewModel.ReeksParameters[3].DateTime = Datum;
                    }
                    else
                    {
                        ViewModel.ReeksParameters[4].DateTime = Datum;
                    }
                }
                else if (ParameterNode.Name.Equals("doorlaat_actief"))
                {
                    bool Actief;
                    // Only "true" or "false" in any letter case parse; any other text sets the
                    // flag to false.
                    bool.TryParse(ParameterNode.InnerText, out Actief);
                    ViewModel.OnderwaterElementen[1].Actief = Actief;
                }
                else if (ParameterNode.Name.Equals("doorlaat_type"))
                {
                    int Type;
                    int.TryParse(ParameterNode.InnerText, out Type);
                    // The stored number is used directly as an index into PrimaireOpties;
                    // unparsable text gives 0, so the first option is chosen.
                    ViewModel.OnderwaterElementen[1].PrimaireOptie = ViewModel.OnderwaterElementen[1].PrimaireOpties[Type];
                }
                else if (ParameterNode.Name.Equals("grondsoort"))
                {
                    int Grondsoort;
                    int.TryParse(ParameterNode.InnerText, out Grondsoort);
                    // Files older than 0.3 use an earlier numbering: 4 becomes 7, 5 and 6 both
                    // become 8, 7 becomes 9, and all other numbers pass unchanged. Files older
                    // than 0.1 also take this step before the lookup below.
                    if(VersieDecimal < 0.3)
                    {
                        if(Grondsoort.Equals(4))
                        {
                            Grondsoort = 7;
                        }
                        else if (Grondsoort.Equals(5))
                        {
                            Grondsoort = 8;
                        }
                        else if (Grondsoort.Equals(6))
                        {
                            Grondsoort = 8;
                        }
                        else if (Grondsoort.Equals(7))
                        {
                            Grondsoort = 9;
                        }
                    }
                    // Before 0.1 the number indexes ViewModel.ElementTypen, and the option is
                    // found in PrimaireOpties by matching its Omschrijving; from 0.1 on the number
                    // is a direct index into PrimaireOpties.
                    if (VersieDecimal < 0.1)
                    {
                        ElementType Type = ViewModel.OnderwaterElementen[0].PrimaireOpties.Where(Parameter => Parameter.Omschrijving.Equals(ViewModel.ElementTypen[Grondsoort].Omschrijving)).FirstOrDefault();
                        ViewModel.OnderwaterElementen[0].PrimaireOptie = ViewModel.OnderwaterElementen[0].PrimaireOpties[ViewModel.OnderwaterElementen[0].PrimaireOpties.IndexOf(Type)];
                    }
                    else
                    {
                        ViewModel.OnderwaterElementen[0].PrimaireOptie = ViewModel.OnderwaterElementen[0].PrimaireOpties[Grondsoort];
                    }  
                }
                else if (ViewModel.OnderwaterElementen[1].Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault() != null)
                {
                    double Waarde;
                    double.TryParse(ParameterNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                    ViewModel.OnderwaterElementen[1].Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double = Waarde.ToString(CultureInfo.InvariantCulture);
                }
            }

            // Elementen inlezen
            foreach (XmlNode ElementNode in Elementen)
            {
                // The legacy descriptions infiltreren and benutten are renamed to the current ones
                // before the element is looked up by Omschrijving.
                string ElementOmschrijving = ElementNode.Attributes["omschrijving"].Value;
                if (ElementOmschrijving.Equals("infiltreren"))
                {
                    ElementOmschrijving = "infiltratievoorziening";
                }
                if (ElementOmschrijving.Equals("benutten"))
                {
                    ElementOmschrijving = "benuttingstank";
                }


                Element Element = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(ElementOmschrijving)).FirstOrDefault();
                // Collapsed here; the maatregelen pass further down expands it again if any of its
                // measures is active.
                Element.Uitvouwen = false;
                // A missing lengte or breedte attribute resets the value to empty text rather than
                // keeping the current one.
                if (ElementNode.Attributes["lengte"] != null)
                {
                    Element.Lengte = ElementNode.Attributes["lengte"].Value;
                }
                else
                {
                    Element.Lengte = String.Empty;
                }
                if (ElementNode.Attributes["breedte"] != null)
                {
                    Element.Breedte = ElementNode.Attributes["breedte"].Value;
                }
                else
                {
                    Element.Breedte = String.Empty;
                }
                // Only elements that have an option read the optie attribute, and a missing
                // attribute falls back to "lang". A changed value calls PlattegrondSchakelen with
                // a null element for indices 0 through 4, while an unchanged value triggers no
                // switching.
                if(Element.Optie)
                {
                    if (ElementNode.Attributes["optie"] != null)
                    {
                        if (!Element.OptieWaarde.Equals(ElementNode.Attributes["optie"].Value))
                        {
                            Element.OptieWaarde = ElementNode.Attributes["optie"].Value;
                            for (int i = 0; i < 5; i++)
                            {
                                PlattegrondSchakelen(null, i, false);
                            }
                        }
                        else
                        {
                            Element.OptieWaarde = ElementNode.Attributes["optie"].Value;
                        }
                    }
                    else
                    {
                        Element.OptieWaarde = "lang";
                    }
                }
                
                // Deze worden eerst weer op null gezet en tijdens het tekenen opnieuw uitgerekend en bepaald, omdat de hoogte bij relaties met ondergrond kunnen variëren
                for (int k = 0; k < 5; k++)
                {
                    Element.ToplaagHoogteRelaties[k] = null;
                    Element.FunderingHoogteRelaties[k] = null;
                }

                // Actief
                bool Actief = true;
                // Without an actief attribute the element counts as active; an attribute that is
                // present but not "true" or "false" makes bool.TryParse set it to false.
                if (ElementNode.Attributes["actief"] != null)
                {
                    bool.TryParse(ElementNode.Attributes["actief"].Value, out Actief);
                }
                // Only a change of state calls PlattegrondSchakelen: index 0 always, and indices 1
                // to 4 as well when the element's first measure is inactive. An unchanged value is
                // assigned without switching.
                if (!Element.Actief.Equals(Actief))
                {
                    Element.Actief = Actief;
                    PlattegrondSchakelen(Element, 0, false);
                    if (!Element.Maatregelen[0].Actief)
                    {
                        for (int i = 1; i < 5; i++)
                        {
                            PlattegrondSchakelen(Element, i, false);
                        }
                    }
                }
                else
                {
                    Element.Actief = Actief;
                }

                // Type
                int Primair, Secundair, Tertiair;

                // The three attributes are read without a null check, so each element node must
                // carry primair, secundair and tertiair; unparsable values become 0.
                int.TryParse(ElementNode.Attributes["primair"].Value, out Primair);
                int.TryParse(ElementNode.Attributes["secundair"].Value, out Secundair);
                int.TryParse(ElementNode.Attributes["tertiair"].Value, out Tertiair);

                // Old indices are translated into the current option lists per category; -1 passes
                // through VersieTypeCorrectie unchanged.
                Primair = VersieTypeCorrectie(VersieDecimal, Element.PrimaireCategorie, Primair);
                Secundair = VersieTypeCorrectie(VersieDecimal, Element.SecundaireCategorie, Secundair);
                Tertiair = VersieTypeCorrectie(VersieDecimal, Element.TertiaireCategorie, Tertiair);
                
                // -1 means no choice is stored, and an index beyond the list leaves the current
                // option in place instead of failing.
                if (!Primair.Equals(-1) && Element.PrimaireOpties.Count > Primair)
                {
                    Element.PrimaireOptie = Element.PrimaireOpties[Primair];
                }
                if (!Secundair.Equals(-1) && Element.SecundaireOpties.Count > Secundair)
                {
                    Element.SecundaireOptie = Element.SecundaireOpties[Secundair];
                }
                if (!Tertiair.Equals(-1) && Element.TertiaireOpties.Count > Tertiair)
                {
                    Element.TertiaireOptie = Element.TertiaireOpties[Tertiair];
                }

                // Volgende parameters staan exact gelijk aan de huidige bde standaard
                foreach (XmlNode ParameterNode in ElementNode.ChildNodes)
                {
                    // led and ovl are integer parameters; in files stamped exactly 0.1, values
                    // above 4 are shifted up by one, so 5 becomes 6 while 4 stays 4.
                    if (ParameterNode.Name.Equals("led") || ParameterNode.Name.Equals("ovl"))
                    {
                        int LedOvlValue;
                        int.TryParse(ParameterNode.InnerText, out LedOvlValue);

                        if (VersieDecimal.Equals(0.1) && LedOvlValue > 4)
                        {
                            LedOvlValue++;
                        }

                        // The led value is not applied to the element described as straat; ovl is
                        // applied to every element.
                        if (!ParameterNode.Name.Equals("led") || !Element.Omschrijving.Equals("straat"))
                        {
                            Element.Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Int = LedOvlValue;
                        }
                    }
                    else if (!String.IsNullOrWhiteSpace(ParameterNode.InnerText))
                    {
                        // Other non-blank parameters are parsed as doubles and stored as invariant
                        // text, so "2.50" is stored as "2.5" and unparsable text as "0".
                        double Waarde;
                        double.TryParse(ParameterNode.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                        Element.Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double = Waarde.ToString(CultureInfo.InvariantCulture);
                    }
                    else if (!String.IsNullOrWhiteSpace(Element.Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double))
                    {
                        // As with the coordinates, blank text in the file overwrites a non-blank
                        // current value and so clears it.
                        Element.Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterNode.Name)).FirstOrDefault().Double = ParameterNode.InnerText;
                    }
                }
            }

            // Maatregelen inlezen
            foreach (XmlNode ElementNode in Maatregelen)
            {
                string ElementOmschrijving = ElementNode.Attributes["omschrijving"].Value;
                if (ElementOmschrijving.Equals("infiltreren"))
                {
                    ElementOmschrijving = "infiltratievoorziening";
                }
                if (ElementOmschrijving.Equals("benutten"))
                {
                    ElementOmschrijving = "benuttingstank";
                }

                // Measures can belong to surface elements or to the underwater elements, so the
                // second collection is searched when the first has no match.
                Element Element = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(ElementOmschrijving)).FirstOrDefault();
                if(Element == null)
                {
                    Element = ViewModel.OnderwaterElementen.Where(Parameter => Parameter.Omschrijving.Equals(ElementOmschrijving)).FirstOrDefault();
                }
                // i is the slot in Element.Maatregelen that the next child node fills, so the
                // order of child nodes in the file decides which measure each one sets.
                int i = 0;
                // Files older than 0.1 have no node for slot 0. That slot is switched off, its
                // values copy the element's own active state, and reading starts at slot 1, so the
                // first child fills slot 1.
                if (VersieDecimal < 0.1)
                {
                    Element.Maatregelen[i].Actief = false;
                    foreach (Parameter Parameter in Element.Maatregelen[i].Waarden)
                    {
                        Parameter.Bool = Element.Actief;
                    }
                    i++;
                }
                foreach (XmlNode MaatregelNode in ElementNode.ChildNodes)
                {
                    
                    bool Actief;
                    // Each measure node must carry an actief attribute; unparsable text counts as
                    // inactive.
                    bool.TryParse(MaatregelNode.Attributes["actief"].Value, out Actief);

                    bool Varianten = false;
                    bool V0 = false;
                    bool V1 = false;
                    bool V2 = false;
                    // Before 0.4 a single varianten flag applies to all three variants; from 0.4
                    // on variant1, variant2 and variant3 are stored separately and fill
                    // Varianten[0] to Varianten[2].
                    if (VersieDecimal < 0.4)
                    {
                        bool.TryParse(MaatregelNode.Attributes["varianten"].Value, out Varianten);

                        for(int j = 0; j < 3; j++)
                        {
                            Element.Maatregelen[i].Varianten[j] = Varianten;
                        }
                    }
                    else
                    {
                        bool.TryParse(MaatregelNode.Attributes["variant1"].Value, out V0);
                        bool.TryParse(MaatregelNode.Attributes["variant2"].Value, out V1);
                        bool.TryParse(MaatregelNode.Attributes["variant3"].Value, out V2);

                        Element.Maatregelen[i].Varianten[0] = V0;
                        Element.Maatregelen[i].Varianten[1] = V1;
                        Element.Maatregelen[i].Varianten[2] = V2;
                    }

                    // An active measure expands the element that the elements pass collapsed;
                    // inactive measures leave it as it is.
                    if (Actief)
                    {
                        Element.Uitvouwen = true;
                    }

                    // This only applies to files older than 0.1, and only when the current measure
                    // node is active.
                    if (VersieDecimal < 0.1 & Actief)
                    {

                        if (Element.Omschrijving.Equals("overloopleiding") || Element.Omschrijving.Equals("infiltratievoorziening") || Element.Omschrijving.Equals("benuttingstank"))
                        {
                            // Als de element maatregel actief is, moet het element zelf ook actief zijn
                            Element.Maatregelen[0].Actief = Actief;
                            foreach (Parameter Parameter in Element.Maatregelen[0].Waarden)
                            {
                                Parameter.Bool = Actief;
                            }
                        }
                    }

                    Element.Maatregelen[i].Actief = Actief;

                    // Each value maps to an attribute named after its position: index 0 reads
                    // "ref", and index 2 reads "v2". j and R both hold that same index.
                    foreach (Parameter Parameter in Element.Maatregelen[i].Waarden)
                    {
                        int j = Element.Maatregelen[i].Waarden.IndexOf(Parameter);
                        string VariantName = String.Empty;
                        int R = Element.Maatregelen[i].Waarden.IndexOf(Parameter);
                        if (R.Equals(0))
                        {
                            VariantName = "ref";
                        }
                        else
                        {
                            VariantName = "v" + Element.Maatregelen[i].Waarden.IndexOf(Parameter).ToString(CultureInfo.InvariantCulture);
                        }

                        // Tekst regel 
                        if (i.Equals(0))
                        {
                            // Slot 0 holds one boolean per value; non-boolean text gives false.
                            bool V;
                            bool.TryParse(MaatregelNode.Attributes[VariantName].Value, out V);
                            Parameter.Bool = V;

                            // Switching for slot 0 happens only when the measure is active. For
                            // the ref value (j is 0), indices 1 to 4 are switched when slot 0 is
                            // active and the element's state differs from the stored value.
                            if (Actief)
                            {
                                if (j.Equals(0))
                                {
                                    if (Element.Maatregelen[0].Actief)
                                    {
                                        if (!Element.Actief.Equals(V))
                                        {
                                            for (int k = 1; k < 5; k++)
                                            {
                                                PlattegrondSchakelen(Element, k, false);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // For variant j (1 to 3), switching needs that variant enabled
                                    // in Varianten[j - 1] and a value that differs from ref.
                                    // Because ref is read first in this loop, Waarden[0] already
                                    // holds the file's ref value. Variant 1 switches index 2, and
                                    // variant 3 switches index 4.
                                    if (Element.Maatregelen[i].Varianten[j - 1])
                                    {
                                        if (!Element.Maatregelen[i].Waarden[0].Bool.Equals(V))
                                        {
                                            PlattegrondSchakelen(Element, (j + 1), false);
                                        }
                                    }
                                }
                            }
                        }
                        // HoogteRelatie
                        else if (i.Equals(1) || i.Equals(2))
                        {
                            // Slots 1 and 2 take the attribute text as it is, without numeric
                            // parsing.
                            Parameter.Double = MaatregelNode.Attributes[VariantName].Value;
                        }
                        // hoogte knoop en zakking
                        else if (i.Equals(6) || i.Equals(7))
                        {
                            // Slots 6 and 7 are integers; unparsable text gives 0.
                            int LedOvlValue;
                            int.TryParse(MaatregelNode.Attributes[VariantName].Value, out LedOvlValue);
                            Parameter.Int = LedOvlValue;
                        }
                        // Type
                        else
                        {
                            // Slots 3, 4 and 5 store option indices for the primary, secondary and
                            // tertiary categories; any other slot number matches no case and
                            // leaves the value untouched.
                            int TypeIndex;
                            int.TryParse(MaatregelNode.Attributes[VariantName].Value, out TypeIndex);

                            switch (i)
                            {
                                // Primair
                                case 3:
                                    if (Element.PrimaireOpties != null)
                                    {
                                        // Before 0.3 an overloopleiding measure always gets index
                                        // 1, whatever the file holds, and that index still goes
                                        // through the category correction.
                                        if (VersieDecimal < 0.3 && Element.Omschrijving.Equals("overloopleiding"))
                                        {
                                            TypeIndex = 1;
                                        }

                                        TypeIndex = VersieTypeCorrectie(VersieDecimal, Element.PrimaireCategorie, TypeIndex);

                                        // An out-of-range index leaves the current ElementType
                                        // unchanged; the same check guards the two cases below.
                                        if (Element.PrimaireOpties.Count > TypeIndex)
                                        {
                                            Parameter.ElementType = Element.PrimaireOpties[TypeIndex];
                                        }
                                    }
                                    break;
                                // Secundair
                                case 4:
                                    if (Element.SecundaireOpties != null)
                                    {
                                        TypeIndex = VersieTypeCorrectie(VersieDecimal, Element.SecundaireCategorie, TypeIndex);
                                        if (Element.SecundaireOpties.Count > TypeIndex)
                                        {
                                            Parameter.ElementType = Element.SecundaireOpties[TypeIndex];
                                        }
                                    }
                                    break;
                                // Tertiair
                                case 5:
                                    if (Element.TertiaireOpties != null)
                                    {
                                        TypeIndex = VersieTypeCorrectie(VersieDecimal, Element.TertiaireCategorie, TypeIndex);
                                        if (Element.TertiaireOpties.Count > TypeIndex)
                                        {
                                            Parameter.ElementType = Element.TertiaireOpties[TypeIndex];
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    // Advances to the next slot once all values of this node are read.
                    i++;
                }
            }

            // Na iedere actie wordt er altijd getekend
            this.Dispatcher.Invoke(new Action(() => { PlattegrondTekenen(); }));

            // Results are looked up only for a named file, in a folder named after it under
            // ProjectenDirectory/RainTools; a file plot.bde, for example, looks in
            // ProjectenDirectory/RainTools/plot.
            if (!String.IsNullOrWhiteSpace(BestandNaam))
            {
                // Kijken of er resultaten zijn
                if (Directory.Exists(Path.Combine(Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "RainTools"), BestandNaam)))
                {
                    // After ResultatenInlezen, this.Resultaten decides the opening tab:
                    // Functioneren when it is true, otherwise Uitgangssituatie.
                    ResultatenInlezen(true, true);
                    this.Dispatcher.Invoke(new Action(() => 
                    {
                        if (this.Resultaten)
                        {
                            Menu.SelectedItem = Functioneren;
                        }
                        else
                        {
                            Menu.SelectedItem = Uitgangssituatie;
                        }
                    }));
                }
                else
                {
                    // Without a results folder, every result set gets fresh empty collections and
                    // zero maxima, and every table loses its time steps, so nothing from a
                    // previously opened file remains.
                    foreach (Resultaten Resultaten in ViewModel.ResultatenCollectie)
                    {
                        Resultaten.Openbaar = new ObservableCollection<Resultaat>();
                        Resultaten.Particulier = new ObservableCollection<Resultaat>();
                        Resultaten.MaximumOpenbaar = 0;
                        Resultaten.MaximumParticulier = 0;
                    }
                    foreach (ResultaatTabel ResultaatTabel in ViewModel.ResultaatTabellen)
                    {
                        ResultaatTabel.Tijdstippen.Clear();
                    }

                    // Daarna worden hier pas de tegel en resultaten geleegd en getekend
                    this.Dispatcher.Invoke(new Action(() => { ResultaatTabellenUpdaten(); }));
                    this.Dispatcher.Invoke(new Action(() => { GrafiekenTekenen(); }));

                    this.Dispatcher.Invoke(new Action(() => { Menu.SelectedItem = Uitgangssituatie; }));
                }
            }
            else
            {
                // The unnamed default file always starts with empty results, in the same way as a
                // named file without a results folder.
                foreach (Resultaten Resultaten in ViewModel.ResultatenCollectie)
                {
                    Resultaten.Openbaar = new ObservableCollection<Resultaat>();
                    Resultaten.Particulier = new ObservableCollection<Resultaat>();
                    Resultaten.MaximumOpenbaar = 0;
                    Resultaten.MaximumParticulier = 0;
                }
                foreach (ResultaatTabel ResultaatTabel in ViewModel.ResultaatTabellen)
                {
                    ResultaatTabel.Tijdstippen.Clear();
                }

                // Daarna worden hier pas de tegel en resultaten geleegd en getekend
                this.Dispatcher.Invoke(new Action(() => { ResultaatTabellenUpdaten(); }));
                this.Dispatcher.Invoke(new Action(() => { GrafiekenTekenen(); }));

                // These three calls run one after another at ApplicationIdle priority, and Invoke
                // waits for each. The menu selects Uitgangssituatie, then Maatregelen, then the
                // final tab, and each tab's grid is hidden while it is selected and shown again in
                // the next step.
                this.Dispatcher.Invoke(new Action(() => { (Uitgangssituatie.Content as Grid).Visibility = Visibility.Hidden; Menu.SelectedItem = Uitgangssituatie; }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                this.Dispatcher.Invoke(new Action(() => { (this.Maatregelen.Content as Grid).Visibility = Visibility.Hidden; Menu.SelectedItem = this.Maatregelen; (Uitgangssituatie.Content as Grid).Visibility = Visibility.Visible; }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
                // NieuwPerceel is consumed here: when it is set, the Administratie tab opens and
                // the flag is reset; otherwise Home opens.
                this.Dispatcher.Invoke(new Action(() => { if (NieuwPerceel) { Menu.SelectedItem = this.Administratie; NieuwPerceel = false; } else {Menu.SelectedItem = Home; } (this.Maatregelen.Content as Grid).Visibility = Visibility.Visible; }), System.Windows.Threading.DispatcherPriority.ApplicationIdle);
            }
        }

        /// <summary>
        /// Translates an option index saved by an older file version into the current numbering for
        /// one option category. The version stages are cumulative: a file older than 0.5 passes all
        /// three, and each later stage works on the result of the earlier one. A null or unlisted
        /// category, a file of 0.7 or newer, and -1 all return the index unchanged.
        /// </summary>
        private int VersieTypeCorrectie (double Versie, string Type, int Index)
        {
            int ReturnValue = Index;

            // Versie 0.5
            if (Versie < 0.5 && Type != null)
            {
                // cunet_porositeit: indices above 1 move up by 8, so 2 becomes 10.
                if (Type == "cunet_porositeit")
                {
                    if (Index > 1)
                    {
                        ReturnValue = ReturnValue + 8;
                    }
                }
                else if (Type == "infiltratie_voorziening")
                {
                    // infiltratie_voorziening: 6 becomes 7, indices above 6 move up by 3 (7
                    // becomes 10), and lower indices stay.
                    if (Index.Equals(6))
                    {
                        ReturnValue = 7;
                    }
                    else if (Index > 6)
                    {
                        ReturnValue = ReturnValue + 3;
                    }
                }
                else if (Type == "porositeit")
                {
                    // porositeit is remapped value by value: 2 to 5, 4 to 6, 5 to 4 and 6 to 2; 0,
                    // 1, 3 and anything above 6 stay.
                    if (Index.Equals(2))
                    {
                        ReturnValue = 5;
                    }
                    else if (Index.Equals(4))
                    {
                        ReturnValue = 6;
                    }
                    else if (Index.Equals(5))
                    {
                        ReturnValue = 4;
                    }
                    else if (Index.Equals(6))
                    {
                        ReturnValue = 2;
                    }
                }
                else if (Type == "volume_voorziening")
                {
                    // volume_voorziening: indices above 8 move up by one.
                    if (Index > 8)
                    {
                        ReturnValue++;
                    }
                }
                else if (Type == "tuin")
                {
                    // tuin: 2 becomes 3, 3 becomes 7, 4 becomes 6, 5 stays, and indices above 5
                    // move up by 5, so 6 becomes 11.
                    if (Index.Equals(2))
                    {
                        ReturnValue = 3;
                    }
                    else if (Index.Equals(3))
                    {
                        ReturnValue = 7;
                    }
                    else if (Index.Equals(4))
                    {
                        ReturnValue = 6;
                    }
                    else if (Index > 5)
                    {
                        ReturnValue = ReturnValue+5;
                    }
                }
                else if (Type == "dak_substraat")
                {
                    // dak_substraat before 0.5: 2 and 3 move up by 2, giving 4 and 5.
                    if (Index.Equals(2) || Index.Equals(3))
                    {
                        ReturnValue = ReturnValue + 2;
                    }
                }               
            }
            // Versie 0.6
            if (Versie<0.6 && Type != null)
            {
                // Works on the already corrected value. For a 0.55 file, dak_substraat 7 becomes 9
                // and 8 becomes 11. In a 0.4 file an original 7 is untouched by the first stage
                // and also becomes 9 here.
                if (Type.Equals("dak_substraat"))
                {
                    if (ReturnValue.Equals(7))
                    {
                        ReturnValue = 9;
                    }
                    else if (ReturnValue.Equals(8))
                    {
                        ReturnValue = 11;
                    }
                }
            }
            // Versie 0.7
            if(Versie<0.7 && Type != null)
            {
                // dak_drainage before 0.7: every index above 0 moves up by one, so 1 becomes 2,
                // while 0 stays.
                if (Type.Equals("dak_drainage"))
                {
                    if (ReturnValue > 0)
                    {
                        ReturnValue = ReturnValue + 1;
                    }
                }
            }

            return ReturnValue;
        }

        // Personaliseren van de normale message dialog
        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            // Sets the color scheme on the window-wide MetroDialogOptions, so the change stays in
            // place for later dialogs that use these options too.
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // The returned task completes with the button the user picked; dialogStyle defaults to
            // a single affirmative button.
            return await DialogManager.ShowMessageAsync(this, title, message, dialogStyle, this.MetroDialogOptions);
        }

        public async Task<LoginDialogData> ShowLogin(string title, string message)
        {
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            // Uses its own LoginDialogSettings with the theme color scheme copied in and the
            // username field hidden.
            return await DialogManager.ShowLoginAsync(this, title, message, new LoginDialogSettings
            {
                ColorScheme = this.MetroDialogOptions.ColorScheme,
                ShouldHideUsername = true
            });
        }
    }
}
