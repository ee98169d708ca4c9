/*
 * Handles the on/off switches of plot elements and their measures, draws the plots, and opens a
 * saved plot. Switching an element or its first measure (the on/off switch) updates that element's
 * variant values and the drainage and overflow destinations of visible source elements, then calls
 * PlattegrondSchakelen to redraw plots. PlattegrondTekenen rebuilds four grids from element rows
 * and columns and then draws the destination arrows through BestemmingenTekenen, which reads the
 * laid-out grid sizes via PlattegrondMidden. PlattegrondActief decides for both drawing methods
 * whether an element shows on a plot. Openen sets OpenenOverride, which holds back the redraws in
 * the switch handlers until OpenThreadCompleet clears it after the background load.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Maps.MapControl.WPF;
using NGif;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml;

namespace Perceel
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Applies the per-variant switch value of Maatregelen[0] to the other measures of an
        /// element when that switch is in use, and redraws the plot views from the given one on.
        /// </summary>
        internal void ElementMaatregelWaardeSchakelen(object sender, EventArgs e, Element SchakelElement, int PlattegrondIndex)
        {
            // Redraws are held back unless the sender is ready to show them; a sender that is not
            // a Control, including null, leaves this true.
            bool Schakelen = true;

            // A Control that is not yet loaded, or has no height because it is collapsed or
            // hidden, makes the switch a no-op, so values are only copied for a visible switch.
            if (sender is Control)
            {
                Schakelen = (sender as Control).IsLoaded;
                if ((sender as Control).ActualHeight <= 0)
                {
                    Schakelen = false;
                }
            }

            // OpenenOverride is true while a plot is being opened, so values set during loading do
            // not trigger copying and redrawing.
            if (!OpenenOverride && Schakelen)
            {
                // Only when the on/off switch itself is in use do its first value and the other
                // measures follow; otherwise this handler changes nothing.
                if (SchakelElement.Maatregelen[0].Actief)
                {
                    // Uit/aan heeft geen eigen varianten: vanaf deze plattegrond volgen die van de
                    // maatregel en de drie varianten de waarde; daarna één keer tekenen.
                    for (int Index = PlattegrondIndex; Index < 5; Index++)
                    {
                        SchakelElement.Maatregelen[0].Waarden[Index - 1].Bool = SchakelElement.Maatregelen[0].Waarden[0].Bool;
                        PlattegrondSchakelen(SchakelElement, Index, Index.Equals(4));
                    }

                    // Entry i says whether measure i is switched along with the on/off value: 1
                    // and 2 follow the group's surface and level layout, 3 to 5 whether primary,
                    // secondary and tertiary options exist, 6 drainage and 7 overflow.
                    bool[] ResetActiveren = new bool[]{ SchakelElement.Schakelbaar, SchakelElement.Groep.Indeling.Oppervlak, SchakelElement.Groep.Indeling.Peil, SchakelElement.PrimaireOpties != null, SchakelElement.SecundaireOpties != null, SchakelElement.TertiaireOpties != null, SchakelElement.Groep.Afvoer, SchakelElement.Groep.Overloop };

                    // An overflow pipe always resets its measures 1 and 2, whatever its group
                    // layout says.
                    if (SchakelElement.Omschrijving.Equals("overloopleiding"))
                    {
                        ResetActiveren[1] = true;
                        ResetActiveren[2] = true;
                    }

                    // For the street, measure 6 (drainage destination) is left alone even when the
                    // group has drainage.
                    if (SchakelElement.Omschrijving.Equals("straat"))
                    {
                        ResetActiveren[6] = false;
                    }

                    foreach (Maatregel Maatregel in SchakelElement.Maatregelen)
                    {
                        // Index 0 is skipped because it is the on/off switch whose value is being
                        // copied. The position comes from IndexOf, so each measure is looked up in
                        // ResetActiveren by its place in the list.
                        if (SchakelElement.Maatregelen.IndexOf(Maatregel) > 0 && ResetActiveren[SchakelElement.Maatregelen.IndexOf(Maatregel)])
                        {
                            // Example: switch value false turns off every selected measure, such
                            // as measure 6 for a drainage element, so the element shows no
                            // measures while it is switched off.
                            Maatregel.Actief = SchakelElement.Maatregelen[0].Waarden[0].Bool.Value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handles the element's own on/off switch: it keeps the on/off measure in step, updates
        /// the matching destination entries of every visible source element, moves a source's
        /// chosen drainage or overflow away from an element that is switched off, and then redraws
        /// the plots.
        /// </summary>
        internal void ElementSchakelen(object sender, EventArgs e, Element SchakelElement)
        {
            // An element that is switched on no longer uses the separate on/off measure.
            if (SchakelElement.Actief)
            {
                SchakelElement.Maatregelen[0].Actief = false;
            }

            // With the on/off measure not in use, its four values are set to the opposite of
            // Actief. Example: switching on gives false in Waarden[0..3]; switching off while the
            // measure is unused gives true.
            if (!SchakelElement.Maatregelen[0].Actief)
            {
                for (int VariantIndex = 0; VariantIndex < 4; VariantIndex++)
                {
                    SchakelElement.Maatregelen[0].Waarden[VariantIndex].Bool = !SchakelElement.Actief;
                }
            }

            // An element outside ViewModel.Elementen is not a destination of any source, and
            // nothing is redrawn for it.
            if (ViewModel.Elementen.Contains(SchakelElement))
            {
                // Only visible sources are updated; hidden ones keep their destination lists as
                // they are.
                foreach (Element BronElement in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar))
                {
                    if (BronElement.Groep.Afvoer && BronElement.AfvoerBestemmingen != null)
                    {
                        // AfvoerBestemmingen holds indices into ViewModel.Elementen, while the
                        // matching entry in AfvoerElementen is found by the element's description.
                        if (BronElement.AfvoerBestemmingen.Contains(ViewModel.Elementen.IndexOf(SchakelElement)))
                        {
                            BronElement.AfvoerElementen.Where(Parameter => Parameter.Omschrijving.Equals(SchakelElement.Omschrijving)).FirstOrDefault().Actief = SchakelElement.Actief;
                            // When the on/off measure is in use, ActiefMaatregel is left as it is
                            // so the measure plots keep their own state; otherwise it follows
                            // Actief.
                            if (!SchakelElement.Maatregelen[0].Actief)
                            {
                                BronElement.AfvoerElementen.Where(Parameter => Parameter.Omschrijving.Equals(SchakelElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = SchakelElement.Actief;
                            }
                        }

                        // Only switching off needs a new choice, because a source may still point
                        // at the element that just went away.
                        if (SchakelElement.Actief == false)
                        {
                            if (BronElement.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() != null)
                            {
                                // The "led" parameter is the source's chosen drainage destination,
                                // compared here with the element's index in ViewModel.Elementen.
                                if (ViewModel.Elementen.IndexOf(SchakelElement).Equals(BronElement.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int.Value))
                                {
                                    foreach (Bestemming AfvoerElement in BronElement.AfvoerElementen)
                                    {
                                        if (AfvoerElement.Actief)
                                        {
                                            // The first destination still active in
                                            // AfvoerElementen becomes the choice, stored as its
                                            // position in that list. If none is active, "led"
                                            // keeps its old value.
                                            BronElement.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int = BronElement.AfvoerElementen.IndexOf(AfvoerElement);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The same steps as for drainage, now for overflow, with OverloopBestemmingen,
                    // OverloopElementen and the "ovl" parameter.
                    if (BronElement.Groep.Overloop && BronElement.OverloopBestemmingen != null)
                    {
                        if (BronElement.OverloopBestemmingen.Contains(ViewModel.Elementen.IndexOf(SchakelElement)))
                        {
                            BronElement.OverloopElementen.Where(Parameter => Parameter.Omschrijving.Equals(SchakelElement.Omschrijving)).FirstOrDefault().Actief = SchakelElement.Actief;
                            if (!SchakelElement.Maatregelen[0].Actief)
                            {
                                BronElement.OverloopElementen.Where(Parameter => Parameter.Omschrijving.Equals(SchakelElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = SchakelElement.Actief;
                            }
                        }

                        if (SchakelElement.Actief == false)
                        {
                            if (BronElement.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                            {
                                if (ViewModel.Elementen.IndexOf(SchakelElement).Equals(BronElement.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value))
                                {
                                    foreach (Bestemming OverloopElement in BronElement.OverloopElementen)
                                    {
                                        if (OverloopElement.Actief)
                                        {
                                            BronElement.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int = BronElement.OverloopElementen.IndexOf(OverloopElement);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Same readiness check as in ElementMaatregelWaardeSchakelen: an unloaded or
                // zero-height Control skips the redraw, though the values above are already
                // updated.
                bool Schakelen = true;

                if (sender is Control)
                {
                    Schakelen = (sender as Control).IsLoaded;
                    if ((sender as Control).ActualHeight <= 0)
                    {
                        Schakelen = false;
                    }
                }

                if (!OpenenOverride && Schakelen)
                {
                    // Plot 0 is always redrawn. Plots 1 to 4 are redrawn only when the on/off
                    // measure is not in use; when it is, those plots follow the measure's own
                    // values, which ElementMaatregelWaardeSchakelen handles.
                    PlattegrondSchakelen(SchakelElement, 0, true);
                    if (!SchakelElement.Maatregelen[0].Actief)
                    {
                        for (int PlattegrondIndex = 1; PlattegrondIndex < 5; PlattegrondIndex++)
                        {
                            PlattegrondSchakelen(SchakelElement, PlattegrondIndex, true);
                        }
                    }
                }
            }


        }

        /// <summary>
        /// Flips the expanded state of an element's measure list.
        /// </summary>
        internal void MaatregelUitvouwen(object sender, EventArgs e, Element Element)
        {
            Element.Uitvouwen = !Element.Uitvouwen;
        }

        /// <summary>
        /// Clears and rebuilds the schematic, situation, measure and report-situation grids,
        /// placing a coloured border and a label per visible drawable element on the rows and
        /// columns it occupies for the chosen plot.
        /// </summary>
        private void PlattegrondTekenen()
        {
            List<Grid> grids = new List<Grid> { SchematiseringCanvas, SituatieCanvas, MaatregelenCanvas, RapportSituatieCanvas };
            for (int GridIndex = 0; GridIndex < grids.Count; GridIndex++)
            {
                int VariantIndex = 0;
                // Only the measure grid (position 2) shows plot 1; the other three grids show plot
                // 0, so they share the same positions and visibility.
                if (GridIndex.Equals(2))
                {
                    VariantIndex = 1;
                }

                // Each call starts from an empty grid, so elements that are switched off or hidden
                // disappear.
                grids[GridIndex].Children.Clear();

                // Tekenen separates elements that take part in the plot from ones that are only
                // listed.
                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar && Parameter.Tekenen))
                {
                    if (PlattegrondActief(Element, VariantIndex))
                    {
                        Border ElementBorder = new Border
                        {
                            BorderBrush = Brushes.Black,
                            BorderThickness = new Thickness(1),
                            Background = Element.Kleur
                        };
                        // Rij, Rijen, Kolom and Kolommen are indexed by plot, so one element can
                        // sit elsewhere on the measure plot.
                        Grid.SetRow(ElementBorder, Element.Rij[VariantIndex]);
                        Grid.SetRowSpan(ElementBorder, Element.Rijen[VariantIndex]);
                        Grid.SetColumn(ElementBorder, Element.Kolom[VariantIndex]);
                        Grid.SetColumnSpan(ElementBorder, Element.Kolommen[VariantIndex]);
                        // With a secondary colour, the secondary border fills the cell with a
                        // black edge, and the primary one is inset 10 px without an edge, so the
                        // secondary colour shows as a frame around the primary colour.
                        if (!(Element.KleurSecundair == null))
                        {
                            ElementBorder.Margin = new Thickness(10);
                            ElementBorder.BorderThickness = new Thickness(0);
                            Border ElementSecundairBorder = new Border
                            {
                                BorderBrush = Brushes.Black,
                                BorderThickness = new Thickness(1),
                                Background = Element.KleurSecundair
                            };
                            Grid.SetRow(ElementSecundairBorder, Element.Rij[VariantIndex]);
                            Grid.SetRowSpan(ElementSecundairBorder, Element.Rijen[VariantIndex]);
                            Grid.SetColumn(ElementSecundairBorder, Element.Kolom[VariantIndex]);
                            Grid.SetColumnSpan(ElementSecundairBorder, Element.Kolommen[VariantIndex]);
                            grids[GridIndex].Children.Add(ElementSecundairBorder);
                        }
                        // Added after the secondary border, so the primary border is drawn on top
                        // of it.
                        grids[GridIndex].Children.Add(ElementBorder);

                        // The label is added last and stretches over the whole cell, so its text
                        // is centred above both borders.
                        Label ElementLabel = new Label
                        {
                            Content = Element.Omschrijving,
                            FontWeight = FontWeights.SemiBold,
                            Foreground = Brushes.White,
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Stretch,
                            HorizontalContentAlignment = HorizontalAlignment.Center,
                            VerticalContentAlignment = VerticalAlignment.Center,
                        };
                        // These two descriptions get a label turned a quarter turn anticlockwise,
                        // so the text runs along the long side of a tall, narrow cell.
                        if (Element.Omschrijving.Equals("achterom") || Element.Omschrijving.Equals("terras extra"))
                        {
                            ElementLabel.LayoutTransform = new RotateTransform
                            {
                                Angle = -90,
                            };
                        }

                        Grid.SetRow(ElementLabel, Element.Rij[VariantIndex]);
                        Grid.SetRowSpan(ElementLabel, Element.Rijen[VariantIndex]);
                        Grid.SetColumn(ElementLabel, Element.Kolom[VariantIndex]);
                        Grid.SetColumnSpan(ElementLabel, Element.Kolommen[VariantIndex]);
                        grids[GridIndex].Children.Add(ElementLabel);
                    }
                }
            }

            // Queued at ContextIdle so layout runs first; BestemmingenTekenen reads the row and
            // column offsets and sizes of the grids just filled, which are only known after
            // layout.
            Dispatcher.Invoke(() => { BestemmingenTekenen(); }, System.Windows.Threading.DispatcherPriority.ContextIdle);
        }

        /// <summary>
        /// Tekent per getekend element de afvoer (blauw, "led" of maatregel 6) en de overloop
        /// (rood, "ovl" of maatregel 7) als pijl naar het midden van de bestemming. Plattegrond 0
        /// (uitgangssituatie) komt op SituatieTopCanvas, plattegrond 1 (maatregel) op
        /// MaatregelenTopCanvas; elk TopCanvas ligt precies over zijn grid, dus de punten komen
        /// uit de rijen en kolommen van dat grid.
        /// </summary>
        private void BestemmingenTekenen()
        {
            List<Panel> TopCanvassen = new List<Panel> { SituatieTopCanvas, MaatregelenTopCanvas };
            List<Grid> Plattegronden = new List<Grid> { SituatieCanvas, MaatregelenCanvas };
            for (int VariantIndex = 0; VariantIndex < TopCanvassen.Count; VariantIndex++)
            {
                Panel TopCanvas = TopCanvassen[VariantIndex];
                Grid Plattegrond = Plattegronden[VariantIndex];
                TopCanvas.Children.Clear();

                // Een plattegrond die nog niet getoond is heeft geen maten; SituatieSizeChanged
                // tekent de bestemmingen zodra het canvas zijn grootte krijgt.
                if (Plattegrond.ActualWidth <= 0 || Plattegrond.ActualHeight <= 0)
                {
                    continue;
                }

                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar && Parameter.Tekenen))
                {
                    if (!PlattegrondActief(Element, VariantIndex))
                    {
                        continue;
                    }

                    // Route 0 is de afvoer, route 1 de overloop.
                    for (int Route = 0; Route < 2; Route++)
                    {
                        bool Afvoer = Route.Equals(0);
                        if ((Afvoer && !Element.Groep.Afvoer) || (!Afvoer && !Element.Groep.Overloop))
                        {
                            continue;
                        }

                        // De gekozen bestemming is een index in ViewModel.Elementen, 0 is "geen".
                        int BestemmingNr = 0;
                        // A source without the parameter, or with no value in it, keeps 0 and gets
                        // no arrow on plot 0.
                        Parameter BestemmingParameter = Element.Parameters.Where(Parameter => Parameter.Naam.Equals(Afvoer ? "led" : "ovl")).FirstOrDefault();
                        if (BestemmingParameter != null && BestemmingParameter.Int != null)
                        {
                            BestemmingNr = BestemmingParameter.Int.Value;
                        }
                        // Measure 6 holds the drainage choice and measure 7 the overflow choice;
                        // on the measure plot, an active measure replaces the parameter value with
                        // the measure's first value.
                        Maatregel BestemmingMaatregel = Element.Maatregelen[Afvoer ? 6 : 7];
                        if (VariantIndex.Equals(1) && BestemmingMaatregel.Actief)
                        {
                            BestemmingNr = BestemmingMaatregel.Waarden[0].Int.Value;
                        }
                        // No arrow is drawn to a destination that is not shown on this plot.
                        if (BestemmingNr <= 0 || !PlattegrondActief(ViewModel.Elementen[BestemmingNr], VariantIndex))
                        {
                            continue;
                        }

                        // Het riool wordt niet getekend: het ligt onder de straat.
                        Element Bestemming = ViewModel.Elementen[BestemmingNr];
                        if (Bestemming.Omschrijving.Equals("riool"))
                        {
                            Bestemming = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("straat")).FirstOrDefault();
                        }
                        // Both ends are centres of the occupied cells of the same grid, in that
                        // grid's coordinates, which match the TopCanvas laid over it.
                        Point Van = PlattegrondMidden(Plattegrond, Element, VariantIndex);
                        Point Naar = PlattegrondMidden(Plattegrond, Bestemming, VariantIndex);
                        Vector Richting = Naar - Van;
                        // Bestemmingen die op dezelfde plek liggen (zoals het riool onder de straat)
                        // krijgen geen pijl.
                        if (Richting.Length < 1)
                        {
                            continue;
                        }
                        Richting.Normalize();
                        // Loodrecht is the unit direction turned a quarter turn, used to shift the
                        // overflow line and to spread the arrowhead.
                        Vector Loodrecht = new Vector(-Richting.Y, Richting.X);
                        // De overloop ligt 4 px naast de afvoer, zodat beide naar dezelfde bestemming
                        // zichtbaar blijven.
                        if (!Afvoer)
                        {
                            Van += Loodrecht * 4;
                            Naar += Loodrecht * 4;
                        }

                        Brush Kleur = Afvoer ? Brushes.Blue : Brushes.Red;
                        // Example: from (0,0) to (100,0) the direction is (1,0) and the
                        // perpendicular is (0,1); the line runs to (92,0) and the head has points
                        // (100,0), (92,5) and (92,-5). An overflow arrow on the same route is
                        // shifted to y = 4.
                        System.Windows.Shapes.Polyline Lijn = new System.Windows.Shapes.Polyline
                        {
                            ToolTip = Afvoer ? "afvoer" : "overloop",
                            Points = new PointCollection { Van, Naar - Richting * 8 },
                            Stroke = Kleur,
                            StrokeThickness = 2,
                        };
                        TopCanvas.Children.Add(Lijn);

                        // Pijl: de punt op het midden van de bestemming, 8 px lang en 10 px breed.
                        System.Windows.Shapes.Polygon Pijl = new System.Windows.Shapes.Polygon
                        {
                            ToolTip = Afvoer ? "afvoer" : "overloop",
                            Points = new PointCollection { Naar, Naar - Richting * 8 + Loodrecht * 5, Naar - Richting * 8 - Loodrecht * 5 },
                            Fill = Kleur,
                        };
                        TopCanvas.Children.Add(Pijl);
                    }
                }
            }
        }

        /// <summary>
        /// Aan of uit op plattegrond 0 (uitgangssituatie) of 1 (maatregel), voor PlattegrondTekenen
        /// en BestemmingenTekenen.
        /// </summary>
        private bool PlattegrondActief(Element Element, int VariantIndex)
        {
            // Example: on plot 1 with the on/off measure in use, its first value decides, even if
            // the element itself is off; on plot 0, or with the measure unused, Element.Actief
            // decides.
            if (VariantIndex.Equals(1) && Element.Maatregelen[0].Actief)
            {
                return Element.Maatregelen[0].Waarden[0].Bool.Value;
            }
            return Element.Actief;
        }

        /// <summary>
        /// Het midden van de rijen en kolommen die een element beslaat. Een rij of kolom voorbij
        /// het grid telt als de laatste, zoals Grid het element daar ook tekent.
        /// </summary>
        private Point PlattegrondMidden(Grid Plattegrond, Element Element, int VariantIndex)
        {
            // Positions past the last row or column are clamped to it. Example: Kolom 5 in a
            // three-column grid uses column 2.
            int LaatsteKolomIndex = Plattegrond.ColumnDefinitions.Count - 1;
            int LaatsteRijIndex = Plattegrond.RowDefinitions.Count - 1;
            ColumnDefinition EersteKolom = Plattegrond.ColumnDefinitions[Math.Min(Element.Kolom[VariantIndex], LaatsteKolomIndex)];
            ColumnDefinition LaatsteKolom = Plattegrond.ColumnDefinitions[Math.Min(Element.Kolom[VariantIndex] + Element.Kolommen[VariantIndex] - 1, LaatsteKolomIndex)];
            RowDefinition EersteRij = Plattegrond.RowDefinitions[Math.Min(Element.Rij[VariantIndex], LaatsteRijIndex)];
            RowDefinition LaatsteRij = Plattegrond.RowDefinitions[Math.Min(Element.Rij[VariantIndex] + Element.Rijen[VariantIndex] - 1, LaatsteRijIndex)];
            // Example: columns of 50, 100 and 50 px, Kolom 1 and Kolommen 2: the first column
            // starts at 50, the last starts at 150 with width 50, so x = (50 + 150 + 50) / 2 =
            // 125.
            return new Point((EersteKolom.Offset + LaatsteKolom.Offset + LaatsteKolom.ActualWidth) / 2, (EersteRij.Offset + LaatsteRij.Offset + LaatsteRij.ActualHeight) / 2);
        }

        /// <summary>
        /// SituatieTopCanvas en MaatregelenTopCanvas hebben een nieuwe grootte: de bestemmingen
        /// opnieuw tekenen.
        /// </summary>
        private void SituatieSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The offsets PlattegrondMidden reads change with the size, so arrows drawn earlier
            // would no longer meet the cell centres.
            BestemmingenTekenen();
        }

        /// <summary>
        /// Handles a measure checkbox or a measure value switch: it finds the owning element,
        /// clears the variant flags of a measure that was turned off, and updates the destination
        /// entries and chosen drainage or overflow of visible sources for the measure plots.
        /// </summary>
        private void MaatregelSchakelen(object sender, EventArgs e)
        {
            System.Windows.Data.BindingExpression InputBinding = null;
            Element SchakelElement = null;
            Maatregel SchakelMaatregel = null;

            // A checkbox is bound to the Maatregel itself, so both the measure and its element are
            // known.
            if (sender is CheckBox)
            {
                InputBinding = (sender as CheckBox).GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty);
                SchakelMaatregel = InputBinding.ResolvedSource as Maatregel;
                SchakelElement = ViewModel.Elementen.Where(Parameter => Parameter.Maatregelen.Contains(SchakelMaatregel)).FirstOrDefault();
            }
            else if (sender is MahApps.Metro.Controls.ToggleSwitch)
            {
                // A toggle switch is bound to a Parameter inside a measure's Waarden; the element
                // is found through it, and SchakelMaatregel stays null, so no variant flags are
                // cleared below.
                InputBinding = (sender as MahApps.Metro.Controls.ToggleSwitch).GetBindingExpression(MahApps.Metro.Controls.ToggleSwitch.IsCheckedProperty);
                SchakelElement = ViewModel.Elementen.Where(Parameter => Parameter.Maatregelen.Where(SubParameter => SubParameter.Waarden.Contains(InputBinding.ResolvedSource as Parameter)).FirstOrDefault() != null).FirstOrDefault();
            }

            if (SchakelElement != null)
            {
                // Overerflijk is the element's effective state on the measure plots, by the same
                // rule as PlattegrondActief for plot 1.
                bool Overerflijk = SchakelElement.Actief;
                if (SchakelElement.Maatregelen[0].Actief)
                {
                    Overerflijk = SchakelElement.Maatregelen[0].Waarden[0].Bool.Value;
                }

                if (SchakelMaatregel != null)
                {
                    // A measure that is off cannot stay selected for any variant, so all its
                    // variant flags are cleared.
                    if (!SchakelMaatregel.Actief)
                    {
                        for (int VariantIndex = 0; VariantIndex < SchakelMaatregel.Varianten.Count; VariantIndex++)
                        {
                            SchakelMaatregel.Varianten[VariantIndex] = false;
                        }
                    }
                }

                // Unlike ElementSchakelen, only ActiefMaatregel and the measure choices change
                // here; Actief and the "led" and "ovl" parameters for plot 0 are left alone.
                foreach (Element BronElement in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar))
                {
                    if (BronElement.Groep.Afvoer && BronElement.AfvoerBestemmingen != null)
                    {
                        if (BronElement.AfvoerBestemmingen.Contains(ViewModel.Elementen.IndexOf(SchakelElement)))
                        {
                            // The matching destination entry is found by description, as in
                            // ElementSchakelen.
                            BronElement.AfvoerElementen.Where(Parameter => Parameter.Omschrijving.Equals(SchakelElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = Overerflijk;
                        }

                        if (Overerflijk == false)
                        {
                            for (int VariantIndex = 0; VariantIndex < 4; VariantIndex++)
                            {
                                // Each of the four values of measure 6 is a drainage choice as an
                                // index in ViewModel.Elementen; a value pointing at this element
                                // is replaced with the position in AfvoerElementen of the first
                                // entry still active for measures. If there is none, it is left
                                // unchanged.
                                if (ViewModel.Elementen.IndexOf(SchakelElement).Equals(BronElement.Maatregelen[6].Waarden[VariantIndex].Int.Value))
                                {
                                    foreach (Bestemming AfvoerElement in BronElement.AfvoerElementen)
                                    {
                                        if (AfvoerElement.ActiefMaatregel)
                                        {
                                            BronElement.Maatregelen[6].Waarden[VariantIndex].Int = BronElement.AfvoerElementen.IndexOf(AfvoerElement);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The same update for overflow, through measure 7 and OverloopElementen.
                    if (BronElement.Groep.Overloop && BronElement.OverloopBestemmingen != null)
                    {
                        if (BronElement.OverloopBestemmingen.Contains(ViewModel.Elementen.IndexOf(SchakelElement)))
                        {
                            BronElement.OverloopElementen.Where(Parameter => Parameter.Omschrijving.Equals(SchakelElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = Overerflijk;
                        }

                        if (Overerflijk == false)
                        {
                            for (int VariantIndex = 0; VariantIndex < 4; VariantIndex++)
                            {
                                if (ViewModel.Elementen.IndexOf(SchakelElement).Equals(BronElement.Maatregelen[7].Waarden[VariantIndex].Int.Value))
                                {
                                    foreach (Bestemming OverloopElement in BronElement.OverloopElementen)
                                    {
                                        if (OverloopElement.ActiefMaatregel)
                                        {
                                            BronElement.Maatregelen[7].Waarden[VariantIndex].Int = BronElement.OverloopElementen.IndexOf(OverloopElement);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
            }
            else
            {
                // A measure that belongs to no element in ViewModel.Elementen is looked up among
                // the underwater elements; for those only the variant flags are cleared and no
                // source is updated.
                SchakelElement = ViewModel.OnderwaterElementen.Where(Parameter => Parameter.Maatregelen.Contains(SchakelMaatregel)).FirstOrDefault();
                if (SchakelElement != null && SchakelMaatregel != null)
                {
                    bool Overerflijk = SchakelElement.Actief;
                    if (SchakelElement.Maatregelen[0].Actief)
                    {
                        Overerflijk = SchakelElement.Maatregelen[0].Waarden[0].Bool.Value;
                    }

                    if (!SchakelMaatregel.Actief)
                    {
                        for (int VariantIndex = 0; VariantIndex < SchakelMaatregel.Varianten.Count; VariantIndex++)
                        {
                            SchakelMaatregel.Varianten[VariantIndex] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Makes a measure selection exclusive: every other measure of every element in
        /// ViewModel.Elementen loses its variant flags, while the selected measure keeps its own.
        /// </summary>
        private void MaatregelSelecteren(object sender, RoutedEventArgs e)
        {
            Maatregel SelecteerMaatregel = (sender as CheckBox).GetBindingExpression(System.Windows.Controls.Primitives.ToggleButton.IsCheckedProperty).ResolvedSource as Maatregel;

            foreach (Element Element in ViewModel.Elementen)
            {
                foreach (Maatregel Maatregel in Element.Maatregelen)
                {
                    if (!Maatregel.Equals(SelecteerMaatregel))
                    {
                        // Only the first three variant flags are cleared; underwater elements are
                        // not included.
                        for (int VariantIndex = 0; VariantIndex < 3; VariantIndex++)
                        {
                            Maatregel.Varianten[VariantIndex] = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts loading a plot from GegevensPad on a BackgroundWorker while a progress dialog is
        /// shown; OpenThreadCompleet finishes the work on completion.
        /// </summary>
        private async void Openen(string GegevensPad, bool Async)
        {
            // OpenenOverride stays true until OpenThreadCompleet, so the switch handlers neither
            // copy values nor redraw while loaded values are being set.
            OpenenOverride = true;
            Resultaten = false;
            ReeksResultaten = false;
            BuienResultaten = false;
            ReeksenOud = false;
            BuienOud = false;
            // One flag per plot, five in all; results from a previously opened plot are marked as
            // absent.
            VariantenReeksResultaten = new List<bool> { false, false, false, false, false };
            VariantenBuiResultaten = new List<bool> { false, false, false, false, false };
            VariantenOud = new List<bool> { false, false, false, false, false };

            // Both branches start the same worker; Async only selects the dialog text, so loading
            // always runs off the calling thread. The worker hands GegevensPad to PerceelOpenen as
            // its argument.
            if(Async == true)
            {
                OpenenVoortgangsDialoog = await ShowProgressMessage("PERCEEL OPENEN", "Bezig met openen van het perceel.", MessageDialogStyle.Affirmative);
                BackgroundWorker OpenThread = new BackgroundWorker();
                OpenThread.WorkerReportsProgress = false;
                OpenThread.DoWork += PerceelOpenen;
                OpenThread.RunWorkerCompleted += OpenThreadCompleet;
                OpenThread.RunWorkerAsync(GegevensPad);
            }

            if (Async == false)
            {
                OpenenVoortgangsDialoog = await ShowProgressMessage("PERCEEL OPENEN", "Bezig met openen van het default-perceel.", MessageDialogStyle.Affirmative);
                BackgroundWorker OpenThread = new BackgroundWorker();
                OpenThread.WorkerReportsProgress = false;
                OpenThread.DoWork += PerceelOpenen;
                OpenThread.RunWorkerCompleted += OpenThreadCompleet;
                OpenThread.RunWorkerAsync(GegevensPad);
            }
        }

        /// <summary>
        /// Runs when the load worker ends, whether it succeeded or threw: closes the progress
        /// dialog, checks destinations, clears the changed and loading flags, and then either
        /// reports the error or, when there are custom parameters, rebuilds the option lists and
        /// writes the element types back to the parameter files.
        /// </summary>
        private async void OpenThreadCompleet(object sender, RunWorkerCompletedEventArgs e)
        {
            // The dialog is closed and cleared only once, so a second completion does not close it
            // again.
            if (OpenenVoortgangsDialoog!=null)
            {
                await OpenenVoortgangsDialoog.CloseAsync();
                OpenenVoortgangsDialoog = null;
            }

            // BestemmingenControleren runs before OpenenOverride is cleared, so destination
            // changes it makes do not trigger the switch handlers' redraws.
            BestemmingenControleren();
            // Values set while loading do not count as changes by the user.
            Gewijzigd = false;
            OpenenOverride = false;
            ViewModel.Instellingen.Tijdstip = 60;

            // A plot that failed to load is reported, and no parameter file is rewritten from it.
            if (e.Error != null)
            {
                ShowMessage("PERCEEL OPENEN", "Het perceel kon niet worden geopend." + Environment.NewLine + Environment.NewLine + e.Error.Message, MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
            else if (BestaatOpslaan)
            {
                // Each visible element's option lists are rebuilt from ViewModel.ElementTypen by
                // its category; an empty or blank category leaves that list as it was.
                foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar))
                {
                    if (!string.IsNullOrWhiteSpace(Element.PrimaireCategorie))
                    {
                        Element.PrimaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where(Parameter => Parameter.Categorie.Equals(Element.PrimaireCategorie)));
                    }
                    if (!string.IsNullOrWhiteSpace(Element.SecundaireCategorie))
                    {
                        Element.SecundaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where(Parameter => Parameter.Categorie.Equals(Element.SecundaireCategorie)));
                    }
                    if (!string.IsNullOrWhiteSpace(Element.TertiaireCategorie))
                    {
                        Element.TertiaireOpties = new ObservableCollection<ElementType>(ViewModel.ElementTypen.Where(Parameter => Parameter.Categorie.Equals(Element.TertiaireCategorie)));
                    }
                }

                // Every file in the "parameters" folder next to the program is rewritten with
                // XmlWriter.Create, which replaces its content.
                DirectoryInfo Bestanden = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "parameters"));
                foreach (FileInfo Bestand in Bestanden.GetFiles())
                {
                    using (XmlWriter TypenBestand = XmlWriter.Create(Bestand.FullName))
                    {
                        TypenBestand.WriteStartDocument();
                        TypenBestand.WriteStartElement("typen");
                        // The category is the file name without ".xml"; a file whose name matches
                        // no category is written with an empty "typen" element.
                        foreach (ElementType Type in ViewModel.ElementTypen.Where(Parameter => Parameter.Categorie.Equals(Bestand.Name.Replace(".xml", ""))))
                        {
                            TypenBestand.WriteStartElement("type");
                            TypenBestand.WriteAttributeString("omschrijving", Type.Omschrijving);
                            TypenBestand.WriteAttributeString("toelichting", Type.Toelichting);
                            // The "actief" attribute is written only for inactive types, so
                            // leaving it out means active.
                            if (!Type.Actief)
                            {
                                TypenBestand.WriteAttributeString("actief", Type.Actief.ToString());
                            }
                            foreach (Parameter Parameter in Type.Parameters)
                            {
                                TypenBestand.WriteStartElement("parameter");
                                TypenBestand.WriteAttributeString("omschrijving", Parameter.Omschrijving);
                                TypenBestand.WriteAttributeString("eenheid", Parameter.Eenheid);
                                TypenBestand.WriteAttributeString("code", Parameter.Naam);
                                // The parameter's value is written as the element's text, after
                                // its description, unit and code attributes.
                                TypenBestand.WriteString(Parameter.Double);
                                TypenBestand.WriteEndElement();
                            }
                            TypenBestand.WriteEndElement();
                        }
                        TypenBestand.WriteEndElement();
                        TypenBestand.WriteEndDocument();
                    }
                }

                // The message is shown without waiting, after all files have been written.
                ShowMessage("PERCEEL OPENEN", "Er zijn aangepaste parameters, deze zijn opgeslagen voor gebruik.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }
    }
}
