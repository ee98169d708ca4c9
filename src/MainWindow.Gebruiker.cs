/*
 * Gates access to the main window behind an account check, and keeps the state of measures,
 * variants and destinations consistent while the user edits. ControleerGebruiker probes
 * connectivity, reads version and account data from a JSON service, and then either opens the
 * tool, confirms a new location or a new user with an emailed code from VerificatieCodeAanmaken,
 * or falls back to the last sync date when offline. NieuweGebruiker and StandaloneVerificatie are
 * other ways in: the first loops back into the check, the second opens the tool directly. The
 * change handlers share OpenenOverride, Resultaten and VariantenOud to mark simulations as stale.
 */
using System;
using System.Linq;
using System.Windows;
using MahApps.Metro.Controls;
using System.Net;
using System.Net.Mail;
using System.IO;
using Perceel.Properties;
using System.Net.Http;
using System.Net.Http.Headers;
using Microsoft.Maps.MapControl.WPF;
using MahApps.Metro.Controls.Dialogs;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using MahApps.Metro;
using System.Xaml;
using System.Windows.Markup;
using System.Xml.Schema;
using System.Dynamic;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// For each visible element, copies the on/off state of every drain (Afvoer) and overflow
        /// (Overloop) destination onto the element's own destination list, so that list matches the
        /// destination elements themselves.
        /// </summary>
        private void BestemmingenControleren()
        {

            // Every visible element is checked against every element in Elementen, itself
            // included, so the work grows with the square of the number of elements.
            foreach (Element Element in ViewModel.Elementen.Where(Parameter => Parameter.Zichtbaar))
            {

                foreach (Element BestemmingElement in ViewModel.Elementen)
                {
                    // Destinations are stored as positions in Elementen, and IndexOf turns the
                    // current candidate back into its position. For example, if AfvoerBestemmingen
                    // holds 2, only Elementen[2] is copied over.
                    if (Element.Groep.Afvoer && Element.AfvoerBestemmingen != null)
                    {
                        if (Element.AfvoerBestemmingen.Contains(ViewModel.Elementen.IndexOf(BestemmingElement)))
                        {
                            // The matching destination entry is found by Omschrijving, and only
                            // the first match is updated. An entry with that description must
                            // exist in AfvoerElementen, because FirstOrDefault is dereferenced
                            // directly.
                            Element.AfvoerElementen.Where(Parameter => Parameter.Omschrijving.Equals(BestemmingElement.Omschrijving)).FirstOrDefault().Actief = BestemmingElement.Actief;

                            // Maatregelen[0] serves as the on/off measure. When it is inactive,
                            // the destination's plain Actief also drives ActiefMaatregel.
                            // Otherwise the measure's first value decides, and that Bool must be
                            // non-null for .Value.
                            if (!BestemmingElement.Maatregelen[0].Actief)
                            {
                                Element.AfvoerElementen.Where(Parameter => Parameter.Omschrijving.Equals(BestemmingElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = BestemmingElement.Actief;
                            }
                            else
                            {
                                Element.AfvoerElementen.Where(Parameter => Parameter.Omschrijving.Equals(BestemmingElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = BestemmingElement.Maatregelen[0].Waarden[0].Bool.Value;
                            }
                        }
                    }

                    // Same copy as the drain branch, but for overflow destinations, using
                    // OverloopBestemmingen and OverloopElementen.
                    if (Element.Groep.Overloop && Element.OverloopBestemmingen != null)
                    {
                        if (Element.OverloopBestemmingen.Contains(ViewModel.Elementen.IndexOf(BestemmingElement)))
                        {
                            Element.OverloopElementen.Where(Parameter => Parameter.Omschrijving.Equals(BestemmingElement.Omschrijving)).FirstOrDefault().Actief = BestemmingElement.Actief;

                            if (!BestemmingElement.Maatregelen[0].Actief)
                            {
                                Element.OverloopElementen.Where(Parameter => Parameter.Omschrijving.Equals(BestemmingElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = BestemmingElement.Actief;
                            }
                            else
                            {
                                Element.OverloopElementen.Where(Parameter => Parameter.Omschrijving.Equals(BestemmingElement.Omschrijving)).FirstOrDefault().ActiefMaatregel = BestemmingElement.Maatregelen[0].Waarden[0].Bool.Value;
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Offline entry with a local password. Each wrong answer raises StandaloneGeweigerdAantal
        /// and asks again, until the counter reaches 3 and no prompt is shown.
        /// </summary>
        private async void StandaloneVerificatie()
        {
            if (StandaloneGeweigerdAantal < 3)
            {
                LoginDialogData LoginDialoog = await this.ShowLogin("STANDALONE LOGIN", "Vul het standalone wachtwoord in.");

                // A null dialog result ends the method without counting a failed attempt.
                if (LoginDialoog != null)
                {
                    if (LoginDialoog.Password.Equals(StandaloneCode))
                    {
                        // Creates a local user with ID 0 and AccountNiveau 10 without contacting
                        // the service. The current Online flag decides which welcome status
                        // OpenPerceeltool shows.
                        Gebruiker = new Gebruiker() { ID = 0, AccountNiveau = 10 };
                        OpenPerceeltool(Online);
                    }
                    else
                    {

                        // The error message is awaited first so the next login prompt does not
                        // stack on top of it. The recursive call then starts a fresh attempt with
                        // the raised counter.
                        await this.ShowMessage("STANDALONE LOGIN", "Onjuist wachtwoord.").ConfigureAwait(true);
                        StandaloneGeweigerdAantal++;
                        StandaloneVerificatie();
                    }
                }
            }
        }


        /// <summary>
        /// Asks for an email address, with the stored PID shown in the prompt text, and starts the
        /// account check again with it. Wrong verification codes route back here, so this is the
        /// retry loop of ControleerGebruiker.
        /// </summary>
        void NieuweGebruiker()
        {

            this.ShowInputAsync("NIEUWE GEBRUIKER", "Geef uw email adres op. (" + Settings.Default.GebruikerPID+ ")").ContinueWith(Parameter =>
            {
                // IsNullOrWhiteSpace also covers a cancelled dialog, so empty or cancelled input
                // ends the flow without a new check.
                if (!String.IsNullOrWhiteSpace(Parameter.Result))
                {
                    // ContinueWith does not guarantee the UI thread. Saving the settings and
                    // restarting the check, which touches dialogs and controls, therefore goes
                    // through Dispatcher.Invoke.
                    Dispatcher.Invoke(new Action(() =>
                    {
                        // Stored in lower case, so the address sent to the service and shown in
                        // later dialogs is always the lowercase form.
                        Settings.Default.GebruikerEmail = Parameter.Result.ToLower();
                        Settings.Default.Save();
                        ControleerGebruiker();
                    }));

                }
            }).ConfigureAwait(true);
        }


        /// <summary>
        /// Decides whether and how the tool opens. The online path asks the service about version
        /// and account, the verification branches mail a code and compare the user's input, and the
        /// offline path opens only within the sync grace period.
        /// </summary>
        private async void ControleerGebruiker()
        {
            try
            {
                // Connectivity is judged only by whether a read stream to a public website can be
                // opened. The stream is disposed at once, and any exception counts as offline.
                using (var Client = new WebClient())
                using (Client.OpenRead("http://www.google.com"))
                {
                    Online = true;
                }
            }

            catch
            {
                Online = false;
            }

            if (Online)
            {
                // The progress dialog is kept in VoortgangsDialoog and closed only after the
                // account request has returned.
                VoortgangsDialoog = await ShowProgressMessageAlt("GEBRUIKER LOGIN", "Bezig met het ophalen van uw accountgegevens.");

                try
                {
                    // Versienummer APP en API controleren.

                    var API = new HttpClient();
                    // A new HttpClient is built per call, with a JSON-only Accept header.
                    // SessiesUploaden repeats the same setup.
                    API.BaseAddress = new Uri("http://service-api.example/");
                    API.DefaultRequestHeaders.Accept.Clear();
                    API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                    var VersieResponse = await API.GetAsync("api/version");
                    // A failed version request is ignored, and the account check continues
                    // regardless.
                    if (VersieResponse.IsSuccessStatusCode)
                    {
                        var VersieModel = await VersieResponse.Content.ReadAsAsync<Versie>();

                        // Any difference from the local version counts, not only a newer one.
                        // Status 0 shows an orange notice and every other status a red one. Either
                        // way VersieBericht is hidden.
                        if (!VersieModel.Nummer.Equals(ViewModel.Instellingen.VersieNummer))
                        {
                            if (VersieModel.Status.Equals(0))
                            {
                                UpdateBericht.Content = "UPDATE BESCHIKBAAR";
                                UpdateBericht.Foreground = Brushes.Orange;
                            }
                            else
                            {
                                UpdateBericht.Content = "BELANGRIJKE UPDATE BESCHIKBAAR";
                                UpdateBericht.Foreground = Brushes.Red;
                            }

                            VersieBericht.Visibility = Visibility.Collapsed;
                        }
                    }

                    // Gebruiker informatie ophalen.  
                    var ControleerEmailAdres = new MailAddress(Settings.Default.GebruikerEmail);

                    // The MailAddress construction just above throws for an empty or malformed
                    // stored address. The outer catch turns that into Online = false, so the user
                    // ends up on the offline grace-period path. The local Gebruiker here is only
                    // the request body, not the field.
                    var Gebruiker = new Gebruiker { Email = Settings.Default.GebruikerEmail, PID = Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Instellingen.VersieNummer };
                    // On success the field this.Gebruiker is replaced by the service's record. On
                    // failure the field keeps whatever value it had before the call, and the ID
                    // test below reads that value.
                    var Response = await API.PutAsJsonAsync("api/auth/YOUR_API_KEY", Gebruiker);

                    if (Response.IsSuccessStatusCode)
                    {
                        this.Gebruiker = await Response.Content.ReadAsAsync<Gebruiker>();
                    }
                    
                    await VoortgangsDialoog.CloseAsync();
                    VoortgangsDialoog = null;

                    // A null ID means the service does not know this email address, which leads to
                    // the registration branch. A known user with a non-null TOS opens only when
                    // TOS is 1, and any other value locks the tool on the terms tab.
                    if (this.Gebruiker.ID != null)
                    {
                        if (this.Gebruiker.TOS != null)
                        {
                            if (this.Gebruiker.TOS.Equals(1))
                            {
                                OpenPerceeltool(true);
                            }
                            else
                            {
                                SluitPerceeltool();
                            }
                        }
                        else if (ToegangGeweigerdAantal < 3)
                        {
                            // Awaiting the ContinueWith task, not just the dialog, ensures the
                            // flag is set before it is tested below. Answering No clears and saves
                            // the stored email.
                            Boolean LocatieWijzigen = false;

                            // Nieuwe locatie bevestigingsdialoog.
                            await DialogManager.ShowMessageAsync(this, "NIEUWE LOCATIE", "Dit is een nieuwe locatie, wilt u deze locatie bevestigen?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings() { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ContinueWith(Parameter =>
                            {
                                if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                                {
                                    LocatieWijzigen = true;
                                }
                                else
                                {
                                    Settings.Default.GebruikerEmail = String.Empty;
                                    Settings.Default.Save();
                                }
                            });

                            if (LocatieWijzigen)
                            {
                                DateTime DatumNu = DateTime.Now;
                                // The same timestamp goes into both the mail and the input dialog,
                                // so the user can match the message to the request.
                                String VerificatieCode = VerificatieCodeAanmaken();

                                var Mail = new Mail()
                                {
                                    Aan = Settings.Default.GebruikerEmail,
                                    Onderwerp = "PerceelTool Verificatiecode",
                                    Bericht = "Vul de onderstaande verificatiecode in om de nieuwe locatie te bevestigen:" + Environment.NewLine + Environment.NewLine + VerificatieCode + Environment.NewLine + Environment.NewLine + "(" + DatumNu + ")"
                                };

                                // The mail is sent through the service, and its response is not
                                // checked before the code prompt appears.
                                await API.PutAsJsonAsync("api/mail/YOUR_API_KEY", Mail);

                                // ContinueWith with an async lambda yields a nested task. The
                                // await here waits only until the lambda reaches its dispatcher
                                // call, so the code comparison finishes later on the UI thread.
                                await DialogManager.ShowInputAsync(this, "NIEUWE LOCATIE", "Er is een verificatiecode verstuurd naar '" + Settings.Default.GebruikerEmail + "' om de nieuwe locatie te bevestigen." + Environment.NewLine + Environment.NewLine + "Datum: " + DatumNu).ContinueWith(async Parameter =>
                                {
                                    if (!String.IsNullOrWhiteSpace(Parameter.Result))
                                    {
                                        await Dispatcher.BeginInvoke(new Action(async () =>
                                        {
                                            // The trimmed input must equal the code exactly,
                                            // including case. For example, "a1b2c3d4" does not
                                            // match "A1B2C3D4". A mismatch raises
                                            // ToegangGeweigerdAantal and restarts through
                                            // NieuweGebruiker. Once the counter reaches 3, this
                                            // branch is skipped and the tool neither opens nor
                                            // locks.
                                            if (Parameter.Result.Trim().Equals(VerificatieCode))
                                            {
                                                // Sends back the IV from the earlier account
                                                // response together with email, PID and version. The
                                                // returned record replaces the field only on a
                                                // success status.
                                                var GebruikerUpdaten = new Gebruiker { Email = Settings.Default.GebruikerEmail, IV = this.Gebruiker.IV, PID = Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Instellingen.VersieNummer };
                                                var GebruikerResponse = await API.PutAsJsonAsync("api/authupdate/YOUR_API_KEY", GebruikerUpdaten);

                                                if (GebruikerResponse.IsSuccessStatusCode)
                                                {
                                                    var GebruikerGegevens = await GebruikerResponse.Content.ReadAsAsync<Gebruiker>();

                                                    this.Gebruiker = GebruikerGegevens;
                                                }

                                                // After the location is confirmed, the same TOS rule
                                                // applies as for a known location: 1 opens the tool
                                                // online, and anything else locks it on the terms
                                                // tab.
                                                if (this.Gebruiker.TOS.Equals(1))
                                                {
                                                    OpenPerceeltool(true);
                                                }
                                                else
                                                {
                                                    SluitPerceeltool();
                                                }

                                            }
                                            else
                                            {
                                                ToegangGeweigerdAantal++;
                                                NieuweGebruiker();
                                            }
                                        }));
                                    }
                                });
                            }
                        }
                    }
                    else
                    {
                        
                        // The version is stamped on the record returned for the unknown user, and
                        // that whole record is later posted to the registration endpoint.
                        this.Gebruiker.VersieHuidig = ViewModel.Instellingen.VersieNummer;
                       
                        Boolean GebruikerAanmaken = false;

                        // Nieuwe gebruiker aanmelden dialoog.
                       
                        await DialogManager.ShowMessageAsync(this, "NIEUWE GEBRUIKER", "U bent nog niet geregistreerd als PerceelTool gebruiker. Om toegang te krijg tot de software moet u zich registreren als gebruiker." + Environment.NewLine + Environment.NewLine + "Wilt u zich nu registreren?", MessageDialogStyle.AffirmativeAndNegative, new MetroDialogSettings() { AffirmativeButtonText = "Ja", NegativeButtonText = "Nee" }).ContinueWith(Parameter =>
                        {
                            if (Parameter.Result.Equals(MessageDialogResult.Affirmative))
                            {
                                GebruikerAanmaken = true;
                            }
                            else
                            {
                                Settings.Default.GebruikerEmail = String.Empty;
                                Settings.Default.Save();
                            }
                        });

                        // Set only by an affirmative answer in the awaited continuation above.
                        // Answering No clears the stored email, just as in the location branch.
                        if (GebruikerAanmaken)
                        {
                            DateTime DatumNu = DateTime.Now;
                            String VerificatieCode = VerificatieCodeAanmaken();

                            var Mail = new Mail()
                            {
                                Aan = Settings.Default.GebruikerEmail,
                                Onderwerp = "PerceelTool Verificatiecode",
                                Bericht = "Beste gebruiker," + Environment.NewLine + Environment.NewLine + "U heeft zich zojuist aangemeld als gebruiker van de PerceelTool. Uw gebruikersaccount is het mailadres waarop u dit bericht ontvangt." + Environment.NewLine + Environment.NewLine +"Vul de onderstaande verificatiecode in om u als nieuwe gebruiker te bevestigen:" + Environment.NewLine + Environment.NewLine + VerificatieCode + Environment.NewLine + Environment.NewLine + "(" + DatumNu + ")" + Environment.NewLine + Environment.NewLine + "Om de software te kunnen gebruiken dient u vervolgens akkoord te gaan met de privacyverklaring en de gebruikersovereenkomst." + Environment.NewLine + Environment.NewLine + "U kunt aanvinken of u in de toekomst mail van ons wenst te ontvangen." + Environment.NewLine + Environment.NewLine + "Vriendelijke groet," + Environment.NewLine + Environment.NewLine + "Jan de Vries\t\t\t\t Kees Bakker" + Environment.NewLine + "Stichting ALLARO\t\t\t\t\tDALVATEC"
                            };

                            await API.PutAsJsonAsync("api/mail/YOUR_API_KEY", Mail);

                            await DialogManager.ShowInputAsync(this, "NIEUWE GEBRUIKER", "Er is een verificatiecode verstuurd naar '" + Settings.Default.GebruikerEmail + "' om u als nieuwe gebruiker te bevestigen." + Environment.NewLine + Environment.NewLine + "Datum: " + DatumNu).ContinueWith(async Parameter =>
                            {
                                if (!String.IsNullOrWhiteSpace(Parameter.Result))
                                {
                                    await Dispatcher.BeginInvoke(new Action(async () =>
                                    {
                                        if (Parameter.Result.Trim().Equals(VerificatieCode))
                                        {
                                            // Registration posts the record received earlier, not
                                            // a newly built one. It is replaced by the service's
                                            // answer only on a success status.
                                            var Response1 = await API.PutAsJsonAsync("api/authnew/YOUR_API_KEY", this.Gebruiker);

                                            if (Response1.IsSuccessStatusCode)
                                            {
                                                var NieuwGebruiker = await Response1.Content.ReadAsAsync<Gebruiker>();
                                                this.Gebruiker = NieuwGebruiker;
                                            }
                                            
                                            // Even a successful registration leaves the tool
                                            // locked on the terms tab, so a new user must still
                                            // accept the terms before the tabs are enabled.
                                            SluitPerceeltool();
                                        }
                                        else
                                        {
                                            // A wrong code counts against the same
                                            // ToegangGeweigerdAantal as the location branch, then
                                            // asks for the email address again.
                                            ToegangGeweigerdAantal++;
                                            NieuweGebruiker();
                                        }
                                    }));
                                }
                            });
                        }
                    }
                }

                catch (Exception)
                {
                    // Any failure in the online sequence, including the email validation above, is
                    // handled as offline, so the grace-period check below still runs.
                    Online = false;
                }
            }

            if (!Online)
            {
                var OfflineVervaltermijn = Settings.Default.SynchronisatieDatum;
                // Days truncates to whole days. Synced 4 days and 23 hours ago gives 4, and the
                // tool opens offline. At 5 days nothing opens, and the window stays as it was.
                int Verschil = DateTime.Now.Subtract(Settings.Default.SynchronisatieDatum).Days;

                if (Verschil < 5)
                {
                    OpenPerceeltool(false);
                }
            }
        }

        /// <summary>
        /// Builds an 8-character code from 36 symbols (digits, then A–Z), which gives 36^8 ≈ 2.8 ×
        /// 10^12 possible codes. The cryptographic generator makes the code unpredictable from
        /// earlier ones.
        /// </summary>
        public string VerificatieCodeAanmaken()
        {
            string[] Letters = "0,1,2,3,4,5,6,7,8,9,A,B,C,D,E,F,G,H,I,J,K,L,M,N,O,P,Q,R,S,T,U,V,W,X,Y,Z".Split(',');
            string VerificatieCode = string.Empty;

            using (var Generator = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                byte[] Willekeurig = new byte[1];

                for (int i = 0; i < 8; i++)
                {
                    // Bytes 252–255 are drawn again, because 252 = 7 × 36. Each of the 36 symbols
                    // then gets exactly 7 byte values, and the first symbols are not favored by
                    // the leftover 4.
                    do
                    {
                        Generator.GetBytes(Willekeurig);
                    }
                    while (Willekeurig[0] >= 252);

                    // For example, byte 40 gives 40 % 36 = 4, which is "4", and byte 200 gives 200
                    // % 36 = 20, which is "K".
                    int index = Willekeurig[0] % 36;
                    VerificatieCode += Letters[index];
                }
            }

            return VerificatieCode;
        }

        /// <summary>
        /// Locks the tool by disabling Home and Info and switching the menu to the terms item. The
        /// other tabs are not touched here; only OpenPerceeltool enables them.
        /// </summary>
        void SluitPerceeltool()
        {
            Home.IsEnabled = false;
            Info.IsEnabled = false;

            Menu.SelectedItem = Voorwaarden;
        }


        private void OpenPerceeltool(Boolean Online)
        {          
            // Cleared first, because this method can run more than once per start and the lines
            // would otherwise pile up.
            WelkomBericht.Inlines.Clear();

            // Opnieuw geopend na het kiezen van de projectenmap: de sessie is al verstuurd.
            bool SessieVerstuurd = Open;
            // SessieVerstuurd holds the previous value of Open, so the session upload below
            // happens only on the first online opening. Open is set before any branch so
            // ProjectenDirectoryKiezen can tell the tool was opened.
            Open = true;
            // Restarts the session clock on every call. The upload sends this value.
            StartSessie = DateTime.Now;

            // Inactive takes priority over blocked (AccountNiveau -1). Both only show a contact
            // link and leave every tab and button disabled.
            if (Gebruiker.Inactief.Equals(1))
            {
                ViewModel.Instellingen.WelkomStatus = "INACTIEF";
                var Hyperlink = new Hyperlink(new Run("info@support.example"))
                {
                    NavigateUri = new Uri("mailto:info@support.example")
                };

                WelkomBericht.Inlines.Add(new Run("neem contact op met "));
                WelkomBericht.Inlines.Add(Hyperlink);

            }
            else if (Gebruiker.AccountNiveau.Equals(-1))
            {
                ViewModel.Instellingen.WelkomStatus = "GEBLOKKEERD";
                var Hyperlink = new Hyperlink(new Run("info@support.example"))
                {
                    NavigateUri = new Uri("mailto:info@support.example")
                };

                WelkomBericht.Inlines.Add(new Run("neem contact op met "));
                WelkomBericht.Inlines.Add(Hyperlink);
            }
            else
            {
                // Checks the Standalone field, not the Online parameter, so a standalone start
                // never uploads a session.
                if (Standalone)
                {
                  ViewModel.Instellingen.WelkomStatus = "STANDALONE";
                }
                else if (Online)
                {
                    if (!SessieVerstuurd)
                    {
                        SessiesUploaden();
                    }
                    ViewModel.Instellingen.WelkomStatus = "ONLINE";
                    WelkomBericht.Inlines.Add(new Run(Settings.Default.GebruikerEmail));
                }
                else
                {
                    ViewModel.Instellingen.WelkomStatus = "OFFLINE";
                    // Shows the last sync date plus three days as the expiry.
                    WelkomBericht.Inlines.Add(new Run("geldig tot: " + Settings.Default.SynchronisatieDatum.AddDays(3).ToString("yyyyMMdd HH:mm")));
                }

                // Without a projects folder, flyout 0 is toggled and a prompt is shown, and the
                // tabs and OpenKnop stay disabled. ProjectenDirectoryKiezen reads a disabled
                // OpenKnop as this exact state.
                if (String.IsNullOrWhiteSpace(ViewModel.Instellingen.ProjectenDirectory))
                {
                    ToggleFlyout(0);
                    // Not awaited, so the method continues and makes the welcome status visible
                    // while the message is still open.
                    ShowMessage("PROJECTENMAP", "Selecteer een projectenmap.").ConfigureAwait(false);
                }
                else
                {
                    Home.IsEnabled = true;
                    Administratie.IsEnabled = true;
                    Indeling.IsEnabled = true;
                    Uitgangssituatie.IsEnabled = true;
                    Maatregelen.IsEnabled = true;
                    Functioneren.IsEnabled = true;
                    Rapport.IsEnabled = true;
                    Info.IsEnabled = true;

                    NieuwKnop.IsEnabled = true;
                    NieuwKnop.Opacity = 1;

                    OpenKnop.IsEnabled = true;
                    OpenKnop.Opacity = 1;

                    // A start with a file argument opens that file with true. Otherwise the
                    // default project next to the executable is opened with false.
                    if (ArgumentStart)
                    {
                        Openen((Application.Current as App).Arguments, true);
                    }
                    else
                    {
                        string DefaultProjectPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default", "default.perceel");
                        Openen(DefaultProjectPath, false);
                    }
                }

            }
 
            // Runs on every branch, including inactive and blocked accounts.
            WelkomStatus.Visibility = Visibility.Visible;
            WelkomBericht.Visibility = Visibility.Visible;
        }


        /// <summary>
        /// Reports the session start and the usage counters to the service. Any exception is
        /// swallowed, which leaves the sync date and counters unchanged, so the counts are sent
        /// again at the next online opening.
        /// </summary>
        private async void SessiesUploaden()
        {
            try
            {
                // Sessie en tellers naar de gebruikersservice sturen.

                var API = new HttpClient();
                API.BaseAddress = new Uri("http://service-api.example/");
                API.DefaultRequestHeaders.Accept.Clear();
                API.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));

                // An anonymous object, serialized as JSON with these property names. AantalReeksen
                // and AantalBuien are the running totals from the settings.
                var Sessie = new { GebruikerID = Gebruiker.ID, Email = Settings.Default.GebruikerEmail, PID = Settings.Default.GebruikerPID, VersieHuidig = ViewModel.Instellingen.VersieNummer, StartSessie = StartSessie, AantalReeksen = Settings.Default.AantalReeksen, AantalBuien = Settings.Default.AantalBuien };
                var Response = await API.PutAsJsonAsync("api/sessie/YOUR_API_KEY", Sessie);

                // Alleen een antwoord van de service verlengt de offline termijn; de verstuurde tellers beginnen opnieuw.
                if (Response.IsSuccessStatusCode)
                {
                    Settings.Default.SynchronisatieDatum = DateTime.Now;
                    Settings.Default.AantalReeksen = 0;
                    Settings.Default.AantalBuien = 0;
                    Settings.Default.Save();
                }
            }

            catch (Exception)
            {
            }
        }


        private void ToggleFlyout(int index)
        {
            // The index must lie within Flyouts.Items. An item that is not a Flyout is ignored.
            var Flyout = this.Flyouts.Items[index] as Flyout;
            if (Flyout == null)
            {
                return;
            }

            // Toggles rather than opens, so the caller must know the current state. Calling it on
            // an already open flyout closes it.
            Flyout.IsOpen = !Flyout.IsOpen;
        }


        /// <summary>
        /// Lets the user pick the projects folder and saves it both in the settings and in the view
        /// model.
        /// </summary>
        private void ProjectenDirectoryKiezen(object sender, RoutedEventArgs e)
        {
            using (var Dialoog = new System.Windows.Forms.FolderBrowserDialog())
            {
                Dialoog.Description = "Selecteer een projectenmap.";
                // Starts at the current folder, or at no folder when none is set yet.
                Dialoog.SelectedPath = ViewModel.Instellingen.ProjectenDirectory ?? String.Empty;

                if (Dialoog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    Settings.Default.ProjectenDirectory = Dialoog.SelectedPath;
                    Settings.Default.Save();
                    ViewModel.Instellingen.ProjectenDirectory = Dialoog.SelectedPath;
                    // Closes the flyout that OpenPerceeltool opened when the folder was missing.
                    ToggleFlyout(0);

                    // Was de perceeltool al geopend zonder projectenmap, dan nu alsnog openen.
                    if (Open && !OpenKnop.IsEnabled)
                    {
                        // Reopening reuses the current Online flag. Open already being true keeps
                        // the session from being uploaded a second time.
                        OpenPerceeltool(Online);
                    }
                }
            }
        }

        private void MaatregelenWijzigen(object sender, EventArgs e)
        {
            // Events from controls that are not loaded or have no height are ignored, so bindings
            // settling during layout do not count as edits. Senders that are not controls always
            // count.
            Boolean ContentLoaded = true;

            if (sender is System.Windows.Controls.Control)
            {
                ContentLoaded = (sender as System.Windows.Controls.Control).IsLoaded;

                if (!((sender as System.Windows.Controls.Control).ActualHeight > 0))
                {
                    ContentLoaded = false;
                }
            }

            // OpenenOverride suppresses the reaction while a project is being opened.
            if (!OpenenOverride && ContentLoaded)
            {
                if (Resultaten)
                {
                    // A changed measure marks every simulation from index 1 upward as stale. Index
                    // 0 is never marked here.
                    for (int i = 1; i < VariantenOud.Count; i++)
                    {
                        VariantenOud[i] = true;
                    }
                }
            }
        }


        /// <summary>
        /// Marks simulation i as stale, under the same loaded and override guards as
        /// MaatregelenWijzigen.
        /// </summary>
        internal void VariantWijzigen(object sender, EventArgs e, Maatregel Maatregel, int i)
        {
            Boolean ContentLoaded = true;

            if (sender is System.Windows.Controls.Control)
            {
                ContentLoaded = (sender as System.Windows.Controls.Control).IsLoaded;

                if (!((sender as System.Windows.Controls.Control).ActualHeight > 0))
                {
                    ContentLoaded = false;
                }
            }

            if (!OpenenOverride && ContentLoaded)
            {
                if (Resultaten)
                {
                    VariantenOud[i] = true;

                    // Changing simulation 1 also marks simulation z + 2 for each variant z that is
                    // switched off, because such variants fall back to the measure. For example,
                    // Varianten = {true, false, false} marks VariantenOud[3] and [4].
                    if (i.Equals(1))
                    {
                        for (int z = 0; z < 3; z++)
                        {
                            if (!Maatregel.Varianten[z])
                            {
                                VariantenOud[z+2] = true;
                            }
                        }
                    }
                }
            }
        }


        // Variant van een maatregel aangezet: lege waarden van de variant krijgen de waarde van de maatregel, zodat de variant volledig is.
        private void ElementActiefMaatregelVolledigMaken(object sender, RoutedEventArgs e)
        {
            // De CheckBox is gebonden aan Maatregel.Varianten[i], dat hoort bij Waarden[i + 1] en simulatie i + 2.
            var VariantBinding = System.Windows.Data.BindingOperations.GetBinding(sender as CheckBox, ToggleButton.IsCheckedProperty);
            // Reads the variant number from the binding path itself, so the handler works for any
            // variant CheckBox without extra parameters.
            Maatregel Maatregel = VariantBinding.Source as Maatregel;
            // Takes the single character after '['. Path "Varianten[1]" gives 1 + 1 = 2, which
            // selects Waarden[2] and simulation 3. Only indexes 0–9 can be read this way.
            int Variant = int.Parse(VariantBinding.Path.Path.Substring(VariantBinding.Path.Path.IndexOf('[') + 1, 1)) + 1;

            // While a project is opening, the values are left as loaded. VariantWijzigen is still
            // called, but it applies its own override check.
            if (!OpenenOverride)
            {
                Parameter Referentie = Maatregel.Waarden[0];
                Parameter VariantWaarde = Maatregel.Waarden[Variant];

                // Only empty fields are filled from Waarden[0], so values the variant already has
                // are kept. Double is held as a string, so empty means null or whitespace.
                if (String.IsNullOrWhiteSpace(VariantWaarde.Double))
                {
                    VariantWaarde.Double = Referentie.Double;
                }
                if (VariantWaarde.ElementType == null)
                {
                    VariantWaarde.ElementType = Referentie.ElementType;
                }
                if (VariantWaarde.Int == null)
                {
                    VariantWaarde.Int = Referentie.Int;
                }
                if (VariantWaarde.Bool == null)
                {
                    VariantWaarde.Bool = Referentie.Bool;
                }
            }

            // Passes the simulation number, which is one above the Waarden index.
            VariantWijzigen(sender, e, Maatregel, Variant + 1);
        }


        // Variant van een maatregel uitgezet: de variant valt terug op de maatregel, een foutmelding van de variant vervalt.
        private void ElementActiefMaatregelNietVolledigMaken(object sender, RoutedEventArgs e)
        {
            var VariantBinding = System.Windows.Data.BindingOperations.GetBinding(sender as CheckBox, ToggleButton.IsCheckedProperty);
            Maatregel Maatregel = VariantBinding.Source as Maatregel;
            int Variant = int.Parse(VariantBinding.Path.Path.Substring(VariantBinding.Path.Path.IndexOf('[') + 1, 1)) + 1;

            // Fouten is indexed like Waarden, so this clears the error of exactly this variant.
            Maatregel.Fouten[Variant] = false;

            VariantWijzigen(sender, e, Maatregel, Variant + 1);
        }
        /// <summary>
        /// Keeps the values of inactive option measures in step with the options currently chosen
        /// on the element.
        /// </summary>
        private void OptieWijzigen(object sender, EventArgs e)
        {
            // A SelectedItem binding has the Element itself as its source. Without one, the
            // SelectedIndex binding's source is a Parameter, and the owning element is searched
            // for first in Elementen, then in OnderwaterElementen.
            var InputBinding = (sender as SplitButton).GetBindingExpression(Selector.SelectedItemProperty);

            Element SchakelElement;

            if (InputBinding == null)
            {
                InputBinding = (sender as SplitButton).GetBindingExpression(Selector.SelectedIndexProperty);

                SchakelElement = ViewModel.Elementen.Where(Parameter => Parameter.Parameters.Contains(InputBinding.ResolvedSource as Parameter)).FirstOrDefault();

                if (SchakelElement == null)
                {
                    SchakelElement = ViewModel.OnderwaterElementen.Where(Parameter => Parameter.Parameters.Contains(InputBinding.ResolvedSource as Parameter)).FirstOrDefault();
                }
            }
            else
            {
                SchakelElement = InputBinding.ResolvedSource as Element;
            }
            
            if (SchakelElement != null)
            {
                // Measures 3–7 map to the primary, secondary and tertiary option and the "led" and
                // "ovl" parameters. Each needs at least four values. Active measures are skipped,
                // so their own choices survive.
                for (int i = 3; i < 8; i++)
                {
                    if (!SchakelElement.Maatregelen[i].Actief)
                    {
                        for (int j = 0; j < 4; j++)
                        {
                            switch (i)
                            {
                                case 3:
                                    SchakelElement.Maatregelen[i].Waarden[j].ElementType = SchakelElement.PrimaireOptie;
                                    break;
                                case 4:
                                    SchakelElement.Maatregelen[i].Waarden[j].ElementType = SchakelElement.SecundaireOptie;
                                    break;
                                case 5:
                                    SchakelElement.Maatregelen[i].Waarden[j].ElementType = SchakelElement.TertiaireOptie;
                                    break;
                                case 6:
                                    // If the element has no "led" parameter, the Int values are
                                    // left unchanged. The same applies to "ovl" below.
                                    if (SchakelElement.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault() != null) SchakelElement.Maatregelen[i].Waarden[j].Int = SchakelElement.Parameters.Where(Parameter => Parameter.Naam.Equals("led")).FirstOrDefault().Int;
                                    break;
                                case 7:
                                    if (SchakelElement.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault() != null) SchakelElement.Maatregelen[i].Waarden[j].Int = SchakelElement.Parameters.Where(Parameter => Parameter.Naam.Equals("ovl")).FirstOrDefault().Int;
                                    break;
                            }
                        }
                    }


                }
            }
        }


        /// <summary>
        /// Reacts to an element being switched on the floor plan, under the same loaded and
        /// override guards used above.
        /// </summary>
        internal void ElementMaatregelSchakelen(object sender, EventArgs e, Element SchakelElement, int PlattegrondIndex)
        {
            Boolean ContentLoaded = true;

            if (sender is System.Windows.Controls.Control)
            {
                ContentLoaded = (sender as System.Windows.Controls.Control).IsLoaded;

                if (!((sender as System.Windows.Controls.Control).ActualHeight > 0))
                {
                    ContentLoaded = false;
                }
            }
            
            if (!OpenenOverride && ContentLoaded)
            {
                // Only a switchable element that is now inactive resets its measures. Measure 0 is
                // the switch measure and is never changed by the loops.
                if (SchakelElement.Schakelbaar && !SchakelElement.Actief)
                {
                    if(!SchakelElement.Maatregelen[0].Actief)
                    {
                        // Uitzondering is indexed like Maatregelen. Entry 0 is Schakelbaar, 1 and
                        // 2 come from the group layout, 3–5 are set when the option lists exist, 6
                        // is drain and 7 is overflow. With eight entries, the loop assumes at most
                        // eight measures.
                        Boolean[] Uitzondering = { SchakelElement.Schakelbaar, SchakelElement.Groep.Indeling.Oppervlak, SchakelElement.Groep.Indeling.Peil, SchakelElement.PrimaireOpties != null, SchakelElement.SecundaireOpties != null, SchakelElement.TertiaireOpties != null, SchakelElement.Groep.Afvoer, SchakelElement.Groep.Overloop };

                        // An overflow pipe always resets its area and level measures, and a street
                        // never resets its drain measure.
                        if (SchakelElement.Omschrijving.Equals("overloopleiding"))
                        {
                            Uitzondering[1] = true;
                            Uitzondering[2] = true;
                        }

                        if(SchakelElement.Omschrijving.Equals("straat"))
                        {
                            Uitzondering[6] = false;
                        }

                        foreach (Maatregel Maatregel in SchakelElement.Maatregelen)
                        {
                            if (SchakelElement.Maatregelen.IndexOf(Maatregel) > 0)
                            {
                                if (Uitzondering[SchakelElement.Maatregelen.IndexOf(Maatregel)])
                                {
                                    Maatregel.Actief = false;
                                }
                            }
                        }
                    }
                    else
                    {
                        Boolean[] Uitzondering = { SchakelElement.Schakelbaar, SchakelElement.Groep.Indeling.Oppervlak, SchakelElement.Groep.Indeling.Peil, SchakelElement.PrimaireOpties != null, SchakelElement.SecundaireOpties != null, SchakelElement.TertiaireOpties != null, SchakelElement.Groep.Afvoer, SchakelElement.Groep.Overloop };

                        if (SchakelElement.Omschrijving.Equals("overloopleiding"))
                        {
                            Uitzondering[1] = true;
                            Uitzondering[2] = true;
                        }

                        if (SchakelElement.Omschrijving.Equals("straat"))
                        {
                            Uitzondering[6] = false;
                        }

                        foreach (Maatregel Maatregel in SchakelElement.Maatregelen)
                        {
                            if (SchakelElement.Maatregelen.IndexOf(Maatregel) > 0)
                            {
                                if (Uitzondering[SchakelElement.Maatregelen.IndexOf(Maatregel)])
                                {
                                    // With the switch measure active, the flagged measures follow
                                    // its first value instead of simply being turned off. That
                                    // Bool must be non-null.
                                    Maatregel.Actief = SchakelElement.Maatregelen[0].Waarden[0].Bool.Value;
                                }
                            }
                        }
                    }
                }
              
                // Plan index 1 stands for all four plans: each Waarden[i - 1] that disagrees with
                // Actief is switched. Any other index checks only its own value; for example, 3
                // checks Waarden[2].
                if(PlattegrondIndex.Equals(1))
                {
                    for (int i = 1; i < 5; i++)
                    {
                        if (!SchakelElement.Maatregelen[0].Waarden[i - 1].Bool.Equals(SchakelElement.Actief))
                        {
                            PlattegrondSchakelen(SchakelElement, i, true);
                        }
                    }
                }
                else
                {
                    if (!SchakelElement.Maatregelen[0].Waarden[PlattegrondIndex - 1].Bool.Equals(SchakelElement.Actief))
                    {
                        PlattegrondSchakelen(SchakelElement, PlattegrondIndex, true);
                    }
                }
            }
        }
    }
}
