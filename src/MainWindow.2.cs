namespace Perceel
{
    using MahApps.Metro.Controls;
    using System;
    using System.Windows;
    using System.Windows.Data;
    using System.Windows.Media;
    using System.Windows.Controls;
    using System.Collections.Generic;
    using MSUI = Microsoft.Maps.MapControl.WPF;
    using System.Windows.Threading;
    using System.IO;
    using System.Windows.Controls.Primitives;
    using System.Windows.Shapes;
    using System.Linq;
    using System.Security.Cryptography;
    using Controls;
    using Controls.NumericUpDown;
    using Maps;
    using MahApps.Metro.Controls.Dialogs;
    using Path = System.IO.Path;
    using Rect = System.Windows.Rect;
    using Color = System.Windows.Media.Color;
    using Size = System.Windows.Size;
    using NGif;

    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Routes to the file name slot of the measure type on the active tab. Indices 0 to 6 are
        /// matched explicitly, and every other value, including 7, negative numbers and
        /// out-of-range indices, falls through to the intensive green roof slot. Each of the eight
        /// measure types keeps its own copy of every value in the project, so switching tabs
        /// changes which copy this property reads and writes.
        /// </summary>
        public string BestandNaam
        {
            get
            {
                // The case order here must match the tab order of the surrounding tab control.
                // Reordering either one silently mixes up the project data between measure types.
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.BestandNaamTuinbekken;
                    case 1: return ViewModel.Project.BestandNaamHolBovenbouw;
                    case 2: return ViewModel.Project.BestandNaamBekkenTeraardekade;
                    case 3: return ViewModel.Project.BestandNaamBuizenTeraardekade;
                    case 4: return ViewModel.Project.BestandNaamHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.BestandNaamHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.BestandNaamGroendakExtensief;
                    default: return ViewModel.Project.BestandNaamGroendakIntensief;
                }
            }
            // Writes only the active tab's slot. Setting this while Tabblad points at another tab
            // stores the name under that other measure type.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.BestandNaamTuinbekken = value; break;
                    case 1: ViewModel.Project.BestandNaamHolBovenbouw = value; break;
                    case 2: ViewModel.Project.BestandNaamBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.BestandNaamBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.BestandNaamHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.BestandNaamHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.BestandNaamGroendakExtensief = value; break;
                    default: ViewModel.Project.BestandNaamGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Returns a fresh array built from the project list of the active measure type. Changing
        /// the array's contents, such as replacing an entry, does not change the project list. The
        /// changed array has to be assigned back through the setter to take effect.
        /// </summary>
        public Berekenen[] VerzamelBerekenen
        {
            // The objects in the array are the same instances as in the project list. Changing a
            // property on an element is therefore visible in the project without assigning the
            // array back.
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.VerzamelBerekenenTuinbekken.ToArray();
                    case 1: return ViewModel.Project.VerzamelBerekenenHolBovenbouw.ToArray();
                    case 2: return ViewModel.Project.VerzamelBerekenenBekkenTeraardekade.ToArray();
                    case 3: return ViewModel.Project.VerzamelBerekenenBuizenTeraardekade.ToArray();
                    case 4: return ViewModel.Project.VerzamelBerekenenHolBekkenTeraardekade.ToArray();
                    case 5: return ViewModel.Project.VerzamelBerekenenHolBuizenTeraardekade.ToArray();
                    case 6: return ViewModel.Project.VerzamelBerekenenGroendakExtensief.ToArray();
                    default: return ViewModel.Project.VerzamelBerekenenGroendakIntensief.ToArray();
                }
            }
            // Replaces the project list with a new list built from the given array, so earlier
            // references to the old list no longer follow the project. A null value throws from
            // ToList before anything is stored.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.VerzamelBerekenenTuinbekken = value.ToList(); break;
                    case 1: ViewModel.Project.VerzamelBerekenenHolBovenbouw = value.ToList(); break;
                    case 2: ViewModel.Project.VerzamelBerekenenBekkenTeraardekade = value.ToList(); break;
                    case 3: ViewModel.Project.VerzamelBerekenenBuizenTeraardekade = value.ToList(); break;
                    case 4: ViewModel.Project.VerzamelBerekenenHolBekkenTeraardekade = value.ToList(); break;
                    case 5: ViewModel.Project.VerzamelBerekenenHolBuizenTeraardekade = value.ToList(); break;
                    case 6: ViewModel.Project.VerzamelBerekenenGroendakExtensief = value.ToList(); break;
                    default: ViewModel.Project.VerzamelBerekenenGroendakIntensief = value.ToList(); break;
                }
            }
        }

        /// <summary>
        /// Returns the project's own list rather than a copy, unlike the array-typed properties
        /// here. Adding or removing items changes the project data of the active tab directly.
        /// </summary>
        public List<ComponentenVerdeling> VerdelingVerzamelComponenten
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.VerdelingVerzamelComponentenTuinbekken;
                    case 1: return ViewModel.Project.VerdelingVerzamelComponentenHolBovenbouw;
                    case 2: return ViewModel.Project.VerdelingVerzamelComponentenBekkenTeraardekade;
                    case 3: return ViewModel.Project.VerdelingVerzamelComponentenBuizenTeraardekade;
                    case 4: return ViewModel.Project.VerdelingVerzamelComponentenHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.VerdelingVerzamelComponentenHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.VerdelingVerzamelComponentenGroendakExtensief;
                    default: return ViewModel.Project.VerdelingVerzamelComponentenGroendakIntensief;
                }
            }
            // Stores the reference as given, so the caller and the project share the same list
            // afterwards. Passing null stores null for the active measure type.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.VerdelingVerzamelComponentenTuinbekken = value; break;
                    case 1: ViewModel.Project.VerdelingVerzamelComponentenHolBovenbouw = value; break;
                    case 2: ViewModel.Project.VerdelingVerzamelComponentenBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.VerdelingVerzamelComponentenBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.VerdelingVerzamelComponentenHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.VerdelingVerzamelComponentenHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.VerdelingVerzamelComponentenGroendakExtensief = value; break;
                    default: ViewModel.Project.VerdelingVerzamelComponentenGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Runs on the dispatcher so the change to the calculation object happens on the UI thread.
        /// This method is async void, so callers cannot await it, and an exception raised inside
        /// surfaces through the dispatcher rather than at the call site.
        /// </summary>
        private async void UpdateHawaGebied()
        {
            // The lookup requires exactly one entry whose Omschrijving is "Verzameling". Zero or
            // several matches make Single throw, an entry with a null Omschrijving throws on
            // Equals, and a matching entry of another type makes the cast throw. The specific
            // discharge is the 1-based position of the chosen area times 0.35. For example, the
            // third area (index 2) gives 3 × 0.35 = 1.05. If the chosen area is not in the list,
            // IndexOf returns -1 and the result is 0. The value is written to the object shared
            // with the project list, so no setter call is needed.
            await Dispatcher.BeginInvoke(new Action(() =>
            {
                ((VerzamelBerekenen)VerzamelBerekenen.Single(ba => ba.Omschrijving.Equals("Verzameling")))
                .HawaGebiedSpecifiekDebiet = (ViewModel.Project.HawaGebieden.IndexOf(ViewModel.Project.HawaGebied) + 1) * 0.35;
            }));
        }

        /// <summary>
        /// Overflow discharge total for the active measure type. This follows the same tab-to-slot
        /// routing as BestandNaam, with 7 and out-of-range indices mapped to the intensive green
        /// roof.
        /// </summary>
        public double SomOverloopDebiet
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomOverloopDebietTuinbekken;
                    case 1: return ViewModel.Project.SomOverloopDebietHolBovenbouw;
                    case 2: return ViewModel.Project.SomOverloopDebietBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomOverloopDebietBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomOverloopDebietHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomOverloopDebietHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomOverloopDebietGroendakExtensief;
                    default: return ViewModel.Project.SomOverloopDebietGroendakIntensief;
                }
            }
            // Writing here affects only the active tab. Callers that loop over the tabs must set
            // Tabblad before every write.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomOverloopDebietTuinbekken = value; break;
                    case 1: ViewModel.Project.SomOverloopDebietHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomOverloopDebietBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomOverloopDebietBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomOverloopDebietHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomOverloopDebietHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomOverloopDebietGroendakExtensief = value; break;
                    default: ViewModel.Project.SomOverloopDebietGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Overflow volume total, kept separately per measure type. Which slot is read is decided
        /// only by Tabblad at the moment of the call.
        /// </summary>
        public double SomOverloopVolume
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomOverloopVolumeTuinbekken;
                    case 1: return ViewModel.Project.SomOverloopVolumeHolBovenbouw;
                    case 2: return ViewModel.Project.SomOverloopVolumeBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomOverloopVolumeBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomOverloopVolumeHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomOverloopVolumeHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomOverloopVolumeGroendakExtensief;
                    default: return ViewModel.Project.SomOverloopVolumeGroendakIntensief;
                }
            }
            // Stores into the slot selected by the current Tabblad. Out-of-range indices land in
            // the intensive green roof slot.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomOverloopVolumeTuinbekken = value; break;
                    case 1: ViewModel.Project.SomOverloopVolumeHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomOverloopVolumeBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomOverloopVolumeBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomOverloopVolumeHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomOverloopVolumeHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomOverloopVolumeGroendakExtensief = value; break;
                    default: ViewModel.Project.SomOverloopVolumeGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Realised hydraulic load total for the active measure type. It sits beside a reference
        /// variant, a Real variant and Terugkeertijd variants, each stored in its own slot per tab.
        /// Mixing up these names reads the wrong figure without any error.
        /// </summary>
        public double SomHydroliekeBelastingGerealiseerd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdGroendakIntensief;
                }
            }
            // Writes the realised hydraulic load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingGerealiseerdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingGerealiseerdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingGerealiseerdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingGerealiseerdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingGerealiseerdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingGerealiseerdGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingGerealiseerdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Reference counterpart of the realised hydraulic load, stored per measure type with the
        /// same routing.
        /// </summary>
        public double SomHydroliekeBelastingReferentie
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingReferentieTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingReferentieHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingReferentieBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingReferentieBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingReferentieHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingReferentieHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingReferentieGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingReferentieGroendakIntensief;
                }
            }
            // Writes the reference hydraulic load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingReferentieTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingReferentieHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingReferentieBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingReferentieBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingReferentieHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingReferentieHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingReferentieGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingReferentieGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Loss discharge total for the active measure type.
        /// </summary>
        public double SomVerliesDebiet
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesDebietTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesDebietHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesDebietBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesDebietBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesDebietHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesDebietHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesDebietGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesDebietGroendakIntensief;
                }
            }
            // Writes the loss discharge of the active tab, with out-of-range indices going to the
            // intensive green roof.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesDebietTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesDebietHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesDebietBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesDebietBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesDebietHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesDebietHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesDebietGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesDebietGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Loss volume total for the active measure type.
        /// </summary>
        public double SomVerliesVolume
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesVolumeTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesVolumeHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesVolumeBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesVolumeBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesVolumeHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesVolumeHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesVolumeGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesVolumeGroendakIntensief;
                }
            }
            // Writes the loss volume of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesVolumeTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesVolumeHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesVolumeBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesVolumeBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesVolumeHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesVolumeHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesVolumeGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesVolumeGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// The Real set of totals is stored separately from the plain set above. Writing one never
        /// updates the other.
        /// </summary>
        public double SomHydroliekeBelastingGerealiseerdReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealGroendakIntensief;
                }
            }
            // Writes the Real realised load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingGerealiseerdRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Real variant of the reference hydraulic load, routed per tab like the others.
        /// </summary>
        public double SomHydroliekeBelastingReferentieReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingReferentieRealTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingReferentieRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingReferentieRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingReferentieRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingReferentieRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingReferentieRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingReferentieRealGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingReferentieRealGroendakIntensief;
                }
            }
            // Writes the Real reference load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingReferentieRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingReferentieRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingReferentieRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingReferentieRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingReferentieRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingReferentieRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingReferentieRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingReferentieRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Real variant of the loss discharge, kept apart from SomVerliesDebiet.
        /// </summary>
        public double SomVerliesDebietReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesDebietRealTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesDebietRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesDebietRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesDebietRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesDebietRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesDebietRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesDebietRealGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesDebietRealGroendakIntensief;
                }
            }
            // Writes the Real loss discharge of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesDebietRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesDebietRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesDebietRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesDebietRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesDebietRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesDebietRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesDebietRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesDebietRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Real variant of the loss volume, kept apart from SomVerliesVolume.
        /// </summary>
        public double SomVerliesVolumeReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesVolumeRealTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesVolumeRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesVolumeRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesVolumeRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesVolumeRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesVolumeRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesVolumeRealGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesVolumeRealGroendakIntensief;
                }
            }
            // Writes the Real loss volume of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesVolumeRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesVolumeRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesVolumeRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesVolumeRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesVolumeRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesVolumeRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesVolumeRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesVolumeRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Accuracy setting, kept per measure type, so every tab can hold a different value. The
        /// value is returned as stored, without any range check here.
        /// </summary>
        public double Nauwkeurigheid
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.NauwkeurigheidTuinbekken;
                    case 1: return ViewModel.Project.NauwkeurigheidHolBovenbouw;
                    case 2: return ViewModel.Project.NauwkeurigheidBekkenTeraardekade;
                    case 3: return ViewModel.Project.NauwkeurigheidBuizenTeraardekade;
                    case 4: return ViewModel.Project.NauwkeurigheidHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.NauwkeurigheidHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.NauwkeurigheidGroendakExtensief;
                    default: return ViewModel.Project.NauwkeurigheidGroendakIntensief;
                }
            }
            // Writes the accuracy of the active tab only. No range or sign check is applied before
            // storing.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.NauwkeurigheidTuinbekken = value; break;
                    case 1: ViewModel.Project.NauwkeurigheidHolBovenbouw = value; break;
                    case 2: ViewModel.Project.NauwkeurigheidBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.NauwkeurigheidBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.NauwkeurigheidHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.NauwkeurigheidHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.NauwkeurigheidGroendakExtensief = value; break;
                    default: ViewModel.Project.NauwkeurigheidGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Highest level reached in the return-period run, stored per measure type.
        /// </summary>
        public double HoogstePeilOpTimeStepTerugkeertijd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdTuinbekken;
                    case 1: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdHolBovenbouw;
                    case 2: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdBekkenTeraardekade;
                    case 3: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdBuizenTeraardekade;
                    case 4: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdGroendakExtensief;
                    default: return ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdGroendakIntensief;
                }
            }
            // Writes the highest level of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdTuinbekken = value; break;
                    case 1: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdGroendakExtensief = value; break;
                    default: ViewModel.Project.HoogstePeilOpTimeStepTerugkeertijdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Elapsed time at which that highest level occurred. It belongs with
        /// HoogstePeilOpTimeStepTerugkeertijd, and both should be written while the same tab is
        /// active.
        /// </summary>
        public double ElapsedTimeHoogstePeilOpTimeStepTerugkeertijd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdTuinbekken;
                    case 1: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdHolBovenbouw;
                    case 2: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdBekkenTeraardekade;
                    case 3: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdBuizenTeraardekade;
                    case 4: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdGroendakExtensief;
                    default: return ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdGroendakIntensief;
                }
            }
            // Writes the elapsed time of the active tab only. It should be set under the same
            // Tabblad as the matching level so the pair stays consistent.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdTuinbekken = value; break;
                    case 1: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdGroendakExtensief = value; break;
                    default: ViewModel.Project.ElapsedTimeHoogstePeilOpTimeStepTerugkeertijdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// The return-period totals form a third set beside the plain and Real sets, each with its
        /// own slot per tab.
        /// </summary>
        public double SomHydroliekeBelastingGerealiseerdTerugkeertijd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdGroendakIntensief;
                }
            }
            // Writes the return-period realised load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period reference hydraulic load, routed per tab.
        /// </summary>
        public double SomHydroliekeBelastingReferentieTerugkeertijd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdGroendakIntensief;
                }
            }
            // Writes the return-period reference load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period loss discharge, routed per tab.
        /// </summary>
        public double SomVerliesDebietTerugkeertijd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesDebietTerugkeertijdTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesDebietTerugkeertijdHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesDebietTerugkeertijdBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesDebietTerugkeertijdBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesDebietTerugkeertijdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesDebietTerugkeertijdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesDebietTerugkeertijdGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesDebietTerugkeertijdGroendakIntensief;
                }
            }
            // Writes the return-period loss discharge of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesDebietTerugkeertijdTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesDebietTerugkeertijdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesDebietTerugkeertijdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesDebietTerugkeertijdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesDebietTerugkeertijdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesDebietTerugkeertijdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesDebietTerugkeertijdGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesDebietTerugkeertijdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period loss volume, routed per tab.
        /// </summary>
        public double SomVerliesVolumeTerugkeertijd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesVolumeTerugkeertijdTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesVolumeTerugkeertijdHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesVolumeTerugkeertijdBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesVolumeTerugkeertijdBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesVolumeTerugkeertijdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesVolumeTerugkeertijdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesVolumeTerugkeertijdGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesVolumeTerugkeertijdGroendakIntensief;
                }
            }
            // Writes the return-period loss volume of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesVolumeTerugkeertijdTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesVolumeTerugkeertijdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesVolumeTerugkeertijdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesVolumeTerugkeertijdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesVolumeTerugkeertijdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesVolumeTerugkeertijdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesVolumeTerugkeertijdGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesVolumeTerugkeertijdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period Real realised load. This is a fourth set, independent of the other three.
        /// </summary>
        public double SomHydroliekeBelastingGerealiseerdTerugkeertijdReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealGroendakIntensief;
                }
            }
            // Writes the return-period Real realised load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingGerealiseerdTerugkeertijdRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period Real reference load, routed per tab.
        /// </summary>
        public double SomHydroliekeBelastingReferentieTerugkeertijdReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealTuinbekken;
                    case 1: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealGroendakExtensief;
                    default: return ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealGroendakIntensief;
                }
            }
            // Writes the return-period Real reference load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHydroliekeBelastingReferentieTerugkeertijdRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period Real loss discharge, routed per tab.
        /// </summary>
        public double SomVerliesDebietTerugkeertijdReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesDebietTerugkeertijdRealGroendakIntensief;
                }
            }
            // Writes the return-period Real loss discharge of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesDebietTerugkeertijdRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesDebietTerugkeertijdRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesDebietTerugkeertijdRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesDebietTerugkeertijdRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesDebietTerugkeertijdRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesDebietTerugkeertijdRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesDebietTerugkeertijdRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesDebietTerugkeertijdRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Return-period Real loss volume, routed per tab.
        /// </summary>
        public double SomVerliesVolumeTerugkeertijdReal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealTuinbekken;
                    case 1: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealHolBovenbouw;
                    case 2: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealGroendakExtensief;
                    default: return ViewModel.Project.SomVerliesVolumeTerugkeertijdRealGroendakIntensief;
                }
            }
            // Writes the return-period Real loss volume of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealTuinbekken = value; break;
                    case 1: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealGroendakExtensief = value; break;
                    default: ViewModel.Project.SomVerliesVolumeTerugkeertijdRealGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Storage total for the active measure type.
        /// </summary>
        public double SomBerging
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomBergingTuinbekken;
                    case 1: return ViewModel.Project.SomBergingHolBovenbouw;
                    case 2: return ViewModel.Project.SomBergingBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomBergingBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomBergingHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomBergingHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomBergingGroendakExtensief;
                    default: return ViewModel.Project.SomBergingGroendakIntensief;
                }
            }
            // Writes the storage total of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomBergingTuinbekken = value; break;
                    case 1: ViewModel.Project.SomBergingHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomBergingBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomBergingBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomBergingHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomBergingHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomBergingGroendakExtensief = value; break;
                    default: ViewModel.Project.SomBergingGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Infiltration amount through soil layers for the active measure type. This is one of
        /// three separate infiltration totals, alongside bottom and material infiltration.
        /// </summary>
        public double SomHoeveelheidInfiltratieGrondlagen
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenTuinbekken;
                    case 1: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenHolBovenbouw;
                    case 2: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenGroendakExtensief;
                    default: return ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenGroendakIntensief;
                }
            }
            // Writes the soil-layer infiltration of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHoeveelheidInfiltratieGrondlagenGroendakIntensief = value; break;

                }
            }
        }

        /// <summary>
        /// Infiltration amount through the bottom for the active measure type.
        /// </summary>
        public double SomHoeveelheidInfiltratieBodem
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHoeveelheidInfiltratieBodemTuinbekken;
                    case 1: return ViewModel.Project.SomHoeveelheidInfiltratieBodemHolBovenbouw;
                    case 2: return ViewModel.Project.SomHoeveelheidInfiltratieBodemBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHoeveelheidInfiltratieBodemBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHoeveelheidInfiltratieBodemHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHoeveelheidInfiltratieBodemHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHoeveelheidInfiltratieBodemGroendakExtensief;
                    default: return ViewModel.Project.SomHoeveelheidInfiltratieBodemGroendakIntensief;
                }
            }
            // Writes the bottom infiltration of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHoeveelheidInfiltratieBodemTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHoeveelheidInfiltratieBodemHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHoeveelheidInfiltratieBodemBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHoeveelheidInfiltratieBodemBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHoeveelheidInfiltratieBodemHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHoeveelheidInfiltratieBodemHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHoeveelheidInfiltratieBodemGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHoeveelheidInfiltratieBodemGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Infiltration amount through material for the active measure type.
        /// </summary>
        public double SomHoeveelheidInfiltratieMateriaal
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalTuinbekken;
                    case 1: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalHolBovenbouw;
                    case 2: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalGroendakExtensief;
                    default: return ViewModel.Project.SomHoeveelheidInfiltratieMateriaalGroendakIntensief;
                }
            }
            // Writes the material infiltration of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHoeveelheidInfiltratieMateriaalGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Evaporation amount for the active measure type.
        /// </summary>
        public double SomHoeveelheidOpstelenVerdamping
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingTuinbekken;
                    case 1: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingHolBovenbouw;
                    case 2: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingBekkenTeraardekade;
                    case 3: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingBuizenTeraardekade;
                    case 4: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingGroendakExtensief;
                    default: return ViewModel.Project.SomHoeveelheidOpstelenVerdampingGroendakIntensief;
                }
            }
            // Writes the evaporation amount of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.SomHoeveelheidOpstelenVerdampingTuinbekken = value; break;
                    case 1: ViewModel.Project.SomHoeveelheidOpstelenVerdampingHolBovenbouw = value; break;
                    case 2: ViewModel.Project.SomHoeveelheidOpstelenVerdampingBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.SomHoeveelheidOpstelenVerdampingBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.SomHoeveelheidOpstelenVerdampingHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.SomHoeveelheidOpstelenVerdampingHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.SomHoeveelheidOpstelenVerdampingGroendakExtensief = value; break;
                    default: ViewModel.Project.SomHoeveelheidOpstelenVerdampingGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Reduced formal infiltration for the active measure type.
        /// </summary>
        public double FormeleInfiltratieGereduceerd
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.FormeleInfiltratieGereduceerdTuinbekken;
                    case 1: return ViewModel.Project.FormeleInfiltratieGereduceerdHolBovenbouw;
                    case 2: return ViewModel.Project.FormeleInfiltratieGereduceerdBekkenTeraardekade;
                    case 3: return ViewModel.Project.FormeleInfiltratieGereduceerdBuizenTeraardekade;
                    case 4: return ViewModel.Project.FormeleInfiltratieGereduceerdHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.FormeleInfiltratieGereduceerdHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.FormeleInfiltratieGereduceerdGroendakExtensief;
                    default: return ViewModel.Project.FormeleInfiltratieGereduceerdGroendakIntensief;
                }
            }
            // Writes the reduced formal infiltration of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.FormeleInfiltratieGereduceerdTuinbekken = value; break;
                    case 1: ViewModel.Project.FormeleInfiltratieGereduceerdHolBovenbouw = value; break;
                    case 2: ViewModel.Project.FormeleInfiltratieGereduceerdBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.FormeleInfiltratieGereduceerdBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.FormeleInfiltratieGereduceerdHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.FormeleInfiltratieGereduceerdHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.FormeleInfiltratieGereduceerdGroendakExtensief = value; break;
                    default: ViewModel.Project.FormeleInfiltratieGereduceerdGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Maximum surface area for the active measure type.
        /// </summary>
        public double MaxOppervlakte
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.MaxOppervlakteTuinbekken;
                    case 1: return ViewModel.Project.MaxOppervlakteHolBovenbouw;
                    case 2: return ViewModel.Project.MaxOppervlakteBekkenTeraardekade;
                    case 3: return ViewModel.Project.MaxOppervlakteBuizenTeraardekade;
                    case 4: return ViewModel.Project.MaxOppervlakteHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.MaxOppervlakteHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.MaxOppervlakteGroendakExtensief;
                    default: return ViewModel.Project.MaxOppervlakteGroendakIntensief;
                }
            }
            // Writes the maximum surface area of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.MaxOppervlakteTuinbekken = value; break;
                    case 1: ViewModel.Project.MaxOppervlakteHolBovenbouw = value; break;
                    case 2: ViewModel.Project.MaxOppervlakteBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.MaxOppervlakteBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.MaxOppervlakteHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.MaxOppervlakteHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.MaxOppervlakteGroendakExtensief = value; break;
                    default: ViewModel.Project.MaxOppervlakteGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Maximum volume for the active measure type.
        /// </summary>
        public double MaxVolume
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.MaxVolumeTuinbekken;
                    case 1: return ViewModel.Project.MaxVolumeHolBovenbouw;
                    case 2: return ViewModel.Project.MaxVolumeBekkenTeraardekade;
                    case 3: return ViewModel.Project.MaxVolumeBuizenTeraardekade;
                    case 4: return ViewModel.Project.MaxVolumeHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.MaxVolumeHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.MaxVolumeGroendakExtensief;
                    default: return ViewModel.Project.MaxVolumeGroendakIntensief;
                }
            }
            // Writes the maximum volume of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.MaxVolumeTuinbekken = value; break;
                    case 1: ViewModel.Project.MaxVolumeHolBovenbouw = value; break;
                    case 2: ViewModel.Project.MaxVolumeBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.MaxVolumeBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.MaxVolumeHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.MaxVolumeHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.MaxVolumeGroendakExtensief = value; break;
                    default: ViewModel.Project.MaxVolumeGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// The property name uses a lowercase "besparing", while the project members use
        /// "MaxMateriaalBesparing". Searches by name must allow for this difference.
        /// </summary>
        public double MaxMateriaalbesparing
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.MaxMateriaalBesparingTuinbekken;
                    case 1: return ViewModel.Project.MaxMateriaalBesparingHolBovenbouw;
                    case 2: return ViewModel.Project.MaxMateriaalBesparingBekkenTeraardekade;
                    case 3: return ViewModel.Project.MaxMateriaalBesparingBuizenTeraardekade;
                    case 4: return ViewModel.Project.MaxMateriaalBesparingHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.MaxMateriaalBesparingHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.MaxMateriaalBesparingGroendakExtensief;
                    default: return ViewModel.Project.MaxMateriaalBesparingGroendakIntensief;
                }
            }
            // Writes the maximum material saving of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.MaxMateriaalBesparingTuinbekken = value; break;
                    case 1: ViewModel.Project.MaxMateriaalBesparingHolBovenbouw = value; break;
                    case 2: ViewModel.Project.MaxMateriaalBesparingBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.MaxMateriaalBesparingBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.MaxMateriaalBesparingHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.MaxMateriaalBesparingHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.MaxMateriaalBesparingGroendakExtensief = value; break;
                    default: ViewModel.Project.MaxMateriaalBesparingGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Maximum built-in infiltration capacity for the active measure type.
        /// </summary>
        public double MaxInfiltratieCapInbouw
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.MaxInfiltratieCapInbouwTuinbekken;
                    case 1: return ViewModel.Project.MaxInfiltratieCapInbouwHolBovenbouw;
                    case 2: return ViewModel.Project.MaxInfiltratieCapInbouwBekkenTeraardekade;
                    case 3: return ViewModel.Project.MaxInfiltratieCapInbouwBuizenTeraardekade;
                    case 4: return ViewModel.Project.MaxInfiltratieCapInbouwHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.MaxInfiltratieCapInbouwHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.MaxInfiltratieCapInbouwGroendakExtensief;
                    default: return ViewModel.Project.MaxInfiltratieCapInbouwGroendakIntensief;
                }
            }
            // Writes the maximum built-in infiltration capacity of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.MaxInfiltratieCapInbouwTuinbekken = value; break;
                    case 1: ViewModel.Project.MaxInfiltratieCapInbouwHolBovenbouw = value; break;
                    case 2: ViewModel.Project.MaxInfiltratieCapInbouwBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.MaxInfiltratieCapInbouwBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.MaxInfiltratieCapInbouwHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.MaxInfiltratieCapInbouwHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.MaxInfiltratieCapInbouwGroendakExtensief = value; break;
                    default: ViewModel.Project.MaxInfiltratieCapInbouwGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Returns a new array copy of the elements on the active tab. Adding or removing items in
        /// the copy does not reach the project, but the element objects inside are shared with it.
        /// </summary>
        public Element[] Elementen
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.ElementenTuinbekken.ToArray();
                    case 1: return ViewModel.Project.ElementenHolBovenbouw.ToArray();
                    case 2: return ViewModel.Project.ElementenBekkenTeraardekade.ToArray();
                    case 3: return ViewModel.Project.ElementenBuizenTeraardekade.ToArray();
                    case 4: return ViewModel.Project.ElementenHolBekkenTeraardekade.ToArray();
                    case 5: return ViewModel.Project.ElementenHolBuizenTeraardekade.ToArray();
                    case 6: return ViewModel.Project.ElementenGroendakExtensief.ToArray();
                    default: return ViewModel.Project.ElementenGroendakIntensief.ToArray();
                }
            }
            // Replaces the project list with a new one, so earlier references to the old list stop
            // tracking the project. A null value throws from ToList.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.ElementenTuinbekken = value.ToList(); break;
                    case 1: ViewModel.Project.ElementenHolBovenbouw = value.ToList(); break;
                    case 2: ViewModel.Project.ElementenBekkenTeraardekade = value.ToList(); break;
                    case 3: ViewModel.Project.ElementenBuizenTeraardekade = value.ToList(); break;
                    case 4: ViewModel.Project.ElementenHolBekkenTeraardekade = value.ToList(); break;
                    case 5: ViewModel.Project.ElementenHolBuizenTeraardekade = value.ToList(); break;
                    case 6: ViewModel.Project.ElementenGroendakExtensief = value.ToList(); break;
                    default: ViewModel.Project.ElementenGroendakIntensief = value.ToList(); break;
                }
            }
        }

        /// <summary>
        /// The selected element of the active tab, kept per measure type, so each tab remembers its
        /// own selection. The returned object is not guaranteed to be present in Elementen.
        /// </summary>
        public Element HuidigElement
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.HuidigElementTuinbekken;
                    case 1: return ViewModel.Project.HuidigElementHolBovenbouw;
                    case 2: return ViewModel.Project.HuidigElementBekkenTeraardekade;
                    case 3: return ViewModel.Project.HuidigElementBuizenTeraardekade;
                    case 4: return ViewModel.Project.HuidigElementHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.HuidigElementHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.HuidigElementGroendakExtensief;
                    default: return ViewModel.Project.HuidigElementGroendakIntensief;
                }
            }
            // Stores the selection for the active tab only, and null is stored as given. Nothing
            // here checks that the element belongs to this tab's list.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.HuidigElementTuinbekken = value; break;
                    case 1: ViewModel.Project.HuidigElementHolBovenbouw = value; break;
                    case 2: ViewModel.Project.HuidigElementBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.HuidigElementBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.HuidigElementHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.HuidigElementHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.HuidigElementGroendakExtensief = value; break;
                    default: ViewModel.Project.HuidigElementGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Hydraulic load input for the active measure type, distinct from the Som totals above.
        /// </summary>
        public double HydroliekeBelasting
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.HydroliekeBelastingTuinbekken;
                    case 1: return ViewModel.Project.HydroliekeBelastingHolBovenbouw;
                    case 2: return ViewModel.Project.HydroliekeBelastingBekkenTeraardekade;
                    case 3: return ViewModel.Project.HydroliekeBelastingBuizenTeraardekade;
                    case 4: return ViewModel.Project.HydroliekeBelastingHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.HydroliekeBelastingHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.HydroliekeBelastingGroendakExtensief;
                    default: return ViewModel.Project.HydroliekeBelastingGroendakIntensief;
                }
            }
            // Writes the hydraulic load of the active tab only.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.HydroliekeBelastingTuinbekken = value; break;
                    case 1: ViewModel.Project.HydroliekeBelastingHolBovenbouw = value; break;
                    case 2: ViewModel.Project.HydroliekeBelastingBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.HydroliekeBelastingBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.HydroliekeBelastingHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.HydroliekeBelastingHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.HydroliekeBelastingGroendakExtensief = value; break;
                    default: ViewModel.Project.HydroliekeBelastingGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Returns a new array copy of the measures on the active tab, while the measure objects
        /// themselves are shared with the project. A structural change has to go back through the
        /// setter.
        /// </summary>
        public Maatregel[] Maatregelen
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.MaatregelenTuinbekken.ToArray();
                    case 1: return ViewModel.Project.MaatregelenHolBovenbouw.ToArray();
                    case 2: return ViewModel.Project.MaatregelenBekkenTeraardekade.ToArray();
                    case 3: return ViewModel.Project.MaatregelenBuizenTeraardekade.ToArray();
                    case 4: return ViewModel.Project.MaatregelenHolBekkenTeraardekade.ToArray();
                    case 5: return ViewModel.Project.MaatregelenHolBuizenTeraardekade.ToArray();
                    case 6: return ViewModel.Project.MaatregelenGroendakExtensief.ToArray();
                    default: return ViewModel.Project.MaatregelenGroendakIntensief.ToArray();
                }
            }
            // Replaces the project's measure list with a new list built from the value. A null
            // value throws from ToList.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.MaatregelenTuinbekken = value.ToList(); break;
                    case 1: ViewModel.Project.MaatregelenHolBovenbouw = value.ToList(); break;
                    case 2: ViewModel.Project.MaatregelenBekkenTeraardekade = value.ToList(); break;
                    case 3: ViewModel.Project.MaatregelenBuizenTeraardekade = value.ToList(); break;
                    case 4: ViewModel.Project.MaatregelenHolBekkenTeraardekade = value.ToList(); break;
                    case 5: ViewModel.Project.MaatregelenHolBuizenTeraardekade = value.ToList(); break;
                    case 6: ViewModel.Project.MaatregelenGroendakExtensief = value.ToList(); break;
                    default: ViewModel.Project.MaatregelenGroendakIntensief = value.ToList(); break;
                }
            }
        }

        /// <summary>
        /// The selected measure of the active tab, kept per measure type.
        /// </summary>
        public Maatregel HuidigeMaatregel
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.HuidigeMaatregelTuinbekken;
                    case 1: return ViewModel.Project.HuidigeMaatregelHolBovenbouw;
                    case 2: return ViewModel.Project.HuidigeMaatregelBekkenTeraardekade;
                    case 3: return ViewModel.Project.HuidigeMaatregelBuizenTeraardekade;
                    case 4: return ViewModel.Project.HuidigeMaatregelHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.HuidigeMaatregelHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.HuidigeMaatregelGroendakExtensief;
                    default: return ViewModel.Project.HuidigeMaatregelGroendakIntensief;
                }
            }
            // Stores the selection for the active tab only, without checking it against
            // Maatregelen.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.HuidigeMaatregelTuinbekken = value; break;
                    case 1: ViewModel.Project.HuidigeMaatregelHolBovenbouw = value; break;
                    case 2: ViewModel.Project.HuidigeMaatregelBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.HuidigeMaatregelBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.HuidigeMaatregelHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.HuidigeMaatregelHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.HuidigeMaatregelGroendakExtensief = value; break;
                    default: ViewModel.Project.HuidigeMaatregelGroendakIntensief = value; break;
                }
            }
        }

        /// <summary>
        /// Builds a new Maatregel on every read. Two reads never return the same instance, and
        /// changes made to one are lost.
        /// </summary>
        public Maatregel NulMaatregel
        {
            get
            {
                return new Maatregel();
            }
        }

        /// <summary>
        /// Returns the project's own list rather than a copy, so changes to it alter the active
        /// tab's data directly. This list is kept apart from VerdelingVerzamelComponenten.
        /// </summary>
        public List<ComponentenVerdeling> VerdelingComponenten
        {
            get
            {
                switch (Tabblad)
                {
                    case 0: return ViewModel.Project.VerdelingComponentenTuinbekken;
                    case 1: return ViewModel.Project.VerdelingComponentenHolBovenbouw;
                    case 2: return ViewModel.Project.VerdelingComponentenBekkenTeraardekade;
                    case 3: return ViewModel.Project.VerdelingComponentenBuizenTeraardekade;
                    case 4: return ViewModel.Project.VerdelingComponentenHolBekkenTeraardekade;
                    case 5: return ViewModel.Project.VerdelingComponentenHolBuizenTeraardekade;
                    case 6: return ViewModel.Project.VerdelingComponentenGroendakExtensief;
                    default: return ViewModel.Project.VerdelingComponentenGroendakIntensief;
                }
            }
            // Stores the reference as given, so the caller and the project then share one list.
            set
            {
                switch (Tabblad)
                {
                    case 0: ViewModel.Project.VerdelingComponentenTuinbekken = value; break;
                    case 1: ViewModel.Project.VerdelingComponentenHolBovenbouw = value; break;
                    case 2: ViewModel.Project.VerdelingComponentenBekkenTeraardekade = value; break;
                    case 3: ViewModel.Project.VerdelingComponentenBuizenTeraardekade = value; break;
                    case 4: ViewModel.Project.VerdelingComponentenHolBekkenTeraardekade = value; break;
                    case 5: ViewModel.Project.VerdelingComponentenHolBuizenTeraardekade = value; break;
                    case 6: ViewModel.Project.VerdelingComponentenGroendakExtensief = value; break;
                    default: ViewModel.Project.VerdelingComponentenGroendakIntensief = value; break;

                }
            }
        }
    }

    /// <summary>
    /// A Freezable that picks up the DataContext of the element holding it as a resource. This lets
    /// bindings in places outside the visual tree, such as grid columns, reach that context.
    /// </summary>
    public class DataContextSpy : Freezable
    {
        public DataContextSpy()
        {
            // A binding with no path takes the inherited DataContext itself. Freezables placed in
            // a resource dictionary receive an inheritance context from their owner, which is why
            // this class derives from Freezable.
            BindingOperations.SetBinding(this, DataContextProperty, new Binding());
        }

        public object DataContext
        {
            get { return GetValue(DataContextProperty); }
            set { SetValue(DataContextProperty, value); }
        }

        /// <summary>
        /// Reuses the framework's DataContext property through AddOwner, so the value keeps flowing
        /// down through inheritance.
        /// </summary>
        public static readonly DependencyProperty DataContextProperty =
            FrameworkElement.DataContextProperty.AddOwner(typeof(DataContextSpy));

        /// <summary>
        /// Freezable requires this override so it can create instances when copying or freezing.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new DataContextSpy();
        }
    }
}
