/*
 * Draws a vertical cross-section of the view model's elements on a WPF canvas for the scenario
 * named by Resultaat.Simulatie, and writes legend entries to two further canvases. Tekenen makes
 * two passes over ViewModel.Elementen sorted by DoorsnedeIndex. The first pass works out each
 * element's active state, element types and level for the chosen scenario, and only widens the
 * shared fields AantalRijen, DakAsMaximum, MaaiveldAsMaximum and MaaiveldAsMinimum. The second
 * pass clears the canvas and turns those fields, the levels and the parameter values into
 * rectangles, dashed edge lines, a pipe polyline and images. Horizontal positions are a running
 * column count divided by AantalRijen times the canvas width, and vertical positions are fractions
 * of the level span times the graph height. The drawing pass also records each element's x and y
 * bounds in ElementenX, ElementenY and ElementenSubY, indexed by the element's position in
 * ViewModel.Elementen.
 */
using MahApps.Metro.Controls;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for Doorsnede.xaml
    /// </summary>
    public partial class Doorsnede : MetroWindow
    {
        #region "Methodes"
        /// <summary>
        /// Rebuilds the whole cross-section from the current view model and scenario. Sizes come
        /// from the canvas's ActualWidth and ActualHeight, so it only draws once the canvas has
        /// been laid out. With a zero width or height the measuring pass still runs and the canvas
        /// is still cleared, but no shapes are added.
        /// </summary>
        private void Tekenen()
        {
            // The running column count at which the element described "straat" starts. The pipe
            // drawing uses it as the horizontal position of a flow-through destination. It stays 0
            // when no active element has that description.
            int straatRijen = 0;


            // A scenario's position in this list is its number: 0 is the baseline, 1 the measure
            // and 2 to 4 the variants. The code treats IndexOf(Resultaat.Simulatie) > 0 as "not
            // the baseline". A name that is not in the list gives -1 and so behaves as the
            // baseline. For variants, Varianten is read at the index minus 2 and Waarden at the
            // index minus 1, so "variant 1" (index 2) checks Varianten[0] and reads Waarden[1].
            List<string> simulatieOpties = new List<string> { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };


            // Copies the window's canvas member into a local that the rest of the method uses.
            // Every shape below is added to this canvas, apart from legend items, which go to
            // LegendaCanvas or OndergrondLegendaCanvas.
            Canvas canvas = Canvas;
            // margeDaken, height and funderingHeight are fractions of the canvas height and add up
            // to exactly 1: a 0.125 roof band at the top, a 0.725 graph band in the middle and a
            // 0.15 foundation band at the bottom. With canvasHeight 400 they come to 50, 290 and
            // 60 pixels.
            Double margeDaken = 0.125;
            Double height = 0.725;               //percentage van de hoogte waarin de grafiek getekend wordt
            Double funderingHeight = 0.15;       //percentage van de funderingshoogte



            // With no canvas nothing happens at all, and the shared axis fields and AantalRijen
            // are left as they were.
            if (canvas != null)
            {
                // Makes the first element with a visible level set MaaiveldAsMinimum outright,
                // whatever value the field held before. Later elements can only lower it.
                bool ijkingBoolean = false;


                // The element type of the first underwater element, or the scenario override from
                // its Maatregelen[3] when that is active. Its ku_vrt parameter gives the elm_hoo
                // value that replaces the real one for secondary and tertiary types described
                // "geen".
                ElementType PMplaatsingElementType = ViewModel.OnderwaterElementen[0].PrimaireOptie;
                // The same three-way choice recurs for every scenario-dependent value in this
                // method. The measure scenario reads the PrimairComplex value. A variant reads its
                // own Waarden entry only when its Varianten flag is set, and otherwise falls back
                // to the PrimairComplex value.
                if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0 && ViewModel.OnderwaterElementen[0].Maatregelen[3].Actief)
                {
                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                    {
                        case (int)SimulatieNrs.Maatregel: PMplaatsingElementType = ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                        // Example: for "variant 2" (index 3) the override applies only if
                        // Varianten[1] is true, and then Waarden[2] supplies the element type;
                        // otherwise the PrimairComplex value is used.
                        default: if (ViewModel.OnderwaterElementen[0].Maatregelen[3].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { PMplaatsingElementType = ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                            else { PMplaatsingElementType = ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                            break;
                    }
                }

                // First pass: measure only, nothing is drawn. The scenario resolution here must
                // match the one in the drawing pass, or the axes will not fit the shapes drawn.
                // Both go in DoorsnedeIndex order, so straatRijen is the street's drawn column.
                foreach (Element element in ViewModel.Elementen.OrderBy(Element => Element.DoorsnedeIndex))
                {
                    // Starts from the element's own Actief flag. In a non-baseline scenario whose
                    // Actief measure is switched on, the Bool value chosen for that scenario
                    // replaces it, so a measure can add or remove an element from the
                    // cross-section.
                    bool actief = element.Actief;
                    if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0 && element.Maatregelen[(int)ElementMaatregelen.Actief].Actief)
                    {
                        switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                        {
                            case (int)SimulatieNrs.Maatregel: actief = element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value; break;
                            default: if (element.Maatregelen[(int)ElementMaatregelen.Actief].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { actief = element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Bool.Value; }
                                else { actief = element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value; }
                                break;
                        }
                    }

                    // Only active elements add columns or widen the axes. Inactive ones leave no
                    // trace in the measurements.
                    if (actief)
                    {
                        switch (element.DoorsnedeRijen)
                        {
                            // An element whose DoorsnedeRijen is still 0 gets Rijen[0] written
                            // back to the element itself. That width then persists for the drawing
                            // pass and for later calls.
                            case 0: element.DoorsnedeRijen = element.Rijen[0]; break;
                        }

                        // The street's start column is recorded before its own width is added, so
                        // straatRijen points at the first column of the street.
                        if (element.Omschrijving.Equals("straat"))
                        {
                            straatRijen = AantalRijen;
                        }
                        // Only Niveau 0 elements take up columns on the x axis. Elements on other
                        // levels are drawn beneath columns that have already been counted.
                        switch (element.Niveau)
                        {
                            case 0: AantalRijen += element.DoorsnedeRijen;
                                break;
                        }

                        // Parameters of the primary, secondary and tertiary types are collected
                        // into these two lists. IndexPrimair, IndexSecundair and IndexTertiair
                        // pick which list each type feeds, so each must be 0 or 1: the array has
                        // only two entries.
                        ObservableCollection<Parameter> PrimairePM = new ObservableCollection<Parameter>();
                        ObservableCollection<Parameter> SecundairPM = new ObservableCollection<Parameter>();
                        ObservableCollection<Parameter>[] PMs = { PrimairePM, SecundairPM };


                        // markeringsPeil and MarkeringsPeil differ only in case. The bool says
                        // whether the element has a level at all, and the double holds it, in
                        // millimetres throughout this pass. Only a visible mvd_niv parameter
                        // counts here. If its text does not parse, TryParse leaves 0 in the value
                        // while the flag is still set.
                        Boolean markeringsPeil = false;
                        double MarkeringsPeil = 0;
                        if (element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                        {
                            if (element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Zichtbaar)
                            {
                                double.TryParse(element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil);
                                markeringsPeil = true;
                            }
                        }

                        // In a non-baseline scenario, Maatregelen[3], [4] and [5] can replace the
                        // primary, secondary and tertiary element types. The drawing pass repeats
                        // this choice.
                        ElementType elementType = element.PrimaireOptie;
                        ElementType elementTypeSecundair = element.SecundaireOptie;
                        ElementType elementTypeTertiair = element.TertiaireOptie;

                        if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0)
                        {
                            // A level override applies only to an element that already has a
                            // visible level. The override is read as millimetres like the base
                            // value, and if it does not parse the level becomes 0.
                            if (element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Actief & markeringsPeil)
                            {
                                switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel: double.TryParse(element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil); break;
                                    default:
                                        if (element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2])
                                        { double.TryParse(element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil); }
                                        else { double.TryParse(element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil); }
                                        break;
                                }
                            }

                            if (element.Maatregelen[3].Actief)
                            {
                                switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel: elementType = element.Maatregelen[3].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                                    default: if (element.Maatregelen[3].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { elementType = element.Maatregelen[3].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                                        else { elementType = element.Maatregelen[3].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                                        break;
                                }
                            }

                            if (element.Maatregelen[4].Actief)
                            {
                                switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel: elementTypeSecundair = element.Maatregelen[4].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                                    default: if (element.Maatregelen[4].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { elementTypeSecundair = element.Maatregelen[4].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                                        else { elementTypeSecundair = element.Maatregelen[4].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                                        break;
                                }
                            }

                            if (element.Maatregelen[5].Actief)
                            {
                                switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel: elementTypeTertiair = element.Maatregelen[5].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                                    default: if (element.Maatregelen[5].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { elementTypeTertiair = element.Maatregelen[5].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                                        else { elementTypeTertiair = element.Maatregelen[5].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                                        break;
                                }
                            }
                        }

                        // A missing element type adds no parameters, so every lookup on its list
                        // below simply finds nothing.
                        if (elementType != null)
                        {
                            foreach (Parameter parameter in elementType.Parameters)
                            { PMs[element.IndexPrimair].Add(parameter); }
                        }
                        if (elementTypeSecundair != null)
                        {
                            foreach (Parameter parameter in elementTypeSecundair.Parameters)
                            {
                                // For a secondary type described "geen", elm_hoo is replaced by
                                // PMplaatsingElementType's ku_vrt divided by 24 and then by 60,
                                // stored back as an invariant-culture string. Example: ku_vrt
                                // "2880" becomes "2". Other parameters pass through unchanged. The
                                // ku_vrt lookup assumes that parameter exists.
                                if (elementTypeSecundair.Omschrijving.Equals("geen") && parameter.Naam.Equals("elm_hoo"))
                                {
                                    double KU;
                                    double.TryParse(PMplaatsingElementType.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out KU);
                                    PMs[element.IndexSecundair].Add(new Parameter { Naam = "elm_hoo", Double = (KU / 24 / 60).ToString(System.Globalization.CultureInfo.InvariantCulture) });
                                }
                                else
                                {
                                    PMs[element.IndexSecundair].Add(parameter);
                                }
                            }
                        }
                        if (elementTypeTertiair != null)
                        {
                            foreach (Parameter parameter in elementTypeTertiair.Parameters)
                            {
                                // The tertiary type gets the same elm_hoo substitution when it is
                                // described "geen". Its other parameters go to the list chosen by
                                // IndexTertiair.
                                if (elementTypeTertiair.Omschrijving.Equals("geen") && parameter.Naam.Equals("elm_hoo"))
                                {
                                    double KU;
                                    double.TryParse(PMplaatsingElementType.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out KU);
                                    PMs[element.IndexSecundair].Add(new Parameter { Naam = "elm_hoo", Double = (KU / 24 / 60).ToString(System.Globalization.CultureInfo.InvariantCulture) });
                                }
                                else
                                {
                                    PMs[element.IndexTertiair].Add(parameter);
                                }
                            }
                        }

                        // dakMaximum collects a roof element's parameter total. maaiveldMaximum is
                        // 100 mm plus the raw level when that level is positive, and is taken
                        // before the subtractions below. Example: a level of 500 mm gives 600 mm.
                        double dakMaximum = 0;
                        double maaiveldMaximum = 100;
                        if (MarkeringsPeil > 0)
                        {
                            maaiveldMaximum += MarkeringsPeil;
                        }

                        // Parameter values are handled by group. For the "daken" group, vocht_brg,
                        // brg_bak and opp_brg add up to the roof height. For any other group they
                        // are taken off the level, so the axis minimum reaches the bottom of
                        // whatever hangs beneath the element. opp_brg is read from the primary
                        // list only.
                        if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                        {
                            double voc;
                            double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out voc);
                            if (element.Groep.Omschrijving.Equals("daken")) { dakMaximum += voc; }
                            else { MarkeringsPeil -= voc; }
                        }
                        if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                        {
                            double voc;
                            double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out voc);
                            if (element.Groep.Omschrijving.Equals("daken")) { dakMaximum += voc; }
                            else { MarkeringsPeil -= voc; }
                        }
                        if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                        {
                            double baksteen;
                            double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out baksteen);
                            if (element.Groep.Omschrijving.Equals("daken")) { dakMaximum += baksteen; }
                            else { MarkeringsPeil -= baksteen; }
                        }
                        if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                        {
                            double baksteen;
                            double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out baksteen);
                            if (element.Groep.Omschrijving.Equals("daken")) { dakMaximum += baksteen; }
                            else { MarkeringsPeil -= baksteen; }
                        }
                        if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault() != null)
                        {
                            double opp;
                            double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out opp);
                            if (element.Groep.Omschrijving.Equals("daken")) { dakMaximum += opp; }
                            else { MarkeringsPeil -= opp; }
                        }
                        // A secondary elm_hoo lowers the level by a quarter of its value, and only
                        // for Niveau 0. A primary elm_hoo does the same, but only when that
                        // parameter is visible.
                        if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                        {
                            double ELMhoo;
                            double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ELMhoo);
                            switch (element.Niveau)
                            {
                                case 0: MarkeringsPeil -= ELMhoo / 4; break;
                            }
                        }
                        if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("elm_hoo") && Parameter.Zichtbaar).FirstOrDefault() != null)
                        {
                            double ELMhoo;
                            double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ELMhoo);
                            switch (element.Niveau)
                            {
                                case 0: MarkeringsPeil -= ELMhoo / 4; break;
                            }
                        }
                        // A visible laa_niv lowers the level by its full value, whatever the
                        // element's Niveau.
                        if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_niv") && Parameter.Zichtbaar).FirstOrDefault() != null)
                        {
                            double AWH;
                            double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWH);
                            MarkeringsPeil -= AWH;
                        }

                        // DakAsMaximum only ever grows here, so the largest roof total of all
                        // active roof elements sets the scale of the roof band.
                        if (dakMaximum > DakAsMaximum)
                        {
                            DakAsMaximum = dakMaximum;
                        }
                        // Elements without a visible level leave the ground-level axis alone.
                        if (markeringsPeil)
                        {
                            if (maaiveldMaximum > MaaiveldAsMaximum)
                            {
                                MaaiveldAsMaximum = maaiveldMaximum;
                            }
                            // Dividing by 1000 turns the lowered level from millimetres into
                            // metres. Example: a level of -1500 mm with a primary elm_hoo of 2000
                            // becomes -1500 - 500 = -2000, giving -2.0 m, which replaces the
                            // minimum if it is lower or if this is the first element with a level.
                            if (MarkeringsPeil / 1000 < MaaiveldAsMinimum || !ijkingBoolean)
                            {
                                MaaiveldAsMinimum = MarkeringsPeil / 1000;
                                ijkingBoolean = true;
                            }
                        }
                    }
                }

                // Turns the maximum into a span in mm from the minimum. From here on, (level -
                // MaaiveldAsMinimum) * 1000 / MaaiveldAsMaximum is a 0..1 fraction of
                // grafiekHeight. Example: minimum -2.0 m and maximum 600 mm give a span of 2600
                // mm, so a level of -0.7 m lands at 1300 / 2600 = 0.5. These fields are not reset,
                // so on a repeat call the subtraction runs on values that were
                // already shifted.
                MaaiveldAsMaximum -= MaaiveldAsMinimum * 1000;
                // Two pixels are held back from the canvas height. Bottoms set below carry a
                // matching +2, so y = canvasHeight - b in top-based coordinates lands on a shape
                // set at Canvas bottom b + 2. Example: ActualHeight 402 gives canvasHeight 400.
                double canvasHeight = canvas.ActualHeight - 2;
                // The graph band loses 25 pixels. That 25 comes back as an offset above the
                // foundation band in every level position. With canvasHeight 400 this gives 0.725
                // * 400 - 25 = 265.
                double grafiekHeight = height * canvasHeight - 25;
                // The room for deeper-level elements in the foundation band, 20 pixels less than
                // the band. With canvasHeight 400 this gives 60 - 20 = 40.
                double funderingVolt = funderingHeight * canvasHeight - 20;
                // Clearing happens after measuring and before the size check, so a canvas without
                // size ends up empty rather than keeping an old drawing.
                canvas.Children.Clear();

                if (canvas.ActualWidth > 0 && canvasHeight > 0)
                {
                    // A 2-pixel strip across the full width at the top of the foundation band, 60
                    // pixels from the bottom when canvasHeight is 400.
                    Rectangle maaiveldLijn = new Rectangle
                    {
                        Height = 2,
                        Width = canvas.ActualWidth,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Fill = new BrushConverter().ConvertFrom("#D2B48C") as SolidColorBrush
                    };
                    Canvas.SetLeft(maaiveldLijn, 0);
                    Canvas.SetBottom(maaiveldLijn, funderingHeight * canvasHeight);
                    // ZIndex -99 puts the strip behind every other shape on the canvas, including
                    // the ground fill at -1.
                    Panel.SetZIndex(maaiveldLijn, -99);
                    RenderOptions.SetEdgeMode(maaiveldLijn, EdgeMode.Aliased);
                    canvas.Children.Add(maaiveldLijn);

                    // The ground fill covers the foundation and graph bands from the bottom up:
                    // (0.15 + 0.725) * 400 + 2 = 352 pixels when canvasHeight is 400. The roof
                    // band above it stays open.
                    Rectangle ondergrond = new Rectangle
                    {
                        Width = canvas.ActualWidth,
                        Height = (funderingHeight + height) * canvasHeight + 2,
                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                        Fill = new BrushConverter().ConvertFrom("#D2B48C") as SolidColorBrush
                    };
                    Canvas.SetLeft(ondergrond, 0);
                    Canvas.SetBottom(ondergrond, 0);
                    Panel.SetZIndex(ondergrond, -1);
                    RenderOptions.SetEdgeMode(ondergrond, EdgeMode.Aliased);
                    canvas.Children.Add(ondergrond);

                    // The drawing pass's running column count. It advances only for Niveau 0
                    // elements, after they are drawn, so while an element is drawn it holds that
                    // element's first column.
                    int aantalRijen = 0;
                    foreach (Element element in ViewModel.Elementen.OrderBy(Element => Element.DoorsnedeIndex))
                    {
                        // A flow-through pipe is drawn for an element that has Doorlaat set and a
                        // destination. This happens before the element's own active check, so
                        // whether the pipe appears depends on the weir's state rather than on the
                        // element's.
                        if (element.Doorlaat && element.DoorlaatBestemming != null)
                        {
                            // The weir's active state follows the same scenario choice, using its
                            // own OnderwaterMaatregelen.Actief measure.
                            bool doorlaatActief = ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Actief;
                            if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0 && ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Actief)
                            {
                                switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                {
                                    case (int)SimulatieNrs.Maatregel: doorlaatActief = ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value; break;
                                    default: if (ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { doorlaatActief = ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Bool.Value; }
                                        else { doorlaatActief = ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value; }
                                        break;
                                }
                            }

                            if (doorlaatActief)
                            {
                                double doorlaatNiveau;
                                // The pipe's inlet level starts from the weir's doorlaat_niveau
                                // parameter in millimetres. The lookup assumes that parameter
                                // exists.
                                double.TryParse(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Parameters.Where(Parameter => Parameter.Naam.Equals("doorlaat_niveau")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out doorlaatNiveau);
                                if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0 && ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Actief)
                                {
                                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel:
                                            // Unlike the element level overrides, a blank or
                                            // whitespace override is skipped here, and the base
                                            // doorlaat_niveau is kept.
                                            if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                            { double.TryParse(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out doorlaatNiveau); }
                                            break;
                                        default:
                                            if (ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2])
                                            {
                                                if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Double))
                                                { double.TryParse(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out doorlaatNiveau); }
                                            }
                                            else if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                            { double.TryParse(ViewModel.OnderwaterElementen[(int)OnderwaterElementen.Wier].Maatregelen[(int)OnderwaterMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out doorlaatNiveau); }
                                            break;
                                    }
                                }

                                double bestemmingsPeil;
                                // The destination's level starts from its own mvd_niv in
                                // millimetres, and its level measure can override it the same way,
                                // again ignoring blank values.
                                double.TryParse(element.DoorlaatBestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out bestemmingsPeil);
                                if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0 && element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Actief)
                                {
                                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel:
                                            if (!string.IsNullOrWhiteSpace(element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                            { double.TryParse(element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out bestemmingsPeil); }
                                            break;
                                        default:
                                            if (element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2])
                                            {
                                                if (!string.IsNullOrWhiteSpace(element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Double))
                                                { double.TryParse(element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out bestemmingsPeil); }
                                            }
                                            else if (!string.IsNullOrWhiteSpace(element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double))
                                            { double.TryParse(element.DoorlaatBestemming.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out bestemmingsPeil); }
                                            break;
                                    }
                                }

                                // Both levels go from millimetres to metres so that they can be
                                // compared with MaaiveldAsMinimum.
                                doorlaatNiveau /= 1000;
                                bestemmingsPeil /= 1000;

                                // Both x values are column centres. The destination is placed from
                                // straatRijen and its own width; the inlet is placed from this
                                // element's start column and width.
                                double bestemmingX = (double)(straatRijen + element.DoorlaatBestemming.DoorsnedeRijen / 2) / (double)AantalRijen * canvas.ActualWidth;
                                double doorlaatX = (double)(aantalRijen + element.DoorsnedeRijen / 2) / (double)AantalRijen * canvas.ActualWidth;
                                // Level to bottom offset: the foundation band, the 2-pixel offset
                                // and the 25-pixel gap, plus the level's fraction of the span
                                // times grafiekHeight. Example: canvasHeight 400, minimum -2.0 m,
                                // span 2600 mm, level -0.7 m gives 60 + 27 + 0.5 * 265 = 219.5.
                                double bestemmingBottom = funderingHeight * canvasHeight + 2 + 25 + (bestemmingsPeil - MaaiveldAsMinimum) * 1000 / MaaiveldAsMaximum * grafiekHeight;
                                double doorlaatBottom = funderingHeight * canvasHeight + 2 + 25 + (doorlaatNiveau - MaaiveldAsMinimum) * 1000 / MaaiveldAsMaximum * grafiekHeight;
                                // The pipe's horizontal run lies 82 pixels from the bottom when
                                // canvasHeight is 400, 5 pixels below the graph's lowest point at
                                // 87.
                                double leidingBottom = funderingHeight * canvasHeight + 2 + 20;

                                // Bottoms become top-based coordinates by subtracting them from
                                // ActualHeight. The path runs down from the destination to the
                                // run, across, and up to the inlet.
                                PointCollection doorlaatPunten = new PointCollection
                                {
                                    new Point { X = bestemmingX, Y = canvas.ActualHeight - bestemmingBottom },
                                    new Point { X = bestemmingX, Y = canvas.ActualHeight - leidingBottom },
                                    new Point { X = doorlaatX, Y = canvas.ActualHeight - leidingBottom },
                                    new Point { X = doorlaatX, Y = canvas.ActualHeight - doorlaatBottom }
                                };

                                // A short thick bar marks the pipe's opening at the destination
                                // level.
                                Rectangle bestemmingsOpening = new Rectangle
                                {
                                    Height = 3,
                                    Width = 13,
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                                    Stroke = Brushes.Black,
                                    StrokeThickness = 3
                                };
                                // The bar is 13 pixels wide, so shifting it left by 5 + 1.5 = 6.5
                                // centres it on the pipe's x.
                                Canvas.SetLeft(bestemmingsOpening, bestemmingX - 5 - 1.5);
                                Canvas.SetBottom(bestemmingsOpening, bestemmingBottom - 3);
                                Panel.SetZIndex(bestemmingsOpening, 99);
                                RenderOptions.SetEdgeMode(bestemmingsOpening, EdgeMode.Aliased);
                                canvas.Children.Add(bestemmingsOpening);

                                // The polyline spans the whole canvas, so its points are canvas
                                // coordinates. ZIndex 98 keeps it just under the opening bars at
                                // 99.
                                Polyline doorlaatLeiding = new Polyline
                                {
                                    Points = doorlaatPunten,
                                    Height = canvasHeight,
                                    Width = canvas.ActualWidth,
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                    Stroke = Brushes.Black,
                                    StrokeThickness = 3,
                                    UseLayoutRounding = true,
                                    SnapsToDevicePixels = false
                                };
                                Panel.SetZIndex(doorlaatLeiding, 98);
                                RenderOptions.SetEdgeMode(doorlaatLeiding, EdgeMode.Aliased);
                                canvas.Children.Add(doorlaatLeiding);

                                Rectangle doorlaatOpening = new Rectangle
                                {
                                    Height = 3,
                                    Width = 13,
                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                    VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                                    Stroke = Brushes.Black,
                                    StrokeThickness = 3
                                };
                                Canvas.SetLeft(doorlaatOpening, doorlaatX - 5 - 1.5);
                                Canvas.SetBottom(doorlaatOpening, doorlaatBottom - 3);
                                Panel.SetZIndex(doorlaatOpening, 99);
                                RenderOptions.SetEdgeMode(doorlaatOpening, EdgeMode.Aliased);
                                canvas.Children.Add(doorlaatOpening);
                            }
                        }

                        // The active state is worked out again for drawing. Elements that fail
                        // this test draw nothing and do not advance aantalRijen.
                        bool actief = element.Actief;
                        if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0 && element.Maatregelen[(int)ElementMaatregelen.Actief].Actief)
                        {
                            switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                            {
                                case (int)SimulatieNrs.Maatregel: actief = element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value; break;
                                default: if (element.Maatregelen[(int)ElementMaatregelen.Actief].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { actief = element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Bool.Value; }
                                    else { actief = element.Maatregelen[(int)ElementMaatregelen.Actief].Waarden[(int)MaatregelVarianten.PrimairComplex].Bool.Value; }
                                    break;
                            }
                        }

                        if (actief)
                        {
                            ObservableCollection<Parameter> PrimairePM = new ObservableCollection<Parameter>();
                            ObservableCollection<Parameter> SecundairPM = new ObservableCollection<Parameter>();
                            ObservableCollection<Parameter>[] PMs = { PrimairePM, SecundairPM };

                            ElementType elementType = element.PrimaireOptie;
                            ElementType elementTypeSecundair = element.SecundaireOptie;
                            ElementType elementTypeTertiair = element.TertiaireOptie;

                            // In this pass the level is kept in metres and is read whether or not
                            // mvd_niv is visible. If the parse fails the level is 0 while
                            // markeringsPeil is still set.
                            Boolean markeringsPeil = false;
                            double MarkeringsPeil = 0;
                            if (element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault() != null)
                            {
                                double.TryParse(element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil);
                                MarkeringsPeil /= 1000;
                                markeringsPeil = true;
                            }

                            if (simulatieOpties.IndexOf(Resultaat.Simulatie) > 0)
                            {
                                // The level override mirrors the measuring pass, but the result is
                                // divided by 1000 afterwards so it is in metres like the base
                                // level.
                                if (element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Actief & markeringsPeil)
                                {
                                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel: double.TryParse(element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil); break;
                                        default:
                                            if (element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2])
                                            { double.TryParse(element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil); }
                                            else { double.TryParse(element.Maatregelen[(int)ElementMaatregelen.NiveauRegeling].Waarden[(int)MaatregelVarianten.PrimairComplex].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MarkeringsPeil); }
                                            break;
                                    }
                                    MarkeringsPeil /= 1000;
                                }

                                // Element-type overrides from Maatregelen[3], [4] and [5]. These
                                // choose the same types as the measuring pass did, so the heights
                                // drawn match the axes.
                                if (element.Maatregelen[3].Actief)
                                {
                                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel: elementType = element.Maatregelen[3].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                                        default: if (element.Maatregelen[3].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { elementType = element.Maatregelen[3].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                                            else { elementType = element.Maatregelen[3].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                                            break;
                                    }
                                }

                                if (element.Maatregelen[4].Actief)
                                {
                                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel: elementTypeSecundair = element.Maatregelen[4].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                                        default: if (element.Maatregelen[4].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { elementTypeSecundair = element.Maatregelen[4].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                                            else { elementTypeSecundair = element.Maatregelen[4].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                                            break;
                                    }
                                }

                                if (element.Maatregelen[5].Actief)
                                {
                                    switch (simulatieOpties.IndexOf(Resultaat.Simulatie))
                                    {
                                        case (int)SimulatieNrs.Maatregel: elementTypeTertiair = element.Maatregelen[5].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; break;
                                        default: if (element.Maatregelen[5].Varianten[simulatieOpties.IndexOf(Resultaat.Simulatie) - 2]) { elementTypeTertiair = element.Maatregelen[5].Waarden[simulatieOpties.IndexOf(Resultaat.Simulatie) - 1].ElementType; }
                                            else { elementTypeTertiair = element.Maatregelen[5].Waarden[(int)MaatregelVarianten.PrimairComplex].ElementType; }
                                            break;
                                    }
                                }
                            }

                            // Set when the tertiary type has both laa_prc and laa_niv and is not
                            // described "geen". It splits the element, its foundation and its
                            // level shading into three pieces, with the middle piece lowered.
                            Boolean Actenwapening = false;

                            if (elementType != null)
                            {
                                foreach (Parameter parameter in elementType.Parameters)
                                { PMs[element.IndexPrimair].Add(parameter); }
                            }
                            // The secondary and tertiary parameters, including the ku_vrt-based
                            // elm_hoo for "geen" types, are rebuilt exactly as in the measuring
                            // pass.
                            if (elementTypeSecundair != null)
                            {
                                foreach (Parameter parameter in elementTypeSecundair.Parameters)
                                {
                                    if (elementTypeSecundair.Omschrijving.Equals("geen") && parameter.Naam.Equals("elm_hoo"))
                                    {
                                        double KU;
                                        double.TryParse(PMplaatsingElementType.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out KU);
                                        PMs[element.IndexSecundair].Add(new Parameter { Naam = "elm_hoo", Double = (KU / 24 / 60).ToString(System.Globalization.CultureInfo.InvariantCulture) });
                                    }
                                    else
                                    {
                                        PMs[element.IndexSecundair].Add(parameter);
                                    }
                                }
                            }
                            if (elementTypeTertiair != null)
                            {
                                foreach (Parameter parameter in elementTypeTertiair.Parameters)
                                {
                                    if (elementTypeTertiair.Omschrijving.Equals("geen") && parameter.Naam.Equals("elm_hoo"))
                                    {
                                        double KU;
                                        double.TryParse(PMplaatsingElementType.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out KU);
                                        PMs[element.IndexSecundair].Add(new Parameter { Naam = "elm_hoo", Double = (KU / 24 / 60).ToString(System.Globalization.CultureInfo.InvariantCulture) });
                                    }
                                    else
                                    {
                                        PMs[element.IndexTertiair].Add(parameter);
                                    }
                                }

                                // The laa_prc and laa_niv checks look at the tertiary type itself,
                                // but the values used later are read from PrimairePM. That only
                                // works when IndexTertiair routes the tertiary parameters to the
                                // primary list.
                                if (elementTypeTertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                {
                                    if (elementTypeTertiair.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault() != null && !elementTypeTertiair.Omschrijving.Equals("geen"))
                                    {
                                        Actenwapening = true;
                                    }
                                }
                            }
                            {
                                // beganGrondHeight is the distance in pixels from the canvas
                                // bottom to the element's base line, beganGrondPaalHeight is the
                                // element's own drawn height, and funderingsHeight is its
                                // foundation height. The branches below set them and the common
                                // drawing code after the branches uses them.
                                double beganGrondHeight = 0;
                                {
                                    double beganGrondPaalHeight = 0;
                                    {
                                        double funderingsHeight = 0;
                                        {
                                            // Stays true unless the roof's primary type is
                                            // described "geen". It decides whether the band above
                                            // the roof is drawn.
                                            Boolean permanenteMarge = true;
                                            // Roof elements are drawn in the roof band at the top
                                            // of the canvas, and their heights come from
                                            // DakAsMaximum rather than the level axis.
                                            if (element.Groep.Omschrijving.Equals("daken"))
                                            {
                                                // Roofs whose description contains "voor" or
                                                // "achter" sit one third of the roof band higher.
                                                // With canvasHeight 400 their base is (0.0417 +
                                                // 0.875) * 400 = 366.7, against 350 for other roofs.
                                                if (element.Omschrijving.Contains("voor") || element.Omschrijving.Contains("achter"))
                                                {
                                                    beganGrondHeight = ((margeDaken * 1 / 3) + funderingHeight + height) * canvasHeight;
                                                }
                                                else
                                                {
                                                    beganGrondHeight = (funderingHeight + height) * canvasHeight;
                                                }
                                                // The roof's height is the secondary vocht_brg plus
                                                // brg_bak as a share of DakAsMaximum, scaled to two
                                                // thirds of the roof band (33.3 pixels at
                                                // canvasHeight 400). Example: a total of half of
                                                // DakAsMaximum gives 16.7 pixels. Without both
                                                // parameters the height stays 0.
                                                if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                {
                                                    if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() != null)
                                                    {
                                                        double voc;
                                                        double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out voc);
                                                        double baksteen;
                                                        double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out baksteen);
                                                        beganGrondPaalHeight = ((voc + baksteen) / DakAsMaximum) * (margeDaken * 2 / 3) * canvasHeight;
                                                    }
                                                }

                                                // A primary type described "geen" turns off the band
                                                // above the roof. Reading its Omschrijving assumes a
                                                // primary type is set.
                                                if (elementType.Omschrijving.Equals("geen"))
                                                {
                                                    permanenteMarge = false;
                                                }

                                                if (permanenteMarge)
                                                {
                                                    // The band's height is the primary vocht_brg as a
                                                    // share of DakAsMaximum over the same two-thirds
                                                    // band. Without that parameter it is 0 and the band
                                                    // is drawn with no height.
                                                    double permanenteMargeBovenDaklijst = 0;
                                                    if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                    {
                                                        double voc;
                                                        double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out voc);
                                                        permanenteMargeBovenDaklijst = ((voc) / DakAsMaximum) * (margeDaken * 2 / 3) * canvasHeight;
                                                    }

                                                    Rectangle permanenteDaklijst = new Rectangle
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                        Height = permanenteMargeBovenDaklijst,
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = new BrushConverter().ConvertFrom("#FF83D79D") as SolidColorBrush
                                                    };
                                                    // The band is stacked directly on top of the roof
                                                    // element. The +2 matches the 2-pixel offset in
                                                    // canvasHeight.
                                                    Canvas.SetBottom(permanenteDaklijst, beganGrondHeight + beganGrondPaalHeight + 2);
                                                    Canvas.SetLeft(permanenteDaklijst, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                    RenderOptions.SetEdgeMode(permanenteDaklijst, EdgeMode.Aliased);
                                                    canvas.Children.Add(permanenteDaklijst);

                                                    // The dashed edge lines use top-based y values.
                                                    // canvasHeight minus a height lands where a shape
                                                    // with Canvas bottom of that height plus 2 has its
                                                    // edge.
                                                    Line verticaleDaklijstLijn = new Line
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        StrokeThickness = 1,
                                                        Stroke = Brushes.Black,
                                                        X1 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                        X2 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                        Y1 = canvasHeight - (beganGrondHeight + beganGrondPaalHeight),
                                                        Y2 = canvasHeight - (beganGrondHeight + beganGrondPaalHeight + permanenteMargeBovenDaklijst),
                                                        StrokeDashArray = { 2, 2 }
                                                    };
                                                    Panel.SetZIndex(verticaleDaklijstLijn, 99);
                                                    RenderOptions.SetEdgeMode(verticaleDaklijstLijn, EdgeMode.Aliased);
                                                    canvas.Children.Add(verticaleDaklijstLijn);
                                                    Line verticaleDaklijstLijn2 = new Line
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        StrokeThickness = 1,
                                                        Stroke = Brushes.Black,
                                                        X1 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                        X2 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                        Y1 = canvasHeight - (beganGrondHeight + beganGrondPaalHeight),
                                                        Y2 = canvasHeight - (beganGrondHeight + beganGrondPaalHeight + permanenteMargeBovenDaklijst),
                                                        StrokeDashArray = { 2, 2 }
                                                    };
                                                    Panel.SetZIndex(verticaleDaklijstLijn2, 99);
                                                    RenderOptions.SetEdgeMode(verticaleDaklijstLijn2, EdgeMode.Aliased);
                                                    canvas.Children.Add(verticaleDaklijstLijn2);
                                                }

                                                // Scale factor for the bank and toilet images, kept
                                                // at 1 unless the house body is too short for them.
                                                double beganGrondVoltMargePercentage = 1;
                                                // The distance in pixels from level 0 up to the top
                                                // of the axis, which is the minimum plus the span
                                                // converted to metres. Example: minimum -2.0 m and
                                                // span 2600 mm give a top of 0.6 m, and 600 / 2600 *
                                                // 265 = 61.2 pixels.
                                                double beganGrondVoltMargeWaarde = (MaaiveldAsMinimum + MaaiveldAsMaximum / 1000) * 1000 / MaaiveldAsMaximum * grafiekHeight;
                                                if (element.Omschrijving.Contains("voor") || element.Omschrijving.Contains("achter"))
                                                {
                                                    // When 90% of the body height is less than
                                                    // 110.49723756906077, the same constant used as the
                                                    // bank's unscaled height, the images shrink to fit.
                                                    // Example: 0.9 * 61.2 = 55.1 gives a factor of about
                                                    // 0.499. The factor is computed before the extra
                                                    // third of the roof band is added.
                                                    if (110.49723756906077 > beganGrondVoltMargeWaarde * 0.9)
                                                    {
                                                        beganGrondVoltMargePercentage = beganGrondVoltMargeWaarde * 0.9 / 110.49723756906077;
                                                    }
                                                    beganGrondVoltMargeWaarde += (margeDaken * 1 / 3) * canvasHeight;
                                                }
                                                // A body drawn below roofs from the top of the roof
                                                // band down. The tooltip drops "dak " from the
                                                // element's description.
                                                Rectangle permanenteDaklijstWoningScheiding = new Rectangle
                                                {
                                                    ToolTip = element.Omschrijving.Replace("dak ", ""),
                                                    Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    Height = beganGrondVoltMargeWaarde,
                                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                    Fill = new BrushConverter().ConvertFrom("#C0C0C0") as SolidColorBrush
                                                };
                                                Line permanenteDaklijstWoningScheidingLijn = new Line
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    X1 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    X2 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                Panel.SetZIndex(permanenteDaklijstWoningScheidingLijn, 99);
                                                RenderOptions.SetEdgeMode(permanenteDaklijstWoningScheidingLijn, EdgeMode.Aliased);
                                                Line permanenteDaklijstWoningScheidingLijn2 = new Line
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    X1 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                    X2 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                Panel.SetZIndex(permanenteDaklijstWoningScheidingLijn2, 99);
                                                RenderOptions.SetEdgeMode(permanenteDaklijstWoningScheidingLijn2, EdgeMode.Aliased);
                                                // "voor" and "achter" bodies start two thirds of the
                                                // way down the roof band (33.3 pixels at
                                                // canvasHeight 400) and get "woning " in front of
                                                // their tooltip. Other bodies start below the full
                                                // roof band at 50 pixels. The dashed lines run from
                                                // each body's top to its bottom.
                                                if (element.Omschrijving.Contains("voor") || element.Omschrijving.Contains("achter"))
                                                {
                                                    permanenteDaklijstWoningScheiding.ToolTip = "woning " + permanenteDaklijstWoningScheiding.ToolTip;
                                                    Canvas.SetTop(permanenteDaklijstWoningScheiding, (margeDaken * 2 / 3) * canvasHeight);
                                                    permanenteDaklijstWoningScheidingLijn.Y2 = (margeDaken * 2 / 3) * canvasHeight;
                                                    permanenteDaklijstWoningScheidingLijn.Y1 = ((margeDaken * 2 / 3) * canvasHeight) + beganGrondVoltMargeWaarde;
                                                    permanenteDaklijstWoningScheidingLijn2.Y2 = (margeDaken * 2 / 3) * canvasHeight;
                                                    permanenteDaklijstWoningScheidingLijn2.Y1 = ((margeDaken * 2 / 3) * canvasHeight) + beganGrondVoltMargeWaarde;
                                                }
                                                else
                                                {
                                                    Canvas.SetTop(permanenteDaklijstWoningScheiding, margeDaken * canvasHeight);
                                                    permanenteDaklijstWoningScheidingLijn.Y2 = margeDaken * canvasHeight;
                                                    permanenteDaklijstWoningScheidingLijn.Y1 = (margeDaken * canvasHeight) + beganGrondVoltMargeWaarde;
                                                    permanenteDaklijstWoningScheidingLijn2.Y2 = margeDaken * canvasHeight;
                                                    permanenteDaklijstWoningScheidingLijn2.Y1 = (margeDaken * canvasHeight) + beganGrondVoltMargeWaarde;
                                                }
                                                // All three shapes share the element's start column.
                                                // They are added only after their tops have been set
                                                // for the roof kind.
                                                Canvas.SetLeft(permanenteDaklijstWoningScheiding, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                RenderOptions.SetEdgeMode(permanenteDaklijstWoningScheiding, EdgeMode.Aliased);
                                                canvas.Children.Add(permanenteDaklijstWoningScheiding);
                                                canvas.Children.Add(permanenteDaklijstWoningScheidingLijn);
                                                canvas.Children.Add(permanenteDaklijstWoningScheidingLijn2);

                                                // A "voor" roof gets a bank image centred in its
                                                // column, with its bottom on the bottom of the house
                                                // body.
                                                if (element.Omschrijving.Contains("voor"))
                                                {
                                                    Image bank = new Image
                                                    {
                                                        Width = 120 * beganGrondVoltMargePercentage,
                                                        Height = 110.49723756906077 * beganGrondVoltMargePercentage,
                                                        Source = new BitmapImage(new Uri("pack://application:,,,/images/bank.png"))
                                                    };
                                                    Panel.SetZIndex(bank, 96);
                                                    // The left edge is the column centre minus half the
                                                    // scaled width of 120, so the image is centred.
                                                    Canvas.SetLeft(bank, (((aantalRijen + ((double)(element.DoorsnedeRijen) / 2))) / AantalRijen) * canvas.ActualWidth - ((120 * beganGrondVoltMargePercentage) / 2));
                                                    // The top is the body's bottom minus the scaled
                                                    // image height, so the image stands on the body's
                                                    // lower edge.
                                                    Canvas.SetTop(bank, ((margeDaken * 2 / 3) * canvasHeight) + beganGrondVoltMargeWaarde - ((110.49723756906077 * beganGrondVoltMargePercentage)));
                                                    canvas.Children.Add(bank);
                                                }

                                                // An "achter" roof gets a toilet image with its own
                                                // base size, scaled by the same factor and placed
                                                // the same way. A description containing both words
                                                // gets both images.
                                                if (element.Omschrijving.Contains("achter"))
                                                {
                                                    Image toilet = new Image
                                                    {
                                                        Width = 60 * beganGrondVoltMargePercentage,
                                                        Height = 99.93311036789298 * beganGrondVoltMargePercentage,
                                                        Source = new BitmapImage(new Uri("pack://application:,,,/images/toilet.png"))
                                                    };
                                                    Panel.SetZIndex(toilet, 96);
                                                    Canvas.SetLeft(toilet, (((aantalRijen + ((double)(element.DoorsnedeRijen) / 2))) / AantalRijen) * canvas.ActualWidth - ((60 * beganGrondVoltMargePercentage) / 2));
                                                    Canvas.SetTop(toilet, ((margeDaken * 2 / 3) * canvasHeight) + beganGrondVoltMargeWaarde - ((99.93311036789298 * beganGrondVoltMargePercentage)));
                                                    canvas.Children.Add(toilet);
                                                }
                                            }
                                            else
                                            {
                                                // Elements that are not roofs are placed by level:
                                                // Niveau 0 follows the level axis, and every other
                                                // level is drawn in the foundation band.
                                                switch (element.Niveau)
                                                {
                                                    case 0:
                                                        // The base line sits above the foundation band at
                                                        // the level's fraction of the span. For a level of
                                                        // -0.7 m, minimum -2.0 m and span 2600 mm this is 60
                                                        // + 0.5 * 265 = 192.5. The shapes below add a
                                                        // further 2 + 25 to this base.
                                                        beganGrondHeight = (funderingHeight * canvasHeight) + ((MarkeringsPeil - MaaiveldAsMinimum) * 1000 / MaaiveldAsMaximum * grafiekHeight);
                                                        // The element's height is a quarter of its primary
                                                        // elm_hoo as a share of the span. Example: elm_hoo
                                                        // 1040 gives 260 / 2600 * 265 = 26.5 pixels. Without
                                                        // elm_hoo, vocht_brg plus opp_brg is used, and only
                                                        // when both are present.
                                                        if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                        {
                                                            double ELMhoo;
                                                            double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ELMhoo);
                                                            beganGrondPaalHeight = ELMhoo / 4 / MaaiveldAsMaximum * grafiekHeight;
                                                        }
                                                        else if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                                        {
                                                            if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault() != null)
                                                            {
                                                                double voc;
                                                                double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out voc);
                                                                double opp;
                                                                double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out opp);
                                                                beganGrondPaalHeight = (voc + opp) / MaaiveldAsMaximum * grafiekHeight;
                                                            }
                                                        }
                                                        // A foundation is drawn under ground-level elements
                                                        // that have a FunderingOnderdeel.
                                                        if (element.FunderingOnderdeel != null && !element.Groep.Omschrijving.Equals("daken"))
                                                        {
                                                            if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                            {
                                                                double ELMhoo;
                                                                double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ELMhoo);
                                                                // The foundation height is a quarter of the
                                                                // secondary elm_hoo as a share of the span, in the
                                                                // same way as the element height. Without that
                                                                // parameter it stays 0 and the rectangle has no
                                                                // height.
                                                                funderingsHeight = ELMhoo / 4 / MaaiveldAsMaximum * grafiekHeight;
                                                            }

                                                            Rectangle funderingsRectangle = new Rectangle
                                                            {
                                                                ToolTip = element.Omschrijving,
                                                                Height = funderingsHeight,
                                                                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                                Fill = new BrushConverter().ConvertFrom("#f3c1a5") as SolidColorBrush
                                                            };
                                                            // The foundation's top meets the element's bottom,
                                                            // because the element hangs down from the base line
                                                            // by its own height and the foundation hangs a
                                                            // further funderingsHeight below that.
                                                            Canvas.SetBottom(funderingsRectangle, beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 2 + 25);
                                                            Canvas.SetLeft(funderingsRectangle, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                            RenderOptions.SetEdgeMode(funderingsRectangle, EdgeMode.Aliased);

                                                            Line verticaleFunderingsHoogteLijn = new Line
                                                            {
                                                                ToolTip = element.Omschrijving,
                                                                StrokeThickness = 1,
                                                                Stroke = Brushes.Black,
                                                                X1 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                                X2 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                                Y1 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 25),
                                                                Y2 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 25 + funderingsHeight),
                                                                StrokeDashArray = { 2, 2 }
                                                            };
                                                            Panel.SetZIndex(verticaleFunderingsHoogteLijn, 99);
                                                            RenderOptions.SetEdgeMode(verticaleFunderingsHoogteLijn, EdgeMode.Aliased);
                                                            Line verticaleFunderingsHoogteLijn2 = new Line
                                                            {
                                                                ToolTip = element.Omschrijving,
                                                                StrokeThickness = 1,
                                                                Stroke = Brushes.Black,
                                                                X1 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                                X2 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                                Y1 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 25),
                                                                Y2 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 25 + funderingsHeight),
                                                                StrokeDashArray = { 2, 2 }
                                                            };
                                                            Panel.SetZIndex(verticaleFunderingsHoogteLijn2, 99);
                                                            RenderOptions.SetEdgeMode(verticaleFunderingsHoogteLijn2, EdgeMode.Aliased);

                                                            // The three-piece split: two outer pieces each take
                                                            // (100 - laa_prc) / 2 percent of the width and the
                                                            // middle piece takes laa_prc percent, lowered by
                                                            // laa_niv as a share of the span. Both values are
                                                            // read from PrimairePM.
                                                            if (Actenwapening)
                                                            {
                                                                double AWP;
                                                                double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWP);
                                                                double AWH;
                                                                double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWH);
                                                                // Example: laa_prc 40 gives restPercentage 0.3 and
                                                                // awiPercentage 0.4, so the widths are 0.3, 0.4 and
                                                                // 0.3 of the column and add up to the whole column.
                                                                double restPercentage = ((100 - AWP) / 100) / 2;
                                                                double awiPercentage = AWP / 100;

                                                                funderingsRectangle.Width = element.DoorsnedeRijen * restPercentage / AantalRijen * canvas.ActualWidth;

                                                                Rectangle funderingsRectangleAWI = new Rectangle
                                                                {
                                                                    ToolTip = element.Omschrijving,
                                                                    Width = element.DoorsnedeRijen * awiPercentage / AantalRijen * canvas.ActualWidth,
                                                                    Height = funderingsHeight,
                                                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                                    Fill = new BrushConverter().ConvertFrom("#f3c1a5") as SolidColorBrush
                                                                };
                                                                // The middle piece is moved down by laa_niv
                                                                // converted to pixels. Example: laa_niv 260 with
                                                                // span 2600 and grafiekHeight 265 lowers it by 26.5.
                                                                Canvas.SetBottom(funderingsRectangleAWI, beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 2 + 25 - (AWH / MaaiveldAsMaximum * grafiekHeight));
                                                                Canvas.SetLeft(funderingsRectangleAWI, (aantalRijen + element.DoorsnedeRijen * restPercentage) / AantalRijen * canvas.ActualWidth);
                                                                RenderOptions.SetEdgeMode(funderingsRectangleAWI, EdgeMode.Aliased);

                                                                Rectangle funderingsRectangleRESTdeel = new Rectangle
                                                                {
                                                                    ToolTip = element.Omschrijving,
                                                                    Width = element.DoorsnedeRijen * restPercentage / AantalRijen * canvas.ActualWidth,
                                                                    Height = funderingsHeight,
                                                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                                    Fill = new BrushConverter().ConvertFrom("#f3c1a5") as SolidColorBrush
                                                                };
                                                                Canvas.SetBottom(funderingsRectangleRESTdeel, beganGrondHeight - beganGrondPaalHeight - funderingsHeight + 2 + 25);
                                                                Canvas.SetLeft(funderingsRectangleRESTdeel, (aantalRijen + element.DoorsnedeRijen * (restPercentage + awiPercentage)) / AantalRijen * canvas.ActualWidth);
                                                                RenderOptions.SetEdgeMode(funderingsRectangleRESTdeel, EdgeMode.Aliased);

                                                                canvas.Children.Add(funderingsRectangleAWI);
                                                                canvas.Children.Add(funderingsRectangleRESTdeel);
                                                            }
                                                            else
                                                            {
                                                                // Without a split the foundation spans the whole
                                                                // column.
                                                                funderingsRectangle.Width = (double)element.DoorsnedeRijen / (double)AantalRijen * canvas.ActualWidth;
                                                            }

                                                            canvas.Children.Add(funderingsRectangle);
                                                            canvas.Children.Add(verticaleFunderingsHoogteLijn);
                                                            canvas.Children.Add(verticaleFunderingsHoogteLijn2);
                                                        }

                                                        // The "tuin achter" element gets a tree that fills
                                                        // the space from its base line up to the top of the
                                                        // canvas. Its width is that height divided by a
                                                        // fixed ratio, and it is centred in the column.
                                                        if (element.Omschrijving.Equals("tuin achter"))
                                                        {
                                                            Image boom = new Image
                                                            {
                                                                Width = (canvasHeight - (beganGrondHeight + 2 + 25)) / 1.04854368932039,
                                                                Height = canvasHeight - (beganGrondHeight + 2 + 25),
                                                                Source = new BitmapImage(new Uri("pack://application:,,,/images/boom.png"))
                                                            };
                                                            Panel.SetZIndex(boom, 96);
                                                            Canvas.SetLeft(boom, (((aantalRijen + ((double)(element.DoorsnedeRijen) / 2))) / AantalRijen) * canvas.ActualWidth - ((canvasHeight - (beganGrondHeight + 2 + 25)) / 1.04854368932039 / 2));
                                                            Canvas.SetBottom(boom, beganGrondHeight + 2 + 25);
                                                            canvas.Children.Add(boom);
                                                        }

                                                        break;
                                                    // For deeper levels the element's height is the
                                                    // foundation-band room funderingVolt, with its base
                                                    // line at 0. These elements are drawn with a Canvas
                                                    // bottom of 10.
                                                    default:
                                                        beganGrondPaalHeight = funderingVolt;
                                                        // Elements of the "benutten" group get half that
                                                        // height.
                                                        if (element.Groep.Omschrijving.Equals("benutten"))
                                                        {
                                                            beganGrondPaalHeight /= 2;
                                                        }
                                                        beganGrondHeight = 0;

                                                        if (element.FunderingOnderdeel != null)
                                                        {
                                                            if (SecundairPM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                            {
                                                                double ELMhoo;
                                                                double.TryParse(SecundairPM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ELMhoo);
                                                                if (PrimairePM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                                                {
                                                                    double ELMhoo2;
                                                                    double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out ELMhoo2);
                                                                    // The foundation's share of the band is the quarter
                                                                    // secondary elm_hoo over the primary elm_hoo plus
                                                                    // that quarter. Example: secondary 400 and primary
                                                                    // 300 give 100 / 400 = 0.25, and 0.25 * 40 = 10
                                                                    // pixels. Both parameters are needed, otherwise the
                                                                    // share stays 0.
                                                                    funderingsHeight = (ELMhoo / 4) / (ELMhoo2 + ELMhoo / 4) * funderingVolt;
                                                                }
                                                            }

                                                            Rectangle funderingsRectangle = new Rectangle
                                                            {
                                                                ToolTip = element.Omschrijving,
                                                                Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                                Height = beganGrondPaalHeight,
                                                                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                                Fill = new BrushConverter().ConvertFrom("#f3c1a5") as SolidColorBrush
                                                            };
                                                            // The foundation rectangle is drawn at the full
                                                            // element height from a Canvas bottom of 10. Its
                                                            // left edge is one element width back from the
                                                            // running column, which puts it under the preceding
                                                            // ground-level element when their widths match.
                                                            Canvas.SetBottom(funderingsRectangle, 10);
                                                            Canvas.SetLeft(funderingsRectangle, ((double)(aantalRijen - element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth);
                                                            RenderOptions.SetEdgeMode(funderingsRectangle, EdgeMode.Aliased);
                                                            canvas.Children.Add(funderingsRectangle);

                                                            // The element is then shortened and lifted by the
                                                            // foundation's share, so it covers only the upper
                                                            // part. It is added to the canvas later at the same
                                                            // ZIndex, so it is drawn over the foundation and
                                                            // leaves the lower part showing.
                                                            beganGrondPaalHeight -= funderingsHeight;
                                                            beganGrondHeight += funderingsHeight;
                                                        }
                                                        break;
                                                }
                                            }
                                            // A negative height is clamped to 0, because WPF
                                            // rejects a negative Height on a shape.
                                            if (beganGrondPaalHeight < 0) { beganGrondPaalHeight = 0; }

                                            // The element's own rectangle in its colour. Its width
                                            // and left edge depend on the level and split, and its
                                            // bottom on the group, all set below.
                                            Rectangle elementRectangle = new Rectangle
                                            {
                                                ToolTip = element.Omschrijving,
                                                Height = beganGrondPaalHeight,
                                                HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                Fill = element.Kleur
                                            };
                                            // Dashed left and right edges. They get x values only
                                            // outside the inset case below, and are added to the
                                            // canvas only for roofs and Niveau 0 elements.
                                            Line elementHeightLine = new Line
                                            {
                                                ToolTip = element.Omschrijving,
                                                StrokeThickness = 1,
                                                Stroke = Brushes.Black,
                                                StrokeDashArray = { 2, 2 }
                                            };
                                            Line elementHeightLine2 = new Line
                                            {
                                                ToolTip = element.Omschrijving,
                                                StrokeThickness = 1,
                                                Stroke = Brushes.Black,
                                                StrokeDashArray = { 2, 2 }
                                            };
                                            Panel.SetZIndex(elementHeightLine, 99);
                                            RenderOptions.SetEdgeMode(elementHeightLine, EdgeMode.Aliased);
                                            Panel.SetZIndex(elementHeightLine2, 99);
                                            RenderOptions.SetEdgeMode(elementHeightLine2, EdgeMode.Aliased);

                                            // A Niveau 1 element with a foundation takes 80% of
                                            // the width and is centred under the preceding column.
                                            // Its left edge at 0.9 column widths back leaves 10%
                                            // clear on each side.
                                            if (element.Niveau == 1 && element.FunderingOnderdeel != null)
                                            {
                                                elementRectangle.Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth * 0.8;
                                                Canvas.SetLeft(elementRectangle, ((aantalRijen - 0.9 * element.DoorsnedeRijen) / AantalRijen) * canvas.ActualWidth);
                                            }
                                            else
                                            {
                                                // All other elements fill their own column from
                                                // aantalRijen, either whole or split into three
                                                // pieces.
                                                elementHeightLine.X1 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth;
                                                elementHeightLine.X2 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth;
                                                elementHeightLine2.X1 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth;
                                                elementHeightLine2.X2 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth;
                                                if (Actenwapening)
                                                {
                                                    double AWP;
                                                    double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWP);
                                                    double AWH;
                                                    double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWH);
                                                    double restPercentage = ((100 - AWP) / 100) / 2;
                                                    double awiPercentage = AWP / 100;

                                                    // The split pieces mirror the foundation split,
                                                    // using the element's height and colour. The
                                                    // original rectangle becomes the left piece.
                                                    elementRectangle.Width = element.DoorsnedeRijen * restPercentage / AantalRijen * canvas.ActualWidth;

                                                    Rectangle elementRectangleAWI = new Rectangle
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        Width = element.DoorsnedeRijen * awiPercentage / AantalRijen * canvas.ActualWidth,
                                                        Height = beganGrondPaalHeight,
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = element.Kleur
                                                    };
                                                    // The middle piece is lowered by laa_niv as a share
                                                    // of the span, as the foundation's middle piece was.
                                                    Canvas.SetBottom(elementRectangleAWI, beganGrondHeight - beganGrondPaalHeight + 2 + 25 - (AWH / MaaiveldAsMaximum * grafiekHeight));
                                                    Canvas.SetLeft(elementRectangleAWI, (aantalRijen + element.DoorsnedeRijen * restPercentage) / AantalRijen * canvas.ActualWidth);
                                                    RenderOptions.SetEdgeMode(elementRectangleAWI, EdgeMode.Aliased);

                                                    Rectangle elementRectangleRESTAWD = new Rectangle
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        Width = element.DoorsnedeRijen * restPercentage / AantalRijen * canvas.ActualWidth,
                                                        Height = beganGrondPaalHeight,
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = element.Kleur
                                                    };
                                                    Canvas.SetBottom(elementRectangleRESTAWD, beganGrondHeight - beganGrondPaalHeight + 2 + 25);
                                                    Canvas.SetLeft(elementRectangleRESTAWD, (aantalRijen + element.DoorsnedeRijen * (restPercentage + awiPercentage)) / AantalRijen * canvas.ActualWidth);
                                                    RenderOptions.SetEdgeMode(elementRectangleRESTAWD, EdgeMode.Aliased);

                                                    canvas.Children.Add(elementRectangleAWI);
                                                    canvas.Children.Add(elementRectangleRESTAWD);
                                                }
                                                else
                                                {
                                                    elementRectangle.Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth;
                                                }
                                                Canvas.SetLeft(elementRectangle, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                            }

                                            // ElementenX holds the start of the span the element
                                            // sits in. For the inset case this is one element
                                            // width back, not the inset edge. The array is indexed
                                            // by position in ViewModel.Elementen, not by
                                            // DoorsnedeIndex.
                                            if (element.Niveau == 1 && element.FunderingOnderdeel != null)
                                            {
                                                ElementenX[ViewModel.Elementen.IndexOf(element)] = ((double)(aantalRijen - element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth;
                                            }
                                            else
                                            {
                                                ElementenX[ViewModel.Elementen.IndexOf(element)] = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth;
                                            }

                                            // A roof rectangle sits on its base line plus the
                                            // 2-pixel offset. ElementenY gets its top and
                                            // ElementenSubY its bottom, both as top-based canvas y
                                            // values.
                                            if (element.Groep.Omschrijving.Equals("daken"))
                                            {
                                                Canvas.SetBottom(elementRectangle, beganGrondHeight + 2);
                                                elementHeightLine.Y1 = canvasHeight - (beganGrondHeight);
                                                elementHeightLine.Y2 = canvasHeight - (beganGrondHeight + beganGrondPaalHeight);
                                                elementHeightLine2.Y1 = canvasHeight - (beganGrondHeight);
                                                elementHeightLine2.Y2 = canvasHeight - (beganGrondHeight + beganGrondPaalHeight);
                                                canvas.Children.Add(elementHeightLine);
                                                canvas.Children.Add(elementHeightLine2);
                                                ElementenY[ViewModel.Elementen.IndexOf(element)] = canvasHeight - (beganGrondHeight + beganGrondPaalHeight);
                                                ElementenSubY[ViewModel.Elementen.IndexOf(element)] = canvasHeight - (beganGrondHeight);
                                            }
                                            else
                                            {
                                                switch (element.Niveau)
                                                {
                                                    // A ground-level element hangs below its base line.
                                                    // Its rectangle's top is at beganGrondHeight + 27
                                                    // from the bottom.
                                                    case 0:
                                                        Canvas.SetBottom(elementRectangle, beganGrondHeight - beganGrondPaalHeight + 2 + 25);
                                                        elementHeightLine.Y1 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight + 25);
                                                        elementHeightLine.Y2 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight + 25 + beganGrondPaalHeight);
                                                        elementHeightLine2.Y1 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight + 25);
                                                        elementHeightLine2.Y2 = canvasHeight - (beganGrondHeight - beganGrondPaalHeight + 25 + beganGrondPaalHeight);
                                                        canvas.Children.Add(elementHeightLine);
                                                        canvas.Children.Add(elementHeightLine2);
                                                        // For these elements ElementenY records the base
                                                        // line itself rather than the rectangle's top, and
                                                        // ElementenSubY records the rectangle's bottom edge.
                                                        ElementenY[ViewModel.Elementen.IndexOf(element)] = canvasHeight - (beganGrondHeight + 25);
                                                        ElementenSubY[ViewModel.Elementen.IndexOf(element)] = canvasHeight - (beganGrondHeight - beganGrondPaalHeight + 25);
                                                        break;
                                                    // Deeper-level elements sit above their foundation
                                                    // share at a Canvas bottom of 10.
                                                    default:
                                                        Canvas.SetBottom(elementRectangle, beganGrondHeight + 10);
                                                        // The 8 is the 10-pixel bottom less the 2-pixel
                                                        // offset in canvasHeight. Example: canvasHeight 400
                                                        // gives a bottom edge at y 392.
                                                        ElementenY[ViewModel.Elementen.IndexOf(element)] = canvasHeight - (8 + beganGrondPaalHeight + funderingsHeight);
                                                        ElementenSubY[ViewModel.Elementen.IndexOf(element)] = canvasHeight - 8;
                                                        break;
                                                }
                                            }

                                            RenderOptions.SetEdgeMode(elementRectangle, EdgeMode.Aliased);

                                            // The legend is as wide as the element's rectangle.
                                            // After a split that rectangle is only the left piece.
                                            double elementWidth = elementRectangle.Width;

                                            if (Actenwapening)
                                            {
                                                double AWP;
                                                double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWP);

                                                double restPercentage = ((100 - AWP) / 100) / 2;

                                                // Dividing by restPercentage gets back the full
                                                // column width. Example: laa_prc 40 gives a piece of
                                                // 0.3 times the width, and 0.3 / 0.3 = 1.
                                                elementWidth = elementWidth / restPercentage;
                                            }

                                            Rectangle elementRectangleLegende = new Rectangle
                                            {
                                                Height = 10,
                                                Width = elementWidth,
                                                Fill = elementRectangle.Fill
                                            };
                                            // The main label is the part of Code before the first
                                            // '/'.
                                            Label elementTekstLegende = new Label
                                            {
                                                FontSize = 12.5,
                                                Content = element.Code.Split('/')[0],
                                                Width = elementWidth,
                                                Height = 30,
                                                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                                                VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                                            };
                                            // A second label is filled in only when Code splits
                                            // into exactly two parts. With three or more parts
                                            // only the first is shown, and the empty default label
                                            // is never added.
                                            Label elementTekstSubLegende = new Label();
                                            switch (element.Code.Split('/').Count())
                                            {
                                                case 2:
                                                    elementTekstSubLegende = new Label
                                                    {
                                                        FontSize = 12.5,
                                                        Content = element.Code.Split('/')[1],
                                                        Width = elementWidth,
                                                        Height = 30,
                                                        HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                                                        VerticalContentAlignment = System.Windows.VerticalAlignment.Center
                                                    };
                                                    break;
                                            }

                                            switch (element.Niveau)
                                            {
                                                // Ground-level elements go into LegendaCanvas,
                                                // anchored at the bottom: a 10-pixel colour bar with
                                                // the label just above it.
                                                case 0:
                                                    Canvas.SetLeft(elementRectangleLegende, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                    Canvas.SetLeft(elementTekstLegende, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                    elementRectangleLegende.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                                    elementTekstLegende.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                                    Canvas.SetBottom(elementRectangleLegende, 0);
                                                    Canvas.SetBottom(elementTekstLegende, 10);
                                                    LegendaCanvas.Children.Add(elementRectangleLegende);
                                                    LegendaCanvas.Children.Add(elementTekstLegende);

                                                    switch (element.Code.Split('/').Count())
                                                    {
                                                        case 2:
                                                            // With a sub label, the main label moves up to 30
                                                            // and the sub label takes its place at 10.
                                                            Canvas.SetBottom(elementTekstLegende, 30);
                                                            Canvas.SetLeft(elementTekstSubLegende, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                            elementTekstSubLegende.VerticalAlignment = System.Windows.VerticalAlignment.Bottom;
                                                            Canvas.SetBottom(elementTekstSubLegende, 10);
                                                            LegendaCanvas.Children.Add(elementTekstSubLegende);
                                                            break;
                                                    }
                                                    break;
                                                // All other levels go into OndergrondLegendaCanvas,
                                                // lined up with where the element was drawn. That is
                                                // the inset left edge when the element has a
                                                // foundation.
                                                default:
                                                    if (element.FunderingOnderdeel != null)
                                                    {
                                                        Canvas.SetLeft(elementRectangleLegende, (aantalRijen - 0.9 * element.DoorsnedeRijen) / AantalRijen * canvas.ActualWidth);
                                                        Canvas.SetLeft(elementTekstLegende, (aantalRijen - 0.9 * element.DoorsnedeRijen) / AantalRijen * canvas.ActualWidth);
                                                        switch (element.Code.Split('/').Count())
                                                        {
                                                            case 2:
                                                                Canvas.SetLeft(elementTekstSubLegende, (aantalRijen - 0.9 * element.DoorsnedeRijen) / AantalRijen * canvas.ActualWidth);
                                                                break;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        Canvas.SetLeft(elementRectangleLegende, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                        Canvas.SetLeft(elementTekstLegende, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                        switch (element.Code.Split('/').Count())
                                                        {
                                                            case 2:
                                                                Canvas.SetLeft(elementTekstSubLegende, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                                break;
                                                        }
                                                    }
                                                    // Anchored from the top: the bar at 0, the label at
                                                    // 5 and any sub label at 25.
                                                    elementRectangleLegende.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                    elementTekstLegende.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                    Canvas.SetTop(elementRectangleLegende, 0);
                                                    Canvas.SetTop(elementTekstLegende, 5);
                                                    OndergrondLegendaCanvas.Children.Add(elementRectangleLegende);
                                                    OndergrondLegendaCanvas.Children.Add(elementTekstLegende);

                                                    switch (element.Code.Split('/').Count())
                                                    {
                                                        case 2:
                                                            elementTekstSubLegende.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                                                            Canvas.SetTop(elementTekstSubLegende, 25);
                                                            OndergrondLegendaCanvas.Children.Add(elementTekstSubLegende);
                                                            break;
                                                    }
                                                    break;
                                            }

                                            // The element rectangle is added after its foundation
                                            // and other shapes. At equal ZIndex this draws it on
                                            // top of them.
                                            canvas.Children.Add(elementRectangle);

                                            // Groups whose Indeling has Peil set get level
                                            // shading: a lighter band from the level up to 0 when
                                            // the level is below 0, and a pale red band from there
                                            // to the top of the axis.
                                            if (element.Groep.Indeling.Peil)
                                            {
                                                double peilArceringStartWaarde = 0;

                                                // The shading starts at the larger of 0 and the
                                                // element's level.
                                                if (peilArceringStartWaarde < MarkeringsPeil)
                                                {
                                                    peilArceringStartWaarde = MarkeringsPeil;
                                                }

                                                // The lower band's height is the distance from the
                                                // level up to the start. Example: level -0.5 m with
                                                // span 2600 mm gives 500 / 2600 * 265 = 51.0 pixels.
                                                // A level at or above 0 gives 0.
                                                double peilArceringBeganGrondHeight = ((peilArceringStartWaarde - MarkeringsPeil) * 1000 / MaaiveldAsMaximum) * grafiekHeight;

                                                SolidColorBrush peilkleur = new BrushConverter().ConvertFrom("#FF60A917") as SolidColorBrush;
                                                double peilkleurPercantage = 0.5;
                                                // Each channel moves halfway to 255, which lightens
                                                // the colour towards white. Example: a channel of
                                                // 100 becomes 100 + 155 * 0.5 = 177.5, and the byte
                                                // cast cuts it to 177.
                                                double r1 = ((255 - peilkleur.Color.R) * peilkleurPercantage) + peilkleur.Color.R;
                                                double g1 = ((255 - peilkleur.Color.G) * peilkleurPercantage) + peilkleur.Color.G;
                                                double b1 = ((255 - peilkleur.Color.B) * peilkleurPercantage) + peilkleur.Color.B;
                                                Color color = Color.FromArgb(peilkleur.Color.A, (byte)r1, (byte)g1, (byte)b1);

                                                Rectangle peilArceringsElementRectangle = new Rectangle
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    Height = peilArceringBeganGrondHeight,
                                                    Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                    Fill = new SolidColorBrush(color)
                                                };
                                                // The band starts at the element's base line plus
                                                // the 2 + 25 offset, which is the same line its
                                                // ElementenY records.
                                                Canvas.SetBottom(peilArceringsElementRectangle, beganGrondHeight + 2 + 25);
                                                Canvas.SetLeft(peilArceringsElementRectangle, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                RenderOptions.SetEdgeMode(peilArceringsElementRectangle, EdgeMode.Aliased);

                                                Line verticaleArceringsLijn = new Line
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    X1 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    X2 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    Y1 = canvasHeight - (beganGrondHeight + 25),
                                                    Y2 = canvasHeight - (beganGrondHeight + 25 + peilArceringBeganGrondHeight),
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                Panel.SetZIndex(verticaleArceringsLijn, 99);
                                                RenderOptions.SetEdgeMode(verticaleArceringsLijn, EdgeMode.Aliased);
                                                canvas.Children.Add(verticaleArceringsLijn);
                                                Line verticaleArceringsLijn2 = new Line
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    X1 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                    X2 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                    Y1 = canvasHeight - (beganGrondHeight + 25),
                                                    Y2 = canvasHeight - (beganGrondHeight + 25 + peilArceringBeganGrondHeight),
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                Panel.SetZIndex(verticaleArceringsLijn2, 99);
                                                RenderOptions.SetEdgeMode(verticaleArceringsLijn2, EdgeMode.Aliased);
                                                canvas.Children.Add(verticaleArceringsLijn2);

                                                // When split, the middle band piece is extended down
                                                // by laa_niv as a share of the span, so it reaches
                                                // the lowered middle part of the element.
                                                if (Actenwapening)
                                                {
                                                    double AWP;
                                                    double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWP);
                                                    double AWH;
                                                    double.TryParse(PrimairePM.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out AWH);
                                                    double restPercentage = ((100 - AWP) / 100) / 2;
                                                    double awiPercentage = AWP / 100;

                                                    peilArceringsElementRectangle.Width = element.DoorsnedeRijen * restPercentage / AantalRijen * canvas.ActualWidth;

                                                    Rectangle peilArceringsElementRectangleAWP = new Rectangle
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        Width = element.DoorsnedeRijen * awiPercentage / AantalRijen * canvas.ActualWidth,
                                                        Height = peilArceringBeganGrondHeight + (AWH / MaaiveldAsMaximum * grafiekHeight),
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = new SolidColorBrush(color)
                                                    };
                                                    Canvas.SetBottom(peilArceringsElementRectangleAWP, beganGrondHeight + 2 + 25 - (AWH / MaaiveldAsMaximum * grafiekHeight));
                                                    Canvas.SetLeft(peilArceringsElementRectangleAWP, (aantalRijen + element.DoorsnedeRijen * restPercentage) / AantalRijen * canvas.ActualWidth);
                                                    RenderOptions.SetEdgeMode(peilArceringsElementRectangleAWP, EdgeMode.Aliased);

                                                    Rectangle peilArceringsElementRectangleRESTdeel = new Rectangle
                                                    {
                                                        ToolTip = element.Omschrijving,
                                                        Width = element.DoorsnedeRijen * restPercentage / AantalRijen * canvas.ActualWidth,
                                                        Height = peilArceringBeganGrondHeight,
                                                        HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                        VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                        Fill = new SolidColorBrush(color)
                                                    };
                                                    Canvas.SetBottom(peilArceringsElementRectangleRESTdeel, beganGrondHeight + 2 + 25);
                                                    Canvas.SetLeft(peilArceringsElementRectangleRESTdeel, (aantalRijen + element.DoorsnedeRijen * (restPercentage + awiPercentage)) / AantalRijen * canvas.ActualWidth);
                                                    RenderOptions.SetEdgeMode(peilArceringsElementRectangleRESTdeel, EdgeMode.Aliased);

                                                    canvas.Children.Add(peilArceringsElementRectangleAWP);
                                                    canvas.Children.Add(peilArceringsElementRectangleRESTdeel);
                                                }
                                                else
                                                {
                                                    peilArceringsElementRectangle.Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth;
                                                }

                                                canvas.Children.Add(peilArceringsElementRectangle);

                                                // The distance in metres from the shading start to
                                                // the axis top. Example: top 0.6 m and start 0 give
                                                // 0.6, which is 600 / 2600 * 265 = 61.2 pixels.
                                                double boveneindon = MaaiveldAsMinimum + MaaiveldAsMaximum / 1000 - peilArceringStartWaarde;
                                                double bovenHeight = (boveneindon * 1000 / MaaiveldAsMaximum) * grafiekHeight;

                                                // Red lightened by 0.75: 255 stays 255, and 0
                                                // becomes 191.25, cut to 191.
                                                SolidColorBrush boven = Brushes.Red;
                                                double bovenPercantage = 0.75;
                                                r1 = ((255 - boven.Color.R) * bovenPercantage) + boven.Color.R;
                                                g1 = ((255 - boven.Color.G) * bovenPercantage) + boven.Color.G;
                                                b1 = ((255 - boven.Color.B) * bovenPercantage) + boven.Color.B;
                                                color = Color.FromArgb(boven.Color.A, (byte)r1, (byte)g1, (byte)b1);

                                                // The upper band sits directly on top of the lower
                                                // band and reaches up to the top of the axis.
                                                Rectangle peilArceringsElementRectangleboven = new Rectangle
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    Height = bovenHeight,
                                                    Width = ((double)element.DoorsnedeRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    HorizontalAlignment = System.Windows.HorizontalAlignment.Left,
                                                    VerticalAlignment = System.Windows.VerticalAlignment.Top,
                                                    Fill = new SolidColorBrush(color)
                                                };
                                                Canvas.SetBottom(peilArceringsElementRectangleboven, beganGrondHeight + peilArceringBeganGrondHeight + 2 + 25);
                                                Canvas.SetLeft(peilArceringsElementRectangleboven, ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth);
                                                RenderOptions.SetEdgeMode(peilArceringsElementRectangleboven, EdgeMode.Aliased);
                                                canvas.Children.Add(peilArceringsElementRectangleboven);

                                                Line verticaleboveneindonLijn = new Line
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    X1 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    X2 = ((double)aantalRijen / (double)AantalRijen) * canvas.ActualWidth,
                                                    Y1 = canvasHeight - (beganGrondHeight + peilArceringBeganGrondHeight + 25),
                                                    Y2 = canvasHeight - (beganGrondHeight + peilArceringBeganGrondHeight + 25 + bovenHeight),
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                Panel.SetZIndex(verticaleboveneindonLijn, 99);
                                                RenderOptions.SetEdgeMode(verticaleboveneindonLijn, EdgeMode.Aliased);
                                                canvas.Children.Add(verticaleboveneindonLijn);
                                                Line verticaleboveneindonLijn2 = new Line
                                                {
                                                    ToolTip = element.Omschrijving,
                                                    StrokeThickness = 1,
                                                    Stroke = Brushes.Black,
                                                    X1 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                    X2 = ((double)(aantalRijen + element.DoorsnedeRijen) / (double)AantalRijen) * canvas.ActualWidth,
                                                    Y1 = canvasHeight - (beganGrondHeight + peilArceringBeganGrondHeight + 25),
                                                    Y2 = canvasHeight - (beganGrondHeight + peilArceringBeganGrondHeight + 25 + bovenHeight),
                                                    StrokeDashArray = { 2, 2 }
                                                };
                                                Panel.SetZIndex(verticaleboveneindonLijn2, 99);
                                                RenderOptions.SetEdgeMode(verticaleboveneindonLijn2, EdgeMode.Aliased);
                                                canvas.Children.Add(verticaleboveneindonLijn2);
                                            }
                                            // The column count advances only after a ground-level
                                            // element has been fully drawn. The next element
                                            // therefore starts where this one ends, and
                                            // deeper-level elements placed next can reach back to
                                            // this column.
                                            switch (element.Niveau)
                                            {
                                                case 0:
                                                    aantalRijen += element.DoorsnedeRijen;
                                                    break;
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
        #endregion
    }
}
