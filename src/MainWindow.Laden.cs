/*
 * Runs once when the window has loaded. It puts the build date into the version label, reads the
 * "parameters" and "buien" folders when they exist, and then builds three grids in code.
 * OnderdelenGrid gets element sizes, parameters and area totals; GegevensGrid gets option
 * dropdowns plus discharge and overflow destinations for each element group; MaatregelenGrid gets
 * measure rows with a current value and three variants for each element. Every control is bound
 * two-way to view-model objects and raises handlers such as SimulatieWijziging. The "led" and
 * "ovl" parameters and destination lists made for GegevensGrid are read again by the
 * MaatregelenGrid bindings, so that order must stay. User verification runs last.
 */
using Microsoft.Maps.MapControl.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using NGif;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Perceel
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Handles the window's loaded event and does all of its work in sequence on the UI thread.
        /// Three grids are filled in a fixed order, each with its own row counter. The second and
        /// third grids depend on objects that the earlier steps add to the elements.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Assigned before the folder reads and grid building below, so Window already refers
            // to this instance while they run.
            Window = this;
            // titel van het scherm
            Version v = Assembly.GetEntryAssembly().GetName().Version;
            // Build counts whole days after the base day in the code and Revision counts
            // two-second steps. For example, Build 3 and Revision 900 give the base day plus 3
            // days and 1800 seconds, that is three days and thirty minutes later.
            DateTime appBuildDate = new DateTime(2000, 1, 1).Add(new TimeSpan(TimeSpan.TicksPerDay * v.Build + TimeSpan.TicksPerSecond * 2 * v.Revision)); // revision: seconden overgeslagen door short
            // Only the day, month and year are shown. They are put in parentheses after the
            // label's current text, so the text set in the markup is kept.
            VersieBericht.Content = VersieBericht.Content + " (" + appBuildDate.ToString("dd/MM/yyyy") + ")";
            // verificatie
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parameters")))
            {
                // The folder is looked up beside the executable through the AppDomain base
                // directory, not in the current working directory. If it exists, ParametersInlezen
                // runs before the buien folder is checked.
                ParametersInlezen();
            }
            else { ShowMessage("PARAMETERS INLEZEN", "Geen parameters gevonden, controleer uw installatie.", MessageDialogStyle.Affirmative).ConfigureAwait(false); }
            // As with the parameters folder, the else branch starts the message dialog but never
            // awaits it. Loading therefore goes on at once, and all grids are built even when a
            // folder is missing.
            if (Directory.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "buien")))
            {
                BuienInlezen();
            }
            else { ShowMessage("BUIEN INLEZEN", "Geen buien gevonden, controleer uw installatie.", MessageDialogStyle.Affirmative).ConfigureAwait(false); }
            // Runs after both folder checks, whether or not ParametersInlezen and BuienInlezen
            // were called.
            PlattegrondTekenen();
            ResultatenAanmaken();
            // Shared row counter for OnderdelenGrid. It keeps counting through group headers,
            // element rows and the summary block, so each control's Grid.SetRow must use its
            // current value.
            int row = 0;
            // Only groups whose Zichtbaar is true get a header and element rows here. Elements of
            // hidden groups get no rows in this grid, but they still count in the summary below.
            foreach (var groep in ViewModel.IndelingGroepen.Where(g => g.Zichtbaar))
            {
                // One fixed-height header row per visible group. Element rows below use 40 instead
                // of 35.
                OnderdelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                // header indeling
                Label header = new Label
                {
                    Content = groep.Omschrijving,
                    FontWeight = FontWeights.SemiBold,
                    VerticalContentAlignment = VerticalAlignment.Center,
                };
                // Column plan of this grid: 0 description, 1 length, 2 width, 3 area, 4 level, 5
                // option, 6 on/off switch.
                Grid.SetRow(header, row);
                Grid.SetColumn(header, 0);
                OnderdelenGrid.Children.Add(header);
                // A "voorziening" group gets the area header even without Oppervlak, because its
                // afv_opp parameter is shown as a read-only label in column 3 further down. It
                // does not get length and width headers.
                if (groep.Oppervlak || groep.Omschrijving.Equals("voorziening"))
                {
                    // header oppervlak
                    Label headerA = new Label
                    {
                        Content = "oppervlak (m²)",
                        FontWeight = FontWeights.SemiBold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                    };
                    Grid.SetRow(headerA, row);
                    Grid.SetColumn(headerA, 3);
                    OnderdelenGrid.Children.Add(headerA);
                    // Length and width headers only appear for groups with Oppervlak, which
                    // matches the text boxes that are made only when
                    // element.Groep.Indeling.Oppervlak is true.
                    if (groep.Oppervlak)
                    {
                        Label headerAL = new Label
                        {
                            Content = "lengte (m)",
                            FontWeight = FontWeights.SemiBold,
                            VerticalContentAlignment = VerticalAlignment.Center,
                        };
                        Grid.SetRow(headerAL, row);
                        Grid.SetColumn(headerAL, 1);
                        OnderdelenGrid.Children.Add(headerAL);
                        Label headerAB = new Label
                        {
                            Content = "breedte (m)",
                            FontWeight = FontWeights.SemiBold,
                            VerticalContentAlignment = VerticalAlignment.Center,
                        };
                        Grid.SetRow(headerAB, row);
                        Grid.SetColumn(headerAB, 2);
                        OnderdelenGrid.Children.Add(headerAB);
                    }
                }
                // Column 4 is where the parameter with index 1 lands, as computed from
                // IndexOf(parameter) + 3 below.
                if (groep.Peil)
                {
                    // header peil
                    Label headerP = new Label
                    {
                        Content = "peil (mmREF)",
                        FontWeight = FontWeights.SemiBold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                    };
                    Grid.SetRow(headerP, row);
                    Grid.SetColumn(headerP, 4);
                    OnderdelenGrid.Children.Add(headerP);
                }
                // Column 5 holds the option SplitButton that is made for elements whose Optie is
                // set.
                if (groep.Optie)
                {
                    // header opsplitsing
                    Label headerO = new Label
                    {
                        Content = "optie",
                        FontWeight = FontWeights.SemiBold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                    };
                    Grid.SetRow(headerO, row);
                    Grid.SetColumn(headerO, 5);
                    OnderdelenGrid.Children.Add(headerO);
                }
                // Moves past the header row, so the first element of the group starts on the next
                // row.
                row++;
                // Gegevens per indeling
                foreach (var element in ViewModel.Elementen.Where(x => x.Groep != null && x.Groep.Indeling == groep))
                {
                    //Binding
                    Binding selectActivation = new Binding
                    {
                        Source = element,
                        Path = new PropertyPath("Actief"),
                        ValidatesOnExceptions = true,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay
                    };
                    // Same source and path as selectActivation, but BooleanToVisibilityConverter
                    // maps true to Visible and false to Collapsed. Every input tied to it
                    // disappears while the element's Actief is false.
                    Binding visibilityActive = new Binding
                    {
                        Source = element,
                        Path = new PropertyPath("Actief"),
                        ValidatesOnExceptions = true,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay,
                        Converter = new BooleanToVisibilityConverter()
                    };
                    // Each element takes exactly one row of 40, even if only its description label
                    // is added.
                    OnderdelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40) });
                    // Added before the row's other controls. At equal ZIndex a Grid draws later
                    // children on top, so the grey band stays behind the inputs. It spans columns
                    // 0 to 6.
                    Border border = new Border
                    {

                        Margin = new Thickness(0, 2.5, 0, 2.5),
                        Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5")
                    };
                    Grid.SetRow(border, row);
                    Grid.SetColumnSpan(border, 7);
                    OnderdelenGrid.Children.Add(border);
                    // Only switchable elements get the toggle. For the others nothing in this grid
                    // changes Actief, so their inputs stay as visible as their current Actief
                    // allows.
                    if (element.Schakelbaar)
                    {
                        ToggleSwitch ts = new ToggleSwitch
                        {
                            Width = 65,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(0, 0, 5, 0)
                        };
                        // Binding first and handlers after. When the switch changes,
                        // SimulatieWijziging runs before element.ActiefWijzig, in the order they
                        // were added.
                        ts.SetBinding(ToggleSwitch.IsCheckedProperty, selectActivation);
                        ts.IsCheckedChanged += new EventHandler(SimulatieWijziging);
                        ts.IsCheckedChanged += new EventHandler(element.ActiefWijzig);
                        Grid.SetRow(ts, row);
                        Grid.SetColumn(ts, 6);
                        OnderdelenGrid.Children.Add(ts);
                    }
                    Label omschrijving = new Label
                    {
                        Content = element.Omschrijving,
                        VerticalContentAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(omschrijving, row);
                    Grid.SetColumn(omschrijving, 0);
                    OnderdelenGrid.Children.Add(omschrijving);
                    // Reads the same flag as groep.Oppervlak, because the loop only takes elements
                    // whose Groep.Indeling is this group.
                    if (element.Groep.Indeling.Oppervlak)
                    {
                        Binding lengte = new Binding
                        {
                            Source = element,
                            Path = new PropertyPath("Lengte"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        TextBox tbLengte = new TextBox
                        {
                            Height = 25,
                            Width = 60,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(5, 0, 5, 0),
                        };
                        // TextChanged fires on every change of Text, both from typing and from the
                        // binding writing Lengte into the box.
                        tbLengte.TextChanged += new TextChangedEventHandler(SimulatieWijziging);
                        tbLengte.SetBinding(VisibilityProperty, visibilityActive);
                        // With PropertyChanged as trigger each keystroke is written to Lengte.
                        // ValidatesOnExceptions turns a failed conversion or a setter exception
                        // into a validation error instead of an unhandled exception, and the
                        // source keeps its old value.
                        tbLengte.SetBinding(TextBox.TextProperty, lengte);
                        Grid.SetRow(tbLengte, row);
                        Grid.SetColumn(tbLengte, 1);
                        OnderdelenGrid.Children.Add(tbLengte);
                        Binding breedte = new Binding
                        {
                            Source = element,
                            Path = new PropertyPath("Breedte"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        TextBox tbBreedte = new TextBox
                        {
                            Height = 25,
                            Width = 60,
                            HorizontalAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(5, 0, 5, 0),
                        };
                        tbBreedte.TextChanged += new TextChangedEventHandler(SimulatieWijziging);
                        tbBreedte.SetBinding(VisibilityProperty, visibilityActive);
                        // Breedte is wired like Lengte: hidden with the element's Actief and
                        // written on each keystroke.
                        tbBreedte.SetBinding(TextBox.TextProperty, breedte);
                        Grid.SetRow(tbBreedte, row);
                        Grid.SetColumn(tbBreedte, 2);
                        OnderdelenGrid.Children.Add(tbBreedte);
                    }
                    if (element.Optie)
                    {
                        // The source is the first element in ViewModel.Elementen with Optie true,
                        // found once at build time, not necessarily this element. With several
                        // option elements, every option button also depends on that first
                        // element's Actief.
                        Binding groepActief = new Binding
                        {
                            Source = ViewModel.Elementen.Where(g => g.Optie == true).FirstOrDefault(),
                            Path = new PropertyPath("Actief"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        // Combines this element's Actief with the first option element's Actief
                        // through MultiBoolVisibilityConverter, in that order of child bindings.
                        MultiBinding visibiltyOptie = new MultiBinding
                        {
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new MultiBoolVisibilityConverter()
                        };
                        visibiltyOptie.Bindings.Add(selectActivation);
                        visibiltyOptie.Bindings.Add(groepActief);
                        Binding OptieWaarde = new Binding
                        {
                            Source = element,
                            Path = new PropertyPath("OptieWaarde"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        // The item list is OpritOpties on the view model itself, so every option
                        // button shows the same collection.
                        Binding OptieOpties = new Binding
                        {
                            Source = ViewModel,
                            Path = new PropertyPath("OpritOpties"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        SplitButton spOpties = new SplitButton
                        {
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(7.5, 0, 7.5, 0),
                        };
                        // Handler before bindings. SelectedItem is bound two-way to the element's
                        // OptieWaarde, so a chosen item is written straight back.
                        spOpties.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                        spOpties.SetBinding(VisibilityProperty, visibiltyOptie);
                        spOpties.SetBinding(ItemsControl.ItemsSourceProperty, OptieOpties);
                        spOpties.SetBinding(Selector.SelectedItemProperty, OptieWaarde);
                        Grid.SetRow(spOpties, row);
                        Grid.SetColumn(spOpties, 5);
                        OnderdelenGrid.Children.Add(spOpties);
                    }
                    // Looped by index because the index picks both the Fouten slot watched for
                    // errors and, through IndexOf, the column.
                    for (int i = 0; i < element.Parameters.Count; i++)
                    {
                        // parameters
                        var parameter = element.Parameters[i];
                        // Visible parameters get an editable text box. A hidden parameter only
                        // gets a read-only label in the one case below.
                        if (parameter.Zichtbaar)
                        {
                            Binding doubleWaarde = new Binding
                            {
                                Source = parameter,
                                Path = new PropertyPath("Double"),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            var bc = new BrushConverter();
                            // Red background that the trigger below applies when the matching
                            // error flag is set.
                            Setter bubbleOff = new Setter
                            {
                                Property = BackgroundProperty,
                                Value = (SolidColorBrush)bc.ConvertFrom("#DB535D")
                            };
                            // The path is fixed when the trigger is built, so each text box
                            // watches its own slot. For example, i = 1 gives "Fouten[1]" on this
                            // element. The element is set as Source, so the text box's own
                            // DataContext plays no part.
                            DataTrigger bubbleOffTrigger = new DataTrigger
                            {
                                Value = true,
                                Binding = new Binding($"Fouten[{i}]")
                                {
                                    Source = element,
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                }
                            };
                            bubbleOffTrigger.Setters.Add(bubbleOff);
                            // BasedOn keeps the MetroTextBox look, and only the error trigger is
                            // added. FindResource throws if that key cannot be found, which would
                            // stop the rest of the loading.
                            Style errorStyle = new Style
                            {
                                TargetType = typeof(TextBox),
                                BasedOn = (Style)FindResource("MetroTextBox")
                            };
                            errorStyle.Triggers.Clear();
                            errorStyle.Triggers.Add(bubbleOffTrigger);
                            TextBox tbParameter = new TextBox
                            {
                                Height = 25,
                                Width = 60,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(5, 0, 5, 0),
                            };
                            tbParameter.TextChanged += new TextChangedEventHandler(SimulatieWijziging);
                            tbParameter.SetBinding(VisibilityProperty, visibilityActive);
                            tbParameter.SetBinding(TextBox.TextProperty, doubleWaarde);
                            // Setting Style as a local value replaces any implicit TextBox style
                            // for this box.
                            tbParameter.Style = errorStyle;
                            Grid.SetRow(tbParameter, row);
                            // Parameter 0 goes to column 3 (area) and parameter 1 to column 4
                            // (level). Only these two indexes fall under those headers; index 2
                            // would reach column 5.
                            Grid.SetColumn(tbParameter, element.Parameters.IndexOf(parameter) + 3); // 3 en 4 (vanwege extra header voor openbaar geval peil)
                            OnderdelenGrid.Children.Add(tbParameter);
                        }
                        else if (parameter.Naam.Equals("afv_opp") && groep.Omschrijving.Equals("voorziening"))
                        {
                            // dit is het geval voor niet actieve indeling met oppervlak voorziening: het totaal aan niet actieve indelingen moet worden toegevoegd
                            Binding doubleWaarde = new Binding
                            {
                                Source = parameter,
                                Path = new PropertyPath("Double"),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            // For a hidden afv_opp in a "voorziening" group the value is only
                            // shown. No text box and no change handler are made for it.
                            Label lbParameter = new Label
                            {
                                VerticalContentAlignment = VerticalAlignment.Center,
                                Margin = new Thickness(5, 0, 0, 0)
                            };
                            // The label content follows the parameter's Double, so totals written
                            // there elsewhere show up without the user typing.
                            lbParameter.SetBinding(ContentProperty, doubleWaarde);
                            Grid.SetRow(lbParameter, row);
                            Grid.SetColumn(lbParameter, element.Parameters.IndexOf(parameter) + 3);
                            OnderdelenGrid.Children.Add(lbParameter);
                        }
                    }
                    // One row per element, whatever controls it got.
                    row++;
                }
            }
            // 3 kolommen: openbaar, privaat, openbaar+privaat
            OnderdelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
            // header indeling
            Label headerX = new Label
            {
                Content = "samengevat",
                FontWeight = FontWeights.SemiBold,
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            // The summary header continues at the row after the last element row.
            Grid.SetRow(headerX, row);
            Grid.SetColumn(headerX, 0);
            OnderdelenGrid.Children.Add(headerX);
            // header oppervlak
            Label headerXP = new Label
            {
                Content = "oppervlak (m²)",
                FontWeight = FontWeights.SemiBold,
                VerticalContentAlignment = VerticalAlignment.Center,
            };
            Grid.SetRow(headerXP, row);
            Grid.SetColumn(headerXP, 3);
            OnderdelenGrid.Children.Add(headerXP);
            // Moves past the summary header row.
            row++;
            // The list position decides the filter below: 0 takes public elements, 1 non-public
            // ones, 2 all of them.
            List<string> samengevatOmschrijvingen = new List<string>() { "openbaar", "particulier", "totaal" };
            for (int i = 0; i < samengevatOmschrijvingen.Count; i++)
            {
                // Summary rows are 35 high, unlike element rows of 40.
                OnderdelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                Border border = new Border
                {
                    Margin = new Thickness(0, 2.5, 0, 2.5),
                    Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5")
                };
                Grid.SetRow(border, row);
                // Spans 9 columns, while the element rows above span 7.
                Grid.SetColumnSpan(border, 9);
                OnderdelenGrid.Children.Add(border);
                Label omschrijving = new Label
                {
                    Content = samengevatOmschrijvingen[i],
                    VerticalContentAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(omschrijving, row);
                Grid.SetColumn(omschrijving, 0);
                OnderdelenGrid.Children.Add(omschrijving);
                // One MultiBinding per summary row. It gets one child binding for each matching
                // element, and DoubleAddConverter combines them.
                MultiBinding binding = new MultiBinding
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new DoubleAddConverter()
                };
                // Uses every element of ViewModel.Elementen whose group has Oppervlak, including
                // elements of groups hidden above and elements that are not Actief. Elements
                // without a Groep are skipped before Indeling is read.
                foreach (var el in ViewModel.Elementen.Where(x => x.Groep != null && x.Groep.Indeling.Oppervlak == true))
                {
                    // Parameters[0] is taken as the area, the same index that the element rows
                    // place under the area header. An element without parameters gives a binding
                    // error, not an exception.
                    Binding actief = new Binding
                    {
                        Source = el,
                        Path = new PropertyPath("Parameters[0].Double"),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    };
                    // For public elements A (120) and B (80) and private element C (50), row 0
                    // binds A and B, row 1 binds C, and row 2 binds all three.
                    if (i.Equals(0) && el.Openbaar) binding.Bindings.Add(actief);
                    if (i.Equals(1) && !el.Openbaar) binding.Bindings.Add(actief);
                    if (i.Equals(2)) binding.Bindings.Add(actief);
                }
                Label waarde = new Label
                {
                    Margin = new Thickness(5, 0, 0, 0),
                    VerticalContentAlignment = VerticalAlignment.Center,
                };
                // The label's content is the converter result and updates whenever any bound area
                // changes.
                waarde.SetBinding(ContentProperty, binding);
                Grid.SetRow(waarde, row);
                Grid.SetColumn(waarde, 3);
                OnderdelenGrid.Children.Add(waarde);
                row++;
            }
            // de element uitvouwbare onderdelen
            row = 0;
            // Row counter reset, because GegevensGrid starts at its own row 0. One header row and
            // then one row per element are added for each element group.
            foreach (var el in ViewModel.ElementGroepen)
            {
                // de verticale tabs in elk element horen per groep (en niet per element) te bestaan omdat anders het laatst uitgevouwen element als enige toch de onderste elementen binnen de groep toont
                MultiBinding multiGroep = new MultiBinding
                {
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                    Converter = new RijHoogteConverter(),
                };
                // uitgevouwen, met bindings
                multiGroep.Bindings.Add(new Binding { Source = true });
                // The header row height gets fixed true and 40 as its first two inputs, then the
                // Actief of every element in the group, and RijHoogteConverter turns them into a
                // height.
                multiGroep.Bindings.Add(new Binding { Source = 40 });
                // The elements are matched to this group by reference with ==, the same test used
                // for the element rows below.
                foreach (var groepElement in ViewModel.Elementen.Where(x => x.Groep == el))
                {
                    // dit is de binding naar uitvouwen van het element
                    multiGroep.Bindings.Add(new Binding
                    {
                        Source = groepElement,
                        Path = new PropertyPath("Actief"),
                        Mode = BindingMode.TwoWay,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
                }
                // The header row's height is bound instead of fixed, so it can change as elements
                // of the group switch Actief.
                RowDefinition rd = new RowDefinition();
                rd.SetBinding(RowDefinition.HeightProperty, multiGroep);
                GegevensGrid.RowDefinitions.Add(rd);
                Label label = new Label
                {
                    Content = el.Indeling.Omschrijving,
                    FontWeight = FontWeights.SemiBold,
                    VerticalContentAlignment = VerticalAlignment.Center
                };
                Grid.SetRow(label, row);
                Grid.SetColumn(label, 0);
                GegevensGrid.Children.Add(label);
                // Kolommen labels start at column 1. Entries 0, 1 and 2 then sit above the
                // primary, secondary and tertiary dropdowns in columns 1 to 3. A fourth entry
                // would share column 4 with the discharge header.
                int col = 1;
                foreach (var vb in el.Kolommen)
                {
                    Label kolom = new Label
                    {
                        Content = vb,
                        FontWeight = FontWeights.SemiBold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(2.5, 0, 2.5, 0),
                    };
                    Grid.SetRow(kolom, row);
                    Grid.SetColumn(kolom, col);
                    GegevensGrid.Children.Add(kolom);
                    col++;
                }
                // Column 4 header for groups with discharge destinations, above the discharge
                // dropdown or the "riool" label.
                if (el.Afvoer)
                {
                    Label label2 = new Label
                    {
                        Content = "afvoer naar",
                        FontWeight = FontWeights.SemiBold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(2.5, 0, 2.5, 0),
                    };
                    Grid.SetRow(label2, row);
                    Grid.SetColumn(label2, 4);
                    GegevensGrid.Children.Add(label2);
                }
                // Column 5 header with the group's own OverloopLabel text, above the overflow
                // dropdown.
                if (el.Overloop)
                {
                    Label labelOverloop = new Label
                    {
                        Content = el.OverloopLabel,
                        FontWeight = FontWeights.SemiBold,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        Margin = new Thickness(2.5, 0, 2.5, 0),
                    };
                    Grid.SetRow(labelOverloop, row);
                    Grid.SetColumn(labelOverloop, 5);
                    GegevensGrid.Children.Add(labelOverloop);
                }
                // Moves past the group header row.
                row++;
                foreach (var elGr in ViewModel.Elementen.Where(x => x.Groep == el))
                {
                    Binding selectActivation = new Binding
                    {
                        Source = elGr,
                        Path = new PropertyPath("Actief"),
                        ValidatesOnExceptions = true,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay
                    };
                    Binding visibility = new Binding
                    {
                        Source = elGr,
                        Path = new PropertyPath("Actief"),
                        ValidatesOnExceptions = true,
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay,
                        Converter = new BooleanToVisibilityConverter()
                    };
                    // An element row's height gets only its Actief and 40 as inputs, without the
                    // fixed true that the group header row has.
                    MultiBinding multi = new MultiBinding
                    {
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        Mode = BindingMode.TwoWay,
                        Converter = new RijHoogteConverter(),
                    };
                    multi.Bindings.Add(selectActivation);
                    multi.Bindings.Add(new Binding { Source = 40 });
                    RowDefinition rdGegevens = new RowDefinition();
                    rdGegevens.SetBinding(RowDefinition.HeightProperty, multi);
                    GegevensGrid.RowDefinitions.Add(rdGegevens);
                    // Spans columns 0 to 6 behind the element's controls, and is added before them
                    // so that it is drawn underneath.
                    Border border = new Border
                    {

                        Margin = new Thickness(0, 2.5, 0, 2.5),
                        Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5")
                    };
                    Grid.SetRow(border, row);
                    Grid.SetColumnSpan(border, 7);
                    GegevensGrid.Children.Add(border);
                    Label omschrijving = new Label
                    {
                        Content = elGr.Omschrijving,
                        VerticalContentAlignment = VerticalAlignment.Center
                    };
                    Grid.SetRow(omschrijving, row);
                    Grid.SetColumn(omschrijving, 0);
                    GegevensGrid.Children.Add(omschrijving);
                    // Each dropdown only exists when its list is not null, so an element can show
                    // any mix of columns 1 to 3.
                    if (elGr.PrimaireOpties != null)
                    {
                        Binding PrimOpties = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("PrimaireOpties"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Binding PrimOptie = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("PrimaireOptie"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        // The element's Fouten slots 2, 3 and 4 belong to the primary, secondary
                        // and tertiary dropdowns, slot 5 to discharge and slot 6 to overflow. The
                        // parameter text boxes read slots by their parameter index.
                        Setter bubbleOff = new Setter
                        {
                            Property = BackgroundProperty,
                            Value = (SolidColorBrush)new BrushConverter().ConvertFrom("#DB535D")
                        };
                        DataTrigger bubbleOffTrigger = new DataTrigger
                        {
                            Value = true,
                            Binding = new Binding($"Fouten[2]") { Source = elGr }
                        };
                        bubbleOffTrigger.Setters.Add(bubbleOff);
                        Style errorStyle = new Style
                        {
                            TargetType = typeof(SplitButton)
                        };
                        errorStyle.Triggers.Clear();
                        errorStyle.Triggers.Add(bubbleOffTrigger);
                        // Shows each item's Omschrijving. The item container style comes from this
                        // window's own Resources dictionary.
                        SplitButton sb = new SplitButton
                        {
                            DisplayMemberPath = "Omschrijving",
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(7.5, 0, 7.5, 0),
                            ItemContainerStyle = (Style)Resources["DropdownActief"],
                            Style = errorStyle
                        };
                        // SimulatieWijziging runs before OptieWijzigen for each selection change.
                        sb.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                        sb.SelectionChanged += new SelectionChangedEventHandler(OptieWijzigen);
                        sb.SetBinding(VisibilityProperty, visibility);
                        sb.SetBinding(ItemsControl.ItemsSourceProperty, PrimOpties);
                        // SelectedItem is bound two-way to PrimaireOptie. The stored value only
                        // shows as selected if it is equal to an item in PrimaireOpties.
                        sb.SetBinding(Selector.SelectedItemProperty, PrimOptie);
                        Grid.SetRow(sb, row);
                        Grid.SetColumn(sb, 1);
                        GegevensGrid.Children.Add(sb);
                    }
                    // Same set-up for the secondary list in column 2, with error slot 3.
                    if (elGr.SecundaireOpties != null)
                    {
                        Binding SecOpties = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("SecundaireOpties"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Binding SecOptie = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("SecundaireOptie"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Setter bubbleOff = new Setter
                        {
                            Property = BackgroundProperty,
                            Value = (SolidColorBrush)new BrushConverter().ConvertFrom("#DB535D")
                        };
                        DataTrigger bubbleOffTrigger = new DataTrigger
                        {
                            Value = true,
                            Binding = new Binding($"Fouten[3]") { Source = elGr }
                        };
                        bubbleOffTrigger.Setters.Add(bubbleOff);
                        Style errorStyle = new Style
                        {
                            TargetType = typeof(SplitButton)
                        };
                        errorStyle.Triggers.Clear();
                        errorStyle.Triggers.Add(bubbleOffTrigger);
                        SplitButton sb = new SplitButton
                        {
                            DisplayMemberPath = "Omschrijving",
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(7.5, 0, 7.5, 0),
                            ItemContainerStyle = (Style)Resources["DropdownActief"],
                            Style = errorStyle
                        };
                        sb.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                        sb.SelectionChanged += new SelectionChangedEventHandler(OptieWijzigen);
                        sb.SetBinding(VisibilityProperty, visibility);
                        sb.SetBinding(ItemsControl.ItemsSourceProperty, SecOpties);
                        sb.SetBinding(Selector.SelectedItemProperty, SecOptie);
                        Grid.SetRow(sb, row);
                        Grid.SetColumn(sb, 2);
                        GegevensGrid.Children.Add(sb);
                    }
                    // Same set-up for the tertiary list in column 3, with error slot 4.
                    if (elGr.TertiaireOpties != null)
                    {
                        Binding TertOpties = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("TertiaireOpties"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Binding TertOptie = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("TertiaireOptie"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Setter bubbleOff = new Setter
                        {
                            Property = BackgroundProperty,
                            Value = (SolidColorBrush)new BrushConverter().ConvertFrom("#DB535D")
                        };
                        DataTrigger bubbleOffTrigger = new DataTrigger
                        {
                            Value = true,
                            Binding = new Binding($"Fouten[4]") { Source = elGr }
                        };
                        bubbleOffTrigger.Setters.Add(bubbleOff);
                        Style errorStyle = new Style
                        {
                            TargetType = typeof(SplitButton)
                        };
                        errorStyle.Triggers.Clear();
                        errorStyle.Triggers.Add(bubbleOffTrigger);
                        SplitButton sb = new SplitButton
                        {
                            DisplayMemberPath = "Omschrijving",
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(7.5, 0, 7.5, 0),
                            ItemContainerStyle = (Style)Resources["DropdownActief"],
                            Style = errorStyle
                        };
                        sb.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                        sb.SelectionChanged += new SelectionChangedEventHandler(OptieWijzigen);
                        sb.SetBinding(VisibilityProperty, visibility);
                        sb.SetBinding(ItemsControl.ItemsSourceProperty, TertOpties);
                        sb.SetBinding(Selector.SelectedItemProperty, TertOptie);
                        Grid.SetRow(sb, row);
                        Grid.SetColumn(sb, 3);
                        GegevensGrid.Children.Add(sb);
                    }
                    // Both are needed: the group must have Afvoer and the element must list
                    // destination indexes. A "straat" element that fails this gets the fixed
                    // "riool" label instead.
                    if (elGr.Groep.Afvoer && elGr.AfvoerBestemmingen != null)
                    {
                        // persoonlijker: deze parameter wordt ad hoc aangemaakt, zodat de gekozen bestemming wordt onthouden, vanwege de soms op elkaar lijkende bestemmingen
                        Parameter afvoerBestemming = new Parameter() { Naam = "led", Int = 0 };
                        // Added on every load. Its Int is the selected index into AfvoerElementen,
                        // starting at 0, which selects the first entry. The measure rows later
                        // find it by the name "led".
                        elGr.Parameters.Add(afvoerBestemming);
                        // Adds one Bestemming for every element of ViewModel.Elementen, in the
                        // same order. A position in AfvoerElementen therefore equals a position in
                        // ViewModel.Elementen, and so does the stored Int.
                        foreach (var elem in ViewModel.Elementen)
                        {
                            bool actief = elem.Actief;
                            // For example, elem.Actief true, Maatregelen[0].Actief true and
                            // Waarden[0].Bool false give a destination with Actief true and
                            // ActiefMaatregel false. Every element must have Maatregelen[0] with
                            // Waarden[0].
                            if (elem.Maatregelen[0].Actief) actief = (bool)elem.Maatregelen[0].Waarden[0].Bool;
                            // AfvoerBestemmingen holds indexes into ViewModel.Elementen, compared
                            // with the element's position found by IndexOf.
                            if (elGr.AfvoerBestemmingen.Contains(ViewModel.Elementen.IndexOf(elem)))
                            {
                                // Actief and ActiefMaatregel are copied at this moment. No binding
                                // set up here keeps them in step with later changes.
                                elGr.AfvoerElementen.Add(new Bestemming
                                {
                                    Omschrijving = elem.Omschrijving,
                                    Actief = elem.Actief,
                                    // tweede actief
                                    ActiefMaatregel = actief
                                });
                            }
                            else
                            {
                                // A non-destination stays in the list as a disabled placeholder,
                                // so the positions stay aligned with ViewModel.Elementen.
                                elGr.AfvoerElementen.Add(new Bestemming
                                {
                                    Omschrijving = elem.Omschrijving,
                                    Actief = false,
                                    ActiefMaatregel = false
                                });
                            }
                        }
                        // BestemmingZichtbaarConverter gets this element's Actief first, then the
                        // Actief of each destination in ViewModel.Elementen order.
                        MultiBinding zichtbaarBinding = new MultiBinding
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new BestemmingZichtbaarConverter()
                        };
                        // het afvoergedeelte niet zichtbaar maken bij geen actief element
                        zichtbaarBinding.Bindings.Add(new Binding { Source = elGr, Path = new PropertyPath("Actief"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        foreach (var elem in ViewModel.Elementen)
                        {
                            if (elGr.AfvoerBestemmingen.Contains(ViewModel.Elementen.IndexOf(elem)))
                            {
                                zichtbaarBinding.Bindings.Add(new Binding { Source = elem, Path = new PropertyPath("Actief"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                            }
                        }
                        // The dropdown lists the full AfvoerElementen, placeholders included.
                        Binding OAfvoerElementen = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("AfvoerElementen"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        // Bound to the "led" parameter, so the choice is stored as a number on the
                        // element itself.
                        Binding AfvoerOphoging = new Binding
                        {
                            Source = afvoerBestemming,
                            Path = new PropertyPath("Int"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Setter bubbleOn = new Setter
                        {
                            Property = BackgroundProperty,
                            Value = (SolidColorBrush)new BrushConverter().ConvertFrom("#DB535D")
                        };
                        // Error slot 5 turns the discharge dropdown red.
                        DataTrigger bubbleOnTrigger = new DataTrigger
                        {
                            Value = true,
                            Binding = new Binding($"Fouten[5]") { Source = elGr }
                        };
                        bubbleOnTrigger.Setters.Add(bubbleOn);
                        Style errorStyle = new Style
                        {
                            TargetType = typeof(SplitButton)
                        };
                        errorStyle.Triggers.Clear();
                        errorStyle.Triggers.Add(bubbleOnTrigger);
                        SplitButton sb = new SplitButton
                        {
                            DisplayMemberPath = "Omschrijving",
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(7.5, 0, 7.5, 0),
                            ItemContainerStyle = (Style)Resources["DropdownActief"],
                            Style = errorStyle
                        };
                        // Three handlers run in order of adding: SimulatieWijziging,
                        // OptieWijzigen, then BestemmingWijzigen.
                        sb.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                        sb.SelectionChanged += new SelectionChangedEventHandler(OptieWijzigen);
                        sb.SelectionChanged += new SelectionChangedEventHandler(BestemmingWijzigen);
                        sb.SetBinding(VisibilityProperty, zichtbaarBinding);
                        sb.SetBinding(ItemsControl.ItemsSourceProperty, OAfvoerElementen);
                        // Bound by SelectedIndex rather than SelectedItem, so the choice is a
                        // position in ViewModel.Elementen. Two destinations with the same
                        // description stay apart this way.
                        sb.SetBinding(Selector.SelectedIndexProperty, AfvoerOphoging);
                        Grid.SetRow(sb, row);
                        Grid.SetColumn(sb, 4);
                        GegevensGrid.Children.Add(sb);
                    }
                    else if (elGr.Omschrijving.Equals("straat"))
                    {
                        // het enige wat riolen wel hebben (vaak meerdere) maar straten niet
                        Label label2 = new Label
                        {
                            Content = "riool",
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(5, 0, 0, 0),
                        };
                        // A fixed label in the discharge column, without any binding or handler.
                        Grid.SetRow(label2, row);
                        Grid.SetColumn(label2, 4);
                        GegevensGrid.Children.Add(label2);
                    }
                    // Unlike discharge there is no null check: for every element in a group with
                    // Overloop, OverloopBestemmingen must not be null, or Contains below throws.
                    if (elGr.Groep.Overloop)
                    {
                        // persoonlijker: deze parameter wordt ad hoc aangemaakt, zodat de gekozen bestemming wordt onthouden, vanwege de soms op elkaar lijkende bestemmingen
                        Parameter overloopBestemming = new Parameter() { Naam = "ovl", Int = 0 };
                        // Named "ovl". Its Int is the selected index into OverloopElementen, and
                        // the overflow measure row looks it up by that name.
                        elGr.Parameters.Add(overloopBestemming);
                        foreach (var elem in ViewModel.Elementen)
                        {
                            if (elGr.OverloopBestemmingen.Contains(ViewModel.Elementen.IndexOf(elem)))
                            {
                                // Overflow destinations are always marked Actief and
                                // ActiefMaatregel true, whatever the target element's state. This
                                // differs from the discharge list.
                                elGr.OverloopElementen.Add(new Bestemming
                                {
                                    Omschrijving = elem.Omschrijving,
                                    Actief = true,
                                    // tweede actief
                                    ActiefMaatregel = true
                                });
                            }
                            else
                            {
                                // Placeholder entries keep OverloopElementen aligned with
                                // ViewModel.Elementen, as with discharge.
                                elGr.OverloopElementen.Add(new Bestemming
                                {
                                    Omschrijving = elem.Omschrijving,
                                    Actief = false,
                                    ActiefMaatregel = false
                                });
                            }
                        }
                        Binding OOverloopElementen = new Binding
                        {
                            Source = elGr,
                            Path = new PropertyPath("OverloopElementen"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        // SelectedIndex is stored in the "ovl" parameter, starting at 0.
                        Binding OverloopOphoging = new Binding
                        {
                            Source = overloopBestemming,
                            Path = new PropertyPath("Int"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                        };
                        Setter bubbleOn = new Setter
                        {
                            Property = BackgroundProperty,
                            Value = (SolidColorBrush)new BrushConverter().ConvertFrom("#DB535D")
                        };
                        // Error slot 6 turns the overflow dropdown red.
                        DataTrigger bubbleOnTrigger = new DataTrigger
                        {
                            Value = true,
                            Binding = new Binding($"Fouten[6]") { Source = elGr }
                        };
                        bubbleOnTrigger.Setters.Add(bubbleOn);
                        Style errorStyle = new Style
                        {
                            TargetType = typeof(SplitButton)
                        };
                        errorStyle.Triggers.Clear();
                        errorStyle.Triggers.Add(bubbleOnTrigger);
                        SplitButton sb = new SplitButton
                        {
                            DisplayMemberPath = "Omschrijving",
                            Height = 25,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Left,
                            VerticalAlignment = VerticalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(7.5, 0, 7.5, 0),
                            ItemContainerStyle = (Style)Resources["DropdownActief"],
                            Style = errorStyle
                        };
                        // Same three handlers in the same order as the discharge dropdown.
                        sb.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                        sb.SelectionChanged += new SelectionChangedEventHandler(OptieWijzigen);
                        sb.SelectionChanged += new SelectionChangedEventHandler(BestemmingWijzigen);
                        // This is a substring test, so any description containing "dak" takes this
                        // branch. Visibility then combines the element's Actief with its
                        // TertiaireOptie mapped through TypeBoolConverter.
                        if (elGr.Omschrijving.Contains("dak"))
                        {
                            MultiBinding visibiltyOverloop = new MultiBinding { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new MultiBoolVisibilityConverter() };
                            visibiltyOverloop.Bindings.Add(new Binding { Source = elGr, Path = new PropertyPath("Actief"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                            visibiltyOverloop.Bindings.Add(new Binding { Source = elGr, Path = new PropertyPath("TertiaireOptie"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new TypeBoolConverter() });
                            sb.SetBinding(VisibilityProperty, visibiltyOverloop);
                        }
                        else
                        {
                            // All other overflow dropdowns follow only the element's Actief.
                            sb.SetBinding(VisibilityProperty, visibility);
                        }
                        sb.SetBinding(ItemsControl.ItemsSourceProperty, OOverloopElementen);
                        sb.SetBinding(Selector.SelectedIndexProperty, OverloopOphoging);
                        Grid.SetRow(sb, row);
                        // Column 5, under the header that shows the group's OverloopLabel.
                        Grid.SetColumn(sb, 5);
                        GegevensGrid.Children.Add(sb);
                    }
                    // dit was de laatste optie van het element max 6
                    row++;
                }
            }
            // leeg element aan het eind om de verticale tab onder de laatste optie op te vullen
            GegevensGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // A star row after the last filled row takes up the remaining height of
            // OnderdelenGrid, as it does for GegevensGrid.
            OnderdelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // maatregelen
            int row2 = 0;
            // Order of the measure grid: all OnderwaterElementen first, then the elements of each
            // group in ElementGroepen order. Elements whose group is not in ElementGroepen get no
            // measure rows.
            ObservableCollection<Element> mElementen = new ObservableCollection<Element>();
            foreach (var el in ViewModel.OnderwaterElementen)
            {
                mElementen.Add(el);
            }
            foreach (var el in ViewModel.ElementGroepen)
            {
                foreach (var elem in ViewModel.Elementen.Where(x => x.Groep == el))
                {
                    mElementen.Add(elem);
                }
            }
            // Starts as null, so the first element always gets a header. Later headers appear only
            // where the Indeling differs from the previous element's, so one Indeling that comes
            // back later gets a second header.
            IndelingGroep oudEl = null;
            foreach (Element element in mElementen)
            {
                //Binding
                Binding selectActivation = new Binding
                {
                    Source = element,
                    Path = new PropertyPath("Actief"),
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay
                };
                // The inverse of Actief. It enables the on/off measure checkbox of a switchable
                // element only while that element is not active.
                Binding opposedActivation = new Binding
                {
                    Source = element,
                    Path = new PropertyPath("Actief"),
                    ValidatesOnExceptions = true,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                    Converter = new BoolInverseConverter()
                };
                // headers worden ook handmatig toegevoegd bij de elementen boven
                if (!element.Groep.Indeling.Equals(oudEl))
                {
                    // Header rows are 35 high and span columns 0 and 1.
                    MaatregelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                    Label header = new Label
                    {
                        Content = element.Groep.Indeling.Omschrijving,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        FontWeight = FontWeights.SemiBold,
                    };
                    Grid.SetRow(header, row2);
                    Grid.SetColumn(header, 0);
                    Grid.SetColumnSpan(header, 2);
                    MaatregelenGrid.Children.Add(header);
                    row2++;
                    oudEl = element.Groep.Indeling;
                }
                // Reset per element: eersteRijAangemaakt marks the first row built, and aantalRijen counts the rows
                // built.
                bool eersteRijAangemaakt = false;
                // Counts the measure rows made for this element. It sets the backdrop row span and
                // decides whether a backdrop is drawn at all.
                int aantalRijen = 0;
                // Plain Uitvouwen value, combined with Actief further down to show the value
                // label.
                Binding uitvouwenBinding = new Binding
                {
                    Source = element,
                    Path = new PropertyPath("Uitvouwen"),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                };
                // Drives the text of the clickable label in column 0 through
                // UitvouwLabelConverter.
                Binding selOmschrijving = new Binding
                {
                    Source = element,
                    Path = new PropertyPath("Uitvouwen"),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                    Converter = new UitvouwLabelConverter(),
                };
                // Shows or hides most controls of the element's rows according to Uitvouwen
                // through BoolVisibilityConverter.
                Binding visibilityVis = new Binding
                {
                    Source = element,
                    Path = new PropertyPath("Uitvouwen"),
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Mode = BindingMode.TwoWay,
                    Converter = new BoolVisibilityConverter(),
                };
                // Eight measure slots, each flagged present or not: 0 on/off, 1 area, 2 level, 3
                // to 5 primary, secondary and tertiary options, 6 discharge, 7 overflow. The slot
                // number is also the index into element.Maatregelen.
                bool[] boollist = new bool[] { element.Schakelbaar, element.Groep.Indeling.Oppervlak, element.Groep.Indeling.Peil, element.PrimaireOpties != null, element.SecundaireOpties != null, element.TertiaireOpties != null, element.Groep.Afvoer, element.Groep.Overloop };
                // Kolommen[0], [1] and [2] are read for every element, even when its option lists
                // are null. Every group must therefore have at least three column labels.
                string[] stringlist = new string[] { "uit/aan", "oppervlak", "peil", element.Groep.Kolommen[0], element.Groep.Kolommen[1], element.Groep.Kolommen[2], "afvoer naar", element.Groep.OverloopLabel };
                // Property names on the element for the value label and dropdown lists. Slots 1
                // and 2 stay empty because their values come from named parameters instead.
                string[] stringlistb = new string[] { "Actief", string.Empty, string.Empty, "PrimaireOpties", "SecundaireOpties", "TertiaireOpties", "AfvoerElementen", "OverloopElementen" };
                // An overflow pipe always shows slots 1 and 2, relabelled. Further down they read
                // doorlaat_niveau and doorlaat_diameter instead of afv_opp and mvd_niv.
                if (element.Omschrijving.Equals("overloopleiding"))
                {
                    boollist[1] = true;
                    boollist[2] = true;
                    stringlist[1] = "instroompeil";
                    stringlist[2] = "diameter";
                }
                // A street gets no discharge measure row, even in a group with Afvoer.
                if (element.Omschrijving.Equals("straat"))
                {
                    boollist[6] = false;
                }
                // AchtergrondKleurConverter receives the Actief of every shown slot's measure, in
                // slot order, and colours both backdrops of the element.
                MultiBinding meerVis = new MultiBinding
                {
                    Mode = BindingMode.TwoWay,
                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                    Converter = new AchtergrondKleurConverter()
                };
                // Only flagged slots make a row, so the row count per element varies from 0 to 8.
                for (int waarde = 0; waarde < boollist.Count(); waarde++)
                {
                    if (boollist[waarde])
                    {
                        // Enumerable.ElementAt throws ArgumentOutOfRangeException when Maatregelen
                        // is shorter than the slot number, so an element showing slot 7 needs at
                        // least eight measures.
                        var maatregel = element.Maatregelen.ElementAt(waarde);
                        aantalRijen++;
                        // MaatregelMogelijkConverter gets the element's Actief, whether its on/off
                        // measure is active, and that measure's first Bool. For switchable
                        // elements it decides whether the slot checkboxes of slots 1 to 7 are
                        // enabled.
                        MultiBinding zichtbaarheidMaatregelKnop = new MultiBinding
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new MaatregelMogelijkConverter()
                        };
                        zichtbaarheidMaatregelKnop.Bindings.Add(new Binding { Source = element, Path = new PropertyPath("Actief"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        zichtbaarheidMaatregelKnop.Bindings.Add(new Binding { Source = element.Maatregelen[0], Path = new PropertyPath("Actief"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        zichtbaarheidMaatregelKnop.Bindings.Add(new Binding { Source = element.Maatregelen[0].Waarden[0], Path = new PropertyPath("Bool"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        // MaatregelZichtbaarConverter adds Uitvouwen to those three inputs, and
                        // decides whether the current-value editor of slots 1 to 7 is shown.
                        MultiBinding oZichtbaarheidMaatregelKnopMul = new MultiBinding
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new MaatregelZichtbaarConverter()
                        };
                        oZichtbaarheidMaatregelKnopMul.Bindings.Add(new Binding { Source = element, Path = new PropertyPath("Uitvouwen"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        oZichtbaarheidMaatregelKnopMul.Bindings.Add(new Binding { Source = element, Path = new PropertyPath("Actief"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        oZichtbaarheidMaatregelKnopMul.Bindings.Add(new Binding { Source = element.Maatregelen[0], Path = new PropertyPath("Actief"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        oZichtbaarheidMaatregelKnopMul.Bindings.Add(new Binding { Source = element.Maatregelen[0].Waarden[0], Path = new PropertyPath("Bool"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        // This measure's Actief is shared by the slot checkbox, the backdrop
                        // colour, and the enabled state of the slot's value and variant controls.
                        Binding actief = new Binding
                        {
                            Source = element.Maatregelen[waarde],
                            Path = new PropertyPath("Actief"),
                            ValidatesOnExceptions = true,
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay
                        };
                        meerVis.Bindings.Add(actief);
                        // Every row's height gets fixed true and 40 as inputs. Rows after the
                        // first also get Uitvouwen, so only they depend on expanding.
                        MultiBinding oRijHoogte = new MultiBinding
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new RijHoogteConverter(),
                        };
                        oRijHoogte.Bindings.Add(new Binding { Source = true });
                        oRijHoogte.Bindings.Add(new Binding { Source = 40 });
                        if (eersteRijAangemaakt)
                        {
                            oRijHoogte.Bindings.Add(new Binding { Source = element, Path = new PropertyPath("Uitvouwen"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                        }
                        else
                        {
                            // The first row made for the element also carries the two labels: the
                            // clickable expand label in column 0 and the description in column 1.
                            eersteRijAangemaakt = true;
                            // labels in de kolom column.index = 1
                            Label omschrijving = new Label
                            {
                                FontWeight = FontWeights.SemiBold,
                                VerticalContentAlignment = VerticalAlignment.Center
                            };
                            // A mouse press on this label calls element.UitvouwWijzigen. Its text
                            // follows Uitvouwen through the converter.
                            omschrijving.PreviewMouseDown += element.UitvouwWijzigen;
                            omschrijving.SetBinding(ContentProperty, selOmschrijving);
                            Grid.SetRow(omschrijving, row2);
                            Grid.SetColumn(omschrijving, 0);
                            MaatregelenGrid.Children.Add(omschrijving);
                            Label label = new Label
                            {
                                Content = element.Omschrijving,
                                VerticalContentAlignment = VerticalAlignment.Center
                            };
                            // A mouse press on the description calls element.OmschrijvingWijzigen.
                            label.PreviewMouseDown += element.OmschrijvingWijzigen;
                            Grid.SetRow(label, row2);
                            Grid.SetColumn(label, 1);
                            MaatregelenGrid.Children.Add(label);
                        }
                        // altijd kolom 2 (in alle vorige gevallen)
                        CheckBox cbV = new CheckBox
                        {
                            VerticalAlignment = VerticalAlignment.Center,
                            Margin = new Thickness(5, 0, 0, 0),
                        };
                        // Each checkbox change runs SimulatieWijziging, MaatregelSchakelen and
                        // MaatregelenWijzigen, in that order, for both checking and unchecking.
                        cbV.Checked += new RoutedEventHandler(SimulatieWijziging);
                        cbV.Checked += new RoutedEventHandler(MaatregelSchakelen);
                        cbV.Checked += new RoutedEventHandler(MaatregelenWijzigen);
                        cbV.Unchecked += new RoutedEventHandler(SimulatieWijziging);
                        cbV.Unchecked += new RoutedEventHandler(MaatregelSchakelen);
                        cbV.Unchecked += new RoutedEventHandler(MaatregelenWijzigen);
                        // Discharge and overflow slots also run BestemmingWijzigen after the other
                        // three.
                        if (waarde.Equals(6) || waarde.Equals(7))
                        {
                            cbV.Checked += new RoutedEventHandler(BestemmingWijzigen);
                            cbV.Unchecked += new RoutedEventHandler(BestemmingWijzigen);
                        }
                        cbV.SetBinding(VisibilityProperty, visibilityVis);
                        // The checkbox stays in step with this measure's Actief in both
                        // directions.
                        cbV.SetBinding(ToggleButton.IsCheckedProperty, actief);
                        Grid.SetRow(cbV, row2);
                        Grid.SetColumn(cbV, 2);
                        // The on/off slot also calls element.Ja or element.Nee. For switchable
                        // elements it is enabled only while the element is inactive, through the
                        // inverse binding.
                        if (waarde.Equals(0))
                        {
                            cbV.Checked += new RoutedEventHandler(element.Ja);
                            cbV.Unchecked += new RoutedEventHandler(element.Nee);
                            if (element.Schakelbaar) cbV.SetBinding(IsEnabledProperty, opposedActivation);
                        }
                        else if (element.Schakelbaar)
                        {
                            // For non-switchable elements IsEnabled gets no binding, so those
                            // checkboxes keep their default enabled state.
                            cbV.SetBinding(IsEnabledProperty, zichtbaarheidMaatregelKnop);
                        }
                        MaatregelenGrid.Children.Add(cbV);
                        // Column 3 shows the slot name from stringlist, for example "peil" for
                        // slot 2 or the group's first Kolommen label for slot 3.
                        Label lblV = new Label
                        {
                            Content = stringlist[waarde],
                            VerticalContentAlignment = VerticalAlignment.Center
                        };
                        lblV.SetBinding(VisibilityProperty, visibilityVis);
                        Grid.SetRow(lblV, row2);
                        Grid.SetColumn(lblV, 3);
                        MaatregelenGrid.Children.Add(lblV);
                        // Combines the element's Actief with Uitvouwen through
                        // MultiBoolVisibilityConverter.
                        MultiBinding o_lblV_vis = new MultiBinding
                        {
                            UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                            Mode = BindingMode.TwoWay,
                            Converter = new MultiBoolVisibilityConverter()
                        };
                        o_lblV_vis.Bindings.Add(selectActivation);
                        o_lblV_vis.Bindings.Add(uitvouwenBinding);
                        // kolom 4
                        Label lblVb = new Label
                        {
                            Margin = new Thickness(5, 0, 0, 0),
                            VerticalContentAlignment = VerticalAlignment.Center
                        };
                        // The on/off slot and all slots of non-switchable elements show the value
                        // label only on Uitvouwen. Other slots of switchable elements also need
                        // Actief.
                        if (waarde.Equals(0) || !element.Schakelbaar) { lblVb.SetBinding(VisibilityProperty, visibilityVis); } else { lblVb.SetBinding(VisibilityProperty, o_lblV_vis); };
                        Grid.SetRow(lblVb, row2);
                        Grid.SetColumn(lblVb, 4);
                        // Replaced in each branch below. Slots 0, 1–2, 6–7 and 3–5 each build
                        // their own binding.
                        Binding pathVb = new Binding();
                        if (waarde.Equals(0))
                        {
                            // Slot 0 shows the element's Actief as text through
                            // BoolStringConverter.
                            pathVb = new Binding
                            {
                                Source = element,
                                Path = new PropertyPath(stringlistb[waarde]),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                                Converter = new BoolStringConverter(),
                            };
                            lblVb.SetBinding(ContentProperty, pathVb);
                        }
                        else if (waarde.Equals(1) || waarde.Equals(2))
                        {
                            // Picks which named parameter the label shows. Slot 1 takes afv_opp,
                            // slot 2 mvd_niv, and an overflow pipe takes doorlaat_niveau and
                            // doorlaat_diameter.
                            string ps = string.Empty;
                            switch (waarde)
                            {
                                case 1:
                                    if (element.Omschrijving.Equals("overloopleiding"))
                                    {
                                        ps = "doorlaat_niveau";
                                    }
                                    else
                                    {
                                        ps = "afv_opp";
                                    }
                                    break;
                                case 2:
                                    if (element.Omschrijving.Equals("overloopleiding"))
                                    {
                                        ps = "doorlaat_diameter";
                                    }
                                    else
                                    {
                                        ps = "mvd_niv";
                                    }
                                    break;
                                default:
                                    break;
                            }
                            // FirstOrDefault returns null when the element has no parameter of
                            // that name.
                            pathVb = new Binding
                            {
                                Source = element.Parameters.Where(w => w.Naam == ps).FirstOrDefault(),
                                Path = new PropertyPath("Double"),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            lblVb.SetBinding(ContentProperty, pathVb);
                        }
                        else if (waarde.Equals(6) || waarde.Equals(7))
                        {
                            // OneWay because the label only displays the destination.
                            // SplitButtonConverter gets the stored index first and the destination
                            // list second.
                            MultiBinding maatregelMulti = new MultiBinding
                            {
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.OneWay,
                                Converter = new SplitButtonConverter(),
                            };
                            Binding oph = new Binding
                            {
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            switch (waarde)
                            {
                                case 6:
                                    // The "led" parameter exists only if GegevensGrid made it,
                                    // that is for elements with AfvoerBestemmingen. Without it,
                                    // FirstOrDefault returns null here.
                                    oph.Source = element.Parameters.Where(w => w.Naam == "led").FirstOrDefault();
                                    oph.Path = new PropertyPath("Int");
                                    break;
                                case 7:
                                    // "ovl" is made for every element of a group with Overloop, so
                                    // it exists whenever slot 7 is flagged.
                                    oph.Source = element.Parameters.Where(w => w.Naam == "ovl").FirstOrDefault();
                                    oph.Path = new PropertyPath("Int");
                                    break;
                                default:
                                    break;
                            }
                            maatregelMulti.Bindings.Add(oph);
                            // The second input is the full destination list, AfvoerElementen for
                            // slot 6 and OverloopElementen for slot 7.
                            pathVb = new Binding
                            {
                                Source = element,
                                Path = new PropertyPath(stringlistb[waarde]),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            maatregelMulti.Bindings.Add(pathVb);
                            lblVb.SetBinding(ContentProperty, maatregelMulti);
                        }
                        else
                        {
                            // Dropping the last character turns the list name into the chosen
                            // value's name. For example, "PrimaireOpties" becomes "PrimaireOptie",
                            // shown through OmschrijvingConverter.
                            pathVb = new Binding
                            {
                                Source = element,
                                Path = new PropertyPath(stringlistb[waarde].Substring(0, stringlistb[waarde].Length - 1)),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                                Converter = new OmschrijvingConverter(),
                            };
                            lblVb.SetBinding(ContentProperty, pathVb);
                        }
                        MaatregelenGrid.Children.Add(lblVb);
                        // Four value columns per slot. Index 0 is the current measure value and
                        // indexes 1 to 3 are the variants.
                        for (int i = 0; i < 4; i++)
                        {
                            // The path is set in the branch below, because it depends on the slot:
                            // Bool for on/off, Double for area and level, Int for destinations,
                            // ElementType for options.
                            Binding waardeBinding = new Binding
                            {
                                Source = element.Maatregelen[waarde],
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            // Variant i maps to Varianten[i - 1]. For example, i = 2 reads
                            // Varianten[1].
                            Binding variantBinding = new Binding
                            {
                                Source = element.Maatregelen[waarde],
                                Path = new PropertyPath($"Varianten[{i - 1}]"),
                                ValidatesOnExceptions = true,
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                            };
                            // Shows a variant editor only when the variant flag and Uitvouwen both
                            // allow it, as combined by MultiBoolVisibilityConverter.
                            MultiBinding variantZichtbaarBinding = new MultiBinding
                            {
                                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                Mode = BindingMode.TwoWay,
                                Converter = new MultiBoolVisibilityConverter()
                            };
                            variantZichtbaarBinding.Bindings.Add(variantBinding);
                            variantZichtbaarBinding.Bindings.Add(new Binding { Source = element, Path = new PropertyPath("Uitvouwen"), UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay });
                            // The on/off slot has no variants. Other slots get a variant checkbox
                            // for i from 1 to 3, enabled only while the slot's measure is active.
                            if (!waarde.Equals(0) && i > 0)
                            {
                                // verschillende variaties
                                CheckBox cb = new CheckBox
                                {
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Margin = new Thickness(5, 0, 0, 0),
                                };
                                // SimulatieWijziging runs first, then
                                // ElementActiefMaatregelVolledigMaken on checking or
                                // ElementActiefMaatregelNietVolledigMaken on unchecking.
                                cb.Checked += new RoutedEventHandler(SimulatieWijziging);
                                cb.Checked += new RoutedEventHandler(ElementActiefMaatregelVolledigMaken);
                                cb.Unchecked += new RoutedEventHandler(SimulatieWijziging);
                                cb.Unchecked += new RoutedEventHandler(ElementActiefMaatregelNietVolledigMaken);
                                cb.SetBinding(VisibilityProperty, visibilityVis);
                                cb.SetBinding(IsEnabledProperty, actief);
                                cb.SetBinding(ToggleButton.IsCheckedProperty, variantBinding);
                                Grid.SetRow(cb, row2);
                                // Variant checkboxes go in columns 7, 9 and 11 for i = 1, 2 and 3.
                                Grid.SetColumn(cb, 7 + (i - 1) * 2);
                                MaatregelenGrid.Children.Add(cb);
                            }
                            // The on/off slot only builds a control for i = 0: a switch in column
                            // 5 bound to the measure's first Bool.
                            if (waarde.Equals(0))
                            {
                                // openen en sluiten
                                if (i.Equals(0))
                                {
                                    waardeBinding.Path = new PropertyPath($"Waarden[{i}].Bool");
                                    ToggleSwitch ts = new ToggleSwitch
                                    {
                                        Width = 65,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        VerticalAlignment = VerticalAlignment.Center
                                    };
                                    if (i.Equals(0))
                                    {
                                        ts.SetBinding(VisibilityProperty, visibilityVis);
                                        Grid.SetColumn(ts, 5);
                                    }
                                    else
                                    {
                                        ts.SetBinding(VisibilityProperty, variantZichtbaarBinding);
                                        Grid.SetColumn(ts, 8 + (i - 1) * 2);
                                    }
                                    // MaatregelSchakelen, maatregel.MaatregelKlaar and
                                    // element.ActiefMaatregelKlaar are added before the binding.
                                    // SimulatieWijziging is added after it and runs last on each
                                    // change.
                                    ts.IsCheckedChanged += new EventHandler(MaatregelSchakelen);
                                    ts.IsCheckedChanged += new EventHandler(maatregel.MaatregelKlaar);
                                    ts.IsCheckedChanged += new EventHandler(element.ActiefMaatregelKlaar);
                                    ts.SetBinding(ToggleSwitch.IsCheckedProperty, waardeBinding);
                                    // The switch can only be used while the on/off measure's
                                    // Actief is true.
                                    ts.SetBinding(IsEnabledProperty, actief);
                                    ts.IsCheckedChanged += new EventHandler(SimulatieWijziging);
                                    Grid.SetRow(ts, row2);
                                    MaatregelenGrid.Children.Add(ts);
                                }
                            }
                            else if (waarde.Equals(1) || waarde.Equals(2))
                            {
                                // tekstinvoervelden
                                waardeBinding.Path = new PropertyPath($"Waarden[{i}].Double");
                                // validatie
                                var bc = new BrushConverter();
                                // Red background for the value box when the matching error flag of
                                // this measure is set.
                                Setter bubbleOff = new Setter
                                {
                                    Property = BackgroundProperty,
                                    Value = (SolidColorBrush)bc.ConvertFrom("#DB535D")
                                };
                                // Watches the measure's own Fouten, not the element's. The current
                                // value uses slot 0 and variants 1 to 3 use slots 1 to 3.
                                DataTrigger bubbleOffTrigger = new DataTrigger
                                {
                                    Value = true,
                                    Binding = new Binding($"Fouten[{i}]")
                                    {
                                        Source = element.Maatregelen[waarde]
                                    }
                                };
                                bubbleOffTrigger.Setters.Add(bubbleOff);
                                // Keeps the MetroTextBox look and adds only the error trigger.
                                // FindResource throws if the key is missing.
                                Style errorStyle = new Style
                                {
                                    TargetType = typeof(TextBox),
                                    BasedOn = (Style)FindResource("MetroTextBox")
                                };
                                errorStyle.Triggers.Clear();
                                errorStyle.Triggers.Add(bubbleOffTrigger);
                                TextBox tbox = new TextBox
                                {
                                    Height = 25,
                                    Width = 60,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    Margin = new Thickness(5, 0, 0, 0)
                                };
                                // The current value follows oZichtbaarheidMaatregelKnopMul, which
                                // takes expansion, activation and the on/off measure into account.
                                // Variant values follow variantZichtbaarBinding, the variant flag
                                // combined with Uitvouwen.
                                if (i.Equals(0))
                                {
                                    tbox.SetBinding(VisibilityProperty, oZichtbaarheidMaatregelKnopMul);
                                    Grid.SetColumn(tbox, 5);
                                }
                                else
                                {
                                    tbox.SetBinding(VisibilityProperty, variantZichtbaarBinding);
                                    // Variant values go in columns 8, 10 and 12 for i = 1, 2 and
                                    // 3, each to the right of its checkbox.
                                    Grid.SetColumn(tbox, 8 + (i - 1) * 2);
                                }
                                // Each keystroke runs SimulatieWijziging and then
                                // element.InputGewijzigd.
                                tbox.TextChanged += new TextChangedEventHandler(SimulatieWijziging);
                                tbox.TextChanged += new TextChangedEventHandler(element.InputGewijzigd);
                                tbox.SetBinding(IsEnabledProperty, actief);
                                // The text is written to the measure's Waarden[i].Double on every
                                // change. Failed conversions become validation errors.
                                tbox.SetBinding(TextBox.TextProperty, waardeBinding);
                                tbox.Style = errorStyle;
                                Grid.SetRow(tbox, row2);
                                MaatregelenGrid.Children.Add(tbox);
                            }
                            else
                            {
                                // droplijst
                                if (waarde.Equals(6) || waarde.Equals(7))
                                {
                                    // Destination slots store a position in the destination list,
                                    // the same indexing as ViewModel.Elementen.
                                    waardeBinding.Path = new PropertyPath($"Waarden[{i}].Int");
                                }
                                else
                                {
                                    // Option slots store the chosen item itself.
                                    waardeBinding.Path = new PropertyPath($"Waarden[{i}].ElementType");
                                }
                                // validatie
                                var bc = new BrushConverter();
                                // Red background when this measure's Fouten[i] is true, as for the
                                // text boxes.
                                Setter bubbleOff = new Setter
                                {
                                    Property = BackgroundProperty,
                                    Value = (SolidColorBrush)bc.ConvertFrom("#DB535D")
                                };
                                DataTrigger bubbleOffTrigger = new DataTrigger
                                {
                                    Value = true,
                                    Binding = new Binding($"Fouten[{i}]")
                                    {
                                        Source = element.Maatregelen[waarde]
                                    }
                                };
                                bubbleOffTrigger.Setters.Add(bubbleOff);
                                // Unlike the text boxes, this style is not based on a named
                                // resource.
                                Style errorStyle = new Style
                                {
                                    TargetType = typeof(SplitButton)
                                };
                                errorStyle.Triggers.Clear();
                                errorStyle.Triggers.Add(bubbleOffTrigger);
                                // The list comes from the element property named by stringlistb.
                                // For example, slot 6 uses AfvoerElementen, the list built in
                                // GegevensGrid.
                                Binding maatregelOpties = new Binding
                                {
                                    Source = element,
                                    Path = new PropertyPath(stringlistb[waarde]),
                                    ValidatesOnExceptions = true,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Mode = BindingMode.TwoWay,
                                };
                                // Items show their Omschrijving, as in GegevensGrid.
                                SplitButton sb = new SplitButton
                                {
                                    DisplayMemberPath = "Omschrijving",
                                    Height = 25,
                                    HorizontalAlignment = HorizontalAlignment.Stretch,
                                    HorizontalContentAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    Margin = new Thickness(5, 0, 5, 0),
                                };
                                if (i.Equals(0))
                                {
                                    // The current value follows the combined expansion, activation
                                    // and on/off test and sits in column 5. Variants follow the
                                    // variant flag and sit in columns 8, 10 and 12.
                                    sb.SetBinding(VisibilityProperty, oZichtbaarheidMaatregelKnopMul);
                                    Grid.SetColumn(sb, 5);
                                }
                                else
                                {
                                    sb.SetBinding(VisibilityProperty, variantZichtbaarBinding);
                                    Grid.SetColumn(sb, 8 + (i - 1) * 2);
                                }
                                // SimulatieWijziging runs before the measure's own
                                // MaatregelOptieGekozen.
                                sb.SelectionChanged += new SelectionChangedEventHandler(SimulatieWijziging);
                                sb.SelectionChanged += new SelectionChangedEventHandler(element.Maatregelen[waarde].MaatregelOptieGekozen);
                                sb.SetBinding(IsEnabledProperty, actief);
                                sb.SetBinding(ItemsControl.ItemsSourceProperty, maatregelOpties);
                                // Destination slots bind SelectedIndex, add BestemmingWijzigen and
                                // use the DropdownActiefMaatregel item style. Option slots bind
                                // SelectedItem with DropdownActief.
                                if (waarde.Equals(6) || waarde.Equals(7))
                                {
                                    sb.SelectionChanged += new SelectionChangedEventHandler(BestemmingWijzigen);
                                    sb.SetBinding(Selector.SelectedIndexProperty, waardeBinding);
                                    sb.ItemContainerStyle = (Style)Resources["DropdownActiefMaatregel"];
                                }
                                else
                                {
                                    sb.SetBinding(Selector.SelectedItemProperty, waardeBinding);
                                    sb.ItemContainerStyle = (Style)Resources["DropdownActief"];
                                }
                                sb.Style = errorStyle;
                                Grid.SetRow(sb, row2);
                                MaatregelenGrid.Children.Add(sb);
                            }
                        }
                        // One height-bound row per flagged slot. Its height follows oRijHoogte, so
                        // rows after the first react to Uitvouwen.
                        RowDefinition rdMaatregelen = new RowDefinition();
                        rdMaatregelen.SetBinding(RowDefinition.HeightProperty, oRijHoogte);
                        MaatregelenGrid.RowDefinitions.Add(rdMaatregelen);
                        row2++;
                    }
                }
                // An element without measure rows gets no backdrop: a row span of 0 is invalid.
                if (aantalRijen.Equals(0))
                {
                    continue;
                }
                // Coloured backdrop behind columns 0 to 5 of the element's block, its colour taken
                // from AchtergrondKleurConverter.
                Border mGrA = new Border
                {
                    Margin = new Thickness(0, 2.5, 0, 2.5),
                };
                mGrA.SetBinding(Border.BackgroundProperty, meerVis);
                // The backdrops are added after the controls, and a later child at equal ZIndex is
                // drawn on top. A ZIndex of -1 keeps them behind the controls.
                Panel.SetZIndex(mGrA, -1);
                // The backdrop borders start aantalRijen rows above the current row and span aantalRijen rows. aantalRijen
                // counts the measure rows just added for this element, so the colour covers
                // exactly that element's block.
                Grid.SetRow(mGrA, row2 - aantalRijen);
                // For example, with three measure rows and row2 now 12, the backdrop starts at row
                // 9 and covers rows 9, 10 and 11.
                Grid.SetRowSpan(mGrA, aantalRijen);
                Grid.SetColumnSpan(mGrA, 6);
                MaatregelenGrid.Children.Add(mGrA);
                Border mGrB = new Border
                {
                    Margin = new Thickness(0, 2.5, 0, 2.5),
                };
                mGrB.SetBinding(Border.BackgroundProperty, meerVis);
                Panel.SetZIndex(mGrB, -1);
                Grid.SetRow(mGrB, row2 - aantalRijen);
                Grid.SetRowSpan(mGrB, aantalRijen);
                // The second backdrop covers columns 7 to 12, where the variant checkboxes and
                // editors sit. Column 6 between the two stays uncovered.
                Grid.SetColumn(mGrB, 7);
                Grid.SetColumnSpan(mGrB, 6);
                MaatregelenGrid.Children.Add(mGrB);
                // A fixed grey band in column 4 behind the value label. It is added after mGrA at
                // the same ZIndex, so it is drawn above mGrA's colour in that column.
                Border mGrC = new Border
                {
                    Margin = new Thickness(0, 2.5, 0, 2.5),
                    Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#E5E5E5")
                };
                Panel.SetZIndex(mGrC, -1);
                Grid.SetRow(mGrC, row2 - aantalRijen);
                Grid.SetRowSpan(mGrC, aantalRijen);
                Grid.SetColumn(mGrC, 4);
                MaatregelenGrid.Children.Add(mGrC);
            }
            // A star row at the end takes up the remaining height of MaatregelenGrid.
            MaatregelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // standalone?
            if (!Standalone)
            {
                // When not standalone, a blank or whitespace-only stored email leads to
                // NieuweGebruiker. Any other value leads to ControleerGebruiker.
                if (string.IsNullOrWhiteSpace(Properties.Settings.Default.GebruikerEmail))
                {
                    NieuweGebruiker();
                }
                else
                {
                    ControleerGebruiker();
                }
            }
            else
            {
                // In standalone mode the saved user email is not checked, and
                // StandaloneVerificatie runs instead.
                StandaloneVerificatie();
            }
        }
    }
}
