/*
 * Draws the water filling of one simulation result, at the minute in Instellingen.Tijdstip, as
 * semi-transparent rectangles on the window's canvas. It first removes the fill rectangles of an
 * earlier call. It then walks the elements twice in DoorsnedeIndex order. The first pass works out
 * which values apply to the chosen simulation, turns stored volumes from the result's
 * Voorzieningen into fill fractions, and draws roofs, ground-level elements and structures. It
 * also records the above-ground fractions that the second pass uses to draw roof storage heights,
 * so the two passes must keep this order. BestemmingenTekenen(false) runs at the end.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for Doorsnede.xaml
    /// </summary>
    public partial class Doorsnede : MetroWindow, INotifyPropertyChanged
    {
        // Doorsnedes visualiseren
        public void VullingTekenen()
        {
            // The storm is looked up as Buien[Neerslag - 1], so Resultaat.Neerslag counts from 1.
            // For example, Neerslag 3 names Buien[2]. The title also shows the simulation name and
            // the minute that every volume lookup below reads from TijdVerloop.
            this.Title = "waterstanden perceel [" + MainWindow.Window.BestandNaam + "]" + " - bui: " + this.ViewModel.Buien[this.Resultaat.Neerslag - 1].Naam + " - " + this.Resultaat.Simulatie + " na " + this.ViewModel.Instellingen.Tijdstip + " minuten";
            // The position of Resultaat.Simulatie in this list picks the value set. Index 0 is the
            // current situation and 1 the measure. Indices 2 to 4 are the variants, which read the
            // flag Varianten[index - 2] and the value Waarden[index - 1]. For example, "variant 2"
            // has index 3, so it checks Varianten[1] and, when that is set, takes Waarden[2]. If
            // the flag is not set, Waarden[0] is used instead. Waarden[0] is the measure value.
            List<String> SimulatieOpties = new List<String> { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

            // The three fractions split the canvas height into a roof band at the top (0.125), a
            // ground band (0.725) and a band for structures at the bottom (0.15). They add up to
            // exactly 1.0. Every vertical position below is built from these fractions.
            Canvas Doorsnede = this.Canvas;
            Double DakAanslag = 0.125, Bovenkant = 0.725, Onderkant = 0.15;
            // When the window has no canvas, nothing is drawn or removed, but BestemmingenTekenen
            // is still called at the end.
            if (Doorsnede != null)
            {
                // Standaard volumekleur
                SolidColorBrush Vulling = (SolidColorBrush)new BrushConverter().ConvertFrom("#558ED5");
                // Standaard volume transparantie
                Double Kleuring = 0.5;

                // Verwijderen van vorige doorsnede uit het canvas
                List<UIElement> Verwijderen = new List<UIElement>();
                // Rectangles to remove are first gathered in a list and removed afterwards.
                // Removing children from Doorsnede.Children while enumerating it would throw.
                foreach (UIElement Element in Doorsnede.Children)
                {
                    // The type test is exact, so only plain Rectangle shapes are considered for
                    // removal.
                    if (Element.GetType().Equals(typeof(System.Windows.Shapes.Rectangle)))
                    {
                        // Every fill shape drawn by this method gets Opacity Kleuring (0.5).
                        // Comparing against that value is how earlier fill is told apart from the
                        // other shapes on the canvas. Any other Rectangle with exactly this
                        // opacity is removed as well.
                        if (((System.Windows.Shapes.Rectangle)Element).Opacity.Equals(Kleuring))
                        {
                            Verwijderen.Add(Element);
                        }
                    }
                }

                foreach (UIElement Element in Verwijderen)
                {
                    Doorsnede.Children.Remove(Element);
                }

                // ElmType is the primary option of the first underwater element. Later, when a
                // secondary or tertiary option is "geen", its ku_vrt value stands in for the
                // elm_hoo height.
                ElementType ElmType = this.ViewModel.OnderwaterElementen[0].PrimaireOptie;
                // For any simulation other than the current situation, measure 3 of the underwater
                // element can replace ElmType. It uses the same three-way choice between measure
                // value, variant value and measure fallback that repeats for every measure below.
                if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie) > 0)
                {
                    if (this.ViewModel.OnderwaterElementen[0].Maatregelen[3].Actief)
                    {
                        // Index 1 is the measure itself, so the first value slot is taken.
                        if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                        {
                            // Waarden[0] holds the measure's own element type.
                            ElmType = this.ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[0].ElementType;
                        }
                        else if (this.ViewModel.OnderwaterElementen[0].Maatregelen[3].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                        {
                            // A variant with its flag set reads its own slot. For example,
                            // "variant 1" has index 2, so it reads Waarden[1].
                            ElmType = this.ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].ElementType;
                        }
                        else
                        {
                            // A variant without its flag falls back to the measure value in
                            // Waarden[0].
                            ElmType = this.ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[0].ElementType;
                        }
                    }
                }

                // Bepalen breedte en hoogte canvas + aantal waterlagen
                Double CanvasBreedte = Doorsnede.ActualWidth, CanvasHoogte = Doorsnede.ActualHeight - 2, MaaiveldHoogte = Bovenkant * CanvasHoogte - 25.0, KunstHoogte = Onderkant * CanvasHoogte - 20.0;

                // Before layout, ActualWidth and ActualHeight are 0, and then nothing is drawn.
                // The previous line derives the pixel heights. For example, an ActualHeight of 402
                // gives CanvasHoogte 400, MaaiveldHoogte 0.725 × 400 − 25 = 265 and KunstHoogte
                // 0.15 × 400 − 20 = 40.
                if (CanvasBreedte > 0 && CanvasHoogte > 0)
                {
                    // Rij is the running column position in row units. Only active level-0
                    // elements advance it. Every shape's left edge is Rij / AantalRijen ×
                    // CanvasBreedte. For example, Rij 3 with AantalRijen 12 on a 600-pixel canvas
                    // puts the left edge at 150.
                    Int32 Rij = 0;
                    // VergelijkingAchter starts at the sentinel -1, so the first pass records only the
                    // first non-"Voor" level element. VergelijkingVoor keeps the last
                    // "Voor" value.
                    Double VergelijkingVoor = 0.0, VergelijkingAchter = -1;

                    // The order by DoorsnedeIndex fixes the left-to-right placement. Because Rij
                    // accumulates in this order, the second pass must use the same order to line
                    // up with the first.
                    foreach (Element Element in this.ViewModel.Elementen.OrderBy(Parameter => Parameter.DoorsnedeIndex))
                    {
                        // Measure 0 switches an element on or off for the chosen simulation. It
                        // uses the Bool of the measure slot picked by the same three-way rule as
                        // ElmType.
                        Boolean Actief = Element.Actief;
                        if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie) > 0)
                        {
                            if (Element.Maatregelen[0].Actief)
                            {
                                if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                {
                                    // For the measure simulation, the element's state comes from
                                    // the first value slot.
                                    Actief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                                }
                                else if (Element.Maatregelen[0].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                {
                                    // A variant with its flag set takes the switch from its own
                                    // value slot.
                                    Actief = Element.Maatregelen[0].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].Bool.Value;
                                }
                                else
                                {
                                    // A variant without its flag uses the measure's switch.
                                    Actief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                                }
                            }
                        }

                        // Inactive elements draw nothing and do not advance Rij, so they take up
                        // no column.
                        if (Actief)
                        {
                            // Parameters of the chosen options are collected into these two lists.
                            // The element's IndexPrimair, IndexSecundair and IndexTertiair decide
                            // which list receives each option's parameters. The array has two
                            // entries, so those indices must be 0 or 1.
                            ObservableCollection<Parameter> PrimaireParameters = new ObservableCollection<Parameter>(), SecundaireParameters = new ObservableCollection<Parameter>();
                            ObservableCollection<Parameter>[] ElementParameters = { PrimaireParameters, SecundaireParameters };

                            // Oppervlak element bepalen
                            Double OppervlakElement = 0.0;
                            // The afv_opp parameter gives the element's area, parsed with the
                            // invariant culture. When it is absent, the area stays 0.
                            if (Element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault() != null)
                            {
                                Double.TryParse(Element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakElement);
                            }
                            // Maaiveldhoogte bepalen
                            Double MaaiveldElement = 0.0;
                            // The mvd_niv parameter gives the ground level. It is divided by 1000
                            // further down, once the element is known to be drawn.
                            if (Element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                            {
                                Double.TryParse(Element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldElement);
                            }

                            // Parameters toekennen via huidige opties
                            ElementType Optie = Element.PrimaireOptie;
                            // The three options start as the element's own choices. Measures 3, 4
                            // and 5 can replace them for non-current simulations.
                            ElementType Secundair = Element.SecundaireOptie;
                            ElementType Tertiair = Element.TertiaireOptie;
                            // Measures 1 to 5 override, in order: the area, the ground level, the
                            // primary option, the secondary option and the tertiary option. Each
                            // uses the same measure/variant/fallback selection as measure 0.
                            if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie) > 0)
                            {
                                if (Element.Maatregelen[1].Actief)
                                {
                                    if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                    {
                                        // TryParse sets its out value to 0 when parsing fails. An
                                        // unreadable measure area therefore replaces the area with
                                        // 0, which can exclude the element at the area check
                                        // below.
                                        Double.TryParse(Element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakElement);
                                    }
                                    else if (Element.Maatregelen[1].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        // The variant's own slot, Waarden[index - 1], supplies the
                                        // area.
                                        Double.TryParse(Element.Maatregelen[1].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakElement);
                                    }
                                    else
                                    {
                                        // The fallback for an unflagged variant is the measure's
                                        // area in Waarden[0].
                                        Double.TryParse(Element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakElement);
                                    }
                                }

                                // Measure 2 overrides the ground level in the same raw units as
                                // mvd_niv, before the division by 1000.
                                if (Element.Maatregelen[2].Actief)
                                {
                                    if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                    {
                                        // As with the area, a failed parse leaves the ground level
                                        // at 0.
                                        Double.TryParse(Element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldElement);
                                    }
                                    else if (Element.Maatregelen[2].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        Double.TryParse(Element.Maatregelen[2].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldElement);
                                    }
                                    else
                                    {
                                        Double.TryParse(Element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out MaaiveldElement);
                                    }
                                }

                                // Measure 3 replaces the primary option. That option's parameters
                                // are the ones gathered into the lists below.
                                if (Element.Maatregelen[3].Actief)
                                {
                                    if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                    {
                                        Optie = Element.Maatregelen[3].Waarden[0].ElementType;
                                    }
                                    else if (Element.Maatregelen[3].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        Optie = Element.Maatregelen[3].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].ElementType;
                                    }
                                    else
                                    {
                                        Optie = Element.Maatregelen[3].Waarden[0].ElementType;
                                    }
                                }

                                // Measure 4 replaces the secondary option.
                                if (Element.Maatregelen[4].Actief)
                                {
                                    if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                    {
                                        Secundair = Element.Maatregelen[4].Waarden[0].ElementType;
                                    }
                                    else if (Element.Maatregelen[4].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        Secundair = Element.Maatregelen[4].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].ElementType;
                                    }
                                    else
                                    {
                                        Secundair = Element.Maatregelen[4].Waarden[0].ElementType;
                                    }
                                }

                                // Measure 5 replaces the tertiary option.
                                if (Element.Maatregelen[5].Actief)
                                {
                                    if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                    {
                                        Tertiair = Element.Maatregelen[5].Waarden[0].ElementType;
                                    }
                                    else if (Element.Maatregelen[5].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                    {
                                        Tertiair = Element.Maatregelen[5].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].ElementType;
                                    }
                                    else
                                    {
                                        Tertiair = Element.Maatregelen[5].Waarden[0].ElementType;
                                    }
                                }
                            }

                            // In C#, && binds tighter than ||. An element is drawn when its group
                            // is not area-based, or when it is area-based and has a positive area.
                            // An area-based element with area 0 skips all drawing, but it still
                            // advances Rij further down.
                            if (Element.Groep.Indeling.Oppervlak && OppervlakElement > 0.0 || Element.Groep.Indeling.Oppervlak == false)
                            {
                                // This brings the ground level into the unit used by the axis
                                // formulas. They multiply (MaaiveldElement − MaaiveldAsMinimum) by
                                // 1000 again. For example, an mvd_niv of 1500 becomes 1.5 here.
                                MaaiveldElement = MaaiveldElement / 1000.0;
                                // Kunstwerk met de vuilwaterverhardingen maximale waterstanden bepalen
                                Boolean ConstructieLaagte = false;
                                // The primary option's parameters are copied as they are into the
                                // list chosen by IndexPrimair.
                                if (Optie != null)
                                {
                                    foreach (Parameter ElementParameter in Optie.Parameters)
                                    {
                                        ElementParameters[Element.IndexPrimair].Add(ElementParameter);
                                    }
                                }

                                if (Secundair != null)
                                {
                                    foreach (Parameter ElementParameter in Secundair.Parameters)
                                    {
                                        // A secondary option called "geen" has its elm_hoo
                                        // replaced. It takes ku_vrt from ElmType divided by 24 and
                                        // then 60, which is 1440 in all. For example, a ku_vrt of
                                        // 2880 becomes elm_hoo "2".
                                        if (Secundair.Omschrijving.Equals("geen") && ElementParameter.Naam.Equals("elm_hoo"))
                                        {
                                            Double KunstVolume = 0.0;
                                            Double.TryParse(ElmType.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out KunstVolume);
                                            // The new value is written as an invariant-culture
                                            // string, so the invariant parses further down read it
                                            // back unchanged.
                                            ElementParameters[Element.IndexSecundair].Add(new Parameter { Naam = "elm_hoo", Double = (KunstVolume / 24.0 / 60.0).ToString(CultureInfo.InvariantCulture) });
                                        }
                                        else
                                        {
                                            // All other secondary parameters are copied as they
                                            // are.
                                            ElementParameters[Element.IndexSecundair].Add(ElementParameter);
                                        }
                                    }
                                }

                                if (Tertiair != null)
                                {
                                    foreach (Parameter ElementParameter in Tertiair.Parameters)
                                    {
                                        // A tertiary option called "geen" gets the same
                                        // ku_vrt-based elm_hoo as the secondary one.
                                        if (Tertiair.Omschrijving.Equals("geen") && ElementParameter.Naam.Equals("elm_hoo"))
                                        {
                                            Double KunstVolume = 0.0;
                                            Double.TryParse(ElmType.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out KunstVolume);
                                            ElementParameters[Element.IndexSecundair].Add(new Parameter { Naam = "elm_hoo", Double = (KunstVolume / 24.0 / 60.0).ToString(CultureInfo.InvariantCulture) });
                                        }
                                        else
                                        {
                                            ElementParameters[Element.IndexTertiair].Add(ElementParameter);
                                        }
                                    }

                                    // A low part inside the construction is drawn only when the
                                    // tertiary option has both laa_prc and laa_niv and is not
                                    // called "geen". The flag makes each later drawing split the
                                    // element's width into three pieces.
                                    if (Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                    {
                                        if (Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault() != null && Tertiair.Omschrijving.Equals("geen") == false)
                                        {
                                            ConstructieLaagte = true;
                                        }
                                    }
                                }

                                // Stored volumes are looked up in Resultaat.Voorzieningen by
                                // element description and component description. A missing match
                                // leaves the variable null, and the drawing that depends on it is
                                // then skipped or gets height 0.
                                VoorzieningResultaat VoorzieningToplaag = null, VoorzieningOnderlaag = null, VoorzieningUpperToplaag = null, VoorzieningUpperOnderlaag = null, VoorzieningLaagte = null;
                                // For roofs, the foundation component supplies the main volume and
                                // the top-layer component supplies the retention volume. Other
                                // elements use them the other way round.
                                if (Element.Groep.Omschrijving.Equals("daken"))
                                {
                                    VoorzieningToplaag = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving) && Parameter.Omschrijving.Equals(Element.FunderingOnderdeel.Omschrijving)).FirstOrDefault();
                                    VoorzieningUpperToplaag = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving) && Parameter.Omschrijving.Equals(Element.ToplaagOnderdeel.Omschrijving)).FirstOrDefault();
                                }
                                else
                                {
                                    VoorzieningToplaag = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving) && Parameter.Omschrijving.Equals(Element.ToplaagOnderdeel.Omschrijving)).FirstOrDefault();
                                    if (Element.FunderingOnderdeel != null)
                                    {
                                        VoorzieningOnderlaag = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving) && Parameter.Omschrijving.Equals(Element.FunderingOnderdeel.Omschrijving)).FirstOrDefault();
                                        if (ConstructieLaagte)
                                        {
                                            // The low part is stored as a separate entry whose
                                            // element name is the description followed by "
                                            // laagte".
                                            VoorzieningUpperOnderlaag = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving + " laagte") && Parameter.Omschrijving.Equals(Element.ToplaagOnderdeel.Omschrijving)).FirstOrDefault();
                                            VoorzieningLaagte = this.Resultaat.Voorzieningen.Where(Parameter => Parameter.Element.Equals(Element.Omschrijving + " laagte") && Parameter.Omschrijving.Equals(Element.FunderingOnderdeel.Omschrijving)).FirstOrDefault();
                                        }
                                    }
                                }

                                // Each Vergelijking value is a fill fraction: the stored volume
                                // divided by the capacity of that layer. A rectangle's height is
                                // the fraction times the layer's pixel height, so a fraction that
                                // stays 0 draws a zero-height rectangle.
                                Double VergelijkingToplaag = 0.0, VergelijkingOnderlaag = 0.0, VergelijkingUpperOnderlaag = 0.0, VergelijkingUpperToplaag = 0.0, VergelijkingUpperSlootlaag = 0.0, VergelijkingSuperOnderlaag = 0.0, VergelijkingSuperBodemlaag = 0.0, VergelijkingSuperSlootlaag = 0.0, VergelijkingVerdamping = 0.0;

                                // The top-layer fraction comes from one of three formulas. A width
                                // parameter (elm_bre) means a height-volume table. An inh_brg
                                // parameter means a fixed content. Otherwise the capacity is
                                // computed from storage coefficients and the area.
                                if (VoorzieningToplaag != null)
                                {
                                    if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null)
                                    {
                                        Double Poreusheid = 1.0;
                                        if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                        {
                                            Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Poreusheid);
                                        }
                                        // The stored system volume at the chosen minute is divided
                                        // by the porosity, which defaults to 1 when elm_por is
                                        // absent. For example, a brg_sys of 3 with porosity 0.3
                                        // gives a VoorzieningVolume of 10.
                                        Double VoorzieningVolume = VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / Poreusheid;
                                        Double Subpercentage = 0.0;

                                        // The volume is placed between two points of the
                                        // height-volume table for this simulation index: the last
                                        // point at or below it and the first point at or above it.
                                        HoogteRelatie OnderRelatie = Element.ToplaagHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume <= VoorzieningVolume).LastOrDefault();
                                        HoogteRelatie BovenRelatie = Element.ToplaagHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume >= VoorzieningVolume).FirstOrDefault();
                                        // When several points share the lower volume, the first of
                                        // them is used. For example, with points (10, 0.2) and
                                        // (10, 0.3), a volume of 10 takes (10, 0.2) as the lower
                                        // bound.
                                        ObservableCollection<HoogteRelatie> OnderRelaties = new ObservableCollection<HoogteRelatie>(Element.ToplaagHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume.Equals(OnderRelatie.Volume)));

                                        if (OnderRelaties.Count > 0)
                                        {
                                            OnderRelatie = OnderRelaties.FirstOrDefault();
                                        }

                                        // A volume above every point has no upper bound. The lower
                                        // bound is then used for both, so the fraction comes out
                                        // as that point's height over the table's last height.
                                        if (BovenRelatie == null)
                                        {
                                            BovenRelatie = Element.ToplaagHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume <= VoorzieningVolume).LastOrDefault();
                                        }

                                        // De som van de onder-volumes moeten eerstvolgende Sub-volume opleveren
                                        if (BovenRelatie.Volume.Equals(OnderRelatie.Volume) == false)
                                        {
                                            // This is linear interpolation. With points (10, 0.2)
                                            // and (20, 0.5) and a volume of 15, Subpercentage is
                                            // 0.5, the height is 0.35, and dividing by a last
                                            // height of 0.5 gives a fraction of 0.7.
                                            Subpercentage = (VoorzieningVolume - OnderRelatie.Volume) / (BovenRelatie.Volume - OnderRelatie.Volume);
                                        }
                                        else
                                        {
                                            // When both bounds share one volume, the lower point's
                                            // height is taken as it is.
                                            Subpercentage = 0.0;
                                        }
                                        VergelijkingToplaag = (OnderRelatie.Hoogte + ((BovenRelatie.Hoogte - OnderRelatie.Hoogte) * Subpercentage)) / Element.ToplaagHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].LastOrDefault().Hoogte;
                                    }
                                    else if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("inh_brg")).FirstOrDefault() != null)
                                    {
                                        Double Inhoud = 0.0;
                                        // With a fixed content, the fraction is moisture plus
                                        // system volume divided by inh_brg. For example, vcht 1
                                        // and brg_sys 3 with inh_brg 8 give 0.5.
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("inh_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Inhoud);
                                        VergelijkingToplaag = (VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / Inhoud;
                                    }
                                    else
                                    {
                                        // These three coefficients add up to the storage depth.
                                        // That sum divided by 1000 and multiplied by the area
                                        // gives the capacity. For example, a sum of 20 over an
                                        // area of 100 gives a capacity of 2.
                                        Double OppervlakElementDak = 0.0, BergingsCoefficientElementDak = 0.0, VullingsCoefficientElementDak = 0.0;

                                        // Als dak, dan is er een oppervlak aan vasthoudend vermogen aanwezig
                                        if (Element.Groep.Omschrijving.Equals("daken"))
                                        {
                                            // Roofs read moisture and tray storage from the
                                            // secondary option. Their opp_brg stays 0.
                                            if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VullingsCoefficientElementDak);
                                            }

                                            if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingsCoefficientElementDak);
                                            }
                                        }
                                        else
                                        {
                                            // Other elements read moisture, surface and tray
                                            // storage from the primary option.
                                            if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VullingsCoefficientElementDak);
                                            }

                                            if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out OppervlakElementDak);
                                            }

                                            if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out BergingsCoefficientElementDak);
                                            }
                                        }

                                        if (VoorzieningUpperOnderlaag != null)
                                        {
                                            Double Percentage = 0.0;
                                            // When there is a low part, the area is split by
                                            // laa_prc. For example, an area of 200 with laa_prc 25
                                            // gives 50 for the low part and 150 for the rest, and
                                            // each part gets its own fraction.
                                            Double.TryParse(Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);

                                            // Berging
                                            Double OppervlakOnderlaag = OppervlakElement * (Percentage / 100.0);
                                            Double OppervlakToplaag = OppervlakElement - OppervlakOnderlaag;

                                            VergelijkingToplaag = (VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (((OppervlakElementDak + BergingsCoefficientElementDak + VullingsCoefficientElementDak) / 1000.0) * OppervlakToplaag);

                                            VergelijkingUpperToplaag = (VoorzieningUpperOnderlaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningUpperOnderlaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (((OppervlakElementDak + BergingsCoefficientElementDak + VullingsCoefficientElementDak) / 1000.0) * OppervlakOnderlaag);
                                        }
                                        else
                                        {
                                            // Without a low part, the whole element area makes up
                                            // the capacity.
                                            VergelijkingToplaag = (VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / (((OppervlakElementDak + BergingsCoefficientElementDak + VullingsCoefficientElementDak) / 1000.0) * OppervlakElement);
                                        }
                                    }
                                }

                                // Vasthoudend vermogen (visuele representatie)
                                Double BasisHoogte = 0.0, ToplaagHoogte = 0.0;
                                // PleinDak starts true. It turns false only for a roof whose
                                // primary option is "geen", and then no retention bar is drawn.
                                Boolean PleinDak = true;

                                if (Element.Groep.Omschrijving.Equals("daken"))
                                {
                                    // Roofs whose description contains "voor" or "achter" sit a
                                    // third of the roof band higher. With CanvasHoogte 400, that
                                    // gives a base of (0.125 / 3 + 0.875) × 400 ≈ 366.7, against
                                    // 350 for other roofs.
                                    if (Element.Omschrijving.Contains("voor") || Element.Omschrijving.Contains("achter"))
                                    {
                                        BasisHoogte = (DakAanslag * (1.0 / 3.0) + Onderkant + Bovenkant) * CanvasHoogte;
                                    }
                                    else
                                    {
                                        BasisHoogte = (Onderkant + Bovenkant) * CanvasHoogte;
                                    }
                                    if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                    {
                                        if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                        {
                                            Double VocVerhard, VocBak;
                                            Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VocVerhard);
                                            Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VocBak);
                                            // The roof storage band is the share (vocht_brg +
                                            // brg_bak) / DakAsMaximum of two thirds of the roof
                                            // band. With CanvasHoogte 400, two thirds of the
                                            // 50-pixel roof band is about 33.3 pixels.
                                            ToplaagHoogte = (VocVerhard + VocBak) / DakAsMaximum * DakAanslag * 2.0 / 3.0 * CanvasHoogte;
                                        }
                                    }

                                    // A primary option called "geen" means there is no retention
                                    // layer on the roof.
                                    if (Optie.Omschrijving.Equals("geen"))
                                    {
                                        PleinDak = false;
                                    }

                                    if (PleinDak)
                                    {
                                        Double DakVasthoudendVermogen = 0.0;
                                        Rectangle VasthoudendVermogenHoogte;

                                        if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                        {
                                            Double VocDak;
                                            Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VocDak);

                                            // The retention bar's full height uses the same roof
                                            // scale, but only with the primary option's vocht_brg.
                                            DakVasthoudendVermogen = VocDak / DakAsMaximum * DakAanslag * 2.0 / 3.0 * CanvasHoogte;
                                            if (VoorzieningUpperToplaag != null)
                                            {
                                                // The retention fraction is the retention entry's
                                                // stored moisture plus system volume, divided by
                                                // vocht_brg / 1000 × area. Without that entry the
                                                // fraction stays 0 and the bar has no height.
                                                VergelijkingVerdamping = (VoorzieningUpperToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.vcht")).FirstOrDefault().Double.Value + VoorzieningUpperToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value) / ((VocDak / 1000.0) * OppervlakElement);
                                            }
                                        }

                                        VasthoudendVermogenHoogte = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingVerdamping * DakVasthoudendVermogen,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(VasthoudendVermogenHoogte, 97);
                                        // The retention bar sits on top of the roof storage band,
                                        // so its bottom is the roof base plus ToplaagHoogte.
                                        Canvas.SetBottom(VasthoudendVermogenHoogte, BasisHoogte + ToplaagHoogte + 2);
                                        // The bar starts at the current column. Roofs never
                                        // advance Rij, so a roof shares the column of the next
                                        // level-0 element.
                                        Canvas.SetLeft(VasthoudendVermogenHoogte, (Double)Rij / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(VasthoudendVermogenHoogte, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(VasthoudendVermogenHoogte);
                                    }
                                }
                                else if (Element.Niveau.Equals(0))
                                {
                                    // Maaiveld
                                    BasisHoogte = Onderkant * CanvasHoogte + ((MaaiveldElement - MaaiveldAsMinimum) * 1000.0) / MaaiveldAsMaximum * MaaiveldHoogte;
                                    // The base computed just above lifts the ground line from the
                                    // bottom band by the element's level on the ground axis. The
                                    // top layer then takes a quarter of elm_hoo on that axis. For
                                    // example, an elm_hoo of 400 with MaaiveldAsMaximum 1000 and
                                    // MaaiveldHoogte 265 gives 100 / 1000 × 265 = 26.5 pixels.
                                    if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                    {
                                        Double HoogteElement = 0.0;
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteElement);
                                        ToplaagHoogte = HoogteElement / 4.0 / MaaiveldAsMaximum * MaaiveldHoogte;
                                    }
                                    else if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                    {
                                        // Without elm_hoo, the top layer's height is moisture plus
                                        // surface storage on the ground axis. It is set only when
                                        // both parameters exist and otherwise stays 0.
                                        if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault() != null)
                                        {
                                            Double VocVerhardOpp, VocOpp;
                                            Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VocVerhardOpp);
                                            Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out VocOpp);
                                            ToplaagHoogte = (VocVerhardOpp + VocOpp) / MaaiveldAsMaximum * MaaiveldHoogte;
                                        }
                                    }

                                    // Fundering
                                    if (Element.FunderingOnderdeel != null && Element.Groep.Omschrijving.Equals("daken") == false)
                                    {
                                        // Hoogte tot fundering bepalen
                                        Double Functielaag = 0.0, FunctielaagHoogte = 0.0;
                                        // The foundation layer's height uses the same
                                        // quarter-of-elm_hoo scale, read from the secondary list.
                                        if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                        {
                                            Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Functielaag);
                                            FunctielaagHoogte = Functielaag / 4.0 / MaaiveldAsMaximum * MaaiveldHoogte;
                                        }

                                        Rectangle FunderingOnderLaag;
                                        if (VoorzieningOnderlaag != null)
                                        {
                                            Double Poreusheid = 1.0;
                                            if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Poreusheid);
                                            }

                                            // The foundation volume is the stored system volume
                                            // divided by the secondary porosity. For example, a
                                            // brg_sys of 6 with porosity 0.3 gives 20. With
                                            // Functielaag 400 and an area of 100, the capacity is
                                            // 0.4 × 100 = 40, so the fraction is 0.5.
                                            Double CunetVolume = VoorzieningOnderlaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / Poreusheid;

                                            if (VoorzieningLaagte != null)
                                            {
                                                Double LaagteVolume = VoorzieningLaagte.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / Poreusheid;
                                                Double Percentage = 0.0;
                                                Double.TryParse(Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);
                                                // As for the top layer, laa_prc divides the area
                                                // between the low part and the rest, and each part
                                                // gets its own foundation fraction.
                                                Double OppervlakLaagte = OppervlakElement * (Percentage / 100.0);
                                                Double OppervlakConstructie = OppervlakElement - OppervlakLaagte;

                                                VergelijkingOnderlaag = CunetVolume / (Functielaag / 1000.0 * OppervlakConstructie);
                                                VergelijkingUpperOnderlaag = LaagteVolume / (Functielaag / 1000.0 * OppervlakLaagte);
                                            }
                                            else
                                            {
                                                VergelijkingOnderlaag = CunetVolume / (Functielaag / 1000.0 * OppervlakElement);
                                            }
                                        }

                                        FunderingOnderLaag = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Height = VergelijkingOnderlaag * FunctielaagHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(FunderingOnderLaag, 97);
                                        // The foundation hangs below the top layer, so its bottom
                                        // is the base minus both layer heights. It is shifted up
                                        // by the fixed 25-pixel ground offset plus 2.
                                        Canvas.SetBottom(FunderingOnderLaag, BasisHoogte - ToplaagHoogte - FunctielaagHoogte + 2 + 25.0);
                                        Canvas.SetLeft(FunderingOnderLaag, (Double)Rij / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(FunderingOnderLaag, EdgeMode.Aliased);
                                        if (ConstructieLaagte)
                                        {
                                            Double Percentage = 0.0, HoogteConstructie = 0.0;
                                            Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);
                                            Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteConstructie);
                                            // The construction keeps (100 − laa_prc)% of the
                                            // width, split into two equal halves around the low
                                            // part. For example, laa_prc 20 gives 0.4 for each
                                            // half and 0.2 for the low part. With DoorsnedeRijen
                                            // 5, that makes widths of 2, 1 and 2 rows starting at
                                            // Rij, Rij + 2 and Rij + 3.
                                            Double PercentageConstructie = (100 - Percentage) / 100.0 / 2.0;
                                            Double PercentageLaag = Percentage / 100.0;

                                            FunderingOnderLaag.Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte;

                                            Rectangle FunderingBodemLaag = new Rectangle
                                            {
                                                ToolTip = Element.Omschrijving,
                                                Width = Element.DoorsnedeRijen * PercentageLaag / AantalRijen * CanvasBreedte,
                                                Height = VergelijkingUpperOnderlaag * FunctielaagHoogte,
                                                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                Fill = Vulling,
                                                Opacity = Kleuring
                                            };

                                            Panel.SetZIndex(FunderingBodemLaag, 97);
                                            // The low part sits lower than the construction by
                                            // laa_niv on the ground axis.
                                            Canvas.SetBottom(FunderingBodemLaag, BasisHoogte - ToplaagHoogte - FunctielaagHoogte + 2 + 25.0 - (HoogteConstructie / MaaiveldAsMaximum * MaaiveldHoogte));
                                            Canvas.SetLeft(FunderingBodemLaag, (Rij + (Element.DoorsnedeRijen * PercentageConstructie)) / AantalRijen * CanvasBreedte);
                                            RenderOptions.SetEdgeMode(FunderingBodemLaag, EdgeMode.Aliased);
                                            Doorsnede.Children.Add(FunderingBodemLaag);

                                            Rectangle FunderingOnderLaagRechts = new Rectangle
                                            {
                                                ToolTip = Element.Omschrijving,
                                                Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte,
                                                Height = VergelijkingOnderlaag * FunctielaagHoogte,
                                                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                Fill = Vulling,
                                                Opacity = Kleuring
                                            };

                                            Panel.SetZIndex(FunderingOnderLaagRechts, 97);
                                            Canvas.SetBottom(FunderingOnderLaagRechts, BasisHoogte - ToplaagHoogte - FunctielaagHoogte + 2 + 25.0);
                                            // The right half starts after the left half and the
                                            // low part together.
                                            Canvas.SetLeft(FunderingOnderLaagRechts, (Rij + (Element.DoorsnedeRijen * (PercentageConstructie + PercentageLaag))) / AantalRijen * CanvasBreedte);
                                            RenderOptions.SetEdgeMode(FunderingOnderLaagRechts, EdgeMode.Aliased);
                                            Doorsnede.Children.Add(FunderingOnderLaagRechts);
                                        }
                                        else
                                        {
                                            // Without a low part, one rectangle spans all the
                                            // element's rows.
                                            FunderingOnderLaag.Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte;
                                        }

                                        Doorsnede.Children.Add(FunderingOnderLaag);
                                    }
                                }
                                else
                                {
                                    // Kunstwerk
                                    ToplaagHoogte = KunstHoogte;
                                    // Verschuiving op y-as voor maximale waterstand

                                    BasisHoogte = 0.0;

                                    if (Element.Groep.Omschrijving.Equals("benutten"))
                                    {
                                        // Elements of the "benutten" group use half the structure
                                        // band.
                                        ToplaagHoogte = ToplaagHoogte / 2.0;
                                    }

                                    // Fundering
                                    if (Element.FunderingOnderdeel != null)
                                    {
                                        // Hoogte tot fundering bepalen
                                        Double Functielaag = 0.0, FunctielaagHoogte = 0.0;
                                        if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                        {
                                            Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Functielaag);
                                            if (PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                            {
                                                Double HoogteElement = 0.0;
                                                Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteElement);
                                                // The foundation's share of the band is a quarter of
                                                // its elm_hoo against the element height plus that
                                                // quarter. For example, a foundation of 400 and an
                                                // element of 300 give 100 / 400 × 40 = 10 pixels of
                                                // a 40-pixel band. The share is 0 unless both
                                                // heights exist.
                                                FunctielaagHoogte = Functielaag / 4.0 / (HoogteElement + (Functielaag / 4.0)) * KunstHoogte;
                                            }
                                        }

                                        Rectangle FunderingOnderLaag;
                                        if (VoorzieningOnderlaag != null)
                                        {
                                            Double Poreusheid = 1.0;
                                            if (SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault() != null)
                                            {
                                                Double.TryParse(SecundaireParameters.Where(Parameter => Parameter.Naam.Equals("elm_por")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Poreusheid);
                                            }
                                            Double CunetVolume = VoorzieningOnderlaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_sys")).FirstOrDefault().Double.Value / Poreusheid;

                                            // Schaal berekenen tot referentie punten
                                            Double Subpercentage = 0.0;
                                            // This is the same interpolation as for the top layer,
                                            // but on FunderingHoogteRelaties. It has the same rule
                                            // that a point at or below the volume must exist, or
                                            // OnderRelatie is null. A volume above the last point
                                            // takes the top point as both bounds, as there.
                                            HoogteRelatie OnderRelatie = Element.FunderingHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume <= CunetVolume).LastOrDefault();
                                            // The foundation fraction comes from
                                            // FunderingHoogteRelaties for this simulation index.
                                            // The lookup, tie handling and interpolation follow
                                            // the top-layer table above.
                                            HoogteRelatie BovenRelatie = Element.FunderingHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume >= CunetVolume).FirstOrDefault();
                                            ObservableCollection<HoogteRelatie> OnderRelaties = new ObservableCollection<HoogteRelatie>(Element.FunderingHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume.Equals(OnderRelatie.Volume)));

                                            if (OnderRelaties.Count > 0)
                                            {
                                                OnderRelatie = OnderRelaties.FirstOrDefault();
                                            }

                                            if (BovenRelatie == null)
                                            {
                                                BovenRelatie = Element.FunderingHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].Where(Parameter => Parameter.Volume <= CunetVolume).LastOrDefault();
                                            }

                                            // De som van de onder-volumes moeten eerstvolgende Sub-volume opleveren
                                            if (BovenRelatie.Volume.Equals(OnderRelatie.Volume) == false)
                                            {
                                                Subpercentage = (CunetVolume - OnderRelatie.Volume) / (BovenRelatie.Volume - OnderRelatie.Volume);
                                            }
                                            else
                                            {
                                                Subpercentage = 0.0;
                                            }
                                            VergelijkingOnderlaag = (OnderRelatie.Hoogte + ((BovenRelatie.Hoogte - OnderRelatie.Hoogte) * Subpercentage)) / Element.FunderingHoogteRelaties[SimulatieOpties.IndexOf(this.Resultaat.Simulatie)].LastOrDefault().Hoogte;
                                        }

                                        // The foundation's height scales the fraction by the
                                        // structure's whole top-layer height, taken before its own
                                        // share is subtracted below.
                                        FunderingOnderLaag = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingOnderlaag * ToplaagHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(FunderingOnderLaag, 97);
                                        Canvas.SetBottom(FunderingOnderLaag, 10.0);
                                        // Structures do not advance Rij, so Rij − DoorsnedeRijen
                                        // places this one over the previous level-0 element's
                                        // columns.
                                        Canvas.SetLeft(FunderingOnderLaag, (Double)(Rij - Element.DoorsnedeRijen) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(FunderingOnderLaag, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(FunderingOnderLaag);

                                        // The rest of the structure sits above the foundation. The
                                        // top layer loses the foundation's share, and the base
                                        // rises by it, for the rectangle drawn next.
                                        ToplaagHoogte -= FunctielaagHoogte;
                                        BasisHoogte += FunctielaagHoogte;
                                    }
                                }

                                // A top layer thinner than zero would give a negative Height, so
                                // it is clamped to 0.
                                if (ToplaagHoogte < 0.0)
                                {
                                    ToplaagHoogte = 0.0;
                                }

                                // Tekenen element
                                Rectangle ElementVolume = new Rectangle
                                {
                                    ToolTip = Element.Omschrijving,
                                    Height = VergelijkingToplaag * ToplaagHoogte,
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                    Fill = Vulling,
                                    Opacity = Kleuring
                                };

                                // A level-1 element with a foundation is drawn at 80% of its
                                // width, inset by a tenth on each side. For example, with
                                // DoorsnedeRijen 2 it spans from Rij − 1.8 to Rij − 0.2 rows.
                                if (Element.Niveau.Equals(1) && Element.FunderingOnderdeel != null)
                                {
                                    ElementVolume.Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte * 0.8;
                                    Canvas.SetLeft(ElementVolume, (Rij - 0.9 * Element.DoorsnedeRijen) / AantalRijen * CanvasBreedte);
                                }
                                else
                                {
                                    if (ConstructieLaagte)
                                    {
                                        Double Percentage = 0.0, HoogteConstructie = 0.0;
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteConstructie);
                                        Double PercentageConstructie = (100 - Percentage) / 100.0 / 2.0;
                                        Double PercentageLaag = Percentage / 100.0;

                                        ElementVolume.Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte;

                                        // The low part's top layer uses the low-part fraction. It
                                        // is lowered by laa_niv like the foundation's low part.
                                        Rectangle ElementBodemLaag = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = Element.DoorsnedeRijen * PercentageLaag / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingUpperToplaag * ToplaagHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(ElementBodemLaag, 97);
                                        Canvas.SetBottom(ElementBodemLaag, BasisHoogte - ToplaagHoogte + 2 + 25.0 - (HoogteConstructie / MaaiveldAsMaximum * MaaiveldHoogte));
                                        Canvas.SetLeft(ElementBodemLaag, (Rij + (Element.DoorsnedeRijen * PercentageConstructie)) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(ElementBodemLaag, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(ElementBodemLaag);

                                        Rectangle ElementVolumeRechts = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingToplaag * ToplaagHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(ElementVolumeRechts, 97);
                                        Canvas.SetBottom(ElementVolumeRechts, BasisHoogte - ToplaagHoogte + 2 + 25.0);
                                        Canvas.SetLeft(ElementVolumeRechts, (Rij + (Element.DoorsnedeRijen * (PercentageConstructie + PercentageLaag))) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(ElementVolumeRechts, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(ElementVolumeRechts);
                                    }
                                    else
                                    {
                                        ElementVolume.Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte;
                                    }

                                    // The left piece starts at the column's own left edge.
                                    Canvas.SetLeft(ElementVolume, (Double)Rij / AantalRijen * CanvasBreedte);
                                }

                                if (Element.Groep.Omschrijving.Equals("daken"))
                                {
                                    // Roof volume stands directly on the roof base.
                                    Canvas.SetBottom(ElementVolume, BasisHoogte + 2);
                                }
                                else if (Element.Niveau.Equals(0))
                                {
                                    // Ground-level volume sits below the ground line by the top
                                    // layer's height, plus the same 25-pixel ground offset as the
                                    // foundation.
                                    Canvas.SetBottom(ElementVolume, BasisHoogte - ToplaagHoogte + 2 + 25.0);
                                }
                                else
                                {
                                    // Aanpassing mbt graphics kunstwerk (standaard is én moet 10.0 zijn)
                                    Canvas.SetBottom(ElementVolume, BasisHoogte + 10.0);
                                }

                                Panel.SetZIndex(ElementVolume, 97);
                                RenderOptions.SetEdgeMode(ElementVolume, EdgeMode.Aliased);
                                Doorsnede.Children.Add(ElementVolume);

                                // Groups with Peil set also get observation-well rectangles: a
                                // layer below the ground line and a layer above it.
                                if (Element.Groep.Indeling.Peil)
                                {
                                    // Rectangles voor ovservatieputten aanmaken
                                    Double OPHoogteInmeten = 0.0, OPHoogteToevoegen = 0.0;

                                    // OPHoogteToevoegen ends as the larger of 0 and
                                    // MaaiveldElement, so OPHoogteInmeten is 0 for a level at or
                                    // above 0. A level below 0 gives its depth times 1000. For
                                    // example, MaaiveldElement −0.3 gives 300.
                                    if (OPHoogteToevoegen < MaaiveldElement) OPHoogteToevoegen = MaaiveldElement;

                                    OPHoogteInmeten = (OPHoogteToevoegen - MaaiveldElement) * 1000.0;

                                    Double OPMaaiveldHoogte = OPHoogteInmeten / MaaiveldAsMaximum * MaaiveldHoogte;

                                    // Toplaagpercentage (Klimaatopslagruimte) + Onderlaagpercentage en hoogte + laagte bepalen
                                    if (VoorzieningToplaag != null)
                                    {
                                        if (VoorzieningUpperOnderlaag != null)
                                        {
                                            Double Percentage = 0.0, HoogteConstructie = 0.0;
                                            Double.TryParse(Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);
                                            Double.TryParse(Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteConstructie);

                                            // The well fractions divide brg_wos by the well depth
                                            // times the area. The low part's depth is increased by
                                            // laa_niv and uses only the low part's area.
                                            VergelijkingSuperOnderlaag = VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value / (OPHoogteInmeten / 1000.0 * (OppervlakElement - OppervlakElement * (Percentage / 100.0)));
                                            VergelijkingSuperBodemlaag = VoorzieningUpperOnderlaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value / ((OPHoogteInmeten + HoogteConstructie) / 1000.0 * (OppervlakElement * (Percentage / 100.0)));
                                        }
                                        else
                                        {
                                            VergelijkingSuperOnderlaag = VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_wos")).FirstOrDefault().Double.Value / (OPHoogteInmeten / 1000.0 * OppervlakElement);
                                        }
                                    }

                                    // Kunstwerk = Onderstroom of bovenstroom
                                    Rectangle OPToplaag = new Rectangle
                                    {
                                        ToolTip = Element.Omschrijving,
                                        Height = VergelijkingSuperOnderlaag * OPMaaiveldHoogte,
                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                        Fill = Vulling,
                                        Opacity = Kleuring
                                    };

                                    Panel.SetZIndex(OPToplaag, 97);
                                    // The well layer starts at the ground line offset, 25 + 2
                                    // pixels above the base.
                                    Canvas.SetBottom(OPToplaag, BasisHoogte + 2 + 25.0);
                                    Canvas.SetLeft(OPToplaag, (Double)Rij / AantalRijen * CanvasBreedte);
                                    RenderOptions.SetEdgeMode(OPToplaag, EdgeMode.Aliased);
                                    if (ConstructieLaagte)
                                    {
                                        Double Percentage = 0.0, HoogteConstructie = 0.0;
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out HoogteConstructie);
                                        Double PercentageConstructie = (100 - Percentage) / 100.0 / 2.0;
                                        Double PercentageLaag = Percentage / 100.0;

                                        OPToplaag.Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte;

                                        Rectangle OPOnderlaag = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = Element.DoorsnedeRijen * PercentageLaag / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingSuperBodemlaag * (OPMaaiveldHoogte + HoogteConstructie / MaaiveldAsMaximum * MaaiveldHoogte),
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(OPOnderlaag, 97);
                                        Canvas.SetBottom(OPOnderlaag, BasisHoogte + 2 + 25.0 - HoogteConstructie / MaaiveldAsMaximum * MaaiveldHoogte);
                                        Canvas.SetLeft(OPOnderlaag, (Rij + (Element.DoorsnedeRijen * PercentageConstructie)) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(OPOnderlaag, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(OPOnderlaag);

                                        Rectangle OPToplaagRechts = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingSuperOnderlaag * OPMaaiveldHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(OPToplaagRechts, 97);
                                        Canvas.SetBottom(OPToplaagRechts, BasisHoogte + 2 + 25.0);
                                        Canvas.SetLeft(OPToplaagRechts, (Rij + (Element.DoorsnedeRijen * (PercentageConstructie + PercentageLaag))) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(OPToplaagRechts, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(OPToplaagRechts);
                                    }
                                    else
                                    {
                                        OPToplaag.Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte;
                                    }

                                    Doorsnede.Children.Add(OPToplaag);

                                    // Hoger dan maaiveld (kunstwerk) / Kunstwerk meetpunt hoogste punt
                                    Double BovengronsCanvasHoogte = (MaaiveldAsMinimum + (MaaiveldAsMaximum / 1000.0) - OPHoogteToevoegen) * 1000.0;
                                    Double BovengronsMaaiveldHoogte = BovengronsCanvasHoogte / MaaiveldAsMaximum * MaaiveldHoogte;

                                    if (VoorzieningToplaag != null)
                                    {
                                        if (VoorzieningUpperOnderlaag != null)
                                        {
                                            Double Percentage = 0.0;
                                            Double.TryParse(Tertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);

                                            // The above-ground fractions divide brg_lst by that
                                            // axis height times the area, split by laa_prc when
                                            // there is a low part.
                                            VergelijkingUpperSlootlaag = VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value / (BovengronsCanvasHoogte / 1000.0 * (OppervlakElement - OppervlakElement * (Percentage / 100.0)));
                                            VergelijkingSuperSlootlaag = VoorzieningUpperOnderlaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value / (BovengronsCanvasHoogte / 1000.0 * (OppervlakElement * (Percentage / 100.0)));
                                        }
                                        else
                                        {
                                            VergelijkingUpperSlootlaag = VoorzieningToplaag.TijdVerloop[this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.brg_lst")).FirstOrDefault().Double.Value / (BovengronsCanvasHoogte / 1000.0 * OppervlakElement);
                                        }
                                    }

                                    if (Element.Voor)
                                    {
                                        VergelijkingVoor = VergelijkingUpperSlootlaag;
                                    }
                                    else if (VergelijkingAchter.Equals(-1))
                                    {
                                        VergelijkingAchter = VergelijkingUpperSlootlaag;
                                    }

                                    Rectangle MaaiveldPeilmeting = new Rectangle
                                    {
                                        ToolTip = Element.Omschrijving,
                                        Height = VergelijkingUpperSlootlaag * BovengronsMaaiveldHoogte,
                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                        Fill = Vulling,
                                        Opacity = Kleuring
                                    };

                                    Panel.SetZIndex(MaaiveldPeilmeting, 97);
                                    // The above-ground layer is stacked on top of the well layer.
                                    Canvas.SetBottom(MaaiveldPeilmeting, BasisHoogte + OPMaaiveldHoogte + 2 + 25.0);
                                    Canvas.SetLeft(MaaiveldPeilmeting, (Double)Rij / AantalRijen * CanvasBreedte);
                                    RenderOptions.SetEdgeMode(MaaiveldPeilmeting, EdgeMode.Aliased);
                                    if (ConstructieLaagte)
                                    {
                                        Double Percentage = 0.0;
                                        Double.TryParse(PrimaireParameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out Percentage);
                                        Double PercentageConstructie = (100 - Percentage) / 100.0 / 2.0;
                                        Double PercentageLaag = Percentage / 100.0;

                                        MaaiveldPeilmeting.Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte;

                                        Rectangle MaaiveldPeilmetingUnderlaag = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = Element.DoorsnedeRijen * PercentageLaag / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingSuperSlootlaag * BovengronsMaaiveldHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(MaaiveldPeilmetingUnderlaag, 97);
                                        Canvas.SetBottom(MaaiveldPeilmetingUnderlaag, BasisHoogte + OPMaaiveldHoogte + 2 + 25.0);
                                        Canvas.SetLeft(MaaiveldPeilmetingUnderlaag, (Rij + (Element.DoorsnedeRijen * PercentageConstructie)) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(MaaiveldPeilmetingUnderlaag, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(MaaiveldPeilmetingUnderlaag);

                                        // The right piece mirrors the left piece's fraction and
                                        // width after the low part.
                                        Rectangle MaaiveldPeilmetingRechts = new Rectangle
                                        {
                                            ToolTip = Element.Omschrijving,
                                            Width = Element.DoorsnedeRijen * PercentageConstructie / AantalRijen * CanvasBreedte,
                                            Height = VergelijkingUpperSlootlaag * BovengronsMaaiveldHoogte,
                                            HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                            VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                            Fill = Vulling,
                                            Opacity = Kleuring
                                        };

                                        Panel.SetZIndex(MaaiveldPeilmetingRechts, 97);
                                        Canvas.SetBottom(MaaiveldPeilmetingRechts, BasisHoogte + OPMaaiveldHoogte + 2 + 25.0);
                                        Canvas.SetLeft(MaaiveldPeilmetingRechts, (Rij + (Element.DoorsnedeRijen * (PercentageConstructie + PercentageLaag))) / AantalRijen * CanvasBreedte);
                                        RenderOptions.SetEdgeMode(MaaiveldPeilmetingRechts, EdgeMode.Aliased);
                                        Doorsnede.Children.Add(MaaiveldPeilmetingRechts);
                                    }
                                    else
                                    {
                                        MaaiveldPeilmeting.Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte;
                                    }

                                    Doorsnede.Children.Add(MaaiveldPeilmeting);
                                }
                            }

                            // Only level-0 elements take columns, and they do so even when they
                            // were not drawn because their area is 0.
                            if (Element.Niveau.Equals(0))
                            {
                                Rij += Element.DoorsnedeRijen;
                            }
                        }
                    }

                    // Hoger dan maaiveld (kunstwerk) / Kunstwerk meetpunt hoogste punt
                    Double BovengronsKunstCanvasHoogte = ((MaaiveldAsMinimum + (MaaiveldAsMaximum / 1000.0)) * 1000.0) / MaaiveldAsMaximum * MaaiveldHoogte;

                    // The previous line sets the full height of the above-ground axis in pixels:
                    // ((MaaiveldAsMinimum + MaaiveldAsMaximum / 1000) × 1000) / MaaiveldAsMaximum
                    // × MaaiveldHoogte. Rij is reset so the second pass places roofs over the same
                    // columns as the first.
                    Rij = 0;
                    foreach (Element Element in this.ViewModel.Elementen.OrderBy(Parameter => Parameter.DoorsnedeIndex))
                    {
                        // The active state is resolved exactly as in the first pass. Any
                        // difference would shift Rij and put the roofs over the wrong columns.
                        Boolean Actief = Element.Actief;
                        if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie) > 0)
                        {
                            if (Element.Maatregelen[0].Actief)
                            {
                                if (SimulatieOpties.IndexOf(this.Resultaat.Simulatie).Equals(1))
                                {
                                    Actief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                                }
                                else if (Element.Maatregelen[0].Varianten[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 2])
                                {
                                    Actief = Element.Maatregelen[0].Waarden[SimulatieOpties.IndexOf(this.Resultaat.Simulatie) - 1].Bool.Value;
                                }
                                else
                                {
                                    Actief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                                }
                            }
                        }

                        if (Actief)
                        {
                            if (Element.Groep.Omschrijving.Equals("daken"))
                            {
                                // SchaalMaaiveld caps the roof's fill height as a multiple of the
                                // axis height. Front and back roofs may rise an extra third of the
                                // roof band. For example, an axis of 132.5 pixels with
                                // CanvasHoogte 400 gives (132.5 + 16.7) / 132.5 ≈ 1.13.
                                Double SchaalMaaiveld = 1.0, SchaalHoogte = 1.0;
                                if (Element.Omschrijving.Contains("voor") || Element.Omschrijving.Contains("achter"))
                                {
                                    SchaalMaaiveld = (BovengronsKunstCanvasHoogte + (DakAanslag * (1.0 / 3.0) * CanvasHoogte)) / BovengronsKunstCanvasHoogte;
                                }

                                if (Element.Voor)
                                {
                                    // The roof fill uses the above-ground fraction recorded in the
                                    // first pass: the last "Voor" element's fraction for front
                                    // roofs and the first other one for the rest.
                                    SchaalHoogte = VergelijkingVoor;
                                }
                                else
                                {
                                    // If no non-"Voor" level element was found, VergelijkingAchter is
                                    // still -1, and the roof is drawn empty.
                                    SchaalHoogte = Math.Max(VergelijkingAchter, 0.0);
                                }

                                // The fraction is clamped, so a high water level does not draw
                                // above the cap.
                                if (SchaalHoogte > SchaalMaaiveld)
                                {
                                    SchaalHoogte = SchaalMaaiveld;
                                }
                                Rectangle BergingsHoogte = new Rectangle
                                {
                                    ToolTip = Element.Omschrijving.Replace("dak ", ""),
                                    Width = (Double)Element.DoorsnedeRijen / AantalRijen * CanvasBreedte,
                                    Height = BovengronsKunstCanvasHoogte * SchaalHoogte,
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                    Fill = Vulling,
                                    Opacity = Kleuring
                                };

                                Panel.SetZIndex(BergingsHoogte, 97);
                                // Setting Top instead of Bottom keeps the bar's lower edge at
                                // DakAanslag × CanvasHoogte + the axis height while it grows
                                // upward. For example, SchaalHoogte 0.5 on a 132.5-pixel axis with
                                // CanvasHoogte 400 gives Top 116.25, height 66.25 and a lower edge
                                // at 182.5.
                                Canvas.SetTop(BergingsHoogte, (DakAanslag * CanvasHoogte) + BovengronsKunstCanvasHoogte - (BovengronsKunstCanvasHoogte * SchaalHoogte));
                                Canvas.SetLeft(BergingsHoogte, (Double)Rij / AantalRijen * CanvasBreedte);
                                RenderOptions.SetEdgeMode(BergingsHoogte, EdgeMode.Aliased);
                                Doorsnede.Children.Add(BergingsHoogte);
                            }

                            if (Element.Niveau.Equals(0))
                            {
                                // Rij advances here exactly as in the first pass, so each roof
                                // lines up with the columns used there.
                                Rij += Element.DoorsnedeRijen;
                            }
                        }
                    }
                }
            }

            // BestemmingenTekenen(false) runs after the fill, also when there was no canvas or it
            // had no size.
            BestemmingenTekenen(false);
        }
    }
}
