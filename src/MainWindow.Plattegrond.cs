/*
 * Event handlers of the main window: opening the Doorsnede window, opening help pages, shifting
 * the plattegrond layout around one element's on/off state, applying a preset Schematisering, and
 * copying the map centre into the Administratie values. PlattegrondSchakelen is the core. For one
 * plattegrond index, it looks up fixed elements in ViewModel.Elementen by their Omschrijving. It
 * then adds spans to, or subtracts them from, the row and column starts and spans of other
 * elements, with the sign set by one element's state. SchematiseringSelecteren calls it for
 * indices 0 to 4 when a preset changes an option, redrawing only after the last. The Doorsnede
 * field is shared by DoorsnedeSelecteren and OpenDoorsnede, and each closes the open window before
 * making a new one.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net.Http;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        #region Events

        #region Doorsnede
        /// <summary>
        /// Opens a Doorsnede window for one Resultaten entry, but only when its Neerslag is above
        /// zero. With zero or a negative Neerslag the call does nothing and any open window stays
        /// as it is.
        /// </summary>
        public void DoorsnedeSelecteren(object sender, RoutedEventArgs e, Resultaten Resultaat)
        {
            if (Resultaat.Neerslag > 0)
            {
                // The old window is closed and the field cleared before the replacement is built,
                // so the field holds at most one window and never points at a closed one.
                if (Doorsnede != null)
                {
                    Doorsnede.Close();
                    Doorsnede = null;
                }
                Doorsnede = new Doorsnede(Resultaat)
                {
                    DataContext = DataContext
                };
                Doorsnede.Show();
                // VullingTekenen runs on the new window after Show, using the Resultaat given to
                // the constructor; OpenDoorsnede passes null and skips this call.
                Doorsnede.VullingTekenen();
            }
        }
        #endregion

        /// <summary>
        /// Each Info handler passes one fixed help-page address to Process.Start. They differ only
        /// in the last path segment, so another help page needs only a copy of one handler with
        /// that segment changed.
        /// </summary>
        private void StartInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/start/");
        }

        private void AdministratieInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/administratie/");
        }

        private void IndelingInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/indeling/");
        }

        private void UitgangssituatieInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/uitgangssituatie/");
        }

        private void MaatregelenInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/maatregelen/");
        }

        private void FunctionerenInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/functioneren/");
        }

        private void RapportInfoOpenen(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start("https://handleiding.example/help-paginas/rapport/");
        }

        #region Plattegrond
        /// <summary>
        /// Applies the layout shift that one element's on/off state causes in plattegrond
        /// PlattegrondIndex, or, when Element is null, only the shift the Oprit option calls for.
        /// Each Element keeps per index a start (Rij, Kolom) and a span (Rijen, Kolommen). Every
        /// change here is an in-place += or -= on those arrays, so results build on whatever
        /// earlier calls left behind. Refresh redraws through PlattegrondTekenen after all changes
        /// are made.
        /// </summary>
        private void PlattegrondSchakelen(Element Element, int PlattegrondIndex, bool Refresh)
        {
            #region Declarations
            // Each lookup matches Omschrijving exactly and takes the first hit; FirstOrDefault
            // gives null when no element has that text, and the property reads below then throw,
            // so ViewModel.Elementen must contain every one of these descriptions.
            var Straat = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("straat")).FirstOrDefault();
            var Achterpad = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("achterpad")).FirstOrDefault();
            var Groenstrook = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("groenstrook")).FirstOrDefault();
            var TuinVoor = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("tuin voor")).FirstOrDefault();
            var TuinAchter = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("tuin achter")).FirstOrDefault();
            var TuinExtra = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("tuin extra")).FirstOrDefault();
            var Oprit = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("oprit")).FirstOrDefault();
            var Achterom = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("achterom")).FirstOrDefault();
            var Terras = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("terras")).FirstOrDefault();
            var TerrasExtra = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("terras extra")).FirstOrDefault();
            var Grindstrook = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("grindstrook")).FirstOrDefault();
            var DakVoor = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("dak voor")).FirstOrDefault();
            var DakAchter = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("dak achter")).FirstOrDefault();
            var DakBijgebouw = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("dak bijgebouw")).FirstOrDefault();
            var DakGarage = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("dak garage")).FirstOrDefault();
            var Riool = ViewModel.Elementen.Where(Parameter => Parameter.Omschrijving.Equals("riool")).FirstOrDefault();
            // Index 0 uses each element's own Actief; higher indices may take the state from the
            // element's first measure instead.
            int Index = PlattegrondIndex;
            // TerrasExtra_Actief is read from TerrasExtra, not from Terras; the branches below that
            // test TerrasExtra_Actief depend on the "terras extra" element.
            bool Oprit_Actief = Oprit.Actief;
            bool TerrasExtra_Actief = TerrasExtra.Actief;
            bool TuinExtra_Actief = TuinExtra.Actief;
            bool DakGarage_Actief = DakGarage.Actief;
            bool Achterom_Actief = Achterom.Actief;
            bool Groenstrook_Actief = Groenstrook.Actief;
            // For an Index above 0 and an active first measure, the effective state comes from
            // Waarden. Index 1 reads Waarden[0]. A higher Index reads Waarden[Index - 1] when
            // Varianten[Index - 2] is set, and otherwise falls back to Waarden[0]. Example: Index
            // 3 with Varianten[1] true reads Waarden[2]; with it false, Waarden[0]. Index 4
            // therefore needs Varianten[2] and Waarden[3], and Bool.Value throws when the nullable
            // is empty.
            if (Index > 0)
            {
                if (Oprit.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        Oprit_Actief = Oprit.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (Oprit.Maatregelen[0].Varianten[Index - 2])
                    {
                        Oprit_Actief = Oprit.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        Oprit_Actief = Oprit.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
                if (TerrasExtra.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        TerrasExtra_Actief = TerrasExtra.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (TerrasExtra.Maatregelen[0].Varianten[Index - 2])
                    {
                        TerrasExtra_Actief = TerrasExtra.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        TerrasExtra_Actief = TerrasExtra.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
                if (TuinExtra.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        TuinExtra_Actief = TuinExtra.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (TuinExtra.Maatregelen[0].Varianten[Index - 2])
                    {
                        TuinExtra_Actief = TuinExtra.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        TuinExtra_Actief = TuinExtra.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
                if (DakGarage.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        DakGarage_Actief = DakGarage.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (DakGarage.Maatregelen[0].Varianten[Index - 2])
                    {
                        DakGarage_Actief = DakGarage.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        DakGarage_Actief = DakGarage.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
                if (Achterom.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        Achterom_Actief = Achterom.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (Achterom.Maatregelen[0].Varianten[Index - 2])
                    {
                        Achterom_Actief = Achterom.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        Achterom_Actief = Achterom.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
                if (Groenstrook.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        Groenstrook_Actief = Groenstrook.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (Groenstrook.Maatregelen[0].Varianten[Index - 2])
                    {
                        Groenstrook_Actief = Groenstrook.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        Groenstrook_Actief = Groenstrook.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
            }
            #endregion

            #region Zoeken in de Tekening
            // With an element given, its own effective state is resolved by the same rule as the
            // six flags above. All those flags are fixed before any array changes, so every branch
            // below sees the states as they were at the call.
            if (Element != null)
            {
                bool Actief = Element.Actief;
                if (Index > 0 && Element.Maatregelen[0].Actief)
                {
                    if (Index.Equals(1))
                    {
                        Actief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                    else if (Element.Maatregelen[0].Varianten[Index - 2])
                    {
                        Actief = Element.Maatregelen[0].Waarden[Index - 1].Bool.Value;
                    }
                    else
                    {
                        Actief = Element.Maatregelen[0].Waarden[0].Bool.Value;
                    }
                }
                // BooleanGetal signs every adjustment: +1 when the element resolves to inactive,
                // -1 when it resolves to active. A call made after the state flips applies the
                // same amounts with the opposite sign, which undoes the earlier call as long as
                // the other flags and the spans it reads are unchanged. Example: an Achterom with
                // Kolommen 4 adds 4 to Oprit's span when inactive and subtracts 4 when active.
                int BooleanGetal = 1;
                if (Actief)
                {
                    BooleanGetal = -1;
                }
                #region Achterom
                // The Element.Equals blocks are separate ifs, not else-ifs; each tests against a
                // different looked-up element, so normally one block runs per call.
                if (Element.Equals(Achterom))
                {
                    // Oprit's column span changes by the full Achterom span whatever Oprit's
                    // state; everything after that depends on whether Oprit is active.
                    Oprit.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    if (Oprit_Actief)
                    {
                        DakGarage.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        // A Kolom += w paired with Kolommen -= w moves the start by w and shrinks
                        // the span by w, so Kolom + Kolommen stays the same; this pair recurs
                        // throughout. Here it applies to TuinAchter, TuinExtra and Grindstrook
                        // only when TerrasExtra is inactive, DakGarage is active and Oprit's
                        // option is "lang".
                        if (!TerrasExtra_Actief & DakGarage_Actief && Oprit.OptieWaarde.Equals("lang"))
                        {
                            TuinAchter.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinAchter.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                    else
                    {
                        // With Oprit inactive, half the Achterom span moves the starts of many
                        // elements: forward for those in the first group, back for TuinVoor,
                        // Achterom, the three Dak elements and Terras. Each expression divides
                        // first and then applies the sign. If Kolommen holds integers, an odd span
                        // truncates: 5 / 2 * -1 gives -2, so two half-shifts cover 4 of the 5
                        // columns.
                        DakGarage.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        TerrasExtra.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Groenstrook.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Groenstrook.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Straat.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Straat.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Achterpad.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Achterpad.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinAchter.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        TuinAchter.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinExtra.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        TuinExtra.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Grindstrook.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Grindstrook.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinVoor.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Achterom.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        DakVoor.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        DakAchter.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        DakBijgebouw.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                        Terras.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    }
                }
                #endregion

                #region Oprit
                // The TerrasExtra case and the "kort" case both move DakGarage's row start by
                // TerrasExtra's row span; a "lang" option with TerrasExtra inactive leaves it in
                // place.
                if (Element.Equals(Oprit))
                {
                    if (TerrasExtra_Actief)
                    {
                        DakGarage.Rij[PlattegrondIndex] += TerrasExtra.Rijen[PlattegrondIndex] * BooleanGetal;
                    }
                    else if (Oprit.OptieWaarde.Equals("kort"))
                    {
                        DakGarage.Rij[PlattegrondIndex] += TerrasExtra.Rijen[PlattegrondIndex] * BooleanGetal;
                        if (DakGarage_Actief)
                        {
                            TuinAchter.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinAchter.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                    // Half the Oprit span is added to or taken from these starts whatever the
                    // other flags are, while Groenstrook, Straat and Achterpad also lose the full
                    // Oprit span.
                    Groenstrook.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    Straat.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    TuinVoor.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    Achterom.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    DakVoor.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    DakAchter.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    DakBijgebouw.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    Terras.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    DakGarage.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    Achterpad.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    TerrasExtra.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    Groenstrook.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    Straat.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    Achterpad.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    // With DakGarage active, TerrasExtra's start moves by the Oprit span minus the
                    // Achterom span, and its span shrinks by the Oprit span. Example with sign +1,
                    // Oprit 6 and Achterom 2: Kolom gains 4 and Kolommen loses 6. With Achterom
                    // inactive, 2 is given back to the span, for a net -4. With Achterom active,
                    // the else-if below adds 2 more to Kolom instead, for +6 and -6.
                    if (DakGarage_Actief)
                    {
                        TerrasExtra.Kolom[PlattegrondIndex] += (Element.Kolommen[PlattegrondIndex] - Achterom.Kolommen[PlattegrondIndex]) * BooleanGetal;
                        TerrasExtra.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        if (!Achterom_Actief)
                        {
                            TerrasExtra.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                    // An inactive Achterom also takes its span out of DakGarage's span. When
                    // TerrasExtra is inactive and DakGarage active, TuinAchter, TuinExtra and
                    // Grindstrook get that span back, with their starts moving back and their
                    // spans growing.
                    if (!Achterom_Actief)
                    {
                        DakGarage.Kolommen[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                        if (!TerrasExtra_Actief & DakGarage_Actief)
                        {
                            TuinAchter.Kolom[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinAchter.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolom[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolom[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                    else if (DakGarage_Actief)
                    {
                        TerrasExtra.Kolom[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                    }
                    // TuinAchter, TuinExtra and Grindstrook start half the Oprit span later but
                    // lose the full span, so Kolom + Kolommen drops by half: with Oprit 6 and sign
                    // +1, Kolom +3 and Kolommen -6.
                    TuinAchter.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    TuinAchter.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    TuinExtra.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    TuinExtra.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    Grindstrook.Kolom[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] / 2 * BooleanGetal;
                    Grindstrook.Kolommen[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                }
                #endregion

                #region Dak Garage
                if (Element.Equals(DakGarage))
                {
                    // DakGarage's row span is added to Oprit's row span when TerrasExtra is active
                    // or Oprit is "kort".
                    if (TerrasExtra_Actief || Oprit.OptieWaarde.Equals("kort"))
                    {
                        Oprit.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    }
                    // These shifts run opposite to the Achterom and Oprit cases: the start moves
                    // back by the DakGarage span and the span grows by it, keeping Kolom +
                    // Kolommen fixed. With Oprit inactive, TerrasExtra always shifts, and the
                    // three Tuin/Grindstrook elements shift only for an inactive TerrasExtra. With
                    // Oprit active, they shift only for an inactive TerrasExtra and a "lang"
                    // option.
                    if (!Oprit_Actief)
                    {
                        TerrasExtra.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TerrasExtra.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        if (!TerrasExtra_Actief)
                        {
                            TuinAchter.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinAchter.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                    else if (!TerrasExtra_Actief && Oprit.OptieWaarde.Equals("lang"))
                    {
                        TuinAchter.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinAchter.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinExtra.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinExtra.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Grindstrook.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Grindstrook.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    }
                }
                #endregion

                #region Terras
                // This block matches the "terras extra" element. With "lang" and DakGarage active,
                // Oprit's row span changes by TerrasExtra's row span.
                if (Element.Equals(TerrasExtra))
                {
                    if (Oprit.OptieWaarde.Equals("lang") & DakGarage_Actief)
                    {
                        Oprit.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    }
                    // For "kort" or an inactive Oprit, the three elements shift back by the
                    // TerrasExtra span. Otherwise DakGarage's row start moves by TerrasExtra's
                    // rows, and the three elements shift by the Achterom span when Achterom is
                    // active and by the DakGarage span when DakGarage is inactive, so both, one or
                    // neither may apply.
                    if (Oprit.OptieWaarde.Equals("kort") || !Oprit_Actief)
                    {
                        TuinAchter.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinAchter.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinExtra.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        TuinExtra.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Grindstrook.Kolom[PlattegrondIndex] -= Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                        Grindstrook.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                    }
                    else
                    {
                        if (Oprit_Actief)
                        {
                            DakGarage.Rij[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                        }
                        if (Achterom_Actief)
                        {
                            TuinAchter.Kolom[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinAchter.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolom[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolom[PlattegrondIndex] -= Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolommen[PlattegrondIndex] += Achterom.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                        if (!DakGarage_Actief)
                        {
                            TuinAchter.Kolom[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinAchter.Kolommen[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolom[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex] * BooleanGetal;
                            TuinExtra.Kolommen[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolom[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex] * BooleanGetal;
                            Grindstrook.Kolommen[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                }
                #endregion

                #region Dak Bijgebouw
                // DakBijgebouw only widens or narrows Terras by its own span; no start moves.
                if (Element.Equals(DakBijgebouw))
                {
                    Terras.Kolommen[PlattegrondIndex] += Element.Kolommen[PlattegrondIndex] * BooleanGetal;
                }
                #endregion

                #region Tuin Voor
                // TuinVoor's row span moves the row starts of Oprit and Achterom and shrinks their
                // row spans by the same amount. Groenstrook and Straat get fixed counts instead.
                // With sign +1, Groenstrook.Rijen gains 2 and Straat.Rijen gains 3. Straat then
                // gains 2 more rows when Groenstrook is inactive (5 in all), or its start moves by
                // 2 when Groenstrook is active.
                if (Element.Equals(TuinVoor))
                {
                    Oprit.Rij[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    Oprit.Rijen[PlattegrondIndex] -= Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    Achterom.Rij[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    Achterom.Rijen[PlattegrondIndex] -= Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    Groenstrook.Rijen[PlattegrondIndex] += 2 * BooleanGetal;
                    Straat.Rijen[PlattegrondIndex] += 3 * BooleanGetal;
                    if (!Groenstrook_Actief)
                    {
                        Straat.Rijen[PlattegrondIndex] += 2 * BooleanGetal;
                    }
                    else
                    {
                        Straat.Rij[PlattegrondIndex] += 2 * BooleanGetal;
                    }
                }
                #endregion

                #region Tuin Extra
                // TuinExtra's row span is added to TuinAchter's row span; no start moves.
                if (Element.Equals(TuinExtra))
                {
                    TuinAchter.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                }
                #endregion

                #region Groenstrook
                // Straat's span grows by Groenstrook's rows while its start moves back by them, so
                // Straat.Rij + Straat.Rijen stays the same.
                if (Element.Equals(Groenstrook))
                {
                    Straat.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    Straat.Rij[PlattegrondIndex] -= Element.Rijen[PlattegrondIndex] * BooleanGetal;
                }
                #endregion

                #region Grindstrook
                // Grindstrook's rows go to TuinExtra's row span, and also to TuinAchter's when
                // TuinExtra is inactive.
                if (Element.Equals(Grindstrook))
                {
                    TuinExtra.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    if (!TuinExtra_Actief)
                    {
                        TuinAchter.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    }
                }
                #endregion

                #region Achterpad
                // Achterpad widens Straat by its row span and moves the row start of every visible
                // element except itself, Groenstrook, Straat and Riool. The loop covers all of
                // ViewModel.Elementen, including elements not looked up above, so any other
                // visible element is shifted too unless it is excluded in this test.
                if (Element.Equals(Achterpad))
                {
                    Straat.Rijen[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                    foreach (Element Element1 in ViewModel.Elementen)
                    {
                        if (Element1.Zichtbaar && !Element1.Equals(Element) && !Element1.Equals(Groenstrook) && !Element1.Equals(Straat) && !Element1.Equals(Riool))
                        {
                            Element1.Rij[PlattegrondIndex] += Element.Rijen[PlattegrondIndex] * BooleanGetal;
                        }
                    }
                }
                #endregion
            }
            #endregion

            #region Aanpassingen voor standaard jaren - Groei
            else if (Oprit.OptieWaarde.Equals("lang") && DakGarage.Rij[PlattegrondIndex] < TerrasExtra.Rij[PlattegrondIndex])
            {
                // This branch is reached with no element, a "lang" option, and DakGarage's row
                // start before TerrasExtra's; an active TerrasExtra enters it but changes nothing,
                // and Krimp is not tried. The comparison can act as a guard. Example:
                // DakGarage.Rij 4, TerrasExtra.Rij 6 and TerrasExtra.Rijen 2 give 6, so a second
                // "lang" call fails the test, and a later "kort" call sees 6 >= 6 and takes the 2
                // rows back.
                if (!TerrasExtra_Actief)
                {
                    DakGarage.Rij[PlattegrondIndex] += TerrasExtra.Rijen[PlattegrondIndex];
                    if (Oprit_Actief & DakGarage_Actief)
                    {
                        Oprit.Rijen[PlattegrondIndex] += TerrasExtra.Rijen[PlattegrondIndex];
                        TuinAchter.Kolom[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex];
                        TuinAchter.Kolommen[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex];
                        TuinExtra.Kolom[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex];
                        TuinExtra.Kolommen[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex];
                        Grindstrook.Kolom[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex];
                        Grindstrook.Kolommen[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex];
                    }
                }
            }
            #endregion

            #region Aanpassingen voor standaard jaren - Krimp
            else if (Oprit.OptieWaarde.Equals("kort") && DakGarage.Rij[PlattegrondIndex] >= TerrasExtra.Rij[PlattegrondIndex] && !TerrasExtra_Actief)
            {
                // Krimp reverses Groei with fixed signs instead of BooleanGetal. For "kort", an
                // inactive TerrasExtra and a DakGarage start at or past TerrasExtra's, it
                // subtracts what Groei added. An option other than "lang" or "kort" changes
                // nothing in either branch.
                DakGarage.Rij[PlattegrondIndex] -= TerrasExtra.Rijen[PlattegrondIndex];
                if (Oprit_Actief & DakGarage_Actief)
                {
                    Oprit.Rijen[PlattegrondIndex] -= TerrasExtra.Rijen[PlattegrondIndex];
                    TuinAchter.Kolom[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex];
                    TuinAchter.Kolommen[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex];
                    TuinExtra.Kolom[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex];
                    TuinExtra.Kolommen[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex];
                    Grindstrook.Kolom[PlattegrondIndex] -= DakGarage.Kolommen[PlattegrondIndex];
                    Grindstrook.Kolommen[PlattegrondIndex] += DakGarage.Kolommen[PlattegrondIndex];
                }
            }
            #endregion
            // With Refresh false, a caller can apply several indices and redraw once, as
            // SchematiseringSelecteren does for indices 0 to 4.
            if (Refresh)
            {
                PlattegrondTekenen();
            }
        }
        #endregion

        #region Schematisering
        /// <summary>
        /// Applies the Schematisering whose Naam matches the clicked Tile's Title to every visible
        /// element. The sender must be a Tile and a preset with that name must exist. Otherwise the
        /// as-cast or the lookup yields null, and a property read throws once the loop reaches a
        /// visible element.
        /// </summary>
        private void SchematiseringSelecteren(object sender, RoutedEventArgs e)
        {
            Schematisering Schematisering = ViewModel.Schematiseringen.Where(Parameter => Parameter.Naam.Equals((sender as Tile).Title)).FirstOrDefault();
            foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar))
            {
                // Every visible element is set active before the preset is checked, so an element
                // the preset does not list ends up active rather than keeping its earlier state.
                Element.Actief = true;
                if (Schematisering.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(Element.Omschrijving)).FirstOrDefault() != null)
                {
                    if (Element.Optie)
                    {
                        // The old option is kept only for comparison, so the plattegronden shift
                        // only when the preset actually changes it. At that point the flags
                        // PlattegrondSchakelen reads come from elements already handled in this
                        // loop, the current element just set active, and the earlier state of the
                        // rest, so the order of ViewModel.Elementen can affect the result.
                        string OptieWaarde = Element.OptieWaarde;
                        Element.OptieWaarde = Schematisering.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(Element.Omschrijving)).FirstOrDefault().OptieWaarde;
                        // Een andere optie (oprit lang of kort) past de plattegronden meteen aan, zoals
                        // PerceelOpenen doet, zodat de elementen hierna op de nieuwe indeling schakelen.
                        if (!OptieWaarde.Equals(Element.OptieWaarde))
                        {
                            // Indices 0 to 4 are shifted with Refresh set only on the last, giving
                            // one redraw; each element's Rij, Kolom, Rijen and Kolommen arrays
                            // need at least five entries for this.
                            for (int i = 0; i < 5; i++)
                            {
                                PlattegrondSchakelen(null, i, i.Equals(4));
                            }
                        }
                    }
                    // Actief is taken from the preset only after any shift, so the shift above
                    // runs with this element active, not with the preset's state.
                    Element.Actief = Schematisering.Elementen.Where(Parameter => Parameter.Omschrijving.Equals(Element.Omschrijving)).FirstOrDefault().Actief;
                }
            }
        }
        #endregion

        #region OpenDoorsnede
        /// <summary>
        /// Opens a new Doorsnede, closing the one that is already open
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">RoutedEventArgs e</param>
        private void OpenDoorsnede(object sender, RoutedEventArgs e)
        {
            // Unlike DoorsnedeSelecteren, this makes no Neerslag check and does not call
            // VullingTekenen; the window gets a null Resultaten and shares this window's
            // DataContext.
            if (Doorsnede != null)
            {
                Doorsnede.Close();
                Doorsnede = null;
            }
            Doorsnede = new Doorsnede(null)
            {
                DataContext = DataContext
            };
            Doorsnede.Show();
        }
        #endregion

        #region CoordinatenZoeken
        /// <summary>
        /// Places the coordinates of the middle of the Bing maps window in the
        /// Administratie values
        /// </summary>
        /// <param name="sender">Object sender</param>
        /// <param name="e">RoutedEventArgs e</param>
        private void CoordinatenZoeken(object sender, RoutedEventArgs e)
        {
            // x is the mean of the map's North and South bounds, and y the mean of its West and
            // East bounds. Example: North 52.4 and South 52.2 sum to 104.6, so x is 52.3.
            double x = 0;
            double y = 0;
            x += ViewModel.Instellingen.Kaart.BoundingRectangle.North;
            x += ViewModel.Instellingen.Kaart.BoundingRectangle.South;
            y += ViewModel.Instellingen.Kaart.BoundingRectangle.West;
            y += ViewModel.Instellingen.Kaart.BoundingRectangle.East;
            // The format gives at most five decimals with trailing zeros dropped, and the
            // invariant culture forces a dot separator, so 52.3 is written "52.3" and 52.1234567
            // becomes "52.12346". x is stored as a string in Administratie[8] and y in
            // Administratie[9], both through the Double property.
            ViewModel.Administratie[8].Double = (x / 2).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
            ViewModel.Administratie[9].Double = (y / 2).ToString("0.#####", System.Globalization.CultureInfo.InvariantCulture);
        }
        #endregion

        #endregion
    }
}
