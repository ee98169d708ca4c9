/*
 * Builds the main window and, before the user works in it, prepares settings and a machine
 * identifier. The constructor sets up the view and binds it to the ViewModel field, then notes
 * whether the app was started with arguments and migrates stored user settings. It then reads one
 * processor ID and one baseboard serial number through WMI and concatenates them into
 * GebruikerPID. The fields hold per-session state such as result flags, progress dialogs and Excel
 * interop objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using System.Diagnostics;
using System.Threading.Tasks;
using Perceel.Classes;
using Percelen.Controls.Excel;
using Percelen.Controls.Excel.IO;
using System.Management;

namespace Perceel
{
  public partial class MainWindow : MetroWindow
  {
    public MainWindow()
    {
      // In design mode the constructor returns before InitializeComponent, so the designer never
      // runs WMI queries or writes settings.
      if (DesignerProperties.GetIsInDesignMode(this))
        return;

      InitializeComponent();
      // Field initializers run before the constructor body, so ViewModel already exists when it
      // becomes the DataContext.
      DataContext = ViewModel;

      // Any non-blank argument string sets ArgumentStart; null, empty or whitespace leaves it
      // false.
      if (!String.IsNullOrWhiteSpace((Application.Current as App).Arguments))
        ArgumentStart = true;

      // Update works as a one-time flag: while it is false, Upgrade migrates stored user settings,
      // and saving Update as true stops this from running on later starts.
      if (!Properties.Settings.Default.Update)
      {
        Properties.Settings.Default.Upgrade();
        Properties.Settings.Default.Update = true;
        Properties.Settings.Default.Save();
      }

      ViewModel.Instellingen.ProjectenDirectory = Properties.Settings.Default.ProjectenDirectory;

      string processorId = string.Empty;
      try
      {
        ManagementObjectSearcher processorIdSearcher = new ManagementObjectSearcher("SELECT ProcessorId FROM Win32_processor");
        // Only the first result is read; with no result processorId stays empty.
        foreach (ManagementObject result in processorIdSearcher.Get())
        {
          processorId = result["ProcessorId"].ToString();
          break;
        }
      }
      catch (Exception exc)
      {
        // ShowMessage is not awaited, so construction continues at once with processorId still
        // empty.
        ShowMessage("PROCESSOR ID", exc.Message).ConfigureAwait(false);
      }

      string motherboardId = string.Empty;
      try
      {
        ManagementObjectSearcher motherboardIdSearcher = new ManagementObjectSearcher("SELECT SerialNumber FROM Win32_BaseBoard");
        foreach (ManagementObject result in motherboardIdSearcher.Get())
        {
          motherboardId = result["SerialNumber"].ToString();
          break;
        }
      }
      catch (Exception exc)
      {
        ShowMessage("MOEDERBORD ID", exc.Message).ConfigureAwait(false);
      }

      // The baseboard serial comes first, e.g. serial "ABC" and processor ID "123" give "ABC123";
      // a failed query contributes an empty string.
      Properties.Settings.Default.GebruikerPID = motherboardId + processorId;
      Properties.Settings.Default.Save();
    }

    private Gebruiker Gebruiker;
    private DateTime StartSessie;
    private int ToegangGeweigerdAantal;
    private int StandaloneGeweigerdAantal;
    private bool Standalone;
    private string StandaloneCode = "pt2019";
    private bool Open;
    private bool ArgumentStart;
    private bool Resultaten;
    private bool ReeksResultaten;
    private bool BuienResultaten;
    public bool Online = true;
    private List<bool> VariantenBuiResultaten = new List<bool>() { false, false, false, false, false };
    private List<bool> VariantenReeksResultaten = new List<bool>() { false, false, false, false, false };
    public ViewModel ViewModel = new ViewModel();
    private string PipeNaam = String.Empty;
    private string OutputDirectory = string.Empty;
    // bestandsnaam zonder extensie
    public string BestandNaam = string.Empty;
    // Opgeslagen tab voor openen simulatie
    string ActieveSimulatie = string.Empty;
    // bestanden uit een andere directory uit openen kunnen zonder het laden van een project
    bool OpenenOverride = true;
    private bool ReeksenOud, BuienOud;
    private List<bool> VariantenOud = new List<bool>() { false, false, false, false, false };
    private List<bool> VariantenRekenen = new List<bool>() { false, false, false, false, false };
    Timer Stopwatch = new Timer();
    private MahApps.Metro.Controls.Dialogs.ProgressDialogController VoortgangsDialoog;
    private MahApps.Metro.Controls.Dialogs.ProgressDialogController OpenenVoortgangsDialoog;
    private bool Gewijzigd;
    public Doorsnede Doorsnede;

    public static MainWindow Window;
    string FoutMelding = string.Empty;

    #region EXCEL
    private Microsoft.Office.Interop.Excel.Application ExcelApplicatie;
    private Microsoft.Office.Interop.Excel.Workbook Werkboek;
    private Microsoft.Office.Interop.Excel.Worksheet Sheet;
    private bool BestaatOpslaan;
    #endregion EXCEL

    bool NieuwPerceel;
  }
}
