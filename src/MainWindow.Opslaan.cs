/*
 * Writes the current project to an XML file in the projects directory, named after BestandNaam
 * with the .perceel extension, and connects that writer to the save commands. GegevensOpslaan
 * walks the view model in a fixed order under one root element: administration values, explanation
 * texts, initial parameters, visible elements, changed measures and full calculation parameters.
 * Opslaan asks for a name only when none is known and then saves. OpslaanAls always asks, copies
 * existing result folders to the new name, and saves through the dispatcher. ProjectOpslaan moves
 * either choice onto the UI thread, and a completed save clears Gewijzigd.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Controls;
using MahApps.Metro.Controls.Dialogs;

namespace Perceel
{
    public partial class MainWindow
    {
        /// <summary>
        /// Projectgegevens selectief opslaan.
        /// </summary>
        private void GegevensOpslaan()
        {
            // Maak het projectbestand aan in de projectendirectory.
            using (XmlWriter writer = XmlWriter.Create(Path.Combine(ViewModel.Instellingen.ProjectenDirectory, BestandNaam + ".perceel")))
            {
                // Schrijf projectgeneraal projectgegevens naar bestand.
                writer.WriteStartDocument();
                // Every section below sits under this single root element. Each section's
                // WriteStartElement must be matched by its own WriteEndElement before the next
                // section starts, or later sections end up nested inside it. XmlWriter.Create with
                // a path replaces any existing file of that name, so each save rewrites the whole
                // project.
                writer.WriteStartElement("gegevens");
                // The format version uses the invariant culture so it is written as 0.7 and not
                // 0,7 on a machine whose decimal separator is a comma.
                writer.WriteAttributeString("versie", (0.7).ToString(CultureInfo.InvariantCulture));

                ///////////////////
                // Administratie //
                ///////////////////
                writer.WriteStartElement("administratie");
                // Each administration parameter becomes one child element named after
                // Parameter.Naam, so every name must be a valid XML element name. Duplicate names
                // simply produce repeated elements.
                foreach (Parameter Parameter in ViewModel.Administratie)
                {
                    // Only the two coordinates are treated as numbers; every other administration
                    // value is stored as its String text, unchanged.
                    if (Parameter.Naam.Equals("breedtegraad") || Parameter.Naam.Equals("lengtegraad"))
                    {
                        if (!string.IsNullOrWhiteSpace(Parameter.Double))
                        {
                            double Getal;
                            // The return value is ignored. Text that does not parse leaves Getal
                            // at 0, so "abc" is saved as 0, while "4.90" is normalised to "4.9".
                            // With the invariant culture the dot is the decimal separator.
                            double.TryParse(Parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

                            writer.WriteElementString(Parameter.Naam, Getal.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // A null, empty or whitespace-only coordinate skips parsing, so it
                            // stays blank instead of turning into 0.
                            writer.WriteElementString(Parameter.Naam, Parameter.Double);
                        }
                    }
                    else
                    {
                        // Non-coordinate parameters are read from String, not Double, so their
                        // text must be held in that property.
                        writer.WriteElementString(Parameter.Naam, Parameter.String);
                    }
                }
                writer.WriteEndElement();

                //////////////////////
                // Toelichtingen    //
                //////////////////////
                writer.WriteStartElement("toelichtingen");

                // The explanation texts are attributes of one element rather than child elements;
                // XmlWriter escapes quotes and other markup characters in them.
                writer.WriteAttributeString("uitgangssituatie", ViewModel.ResultaatInstellingen.Uitgangssituatie);
                writer.WriteAttributeString("maatregel", ViewModel.ResultaatInstellingen.Maatregel);
                // variant1 to variant3 hold the first, second and third variant text, the same
                // numbering the maatregel attributes use further down.
                writer.WriteAttributeString("variant1", ViewModel.ResultaatInstellingen.EersteVariant);
                writer.WriteAttributeString("variant2", ViewModel.ResultaatInstellingen.TweedeVariant);
                writer.WriteAttributeString("variant3", ViewModel.ResultaatInstellingen.DerdeVariant);

                writer.WriteEndElement();

                //////////////////////
                // Initiële waarden //
                //////////////////////
                writer.WriteStartElement("parameters");

                // Maaiveld grondsoort.
                writer.WriteElementString("grondsoort", ViewModel.OnderwaterElementen[0].PrimaireOpties.IndexOf(ViewModel.OnderwaterElementen[0].PrimaireOptie).ToString(CultureInfo.InvariantCulture));

                // Doorlaat.
                writer.WriteElementString("doorlaat_actief", ViewModel.OnderwaterElementen[1].Actief.ToString());
                // This section relies on the fixed order of OnderwaterElementen: index 0 supplies
                // grondsoort and index 1 supplies the doorlaat values. Selections are stored as
                // positions in PrimaireOpties, so reordering that list changes what saved files
                // mean. A selection that is not in the list gives -1.
                writer.WriteElementString("doorlaat_type", ViewModel.OnderwaterElementen[1].PrimaireOpties.IndexOf(ViewModel.OnderwaterElementen[1].PrimaireOptie).ToString(CultureInfo.InvariantCulture));

                // Each doorlaat parameter is written under its own name with the value reparsed as
                // an invariant number. Unlike the coordinates there is no blank check here, so an
                // empty or unparseable value is saved as 0.
                foreach(Parameter Parameter in ViewModel.OnderwaterElementen[1].Parameters)
                {
                    double Getal;
                    double.TryParse(Parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

                    writer.WriteElementString(Parameter.Naam, Getal.ToString(CultureInfo.InvariantCulture));
                }

                // Simulatieduur.
                writer.WriteElementString("simulatieduur", ViewModel.BuiParameters[1].Double.ToString(CultureInfo.InvariantCulture));

                // Dates are written as eight digits: year, then month, then day. DateTime.Value
                // throws when the nullable date is empty, which stops the save before Gewijzigd is
                // reset.
                writer.WriteElementString("datum_begin", ViewModel.ReeksParameters[3].DateTime.Value.ToString("yyyyMMdd"));
                writer.WriteElementString("datum_eind", ViewModel.ReeksParameters[4].DateTime.Value.ToString("yyyyMMdd"));

                // Closes the parameters section before the element list starts.
                writer.WriteEndElement();

                ///////////////////
                // Eigenschappen //
                ///////////////////
                writer.WriteStartElement("elementen");
                // Only elements whose Zichtbaar flag is true are written in this section. Hidden
                // elements are left out here, but they still appear under rekenparameters below.
                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar == true))
                {
                    writer.WriteStartElement("element");
                    writer.WriteAttributeString("omschrijving", Element.Omschrijving);
                    // Length and width are written as the element's own text values, without
                    // numeric normalisation.
                    writer.WriteAttributeString("lengte", Element.Lengte);
                    writer.WriteAttributeString("breedte", Element.Breedte);

                    // When Optie is false the attribute is still written, but empty, so every
                    // element node carries the same set of attributes.
                    if (Element.Optie)
                    {
                        writer.WriteAttributeString("optie", Element.OptieWaarde);
                    }
                    else
                    {
                        writer.WriteAttributeString("optie", string.Empty);
                    }

                    // bool.ToString writes True or False.
                    writer.WriteAttributeString("actief", Element.Actief.ToString());
                    // The primary selection is stored as its index in PrimaireOpties, not as the
                    // option itself.
                    writer.WriteAttributeString("primair", Element.PrimaireOpties.IndexOf(Element.PrimaireOptie).ToString(CultureInfo.InvariantCulture));
                    if(Element.SecundaireOpties != null)
                    {
                        writer.WriteAttributeString("secundair", Element.SecundaireOpties.IndexOf(Element.SecundaireOptie).ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        // -1 is written when the element has no secondary option list. IndexOf
                        // also gives -1 for a selection that is not in its list.
                        writer.WriteAttributeString("secundair", (-1).ToString(CultureInfo.InvariantCulture));
                    }
                    if (Element.TertiaireOpties != null)
                    {
                        // Same rule as for the secondary level: an index when a tertiary list
                        // exists, otherwise -1.
                        writer.WriteAttributeString("tertiair", Element.TertiaireOpties.IndexOf(Element.TertiaireOptie).ToString(CultureInfo.InvariantCulture));
                    }
                    else
                    {
                        writer.WriteAttributeString("tertiair", (-1).ToString(CultureInfo.InvariantCulture));
                    }

                    // Each parameter becomes a child element of the element node. Int takes
                    // precedence: when Int has a value, the Double text is ignored.
                    foreach (Parameter Parameter in Element.Parameters)
                    {
                        // Schrijf waarden met een value type op voor standaard dubbelzinnige conversie (of parsering) naar een double.
                        if (Parameter.Int != null)
                        {
                            writer.WriteElementString(Parameter.Naam, Parameter.Int.Value.ToString(CultureInfo.InvariantCulture));
                        }
                        else if (!string.IsNullOrWhiteSpace(Parameter.Double))
                        {
                            double Getal;
                            double.TryParse(Parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Getal);

                            // For example, a stored Double text of "0.50" is saved as "0.5", and
                            // unparseable text is saved as "0".
                            writer.WriteElementString(Parameter.Naam, Getal.ToString(CultureInfo.InvariantCulture));
                        }
                        else
                        {
                            // Blank values are written as they are, so an empty field stays empty
                            // rather than becoming 0.
                            writer.WriteElementString(Parameter.Naam, Parameter.Double);
                        }
                    }
                    writer.WriteEndElement();
                }
                // Closes the elementen section.
                writer.WriteEndElement();

                #region Gewijzigde maatregelen opslaan.
                // A new collection is filled only so both sources can be walked in one loop.
                // Adding to it does not change the view model lists themselves.
                ObservableCollection<Element> MaatregelElementen = new ObservableCollection<Element>();

                // Samenvoegen van de zichtbare objecten in de lijst met testmodellen en de lijst met onderwater elementen.
                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar == true))
                {
                    MaatregelElementen.Add(Element);
                }
                // Every OnderwaterElement is added, whatever its Zichtbaar flag, after the visible
                // Elementen. The maatregelen section therefore lists the visible elements first
                // and the underwater elements last.
                foreach (Element Element in ViewModel.OnderwaterElementen)
                {
                    MaatregelElementen.Add(Element);
                }

                writer.WriteStartElement("maatregelen");
                // Each element node is identified only by its omschrijving attribute. Its measures
                // follow in the order of Element.Maatregelen, so position is what tells them
                // apart.
                foreach (Element Element in MaatregelElementen)
                {
                    writer.WriteStartElement("element");
                    writer.WriteAttributeString("omschrijving", Element.Omschrijving);

                    foreach (Maatregel Maatregel in Element.Maatregelen)
                    {
                        writer.WriteStartElement("maatregel");
                        writer.WriteAttributeString("actief", Maatregel.Actief.ToString());
                        // Varianten must hold at least three flags; each is written as True or
                        // False.
                        writer.WriteAttributeString("variant1", Maatregel.Varianten[0].ToString());
                        writer.WriteAttributeString("variant2", Maatregel.Varianten[1].ToString());
                        writer.WriteAttributeString("variant3", Maatregel.Varianten[2].ToString());

                        // i counts the values of one measure. The first value goes into the ref
                        // attribute and the following ones into v1, v2 and so on, so a measure
                        // with three values yields ref, v1 and v2.
                        int i = 0;
                        foreach (Parameter Parameter in Maatregel.Waarden)
                        {
                            string Getal = string.Empty;
                            // The checks run in a fixed order: Bool, Int, ElementType, then the
                            // Double text. Only the first filled property of a parameter is saved.
                            if (Parameter.Bool != null)
                            {
                                Getal = Parameter.Bool.Value.ToString();
                            }
                            else if (Parameter.Int != null)
                            {
                                Getal = Parameter.Int.Value.ToString(CultureInfo.InvariantCulture);
                            }
                            else if (Parameter.ElementType != null)
                            {
                                // An option value is stored as its index in whichever option list
                                // of the owning element contains it, searched in the order
                                // primary, secondary, tertiary. The index alone does not record
                                // which list it came from. When no list contains the option, Getal
                                // stays empty and an empty attribute is written.
                                if (Element.PrimaireOpties != null && Element.PrimaireOpties.Contains(Parameter.ElementType))
                                {
                                    Getal = Element.PrimaireOpties.IndexOf(Parameter.ElementType).ToString(CultureInfo.InvariantCulture);
                                }
                                else if (Element.SecundaireOpties != null && Element.SecundaireOpties.Contains(Parameter.ElementType))
                                {
                                    Getal = Element.SecundaireOpties.IndexOf(Parameter.ElementType).ToString(CultureInfo.InvariantCulture);
                                }
                                else if (Element.TertiaireOpties != null && Element.TertiaireOpties.Contains(Parameter.ElementType))
                                {
                                    Getal = Element.TertiaireOpties.IndexOf(Parameter.ElementType).ToString(CultureInfo.InvariantCulture);
                                }
                            }
                            else if (!string.IsNullOrWhiteSpace(Parameter.Double))
                            {
                                double OmgezetGetal;
                                double.TryParse(Parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OmgezetGetal);
                                // Same normalisation as in the element parameters: unparseable
                                // text becomes "0".
                                Getal = OmgezetGetal.ToString(CultureInfo.InvariantCulture);
                            }
                            else
                            {
                                // Blank Double text is written unchanged, so a missing value
                                // becomes an empty attribute.
                                Getal = Parameter.Double;
                            }

                            if (i.Equals(0))
                            {
                                writer.WriteAttributeString("ref", Getal);
                            }
                            else
                            {
                                // i.ToString() uses no explicit culture; for the non-negative
                                // counter it yields plain digits such as v1 and v2.
                                writer.WriteAttributeString("v" + i.ToString(), Getal);
                            }

                            i++;
                        }
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                // Closes the maatregelen section.
                writer.WriteEndElement();
                #endregion

                #region Alle parameters opslaan.
                // Unlike the sections above, this one writes every element in Elementen, visible
                // or not. It stores the complete selected option objects and their parameters, not
                // only their indexes.
                writer.WriteStartElement("rekenparameters");
                foreach (Element Element in ViewModel.Elementen)
                {
                    writer.WriteStartElement("element");
                    writer.WriteAttributeString("omschrijving", Element.Omschrijving);

                    // uitgangssituatie holds the currently selected option for each option level
                    // the element has; a level whose option list is null is skipped.
                    writer.WriteStartElement("uitgangssituatie");
                    if (Element.PrimaireOpties != null)
                    {
                        writer.WriteStartElement("primair");
                        // PrimaireOptie must be set whenever PrimaireOpties is not null; otherwise
                        // reading Omschrijving throws and the save stops.
                        writer.WriteAttributeString("omschrijving", Element.PrimaireOptie.Omschrijving);
                        writer.WriteAttributeString("toelichting", Element.PrimaireOptie.Toelichting);
                        writer.WriteAttributeString("categorie", Element.PrimaireOptie.Categorie);

                        foreach (Parameter Parameter in Element.PrimaireOptie.Parameters)
                        {
                            writer.WriteStartElement("parameter");
                            writer.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                            writer.WriteAttributeString("code", Parameter.Naam);
                            writer.WriteAttributeString("eenheid", Parameter.Eenheid);
                            // The parameter value becomes the element's text content, written as
                            // stored without invariant reparsing.
                            writer.WriteString(Parameter.Double);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    if (Element.SecundaireOpties != null)
                    {
                        writer.WriteStartElement("secundair");
                        // Same layout as the primary level; SecundaireOptie must be set whenever
                        // SecundaireOpties exists.
                        writer.WriteAttributeString("omschrijving", Element.SecundaireOptie.Omschrijving);
                        writer.WriteAttributeString("toelichting", Element.SecundaireOptie.Toelichting);
                        writer.WriteAttributeString("categorie", Element.SecundaireOptie.Categorie);

                        foreach (Parameter Parameter in Element.SecundaireOptie.Parameters)
                        {
                            writer.WriteStartElement("parameter");
                            writer.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                            writer.WriteAttributeString("code", Parameter.Naam);
                            writer.WriteAttributeString("eenheid", Parameter.Eenheid);
                            writer.WriteString(Parameter.Double);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    if (Element.TertiaireOpties != null)
                    {
                        writer.WriteStartElement("tertiair");
                        // Same layout again for the tertiary level, and with the same requirement
                        // that TertiaireOptie is set.
                        writer.WriteAttributeString("omschrijving", Element.TertiaireOptie.Omschrijving);
                        writer.WriteAttributeString("toelichting", Element.TertiaireOptie.Toelichting);
                        writer.WriteAttributeString("categorie", Element.TertiaireOptie.Categorie);

                        foreach (Parameter Parameter in Element.TertiaireOptie.Parameters)
                        {
                            writer.WriteStartElement("parameter");
                            writer.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                            writer.WriteAttributeString("code", Parameter.Naam);
                            writer.WriteAttributeString("eenheid", Parameter.Eenheid);
                            writer.WriteString(Parameter.Double);
                            writer.WriteEndElement();
                        }
                        writer.WriteEndElement();
                    }
                    // Closes uitgangssituatie; the measure and variant categories follow as
                    // siblings of it.
                    writer.WriteEndElement();

                    // Lap de categorieën maatregel, variant1, variant2, variant3 af.
                    string[] Categorieen = new string[] { "maatregel", "variant1", "variant2", "variant3" };
                    // Index walks the four categories: 0 is the measure itself and 1 to 3 are the
                    // variants. For a variant, the flag Varianten[Index - 1] decides, so Index 2
                    // (variant2) reads Varianten[1]. Each category element is written even when it
                    // ends up empty.
                    for (int Index = 0; Index < Categorieen.Length; Index++)
                    {
                        writer.WriteStartElement(Categorieen[Index]);

                        // Bijbehorende soorten opties voor maatregel, variant1, variant2 en variant3.
                        if (Element.Maatregelen[3].Actief)
                        {
                            // The maatregel category (Index 0) is filled whenever measure 3 is
                            // active; a variant only when its own flag is also set. Measures 3, 4
                            // and 5 are paired with the primary, secondary and tertiary levels, so
                            // Maatregelen needs at least six entries.
                            if (Index.Equals(0) || Element.Maatregelen[3].Varianten[Index - 1])
                            {
                                if (Element.PrimaireOpties != null)
                                {
                                    writer.WriteStartElement("primair");
                                    // Waarden[Index] holds the option chosen for this category, so
                                    // Waarden needs four entries whose ElementType is set. The
                                    // option is written in the same layout as uitgangssituatie.
                                    writer.WriteAttributeString("omschrijving", Element.Maatregelen[3].Waarden[Index].ElementType.Omschrijving);
                                    writer.WriteAttributeString("toelichting", Element.Maatregelen[3].Waarden[Index].ElementType.Toelichting);
                                    writer.WriteAttributeString("categorie", Element.Maatregelen[3].Waarden[Index].ElementType.Categorie);

                                    foreach (Parameter Parameter in Element.Maatregelen[3].Waarden[Index].ElementType.Parameters)
                                    {
                                        writer.WriteStartElement("parameter");
                                        writer.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                                        writer.WriteAttributeString("code", Parameter.Naam);
                                        writer.WriteAttributeString("eenheid", Parameter.Eenheid);
                                        writer.WriteString(Parameter.Double);
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }
                            }
                        }
                        if (Element.Maatregelen[4].Actief)
                        {
                            // Measure 4 supplies the secondary level under the same activity and
                            // variant rules as measure 3.
                            if (Index.Equals(0) || Element.Maatregelen[4].Varianten[Index - 1])
                            {
                                if (Element.SecundaireOpties != null)
                                {
                                    writer.WriteStartElement("secundair");
                                    writer.WriteAttributeString("omschrijving", Element.Maatregelen[4].Waarden[Index].ElementType.Omschrijving);
                                    writer.WriteAttributeString("toelichting", Element.Maatregelen[4].Waarden[Index].ElementType.Toelichting);
                                    writer.WriteAttributeString("categorie", Element.Maatregelen[4].Waarden[Index].ElementType.Categorie);

                                    foreach (Parameter Parameter in Element.Maatregelen[4].Waarden[Index].ElementType.Parameters)
                                    {
                                        writer.WriteStartElement("parameter");
                                        writer.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                                        writer.WriteAttributeString("code", Parameter.Naam);
                                        writer.WriteAttributeString("eenheid", Parameter.Eenheid);
                                        writer.WriteString(Parameter.Double);
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }
                            }
                        }
                        if (Element.Maatregelen[5].Actief)
                        {
                            // Measure 5 supplies the tertiary level under the same rules.
                            if (Index.Equals(0) || Element.Maatregelen[5].Varianten[Index - 1])
                            {
                                if (Element.TertiaireOpties != null)
                                {
                                    writer.WriteStartElement("tertiair");
                                    writer.WriteAttributeString("omschrijving", Element.Maatregelen[5].Waarden[Index].ElementType.Omschrijving);
                                    writer.WriteAttributeString("toelichting", Element.Maatregelen[5].Waarden[Index].ElementType.Toelichting);
                                    writer.WriteAttributeString("categorie", Element.Maatregelen[5].Waarden[Index].ElementType.Categorie);

                                    foreach (Parameter Parameter in Element.Maatregelen[5].Waarden[Index].ElementType.Parameters)
                                    {
                                        writer.WriteStartElement("parameter");
                                        writer.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                                        writer.WriteAttributeString("code", Parameter.Naam);
                                        writer.WriteAttributeString("eenheid", Parameter.Eenheid);
                                        writer.WriteString(Parameter.Double);
                                        writer.WriteEndElement();
                                    }
                                    writer.WriteEndElement();
                                }
                            }
                        }
                        // Closes the category element for this Index.
                        writer.WriteEndElement();
                    }
                    // Closes the element node after its uitgangssituatie and all four categories.
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                #endregion

                // Opslaan van het bestand.
                writer.WriteEndElement();
                // WriteEndDocument closes anything still open, and leaving the using block flushes
                // and closes the file. Gewijzigd is reset only when no exception left the writing
                // code.
                writer.WriteEndDocument();
            }

            // Na opslaan is er geen sprake van gewijzigde gegevens.
            Gewijzigd = false;
        }

        /// <summary>
        /// Wanneer het bestand een naam heeft toegekend gekregen, word deze direct opgeslagen.
        /// Indien het bestand nog geen naam heeft, word er een naam gevraagd.
        /// </summary>
        private async void Opslaan(object sender, EventArgs e)
        {
            // Wanneer er nog geen bestandsnaam bekend is, vraag naar bestandsnaam.
            if (string.IsNullOrWhiteSpace(BestandNaam))
            {
                // The dialog result is handled in a ContinueWith continuation, which can run off
                // the UI thread, so the window title is set through Dispatcher.Invoke. Blank input
                // leaves BestandNaam unchanged, and the check below then skips saving.
                await DialogManager.ShowInputAsync(this, "PERCEEL OPSLAAN", "Geef een bestandsnaam op.").ContinueWith(Waarde =>
                    {
                        // In het ideale geval is de invoer niet leeg.
                        if (!string.IsNullOrWhiteSpace(Waarde.Result))
                        {
                            // The name is used as typed, becoming the file name with .perceel
                            // added when saving.
                            BestandNaam = Waarde.Result;

                            // The title shows the version number and the chosen project name in
                            // brackets.
                            Dispatcher.Invoke(() => Title = "perceeltool " + ViewModel.Instellingen.VersieNummer + " - effectiviteit maatregelen regenwater op eigen terrein [" + BestandNaam + "]"); 
                        }
                    });
            }

            // This runs on the UI thread after the awaited dialog and continuation have completed.
            // Without a name nothing is saved; a failed save is shown.
            if (!string.IsNullOrWhiteSpace(BestandNaam))
            {
                // Any exception from writing is caught and shown in a message. ShowMessage is not
                // awaited, and Gewijzigd stays set because GegevensOpslaan did not finish.
                try { GegevensOpslaan(); }
                catch (Exception Fout) { ShowMessage("PERCEEL OPSLAAN", Fout.Message).ConfigureAwait(false); }
            }
        }

        /// <summary>
        /// Voor het project opslaan in een ander bestand of een naam geven.
        /// </summary>
        private void OpslaanAls(object sender, EventArgs e)
        {
            // The current name is captured before the dialog, so the continuation can tell whether
            // the name changed and where the existing results are.
            string OudeNaam = BestandNaam;
            // The dialog is started without await, so the method returns at once and all later
            // work runs in the continuation, hence the Dispatcher.Invoke calls. The input field
            // starts with the current name.
            DialogManager.ShowInputAsync(this, "PERCEEL OPSLAAN", "Geef een bestandsnaam op.", new MetroDialogSettings() { DefaultText = BestandNaam }).ContinueWith(Waarde =>
                {
                    // In het ideale geval is de invoer niet leeg.
                    if (!string.IsNullOrWhiteSpace(Waarde.Result))
                    {
                        // BestandNaam changes here, before any copying, so the new name stays in
                        // effect even if the copy below throws.
                        BestandNaam = Waarde.Result;
                        Dispatcher.Invoke(() => Title = "perceeltool " + ViewModel.Instellingen.VersieNummer + " - effectiviteit maatregelen regenwater op eigen terrein [" + BestandNaam + "]"); 

                        // De resultaten gaan mee naar de nieuwe naam, zodat ResultatenVerwijderen ze daar
                        // vindt; het oude project houdt de zijne.
                        string RainToolsMap = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "RainTools");
                        try
                        {
                            // Results are copied only when the old project has a wijk subfolder
                            // under RainTools and the new name differs. With an unchanged name
                            // nothing is copied, and the save just rewrites the project file.
                            if (Directory.Exists(Path.Combine(RainToolsMap, OudeNaam, "wijk")) && !OudeNaam.Equals(BestandNaam))
                            {
                                // The whole result folder of the old project is copied, including
                                // wijk. The true argument overwrites files that already exist
                                // under the new name.
                                Microsoft.VisualBasic.FileIO.FileSystem.CopyDirectory(Path.Combine(RainToolsMap, OudeNaam), Path.Combine(RainToolsMap, BestandNaam), true);
                            }

                            // Saving happens only after non-empty input, on the UI thread, so the
                            // data is not read while it is edited. Cancelling or leaving the field
                            // blank writes nothing and keeps the old name. A failed save is shown.
                            Dispatcher.Invoke(() => GegevensOpslaan());
                        }
                        catch (Exception Fout)
                        {
                            // The error is shown on the UI thread. An exception during copying
                            // jumps past GegevensOpslaan, so nothing is saved in that case.
                            Dispatcher.Invoke(() => ShowMessage("PERCEEL OPSLAAN", Fout.Message).ConfigureAwait(false));
                        }
                    }
                });
        }

        /// <summary>
        /// Na een wijziging in een project met resultaten: onder een andere naam verder gaan
        /// (OpslaanAls, het oorspronkelijke project houdt zijn resultaten) of onder dezelfde naam
        /// opslaan (Opslaan, de bestaande resultaten vervallen).
        /// </summary>
        private void ProjectOpslaan(bool AndereNaam)
        {
            // Wordt aangeroepen vanuit het vervolg van een dialoog, buiten de UI-thread.
            Dispatcher.Invoke(() =>
            {
                if (AndereNaam)
                {
                    // The handler is called directly with this as sender. OpslaanAls returns
                    // before its dialog is answered, so this call does not wait for the save.
                    OpslaanAls(this, EventArgs.Empty);
                }
                else
                {
                    // When a name is already known, Opslaan saves within this call; otherwise it
                    // returns at the dialog and saves after the name has been entered.
                    Opslaan(this, EventArgs.Empty);
                }
            });
        }
    }
}
