// Stands in for MahApps.Metro.Controls.Dialogs.ProgressDialogController (MahApps.Metro 1.x):
// updates and closes an open progress dialog; may be called from any thread.
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public class ProgressDialogController
    {
        private readonly MetroWindow Venster;
        private readonly DialogVlak Vlak;
        private readonly TextBlock Bericht;
        private readonly ProgressBar Balk;

        internal ProgressDialogController(MetroWindow venster, DialogVlak vlak, TextBlock bericht, ProgressBar balk)
        {
            Venster = venster;
            Vlak = vlak;
            Bericht = bericht;
            Balk = balk;
        }

        /// <summary>
        /// The progress as a fraction, 0 to 1.
        /// </summary>
        public void SetProgress(double value)
        {
            Uitvoeren(() =>
            {
                Balk.IsIndeterminate = false;
                Balk.Value = value;
            });
        }

        public void SetMessage(string message)
        {
            Uitvoeren(() => Bericht.Text = message);
        }

        public Task CloseAsync()
        {
            if (Venster.Dispatcher.CheckAccess())
            {
                Venster.DialoogSluiten(Vlak);
                return Task.FromResult(true);
            }
            return Venster.Dispatcher.InvokeAsync(() => Venster.DialoogSluiten(Vlak)).Task;
        }

        // Queued on the window's thread, so a worker thread never waits for the UI.
        private void Uitvoeren(Action actie)
        {
            if (Venster.Dispatcher.CheckAccess())
            {
                actie();
            }
            else
            {
                Venster.Dispatcher.BeginInvoke(actie);
            }
        }
    }
}
