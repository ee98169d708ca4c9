/*
 * Draws the passage markers, overflow lines and discharge lines between the elements of the
 * cross-section canvas, using the model in ViewModel and the selected simulation result in
 * Resultaat. BestemmingenTekenen first removes the shapes an earlier call added, then walks every
 * element in ViewModel.Elementen. For each element it resolves the settings that apply to the
 * current simulation: the baseline value, or a measure or variant value when that measure is
 * switched on. It then computes the growth of cumulative results between Instellingen.Tijdstip and
 * the step before, and adds shapes only when that growth is positive or Override is set. Positions
 * come from ElementenX, ElementenY and ElementenSubY, indexed like ViewModel.Elementen and
 * combined with the canvas's actual size, so those arrays must be filled and the canvas laid out
 * before this runs.
 */
namespace Perceel
{
    using MahApps.Metro.Controls;
    using Microsoft.Maps.MapControl.WPF;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net.Http.Formatting;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Data;
    using System.Windows.Documents;
    using System.Windows.Media;
    using System.Windows.Media.Animation;
    using System.Windows.Shapes;
    using System.Xml.Serialization;

    public partial class Doorsnede : MetroWindow, INotifyPropertyChanged
    {
        /// <summary>
        /// Redraws every marker and flow line from scratch. With Override false, a flow or triangle
        /// marker appears only when its volume grew between the previous and the current time step.
        /// With Override true, every configured route of an active element is drawn even when its
        /// growth is zero, for example at Tijdstip 0, where no growth can be computed. The bar
        /// marker ignores Override. Two calls in a row leave a single set of shapes, because the
        /// first loop removes what the earlier call added.
        /// </summary>
        private void BestemmingenTekenen(bool Override)
        {
            // Shapes to remove are gathered first and removed in a second loop, so the Children
            // collection is not changed while it is being enumerated.
            List<UIElement> BestemmingNodes = new List<UIElement>();
            // Alleen bestemmingen verwijderen
            foreach (UIElement ElementNode in this.Canvas.Children)
            {
                // A child qualifies only when its exact type is Polyline or Polygon and it carries
                // a binding on Visibility. Every shape this method adds gets such a binding, so
                // all of them are cleared. Lines and polygons placed on the canvas without a
                // Visibility binding stay, while any other Polyline or Polygon that has one would
                // be removed as well.
                if (ElementNode.GetType().Equals(typeof(Polyline)))
                {
                    if (BindingOperations.GetBinding(ElementNode, UIElement.VisibilityProperty) != null)
                    {
                        BestemmingNodes.Add(ElementNode);
                    }
                }
                else if (ElementNode.GetType().Equals(typeof(Polygon)))
                {
                    if (BindingOperations.GetBinding(ElementNode, UIElement.VisibilityProperty) != null)
                    {
                        BestemmingNodes.Add(ElementNode);
                    }
                }
            }
            foreach (UIElement Node in BestemmingNodes)
            {
                this.Canvas.Children.Remove(Node);
            }
            // Position in this list is the simulation index used in every switch below:
            // uitgangssituatie is 0 and variant 1 to 3 sit at 2 to 4. A Resultaat.Simulatie that
            // is not in the list gives IndexOf -1, which fails every "> 0" test and is therefore
            // handled like the baseline.
            List<string> Simulaties = new List<string>()
            {
                "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3"
            };

            // Actual canvas size. Before the canvas has been laid out both values are 0, and every
            // size-based offset and marker height below becomes 0.
            double w = this.Canvas.ActualWidth;
            double h = this.Canvas.ActualHeight;

            // Discharge lines and their arrowheads follow the window's Afvoer property through
            // BoolVisibilityConverter, so changing that property shows or hides them without a
            // redraw. The same Binding object is set on every discharge shape of this call.
            Binding AfvoerBinding = new Binding()
            {
                Source = this,
                Path = new PropertyPath("Afvoer"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.TwoWay,
                Converter = new BoolVisibilityConverter(),
            };
            // Same arrangement for overflow lines and their arrowheads, driven by the Overloop
            // property.
            Binding OverloopBinding = new Binding()
            {
                Source = this,
                Path = new PropertyPath("Overloop"),
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.TwoWay,
                Converter = new BoolVisibilityConverter(),
            };
            // Binds to the constant true with no path, so passage markers take the converter's
            // result for true. It also gives them the Visibility binding by which the removal loop
            // finds them on the next call.
            Binding BestemmingBinding = new Binding()
            {
                Source = true,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Mode = BindingMode.OneWay,
                Converter = new BoolVisibilityConverter(),
            };
            // Each element is handled in two independent parts: a passage marker when it has a
            // DoorlaatBestemming, then a block that always runs and draws its overflow and
            // discharge flows.
            foreach (Element Element in this.ViewModel.Elementen)
            {
                // Passage part: only for elements flagged Doorlaat that name a destination
                // element.
                if (Element.Doorlaat && Element.DoorlaatBestemming != null)
                {
                    // Whether a passage is drawn follows the Wier underwater element, not the
                    // element itself. Its baseline Actief flag holds unless, in a non-baseline
                    // simulation, the Wier Actief measure is switched on; then that measure's
                    // value for the simulation replaces it.
                    bool Actief = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Actief;
                    if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                    {
                        if (this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Actief)
                        {
                            // Maatregel reads the PrimairComplex value. Any other non-baseline
                            // simulation first checks the variant flag at index minus 2. If that
                            // flag is set, it reads the value at index minus 1; otherwise it falls
                            // back to PrimairComplex. Example: "variant 2" has index 3, so
                            // Varianten[1] decides and Waarden[2] is read.
                            switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                            {
                                case (int)SimulatieNrs.Maatregel:
                                    Actief = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value;
                                    break;
                                default:
                                    if (this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        Actief = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Bool.Value; // primair probleem complex is varianten 2
                                    }
                                    else
                                    {
                                        Actief = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value;
                                    }
                                    break;
                            }
                        }
                    }
                    // An inactive passage gets no marker, and its Bergen volumes are not looked
                    // up.
                    if (Actief)
                    {
                        double Niveau;
                        // Starting level is the Wier parameter doorlaat_niveau, parsed in
                        // invariant culture from its text. The parameter is expected to exist.
                        // Text that does not parse leaves Niveau at 0, because TryParse writes 0
                        // on failure.
                        double.TryParse(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Parameters.Where(Parameter => Parameter.Naam.Equals("doorlaat_niveau")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);
                        if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                        {
                            if (this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Actief)
                            {
                                // The NiveauRegeling measure of Wier uses the same simulation rule
                                // as Actief. A blank measure value keeps the parameter level, and
                                // a non-blank one replaces it, with 0 if it does not parse.
                                switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel:
                                        if (!string.IsNullOrWhiteSpace(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                        {
                                            double.TryParse(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);
                                        }
                                        break;
                                    default:
                                        if (this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                        {
                                            if (!string.IsNullOrWhiteSpace(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Double))
                                            {
                                                double.TryParse(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);// primair probleem complex is varianten 2
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrWhiteSpace(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                            {
                                                double.TryParse(this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Niveau);
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        double BestemmingNiveau;
                        // The destination level comes from the destination element's mvd_niv
                        // parameter. That element's own NiveauRegeling measure overrides it in the
                        // same way, with blank values ignored.
                        double.TryParse(Element.DoorlaatBestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BestemmingNiveau);
                        if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                        {
                            if (Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Actief)
                            {
                                switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel:
                                        if (!string.IsNullOrWhiteSpace(Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                        {
                                            double.TryParse(Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BestemmingNiveau);
                                        }
                                        break;
                                    default:
                                        if (Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                        {
                                            if (!string.IsNullOrWhiteSpace(Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Double))
                                            {
                                                double.TryParse(Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BestemmingNiveau);// primair probleem complex is varianten 2
                                            }
                                        }
                                        else
                                        {
                                            if (!string.IsNullOrWhiteSpace(Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                            {
                                                double.TryParse(Element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BestemmingNiveau);
                                            }
                                        }
                                        break;
                                }
                            }
                        }

                        // Both levels are divided by 1000, so 1250 becomes 1.25.
                        Niveau = Niveau / 1000;
                        BestemmingNiveau = BestemmingNiveau / 1000;

                        // The passage type starts as the Wier PrimaireOptie. In non-baseline
                        // simulations with the TypeWier measure switched on, it is replaced by
                        // that measure's value, chosen by the same variant rule.
                        ElementType DoorlaatType = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].PrimaireOptie;
                        if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0 && this.ViewModel.OnderwaterElementen[1].Maatregelen[(int)OnderwaterMaatregelen.TypeWier].Actief)
                        {
                            switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                            {
                                case (int)SimulatieNrs.Maatregel:
                                    DoorlaatType = this.ViewModel.OnderwaterElementen[1].Maatregelen[(int)OnderwaterMaatregelen.TypeWier].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType;
                                    break;
                                default:
                                    if (this.ViewModel.OnderwaterElementen[1].Maatregelen[(int)OnderwaterMaatregelen.TypeWier].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        DoorlaatType = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.TypeWier].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].ElementType;// primair probleem complex is varianten 2
                                    }
                                    else
                                    {
                                        DoorlaatType = this.ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.TypeWier].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType;
                                    }
                                    break;
                            }
                        }
                        // Fraction of the canvas height that, with fixed offsets, sets how far
                        // above the bottom edge the markers sit.
                        double HeightF = 0.15;
                        // Voorzieningen positions become 1-based numbers to match the Van and Naar
                        // fields of the relations. If no voorziening belongs to the element,
                        // FirstOrDefault gives null, IndexOf(null) returns -1, and the number
                        // becomes 0. Example: a match at position 4 becomes number 5.
                        int OverloopNummer = this.Resultaat.Voorzieningen.IndexOf(this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving)).FirstOrDefault()) + 1;
                        int BestemmingNummer = this.Resultaat.Voorzieningen.IndexOf(this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.DoorlaatBestemming.Omschrijving)).FirstOrDefault()) + 1;
                        double VolumeVanOverloop = 0;
                        double VolumeVanBestemming = 0;
                        // Bergen relations are looked up in both directions between the two
                        // numbers, and either may be absent, in which case its volume stays 0.
                        RelatieResultaat RelatieVanUnaar = this.Resultaat.Relaties.Where(Parameter => (Parameter.Type.Equals((int)RelatieType.Bergen) && Parameter.Van.Equals(OverloopNummer) && Parameter.Naar.Equals(BestemmingNummer))).FirstOrDefault();
                        RelatieResultaat RelatieNaarvan = this.Resultaat.Relaties.Where(Parameter => (Parameter.Type.Equals((int)RelatieType.Bergen) && Parameter.Van.Equals(BestemmingNummer) && Parameter.Naar.Equals(OverloopNummer))).FirstOrDefault();

                        // Results are cumulative, so the growth in the current step is Dbt_vol at
                        // Tijdstip minus Dbt_vol at Tijdstip - 1. At Tijdstip 0 there is no
                        // earlier step and both volumes stay 0. Example: 12.5 now and 10 before
                        // gives 2.5.
                        if (this.ViewModel.Instellingen.Tijdstip > 0)
                        {
                            if (RelatieVanUnaar != null)
                            {
                                // The cast reads the nullable value, so the Dbt_vol entry must
                                // exist and hold a value at both time steps.
                                double Volume = (double)RelatieVanUnaar.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                double VolumePrev = (double)RelatieVanUnaar.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                VolumeVanOverloop = Volume - VolumePrev;
                            }
                            if (RelatieNaarvan != null)
                            {
                                double Volume = (double)RelatieNaarvan.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                double VolumePrev = (double)RelatieNaarvan.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                VolumeVanBestemming = Volume - VolumePrev;
                            }
                        }

                        // The type's first parameter, compared as text, chooses the marker. "-3"
                        // gives a vertical bar, drawn whatever the volumes or Override. "3" allows
                        // the left triangle. The right triangle further down depends only on
                        // VolumeVanOverloop and Override, whatever the type.
                        if (DoorlaatType.Parameters.FirstOrDefault().Double.Equals("-3"))
                        {
                            PointCollection Bar = new PointCollection();
                            // The bar stands at the horizontal midpoint between the element's and
                            // the destination's X, with Y measured up from the bottom edge. With h
                            // = 400, HeightF * (h - 2) + 2 + 20 is 81.7, so the bar runs from Y
                            // 325.3 up to 312.3, 13 units tall.
                            Bar.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20 - 7)));
                            Bar.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20 + 6)));

                            Polyline Node = new Polyline()
                            {
                                Points = Bar,
                                Height = h - 2,
                                Width = w,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top,
                                Stroke = Brushes.Black,
                                StrokeThickness = 2,
                            };

                            // Z-index 99 keeps markers above the flow lines, which use 98. Aliased
                            // edges keep the 2-wide bar on whole pixels.
                            Panel.SetZIndex(Node, 99);
                            RenderOptions.SetEdgeMode(Node, EdgeMode.Aliased);
                            BindingOperations.SetBinding(Node, Polyline.VisibilityProperty, BestemmingBinding);
                            this.Canvas.Children.Add(Node);
                        }
                        else if (DoorlaatType.Parameters.FirstOrDefault().Double.Equals("3") && VolumeVanBestemming > 0 | Override)
                        {
                            PointCollection Triangle = new PointCollection();
                            // Left triangle: its base lies 10 units left of the midpoint and its
                            // tip on the midpoint, so it points right toward the centre. With h =
                            // 400 the base spans Y 324.3 to 313.3 and the tip sits at 318.3.
                            Triangle.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2 - 10, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20 - 6)));
                            Triangle.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2 - 10, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20 + 5)));
                            Triangle.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20)));

                            Polygon Node = new Polygon()
                            {
                                Points = Triangle,
                                Height = h - 2,
                                Width = w,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top,
                                Fill = Brushes.White,
                                Stroke = Brushes.Black,
                                StrokeThickness = 2,
                            };

                            Panel.SetZIndex(Node, 99);
                            RenderOptions.SetEdgeMode(Node, EdgeMode.Unspecified);
                            BindingOperations.SetBinding(Node, Polygon.VisibilityProperty, BestemmingBinding);
                            this.Canvas.Children.Add(Node);
                        }
                        // The right triangle mirrors the left one. Its base is 10 units right of
                        // the midpoint, so it points left. It appears when the Bergen flow from
                        // this element to the destination grew in this step, or with Override.
                        if (VolumeVanOverloop > 0 | Override)
                        {
                            PointCollection Triangle = new PointCollection();
                            Triangle.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2 + 10, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20 - 6)));
                            Triangle.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2 + 10, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20 + 5)));
                            Triangle.Add(new Point((this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenX[this.ViewModel.Elementen.IndexOf(Element.DoorlaatBestemming)]) / 2, this.Canvas.ActualHeight - ((HeightF * (h - 2)) + 2 + 20)));

                            Polygon Node = new Polygon()
                            {
                                Points = Triangle,
                                Height = h - 2,
                                Width = w,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                VerticalAlignment = VerticalAlignment.Top,
                                Fill = Brushes.White,
                                Stroke = Brushes.Black,
                                StrokeThickness = 2,
                            };

                            Panel.SetZIndex(Node, 99);
                            RenderOptions.SetEdgeMode(Node, EdgeMode.Unspecified);
                            BindingOperations.SetBinding(Node, Polygon.VisibilityProperty, BestemmingBinding);
                            this.Canvas.Children.Add(Node);
                        }

                    }

                }
                {
                    // The element's own activity is resolved with the same simulation rule from
                    // its Actief measure. An inactive element gets no flows.
                    bool Actief = Element.Actief;
                    if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                    {
                        if (Element.Maatregelen[(int)ElementMaatregelen.Actief].Actief)
                        {
                            switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                            {
                                case (int)SimulatieNrs.Maatregel:
                                    Actief = Element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value;
                                    break;
                                default:
                                    if (Element.Maatregelen[(int)ElementMaatregelen.Actief].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        Actief = Element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Bool.Value;// primair probleem complex is varianten 2
                                    }
                                    else
                                    {
                                        Actief = Element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value;
                                    }
                                    break;
                            }
                        }
                    }
                    if (Actief)
                    {
                        // Roof elements ("daken") are matched to their voorziening by
                        // FunderingOnderdeel description, and all others by ToplaagOnderdeel. With
                        // no match, Voorziening stays null, every volume below stays 0, and flows
                        // appear only with Override.
                        VoorzieningResultaat Voorziening = null;
                        if (Element.Groep.Omschrijving.Equals("daken"))
                        {
                            Voorziening = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving) && Parameter.Omschrijving.Equals(Element.FunderingOnderdeel.Omschrijving)).FirstOrDefault();
                        }
                        else
                        {
                            Voorziening = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving) && Parameter.Omschrijving.Equals(Element.ToplaagOnderdeel.Omschrijving)).FirstOrDefault();
                        }

                        PointCollection PointCollectionOverloop = new PointCollection();
                        PointCollection PointCollectionAfvoer = new PointCollection();
                        PointCollection ArrowPointCollectionAfvoer = new PointCollection();
                        PointCollection ArrowPointCollectionOverloop = new PointCollection();
                        // Overflow part, only for elements whose group allows overflow.
                        if (Element.Groep.Overloop)
                        {
                            // The ovl parameter holds the destination's position in
                            // ViewModel.Elementen. A value of 0, a missing parameter or a null Int
                            // means no overflow. In non-baseline simulations an active Overstorten
                            // measure replaces it, and the selected value must then be non-null.
                            int OverloopNr = 0;
                            if (Element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                            {
                                if (Element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int != null)
                                {
                                    OverloopNr = Element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value;
                                }
                            }
                            if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                            {
                                if (Element.Maatregelen[(int)ElementMaatregelen.Overstorten].Actief)
                                {
                                    switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel:
                                            OverloopNr = Element.Maatregelen[(int)ElementMaatregelen.Overstorten].Waarden[(int)MaatregelVarianten.PrimairComplex].Int.Value;
                                            break;
                                        default:
                                            if (Element.Maatregelen[(int)ElementMaatregelen.Overstorten].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                            {
                                                OverloopNr = Element.Maatregelen[(int)ElementMaatregelen.Overstorten].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Int.Value;// primair probleem complex is varianten 2
                                            }
                                            else
                                            {
                                                OverloopNr = Element.Maatregelen[(int)ElementMaatregelen.Overstorten].Waarden[(int)MaatregelVarianten.PrimairComplex].Int.Value;
                                            }
                                            break;
                                    }
                                }
                            }
                            // OverloopNr indexes ViewModel.Elementen, ElementenX and ElementenY
                            // alike, so those three must share positions.
                            if (OverloopNr > 0)
                            {
                                Element OverloopBestemming = this.ViewModel.Elementen[OverloopNr];
                                if (OverloopBestemming != null)
                                {
                                    // VolumeVanaf is the step growth of the voorziening's
                                    // cumulative Vrz.ovl. VolumeNaar is the larger positive step
                                    // growth of Dbt_vol over the Overstorten relations in either
                                    // direction between the two voorzieningen. Because VolumeNaar
                                    // starts at 0, a negative growth never counts.
                                    double VolumeVanaf = 0;
                                    double VolumeNaar = 0;
                                    if (Voorziening != null)
                                    {
                                        if (this.ViewModel.Instellingen.Tijdstip > 0)
                                        {
                                            double Volume = (double)Voorziening.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.ovl")).FirstOrDefault().Double;
                                            double VolumePrev = (double)Voorziening.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.ovl")).FirstOrDefault().Double;
                                            VolumeVanaf = Volume - VolumePrev;

                                            // The 1-based voorziening numbers are recomputed for
                                            // the overflow pair, this time to find Overstorten
                                            // relations instead of Bergen.
                                            int OverloopNummer = this.Resultaat.Voorzieningen.IndexOf(this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving)).FirstOrDefault()) + 1;
                                            int BestemmingNummer = this.Resultaat.Voorzieningen.IndexOf(this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(OverloopBestemming.Omschrijving)).FirstOrDefault()) + 1;
                                            RelatieResultaat RelatieVanUnaar = this.Resultaat.Relaties.Where(Parameter => (Parameter.Type.Equals((int)RelatieType.Overstorten) && Parameter.Van.Equals(OverloopNummer) && Parameter.Naar.Equals(BestemmingNummer))).FirstOrDefault();
                                            RelatieResultaat RelatieNaarvan = this.Resultaat.Relaties.Where(Parameter => (Parameter.Type.Equals((int)RelatieType.Overstorten) && Parameter.Van.Equals(BestemmingNummer) && Parameter.Naar.Equals(OverloopNummer))).FirstOrDefault();

                                            if (RelatieVanUnaar != null)
                                            {
                                                Volume = (double)RelatieVanUnaar.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                VolumePrev = (double)RelatieVanUnaar.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                // Example: a growth of 3 from element to destination
                                                // and 5 back leaves VolumeNaar at 5, while -2 and 0
                                                // leave it at 0.
                                                if (Volume - VolumePrev > VolumeNaar)
                                                {
                                                    Volume = (double)RelatieVanUnaar.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                    VolumePrev = (double)RelatieVanUnaar.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                    VolumeNaar = Volume - VolumePrev;
                                                }
                                            }
                                            if (RelatieNaarvan != null)
                                            {
                                                Volume = (double)RelatieNaarvan.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                VolumePrev = (double)RelatieNaarvan.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                if (Volume - VolumePrev > VolumeNaar)
                                                {
                                                    Volume = (double)RelatieNaarvan.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                    VolumePrev = (double)RelatieNaarvan.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Dbt_vol")).FirstOrDefault().Double;
                                                    VolumeNaar = Volume - VolumePrev;
                                                }
                                            }
                                        }
                                    }
                                    // A positive growth in Vrz.ovl or in either relation is enough
                                    // to draw the overflow.
                                    if ((VolumeVanaf > 0 || VolumeNaar > 0) | Override)
                                    {
                                        double OverloopStartX = 0;
                                        double OverloopEindX = 0;
                                        Boolean SameElement = false;
                                        // Horizontal end points depend on the side on which the
                                        // destination column lies. A column is DoorsnedeRijen /
                                        // AantalRijen of the canvas width, so with width 1000,
                                        // AantalRijen 10 and 2 rows it is 200 wide. A destination
                                        // to the left gets a line from 15 inside this element's
                                        // left edge to 15 inside the destination's right edge.
                                        if (this.ElementenX[OverloopNr] < this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)])
                                        {
                                            OverloopStartX = this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + 15;
                                            // Level-1 elements with a foundation part are inset
                                            // further by a tenth of their column width plus 1.
                                            // With the numbers above, 2 * 0.1 / 10 * 1000 = 20, so
                                            // 21 in all.
                                            if (Element.Niveau == 1 && Element.FunderingOnderdeel != null)
                                            {
                                                OverloopStartX += (Element.DoorsnedeRijen * 0.1 / this.AantalRijen) * this.Canvas.ActualWidth;
                                                OverloopStartX += 1;
                                            }
                                            OverloopEindX = this.ElementenX[OverloopNr] + ((double)OverloopBestemming.DoorsnedeRijen / (double)this.AantalRijen) * this.Canvas.ActualWidth - 15;
                                            if (OverloopBestemming.Niveau == 1 && OverloopBestemming.FunderingOnderdeel != null)
                                            {
                                                OverloopEindX -= (OverloopBestemming.DoorsnedeRijen * 0.1 / this.AantalRijen) * this.Canvas.ActualWidth;
                                                OverloopEindX -= 1;
                                            }
                                        }
                                        else if (this.ElementenX[OverloopNr] > this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)])
                                        {
                                            // Destination to the right: the line starts 15 inside
                                            // this element's right edge and ends 15 inside the
                                            // destination's left edge, with the same level-1
                                            // insets applied in the other direction.
                                            OverloopStartX = this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + ((double)Element.DoorsnedeRijen / (double)this.AantalRijen) * this.Canvas.ActualWidth - 15;
                                            if (Element.Niveau == 1 && Element.FunderingOnderdeel != null)
                                            {
                                                OverloopStartX -= (Element.DoorsnedeRijen * 0.1 / this.AantalRijen) * this.Canvas.ActualWidth;
                                                OverloopStartX -= 1;
                                            }
                                            OverloopEindX = this.ElementenX[OverloopNr] + 15;
                                            if (OverloopBestemming.Niveau == 1 && OverloopBestemming.FunderingOnderdeel != null)
                                            {
                                                OverloopEindX += (OverloopBestemming.DoorsnedeRijen * 0.1 / this.AantalRijen) * this.Canvas.ActualWidth;
                                                OverloopEindX += 1;
                                            }
                                        }
                                        else
                                        {
                                            // Equal X means the destination shares this column, so
                                            // start and end both sit at the centre of the
                                            // destination column.
                                            OverloopStartX = this.ElementenX[OverloopNr] + (double)OverloopBestemming.DoorsnedeRijen / (double)this.AantalRijen * this.Canvas.ActualWidth / 2;
                                            OverloopEindX = this.ElementenX[OverloopNr] + (double)OverloopBestemming.DoorsnedeRijen / (double)this.AantalRijen * this.Canvas.ActualWidth / 2;
                                            SameElement = true;
                                        }

                                        // Same-column route: from the element to the midway Y,
                                        // then to 8 short of the destination, all 5 right of
                                        // centre. The middle points share one X, so the line is
                                        // straight and the arrowhead below is vertical.
                                        if (SameElement)
                                        {
                                            PointCollectionOverloop.Add(new Point(OverloopStartX + 5, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)]));
                                            PointCollectionOverloop.Add(new Point(OverloopStartX + 5, (this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenY[OverloopNr]) / 2));
                                            PointCollectionOverloop.Add(new Point(OverloopEindX + 5, (this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] + this.ElementenY[OverloopNr]) / 2));
                                            if (this.ElementenY[OverloopNr] > this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)])
                                            {
                                                PointCollectionOverloop.Add(new Point(OverloopEindX + 5, this.ElementenY[OverloopNr] - 8));
                                            }
                                            else
                                            {
                                                PointCollectionOverloop.Add(new Point(OverloopEindX + 5, this.ElementenY[OverloopNr] + 8));
                                            }
                                        }
                                        else
                                        {
                                            // When both top layers allow coupling, the line starts
                                            // 8 above the element, so the second arrowhead drawn
                                            // at the start, 8 long, ends on the element's Y.
                                            // Otherwise it starts on the element's Y.
                                            if (!(Element.ToplaagOnderdeel.KoppelingMogelijk && OverloopBestemming.ToplaagOnderdeel.KoppelingMogelijk))
                                            {
                                                PointCollectionOverloop.Add(new Point(OverloopStartX, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)]));
                                            }
                                            else
                                            {
                                                PointCollectionOverloop.Add(new Point(OverloopStartX, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] - 8));
                                            }
                                            // The horizontal run lies above both ends. When the
                                            // destination is lower on screen (greater Y), it runs
                                            // 10 above a roof source or 20 above any other source;
                                            // otherwise it runs 20 above the destination.
                                            if (this.ElementenY[OverloopNr] > this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)])
                                            {
                                                if (Element.Groep.Omschrijving.Equals("daken"))
                                                {
                                                    PointCollectionOverloop.Add(new Point(OverloopStartX, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] - 10));
                                                    PointCollectionOverloop.Add(new Point(OverloopEindX, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] - 10));
                                                }
                                                else
                                                {
                                                    PointCollectionOverloop.Add(new Point(OverloopStartX, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] - 20));
                                                    PointCollectionOverloop.Add(new Point(OverloopEindX, this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)] - 20));
                                                }
                                            }
                                            else
                                            {
                                                PointCollectionOverloop.Add(new Point(OverloopStartX, this.ElementenY[OverloopNr] - 20));
                                                PointCollectionOverloop.Add(new Point(OverloopEindX, this.ElementenY[OverloopNr] - 20));
                                            }
                                            // The line stops 8 short of the destination's Y so
                                            // that the 8-long arrowhead ends on it. Example: a
                                            // destination at Y 300 gives a last point at 292 after
                                            // one at 280, and the arrow tip lands on 300.
                                            PointCollectionOverloop.Add(new Point(OverloopEindX, this.ElementenY[OverloopNr] - 8));
                                        }

                                        // Red, 1 wide, with visibility taken from the Overloop
                                        // property.
                                        Polyline OverloopNode = new Polyline()
                                        {
                                            Points = PointCollectionOverloop,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Top,
                                            Stroke = Brushes.Red,
                                            StrokeThickness = 1,
                                        };

                                        Panel.SetZIndex(OverloopNode, 98);
                                        RenderOptions.SetEdgeMode(OverloopNode, EdgeMode.Aliased);
                                        BindingOperations.SetBinding(OverloopNode, Polyline.VisibilityProperty, OverloopBinding);
                                        this.Canvas.Children.Add(OverloopNode);


                                        // Pijl
                                        double LastX = PointCollectionOverloop.LastOrDefault().X;
                                        // The arrowhead follows the final segment, from the
                                        // second-to-last point to the last. Every overflow route
                                        // has four points, so Count - 2 is always a valid index.
                                        double LastY = PointCollectionOverloop.LastOrDefault().Y;
                                        double PreLastX = PointCollectionOverloop[PointCollectionOverloop.Count - 2].X;
                                        double PreLastY = PointCollectionOverloop[PointCollectionOverloop.Count - 2].Y;

                                        double dirY = 0;
                                        // For a vertical final segment, the base is 10 wide across
                                        // the last point and the tip lies 8 beyond it: down when
                                        // the segment goes down (dirY 1), up otherwise. The first
                                        // point is repeated to close the outline. A horizontal
                                        // segment gets the same shape turned, with dirY acting as
                                        // the X direction. A diagonal segment adds no points, so
                                        // no arrowhead shows.
                                        if (LastX.Equals(PreLastX))
                                        {
                                            if (LastY > PreLastY)
                                            {
                                                dirY = 1;
                                            }
                                            else
                                            {
                                                dirY = -1;
                                            }

                                            ArrowPointCollectionOverloop.Add(new Point(LastX - 5, LastY));
                                            ArrowPointCollectionOverloop.Add(new Point(LastX + 5, LastY));
                                            ArrowPointCollectionOverloop.Add(new Point(LastX, LastY + dirY * 8));
                                            ArrowPointCollectionOverloop.Add(new Point(LastX - 5, LastY));
                                        }
                                        else if (LastY.Equals(PreLastY))
                                        {
                                            if (LastX > PreLastX)
                                            {
                                                dirY = 1;
                                            }
                                            else
                                            {
                                                dirY = -1;
                                            }

                                            ArrowPointCollectionOverloop.Add(new Point(LastX, LastY - 5));
                                            ArrowPointCollectionOverloop.Add(new Point(LastX, LastY + 5));
                                            ArrowPointCollectionOverloop.Add(new Point(LastX + dirY * 8, LastY));
                                            ArrowPointCollectionOverloop.Add(new Point(LastX, LastY - 5));
                                        }

                                        // Filled red with no stroke, and bound to Overloop like
                                        // its line.
                                        Polygon OverloopArrow = new Polygon()
                                        {
                                            Points = ArrowPointCollectionOverloop,
                                            HorizontalAlignment = HorizontalAlignment.Left,
                                            VerticalAlignment = VerticalAlignment.Top,
                                            Fill = Brushes.Red,
                                        };

                                        Panel.SetZIndex(OverloopArrow, 98);
                                        RenderOptions.SetEdgeMode(OverloopArrow, EdgeMode.Unspecified);
                                        BindingOperations.SetBinding(OverloopArrow, Polygon.VisibilityProperty, OverloopBinding);
                                        this.Canvas.Children.Add(OverloopArrow);

                                        // With coupling on both sides, a second arrowhead is drawn
                                        // at the start, using the first two points as the last
                                        // pair. Example: a start at Y 292 for an element at 300,
                                        // followed by a point at 280, gives dirY 1 and a tip at
                                        // 300, pointing into the source element.
                                        if (Element.ToplaagOnderdeel.KoppelingMogelijk && OverloopBestemming.ToplaagOnderdeel.KoppelingMogelijk)
                                        {
                                            // Pijl
                                            ArrowPointCollectionOverloop = new PointCollection();
                                            LastX = PointCollectionOverloop.FirstOrDefault().X;
                                            LastY = PointCollectionOverloop.FirstOrDefault().Y;
                                            PreLastX = PointCollectionOverloop[1].X;
                                            PreLastY = PointCollectionOverloop[1].Y;

                                            dirY = 0;
                                            if (LastX.Equals(PreLastX))
                                            {
                                                if (LastY > PreLastY)
                                                {
                                                    dirY = 1;
                                                }
                                                else
                                                {
                                                    dirY = -1;
                                                }

                                                ArrowPointCollectionOverloop.Add(new Point(LastX - 5, LastY));
                                                ArrowPointCollectionOverloop.Add(new Point(LastX + 5, LastY));
                                                ArrowPointCollectionOverloop.Add(new Point(LastX, LastY + dirY * 8));
                                                ArrowPointCollectionOverloop.Add(new Point(LastX - 5, LastY));
                                            }
                                            else if (LastY.Equals(PreLastY))
                                            {
                                                if (LastX > PreLastX)
                                                {
                                                    dirY = 1;
                                                }
                                                else
                                                {
                                                    dirY = -1;
                                                }

                                                ArrowPointCollectionOverloop.Add(new Point(LastX, LastY - 5));
                                                ArrowPointCollectionOverloop.Add(new Point(LastX, LastY + 5));
                                                ArrowPointCollectionOverloop.Add(new Point(LastX + dirY * 8, LastY));
                                                ArrowPointCollectionOverloop.Add(new Point(LastX, LastY - 5));
                                            }

                                            OverloopArrow = new Polygon()
                                            {
                                                Points = ArrowPointCollectionOverloop,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Fill = Brushes.Red,
                                            };

                                            Panel.SetZIndex(OverloopArrow, 98);
                                            RenderOptions.SetEdgeMode(OverloopArrow, EdgeMode.Unspecified);
                                            BindingOperations.SetBinding(OverloopArrow, Polygon.VisibilityProperty, OverloopBinding);
                                            this.Canvas.Children.Add(OverloopArrow);
                                        }
                                    }
                                }
                            }
                        }
                        // An element described as "benuttingstank" always takes the discharge
                        // path, even when its group has no Afvoer and no target is set. Its line
                        // then runs vertically to a computed Y instead of to another element.
                        Boolean FossielGrondwater = false;
                        if (Element.Omschrijving.Equals("benuttingstank"))
                        {
                            FossielGrondwater = true;
                        }
                        if (Element.Groep.Afvoer | FossielGrondwater)
                        {
                            // The led parameter gives the discharge target's position in
                            // ViewModel.Elementen, with 0 or a missing value meaning none. In
                            // non-baseline simulations an active Afvoeren measure replaces it
                            // through the usual variant rule, and the selected value must be
                            // non-null.
                            int AfvoerNr = 0;
                            if (Element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("led")).FirstOrDefault() != null)
                            {
                                if (Element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("led")).FirstOrDefault().Int != null)
                                {
                                    AfvoerNr = Element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("led")).FirstOrDefault().Int.Value;
                                }
                            }
                            if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                            {
                                if (Element.Maatregelen[(int)ElementMaatregelen.Afvoeren].Actief)
                                {
                                    switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel:
                                            AfvoerNr = Element.Maatregelen[(int)ElementMaatregelen.Afvoeren].Waarden[(int)MaatregelVarianten.PrimairComplex].Int.Value;
                                            break;
                                        default:
                                            if (Element.Maatregelen[(int)ElementMaatregelen.Afvoeren].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                            {
                                                AfvoerNr = Element.Maatregelen[(int)ElementMaatregelen.Afvoeren].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Int.Value;// primair probleem complex is varianten 2
                                            }
                                            else
                                            {
                                                AfvoerNr = Element.Maatregelen[(int)ElementMaatregelen.Afvoeren].Waarden[(int)MaatregelVarianten.PrimairComplex].Int.Value;
                                            }
                                            break;
                                    }
                                }
                            }
                            if (AfvoerNr > 0 | FossielGrondwater)
                            {
                                // With FossielGrondwater and AfvoerNr 0, this reads the element at
                                // position 0, which then supplies the activity check below.
                                Element AfvoerBestemming = this.ViewModel.Elementen[AfvoerNr];
                                if (AfvoerBestemming != null | FossielGrondwater)
                                {
                                    // The target's own activity is resolved as for the element. It
                                    // must hold unless FossielGrondwater is set.
                                    bool AfvoerActief = AfvoerBestemming.Actief;
                                    if (Simulaties.IndexOf(this.Resultaat.Simulatie) > 0)
                                    {
                                        if (AfvoerBestemming.Maatregelen[(int)ElementMaatregelen.Actief].Actief)
                                        {
                                            switch (Simulaties.IndexOf(this.Resultaat.Simulatie))
                                            {
                                                case (int)SimulatieNrs.Maatregel:
                                                    AfvoerActief = AfvoerBestemming.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value;
                                                    break;
                                                default:
                                                    if (AfvoerBestemming.Maatregelen[(int)ElementMaatregelen.Actief].Varianten[Simulaties.IndexOf(this.Resultaat.Simulatie) - 2])
                                                    {
                                                        AfvoerActief = AfvoerBestemming.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[Simulaties.IndexOf(this.Resultaat.Simulatie) - 1].Bool.Value;// primair probleem complex is varianten 2
                                                    }
                                                    else
                                                    {
                                                        AfvoerActief = AfvoerBestemming.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value;
                                                    }
                                                    break;
                                            }
                                        }
                                    }
                                    if (AfvoerActief | FossielGrondwater)
                                    {
                                        // Discharge volume is the step growth of the voorziening's
                                        // cumulative Vrz.led. It is 0 at Tijdstip 0 or without a
                                        // voorziening.
                                        double VolumeAfvoer = 0;
                                        if (Voorziening != null)
                                        {
                                            if (this.ViewModel.Instellingen.Tijdstip > 0)
                                            {
                                                double Volume = (double)Voorziening.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double;
                                                double VolumePrev = (double)Voorziening.TijdVerloop[this.ViewModel.Instellingen.Tijdstip - 1].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led")).FirstOrDefault().Double;
                                                VolumeAfvoer = Volume - VolumePrev;
                                            }
                                        }
                                        if (VolumeAfvoer > 0 | Override)
                                        {
                                            // Coupling marks a straight vertical route. It is set
                                            // when source and target share a column, and in the
                                            // FossielGrondwater case.
                                            Boolean Coupling = false;
                                            double AfvoerStartX = 0;
                                            double AfvoerEindX = 0;
                                            double AfvoerStartY = this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)];
                                            double AfvoerEindY = this.ElementenY[AfvoerNr];
                                            // For FossielGrondwater the end Y comes from h and the
                                            // MaaiveldAsMinimum and MaaiveldAsMaximum fields.
                                            // Example with h 600, minimum 0 and maximum 1000:
                                            // GrondwaterMaxHeight is 410. Then (0 + 1) * 1000 /
                                            // 1000 * 410 = 410, adding 0.125 / 3 * 600 = 25 gives
                                            // 435, and the end Y is 50 + 435 + 8 = 493.
                                            if (FossielGrondwater)
                                            {
                                                double HeightRatio = 0.125;
                                                double GrondwaterMaxHeight = (0.725 * h) - 25;
                                                double GrondwaterPixelHeight = (MaaiveldAsMinimum + MaaiveldAsMaximum / 1000) * 1000 / MaaiveldAsMaximum * GrondwaterMaxHeight;
                                                GrondwaterPixelHeight += (HeightRatio * 1.0 / 3 * h);
                                                AfvoerEindY = (HeightRatio * 2.0 / 3 * h) + GrondwaterPixelHeight + 8;
                                            }
                                            else
                                            {
                                                AfvoerEindY = this.ElementenY[AfvoerNr];
                                            }

                                            // Roofs start from ElementenSubY; all other elements
                                            // start from ElementenY.
                                            if (Element.Groep.Omschrijving.Equals("daken"))
                                            {
                                                AfvoerStartY = this.ElementenSubY[this.ViewModel.Elementen.IndexOf(Element)];
                                            }
                                            else
                                            {
                                                AfvoerStartY = this.ElementenY[this.ViewModel.Elementen.IndexOf(Element)];
                                            }
                                            // The start X defaults to the centre of this element's
                                            // column, and the side cases below may move it.
                                            AfvoerStartX = this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + ((double)Element.DoorsnedeRijen / (double)this.AantalRijen) * this.Canvas.ActualWidth / 2;
                                            if (!FossielGrondwater)
                                            {
                                                // Target to the left: a roof starts 5 inside its own
                                                // left edge. The end lies 5 inside the target's
                                                // right edge, inset like overflow lines for a
                                                // level-1 target with a foundation, then moved 13
                                                // right for any level-1 target.
                                                if (this.ElementenX[AfvoerNr] < this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)])
                                                {
                                                    if (Element.Groep.Omschrijving.Equals("daken"))
                                                    {
                                                        AfvoerStartX = this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + 5;
                                                    }
                                                    AfvoerEindX = this.ElementenX[AfvoerNr] + ((double)AfvoerBestemming.DoorsnedeRijen / (double)this.AantalRijen) * this.Canvas.ActualWidth - 5;
                                                    if (AfvoerBestemming.Niveau == 1 && AfvoerBestemming.FunderingOnderdeel != null)
                                                    {
                                                        AfvoerEindX -= (AfvoerBestemming.DoorsnedeRijen * 0.1 / this.AantalRijen) * this.Canvas.ActualWidth;
                                                        AfvoerEindX -= 1;
                                                    }
                                                    if (AfvoerBestemming.Niveau == 1)
                                                    {
                                                        AfvoerEindX += 13;
                                                    }
                                                }
                                                else if (this.ElementenX[AfvoerNr] > this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)])
                                                {
                                                    // Target to the right: a roof starts 5 inside its
                                                    // right edge, and the end lies 5 inside the target's
                                                    // left edge. Level-1 targets get the foundation
                                                    // inset and are moved 13 left.
                                                    if (Element.Groep.Omschrijving.Equals("daken"))
                                                    {
                                                        AfvoerStartX = this.ElementenX[this.ViewModel.Elementen.IndexOf(Element)] + ((double)Element.DoorsnedeRijen / (double)this.AantalRijen) * this.Canvas.ActualWidth - 5;
                                                    }
                                                    AfvoerEindX = this.ElementenX[AfvoerNr] + 5;
                                                    if (AfvoerBestemming.Niveau == 1 && AfvoerBestemming.FunderingOnderdeel != null)
                                                    {
                                                        AfvoerEindX += (AfvoerBestemming.DoorsnedeRijen * 0.1 / this.AantalRijen) * this.Canvas.ActualWidth;
                                                        AfvoerEindX += 1;
                                                    }
                                                    if (AfvoerBestemming.Niveau == 1)
                                                    {
                                                        // Keeps the final horizontal run going right after
                                                        // the 13 shift. With start 500 and end 510, the
                                                        // start moves to 495 and the end becomes 497.
                                                        if (AfvoerEindX > AfvoerStartX && AfvoerEindX - 13 <= AfvoerStartX)
                                                        {
                                                            AfvoerStartX = AfvoerEindX - 15;
                                                        }
                                                        AfvoerEindX -= 13;
                                                    }
                                                }
                                                else
                                                {
                                                    // Same column: a vertical route at the centre of the
                                                    // target column.
                                                    AfvoerStartX = this.ElementenX[AfvoerNr] + (double)AfvoerBestemming.DoorsnedeRijen / (double)this.AantalRijen * this.Canvas.ActualWidth / 2;
                                                    AfvoerEindX = this.ElementenX[AfvoerNr] + (double)AfvoerBestemming.DoorsnedeRijen / (double)this.AantalRijen * this.Canvas.ActualWidth / 2;
                                                    Coupling = true;
                                                }
                                            }
                                            else
                                            {
                                                // The vertical route for FossielGrondwater sits at
                                                // the centre of the element whose DoorsnedeIndex is
                                                // one above this element's, and such an element must
                                                // exist.
                                                Element ThuisElement = this.ViewModel.Elementen.Where(Parameter => Parameter.DoorsnedeIndex.Equals(Element.DoorsnedeIndex + 1)).FirstOrDefault();
                                                AfvoerStartX = this.ElementenX[this.ViewModel.Elementen.IndexOf(ThuisElement)] + (double)ThuisElement.DoorsnedeRijen / (double)this.AantalRijen * this.Canvas.ActualWidth / 2;
                                                AfvoerEindX = this.ElementenX[this.ViewModel.Elementen.IndexOf(ThuisElement)] + (double)ThuisElement.DoorsnedeRijen / (double)this.AantalRijen * this.Canvas.ActualWidth / 2;
                                                Coupling = true;
                                            }
                                            // Vertical routes go to the middle Y and then to 8
                                            // short of the end. For ordinary targets they are
                                            // shifted 5 left of centre, which puts them 10 apart
                                            // from a same-column overflow line at 5 right.
                                            if (Coupling)
                                            {
                                                if (!FossielGrondwater)
                                                {
                                                    PointCollectionAfvoer.Add(new Point(AfvoerStartX - 5, AfvoerStartY));
                                                    PointCollectionAfvoer.Add(new Point(AfvoerStartX - 5, (AfvoerStartY + AfvoerEindY) / 2));
                                                    PointCollectionAfvoer.Add(new Point(AfvoerEindX - 5, (AfvoerStartY + AfvoerEindY) / 2));
                                                    PointCollectionAfvoer.Add(new Point(AfvoerEindX - 5, AfvoerEindY - 8));
                                                }
                                                else
                                                {
                                                    PointCollectionAfvoer.Add(new Point(AfvoerStartX, AfvoerStartY));
                                                    PointCollectionAfvoer.Add(new Point(AfvoerStartX, (AfvoerStartY + AfvoerEindY) / 2));
                                                    PointCollectionAfvoer.Add(new Point(AfvoerEindX, (AfvoerStartY + AfvoerEindY) / 2));
                                                    PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerEindY - 8));
                                                }
                                            }
                                            else
                                            {
                                                // Lines into an "infiltreren" target end 10 lower.
                                                if (AfvoerBestemming.Groep.Omschrijving.Equals("infiltreren"))
                                                {
                                                    AfvoerEindY += 10;
                                                }
                                                PointCollectionAfvoer.Add(new Point(AfvoerStartX, AfvoerStartY));
                                                // Roof sources and level-1 targets: a level-1 target
                                                // is reached by a horizontal run 5 below its Y that
                                                // ends on the adjusted end X, so its arrowhead
                                                // points sideways. A roof draining to any other
                                                // target goes to 30 above the target, crosses over
                                                // and comes down to 8 short of it.
                                                if (Element.Groep.Omschrijving.Equals("daken") || AfvoerBestemming.Niveau == 1)
                                                {
                                                    if (AfvoerBestemming.Niveau == 1)
                                                    {
                                                        PointCollectionAfvoer.Add(new Point(AfvoerStartX, AfvoerEindY + 5));
                                                        PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerEindY + 5));
                                                    }
                                                    else
                                                    {
                                                        PointCollectionAfvoer.Add(new Point(AfvoerStartX, AfvoerEindY - 30));
                                                        PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerEindY - 30));
                                                        PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerEindY - 8));
                                                    }
                                                }
                                                else
                                                {
                                                    // Other routes cross 10 above whichever end is
                                                    // higher on screen (smaller Y), then finish 8 short
                                                    // of the target.
                                                    if (AfvoerEindY > AfvoerStartY)
                                                    {
                                                        PointCollectionAfvoer.Add(new Point(AfvoerStartX, AfvoerStartY - 10));
                                                        PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerStartY - 10));
                                                    }
                                                    else
                                                    {
                                                        PointCollectionAfvoer.Add(new Point(AfvoerStartX, AfvoerEindY - 10));
                                                        PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerEindY - 10));
                                                    }
                                                    PointCollectionAfvoer.Add(new Point(AfvoerEindX, AfvoerEindY - 8));
                                                }
                                            }


                                            // Blue, 1 wide, with tooltip "afvoer" and visibility
                                            // taken from the Afvoer property.
                                            Polyline LozingNode = new Polyline()
                                            {
                                                ToolTip = "afvoer",
                                                Points = PointCollectionAfvoer,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Stroke = Brushes.Blue,
                                                StrokeThickness = 1,
                                            };

                                            // Flows sit at z-index 98, below the passage markers
                                            // at 99.
                                            Panel.SetZIndex(LozingNode, 98);
                                            RenderOptions.SetEdgeMode(LozingNode, EdgeMode.Aliased);
                                            BindingOperations.SetBinding(LozingNode, Polyline.VisibilityProperty, AfvoerBinding);
                                            this.Canvas.Children.Add(LozingNode);

                                            // Pijl
                                            double LastX = PointCollectionAfvoer.LastOrDefault().X;
                                            // The arrowhead follows the final segment as for
                                            // overflow lines. Every discharge route has at least
                                            // three points, so Count - 2 is valid.
                                            double LastY = PointCollectionAfvoer.LastOrDefault().Y;
                                            double PreLastX = PointCollectionAfvoer[PointCollectionAfvoer.Count - 2].X;
                                            double PreLastY = PointCollectionAfvoer[PointCollectionAfvoer.Count - 2].Y;

                                            double dirY = 0;
                                            if (LastX.Equals(PreLastX))
                                            {
                                                if (LastY > PreLastY)
                                                {
                                                    dirY = 1;
                                                }
                                                else
                                                {
                                                    dirY = -1;
                                                }

                                                ArrowPointCollectionAfvoer.Add(new Point(LastX - 5, LastY));
                                                ArrowPointCollectionAfvoer.Add(new Point(LastX + 5, LastY));
                                                ArrowPointCollectionAfvoer.Add(new Point(LastX, LastY + dirY * 8));
                                                ArrowPointCollectionAfvoer.Add(new Point(LastX - 5, LastY));
                                            }
                                            else if (LastY.Equals(PreLastY))
                                            {
                                                if (LastX > PreLastX)
                                                {
                                                    dirY = 1;
                                                }
                                                else
                                                {
                                                    dirY = -1;
                                                }

                                                ArrowPointCollectionAfvoer.Add(new Point(LastX, LastY - 5));
                                                ArrowPointCollectionAfvoer.Add(new Point(LastX, LastY + 5));
                                                ArrowPointCollectionAfvoer.Add(new Point(LastX + dirY * 8, LastY));
                                                ArrowPointCollectionAfvoer.Add(new Point(LastX, LastY - 5));
                                            }

                                            // Filled blue arrowhead that shares its line's tooltip
                                            // and Afvoer binding.
                                            Polygon LozingArrow = new Polygon()
                                            {
                                                ToolTip = "afvoer",
                                                Points = ArrowPointCollectionAfvoer,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                VerticalAlignment = VerticalAlignment.Top,
                                                Fill = Brushes.Blue,
                                            };

                                            Panel.SetZIndex(LozingArrow, 98);
                                            RenderOptions.SetEdgeMode(LozingArrow, EdgeMode.Unspecified);
                                            BindingOperations.SetBinding(LozingArrow, Polygon.VisibilityProperty, AfvoerBinding);
                                            this.Canvas.Children.Add(LozingArrow);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

    }
}
