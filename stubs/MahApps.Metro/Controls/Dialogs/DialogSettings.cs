// Stands in for the dialog settings and results of MahApps.Metro.Controls.Dialogs
// (MahApps.Metro 1.x): MetroDialogSettings, LoginDialogSettings, LoginDialogData and the enums.
namespace MahApps.Metro.Controls.Dialogs
{
    public enum MessageDialogStyle
    {
        Affirmative,
        AffirmativeAndNegative
    }

    public enum MessageDialogResult
    {
        Negative,
        Affirmative
    }

    public enum MetroDialogColorScheme
    {
        Theme,
        Accented
    }

    public class MetroDialogSettings
    {
        public MetroDialogSettings()
        {
            AffirmativeButtonText = "OK";
            NegativeButtonText = "Cancel";
            DefaultText = "";
            ColorScheme = MetroDialogColorScheme.Theme;
        }

        public string AffirmativeButtonText { get; set; }

        public string NegativeButtonText { get; set; }

        public string DefaultText { get; set; }

        public MetroDialogColorScheme ColorScheme { get; set; }
    }

    public class LoginDialogSettings : MetroDialogSettings
    {
        public LoginDialogSettings()
        {
            AffirmativeButtonText = "Login";
        }

        public bool ShouldHideUsername { get; set; }
    }

    /// <summary>
    /// This stub holds only the password; the MahApps.Metro LoginDialogData also carries a
    /// Username.
    /// </summary>
    public class LoginDialogData
    {
        public string Password { get; internal set; }
    }
}
