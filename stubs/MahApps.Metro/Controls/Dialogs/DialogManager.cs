// Stands in for MahApps.Metro.Controls.Dialogs.DialogManager (MahApps.Metro 1.x): message, input,
// login and progress dialogs shown inside a MetroWindow. The task completes on the window's
// thread when the user answers; several dialogs may be open at once, the newest on top.
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace MahApps.Metro.Controls.Dialogs
{
    public static class DialogManager
    {
        public static Task<MessageDialogResult> ShowMessageAsync(this MetroWindow window, string title, string message, MessageDialogStyle style = MessageDialogStyle.Affirmative, MetroDialogSettings settings = null)
        {
            if (!window.Dispatcher.CheckAccess())
            {
                return window.Dispatcher.Invoke(() => ShowMessageAsync(window, title, message, style, settings));
            }
            settings = settings ?? new MetroDialogSettings();
            var Uitkomst = new TaskCompletionSource<MessageDialogResult>();
            var Vlak = new DialogVlak(title, message, settings);
            Action<MessageDialogResult> Kiezen = Keuze =>
            {
                window.DialoogSluiten(Vlak);
                Uitkomst.TrySetResult(Keuze);
            };
            Button Ja = Vlak.Knop(settings.AffirmativeButtonText, () => Kiezen(MessageDialogResult.Affirmative));
            if (style == MessageDialogStyle.AffirmativeAndNegative)
            {
                Vlak.Knop(settings.NegativeButtonText, () => Kiezen(MessageDialogResult.Negative));
                Vlak.Annuleren = () => Kiezen(MessageDialogResult.Negative);
            }
            Vlak.FocusOp(Ja);
            window.DialoogTonen(Vlak);
            return Uitkomst.Task;
        }

        /// <summary>
        /// The text typed, or null when the dialog is cancelled.
        /// </summary>
        public static Task<string> ShowInputAsync(this MetroWindow window, string title, string message, MetroDialogSettings settings = null)
        {
            if (!window.Dispatcher.CheckAccess())
            {
                return window.Dispatcher.Invoke(() => ShowInputAsync(window, title, message, settings));
            }
            settings = settings ?? new MetroDialogSettings();
            var Uitkomst = new TaskCompletionSource<string>();
            var Vlak = new DialogVlak(title, message, settings);
            var Invoer = new TextBox() { Text = settings.DefaultText, FontSize = 15 };
            Vlak.Toevoegen(Invoer);
            Action<string> Kiezen = Tekst =>
            {
                window.DialoogSluiten(Vlak);
                Uitkomst.TrySetResult(Tekst);
            };
            Vlak.Knop(settings.AffirmativeButtonText, () => Kiezen(Invoer.Text));
            Vlak.Knop(settings.NegativeButtonText, () => Kiezen(null));
            Vlak.Annuleren = () => Kiezen(null);
            Vlak.FocusOp(Invoer);
            window.DialoogTonen(Vlak);
            return Uitkomst.Task;
        }

        /// <summary>
        /// The password typed, or null when the dialog is cancelled. Perceel always hides the user
        /// name (ShouldHideUsername), so only the password field is shown.
        /// </summary>
        public static Task<LoginDialogData> ShowLoginAsync(this MetroWindow window, string title, string message, LoginDialogSettings settings = null)
        {
            if (!window.Dispatcher.CheckAccess())
            {
                return window.Dispatcher.Invoke(() => ShowLoginAsync(window, title, message, settings));
            }
            settings = settings ?? new LoginDialogSettings();
            var Uitkomst = new TaskCompletionSource<LoginDialogData>();
            var Vlak = new DialogVlak(title, message, settings);
            var Wachtwoord = new PasswordBox() { FontSize = 15 };
            Vlak.Toevoegen(Wachtwoord);
            Action<LoginDialogData> Kiezen = Gegevens =>
            {
                window.DialoogSluiten(Vlak);
                Uitkomst.TrySetResult(Gegevens);
            };
            Vlak.Knop(settings.AffirmativeButtonText, () => Kiezen(new LoginDialogData() { Password = Wachtwoord.Password }));
            Vlak.Knop(settings.NegativeButtonText, () => Kiezen(null));
            Vlak.Annuleren = () => Kiezen(null);
            Vlak.FocusOp(Wachtwoord);
            window.DialoogTonen(Vlak);
            return Uitkomst.Task;
        }

        /// <summary>
        /// Shows a progress dialog without buttons; the controller updates and closes it. The
        /// task is already complete when this returns on the window's thread.
        /// </summary>
        public static Task<ProgressDialogController> ShowProgressAsync(this MetroWindow window, string title, string message, bool isCancelable = false, MetroDialogSettings settings = null)
        {
            if (!window.Dispatcher.CheckAccess())
            {
                return window.Dispatcher.Invoke(() => ShowProgressAsync(window, title, message, isCancelable, settings));
            }
            var Vlak = new DialogVlak(title, message, settings ?? new MetroDialogSettings());
            // Indeterminate until the first SetProgress.
            var Balk = new ProgressBar() { Minimum = 0, Maximum = 1, Height = 6, IsIndeterminate = true };
            Vlak.Toevoegen(Balk);
            window.DialoogTonen(Vlak);
            return Task.FromResult(new ProgressDialogController(window, Vlak, Vlak.Bericht, Balk));
        }
    }
}
