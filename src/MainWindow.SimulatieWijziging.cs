/*
 * Loads element types and rain events from XML folders beside the executable, reacts to user edits
 * of the plot, and removes calculation results that those edits make outdated. SimulatieWijziging
 * is the shared change handler: it marks the project as changed, clears per-field error flags on
 * the edited element or measure, and sets ReeksenOud, BuienOud and VariantenOud to record which
 * results are stale. ResultatenVerwijderen later reads those flags, deletes matching result files
 * and in-memory results, then resets all three. The new, open and close handlers check Gewijzigd
 * before discarding the current plot, and two helpers show progress dialogs the user cannot
 * cancel.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Threading;
using System.Xml;
using Microsoft.Win32;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Http.Formatting;

namespace Perceel
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Vernieuwt de grafieken.
        /// </summary>
        private void GrafiekenTekenen()
        {
            // Each tab's content is redrawn through Dispatcher.Invoke, which runs the call on the
            // window's UI thread and waits for it; tabs without content are skipped.
            foreach (TabItem Tab in FunctionerenControl.Items)
            {
                Dispatcher.Invoke(() => 
                {
                    if (Tab.Content != null)
                        (Tab.Content as ResultaatTab).Tekenen();
                });
            }
        }

        /// <summary>
        /// Leest alle parameters uit de XML bestanden.
        /// </summary>
        private void ParametersInlezen()
        {
            // Every file in the parameters folder is read, whatever its extension; the file name
            // without extension becomes the Categorie of each element type it defines, which is
            // how elements find their options further down.
            DirectoryInfo Directory = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parameters"));

            foreach (FileInfo FileName in Directory.GetFiles())
            {
                XmlDocument XmlDocument = new XmlDocument();
                // With XmlResolver set to null, no external resources such as DTDs referenced by
                // the file are fetched while it loads.
                XmlDocument.XmlResolver = null;
                XmlDocument.Load(FileName.FullName);
                // The XPath selects every type element below a typen element anywhere in the
                // document, so one file can hold several types of the same category.
                foreach (XmlNode XmlType in XmlDocument.SelectNodes("//typen//type"))
                {
                    bool Actief = true;
                    // A missing actief attribute leaves Actief true; an unparsable one makes
                    // TryParse set it to false, so it is put back to true here. Only a literal
                    // true or false, in any case, changes the default.
                    if (XmlType.Attributes["actief"] != null && !bool.TryParse(XmlType.Attributes["actief"].Value, out Actief))
                        Actief = true;
                    // omschrijving and toelichting must exist: Attributes returns null for a
                    // missing attribute and reading Value then throws.
                    string Omschrijving = XmlType.Attributes["omschrijving"].Value;
                    string Toelichting = XmlType.Attributes["toelichting"].Value;

                    ObservableCollection<Parameter> Parameters = new ObservableCollection<Parameter>();
                    // Every child node of a type is taken as a parameter and must carry
                    // omschrijving, code and eenheid attributes.
                    foreach (XmlNode XmlParameter in XmlType.ChildNodes)
                    {
                        double Waarde;
                        // A value that fails to parse leaves Waarde at 0. The value is stored back
                        // in invariant form, so inner text 1.50 becomes "1.5" and text abc becomes
                        // "0".
                        double.TryParse(XmlParameter.InnerText, NumberStyles.Any, CultureInfo.InvariantCulture, out Waarde);
                        Parameters.Add(new Parameter { Omschrijving = XmlParameter.Attributes["omschrijving"].Value, Naam = XmlParameter.Attributes["code"].Value, Eenheid = XmlParameter.Attributes["eenheid"].Value, Double = Waarde.ToString(CultureInfo.InvariantCulture) });
                    }
                    ViewModel.ElementTypen.Add(new ElementType { Actief = Actief, Categorie = Path.GetFileNameWithoutExtension(FileName.FullName), Omschrijving = Omschrijving, Toelichting = Toelichting, Parameters = Parameters });
                }                
            }

            // Option lists are rebuilt only for visible elements and only for the categories they
            // name. The match with the file name is an exact, case-sensitive comparison, and
            // elements must already be loaded for this to have any effect.
            foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar))
            {                
                if (!string.IsNullOrWhiteSpace(Element.PrimaireCategorie))
                    Element.PrimaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where((Parameter) => Parameter.Categorie.Equals(Element.PrimaireCategorie)));
                if (!string.IsNullOrWhiteSpace(Element.SecundaireCategorie))
                    Element.SecundaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where((Parameter) => Parameter.Categorie.Equals(Element.SecundaireCategorie)));
                if (!string.IsNullOrWhiteSpace(Element.TertiaireCategorie))
                    Element.TertiaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where((Parameter) => Parameter.Categorie.Equals(Element.TertiaireCategorie)));
            }
            // Underwater elements get only a primary option list, and their visibility is not
            // checked.
            foreach (Element Element in ViewModel.OnderwaterElementen)
            {
                if (!string.IsNullOrWhiteSpace(Element.PrimaireCategorie))
                    Element.PrimaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where((Parameter) => Parameter.Categorie.Equals(Element.PrimaireCategorie)));
            }
        }

        /// <summary>
        /// Wanneer er aan een van de knoppen op het bemalingsgebied geklikt wordt.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BestemmingWijzigen(object sender, EventArgs e)
        {
            // Any click on the drainage area buttons simply redraws the destinations; sender and
            // arguments are not used.
            BestemmingenTekenen();
        }

        /// <summary>
        /// Wanneer een deel van het perceel is aangepast wordt gecontroleerd wat is aangepast en wat dat betekend voor het project en zijn resultaten.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private async void SimulatieWijziging(object sender, EventArgs e)
        {
            // Senders that are not controls count as loaded. For a control, IsLoaded alone is not
            // enough: a control with zero height, such as one inside a collapsed panel, also
            // counts as not loaded, so changes raised while it is built or hidden are not treated
            // as user edits.
            bool Loaded = true;
            if (sender is Control)
            {
                Loaded = (sender as Control).IsLoaded;
                if (!((sender as Control).ActualHeight > 0))
                    Loaded = false;
            }

            // Only the first edit after results exist asks the question, because Gewijzigd is set
            // at once and later edits skip this block until it is cleared. It is asked only when a
            // .temp file with the project's name exists in the projects folder.
            if (!Gewijzigd && !OpenenOverride && Loaded && Resultaten)
            {
                Gewijzigd = true;
                // Path.Combine with a single argument returns that argument unchanged.
                string ProjectenDirectory = Path.Combine(ViewModel.Instellingen.ProjectenDirectory);
                if(File.Exists(Path.Combine(ProjectenDirectory, BestandNaam + ".temp"))) {
                    MetroDialogSettings SaveDialogSettings = new MetroDialogSettings();
                    SaveDialogSettings.AffirmativeButtonText = "Ja";
                    SaveDialogSettings.NegativeButtonText = "Nee";
                    await DialogManager.ShowMessageAsync(this, "WIJZIGING GEGEVENS PERCEEL", "Let op bestaande resultaten worden verwijderd." + Environment.NewLine + Environment.NewLine + "Wilt u met dit project onder een andere naam verder gaan?", MessageDialogStyle.AffirmativeAndNegative, SaveDialogSettings).ContinueWith(async (Result) =>
                    {
                        // The answer is passed on to ProjectOpslaan: Nee gives false, Ja (continue
                        // under another name) gives true.
                        if (Result.Result.Equals(MessageDialogResult.Negative))
                        {
                            ProjectOpslaan(false);
                        }
                        else
                        {
                            ProjectOpslaan(true);
                        }
                    });
                }
            }

            // Every loaded change made outside file opening marks the project changed, whether or
            // not results exist.
            if(!OpenenOverride & Loaded)
            {
                Gewijzigd = true;
                // Outside the Maatregelen menu page all five variants are marked outdated; on that
                // page VariantenOud keeps whatever it held.
                if (!Menu.SelectedItem.Equals(Maatregelen)) {
                    VariantenOud = new List<bool>() { true, true, true, true, true };
                }
            }
            
            if (sender is TextBox)
            {
                // The text binding's resolved source is the Parameter object the box edits; boxes
                // bound to anything else skip the whole parameter handling.
                Parameter InputParameter = ((TextBox)sender).GetBindingExpression(TextBox.TextProperty).ResolvedSource as Parameter;
                if(InputParameter != null)
                {
                    // Each branch clears the error flag that belongs to the edited field, so its
                    // warning goes away once a value is entered.
                    if (InputParameter.Naam.Equals("afv_opp"))
                    {
                        // If no element owns this parameter, PassEl is null and there is no element
                        // to update.
                        Element PassEl = ViewModel.Elementen.Where((Element Parameter) => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                        if (PassEl != null)
                            PassEl.Fouten[0] = false;
                        // Lengte and Breedte are cleared only when the box has keyboard focus,
                        // that is when the user typed the area; updates made from code leave them
                        // in place.
                        if(PassEl != null && ((TextBox)sender).IsKeyboardFocused)
                        {
                            //Wanneer de afvoerende oppervlakte met de hand is aangepast worden de lengte en de breedte verwijderd.
                            PassEl.Lengte = string.Empty;
                            PassEl.Breedte = string.Empty;
                        }
                        // A change to a street or roof area recomputes the sewer area as the sum
                        // over every straat element and every element whose Omschrijving contains
                        // dak. For example roofs of 120 and 30 and a street of 80 give 230; a
                        // value that does not parse counts as 0.
                        if (PassEl != null && (PassEl.Omschrijving.Equals("straat") || PassEl.Omschrijving.Contains("dak")))
                        {
                            Element Riool = ViewModel.Elementen.Where((Element Parameter) => Parameter.Omschrijving.Equals("riool")).FirstOrDefault();
                            double TotaleOppervlakte = 0;
                            foreach (Element DakOfStraat in ViewModel.Elementen.Where((Element Parameter) => Parameter.Omschrijving.Equals("straat") || Parameter.Omschrijving.Contains("dak")))
                            {
                                double Oppervlakte;
                                double.TryParse(DakOfStraat.Parameters.Where((Parameter) => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Oppervlakte);
                                TotaleOppervlakte += Oppervlakte;
                            }
                            // The total is written back in invariant form into the afv_opp
                            // parameter of the first element named riool.
                            Riool.Parameters.Where((Parameter) => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double = TotaleOppervlakte.ToString(CultureInfo.InvariantCulture);
                        }
                    }
                    else if (InputParameter.Naam.Equals("mvd_niv"))
                    {
                        Element PassEl = ViewModel.Elementen.Where((Element Parameter) => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                        if (PassEl != null)
                            PassEl.Fouten[1] = false;
                    }
                    else if (InputParameter.Naam.Equals("doorlaat_niveau"))
                    {
                        // Both flow parameters belong to the underwater element at index 1, so its
                        // flags are cleared without looking up the owner.
                        ViewModel.OnderwaterElementen[1].Fouten[0] = false;
                    }
                    else if (InputParameter.Naam.Equals("doorlaat_diameter"))
                    {
                        ViewModel.OnderwaterElementen[1].Fouten[1] = false;
                    }
                    else if (InputParameter.Naam.Equals("referentie") || InputParameter.Naam.Equals("variant 1") || InputParameter.Naam.Equals("variant 2") || InputParameter.Naam.Equals("variant 3"))
                    {
                        //Wanneer een maatregel is aangepast wordt de bijbehorende fout verwijderd.
                        ObservableCollection<Element> AlleElementen = new ObservableCollection<Element>(ViewModel.Elementen);
                        // The copy adds the underwater element at index 1 so its measures are
                        // searched too, without changing ViewModel.Elementen itself.
                        AlleElementen.Add(ViewModel.OnderwaterElementen[1]);
                        foreach (Element Element in AlleElementen)
                        {
                            // The first measure whose values contain the edited parameter is its
                            // owner; the parameter name picks which of the four flags (referentie,
                            // variant 1 to 3) is cleared.
                            Maatregel Regel = Element.Maatregelen.Where((Maatregel Parameter) => Parameter.Waarden.Contains(InputParameter)).FirstOrDefault();
                            if (Regel != null)
                            {
                                switch (InputParameter.Naam)
                                {
                                    case "referentie":
                                        Regel.Fouten[0] = false;
                                        break;
                                    case "variant 1":
                                        Regel.Fouten[1] = false;
                                        break;
                                    case "variant 2":
                                        Regel.Fouten[2] = false;
                                        break;
                                    case "variant 3":
                                        Regel.Fouten[3] = false;
                                        break;
                                    default:
                                        break;
                                }
                                // This break leaves the foreach, not only the switch, so the
                                // search stops at the first element that owns the parameter.
                                break;
                            }
                        }
                    }
                    // Max_duur only makes rain event results outdated; any other parameter marks
                    // both series and event results. Nothing is marked while a file is being
                    // opened or before results exist.
                    if (!OpenenOverride & Loaded && Resultaten)
                    {
                        if (InputParameter.Naam.Equals("Max_duur"))
                        {
                            BuienOud = true;
                        }
                        else
                        {
                            ReeksenOud = true;
                            BuienOud = true;
                        }
                    }
                }
            }
            else if (sender is SplitButton)
            {
                // A split button may be bound through SelectedItem or, failing that,
                // SelectedIndex; when neither binding exists the parameter handling is skipped.
                BindingExpression OptieBindingExpression = ((SplitButton)sender).GetBindingExpression(Selector.SelectedItemProperty) ?? ((SplitButton)sender).GetBindingExpression(Selector.SelectedIndexProperty);
                if(OptieBindingExpression != null)
                {
                    Element OptieElement = OptieBindingExpression.ResolvedSource as Element;
                    if (OptieElement != null)
                    {
                        // The bound property name tells which of the element's three option
                        // choices changed, and each maps to its own position in Fouten.
                        switch (OptieBindingExpression.ResolvedSourcePropertyName)
                        {
                            case "PrimaireOptie":
                                OptieElement.Fouten[2] = false;
                                break;
                            case "SecundaireOptie":
                                OptieElement.Fouten[3] = false;
                                break;
                            case "TertiaireOptie":
                                OptieElement.Fouten[4] = false;
                                break;
                            default:
                                break;
                        }
                    }                    
                    else
                    {
                        // When the source is not an element it may be a parameter chosen from a
                        // list, such as led or ovl, or a measure value.
                        Parameter InputParameter = OptieBindingExpression.ResolvedSource as Parameter;
                        if (InputParameter != null)
                        {
                            if (InputParameter.Naam.Equals("led") || InputParameter.Naam.Equals("ovl"))
                            {
                                // The owning element is found the same way as in the text box
                                // path, by searching for the element whose Parameters contain this
                                // one.
                                Element PassEl = ViewModel.Elementen.Where((Element Parameter) => Parameter.Parameters.Contains(InputParameter)).FirstOrDefault();
                                switch (InputParameter.Naam)
                                {
                                    case "led":
                                        PassEl.Fouten[5] = false;
                                        break;
                                    case "ovl":
                                        PassEl.Fouten[6] = false;
                                        break;
                                    default:
                                        break;
                                }
                            }
                            else if (InputParameter.Naam.Equals("referentie") || InputParameter.Naam.Equals("variant 1") || InputParameter.Naam.Equals("variant 2") ||   InputParameter.Naam.Equals("variant 3"))
                            {
                                // Unlike the text box path, only ViewModel.Elementen is searched
                                // here, not the underwater element.
                                foreach (Element Element in ViewModel.Elementen)
                                {
                                    Maatregel Regel = Element.Maatregelen.Where((Maatregel Parameter) => Parameter.Waarden.Contains(InputParameter)).FirstOrDefault();
                                    if (Regel != null)
                                    {
                                        switch (InputParameter.Naam)
                                        {
                                            case "referentie":
                                                Regel.Fouten[0] = false;
                                                break;
                                            case "variant 1":
                                                Regel.Fouten[1] = false;
                                                break;
                                            case "variant 2":
                                                Regel.Fouten[2] = false;
                                                break;
                                            case "variant 3":
                                                Regel.Fouten[3] = false;
                                                break;
                                            default:
                                                break;
                                        }
                                        // Leaves the element loop after the first owner, as in the
                                        // text box path.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                    // A change of OptieWaarde calls PlattegrondSchakelen for each of the five
                    // indexes 0 to 4.
                    if (!OpenenOverride & Loaded && OptieBindingExpression.ResolvedSourcePropertyName.Equals("OptieWaarde"))
                    {
                        for (int i = 0; i < 5; i++)
                        {
                            PlattegrondSchakelen(null, i, true);
                        }
                    }
                }
                // Any loaded split button change after results exist marks both series and event
                // results outdated, even when its binding could not be resolved.
                if(!OpenenOverride & Loaded && Resultaten)
                {
                    ReeksenOud = true;
                    BuienOud = true;
                }
            }
            else if (sender is DatePicker)
            {
                // A changed date only makes the series results outdated.
                if (!OpenenOverride & Loaded && Resultaten)
                {
                    ReeksenOud = true;
                }
            }
            else if (sender is ToggleSwitch)
            {
                // Switches and check boxes make both kinds of results outdated.
                if (!OpenenOverride & Loaded && Resultaten)
                {
                    ReeksenOud = true;
                    BuienOud = true;
                }
            }
            else if (sender is CheckBox)
            {
                if (!OpenenOverride && Loaded && Resultaten)
                {
                    ReeksenOud = true;
                    BuienOud = true;
                }
            }
        }

        /// <summary>
        /// Controleert welke resultaten verwijderd moeten worden op basis van aanpassingen aan het perceel.
        /// </summary>
        private void ResultatenVerwijderen()
        {
            // Results live in ProjectenDirectory/RainTools/BestandNaam/wijk/ with one folder per
            // variant name from the list below.
            string ProjectDirectory = Path.Combine(Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "RainTools"), BestandNaam);
            // When event results are outdated the open cross-section window is closed and
            // released.
            if (Resultaten && BuienOud && Doorsnede != null)
            {
                Doorsnede.Close();
                Doorsnede = null;
            }

            bool ResultatenVerwijderd = false;
            // The order of this list fixes the index used in VariantenOud,
            // VariantenReeksResultaten and VariantenBuiResultaten: 0 is uitgangssituatie, 1
            // maatregel, 2 to 4 are variants 1 to 3.
            List<string> Varianten = new List<string>() { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" } ;
            if (Directory.Exists(ProjectDirectory))
            {
                foreach (string Variant in Varianten)
                {
                    string VariantPad = Path.Combine(ProjectDirectory, "wijk", Variant);
                    // Only folders of variants marked outdated are touched; ResultatenVerwijderd
                    // becomes true as soon as one such folder exists, even if no file in it ends
                    // up removed.
                    if (VariantenOud[Varianten.IndexOf(Variant)] && Directory.Exists(VariantPad))
                    {
                        ResultatenVerwijderd = true;
                        // With both kinds outdated the whole variant folder is removed at once and
                        // both result flags for that variant are cleared.
                        if (ReeksenOud && BuienOud)
                        {
                            Directory.Delete(VariantPad, true);
                            VariantenReeksResultaten[Varianten.IndexOf(Variant)] = false;
                            VariantenBuiResultaten[Varianten.IndexOf(Variant)] = false;
                        }
                        else
                        {
                            // Reached when at most one of ReeksenOud and BuienOud is set; with
                            // neither set, the folder is left as it is.
                            DirectoryInfo Directory = new DirectoryInfo(VariantPad);
                            foreach (FileInfo FileName in Directory.GetFiles())
                            {
                                // ReeksenOud takes precedence over BuienOud, and the variant's
                                // flag is cleared inside the file loop, so only if the folder
                                // contains at least one file.
                                if (ReeksenOud)
                                {
                                    //Verwijder de netwerk resultaten exclusief die van perceel bewerken.
                                    if (FileName.Name.Contains("r_") || FileName.Name.Contains("rks_") || FileName.Name.Contains("_r") || FileName.Name.Contains("reeks"))
                                        if (!FileName.Name.Contains("a_"))
                                            File.Delete(FileName.FullName);
                                    VariantenReeksResultaten[Varianten.IndexOf(Variant)] = false;
                                }
                                else if (BuienOud)
                                {
                                    //Verwijder resultaten van de perceel bewerken module bedoeld voor de bui waarden.
                                    if (FileName.Name.Contains("a_"))
                                        File.Delete(FileName.FullName);
                                    VariantenBuiResultaten[Varianten.IndexOf(Variant)] = false;
                                }
                            }
                        }
                    }
                }
            }

            //Wanneer er resultaten zijn verwijderd worden ook de resultaten en resutaat tabellen aangepast.
            if (ResultatenVerwijderd)
            {
                // Alle resultaten verwijderen die aewezig zijn.
                foreach (Resultaten Resultaat in ViewModel.ResultatenCollectie)
                {
                    // ResultatenCollectie holds one block of Buien.Count + 1 entries per variant:
                    // position 0 is the series result, later positions one per rain event. With 3
                    // events, index 9 lies in block 9 / 4 = 2 (variant 1) at position 9 % 4 = 1,
                    // an event result.
                    if (VariantenOud[(int)Math.Floor((double)(ViewModel.ResultatenCollectie.IndexOf(Resultaat) / (ViewModel.Buien.Count + 1)))])
                    {
                        bool ResultaatOud = false;
                        int Positie = ViewModel.ResultatenCollectie.IndexOf(Resultaat) % (ViewModel.Buien.Count + 1);
                        if (Positie.Equals(0))
                            ResultaatOud = ReeksenOud;
                        else
                            ResultaatOud = BuienOud;
                        if (ResultaatOud)
                        {
                            // Outdated results are emptied and their maxima reset rather than
                            // removed, so the collection's layout and the index arithmetic above
                            // stay valid.
                            Resultaat.Openbaar = new ObservableCollection<Resultaat>();
                            Resultaat.Particulier = new ObservableCollection<Resultaat>();
                            Resultaat.MaximumOpenbaar = 0;
                            Resultaat.MaximumParticulier = 0;
                        }
                    }
                }

                foreach (ResultaatTabel Tabel in ViewModel.ResultaatTabellen)
                {
                    // Table 0 holds series results and every later table event results, regardless
                    // of variant.
                    bool TabelOud = false;
                    int TabelIndex = ViewModel.ResultaatTabellen.IndexOf(Tabel);
                    if (TabelIndex.Equals(0))
                        TabelOud = ReeksenOud;
                    else
                        TabelOud = BuienOud;
                    if (TabelOud)
                    {
                        foreach (ResultaatTabelTijdstip Tijdstap in Tabel.Tijdstippen)
                        {
                            foreach (ResultaatTabelRij Rij in Tijdstap.Rijen)
                            {
                                for (int i = 0; i < 5; i++)
                                {
                                    // Columns 3 to 7 of each row are replaced by new empty
                                    // columns; columns 0 to 2 are kept.
                                    Rij.Kolommen[i + 3] = new ResultaatTabelKolom();
                                }
                            }
                        }
                    }
                }
                ResultaatTabellenUpdaten();

                // The overall Resultaten flag drops only when neither series nor event results
                // remain.
                if (ReeksenOud)
                    ReeksResultaten = false;
                if (BuienOud)
                    BuienResultaten = false;
                if (!ReeksResultaten && !BuienResultaten)
                    Resultaten = false;

                // The names of all outdated variants are joined with commas. The list is never
                // empty here, because ResultatenVerwijderd is only set for an outdated variant, so
                // cutting the last two characters removes the trailing comma and space.
                string Variantenlist = string.Empty;
                int VariantIndex = 0;
                foreach (bool Oud in VariantenOud)
                {
                    if (Oud)
                        Variantenlist += Varianten[VariantIndex] + ", ";
                    VariantIndex++;
                }
                // The message depends on which kinds were outdated; when neither was, no message
                // is shown.
                if (ReeksenOud && BuienOud)
                    ShowMessage("RESULTATEN", "De invoergegevens (" + Variantenlist.Substring(0, Variantenlist.Length - 2) + ") zijn gewijzigd, de bijbehorende resultaten zijn verwijderd.", MessageDialogStyle.Affirmative);
                else if (ReeksenOud)
                    ShowMessage("RESULTATEN", "De invoergegevens van de neerslagreeks zijn gewijzigd, de bijbehorende resultaten zijn verwijderd.", MessageDialogStyle.Affirmative);
                else if (BuienOud)
                    ShowMessage("RESULTATEN", "De invoergegevens van de buien gewijzigd, de bijbehorende resultaten zijn verwijderd.", MessageDialogStyle.Affirmative);
            }
            // All flags are reset whether or not anything was removed, so the next edit starts
            // with no outdated results marked.
            ReeksenOud = false;
            BuienOud = false;
            VariantenOud = new List<bool>() { false, false, false, false, false };
        }

        /// <summary>
        /// Leest alle buien in vanuit de XML bestanden.
        /// </summary>
        private void BuienInlezen()
        {
            // Each file in the buien folder becomes one rain event, numbered from Buien.Count + 1
            // upward in the order Directory.GetFiles returns them; the file name without extension
            // is its Code.
            foreach (string BuiPad in Directory.GetFiles(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "buien")))
            {
                XmlDocument XmlDocument = new XmlDocument();
                XmlDocument.XmlResolver = null;
                XmlDocument.Load(BuiPad);
                // Only the first bui element is read, and its naam, plaats, datum, lat, lng,
                // toelichting and versie attributes must exist.
                XmlNode Bui = XmlDocument.SelectSingleNode("//bui");

                ObservableCollection<BuiData> BuiTabel = new ObservableCollection<BuiData>();
                int Nummer = 0;
                string Naam = string.Empty;
                string Code = string.Empty;
                int RijNeerslag = 0;
                double Neerslag = 0;
                int NatteTijd = 0;
                int LeesTijd = 0;
                int VorigeTijd = 0;
                bool AlleenLezen = false;
                string Plaats = string.Empty;
                string Lat = string.Empty;
                string Lng = string.Empty;
                string Toelichting = string.Empty;
                int Versie = 0;
                DateTime DatumGewijzigd = new DateTime();

                Nummer = ViewModel.Buien.Count + 1;
                Naam = Bui.Attributes["naam"].Value;
                Code = Path.GetFileNameWithoutExtension(BuiPad);
                Plaats = Bui.Attributes["plaats"].Value;
                DateTime Datum;
                // A date that fails to parse leaves Datum at DateTime.MinValue; an empty date
                // attribute is stored as null further down.
                DateTime.TryParse(Bui.Attributes["datum"].Value, out Datum);
                Lat = Bui.Attributes["lat"].Value;
                Lng = Bui.Attributes["lng"].Value;
                Toelichting = Bui.Attributes["toelichting"].Value;
                int.TryParse(Bui.Attributes["versie"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out Versie);
                // datum_gewijzigd may be missing: reading Value then throws
                // NullReferenceException, which is caught so DatumGewijzigd keeps its default
                // value.
                try
                {
                    DateTime.TryParse(Bui.Attributes["datum_gewijzigd"].Value, out DatumGewijzigd);
                }
                catch (NullReferenceException)
                {
                }

                int I = 0;
                try
                {
                    // Each child node is a row with tijd and neerslag attributes. Reading stops at
                    // the first child without them, or without attributes at all such as a
                    // comment, because the exception is caught outside the loop; rows read so far
                    // are kept and the event is still added.
                    foreach (XmlNode BuiData in Bui)
                    {
                        // Only the first row is marked read-only.
                        if(I.Equals(0))
                            AlleenLezen = true;
                        else
                            AlleenLezen = false;

                        int.TryParse(BuiData.Attributes["tijd"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out LeesTijd);
                        // The neerslag attribute is read into the variable named RijNeerslag; all
                        // intensity and total calculations below use it as the rainfall amount.
                        int.TryParse(BuiData.Attributes["neerslag"].Value, NumberStyles.Any, CultureInfo.InvariantCulture, out RijNeerslag);


                        // With no previous row, the neerslag value is treated as an intensity and
                        // converted with the same /3.6*10 factor used below. This value is
                        // overwritten in every branch except when VorigeTijd > 0 and
                        // LeesTijd is not after it.
                        double Intensiteit = RijNeerslag / 3.6 * 10;
                        // Per row the amount is divided by 100 and by the minutes since the
                        // previous row, times 60, divided by 3.6 and times 10. Rows (5, 150), (10,
                        // 0), (15, 200) give intensities 50, 0 and about 66.67, a wet time of 10
                        // and running totals 1.5, 1.5 and 3.5.
                        if (VorigeTijd > 0)
                        {
                            if (LeesTijd - VorigeTijd > 0)
                            {
                                Intensiteit = RijNeerslag / 100d / (LeesTijd - VorigeTijd) * 60 / 3.6 * 10;
                                if (RijNeerslag > 0)
                                {
                                    // Only intervals that end in a row with rainfall count toward
                                    // the wet time.
                                    NatteTijd += LeesTijd - VorigeTijd;
                                }
                            }
                        }
                        else
                        {
                            // The first row, and any row following one at time 0, measures its
                            // interval from time 0; a row at time 0 itself gets intensity 0.
                            if(LeesTijd > 0)
                            {
                                Intensiteit = RijNeerslag / 100d / LeesTijd * 60 / 3.6 * 10;
                            }
                            else
                            {
                                Intensiteit = 0;
                            }
                            if (RijNeerslag > 0)
                            {
                                NatteTijd += LeesTijd;
                            }
                        }

                        // Neerslag accumulates the row amounts divided by 100; each row stores the
                        // running total and the event stores the final sum.
                        Neerslag += RijNeerslag / 100d;
                        BuiTabel.Add(new BuiData { Tijd = LeesTijd, Neerslag = RijNeerslag, NeerslagLSHa = Intensiteit, NeerslagCum = Neerslag, AlleenLezen = AlleenLezen });
                        VorigeTijd = LeesTijd;
                        I++;
                    }
                }
                catch (NullReferenceException)
                {
                }

                // An empty datum attribute gives the event no date; otherwise the parsed date is
                // used.
                if (string.IsNullOrWhiteSpace(Bui.Attributes["datum"].Value))
                {
                    ViewModel.Buien.Add(new Bui() { Nummer = Nummer, Naam = Naam, Code = Code, DatumGewijzigd = DatumGewijzigd, Plaats = Plaats, Datum = null, Lat = Lat, Lng = Lng, Toelichting = Toelichting, BuiTabel = BuiTabel, Neerslag = Neerslag, NatteTijd = NatteTijd, Versie = Versie });
                }
                else
                {
                    ViewModel.Buien.Add(new Bui() { Nummer = Nummer, Naam = Naam, Code = Code, DatumGewijzigd = DatumGewijzigd, Plaats = Plaats, Datum = Datum, Lat = Lat, Lng = Lng, Toelichting = Toelichting, BuiTabel = BuiTabel, Neerslag = Neerslag, NatteTijd = NatteTijd, Versie = Versie });
                }
            }
        }

        /// <summary>
        /// Opent een nieuw en lege perceelbestand.
        /// </summary>        
        private async void NieuwBestand(object sender, RoutedEventArgs e)
        {
            bool Doorgaan = true;
            // With unsaved changes the user must confirm first; Nee stops here and keeps the
            // current plot.
            if (Gewijzigd)
            {
                MetroDialogSettings QuitDialogSettings = new MetroDialogSettings();
                QuitDialogSettings.AffirmativeButtonText = "Ja";
                QuitDialogSettings.NegativeButtonText = "Nee";
                // ConfigureAwait(false) lets the rest continue off the UI thread, which is why the
                // default file is opened through Dispatcher.Invoke below.
                MessageDialogResult QuitResult = await DialogManager.ShowMessageAsync(this, "NIEUW PERCEEL", "Er zijn onopgeslagen wijzigingen in uw huidige perceel." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, QuitDialogSettings).ConfigureAwait(false);
                if (QuitResult.Equals(MessageDialogResult.Negative))
                {
                    Doorgaan = false;
                }
            }

            if (Doorgaan)
            {
                NieuwPerceel = true;
                // A new plot is the default.perceel file from the default folder beside the
                // executable, opened like any other file.
                string DefaultPad = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default", "default.perceel");

                Dispatcher.Invoke(() =>
                {
                    Openen(DefaultPad, true);
                });
            }
        }

        /// <summary>
        /// Opent een perceelbestand, wanneer huidige gegevens nog niet zijn opgeslagen wordt er een waarschuwing getoond.
        /// </summary>        
        private async void BestandOpenen(object sender, RoutedEventArgs e)
        {
            bool Doorgaan = true;
            if (Gewijzigd)
            {
                MetroDialogSettings QuitDialogSettings = new MetroDialogSettings();
                QuitDialogSettings.AffirmativeButtonText = "Ja";
                QuitDialogSettings.NegativeButtonText = "Nee";
                // ConfigureAwait(true) keeps the code below on the UI thread, which the file dialog needs.
                MessageDialogResult QuitResult = await DialogManager.ShowMessageAsync(this, "PERCEEL OPENEN", "Er zijn onopgeslagen wijzigingen in uw huidige perceel." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, QuitDialogSettings).ConfigureAwait(true);
                if (QuitResult.Equals(MessageDialogResult.Negative))
                {
                    Doorgaan = false;
                }
            }
            
            if (Doorgaan)
            {
                // The dialog starts in the projects folder and lists only .perceel files;
                // cancelling it leaves the current plot unchanged.
                OpenFileDialog openFileDialog = new OpenFileDialog
                {
                    InitialDirectory = ViewModel.Instellingen.ProjectenDirectory,
                    Filter = "Perceel|*.perceel"
                };
                bool? Result = openFileDialog.ShowDialog();
                if (Result == true)
                {
                    Dispatcher.Invoke(() =>
                    {
                        Openen(openFileDialog.FileName, true);
                    });
                }
            }
        }

        /// <summary>
        /// Sluit de perceeltool af, wanneer huidige gegevens nog niet zijn opgeslagen wordt er eerst een waarschuwing getoond.
        /// </summary>
        private async void Afsluiten(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Gewijzigd)
            {
                // Het sluiten wacht op het antwoord; bij "Ja" wordt opnieuw gesloten zonder waarschuwing.
                e.Cancel = true;
                MetroDialogSettings QuitDialogSettings = new MetroDialogSettings();
                QuitDialogSettings.AffirmativeButtonText = "Ja";
                QuitDialogSettings.NegativeButtonText = "Nee";
                MessageDialogResult QuitResult = await DialogManager.ShowMessageAsync(this, "PERCEELTOOL AFSLUITEN", "Er zijn onopgeslagen wijzigingen in uw huidige perceel." + Environment.NewLine + Environment.NewLine + "Wilt u toch afsluiten?", MessageDialogStyle.AffirmativeAndNegative, QuitDialogSettings);
                if (QuitResult.Equals(MessageDialogResult.Affirmative))
                {
                    // Clearing Gewijzigd first makes the Close call below re-enter this handler
                    // and go straight to the cleanup path.
                    Gewijzigd = false;
                    Close();
                }
                // Returning skips the cleanup, so after Nee the window stays open with its
                // stopwatch and cross-section window untouched.
                return;
            }

            // De animatie stoppen en de doorsnede sluiten, anders blijft de applicatie open.
            Stopwatch.Stop();
            if (Doorsnede != null)
            {
                Doorsnede.Close();
                Doorsnede = null;
            }

            // De tellers voor SessiesUploaden bewaren.
            Properties.Settings.Default.Save();
        }

        #region Laden van berekeningen

        /// <summary>
        /// Sets the window's shared dialog options to the theme colour scheme and shows a progress
        /// dialog without a cancel button; the caller receives the controller to update and close
        /// it. The scheme stays set for later dialogs using MetroDialogOptions.
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await this.ShowProgressAsync(title, message, false, this.MetroDialogOptions);
        }

        /// <summary>
        /// Same as ShowProgressMessage but with the accented colour scheme, which likewise remains
        /// on the shared options afterwards.
        /// </summary>
        public async Task<ProgressDialogController> ShowProgressMessageAlt(string title, string message, MessageDialogStyle dialogStyle = MessageDialogStyle.Affirmative)
        {
            this.MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Accented;
            return await this.ShowProgressAsync(title, message, false, this.MetroDialogOptions);
        }

        #endregion
    }
}
