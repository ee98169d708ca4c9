/*
 * Collects animation export settings in a dialog: a file name and five whole-number fields held as
 * strings, with defaults set in the constructor. Exporteren sets DialogResult to true only when
 * every field is filled in and each number reads back as a plain integer. Otherwise it shows a
 * message through ShowMessage and leaves the dialog open. Annuleren closes it with false.
 */
using MahApps.Metro.Controls.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Perceel
{
    public partial class Animatie
    {
        public Animatie(int SimulatieDuur)
        {
            // The defaults are assigned before InitializeComponent, so they are in place when the
            // XAML loads. These are plain auto-properties that raise no change notification.
            Tijdstip = 0.ToString();
            Duur = SimulatieDuur.ToString();
            TijdstapBui = 2.ToString();
            Tijdstap = 5.ToString();
            Snelheid = 50.ToString();
            InitializeComponent();
        }

        public string Bestand { get; set; }
        public string Tijdstip { get; set; }
        public string Duur { get; set; }
        public string TijdstapBui { get; set; }
        public string Tijdstap { get; set; }
        public string Snelheid { get; set; }

        private void Exporteren(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(Bestand) &&
                !string.IsNullOrWhiteSpace(Tijdstip) &&
                !string.IsNullOrWhiteSpace(Duur) &&
                !string.IsNullOrWhiteSpace(TijdstapBui) &&
                !string.IsNullOrWhiteSpace(Tijdstap) &&
                !string.IsNullOrWhiteSpace(Snelheid))
            {
                int TijdstipGetal;
                int.TryParse(Tijdstip, out TijdstipGetal);
                int DuurGetal;
                int.TryParse(Duur, out DuurGetal);
                int TijdstapBuiGetal;
                int.TryParse(TijdstapBui, out TijdstapBuiGetal);
                int TijdstapGetal;
                int.TryParse(Tijdstap, out TijdstapGetal);
                int SnelheidGetal;
                int.TryParse(Snelheid, out SnelheidGetal);

                // Round-trip check: TryParse leaves 0 on failure, and the number printed again
                // must match the text exactly. So "12" passes while "012", " 12", "+12" or "abc"
                // are rejected, and negatives such as "-3" still pass.
                if (TijdstipGetal.ToString().Equals(Tijdstip) &&
                    DuurGetal.ToString().Equals(Duur) &&
                    TijdstapBuiGetal.ToString().Equals(TijdstapBui) &&
                    TijdstapGetal.ToString().Equals(Tijdstap) &&
                    SnelheidGetal.ToString().Equals(Snelheid))
                {
                    DialogResult = true;
                }
                else
                {
                    // The returned task is not awaited, so the handler returns while the message
                    // is still open.
                    ShowMessage("ANIMATIE", "Vul hele getallen in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
                }
            }
            else
            {
                ShowMessage("ANIMATIE", "Vul alle gegevens in.", MessageDialogStyle.Affirmative).ConfigureAwait(false);
            }
        }

        private void Annuleren(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        public async Task<MessageDialogResult> ShowMessage(string title, string message, MessageDialogStyle dialogStyle)
        {
            // The scheme is written into the window's own MetroDialogOptions, so it carries over
            // to later dialogs that use them.
            MetroDialogOptions.ColorScheme = MetroDialogColorScheme.Theme;
            return await DialogManager.ShowMessageAsync(this, title, message, dialogStyle, MetroDialogOptions);
        }
    }
}
