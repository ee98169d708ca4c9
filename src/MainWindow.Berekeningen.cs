/*
 * Prepares and starts the window's simulation runs and handles the controls around their results.
 * ReeksRekenen and BuienRekenen follow the same path. They check input with FoutControle and ask
 * for a file name if none is set. They then work out from the active measures and their variant
 * flags which of five scenarios to compute, compare each scenario's parcel area with the baseline,
 * and ask whether to overwrite or only add to stored results. Finally they open the progress
 * dialog and hand Rekenen to a BackgroundWorker, whose completion goes to RekenThreadCompleet to
 * clear the run flags and close that dialog. The remaining handlers drive the shared time step
 * Tijdstip, redraw results, take screenshots, clamp dates and centre the maps.
 */
using Microsoft.Maps.MapControl.WPF;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Windows.Media;
using System.Linq;
using System.ComponentModel;
using System.Threading;

namespace Perceel
{
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Starts a long-term series simulation. Each question is awaited in turn, and any "Nee"
        /// sets Doorgaan to false, which skips every later step. A click starts at most one worker,
        /// and only after every check has passed.
        /// </summary>
        private async void ReeksRekenen(object sender, RoutedEventArgs e)
        {
            // FoutControle returning false means no input error was found; otherwise the else
            // branch shows FoutMelding and nothing runs.
            if (FoutControle().Equals(false))
            {
                if (string.IsNullOrWhiteSpace(BestandNaam))
                {
                    // The continuation may run off the UI thread, so the title is set through
                    // Dispatcher.Invoke. Because the continuation is awaited, BestandNaam is
                    // already filled when the next check runs. Cancel or blank input leaves it
                    // empty and the handler ends.
                    await MahApps.Metro.Controls.Dialogs.DialogManager.ShowInputAsync(this, "PERCEEL REKENEN", "Geef een bestandsnaam op.").ContinueWith(Waarde =>
                    {
                        if (!string.IsNullOrWhiteSpace(Waarde.Result))
                        {
                            BestandNaam = Waarde.Result;
                            Dispatcher.Invoke(() => { Title = "perceeltool " + ViewModel.Instellingen.VersieNummer + " - effectiviteit maatregelen regenwater op eigen terrein [" + BestandNaam + "]"; });
                        }
                    });
                }

                // Tested again rather than handled with else, since the prompt above may just have
                // filled BestandNaam.
                if (string.IsNullOrWhiteSpace(BestandNaam).Equals(false))
                {
                    //  Begindatum niet voor 1 januari 1955
                    if (ViewModel.ReeksParameters[3].DateTime.Value < new System.DateTime(1955, 1, 1))
                    {
                        // The start date is raised to the earliest allowed date and, below, the
                        // end date is lowered to the latest allowed one, both before the duration
                        // question, so that question counts the clamped period. OpenenOverride is
                        // set only while each clamp is written and is lowered right after.
                        OpenenOverride = true;
                        ViewModel.ReeksParameters[3].DateTime = new System.DateTime(1955, 1, 1);
                        OpenenOverride = false;
                    }

                    //  Einddatum niet na 31 december 1979
                    if (ViewModel.ReeksParameters[4].DateTime.Value > new System.DateTime(1979, 12, 31))
                    {
                        OpenenOverride = true;
                        ViewModel.ReeksParameters[4].DateTime = new System.DateTime(1979, 12, 31);
                        OpenenOverride = false;
                    }

                    //  Per variant bepalen welke simulaties nodig zijn
                    VariantenRekenen = new List<bool> { true, false, false, false, false };
                    // Index order matches Directories: 0 baseline, 1 measure, 2 to 4 variants 1 to
                    // 3. The baseline is always computed, and both lists start equal; the second
                    // one is later trimmed by stored results. Example: one active measure with
                    // Varianten {false, true, false} gives {true, true, false, true, false}.
                    List<bool> AanvullendVariantenRekenen = new List<bool> { true, false, false, false, false };

                    // Any active measure switches on the measure scenario, and each of its three
                    // variant flags switches on the matching variant scenario; inactive measures
                    // add nothing even when their variant flags are set.
                    foreach (Element Element in ViewModel.Elementen)
                    {
                        foreach (Maatregel Maatregel in Element.Maatregelen)
                        {
                            if (Maatregel.Actief)
                            {
                                VariantenRekenen[1] = true;
                                AanvullendVariantenRekenen[1] = true;

                                for (Int32 i = 0; i < 3; i++)
                                {
                                    if (Maatregel.Varianten[i])
                                    {
                                        VariantenRekenen[i + 2] = true;
                                        AanvullendVariantenRekenen[i + 2] = true;
                                    }
                                }
                            }
                        }
                    }

                    // Underwater elements count in the same way, so an active measure on either
                    // list is enough.
                    foreach (Element Element in ViewModel.OnderwaterElementen)
                    {
                        foreach (Maatregel Maatregel in Element.Maatregelen)
                        {
                            if (Maatregel.Actief)
                            {
                                VariantenRekenen[1] = true;
                                AanvullendVariantenRekenen[1] = true;

                                for (Int32 i = 0; i < 3; i++)
                                {
                                    if (Maatregel.Varianten[i])
                                    {
                                        VariantenRekenen[i + 2] = true;
                                        AanvullendVariantenRekenen[i + 2] = true;
                                    }
                                }
                            }
                        }
                    }

                    // Doorgaan gates every later step; Aanvullend becomes true only when stored
                    // results exist and some needed scenario is missing from them.
                    Boolean Doorgaan = true;
                    Boolean Aanvullend = false;

                    //  Perceeloppervlak in simulaties controleren
                    Double TotaalOppervlak = 0;
                    // Slot 0 holds the measure scenario's area and slots 1 to 3 variants 1 to 3,
                    // which is why the message below uses Directories[i + 1].
                    Double[] VariantenOppervlak = new Double[4];

                    // Only elements whose group counts toward parcel area are summed; underwater
                    // elements play no part in this check.
                    foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Groep != null && Parameter.Groep.Indeling.Oppervlak))
                    {
                        Double Oppervlak = 0;
                        // A value that does not parse leaves Oppervlak at 0, so that element adds
                        // nothing to the total or to any scenario where its area measure is
                        // inactive.
                        Double.TryParse(Element.Parameters[0].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Oppervlak);
                        TotaalOppervlak += Oppervlak;

                        // Per scenario the element adds either its own area or, when its measure
                        // at index 1 is active, the area entered for that measure. Example: area
                        // "100", measure active, Waarden[0] "80", variant 1 flagged with
                        // Waarden[1] "100" gives 80, 100, 80, 80 against a total of 100, so the
                        // measure scenario is the first mismatch.
                        for (Int32 i = 0; i < VariantenOppervlak.Length; i++)
                        {
                            //  Maatregelen met een oppervlak
                            if (Element.Maatregelen[1].Actief)
                            {
                                Double MaatregelOppervlak = 0;

                                // The measure scenario always reads Waarden[0]; a blank value
                                // leaves 0.
                                if (i.Equals(0))
                                {
                                    if (string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double).Equals(false))
                                    {
                                        Double.TryParse(Element.Maatregelen[1].Waarden[0].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MaatregelOppervlak);
                                    }
                                }
                                else
                                {
                                    // A flagged variant uses its own value Waarden[i]; an
                                    // unflagged variant falls back to the measure value in
                                    // Waarden[0].
                                    if (Element.Maatregelen[1].Varianten[i - 1])
                                    {
                                        if (string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[i].Double).Equals(false))
                                        {
                                            Double.TryParse(Element.Maatregelen[1].Waarden[i].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MaatregelOppervlak);
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double).Equals(false))
                                        {
                                            Double.TryParse(Element.Maatregelen[1].Waarden[0].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MaatregelOppervlak);
                                        }
                                    }
                                }

                                // Blank or unparsable measure values count as 0, which shows up as
                                // a mismatch whenever the element itself has area.
                                VariantenOppervlak[i] += MaatregelOppervlak;
                            }
                            else
                            {
                                VariantenOppervlak[i] += Oppervlak;
                            }
                        }
                    }

                    // Labels used both in the area message and in the list of extra simulations;
                    // their order must match the flag lists.
                    List<String> Directories = new List<string> { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

                    // Stops at the first mismatch, so at most one area question is asked and the
                    // later scenarios are not checked. The sums are compared exactly, so any
                    // difference at all raises the question.
                    for (Int32 i = 0; i < VariantenOppervlak.Length; i++)
                    {
                        if (VariantenOppervlak[i].Equals(TotaalOppervlak).Equals(false))
                        {
                            MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "Het perceeloppervlak in " + Directories[i + 1] + " komt niet overeen met de uitgangssituatie." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                            if (Antwoord.Equals(MessageDialogResult.Negative))
                            {
                                Doorgaan = false;
                            }

                            // The loop ends after the question whatever the answer, so "Ja"
                            // continues without looking at later scenarios.
                            break;
                        }
                    }

                    if (Doorgaan)
                    {
                        //  Simulaties van langer dan een jaar duren langer en vragen om een melding
                        if ((ViewModel.ReeksParameters[4].DateTime.Value - ViewModel.ReeksParameters[3].DateTime.Value).TotalDays + 1 > 365)
                        {
                            // The day count includes both ends: dates 364 days apart give 365 and
                            // no question, dates 365 days apart give 366 and this prompt.
                            MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "U staat op het punt een reeks simulatie te starten van langer dan een jaar, dit kan enige tijd duren." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                            if (Antwoord.Equals(MessageDialogResult.Negative))
                            {
                                Doorgaan = false;
                            }
                        }

                        if (Doorgaan)
                        {
                            //  Controleren of er al resultaten zijn
                            if (ReeksResultaten)
                            {
                                // Each scenario already present in VariantenReeksResultaten is
                                // struck from the extra list by position, so what stays true is
                                // needed now but has no stored result.
                                Int32 Counter = 0;

                                foreach (Boolean Variant in VariantenReeksResultaten)
                                {
                                    if (Variant)
                                    {
                                        AanvullendVariantenRekenen[Counter] = false;
                                    }

                                    Counter++;
                                }

                                // Example: stored results for baseline and measure turn the needed
                                // {true, true, false, true, false} into {false, false, false,
                                // true, false}, so Aanvullend is true for variant 2 only.
                                if (AanvullendVariantenRekenen.Where(Parameter => Parameter).Count() > 0)
                                {
                                    Aanvullend = true;
                                }

                                // Asked whenever series results exist, even when nothing extra is
                                // needed; "Nee" ends the handler with the stored results
                                // untouched.
                                MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "U staat op het punt een reeks simulatie te starten terwijl er al resultaten zijn." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                                if (Antwoord.Equals(MessageDialogResult.Negative))
                                {
                                    Doorgaan = false;
                                }
                            }

                            if (Doorgaan)
                            {
                                if (Aanvullend)
                                {
                                    // Only reached with at least one true entry, so the string
                                    // ends in ", " and the Substring below always has two
                                    // characters to strip.
                                    String AanvullendString = string.Empty;
                                    Int32 Counter = 0;

                                    foreach (Boolean Variant in AanvullendVariantenRekenen)
                                    {
                                        if (Variant)
                                        {
                                            AanvullendString += Directories[Counter] + ", ";
                                        }

                                        Counter++;
                                    }

                                    // "Ja" replaces the run list with the extra list, so only
                                    // missing scenarios are computed; "Nee" keeps the full list
                                    // and every needed scenario is computed again.
                                    MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "Wilt u alleen aanvullende simulaties (" + AanvullendString.Substring(0, AanvullendString.Length - 2) + ") uitvoeren?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                                    if (Antwoord.Equals(MessageDialogResult.Affirmative))
                                    {
                                        VariantenRekenen = AanvullendVariantenRekenen;
                                    }
                                }

                                // Series flag on and shower flag off mark which kind of run this
                                // is; RekenThreadCompleet clears both when the worker ends.
                                ViewModel.ReeksParameters[0].Bool = true;
                                ViewModel.BuiParameters[2].Bool = false;

                                // The dialog is open and assigned before the worker starts, so
                                // RekenThreadCompleet closes this run's dialog.
                                VoortgangsDialoog = await ShowProgressMessage("REKENMODEL", "Bezig met het simuleren." + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine, MessageDialogStyle.Affirmative);

                                // Counts started series runs in the application settings, once per
                                // run; nothing saves the settings here.
                                Perceel.Properties.Settings.Default.AantalReeksen += 1;

                                //  Thread maken waarin gerekend gaat worden
                                BackgroundWorker Thread = new BackgroundWorker { WorkerReportsProgress = false };
                                // Rekenen runs on a pool thread. The completion handler is
                                // attached before the start, and since the worker is started from
                                // the UI thread, RekenThreadCompleet runs back on that thread.
                                Thread.DoWork += new DoWorkEventHandler(Rekenen);
                                Thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RekenThreadCompleet);
                                Thread.RunWorkerAsync();
                            }
                        }
                    }
                }
            }
            else
            {
                // Input errors from FoutControle are shown without waiting for the dialog to
                // close.
                ShowMessage("FOUT", FoutMelding).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// Starts a single-shower simulation along the same steps as ReeksRekenen, but with no date
        /// clamp and no long-run question. Stored results are judged against
        /// VariantenBuiResultaten, and the two run flags are set the other way round.
        /// </summary>
        private async void BuienRekenen(object sender, RoutedEventArgs e)
        {
            if (FoutControle().Equals(false))
            {
                if (string.IsNullOrWhiteSpace(BestandNaam))
                {
                    await MahApps.Metro.Controls.Dialogs.DialogManager.ShowInputAsync(this, "PERCEEL REKENEN", "Geef een bestandsnaam op.").ContinueWith(Waarde =>
                    {
                        if (!string.IsNullOrWhiteSpace(Waarde.Result))
                        {
                            BestandNaam = Waarde.Result;
                            Dispatcher.Invoke(() => { Title = "perceeltool " + ViewModel.Instellingen.VersieNummer + " - effectiviteit maatregelen regenwater op eigen terrein [" + BestandNaam + "]"; });
                        }
                    });
                }

                // Tested again because the prompt above may have just filled BestandNaam; cancel
                // leaves it blank and nothing runs.
                if (string.IsNullOrWhiteSpace(BestandNaam).Equals(false))
                {
                    //  Per variant bepalen welke simulaties nodig zijn
                    VariantenRekenen = new List<bool> { true, false, false, false, false };
                    // Same index order and start values as in the series path: the baseline
                    // always, the rest switched on by active measures below.
                    List<bool> AanvullendVariantenRekenen = new List<bool> { true, false, false, false, false };

                    foreach (Element Element in ViewModel.Elementen)
                    {
                        foreach (Maatregel Maatregel in Element.Maatregelen)
                        {
                            if (Maatregel.Actief)
                            {
                                VariantenRekenen[1] = true;
                                AanvullendVariantenRekenen[1] = true;

                                for (Int32 i = 0; i < 3; i++)
                                {
                                    if (Maatregel.Varianten[i])
                                    {
                                        VariantenRekenen[i + 2] = true;
                                        AanvullendVariantenRekenen[i + 2] = true;
                                    }
                                }
                            }
                        }
                    }

                    foreach (Element Element in ViewModel.OnderwaterElementen)
                    {
                        foreach (Maatregel Maatregel in Element.Maatregelen)
                        {
                            if (Maatregel.Actief)
                            {
                                VariantenRekenen[1] = true;
                                AanvullendVariantenRekenen[1] = true;

                                for (Int32 i = 0; i < 3; i++)
                                {
                                    if (Maatregel.Varianten[i])
                                    {
                                        VariantenRekenen[i + 2] = true;
                                        AanvullendVariantenRekenen[i + 2] = true;
                                    }
                                }
                            }
                        }
                    }

                    Boolean Doorgaan = true;
                    Boolean Aanvullend = false;

                    //  Oppervlak perceel in variaties controleren
                    Double TotaalOppervlak = 0;
                    Double[] VariantenOppervlak = new Double[4];

                    // As in the series path, only area-counting elements enter the check, and
                    // unparsable areas count as 0.
                    foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Groep != null && Parameter.Groep.Indeling.Oppervlak))
                    {
                        Double Oppervlak = 0;
                        Double.TryParse(Element.Parameters[0].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Oppervlak);
                        TotaalOppervlak += Oppervlak;

                        for (Int32 i = 0; i < VariantenOppervlak.Length; i++)
                        {
                            //  Maatregelen met een oppervlak
                            if (Element.Maatregelen[1].Actief)
                            {
                                Double MaatregelOppervlak = 0;

                                if (i.Equals(0))
                                {
                                    if (string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double).Equals(false))
                                    {
                                        Double.TryParse(Element.Maatregelen[1].Waarden[0].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MaatregelOppervlak);
                                    }
                                }
                                else
                                {
                                    // Unflagged variants fall back to the measure value in
                                    // Waarden[0].
                                    if (Element.Maatregelen[1].Varianten[i - 1])
                                    {
                                        if (string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[i].Double).Equals(false))
                                        {
                                            Double.TryParse(Element.Maatregelen[1].Waarden[i].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MaatregelOppervlak);
                                        }
                                    }
                                    else
                                    {
                                        if (string.IsNullOrWhiteSpace(Element.Maatregelen[1].Waarden[0].Double).Equals(false))
                                        {
                                            Double.TryParse(Element.Maatregelen[1].Waarden[0].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out MaatregelOppervlak);
                                        }
                                    }
                                }

                                VariantenOppervlak[i] += MaatregelOppervlak;
                            }
                            else
                            {
                                VariantenOppervlak[i] += Oppervlak;
                            }
                        }
                    }

                    List<String> Directories = new List<string> { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

                    // The first mismatch asks once and ends the loop, whatever the answer.
                    for (Int32 i = 0; i < VariantenOppervlak.Length; i++)
                    {
                        if (VariantenOppervlak[i].Equals(TotaalOppervlak).Equals(false))
                        {
                            MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "Het perceeloppervlak in " + Directories[i + 1] + " komt niet overeen met de uitgangssituatie." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                            if (Antwoord.Equals(MessageDialogResult.Negative))
                            {
                                Doorgaan = false;
                            }

                            break;
                        }
                    }

                    if (Doorgaan)
                    {
                        //  Controleren of er al resultaten zijn
                        if (BuienResultaten)
                        {
                            // Scenarios with stored shower results are struck from the extra list;
                            // anything left true makes Aanvullend true.
                            Int32 Counter = 0;

                            foreach (Boolean Variant in VariantenBuiResultaten)
                            {
                                if (Variant)
                                {
                                    AanvullendVariantenRekenen[Counter] = false;
                                }

                                Counter++;
                            }

                            if (AanvullendVariantenRekenen.Where(Parameter => Parameter).Count() > 0)
                            {
                                Aanvullend = true;
                            }

                            // Asked whenever shower results exist; "Nee" leaves them untouched and
                            // starts nothing.
                            MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "U staat op het punt een buien simulatie te starten terwijl er al resultaten zijn." + Environment.NewLine + Environment.NewLine + "Wilt u toch doorgaan?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                            if (Antwoord.Equals(MessageDialogResult.Negative))
                            {
                                Doorgaan = false;
                            }
                        }

                        if (Doorgaan)
                        {
                            if (Aanvullend)
                            {
                                // At least one entry is true here, so trimming the final ", " is
                                // always possible.
                                String AanvullendString = string.Empty;
                                Int32 Counter = 0;

                                foreach (Boolean Variant in AanvullendVariantenRekenen)
                                {
                                    if (Variant)
                                    {
                                        AanvullendString += Directories[Counter] + ", ";
                                    }

                                    Counter++;
                                }

                                MessageDialogResult Antwoord = await MahApps.Metro.Controls.Dialogs.DialogManager.ShowMessageAsync(this, "REKENMODEL", "Wilt u alleen aanvullende simulaties (" + AanvullendString.Substring(0, AanvullendString.Length - 2) + ") uitvoeren?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ConfigureAwait(true);

                                if (Antwoord.Equals(MessageDialogResult.Affirmative))
                                {
                                    VariantenRekenen = AanvullendVariantenRekenen;
                                }
                            }

                            // Shower flag on and series flag off; both are cleared again in
                            // RekenThreadCompleet.
                            ViewModel.BuiParameters[2].Bool = true;
                            ViewModel.ReeksParameters[0].Bool = false;

                            VoortgangsDialoog = await ShowProgressMessage("REKENMODEL", "Bezig met het simuleren." + Environment.NewLine + Environment.NewLine + Environment.NewLine + Environment.NewLine, MessageDialogStyle.Affirmative);

                            // Counts started shower runs in the application settings.
                            Perceel.Properties.Settings.Default.AantalBuien += 1;

                            //  Thread maken waarin gerekend gaat worden
                            BackgroundWorker Thread = new BackgroundWorker { WorkerReportsProgress = false };
                            // Same worker setup as the series run, with the same work and
                            // completion handlers.
                            Thread.DoWork += new DoWorkEventHandler(Rekenen);
                            Thread.RunWorkerCompleted += new RunWorkerCompletedEventHandler(RekenThreadCompleet);
                            Thread.RunWorkerAsync();
                        }
                    }
                }
            }
            else
            {
                ShowMessage("FOUT", FoutMelding).ConfigureAwait(false);
            }
        }

        //  Thread is afgerond
        private async void RekenThreadCompleet(Object sender, RunWorkerCompletedEventArgs e)
        {
            //  Rekenen afsluiten
            ViewModel.ReeksParameters[0].Bool = false;
            // Both flags are cleared whichever kind of run ended, and before the dialog closes.
            ViewModel.BuiParameters[2].Bool = false;

            //  MessageBox om te melden dat rekenen is afgerond
            if (VoortgangsDialoog != null)
            {
                // The null check covers a completion with no dialog assigned. A worker that threw
                // reaches this handler with e.Error set, and the message below reports it.
                await VoortgangsDialoog.CloseAsync();
            }

            // A run that failed is reported as such, with the error.
            ShowMessage("REKENMODEL", e.Error == null ? "Berekening voltooid." : "Berekening mislukt." + Environment.NewLine + Environment.NewLine + e.Error.Message).ConfigureAwait(false);
        }

        /// <summary>
        /// Redraws every result view for the current time step: first the tabs that have content,
        /// then the result tables, then the cross-section. Each tab that has content must hold a
        /// ResultaatTab, because of the cast.
        /// </summary>
        private void TijdstipAanpassen(object sender, EventArgs e)
        {
            foreach (TabItem TabPage in FunctionerenControl.Items)
            {
                //  Niet alle tabbladen hebben content
                if (TabPage.Content != null)
                {
                    ((ResultaatTab)TabPage.Content).Tekenen();
                }
            }

            ResultaatTabellenUpdaten();

            if (Doorsnede != null)
            {
                // The cross-section fill is drawn only when its rainfall is above zero; with zero
                // the drawing is left as it was.
                if (Doorsnede.Resultaat.Neerslag > 0)
                {
                    Doorsnede.VullingTekenen();
                }
            }
        }

        /// <summary>
        /// Shortcuts are skipped while a TextBox has focus, so typed P, Tab, Escape and Space reach
        /// the box.
        /// </summary>
        private void Hotkeys(object sender, KeyEventArgs e)
        {
            if ((Keyboard.FocusedElement is TextBox).Equals(false))
            {
                //  Foto maken
                if (e.Key.Equals(Key.P))
                {
                    // P alone does nothing; with either Ctrl key it opens the screenshot prompt.
                    // The key is not marked handled, and the switch below still runs.
                    if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
                    {
                        ScreenshotMaken(this, new RoutedEventArgs());
                    }
                }

                // Tab and Escape set the shared time step directly, and Space toggles the
                // animation. Marking each one handled stops the key's normal processing further
                // along the route.
                switch (e.Key)
                {
                    //  Naar tijdstip 60
                    case Key.Tab:
                        ViewModel.Instellingen.Tijdstip = 60;
                        e.Handled = true;
                        break;

                    //  Terug naar het begin
                    case Key.Escape:
                        ViewModel.Instellingen.Tijdstip = 0;
                        e.Handled = true;
                        break;

                    //  Animatie starten
                    case Key.Space:
                        AnimatieStarten();
                        e.Handled = true;
                        break;
                }
            }
        }

        private void ScreenshotMaken(object sender, RoutedEventArgs e)
        {
            // Cancelling gives a null result, and input that is not a number gives 0. Both are
            // ignored, as is a factor above the 10 the prompt mentions. A failed save is shown.
            MahApps.Metro.Controls.Dialogs.DialogManager.ShowInputAsync(this, "SCHERMDUMP MAKEN", "Geef een resolutie factor op (1-10).").ContinueWith(Parameter =>
            {
                if (Parameter.Result != null)
                {
                    Int32 Factor;
                    // Parsed with the current culture as a whole number; negative values fail the
                    // range check as well.
                    Int32.TryParse(Parameter.Result, out Factor);

                    if (Factor > 0 && Factor <= 10)
                    {
                        // The continuation can run off the UI thread, but the window must be
                        // rendered on it, so Screenshot runs through Dispatcher.Invoke and its
                        // exception is turned into a message there.
                        Dispatcher.Invoke(() =>
                        {
                            try { Screenshot(Factor); }
                            catch (Exception Fout) { ShowMessage("SCHERMDUMP MAKEN", Fout.Message).ConfigureAwait(false); }
                        });
                    }
                }
            });
        }

        /// <summary>
        /// Renders the whole window to a PNG named after the current time to the second. The file
        /// goes in a _screenshots folder under the projects directory, and that folder is created
        /// on first use.
        /// </summary>
        private void Screenshot(Int32 Factor)
        {
            String ScreenshotDirectory = System.IO.Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "_screenshots");
            String ScreenshotPad = System.IO.Path.Combine(ScreenshotDirectory, DateTime.Now.ToString("yyyyMMdd HHmmss") + ".png");

            if (Directory.Exists(ScreenshotDirectory).Equals(false))
            {
                Directory.CreateDirectory(ScreenshotDirectory);
            }

            // Pixel size and DPI both scale with the factor, so the image keeps the layout at
            // finer detail: a 1200 by 800 window at factor 2 gives 2400 by 1600 pixels at 192 dpi.
            // Width and Height are cast before multiplying, so fractions are dropped.
            RenderTargetBitmap TargetBitmap = new RenderTargetBitmap((Int32)Width * Factor, (Int32)Height * Factor, 96 * Factor, 96 * Factor, PixelFormats.Pbgra32);
            TargetBitmap.Render(this);

            PngBitmapEncoder TargetEncoder = new PngBitmapEncoder();
            TargetEncoder.Frames.Add(BitmapFrame.Create(TargetBitmap));

            // File.Create replaces a file of the same name, and the using block closes the stream
            // even when saving throws.
            using (Stream TargetStream = File.Create(ScreenshotPad))
            {
                TargetEncoder.Save(TargetStream);
            }
        }

        /// <summary>
        /// Toggles the animation: when stopped, a new timer starts from the current step, and when
        /// running, the timer is stopped and the step stays put. Stopwatch must already hold a
        /// timer, since Enabled is read before one is created here.
        /// </summary>
        public void AnimatieStarten()
        {
            if (Stopwatch.Enabled.Equals(false))
            {
                Int32 MaximaleDuur;
                // Current culture and whole-number parsing: a blank or decimal duration gives 0.
                Int32.TryParse(ViewModel.BuiParameters[1].Double, out MaximaleDuur);

                // At the last step the animation rewinds to 0, so starting again replays the
                // shower instead of stopping on the first tick.
                if (ViewModel.Instellingen.Tijdstip.Equals(MaximaleDuur))
                {
                    ViewModel.Instellingen.Tijdstip = 0;
                }

                // A new timer each start, firing every 30 ms and advancing one step per tick, so
                // 120 steps take at least 3.6 seconds.
                Stopwatch = new System.Timers.Timer();
                Stopwatch.Elapsed += StopwatchTick;
                Stopwatch.Interval = 30;
                Stopwatch.Start();
            }
            else
            {
                Stopwatch.Stop();
            }
        }

        /// <summary>
        /// A System.Timers.Timer raises this on a pool thread, so Tijdstip is written from there,
        /// not from the UI thread.
        /// </summary>
        private void StopwatchTick(Object sender, System.Timers.ElapsedEventArgs e)
        {
            Int32 MaximaleDuur;
            Int32.TryParse(ViewModel.BuiParameters[1].Double, out MaximaleDuur);

            Int32 Tijdstip = ViewModel.Instellingen.Tijdstip;
            Tijdstip++;

            // Example: with a duration of 120 and Tijdstip 120, the step becomes 121, is clamped
            // back to 120 and the timer stops, so the last step stays shown. An unparsable
            // duration gives 0 and stops the animation at 0 on the first tick.
            if (Tijdstip > MaximaleDuur)
            {
                Tijdstip = MaximaleDuur;
                Stopwatch.Stop();
            }
            ViewModel.Instellingen.Tijdstip = Tijdstip;
        }

        /// <summary>
        /// Keeps the time step within a shortened duration: at step 90, a new duration of 60 pulls
        /// it back to 60. Control then passes to SimulatieWijziging.
        /// </summary>
        private void SimulatieDuurAanpassen(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            Int32 MaximaleDuur;
            Int32.TryParse(ViewModel.BuiParameters[1].Double, out MaximaleDuur);

            if (ViewModel.Instellingen.Tijdstip > MaximaleDuur)
            {
                ViewModel.Instellingen.Tijdstip = MaximaleDuur;
            }

            SimulatieWijziging(sender, e);
        }

        /// <summary>
        /// These dates are nullable, and a comparison with a null date is false, so an empty date
        /// is left as it is. Clamping happens before SimulatieWijziging, so that call sees the
        /// bounded dates.
        /// </summary>
        private void SimulatieDatumAanpassen(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //  Begindatum niet voor 1 januari 1955
            if (ViewModel.ReeksParameters[3].DateTime < new System.DateTime(1955, 1, 1))
            {
                ViewModel.ReeksParameters[3].DateTime = new System.DateTime(1955, 1, 1);
            }

            //  Einddatum niet na 31 december 1979
            if (ViewModel.ReeksParameters[4].DateTime > new System.DateTime(1979, 12, 31))
            {
                ViewModel.ReeksParameters[4].DateTime = new System.DateTime(1979, 12, 31);
            }

            SimulatieWijziging(sender, e);
        }

        private void Animatie(object sender, RoutedEventArgs e)
        {
            // Button route to the same toggle the Space key uses.
            AnimatieStarten();
        }

        //  Verouderde resultaten verwijderen bij openen van functioneren of rapport
        private void MenuWijzigen(object sender, SelectionChangedEventArgs e)
        {
            // Results are removed and charts redrawn only when the Functioneren or Rapport page is
            // entered while either kind of result is marked outdated. Other pages and an empty
            // selection do nothing.
            if (Menu.SelectedItem != null)
            {
                if (Menu.SelectedItem.Equals(Functioneren) || Menu.SelectedItem.Equals(Rapport))
                {
                    if (ReeksenOud || BuienOud)
                    {
                        ResultatenVerwijderen();
                        GrafiekenTekenen();
                    }
                }
            }
        }

        //  Bij aanpassen grondsoort moeten de opties worden aangepast en er moet een nieuwe simulatie worden gestart
        private void GrondsoortWijzigen(object sender, EventArgs e)
        {
            // SimulatieWijziging runs first, then OptieWijzigen, with the same sender and
            // arguments.
            SimulatieWijziging(sender, e);
            OptieWijzigen(sender, e);
        }

        //  Bij overloopleiding schakelen moet ook het bijbehorende onderwaterelement worden geschakeld en er moet een nieuwe simulatie worden gestart
        private void OverloopleidingSchakelen(object sender, EventArgs e)
        {
            SimulatieWijziging(sender, e);
            // The linked underwater element is fixed at index 1 of OnderwaterElementen.
            ElementSchakelen(sender, e, ViewModel.OnderwaterElementen[1]);
        }

        //  Kaart tonen indien er wel coordinaten zijn
        private void CoordinatenWijzigen(object sender, TextChangedEventArgs e)
        {
            // Index 8 is read as latitude and index 9 as longitude; the report map appears only
            // when both are non-blank.
            if (string.IsNullOrWhiteSpace(ViewModel.Administratie[8].Double).Equals(false) && string.IsNullOrWhiteSpace(ViewModel.Administratie[9].Double).Equals(false))
            {
                RapportKaartContent.Visibility = Visibility.Visible;
                RapportKaartLeeg.Visibility = Visibility.Collapsed;

                // Invariant culture makes the dot the decimal separator; text that does not parse
                // gives 0 for that coordinate, and the map still appears.
                Double.TryParse(ViewModel.Administratie[8].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double Breedtegraad);
                Double.TryParse(ViewModel.Administratie[9].Double, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out Double Lengtegraad);

                Location Locatie = new Location() { Latitude = Breedtegraad, Longitude = Lengtegraad };
                // The editing map and the report map always get the same centre and zoom; level 18
                // zooms in close on the point.
                ViewModel.Instellingen.Kaart.Center = Locatie;
                ViewModel.Instellingen.Kaart.ZoomLevel = 18;
                ViewModel.Instellingen.RapportageKaart.Center = Locatie;
                ViewModel.Instellingen.RapportageKaart.ZoomLevel = 18;
            }
            else
            {
                RapportKaartContent.Visibility = Visibility.Collapsed;
                RapportKaartLeeg.Visibility = Visibility.Visible;

                // Without both coordinates, both maps fall back to a fixed centre at the wider
                // zoom 8, and the report shows its empty placeholder instead of the map.
                Location Locatie = new Location() { Latitude = 52.092876, Longitude = 5.10448 };
                ViewModel.Instellingen.Kaart.Center = Locatie;
                ViewModel.Instellingen.Kaart.ZoomLevel = 8;
                ViewModel.Instellingen.RapportageKaart.Center = Locatie;
                ViewModel.Instellingen.RapportageKaart.ZoomLevel = 8;
            }
        }
    }
}
