namespace Perceel
{
    /// <summary>
    /// The user record exchanged with the licence service (api/auth). A value type: offline the
    /// service never fills MainWindow.Gebruiker, and OpenPerceeltool still reads its Inactief and
    /// AccountNiveau.
    /// </summary>
    public struct Gebruiker
    {
        public int? ID { get; set; }

        public int AccountNiveau { get; set; }

        public string Email { get; set; }

        public string PID { get; set; }

        public string VersieHuidig { get; set; }

        public string IV { get; set; }

        public int? TOS { get; set; }

        public int Inactief { get; set; }
    }

    /// <summary>
    /// The latest version as the service reports it (api/version). Status 0 is an optional update.
    /// </summary>
    public class Versie
    {
        public string Nummer { get; set; }

        public int Status { get; set; }
    }

    /// <summary>
    /// A mail the service sends on the program's behalf (api/mail).
    /// </summary>
    public class Mail
    {
        public string Aan { get; set; }

        public string Onderwerp { get; set; }

        public string Bericht { get; set; }
    }
}
