/*
 * Checks the plot model for missing input and broken links between elements, and collects one
 * report text. It first clears each element's error state and notes which measures and variants
 * are switched on. Most checks then run once for the existing situation, once for the measure and
 * once per variant. In each pass, an element's presence, types and target indexes come from its
 * Maatregelen, falling back to the measure value when a variant is not switched on. Each failure
 * appends an indented line to the element's Melding and sets Fout, and often a Fouten slot. The
 * messages of all flagged elements are joined into FoutMelding, and the result flag is returned.
 */
#region Using directives

using System;
using System.Linq;
using System.Net.Http;
using System.Windows;

#endregion

namespace Perceel
{
    public partial class MainWindow
    {
        /// <summary>
        /// Returns true when at least one check reported. Every reporting branch sets both the
        /// local flag and some element's Fout, and Fout is reset on every element of both
        /// collections first. So a true result always comes with a non-empty FoutMelding.
        /// Collections are reached by fixed positions: OnderwaterElementen[1] and Maatregelen[0] up
        /// to [7]. Any element reaching a check must have the measures that check indexes.
        /// </summary>
        private bool FoutControle()
        {
            // Cleared first so that the text built at the end holds only messages from this run.
            FoutMelding = string.Empty;
            // fout is the method result. It is only ever set to true, so once any check fails,
            // later passing checks cannot undo it.
            bool fout = false;
            bool maatregelActief = false;

            // variantActief[k] becomes true when any active measure anywhere has variant k+1 switched on.
            // The connection check for a voorziening uses it to decide which variants to report.
            bool[] variantActief = new[] { false, false, false };
            
            // Resets Fout and Melding on each underwater element so that messages from an earlier
            // run are not carried into this one. The same loop scans that element's measures for
            // the two summary flags.
            foreach (var oe in ViewModel.OnderwaterElementen)
            {
                oe.Fout = false;
                oe.Melding = string.Empty;

                // Each measure of the element is looked at. Only active measures contribute to
                // maatregelActief and variantActief.
                foreach (var ma in oe.Maatregelen)
                {
                    if (ma.Actief)
                    {
                        // maatregelActief records whether any measure is active at all. The per-variant
                        // voorziening check runs only when it is set.
                        maatregelActief = true;

                        // Varianten holds three flags. Index vi stands for variant vi+1, matching
                        // variantActief.
                        for (int vi = 0; vi < 3; vi++)
                        {
                            if (ma.Varianten[vi])
                            {
                                variantActief[vi] = true;
                            }
                        }
                    }
                }
            }

            // Same reset and scan for the surface elements, so maatregelActief and variantActief
            // cover measures in both collections.
            foreach (var e in ViewModel.Elementen)
            {
                e.Fout = false;
                e.Melding = string.Empty;

                foreach (var ma in e.Maatregelen)
                {
                    if (ma.Actief)
                    {
                        maatregelActief = true;

                        for (int vi = 0; vi < 3; vi++)
                        {
                            if (ma.Varianten[vi])
                            {
                                variantActief[vi] = true;
                            }
                        }
                    }
                }
            }

            //doorlaat
            if (ViewModel.OnderwaterElementen[1].Actief)
            {
                // Double holds the entered text, not a parsed number, and it is parsed below. Both
                // parameters must exist on this element, because the FirstOrDefault result is
                // dereferenced without a null check.
                string doorlaatNiveau = ViewModel.OnderwaterElementen[1].Parameters.Where(Parameter => Parameter.Naam.Equals("doorlaat_niveau")).FirstOrDefault().Double;
                string doorlaatDiameter = ViewModel.OnderwaterElementen[1].Parameters.Where(Parameter => Parameter.Naam.Equals("doorlaat_diameter")).FirstOrDefault().Double;

                // A value counts as valid only when it is non-blank and parses as a double under
                // the invariant culture with NumberStyles.Any. So "1.5" passes, while "1,5" is
                // read with the comma as a group separator and gives 15 rather than an error. The
                // parsed number itself is not used.
                if (string.IsNullOrWhiteSpace(doorlaatNiveau) || !Double.TryParse(doorlaatNiveau, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double dln))
                {
                    fout = true;
                    ViewModel.OnderwaterElementen[1].Fout = true;
                    // Fouten slot 0 of the element itself belongs to the niveau field, and slot 1
                    // to the diameter field below.
                    ViewModel.OnderwaterElementen[1].Fouten[0] = true;
                    // Melding is appended to, not replaced, so several failures on one element
                    // give one indented line each under its heading.
                    ViewModel.OnderwaterElementen[1].Melding += "    niveau" + Environment.NewLine;
                }

                if (string.IsNullOrWhiteSpace(doorlaatDiameter) || !Double.TryParse(doorlaatDiameter, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double dld))
                {
                    fout = true;
                    ViewModel.OnderwaterElementen[1].Fout = true;
                    ViewModel.OnderwaterElementen[1].Fouten[1] = true;
                    ViewModel.OnderwaterElementen[1].Melding += "    diameter" + Environment.NewLine;
                }
            }

            // && binds tighter than ||, so this reads as (Actief and presence measure off) or
            // (presence measure on and its measure value true). The culvert is checked when it
            // exists unchanged or is kept by the measure. Bool.Value requires that value to be set
            // whenever Maatregelen[0] is active.
            if (ViewModel.OnderwaterElementen[1].Actief && !ViewModel.OnderwaterElementen[1].Maatregelen[0].Actief || ViewModel.OnderwaterElementen[1].Maatregelen[0].Actief && ViewModel.OnderwaterElementen[1].Maatregelen[0].Waarden[0].Bool.Value)
            {
                // Four passes: vi 0 is the measure value and vi 1 to 3 are variants 1 to 3.
                // Waarden and the measure's Fouten are indexed by vi directly, while Varianten
                // needs vi-1. For example, vi 2 reads Waarden[2], is labelled " (variant 2)" and
                // is reported only when Varianten[1] is set.
                for (int vi = 0; vi < 4; vi++)
                {
                    string maatregelOmschrijving = string.Empty;

                    if (vi.Equals(0))
                    {
                        maatregelOmschrijving = " (maatregel)";
                    }
                    else
                    {
                        maatregelOmschrijving = " (variant " + vi.ToString() + ")";
                    }

                    // Both values are read in every pass even if their measure is inactive. The
                    // Actief tests below decide whether they are judged.
                    string doorlaatNiveau = ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[vi].Double;
                    string doorlaatDiameter = ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[vi].Double;

                    // Only an active level measure is validated. An inactive one may leave its
                    // Waarden empty without error.
                    if (ViewModel.OnderwaterElementen[1].Maatregelen[1].Actief)
                    {
                        if (string.IsNullOrWhiteSpace(doorlaatNiveau) || !Double.TryParse(doorlaatNiveau, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double dln))
                        {
                            // The measure value is checked in any case. A variant value is judged
                            // only when that variant is switched on for this measure, so blank
                            // fields of unused variants cause no error.
                            if (vi.Equals(0) || (vi > 0 && ViewModel.OnderwaterElementen[1].Maatregelen[1].Varianten[vi - 1]))
                            {
                                fout = true;
                                ViewModel.OnderwaterElementen[1].Fout = true;
                                // The measure's own Fouten is indexed by pass: slot 0 flags the
                                // measure value, and slots 1 to 3 flag variants 1 to 3.
                                ViewModel.OnderwaterElementen[1].Maatregelen[1].Fouten[vi] = true;
                                ViewModel.OnderwaterElementen[1].Melding += "    niveau" + maatregelOmschrijving + Environment.NewLine;
                            }
                        }
                    }

                    if (ViewModel.OnderwaterElementen[1].Maatregelen[2].Actief)
                    {
                        // Same parse rule and variant gate for the diameter measure,
                        // Maatregelen[2]. Its failures go to that measure's Fouten and the
                        // "diameter" line.
                        if (string.IsNullOrWhiteSpace(doorlaatDiameter) || !Double.TryParse(doorlaatDiameter, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double dld))
                        {
                            if (vi.Equals(0) || (vi > 0 && ViewModel.OnderwaterElementen[1].Maatregelen[2].Varianten[vi - 1]))
                            {
                                fout = true;
                                ViewModel.OnderwaterElementen[1].Fout = true;
                                ViewModel.OnderwaterElementen[1].Maatregelen[2].Fouten[vi] = true;
                                ViewModel.OnderwaterElementen[1].Melding += "    diameter" + maatregelOmschrijving + Environment.NewLine;
                            }
                        }
                    }
                }
            }

            //afvoer en overloop

            //afvoer
            foreach (var e in ViewModel.Elementen.Where(Parameter => Parameter.Actief))
            {
                // Only elements with Actief set are visited. Each of them must carry both afv_opp
                // and mvd_niv, because the lookups are dereferenced directly.
                var afvoerOppervlak = e.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double;
                var afvoerNiveau = e.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double;

                // Zichtbaar decides whether a parameter is judged at all. A hidden field may stay
                // blank without producing an error.
                if (e.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Zichtbaar)
                {
                    if (string.IsNullOrWhiteSpace(afvoerOppervlak) || !Double.TryParse(afvoerOppervlak, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double ao))
                    {
                        fout = true;
                        e.Fout = true;
                        // Slot 0 of the element's Fouten flags the area and slot 1 flags the
                        // level, the same slot layout the culvert uses for its two fields.
                        e.Fouten[0] = true;
                        e.Melding += "    oppervlak" + Environment.NewLine;
                    }
                }

                if (e.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Zichtbaar)
                {
                    if (string.IsNullOrWhiteSpace(afvoerNiveau) || !Double.TryParse(afvoerNiveau, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double aln))
                    {
                        fout = true;
                        e.Fout = true;
                        e.Fouten[1] = true;
                        e.Melding += "    peil" + Environment.NewLine;
                    }
                }
            }

            //overloop
            foreach (var e in ViewModel.Elementen)
            {
                // Every element is visited, active or not, because the condition itself handles
                // presence. It uses the same rule as the culvert: existing and not removed by
                // measure 0, or kept by measure 0's value.
                if (e.Actief && !e.Maatregelen[0].Actief || e.Maatregelen[0].Actief && e.Maatregelen[0].Waarden[0].Bool.Value)
                {
                    // Four passes with the same indexing as the culvert check: Waarden and Fouten
                    // at vi, Varianten at vi-1.
                    for (int vi = 0; vi < 4; vi++)
                    {
                        string maatregelOmschrijving = string.Empty;

                        if (vi.Equals(0))
                        {
                            maatregelOmschrijving = " (maatregel)";
                        }
                        else
                        {
                            maatregelOmschrijving = " (variant " + vi.ToString() + ")";
                        }

                        // Measure 1 supplies the value reported as oppervlak and measure 2 the
                        // value reported as peil, one value per pass.
                        string overloopOppervlak = e.Maatregelen[1].Waarden[vi].Double;
                        string overloopNiveau = e.Maatregelen[2].Waarden[vi].Double;

                        if (e.Maatregelen[1].Actief)
                        {
                            if (string.IsNullOrWhiteSpace(overloopOppervlak) || !Double.TryParse(overloopOppervlak, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double olo))
                            {
                                // Only the measure value and variants switched on for measure 1
                                // can fail. For instance, with Varianten { true, false, false },
                                // passes 0 and 1 are judged and passes 2 and 3 are skipped.
                                if (vi.Equals(0) || (vi > 0 && e.Maatregelen[1].Varianten[vi - 1]))
                                {
                                    fout = true;
                                    e.Fout = true;
                                    // The flag lands on measure 1's Fouten at the pass index, not
                                    // on the element's own Fouten slots used for the afvoer
                                    // fields.
                                    e.Maatregelen[1].Fouten[vi] = true;
                                    e.Melding += "    oppervlak" + maatregelOmschrijving + Environment.NewLine;
                                }
                            }
                        }

                        if (e.Maatregelen[2].Actief)
                        {
                            if (string.IsNullOrWhiteSpace(overloopNiveau) || !Double.TryParse(overloopNiveau, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double ole))
                            {
                                // Same gate for the level measure, so the two measures can fail in
                                // different passes independently.
                                if (vi.Equals(0) || (vi > 0 && e.Maatregelen[2].Varianten[vi - 1]))
                                {
                                    fout = true;
                                    e.Fout = true;
                                    e.Maatregelen[2].Fouten[vi] = true;
                                    e.Melding += "    peil" + maatregelOmschrijving + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
            }

            //hellend dak met substraat
            foreach (var e in ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Contains("dak")))
            {
                // Five passes: vi 0 is the existing situation, vi 1 the measure and vi 2 to 4
                // variants 1 to 3. Varianten is read at vi-2, and Waarden and a measure's Fouten
                // at vi-1. For vi 3 that gives Varianten[1], Waarden[2], Fouten[2] and the label "
                // (variant 2)". The elements checked are those whose Omschrijving contains "dak"
                // anywhere.
                for (int vi = 0; vi < 5; vi++)
                {
                    string maatregelOmschrijving = string.Empty;

                    // Pass 0 is the existing situation and gets no suffix. Pass 2 is labelled
                    // "variant 1", the same variant number as in the four-pass loops above.
                    if (vi > 0)
                    {
                        if (vi.Equals(1))
                        {
                            maatregelOmschrijving = " (maatregel)";
                        }
                        else
                        {
                            maatregelOmschrijving = " (variant " + (vi - 1).ToString() + ")";
                        }
                    }
                    
                    // elementActief is the element's presence in this pass. It is Actief in the
                    // existing situation, and the presence measure's value in later passes when
                    // Maatregelen[0] is active. The (bool) casts need that value to be set.
                    bool elementActief = e.Actief;

                    if (vi > 0 && e.Maatregelen[0].Actief)
                    {
                        if (vi.Equals(1))
                        {
                            elementActief = (bool)(e.Maatregelen[0].Waarden[0].Bool);
                        }
                        else if (e.Maatregelen[0].Varianten[vi - 2])
                        {
                            // A variant that is switched on uses its own presence value. A variant
                            // that is off falls back to the measure value in Waarden[0], so it
                            // inherits the measure's outcome.
                            elementActief = (bool)(e.Maatregelen[0].Waarden[vi - 1].Bool);
                        }
                        else
                        {
                            elementActief = (bool)(e.Maatregelen[0].Waarden[0].Bool);
                        }
                    }
                    
                    if (elementActief)
                    {
                        // Pass 0 is always judged. The measure pass is judged only if one of the
                        // type measures 3, 4 or 5 is active, and a variant pass only if one of
                        // them has that variant switched on. Passes that change no type are
                        // skipped.
                        if (vi.Equals(0) || (vi.Equals(1) && (e.Maatregelen[3].Actief || e.Maatregelen[4].Actief || e.Maatregelen[5].Actief)) || (vi > 1 && (e.Maatregelen[3].Varianten[vi - 2] || e.Maatregelen[4].Varianten[vi - 2] || e.Maatregelen[5].Varianten[vi - 2])))
                        {
                            // The three option values start from the element as it stands. Later
                            // passes replace each option from its own measure, using the same
                            // variant fallback as the presence value.
                            var elementTypePrimair = e.PrimaireOptie;
                            var elementTypeSecundair = e.SecundaireOptie;
                            var elementTypeTertiair = e.TertiaireOptie;

                            if (vi > 0)
                            {
                                // Measure 3 replaces the primary option, measure 4 the secondary
                                // and measure 5 the tertiary. Each is replaced only while that
                                // measure is active.
                                if (e.Maatregelen[3].Actief)
                                {
                                    if (vi.Equals(1))
                                    {
                                        elementTypePrimair = e.Maatregelen[3].Waarden[0].ElementType;
                                    }
                                    else if (e.Maatregelen[3].Varianten[vi - 2])
                                    {
                                        elementTypePrimair = e.Maatregelen[3].Waarden[vi - 1].ElementType;
                                    }
                                    else
                                    {
                                        elementTypePrimair = e.Maatregelen[3].Waarden[0].ElementType;
                                    }
                                }

                                if (e.Maatregelen[4].Actief)
                                {
                                    if (vi.Equals(1))
                                    {
                                        elementTypeSecundair = e.Maatregelen[4].Waarden[0].ElementType;
                                    }
                                    else if (e.Maatregelen[4].Varianten[vi - 2])
                                    {
                                        elementTypeSecundair = e.Maatregelen[4].Waarden[vi - 1].ElementType;
                                    }
                                    else
                                    {
                                        elementTypeSecundair = e.Maatregelen[4].Waarden[0].ElementType;
                                    }
                                }

                                if (e.Maatregelen[5].Actief)
                                {
                                    if (vi.Equals(1))
                                    {
                                        elementTypeTertiair = e.Maatregelen[5].Waarden[0].ElementType;
                                    }
                                    else if (e.Maatregelen[5].Varianten[vi - 2])
                                    {
                                        elementTypeTertiair = e.Maatregelen[5].Waarden[vi - 1].ElementType;
                                    }
                                    else
                                    {
                                        elementTypeTertiair = e.Maatregelen[5].Waarden[0].ElementType;
                                    }
                                }
                            }

                            // The failing combination is a primary option other than "geen"
                            // together with a secondary option of "hellend dak" or "plat dak". The
                            // message names the secondary type, for example "plat dak met
                            // substraat (maatregel)".
                            if (!elementTypePrimair.Omschrijving.Equals("geen"))
                            {
                                if (elementTypeSecundair.Omschrijving.Equals("hellend dak") || elementTypeSecundair.Omschrijving.Equals("plat dak"))
                                {
                                    fout = true;
                                    e.Fout = true;

                                    // In the existing situation, slot 3 of the element's Fouten is
                                    // flagged. In later passes, measure 4's Fouten is flagged at
                                    // vi-1, so the measure pass uses slot 0 and variant 3 uses
                                    // slot 3.
                                    if (vi.Equals(0))
                                    {
                                        e.Fouten[3] = true;
                                    }
                                    else
                                    {
                                        e.Maatregelen[4].Fouten[vi - 1] = true;
                                    }
                                    e.Melding += "    " + elementTypeSecundair.Omschrijving + " met substraat" + maatregelOmschrijving + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
            }

            //afvoer en overlopen inactief
            foreach (var e in ViewModel.Elementen)
            {
                // Only elements with a Groep take part. Groep.Afvoer and Groep.Overloop decide
                // which of the two destination checks apply.
                if(e.Groep != null)
                {
                    // Five passes with the same layout as the roof check, so a measure's Fouten is
                    // indexed at vi-1.
                    for (int vi = 0; vi < 5; vi++)
                    {
                        string maatregelOmschrijving = string.Empty;

                        if (vi > 0)
                        {
                            if (vi.Equals(1))
                            {
                                maatregelOmschrijving = " (maatregel)";
                            }
                            else
                            {
                                maatregelOmschrijving = " (variant " + (vi - 1).ToString() + ")";
                            }
                        }
                        
                        // Presence per pass, resolved exactly as in the roof check. An element
                        // absent in a pass has neither destination checked in that pass.
                        var actief = e.Actief;

                        if (vi > 0 && e.Maatregelen[0].Actief)
                        {
                            if (vi.Equals(1))
                            {
                                actief = (bool)(e.Maatregelen[0].Waarden[0].Bool);
                            }
                            else if (e.Maatregelen[0].Varianten[vi - 2])
                            {
                                actief = (bool)(e.Maatregelen[0].Waarden[vi - 1].Bool);
                            }
                            else
                            {
                                actief = (bool)(e.Maatregelen[0].Waarden[0].Bool);
                            }
                        }
                        
                        if (actief)
                        {
                            if (e.Groep.Afvoer)
                            {
                                // Gated on the destination measure 6. It runs in pass 0, in the
                                // measure pass when measure 6 is active, and in a variant pass
                                // when measure 6 has that variant switched on.
                                if (vi.Equals(0) || (vi.Equals(1) && e.Maatregelen[6].Actief) || (vi > 1 && e.Maatregelen[6].Varianten[vi - 2]))
                                {
                                    // led stores a position in Elementen. Int is nullable, and
                                    // .Value needs it set on every grouped element with Afvoer.
                                    // Measure 6 replaces the position per pass, with the usual
                                    // fallback to Waarden[0].
                                    int? i = e.Parameters.Where(SubParameter => SubParameter.Naam.Equals("led")).FirstOrDefault().Int;
                                    var ledNummer = i.Value;

                                    if (vi > 0 && e.Maatregelen[6].Actief)
                                    {
                                        if (vi.Equals(1))
                                        {
                                            i = e.Maatregelen[6].Waarden[0].Int;
                                            ledNummer = i.Value;
                                        }
                                        else if (e.Maatregelen[6].Varianten[vi - 2])
                                        {
                                            i = e.Maatregelen[6].Waarden[vi - 1].Int;
                                            ledNummer = i.Value;
                                        }
                                        else
                                        {
                                            i = e.Maatregelen[6].Waarden[0].Int;
                                            ledNummer = i.Value;
                                        }
                                    }

                                    // This indexes before the ledNummer > 0 test, so the value
                                    // must be a valid index even when it is 0. Target 0 is treated
                                    // as always present, because bestemmingActief stays true.
                                    var led = ViewModel.Elementen[ledNummer];
                                    var bestemmingActief = true;

                                    // A destination at a position above 0 gets its own per-pass
                                    // presence, resolved like the source element's. A destination
                                    // removed only in variant 2 is therefore reported only in pass
                                    // 3.
                                    if (ledNummer > 0)
                                    {
                                        bestemmingActief = led.Actief;

                                        if (vi > 0 && led.Maatregelen[0].Actief)
                                        {
                                            if (vi.Equals(1))
                                            {
                                                bestemmingActief = (bool)(led.Maatregelen[0].Waarden[0].Bool);
                                            }
                                            else if (led.Maatregelen[0].Varianten[vi - 2])
                                            {
                                                bestemmingActief = (bool)(led.Maatregelen[0].Waarden[vi - 1].Bool);
                                            }
                                            else
                                            {
                                                bestemmingActief = (bool)(led.Maatregelen[0].Waarden[0].Bool);
                                            }
                                        }
                                    }

                                    if (!bestemmingActief)
                                    {
                                        fout = true;
                                        e.Fout = true;

                                        if (vi.Equals(0))
                                        {
                                            // In the existing situation, slot 5 of the element's
                                            // Fouten is flagged. In later passes, measure 6's
                                            // Fouten is flagged at vi-1.
                                            e.Fouten[5] = true;
                                        }
                                        else
                                        {
                                            e.Maatregelen[6].Fouten[vi - 1] = true;
                                        }
                                        e.Melding += "    afvoer bestemming inactief" + maatregelOmschrijving + Environment.NewLine;
                                    }
                                }
                            }

                            if (e.Groep.Overloop)
                            {
                                if (vi.Equals(0) || (vi.Equals(1) && e.Maatregelen[7].Actief) || (vi > 1 && e.Maatregelen[7].Varianten[vi - 2]))
                                {
                                    // The overflow destination is read from the ovl parameter and
                                    // overridden by measure 7 in the same way as led and measure
                                    // 6.
                                    int? i = e.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                                    var ovlNummer = i.Value;

                                    if (vi > 0 && e.Maatregelen[7].Actief)
                                    {
                                        if (vi.Equals(1))
                                        {
                                            i = e.Maatregelen[7].Waarden[0].Int;
                                            ovlNummer = i.Value;
                                        }
                                        else if (e.Maatregelen[7].Varianten[vi - 2])
                                        {
                                            i = e.Maatregelen[7].Waarden[vi - 1].Int;
                                            ovlNummer = i.Value;
                                        }
                                        else
                                        {
                                            i = e.Maatregelen[7].Waarden[0].Int;
                                            ovlNummer = i.Value;
                                        }
                                    }

                                    // Here a position of 0 means there is no overflow, and nothing
                                    // is looked up or reported. The destination element is only
                                    // indexed after this test.
                                    if (ovlNummer > 0)
                                    {
                                        var ovl = ViewModel.Elementen[ovlNummer];
                                        var bestemmingActief = ovl.Actief;

                                        if (vi > 0 && ovl.Maatregelen[0].Actief)
                                        {
                                            if (vi.Equals(1))
                                            {
                                                bestemmingActief = (bool)(ovl.Maatregelen[0].Waarden[0].Bool);
                                            }
                                            else if (ovl.Maatregelen[0].Varianten[vi - 2])
                                            {
                                                bestemmingActief = (bool)(ovl.Maatregelen[0].Waarden[vi - 1].Bool);
                                            }
                                            else
                                            {
                                                bestemmingActief = (bool)(ovl.Maatregelen[0].Waarden[0].Bool);
                                            }
                                        }

                                        if (!bestemmingActief)
                                        {
                                            fout = true;
                                            e.Fout = true;

                                            if (vi.Equals(0))
                                            {
                                                // In the existing situation, slot 6 of the element's
                                                // Fouten is flagged. In later passes, measure 7's
                                                // Fouten is flagged at vi-1.
                                                e.Fouten[6] = true;
                                            }
                                            else
                                            {
                                                e.Maatregelen[7].Fouten[vi - 1] = true;
                                            }
                                            e.Melding += "    overloop bestemming inactief" + maatregelOmschrijving + Environment.NewLine;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //watermuur tussen 2 onderdelen
            foreach (var ed in ViewModel.Elementen.Where(Parameter => Parameter.ToplaagOnderdeel != null && Parameter.ToplaagOnderdeel.KoppelingMogelijk))
            {
                // gevonden counts the other coupling-capable elements that share an edge with ed.
                // Other elements are told apart by Omschrijving, so one with the same description
                // as ed is never counted. The exchange check below runs only for an element with
                // at least one such neighbour.
                var gevonden = 0;

                foreach (var eb in ViewModel.Elementen.Where(Parameter => Parameter.ToplaagOnderdeel != null && Parameter.ToplaagOnderdeel.KoppelingMogelijk && Parameter.Omschrijving != ed.Omschrijving))
                {
                    // Last occupied row and column are start plus span minus one, so Rij 2 with
                    // Rijen 3 covers rows 2 to 4. In this block eeop and eekop belong to eb, and
                    // ebeop and ebekop belong to ed.
                    int eeop = eb.Rij[0] + eb.Rijen[0] - 1;
                    int ebeop = ed.Rij[0] + ed.Rijen[0] - 1;
                    int eekop = eb.Kolom[0] + eb.Kolommen[0] - 1;
                    int ebekop = ed.Kolom[0] + ed.Kolommen[0] - 1;

                    // Two rectangles touch when one ends on the row directly before the other
                    // starts and their column ranges overlap, or the same with rows and columns
                    // swapped. Example: ed at rows 2 to 4, columns 1 to 2, and eb at row 5,
                    // columns 2 to 3. ed's last row 4 equals eb.Rij - 1 and the columns overlap at
                    // 2, so they count. Touching only at a corner fails the overlap test.
                    if (((ebeop.Equals(eb.Rij[0] - 1) || eeop.Equals(ed.Rij[0] - 1)) && (eb.Kolom[0] <= ebekop && ed.Kolom[0] <= eekop)) || ((ebekop.Equals(eb.Kolom[0] - 1) || eekop.Equals(ed.Kolom[0] - 1)) && (eb.Rij[0] <= ebeop && ed.Rij[0] <= eeop)))
                    {
                        gevonden++;
                    }
                }

                if (gevonden > 0)
                {
                    // Five passes as in the destination checks. Only positions are compared here,
                    // so adjacency is the same in every pass.
                    for (int vi = 0; vi < 5; vi++)
                    {
                        string maatregelOmschrijving = string.Empty;

                        if (vi > 0)
                        {
                            if (vi.Equals(1))
                            {
                                maatregelOmschrijving = " (maatregel)";
                            }
                            else
                            {
                                maatregelOmschrijving = " (variant " + (vi - 1).ToString() + ")";
                            }
                        }
                        
                        // ed's presence in this pass, resolved as elsewhere. An absent ed is not
                        // judged in this pass.
                        var actief = ed.Actief;

                        if (vi > 0 && ed.Maatregelen[0].Actief)
                        {
                            if (vi.Equals(1))
                            {
                                actief = (bool)(ed.Maatregelen[0].Waarden[0].Bool);
                            }
                            else if (ed.Maatregelen[0].Varianten[vi - 2])
                            {
                                actief = (bool)(ed.Maatregelen[0].Waarden[vi - 1].Bool);
                            }
                            else
                            {
                                actief = (bool)(ed.Maatregelen[0].Waarden[0].Bool);
                            }
                        }
                        
                        // uitwisselingGevonden turns true once a valid exchange is found in either direction. If
                        // none is found, the wall is reported.
                        var uitwisselingGevonden = false;

                        if (actief)
                        {
                            // Gated on measure 7 like the overflow destination check. The exchange
                            // is required only in passes where ed's overflow is defined.
                            if (vi.Equals(0) || (vi.Equals(1) && ed.Maatregelen[7].Actief) || (vi > 1 && ed.Maatregelen[7].Varianten[vi - 2]))
                            {
                                // eeogi is ed's outgoing overflow position, overridden per pass by
                                // measure 7 with the fallback to Waarden[0].
                                int? i = ed.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                                int eeogi = i.Value;

                                if (vi > 0 && ed.Maatregelen[7].Actief)
                                {
                                    if (vi.Equals(1))
                                    {
                                        i = ed.Maatregelen[7].Waarden[0].Int;
                                        eeogi = i.Value;
                                    }
                                    else if (ed.Maatregelen[7].Varianten[vi - 2])
                                    {
                                        i = ed.Maatregelen[7].Waarden[vi - 1].Int;
                                        eeogi = i.Value;
                                    }
                                    else
                                    {
                                        i = ed.Maatregelen[7].Waarden[0].Int;
                                        eeogi = i.Value;
                                    }
                                }
                                
                                // A position of 0 means there is no outgoing overflow. Only the
                                // incoming direction below can then satisfy the check.
                                if (!eeogi.Equals(0))
                                {
                                    var ebeog = ViewModel.Elementen[eeogi];

                                    // An overflow between achterpad and straat, in either
                                    // direction, counts as an exchange whether or not the two
                                    // touch.
                                    if ((ed.Omschrijving.Equals("achterpad") && ebeog.Omschrijving.Equals("straat")) || (ed.Omschrijving.Equals("straat") && ebeog.Omschrijving.Equals("achterpad")))
                                    {
                                        uitwisselingGevonden = true;
                                    }

                                    // Same edge test as above, now between ed and the element its
                                    // overflow points at. Here eeop and eekop are ed's, and ebeop
                                    // and ebekop are the target's.
                                    int eeop = ed.Rij[0] + ed.Rijen[0] - 1;
                                    int ebeop = ebeog.Rij[0] + ebeog.Rijen[0] - 1;
                                    int eekop = ed.Kolom[0] + ed.Kolommen[0] - 1;
                                    int ebekop = ebeog.Kolom[0] + ebeog.Kolommen[0] - 1;

                                    if (((ebeop.Equals(ed.Rij[0] - 1) || eeop.Equals(ebeog.Rij[0] - 1)) && (ed.Kolom[0] <= ebekop && ebeog.Kolom[0] <= eekop)) || ((ebekop.Equals(ed.Kolom[0] - 1) || eekop.Equals(ebeog.Kolom[0] - 1)) && (ed.Rij[0] <= ebeop && ebeog.Rij[0] <= eeop)))
                                    {
                                        uitwisselingGevonden = true;
                                    }
                                }
                                
                                //van ander element in richting element
                                foreach (var eb in ViewModel.Elementen.Where(Parameter => Parameter.ToplaagOnderdeel != null && Parameter.ToplaagOnderdeel.KoppelingMogelijk))
                                {
                                    // Incoming direction: every coupling-capable element, ed
                                    // included, is a candidate. .Value requires each of them to
                                    // carry an ovl value. Its position is overridden per pass by
                                    // its own measure 7.
                                    var eeogea = eb.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value;

                                    if (vi > 0 && eb.Maatregelen[7].Actief)
                                    {
                                        if (vi.Equals(1))
                                        {
                                            i = eb.Maatregelen[7].Waarden[0].Int;
                                            eeogea = i.Value;
                                        }
                                        else if (eb.Maatregelen[7].Varianten[vi - 2])
                                        {
                                            i = eb.Maatregelen[7].Waarden[vi - 1].Int;
                                            eeogea = i.Value;
                                        }
                                        else
                                        {
                                            i = eb.Maatregelen[7].Waarden[0].Int;
                                            eeogea = i.Value;
                                        }
                                    }
                                    
                                    // IndexOf gives ed's position in Elementen, the same numbering
                                    // the ovl and led values store.
                                    if (eeogea.Equals(ViewModel.Elementen.IndexOf(ed)))
                                    {
                                        int eeop = eb.Rij[0] + eb.Rijen[0] - 1;
                                        int ebeop = ed.Rij[0] + ed.Rijen[0] - 1;
                                        int eekop = eb.Kolom[0] + eb.Kolommen[0] - 1;
                                        int ebekop = ed.Kolom[0] + ed.Kolommen[0] - 1;

                                        // Same edge test as in the outgoing direction. An overflow
                                        // into ed counts only from an element that touches it.
                                        if (((ebeop.Equals(eb.Rij[0] - 1) || eeop.Equals(ed.Rij[0] - 1)) && (eb.Kolom[0] <= ebekop && ed.Kolom[0] <= eekop)) || ((ebekop.Equals(eb.Kolom[0] - 1) || eekop.Equals(ed.Kolom[0] - 1)) && (eb.Rij[0] <= ebeop && ed.Rij[0] <= eeop)))
                                        {
                                            uitwisselingGevonden = true;
                                        }
                                    }
                                }

                                if (!uitwisselingGevonden)
                                {
                                    fout = true;
                                    ed.Fout = true;

                                    if (vi.Equals(0))
                                    {
                                        // This shares Fouten slot 6 and measure 7's Fouten with
                                        // the inactive overflow destination check. The flag alone
                                        // does not tell which rule failed; only the Melding line
                                        // does.
                                        ed.Fouten[6] = true;
                                    }
                                    else
                                    {
                                        ed.Maatregelen[7].Fouten[vi - 1] = true;
                                    }
                                    ed.Melding += "    watermuur tussen 2 onderdelen, uitwisseling ontbreekt" + maatregelOmschrijving + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
            }

            //afvoeren en overlopen aangesloten op voorziening
            foreach (var e in ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("infiltratievoorziening") || Parameter.Omschrijving.Equals("benuttingstank")))
            {
                // aansluitingAanwezig is set only while the facility is present in the existing
                // situation. For an absent facility it stays false, so the measure passes below
                // start from no connection.
                var aansluitingAanwezig = false;

                if (e.Actief)
                {
                    // Any element with a led parameter equal to the facility's position counts,
                    // whatever that element's own presence. Comparing the nullable Int with an int
                    // matches only a set, equal value.
                    foreach (var a in ViewModel.Elementen)
                    {
                        if (a.Parameters.FirstOrDefault(Parameter => Parameter.Naam.Equals("led")) != null)
                        {
                            if ((a.Parameters.FirstOrDefault(Parameter => Parameter.Naam.Equals("led"))).Int.Equals(ViewModel.Elementen.IndexOf(e)))
                            {
                                aansluitingAanwezig = true;
                            }
                        }
                    }

                    if (!aansluitingAanwezig)
                    {
                        fout = true;
                        e.Fout = true;
                        // This report sets no Fouten slot, only Fout and the message line.
                        e.Melding += "    geen afvoeren of overlopen aangesloten op voorziening" + Environment.NewLine;
                    }
                }

                if (maatregelActief)
                {
                    // Judged only if some measure is active anywhere. It uses the same presence
                    // rule as the culvert: measure value only, with no per-variant presence.
                    if (e.Actief && !e.Maatregelen[0].Actief || e.Maatregelen[0].Actief && e.Maatregelen[0].Waarden[0].Bool.Value)
                    {
                        // Four passes: Waarden indexed by vi, other elements' Varianten at vi-1.
                        for (int vi = 0; vi < 4; vi++)
                        {
                            string maatregelOmschrijving = string.Empty;

                            if (vi.Equals(0))
                            {
                                maatregelOmschrijving = " (maatregel)";
                            }
                            else
                            {
                                maatregelOmschrijving = " (variant " + vi.ToString() + ")";
                            }

                            // Seeded with the existing connection, so a facility connected in the
                            // current situation passes every measure pass as well.
                            var gevondenOverloop = aansluitingAanwezig;

                            foreach (var a in ViewModel.Elementen)
                            {
                                // Only another element's active destination measure 6 can add a
                                // connection. A variant not switched on for that measure falls
                                // back to its measure value, so with Varianten { false, true,
                                // false } pass 1 reads Waarden[0] and pass 2 reads Waarden[2].
                                if (a.Maatregelen[6].Actief)
                                {
                                    if (vi.Equals(0))
                                    {
                                        if ((a.Maatregelen[6].Waarden[vi].Int).Equals(ViewModel.Elementen.IndexOf(e)))
                                        {
                                            gevondenOverloop = true;
                                        }
                                    }
                                    else if (a.Maatregelen[6].Varianten[vi - 1])
                                    {
                                        if ((a.Maatregelen[6].Waarden[vi].Int).Equals(ViewModel.Elementen.IndexOf(e)))
                                        {
                                            gevondenOverloop = true;
                                        }
                                    }
                                    else
                                    {
                                        if ((a.Maatregelen[6].Waarden[0].Int).Equals(ViewModel.Elementen.IndexOf(e)))
                                        {
                                            gevondenOverloop = true;
                                        }
                                    }
                                }
                            }

                            if (!gevondenOverloop)
                            {
                                // A missing connection is only reported for variants that are
                                // switched on somewhere in the model, based on variantActief.
                                if (vi.Equals(0) || (vi > 0 && variantActief[vi - 1]))
                                {
                                    fout = true;
                                    e.Fout = true;
                                    e.Melding += "    geen afvoeren of overlopen aangesloten op voorziening" + maatregelOmschrijving + Environment.NewLine;
                                }
                            }
                        }
                    }
                }
            }

            //uitwisseling voor- en achterzijde
            var oprit = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("oprit")).FirstOrDefault();
            // Both oprit and achterom must exist, because both are dereferenced in every pass
            // below.
            var achterom = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("achterom")).FirstOrDefault();

            // Five passes with the existing-situation layout, so Varianten is read at vi-2 and
            // Waarden at vi-1.
            for (int vi = 0; vi < 5; vi++)
            {
                // relatieOntbreekt starts true, which means "relation missing". It turns false only when a
                // matching overflow into eg is found.
                var relatieOntbreekt = true;
                var maatregelOmschrijving = string.Empty;

                if (vi > 0)
                {
                    if (vi.Equals(1))
                    {
                        maatregelOmschrijving = " (maatregel)";
                    }
                    else
                    {
                        maatregelOmschrijving = " (variant " + (vi - 1).ToString() + ")";
                    }
                }

                Element eg = null;
                // Presence of achterom and of oprit is resolved per pass like every other element:
                // Actief in pass 0, then the presence measure value, with variants that are off
                // falling back to it.
                var actiefAchterOm = achterom.Actief;

                if (vi > 0 && achterom.Maatregelen[0].Actief)
                {
                    if (vi.Equals(1))
                    {
                        actiefAchterOm = (bool)(achterom.Maatregelen[0].Waarden[0].Bool);
                    }
                    else if (achterom.Maatregelen[0].Varianten[vi - 2])
                    {
                        actiefAchterOm = (bool)(achterom.Maatregelen[0].Waarden[vi - 1].Bool);
                    }
                    else
                    {
                        actiefAchterOm = (bool)(achterom.Maatregelen[0].Waarden[0].Bool);
                    }
                }

                var actiefOprit = oprit.Actief;

                if (vi > 0 && oprit.Maatregelen[0].Actief)
                {
                    if (vi.Equals(1))
                    {
                        actiefOprit = (bool)(oprit.Maatregelen[0].Waarden[0].Bool);
                    }
                    else if (oprit.Maatregelen[0].Varianten[vi - 2])
                    {
                        actiefOprit = (bool)(oprit.Maatregelen[0].Waarden[vi - 1].Bool);
                    }
                    else
                    {
                        actiefOprit = (bool)(oprit.Maatregelen[0].Waarden[0].Bool);
                    }
                }

                // The surface to check is achterom when present, otherwise oprit when present and
                // its OptieWaarde is "lang". With neither, the pass checks and reports nothing.
                // The choice can differ between passes.
                if (actiefAchterOm)
                {
                    eg = achterom;
                }
                else if (actiefOprit && oprit.OptieWaarde.Equals("lang"))
                {
                    eg = oprit;
                }

                if (eg != null)
                {
                    // Gated on eg's measure 7, so only passes where eg's overflow is defined are
                    // judged. Failing the gate skips the report for that pass.
                    if (vi.Equals(0) || (vi.Equals(1) && eg.Maatregelen[7].Actief) || (vi > 1 && eg.Maatregelen[7].Varianten[vi - 2]))
                    {
                        // eg's outgoing overflow position, overridden per pass by measure 7 with
                        // the usual fallback.
                        int? i = eg.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                        var eeogi = i.Value;

                        if (vi > 0 && eg.Maatregelen[7].Actief)
                        {
                            if (vi.Equals(1))
                            {
                                i = eg.Maatregelen[7].Waarden[0].Int;
                                eeogi = i.Value;
                            }
                            else if (eg.Maatregelen[7].Varianten[vi - 2])
                            {
                                i = eg.Maatregelen[7].Waarden[vi - 1].Int;
                                eeogi = i.Value;
                            }
                            else
                            {
                                i = eg.Maatregelen[7].Waarden[0].Int;
                                eeogi = i.Value;
                            }
                        }

                        if (eeogi > 0)
                        {
                            // ebeog is the Voor value of the element eg overflows into. A return
                            // relation needs an overflow into eg from an element whose Voor
                            // differs from it.
                            var ebeog = ViewModel.Elementen[eeogi].Voor;

                            // Searches grouped elements that are present in this pass and have an
                            // overflow gated on measure 7. It stops at the first one that points
                            // at eg and whose Voor differs from ebeog. break ends only this
                            // search, not the pass loop.
                            foreach (var e in ViewModel.Elementen)
                            {
                                if (e.Groep != null)
                                {
                                    var actief = e.Actief;

                                    if (vi > 0 && e.Maatregelen[0].Actief)
                                    {
                                        if (vi.Equals(1))
                                        {
                                            actief = (bool)(e.Maatregelen[0].Waarden[0].Bool);
                                        }
                                        else if (e.Maatregelen[0].Varianten[vi - 2])
                                        {
                                            actief = (bool)(e.Maatregelen[0].Waarden[vi - 1].Bool);
                                        }
                                        else
                                        {
                                            actief = (bool)(e.Maatregelen[0].Waarden[0].Bool);
                                        }
                                    }

                                    if (actief && e.Groep.Overloop)
                                    {
                                        if (vi.Equals(0) || (vi.Equals(1) && e.Maatregelen[7].Actief) || (vi > 1 && e.Maatregelen[7].Varianten[vi - 2]))
                                        {
                                            // The shared variable i is reused for each candidate's
                                            // overflow position, with that candidate's own measure
                                            // 7 override.
                                            i = e.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                                            var eeogie = i.Value;

                                            if (vi > 0 && e.Maatregelen[7].Actief)
                                            {
                                                if (vi.Equals(1))
                                                {
                                                    i = e.Maatregelen[7].Waarden[0].Int;
                                                    eeogie = i.Value;
                                                }
                                                else if (e.Maatregelen[7].Varianten[vi - 2])
                                                {
                                                    i = e.Maatregelen[7].Waarden[vi - 1].Int;
                                                    eeogie = i.Value;
                                                }
                                                else
                                                {
                                                    i = e.Maatregelen[7].Waarden[0].Int;
                                                    eeogie = i.Value;
                                                }
                                            }

                                            // Candidates without an overflow, at position 0, are
                                            // skipped before Elementen is indexed.
                                            if (eeogie > 0)
                                            {
                                                var entb = ViewModel.Elementen[eeogie];

                                                if (eg.Equals(entb))
                                                {
                                                    if (!e.Voor.Equals(ebeog))
                                                    {
                                                        relatieOntbreekt = false;
                                                        break;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // When eg has no overflow target (index 0), relatieOntbreekt stays true and the missing
                        // relation is reported.
                        if (relatieOntbreekt)
                        {
                            fout = true;
                            // Reported on eg itself, with the pass label but without a Fouten
                            // slot.
                            eg.Fout = true;
                            eg.Melding += "    uitwisselingrelatie ontbreekt tussen oppervlakken aan voor- en achterzijde woning" + maatregelOmschrijving + Environment.NewLine;
                        }
                    }
                }
            }

            // Underwater elements come first, then surface elements. Each adds its Omschrijving,
            // its Melding lines and a blank line, since every Melding line already ends with a
            // newline.
            foreach (var oe in ViewModel.OnderwaterElementen.Where(Parameter => Parameter.Fout))
            {
                FoutMelding += oe.Omschrijving + Environment.NewLine + oe.Melding + Environment.NewLine;
            }
            foreach (var e in ViewModel.Elementen.Where(Parameter => Parameter.Fout))
            {
                FoutMelding += e.Omschrijving + Environment.NewLine + e.Melding + Environment.NewLine;
            }

            // True whenever any check above reported, in which case FoutMelding lists every
            // flagged element.
            return fout;
        }
    }
}
