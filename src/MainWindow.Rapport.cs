/*
 * Builds the report view from the ViewModel in two passes: per-group overview tables, then a table
 * of measures. The first pass fills seven fixed grids, one per ElementGroep matched by position,
 * with a header row and one row per visible element. Each cell in that row is data-bound to an
 * element parameter or a chosen option. The second pass gathers underwater elements and all
 * grouped elements, and gives each element with an active, applicable measure a coloured block in
 * RapportMaatregelenGrid. That block shows the baseline value, the measure value and up to three
 * variant values. Each pass clears its grids before filling them, so a rebuild replaces the old
 * content instead of adding to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Resources;
using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Media.Animation;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Maps.MapControl.WPF;
using MahApps.Metro.Controls;

namespace Perceel
{
    public partial class MainWindow : MetroWindow
    {
        #region
        /// <summary>
        /// Rebuilds both report sections and then refreshes the result tables. Cell contents are
        /// WPF bindings rather than copied values, so the labels read the current property values
        /// of the bound objects.
        /// </summary>
        private void RapportAanmaken()
        {
            // The position in this list decides which grid a group goes to: the first entry of
            // ViewModel.ElementGroepen fills DakGegevensGrid, the second VerhardGegevensGrid, and
            // so on. Reordering either list changes the mapping, and an eighth group would index
            // past the end.
            List<Grid> GroepOverzichtGrids = new List<Grid>() { DakGegevensGrid, VerhardGegevensGrid, OnverhardGegevensGrid, GrindGegevensGrid, InfiltrerenGegevensGrid, BenuttenGegevensGrid, RioolGegevensGrid };

            foreach (ElementGroep Groep in ViewModel.ElementGroepen)
            {
                // Counter is the grid row being written. Row 0 is the header, and each visible
                // element then takes the next row.
                int Counter = 0;
                Grid TargetGrid = GroepOverzichtGrids[ViewModel.ElementGroepen.IndexOf(Groep)];

                // Clearing children and rows first keeps repeated calls from stacking old labels
                // and rows under the new ones.
                TargetGrid.Children.Clear();
                TargetGrid.RowDefinitions.Clear();

                // Header row of fixed height 35. The element rows added below are 40 high.
                TargetGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });

                Label Label1 = new Label() { Content = "omschrijving", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                Grid.SetRow(Label1, Counter);
                Grid.SetColumn(Label1, 0);
                TargetGrid.Children.Add(Label1);

                // The surface column header also appears for the "riool" group, even when its
                // layout flag is off, because that group's afv_opp value is always shown below.
                if (Groep.Indeling.Oppervlak || Groep.Omschrijving.Equals("riool"))
                {
                    Label Label2 = new Label() { Content = "oppervlak (m²)", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                    Grid.SetRow(Label2, Counter);
                    Grid.SetColumn(Label2, 1);
                    TargetGrid.Children.Add(Label2);
                }

                if (Groep.Indeling.Peil)
                {
                    Label Label3 = new Label() { Content = "peil (mmREF)", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                    Grid.SetRow(Label3, Counter);
                    Grid.SetColumn(Label3, 2);
                    TargetGrid.Children.Add(Label3);
                }

                // Extra column headers come from Groep.Kolommen and start at column 3. The first
                // three therefore sit above the primary, secondary and tertiary option columns 3,
                // 4 and 5 filled per element below.
                int i = 3; foreach (string Omschrijving in Groep.Kolommen) { Label Label4 = new Label() { Content = Omschrijving, FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center }; Grid.SetRow(Label4, Counter); Grid.SetColumn(Label4, i); TargetGrid.Children.Add(Label4); i++; }

                // Column 6 holds the discharge destination, filled per element only when the group
                // has Afvoer set.
                if (Groep.Afvoer)
                {
                    Label LabelA = new Label() { Content = "afvoer naar", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                    Grid.SetRow(LabelA, Counter);
                    Grid.SetColumn(LabelA, 6);
                    TargetGrid.Children.Add(LabelA);
                }

                // Column 7 holds the overflow destination, and its header text comes from the
                // group's OverloopLabel.
                if (Groep.Overloop)
                {
                    Label LabelB = new Label() { Content = Groep.OverloopLabel, FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                    Grid.SetRow(LabelB, Counter);
                    Grid.SetColumn(LabelB, 7);
                    TargetGrid.Children.Add(LabelB);
                }

                // Moves past the header so the first element lands in row 1. At each placement
                // Counter equals RowDefinitions.Count - 1 once the element's row has been added.
                Counter++;
                // Only elements marked Zichtbaar and belonging to this group get a row, in the
                // order they appear in ViewModel.Elementen.
                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar && Parameter.Groep.Equals(Groep)))
                {
                    // One Actief-to-Visibility binding is shared by every value cell of the
                    // element. When the element is inactive its values collapse while its
                    // description in column 0 stays.
                    Binding ZichtbaarBinding = new Binding { Source = Element, Path = new PropertyPath("Actief"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new BooleanToVisibilityConverter() };

                    // A row is added per element before its labels are placed, so the row index
                    // Counter always exists.
                    TargetGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(40) });
                    Label Label5 = new Label() { Content = Element.Omschrijving, VerticalContentAlignment = VerticalAlignment.Center };
                    Grid.SetRow(Label5, Counter);
                    Grid.SetColumn(Label5, 0);
                    TargetGrid.Children.Add(Label5);

                    foreach (Parameter SubParameter in Element.Parameters)
                    {
                        // && binds tighter than ||. A parameter is shown if it is Zichtbaar, or if
                        // it is named afv_opp while the group is "riool".
                        if (SubParameter.Zichtbaar || SubParameter.Naam.Equals("afv_opp") && Groep.Omschrijving.Equals("riool"))
                        {
                            Binding WaardeBinding = new Binding { Source = SubParameter, Path = new PropertyPath("Double"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                            Label Label6 = new Label() { Height = 25, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                            Label6.SetBinding(VisibilityProperty, ZichtbaarBinding);
                            Label6.SetBinding(ContentProperty, WaardeBinding);
                            Grid.SetRow(Label6, Counter);
                            // The column follows the parameter's position in Element.Parameters.
                            // Parameter 0 goes to column 1 (surface) and parameter 1 to column 2
                            // (level), so the order of the parameter list must match the header
                            // columns.
                            Grid.SetColumn(Label6, Element.Parameters.IndexOf(SubParameter) + 1);
                            TargetGrid.Children.Add(Label6);
                        }
                    }

                    // Each option cell appears only when the element has that option list. The
                    // cell shows the chosen option through OmschrijvingConverter.
                    if (Element.PrimaireOpties != null)
                    {
                        Binding Binding1 = new Binding { Source = Element, Path = new PropertyPath("PrimaireOptie"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new OmschrijvingConverter() };
                        Label Label7 = new Label() { Height = 25, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                        Label7.SetBinding(VisibilityProperty, ZichtbaarBinding);
                        Label7.SetBinding(ContentProperty, Binding1);
                        Grid.SetRow(Label7, Counter);
                        Grid.SetColumn(Label7, 3);
                        TargetGrid.Children.Add(Label7);
                    }

                    if (Element.SecundaireOpties != null)
                    {
                        Binding Binding2 = new Binding { Source = Element, Path = new PropertyPath("SecundaireOptie"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new OmschrijvingConverter() };
                        Label Label8 = new Label() { Height = 25, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                        Label8.SetBinding(VisibilityProperty, ZichtbaarBinding);
                        Label8.SetBinding(ContentProperty, Binding2);
                        Grid.SetRow(Label8, Counter);
                        Grid.SetColumn(Label8, 4);
                        TargetGrid.Children.Add(Label8);
                    }

                    if (Element.TertiaireOpties != null)
                    {
                        Binding Binding3 = new Binding { Source = Element, Path = new PropertyPath("TertiaireOptie"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new OmschrijvingConverter() };
                        Label Label9 = new Label() { Height = 25, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                        Label9.SetBinding(VisibilityProperty, ZichtbaarBinding);
                        Label9.SetBinding(ContentProperty, Binding3);
                        Grid.SetRow(Label9, Counter);
                        Grid.SetColumn(Label9, 5);
                        TargetGrid.Children.Add(Label9);
                    }

                    // The discharge cell combines the "led" parameter's Int with the element's
                    // AfvoerElementen list through SplitButtonConverter, so the shown text depends
                    // on both. The MultiBinding is OneWay, so the label only displays.
                    if (Element.Groep.Afvoer && Element.AfvoerBestemmingen != null)
                    {
                        // FirstOrDefault gives null when the element has no parameter named "led".
                        Parameter BestemmingElement = Element.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault();
                        MultiBinding BestemmingBinding = new MultiBinding { ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWay, Converter = new SplitButtonConverter() };
                        Binding BestemmingIntBinding = new Binding { Source = BestemmingElement, Path = new PropertyPath("Int"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                        BestemmingBinding.Bindings.Add(BestemmingIntBinding);
                        Binding BestemmingElementenBinding = new Binding { Source = Element, Path = new PropertyPath("AfvoerElementen"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                        BestemmingBinding.Bindings.Add(BestemmingElementenBinding);
                        Label Label10 = new Label() { Height = 25, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                        Label10.SetBinding(VisibilityProperty, ZichtbaarBinding);
                        Label10.SetBinding(ContentProperty, BestemmingBinding);
                        Grid.SetRow(Label10, Counter);
                        Grid.SetColumn(Label10, 6);
                        TargetGrid.Children.Add(Label10);
                    }
                    else if (Element.Omschrijving.Equals("straat"))
                    {
                        // A "straat" element without discharge destinations still shows a fixed
                        // "riool" in the discharge column. This matches the second pass, which
                        // leaves out its discharge row.
                        Label Label11 = new Label() { Content = "riool", VerticalContentAlignment = VerticalAlignment.Center };
                        Grid.SetRow(Label11, Counter);
                        Grid.SetColumn(Label11, 6);
                        TargetGrid.Children.Add(Label11);
                    }

                    // Same construction as the discharge cell, using the "ovl" parameter and
                    // OverloopElementen, placed in column 7.
                    if (Element.Groep.Overloop)
                    {
                        Parameter OverloopElement = Element.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault();
                        MultiBinding OverloopBinding = new MultiBinding { ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWay, Converter = new SplitButtonConverter() };
                        Binding OverloopIntBinding = new Binding { Source = OverloopElement, Path = new PropertyPath("Int"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                        OverloopBinding.Bindings.Add(OverloopIntBinding);
                        Binding OverloopElementenBinding = new Binding { Source = Element, Path = new PropertyPath("OverloopElementen"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                        OverloopBinding.Bindings.Add(OverloopElementenBinding);
                        Label Label12 = new Label() { Height = 25, HorizontalAlignment = HorizontalAlignment.Left, VerticalAlignment = VerticalAlignment.Center };
                        Label12.SetBinding(VisibilityProperty, ZichtbaarBinding);
                        Label12.SetBinding(ContentProperty, OverloopBinding);
                        Grid.SetRow(Label12, Counter);
                        Grid.SetColumn(Label12, 7);
                        TargetGrid.Children.Add(Label12);
                    }

                    // Advances to the next element's row.
                    Counter++;
                }
            }

            // Underwater elements come first, then the elements of each group in group order.
            // Unlike the first pass, invisible elements are included; only elements with a null
            // Groep are skipped.
            ObservableCollection<Element> AlleElementen = new ObservableCollection<Element>();
            foreach (Element Element in ViewModel.OnderwaterElementen) { AlleElementen.Add(Element); }
            foreach (ElementGroep Groep in ViewModel.ElementGroepen)
            {
                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Groep != null && Parameter.Groep.Equals(Groep))) { AlleElementen.Add(Element); }
            }

            // If no collected element has any active measure, the header and grid rows of the
            // measures section are set to height 0, which hides the section. Otherwise the header
            // gets 50 and the grid sizes to its content.
            if (AlleElementen.Where(Parameter => Parameter.Maatregelen.Where(SubParameter => SubParameter.Actief).Count() > 0).Count() > 0)
            {
                MaatregelHeaderDefinition.Height = new GridLength(50);
                MaatregelGridDefinition.Height = new GridLength(1, GridUnitType.Auto);
            }
            else
            {
                MaatregelHeaderDefinition.Height = new GridLength(0);
                MaatregelGridDefinition.Height = new GridLength(0);
            }

            // The measures grid is cleared like the overview grids, so each call starts from an
            // empty table.
            Grid MaatregelenGrid = RapportMaatregelenGrid;
            MaatregelenGrid.Children.Clear();
            MaatregelenGrid.RowDefinitions.Clear();
            // Placeholder only. A fresh inner grid replaces it when an element gets its first
            // measure row, and later rows of that element go into that grid.
            Grid GroepOverzichtGrid = new Grid();

            // CurrentGridBlocks is the number of elements with at least one active measure, and
            // CurrentGridBlock counts the blocks created so far. Together they identify the first
            // and last block for the margin choices below.
            int CurrentGridBlocks = AlleElementen.Where(Parameter => Parameter.Maatregelen.Where(SubParameter => SubParameter.Actief).Count() > 0).Count(); int CurrentGridBlock = 0;
            foreach (Element Element in AlleElementen)
            {
                // Row 0 of each element's inner grid is its header, so measure rows start at 1.
                int PlacementOffset = 1;
                bool Filled = false;

                // The eight slots run in parallel with Titles, ParameterNames and
                // Element.Maatregelen: 0 on/off, 1 surface, 2 level, 3 to 5 the three option
                // lists, 6 discharge and 7 overflow. A flag says whether that slot applies to this
                // element.
                bool[] ToBeFilleds = new bool[] { Element.Schakelbaar, Element.Groep.Indeling.Oppervlak, Element.Groep.Indeling.Peil, Element.PrimaireOpties != null, Element.SecundaireOpties != null, Element.TertiaireOpties != null, Element.Groep.Afvoer, Element.Groep.Overloop };
                // Kolommen[0] to [2] are read for every element, so each group needs at least
                // three column names.
                string[] Titles = new string[] { "uit/aan", "oppervlak", "peil", Element.Groep.Kolommen[0], Element.Groep.Kolommen[1], Element.Groep.Kolommen[2], "afvoer naar", Element.Groep.OverloopLabel };
                // The surface and level slots use no element property name, because they bind to
                // named parameters instead.
                string[] ParameterNames = new string[] { "Schakelbaar", string.Empty, string.Empty, "PrimaireOpties", "SecundaireOpties", "TertiaireOpties", "AfvoerElementen", "OverloopElementen" };

                // For an overflow pipe the surface and level slots are reused for inflow level and
                // diameter. They are forced on regardless of the group layout and retitled.
                if (Element.Omschrijving.Equals("overloopleiding")) { ToBeFilleds[1] = true; ToBeFilleds[2] = true; Titles[1] = "instroompeil"; Titles[2] = "diameter"; }
                // Streets get no discharge row, matching the fixed "riool" destination in the
                // overview.
                if (Element.Omschrijving.Equals("straat")) { ToBeFilleds[6] = false; }

                bool AtLeastOneVariant = false;
                // The Maatregelen[j] check runs only for applicable slots because &&
                // short-circuits. An active measure in a slot whose flag is false produces no row.
                for (int j = 0; j < ToBeFilleds.Count(); j++)
                {
                    if (ToBeFilleds[j] && Element.Maatregelen[j].Actief)
                    {
                        AtLeastOneVariant = true;
                        // The block is built on the first active slot only. Later active slots of
                        // the same element add rows to that same inner grid.
                        if (!Filled)
                        {
                            Filled = true;
                            // One auto-height outer row per element block.
                            MaatregelenGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Auto) });

                            // The border sits in outer column 0 and the inner grid in column 1.
                            // Their left and right margins mirror each other so the gap between
                            // them is 2.5 + 2.5.
                            Thickness GridBorderMargin = new Thickness() { Left = 5, Right = 2.5 };
                            Thickness GridBorderChildMargin = new Thickness() { Left = 2.5, Right = 5 };
                            // The first block gets no top margin and the last no bottom margin.
                            // Blocks in between get 2.5 on both sides, so neighbours are 5 apart.
                            if (CurrentGridBlock.Equals(0))
                            {
                                GridBorderMargin.Top = 0;
                                GridBorderChildMargin.Top = 0;
                            }
                            else
                            {
                                GridBorderMargin.Top = 2.5;
                                GridBorderChildMargin.Top = 2.5;
                            }

                            if (CurrentGridBlock.Equals(CurrentGridBlocks - 1))
                            {
                                GridBorderMargin.Bottom = 0;
                                GridBorderChildMargin.Bottom = 0;
                            }
                            else
                            {
                                GridBorderMargin.Bottom = 2.5;
                                GridBorderChildMargin.Bottom = 2.5;
                            }

                            // Semi-transparent blue backdrop for the block. ZIndex -1 draws it
                            // behind the title label in the same cell.
                            Border GridBorder = new Border { Margin = GridBorderMargin, Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#CC2f5597") };
                            Panel.SetZIndex(GridBorder, -1);
                            Grid.SetRow(GridBorder, MaatregelenGrid.RowDefinitions.Count - 1);
                            Grid.SetColumn(GridBorder, 0);
                            MaatregelenGrid.Children.Add(GridBorder);

                            // Inner margin is the child margin plus 5 on each side. For example, a
                            // first block that is not the last gets Left 2.5+5=7.5, Top 0+5=5,
                            // Right 5+5=10, Bottom 2.5+5=7.5.
                            GroepOverzichtGrid = new Grid() { Margin = new Thickness(GridBorderChildMargin.Left + 5, GridBorderChildMargin.Top + 5, GridBorderChildMargin.Right + 5, GridBorderChildMargin.Bottom + 5) };
                            // Seven columns: parameter name, baseline, measure, a 5-pixel spacer,
                            // and three variants. The star columns share the remaining width.
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.9, GridUnitType.Star) });
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(0.9, GridUnitType.Star) });
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5) });
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                            GroepOverzichtGrid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
                            Grid.SetRow(GroepOverzichtGrid, MaatregelenGrid.RowDefinitions.Count - 1);
                            Grid.SetColumn(GroepOverzichtGrid, 1);
                            MaatregelenGrid.Children.Add(GroepOverzichtGrid);

                            // Header texts for columns 0 to 2 are fixed, while the variant headers
                            // in columns 4 to 6 are bound to names in ResultaatInstellingen.
                            Label LabelP = new Label() { Content = "parameter", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                            Grid.SetColumn(LabelP, 0);
                            GroepOverzichtGrid.Children.Add(LabelP);

                            Label Label0 = new Label() { Content = "uitgangssituatie", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                            Grid.SetColumn(Label0, 1);
                            GroepOverzichtGrid.Children.Add(Label0);

                            Label Label1 = new Label() { Margin = new Thickness(5, 0, 0, 0), Content = "maatregel", FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                            Grid.SetColumn(Label1, 2);
                            GroepOverzichtGrid.Children.Add(Label1);

                            Binding Variant1Binding = new Binding { Source = ViewModel.ResultaatInstellingen, Path = new PropertyPath("EersteVariant"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                            Label Label2 = new Label() { Margin = new Thickness(5, 0, 0, 0), FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                            Label2.SetBinding(ContentProperty, Variant1Binding);
                            Grid.SetColumn(Label2, 4);
                            GroepOverzichtGrid.Children.Add(Label2);

                            Binding Variant2Binding = new Binding { Source = ViewModel.ResultaatInstellingen, Path = new PropertyPath("TweedeVariant"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                            Label Label3 = new Label() { Margin = new Thickness(5, 0, 0, 0), FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                            Label3.SetBinding(ContentProperty, Variant2Binding);
                            Grid.SetColumn(Label3, 5);
                            GroepOverzichtGrid.Children.Add(Label3);

                            Binding Variant3Binding = new Binding { Source = ViewModel.ResultaatInstellingen, Path = new PropertyPath("DerdeVariant"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                            Label Label4 = new Label() { Margin = new Thickness(5, 0, 0, 0), FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center };
                            Label4.SetBinding(ContentProperty, Variant3Binding);
                            Grid.SetColumn(Label4, 6);
                            GroepOverzichtGrid.Children.Add(Label4);

                            // Row 0 of the inner grid, for the header labels just placed.
                            GroepOverzichtGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) });
                            // The element title goes in the outer grid's column 0 of the current
                            // row, on top of the blue border.
                            Label LabelA = new Label() { Foreground = Brushes.White, FontSize = 20, FontWeight = FontWeights.SemiBold, VerticalContentAlignment = VerticalAlignment.Center, Margin = new Thickness(5, 0, 5, 0) };
                            Grid.SetRow(LabelA, MaatregelenGrid.RowDefinitions.Count - 1);
                            Grid.SetColumn(LabelA, 0);
                            // This description is split over two lines, presumably so the long
                            // word fits the narrow title column.
                            if (Element.Omschrijving.Equals("infiltratievoorziening"))
                            {
                                LabelA.Content = ("infiltratie" + Environment.NewLine + "voorziening").ToUpper();
                            }
                            else
                            {
                                LabelA.Content = Element.Omschrijving.ToUpper();
                            }
                            MaatregelenGrid.Children.Add(LabelA);

                            // Counted after the block is finished, so the margin tests above see 0
                            // for the first block.
                            CurrentGridBlock++;
                        }

                        // Title in column 0 at the current measure row.
                        Label Label = new Label() { Content = Titles[j], VerticalContentAlignment = VerticalAlignment.Center };
                        Grid.SetRow(Label, PlacementOffset);
                        Grid.SetColumn(Label, 0);
                        GroepOverzichtGrid.Children.Add(Label);

                        // Column 1 shows the baseline value. The kind of binding depends on the
                        // slot: bool for 0, double for 1 and 2, element list for 6 and 7, option
                        // text otherwise.
                        Label Label5 = new Label() { VerticalContentAlignment = VerticalAlignment.Center };
                        Grid.SetRow(Label5, PlacementOffset);
                        Grid.SetColumn(Label5, 1);
                        Binding ElementBinding = new Binding();
                        if (j.Equals(0))
                        {
                            ElementBinding = new Binding { Source = Element, Path = new PropertyPath(ParameterNames[j]), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new BoolStringConverter() }; //Bool
                            Label5.SetBinding(ContentProperty, ElementBinding);
                        }
                        else if (j.Equals(1) || j.Equals(2))
                        {
                            ElementBinding = new Binding { ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay }; //Double
                            // Chooses the parameter name for the surface and level slots. An
                            // overflow pipe reads doorlaat_niveau and doorlaat_diameter; any other
                            // element reads afv_opp and mvd_niv.
                            string ParameterPad = string.Empty; switch (j) { case 1: if (Element.Omschrijving.Equals("overloopleiding")) { ParameterPad = "doorlaat_niveau"; } else { ParameterPad = "afv_opp"; } break; case 2: if (Element.Omschrijving.Equals("overloopleiding")) { ParameterPad = "doorlaat_diameter"; } else { ParameterPad = "mvd_niv"; } break; }
                            ElementBinding.Source = Element.Parameters.Where(Parameter => Parameter.Naam.Equals(ParameterPad)).FirstOrDefault();
                            ElementBinding.Path = new PropertyPath("Double");
                            Label5.SetBinding(ContentProperty, ElementBinding);
                        }
                        else if (j.Equals(6) || j.Equals(7))
                        {
                            // The discharge and overflow baselines use the same "led" or "ovl" Int
                            // plus element-list combination as the overview table.
                            MultiBinding MultiBinding = new MultiBinding { ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWay, Converter = new SplitButtonConverter() };
                            Binding ParameterBinding = new Binding { ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };

                            switch (j) { case 6: ParameterBinding.Source = Element.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault(); ParameterBinding.Path = new PropertyPath("Int"); break; case 7: ParameterBinding.Source = Element.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault(); ParameterBinding.Path = new PropertyPath("Int"); break; }

                            MultiBinding.Bindings.Add(ParameterBinding);
                            Binding MaatregelBinding = new Binding { Source = Element, Path = new PropertyPath(ParameterNames[j]), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                            MultiBinding.Bindings.Add(MaatregelBinding);

                            Label5.SetBinding(ContentProperty, MultiBinding);
                        }
                        else
                        {
                            // Dropping the last character turns the list property name into the
                            // selected-option property, for example "PrimaireOpties" becomes
                            // "PrimaireOptie".
                            ElementBinding = new Binding { Source = Element, Path = new PropertyPath(ParameterNames[j].Substring(0, ParameterNames[j].Length - 1)), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new OmschrijvingConverter() }; //string
                            Label5.SetBinding(ContentProperty, ElementBinding);
                        }
                        GroepOverzichtGrid.Children.Add(Label5);

                        // Pass 0 fills the measure column (2), and passes 1 to 3 fill the variant
                        // columns 4 to 6 from Waarden[0] to Waarden[3]. Maatregelen[j].Waarden
                        // therefore needs at least four entries.
                        for (int i = 0; i < 4; i++)
                        {
                            // Keeps a per-pass copy of the loop index for building the path
                            // strings.
                            int LoopI = i;
                            // Variant pass i reads Varianten[i-1], so passes 1 to 3 use
                            // Varianten[0] to [2]. This binding is attached only for i of 1 and
                            // above; on pass 0 its path would be Varianten[-1].
                            Binding ActiefBinding = new Binding { Source = Element.Maatregelen[j], Path = new PropertyPath("Varianten[" + (LoopI - 1) + "]"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay, Converter = new BoolVisibilityConverter() }; //Bool
                            // The path suffix follows the slot's value type, mirroring the
                            // baseline bindings chosen above.
                            Binding MaatregelElementenBinding = new Binding { Source = Element.Maatregelen[j], ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };

                            if (j.Equals(0))
                            {
                                MaatregelElementenBinding.Path = new PropertyPath("Waarden[" + LoopI + "].Bool"); //Bool
                            }
                            else if (j.Equals(1) || j.Equals(2))
                            {
                                MaatregelElementenBinding.Path = new PropertyPath("Waarden[" + LoopI + "].Double"); //Double
                            }
                            else if (j.Equals(6) || j.Equals(7))
                            {
                                MaatregelElementenBinding.Path = new PropertyPath("Waarden[" + LoopI + "].Int"); //Int
                            }
                            else
                            {
                                MaatregelElementenBinding.Path = new PropertyPath("Waarden[" + LoopI + "].ElementType"); //String
                                MaatregelElementenBinding.Converter = new OmschrijvingConverter();
                            }

                            MultiBinding MaatregelMultiBinding = new MultiBinding { ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.OneWay };
                            // Used only for slots 1 and 2, where it reads Parameters[0] and
                            // Parameters[1] by position rather than by name.
                            Binding ParameterBinding = new Binding { Source = Element, Path = new PropertyPath("Parameters[" + (j - 1) + "].Double"), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };
                            // For slots 6 and 7 this resolves to the element's AfvoerElementen or
                            // OverloopElementen list.
                            Binding Binding1 = new Binding { Source = Element, Path = new PropertyPath(ParameterNames[j]), ValidatesOnExceptions = true, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Mode = BindingMode.TwoWay };

                            Label Label6 = new Label() { Margin = new Thickness(5, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Left };

                            // The measure column is always visible. Each variant column shows only
                            // while its variant flag is set.
                            if (i.Equals(0))
                            {
                                Grid.SetColumn(Label6, 2);
                            }
                            else
                            {
                                Label6.SetBinding(VisibilityProperty, ActiefBinding);
                                Grid.SetColumn(Label6, 4 + (i - 1));
                            }
                            
                            // Discharge and overflow values pair the measure's Int with the
                            // element list through SplitButtonConverter, as in the baseline.
                            if (j.Equals(6) || j.Equals(7))
                            {
                                MaatregelMultiBinding.Bindings.Add(MaatregelElementenBinding);
                                MaatregelMultiBinding.Bindings.Add(Binding1);
                                MaatregelMultiBinding.Converter = new SplitButtonConverter();
                                Label6.SetBinding(ContentProperty, MaatregelMultiBinding);
                            }
                            else if (j.Equals(0))
                            {
                                MaatregelElementenBinding.Converter = new BoolStringConverter();
                                Label6.SetBinding(ContentProperty, MaatregelElementenBinding);
                            }
                            else if (j.Equals(1) || j.Equals(2))
                            {
                                // Surface and level measures are combined with the element's
                                // current parameter value through
                                // MaatregelUitgangssituatieConverter.
                                MaatregelMultiBinding.Bindings.Add(MaatregelElementenBinding);
                                MaatregelMultiBinding.Bindings.Add(ParameterBinding);
                                MaatregelMultiBinding.Converter = new MaatregelUitgangssituatieConverter();
                                Label6.SetBinding(ContentProperty, MaatregelMultiBinding);
                            }
                            else
                            {
                                Label6.SetBinding(ContentProperty, MaatregelElementenBinding);
                            }

                            Grid.SetRow(Label6, PlacementOffset);
                            GroepOverzichtGrid.Children.Add(Label6);
                        }
                        // The row is added after its labels are placed. Afterwards PlacementOffset
                        // equals the inner grid's row count, header included, and the backgrounds
                        // below use it as their row span.
                        GroepOverzichtGrid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(35) }); PlacementOffset++;
                    }
                }

                // Backgrounds are drawn only for elements that got a block, so they are never
                // added to the placeholder or to a previous element's grid.
                if (AtLeastOneVariant)
                {
                    // Blue band behind columns 0 to 2. Its negative margins stretch it 5 pixels
                    // past the grid edge into the margin set above.
                    Border BackgroundInBetween = new Border { Margin = new Thickness(-5, -5, 0, -5), Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#662f5597") };
                    Panel.SetZIndex(BackgroundInBetween, -1);
                    Grid.SetRow(BackgroundInBetween, 0);
                    Grid.SetRowSpan(BackgroundInBetween, PlacementOffset);
                    Grid.SetColumn(BackgroundInBetween, 0);
                    Grid.SetColumnSpan(BackgroundInBetween, 3);
                    GroepOverzichtGrid.Children.Add(BackgroundInBetween);

                    // Grey panel behind the baseline column only. Added after the blue band at the
                    // same ZIndex, it draws on top of it.
                    Border BackgroundWhite0 = new Border { Margin = new Thickness(-5, -5, 0, -5), Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5") };
                    Panel.SetZIndex(BackgroundWhite0, -1);
                    Grid.SetRow(BackgroundWhite0, 0);
                    Grid.SetRowSpan(BackgroundWhite0, PlacementOffset);
                    Grid.SetColumn(BackgroundWhite0, 1);
                    GroepOverzichtGrid.Children.Add(BackgroundWhite0);

                    // Second blue band behind the three variant columns. It leaves the 5-pixel
                    // spacer column 3 uncovered so a gap shows between the two bands.
                    Border BackgroundInBetween1 = new Border { Margin = new Thickness(0, -5, -5, -5), Background = (SolidColorBrush)new BrushConverter().ConvertFrom("#662f5597") };
                    Panel.SetZIndex(BackgroundInBetween1, -1);
                    Grid.SetRow(BackgroundInBetween1, 0);
                    Grid.SetRowSpan(BackgroundInBetween1, PlacementOffset);
                    Grid.SetColumn(BackgroundInBetween1, 4);
                    Grid.SetColumnSpan(BackgroundInBetween1, 3);
                    GroepOverzichtGrid.Children.Add(BackgroundInBetween1);
                }
            }

            // Called once both report sections have been rebuilt.
            ResultaatTabellenUpdaten();
        }
        #endregion
    }
}
