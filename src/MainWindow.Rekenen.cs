/*
 * Prepares and runs the simulations for up to five scenarios of the current project. It saves the
 * project, creates the folder tree and decides for each scenario (base, measures and three
 * variants) whether anything needs computing. For each selected scenario it writes the input
 * files: custom storm tables, the control file perceel_inv.xml, systeem.xml and gegevens.xml
 * (built side by side) and info.xml. Most scenario values come from one repeated rule: start from
 * the base value; in the measure scenario use an active measure's first value; in a variant use
 * that variant's own value if the measure is flagged for it. Elements are numbered in a counting
 * pass before any of them is written, because links write the target's number. After all scenario
 * files are written, the engines run one at a time with a pipe reader each, and ResultatenInlezen
 * reads the results.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

using MahApps.Metro.Controls;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : MetroWindow
    {
        /// <summary>
        /// Handler that does the whole run in one call: file preparation for all scenarios first,
        /// then the engine runs, then reading results. It uses the view model's element lists,
        /// measures and parameter lists, and the fields BestandNaam, VariantenRekenen, PipeNaam,
        /// ActieveSimulatie and OutputDirectory. The engine runs are awaited in sequence inside
        /// this handler, so it returns only after every engine has exited and the results have been
        /// read.
        /// </summary>
        private void Rekenen(object sender, EventArgs e)
        {
            // Set to 60 on every run, before the save call, whatever value was there before.
            ViewModel.Instellingen.Tijdstip = 60;

            // Called before any folder or simulation file is touched. Every file below is built
            // from the in-memory view model, not from what this call writes.
            GegevensOpslaan();

            // Shared scratch value for many TryParse calls below. Each call overwrites it, and a
            // failed parse leaves it at 0. Its value after one block should not be relied on in
            // another.
            double waarde = 0;

            // The pipe name is built from the current time as hours, minutes and seconds followed
            // by day, month and year. Two runs started within the same second get the same name.
            // The one name is passed to every engine started in this run.
            PipeNaam = $"RainToolsPipe_{DateTime.Now:HHmmss_ddMMyyyy}";

            // The folder named default next to the executable. It is written into the control file
            // as Pad_default and is the base for the precipitation-series and evaporation paths.
            string defaultDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "default");
            string hoofddirectory;
            string buienDirectory;
            string projectDirectory;
            string wateroverlastDirectory;
            // Layout: the projects folder holds a main folder with a shared _buien folder and one
            // folder per project (BestandNaam). Each project folder holds a wijk folder, and that
            // holds one folder per scenario.
            hoofddirectory = Path.Combine(ViewModel.Instellingen.ProjectenDirectory, "RainTools");
            buienDirectory = Path.Combine(hoofddirectory, "_buien");
            projectDirectory = Path.Combine(hoofddirectory, BestandNaam);
            wateroverlastDirectory = Path.Combine(projectDirectory, "wijk");

            // Directory.CreateDirectory also creates missing parents and does nothing for an
            // existing folder, so these Exists checks only skip a call that would succeed anyway.
            // The order is parent before child.
            if (!Directory.Exists(hoofddirectory))
            { Directory.CreateDirectory(hoofddirectory); }
            if (!Directory.Exists(buienDirectory))
            { Directory.CreateDirectory(buienDirectory); }

            // The project folder and its wijk folder must exist before the scenario folders are
            // made inside the loop below.
            if (!Directory.Exists(projectDirectory))
            { Directory.CreateDirectory(projectDirectory); }
            if (!Directory.Exists(wateroverlastDirectory))
            { Directory.CreateDirectory(wateroverlastDirectory); }

            // The order of this list is the scenario index used throughout. 0 is the base, 1 the
            // measure scenario and 2 to 4 the variants. The same index selects entries of Project,
            // VariantenRekenen, Rijen, Kolommen, Rij and Kolom. For variants, index minus 2
            // selects a measure's Varianten flag and index minus 1 selects its Waarden entry.
            List<string> varianten = new List<string>() { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

            //Welke uitvoeringen worden gerekend
            bool[] Project = new bool[varianten.Count];

            // All names are distinct, so IndexOf inside this loop gives the scenario's position.
            // Many lines below call it again instead of caching it.
            foreach (string variant in varianten)
            {
                int index = varianten.IndexOf(variant);

                // Sets Project for this scenario: true when there is something to compute in it.
                switch (index)
                {
                    // The base scenario is always marked for computing.
                    case 0:
                        Project[varianten.IndexOf(variant)] = true;
                        break;

                    // The measure scenario counts as having work if at least one measure on any
                    // surface element or underwater element is active.
                    case 1:
                        foreach (Element element in ViewModel.Elementen)
                        {
                            foreach (Maatregel maatregel in element.Maatregelen)
                            {
                                if (maatregel.Actief) { Project[varianten.IndexOf(variant)] = true; }
                            }
                        }
                        foreach (Element onderwaterElement in ViewModel.OnderwaterElementen)
                        {
                            foreach (Maatregel waterMaatregel in onderwaterElement.Maatregelen)
                            {
                                if (waterMaatregel.Actief) { Project[varianten.IndexOf(variant)] = true; }
                            }
                        }

                        break;

                    // A variant counts only through measures that are active and flagged for that
                    // variant. For example, "variant 2" has index 3 and checks Varianten[1]. A
                    // flag on an inactive measure does not count.
                    default:
                        foreach (Element element in ViewModel.Elementen)
                        {
                            foreach (Maatregel maatregel in element.Maatregelen)
                            {
                                if (maatregel.Actief && maatregel.Varianten[varianten.IndexOf(variant) - 2]) { Project[varianten.IndexOf(variant)] = true; }
                            }
                        }
                        foreach (Element onderwaterElement in ViewModel.OnderwaterElementen)
                        {
                            foreach (Maatregel waterMaatregel in onderwaterElement.Maatregelen)
                            {
                                if (waterMaatregel.Actief && waterMaatregel.Varianten[varianten.IndexOf(variant) - 2]) { Project[varianten.IndexOf(variant)] = true; }
                            }
                        }

                        break;
                }
                // Files are written only when the user selected this scenario in VariantenRekenen
                // and Project marks it as having work. Scenarios left out here are either kept as
                // they are or deleted in the launch loop at the end, depending on Project.
                if (VariantenRekenen[varianten.IndexOf(variant)] && Project[varianten.IndexOf(variant)])
                {
                    // Folder for this scenario's input and output, such as wijk/maatregel. Its
                    // path is passed to the engine as the simulation path.
                    string outputDirectory = Path.Combine(wateroverlastDirectory, variant);
                    if (!Directory.Exists(outputDirectory)) { Directory.CreateDirectory(outputDirectory); }

                    DirectoryInfo outputDirectoryInfo = new DirectoryInfo(outputDirectory);
                    // A snapshot of the folder's files, taken before cleanup, so deleting files
                    // during the loop does not disturb the loop.
                    FileInfo[] outputFileInfo = outputDirectoryInfo.GetFiles();

                    for (int i = 0; i < outputFileInfo.Length; i++)
                    {
                        FileInfo projectWateroverlastFileInfo = outputFileInfo[i];

                        // Cleanup of earlier output depends on the current run's switches. With
                        // the precipitation series on (first ReeksParameters entry), names
                        // containing "r_" but not "a_" are deleted. The match is a substring
                        // anywhere in the name, so a name containing both strings survives this
                        // test.
                        if (ViewModel.ReeksParameters[0].Bool.Value && projectWateroverlastFileInfo.Name.Contains("r_") &&
                            !projectWateroverlastFileInfo.Name.Contains("a_")) { File.Delete(projectWateroverlastFileInfo.FullName); }
                        // With custom storms on (third BuiParameters entry), every name containing
                        // "a_" is deleted. This includes the storm tables written by the previous
                        // run, which are rewritten below.
                        if (ViewModel.BuiParameters[2].Bool.Value && projectWateroverlastFileInfo.Name.Contains("a_")) { File.Delete(projectWateroverlastFileInfo.FullName); }
                        // Height-discharge and volume-height tables are always deleted because
                        // they are regenerated in this run. An example is the dbt_hgt files
                        // written in the foundation block further down.
                        if (projectWateroverlastFileInfo.Name.Contains("dbt_hgt") || projectWateroverlastFileInfo.Name.Contains("vol_hgt")) { File.Delete(projectWateroverlastFileInfo.FullName); }
                    }

                    // Only the third switch follows user input: regular and extreme storms are
                    // written as False. The three entries pair by index with neerslagReeksNaam,
                    // which gives the control-file elements Bui_regulier, Bui_extreem and
                    // Bui_aangepast.
                    bool[] neerslagReeksSoort = new bool[3] { false, false, ViewModel.BuiParameters[2].Bool.Value };
                    string[] neerslagReeksNaam = { "regulier", "extreem", "aangepast" };

                    // Storm tables are written only when custom storms are on. The list of storm
                    // codes in gegevens.xml further down is written in either case.
                    if (ViewModel.BuiParameters[2].Bool.Value)
                    {
                        // For each storm, the code file is copied into the shared _buien folder if
                        // it is missing there. A table a_<code>.xml is then written into this
                        // scenario's folder. The copy step does not depend on whether the table is
                        // empty.
                        foreach (Bui bui in ViewModel.Buien)
                        {
                            string buiFile = $"a_{bui.Code}.xml";
                            string buiPath = Path.Combine(outputDirectory, buiFile);

                            // The copy runs only when the target is absent, so an existing file in
                            // _buien is kept. It reads from the buien folder next to the
                            // executable.
                            if (!File.Exists(Path.Combine(buienDirectory, $"{bui.Code}.xml")))
                            {
                                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "buien", $"{bui.Code}.xml"), Path.Combine(buienDirectory, $"{bui.Code}.xml"));
                            }
                            // Storms with an empty table get no a_ file. This also keeps
                            // LastOrDefault below from returning null.
                            if (bui.BuiTabel.Count > 0)
                            {
                                using (XmlWriter buiWriter = XmlWriter.Create(buiPath))
                                {
                                    // Counter used for the nr attribute. It starts at 0 and
                                    // follows table order.
                                    int counter = 0;
                                    buiWriter.WriteStartDocument();
                                    buiWriter.WriteStartElement("Bui");

                                    foreach (BuiData data in bui.BuiTabel)
                                    {
                                        buiWriter.WriteStartElement("Stap");
                                        buiWriter.WriteAttributeString("nr", counter.ToString());
                                        // Tijd times 60 goes into the inner Stap element. For
                                        // example, Tijd 0.5 gives 30. Invariant culture keeps a
                                        // decimal point in the XML whatever the machine's locale.
                                        buiWriter.WriteElementString("Stap", (data.Tijd * 60).ToString(CultureInfo.InvariantCulture));
                                        buiWriter.WriteElementString("Hoogte", data.Neerslag.ToString(CultureInfo.InvariantCulture));
                                        buiWriter.WriteEndElement();
                                        counter++;
                                    }

                                    // The end step is parsed with the current culture and integer
                                    // rules only. A value such as "3.5" fails and leaves 0, and
                                    // then no closing step is added.
                                    int.TryParse(ViewModel.BuiParameters[1].Double, out int eindstap);
                                    // If the end step lies after the table's last time, one extra
                                    // step with height 0 is appended. For example, last Tijd 2 and
                                    // end step 3 add a step at 180. The counter is not advanced
                                    // after it, but nothing follows.
                                    if (eindstap > bui.BuiTabel.LastOrDefault().Tijd)
                                    {
                                        buiWriter.WriteStartElement("Stap");
                                        buiWriter.WriteAttributeString("nr", counter.ToString());
                                        buiWriter.WriteElementString("Stap", (eindstap * 60).ToString(CultureInfo.InvariantCulture));
                                        buiWriter.WriteElementString("Hoogte", 0.ToString(CultureInfo.InvariantCulture));
                                        buiWriter.WriteEndElement();
                                    }

                                    buiWriter.WriteEndElement();
                                    buiWriter.WriteEndDocument();
                                }
                            }
                        }
                    }

                    // Control file for the engine. Its root holds the paths, storm switches,
                    // series settings and a set of fixed flags.
                    using (XmlWriter controlWriter = XmlWriter.Create(Path.Combine(outputDirectory, "perceel_inv.xml")))
                    {
                        controlWriter.WriteStartDocument();
                        controlWriter.WriteStartElement("Parameters");

                        // Pad_default is the application's default folder and Pad_simulatie is
                        // this scenario's folder. Both are absolute paths.
                        controlWriter.WriteElementString("Pad_default", defaultDirectory);
                        controlWriter.WriteElementString("Pad_simulatie", outputDirectory);
                        // Writes three elements named after the storm types, each holding "True"
                        // or "False".
                        for (int i = 0; i < neerslagReeksNaam.Length; i++) { controlWriter.WriteElementString($"Bui_{neerslagReeksNaam[i]}", neerslagReeksSoort[i].ToString()); }
                        // Nullable bool text: "True" or "False", or an empty string if the switch
                        // has no value.
                        controlWriter.WriteElementString("Bui_reeks", ViewModel.ReeksParameters[0].Bool.ToString());
                        // Series parameters are written only when the series is on. Within the
                        // loop, date parameters and four named text parameters are handled, and
                        // other entries are skipped.
                        if (ViewModel.ReeksParameters[0].Bool.Value)
                        {
                            foreach (Parameter parameter in ViewModel.ReeksParameters)
                            {
                                // Dates are written as "yyyy MM dd". The entry at position 4 of
                                // ReeksParameters is written one day later than chosen; for
                                // example, a chosen 10th is written as the 11th. gegevens.xml
                                // stores the same date without that shift.
                                if (parameter.DateTime.HasValue) //alle kalenderknoppen
                                { DateTime Datum = parameter.DateTime.Value; if (ViewModel.ReeksParameters.IndexOf(parameter).Equals(4)) { Datum = Datum.AddDays(1); } controlWriter.WriteElementString(parameter.Naam, Datum.ToString("yyyy MM dd")); }
                                else if (!parameter.Bool.HasValue) // velden en overige knoppen
                                {
                                    // Only parameters without a date and without a bool reach this
                                    // branch. Of these, only the four names below are written to
                                    // the control file.
                                    if (parameter.Naam.Equals("Overloop_pauze"))
                                    {
                                        // Parsed as an integer with any number style. A blank
                                        // field writes 0. A non-blank value that fails to parse
                                        // also writes 0, because TryParse leaves the output at 0.
                                        int.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int OverloopPauze);
                                        if (!string.IsNullOrWhiteSpace(parameter.Double)) { controlWriter.WriteElementString(parameter.Naam, OverloopPauze.ToString(CultureInfo.InvariantCulture)); }
                                        else { controlWriter.WriteElementString(parameter.Naam, 0.ToString(CultureInfo.InvariantCulture)); }
                                    }
                                    else if (parameter.Naam.Equals("Neerslag_pauze"))
                                    {
                                        int.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int NeerslagPauze);
                                        // The rain pause is also written a second time as
                                        // Vul_pauze with the same number. A blank field writes 0
                                        // for both.
                                        if (!string.IsNullOrWhiteSpace(parameter.Double)) { controlWriter.WriteElementString(parameter.Naam, NeerslagPauze.ToString(CultureInfo.InvariantCulture)); controlWriter.WriteElementString("Vul_pauze", NeerslagPauze.ToString(CultureInfo.InvariantCulture)); }
                                        else { controlWriter.WriteElementString(parameter.Naam, 0.ToString(CultureInfo.InvariantCulture)); controlWriter.WriteElementString("Vul_pauze", 0.ToString(CultureInfo.InvariantCulture)); }
                                    }
                                    else if (parameter.Naam.Equals("Neerslag_reeks"))
                                    {
                                        // Builds the series file path as
                                        // default/reeksen/<set>/<name>.r15. The set comes from the
                                        // String of the Neerslag_reeks_set entry, which must be
                                        // present in ReeksParameters.
                                        controlWriter.WriteElementString(parameter.Naam, Path.Combine(defaultDirectory, "reeksen", ViewModel.ReeksParameters.Where(Parameter => Parameter.Naam.Equals("Neerslag_reeks_set")).FirstOrDefault().String, parameter.String + ".r15"));
                                    }
                                    else if (parameter.Naam.Equals("Vdp_reeks"))
                                    {
                                        // Builds the evaporation path as
                                        // default/verdamping/<name>.xml from the parameter's
                                        // String.
                                        controlWriter.WriteElementString(parameter.Naam, Path.Combine(defaultDirectory, "verdamping", parameter.String + ".xml"));
                                    }
                                }
                            }
                        }
                        // Fixed values that do not depend on user input, except the first
                        // BuiParameters entry. That entry is written under its own name with its
                        // raw text.
                        controlWriter.WriteElementString("Lozing", false.ToString());
                        controlWriter.WriteElementString(ViewModel.BuiParameters[0].Naam, ViewModel.BuiParameters[0].Double);
                        controlWriter.WriteElementString("Vdp_aan_uit", true.ToString());
                        controlWriter.WriteElementString("Scherm", false.ToString());
                        controlWriter.WriteElementString("Voortgang", false.ToString());
                        controlWriter.WriteElementString("Log_file", false.ToString());

                        controlWriter.WriteEndElement();
                        controlWriter.WriteEndDocument();
                    }

                    //watergangen
                    ElementType tussenbemalingGemaal = ViewModel.OnderwaterElementen[0].PrimaireOptie;
                    // The scenario rule starts here and repeats throughout the method. The base
                    // value applies in scenario 0. Scenario 1 takes Waarden[0] of the active
                    // measure. A variant takes Waarden[index − 1] when Varianten[index − 2] is
                    // set, and otherwise falls back to Waarden[0]. For example, "variant 3" (index
                    // 4) checks Varianten[2] and reads Waarden[3]. This branch overrides the pump
                    // type of the first underwater element with its measure 3.
                    if (varianten.IndexOf(variant) > 0 && ViewModel.OnderwaterElementen[0].Maatregelen[3].Actief) //tussenbemaling
                    {
                        switch (varianten.IndexOf(variant))
                        {
                            case 1:
                                tussenbemalingGemaal = ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[0].ElementType;
                                break;
                            default:
                                if (ViewModel.OnderwaterElementen[0].Maatregelen[3].Varianten[varianten.IndexOf(variant) - 2]) { tussenbemalingGemaal = ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                else { tussenbemalingGemaal = ViewModel.OnderwaterElementen[0].Maatregelen[3].Waarden[0].ElementType; }
                                break;
                        }
                    }

                    // Whether the passage is on. It starts from the second underwater element's
                    // Actief and is overridden by that element's measure 0, using the scenario
                    // rule. Bool.Value requires the measure value to hold a bool.
                    bool doorlaatAan = ViewModel.OnderwaterElementen[1].Actief;
                    if (varianten.IndexOf(variant) > 0 && ViewModel.OnderwaterElementen[1].Maatregelen[0].Actief) //doorlaat
                    {
                        switch (varianten.IndexOf(variant))
                        {
                            case 1:
                                doorlaatAan = ViewModel.OnderwaterElementen[1].Maatregelen[0].Waarden[0].Bool.Value;
                                break;
                            default:
                                if (ViewModel.OnderwaterElementen[1].Maatregelen[0].Varianten[varianten.IndexOf(variant) - 2]) { doorlaatAan = ViewModel.OnderwaterElementen[1].Maatregelen[0].Waarden[varianten.IndexOf(variant) - 1].Bool.Value; }
                                else { doorlaatAan = ViewModel.OnderwaterElementen[1].Maatregelen[0].Waarden[0].Bool.Value; }
                                break;
                        }
                    }
                    // Passage pump type from the second underwater element's primary option,
                    // overridden by its measure 3. The Double text of its first parameter is later
                    // written as drl_type and compared with "3" and "-3".
                    ElementType doorlaatGemaal = ViewModel.OnderwaterElementen[1].PrimaireOptie;
                    if (varianten.IndexOf(variant) > 0 && ViewModel.OnderwaterElementen[1].Maatregelen[3].Actief) //tussenbemaling
                    {
                        switch (varianten.IndexOf(variant))
                        {
                            case 1:
                                doorlaatGemaal = ViewModel.OnderwaterElementen[1].Maatregelen[3].Waarden[0].ElementType;
                                break;
                            default:
                                if (ViewModel.OnderwaterElementen[1].Maatregelen[3].Varianten[varianten.IndexOf(variant) - 2]) { doorlaatGemaal = ViewModel.OnderwaterElementen[1].Maatregelen[3].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                else { doorlaatGemaal = ViewModel.OnderwaterElementen[1].Maatregelen[3].Waarden[0].ElementType; }
                                break;
                        }
                    }
                    // Base passage threshold level and diameter. They come from the named
                    // parameters of the second underwater element, which must both exist. A value
                    // that fails to parse leaves 0.
                    double.TryParse(ViewModel.OnderwaterElementen[1].Parameters.Where(Parameter => Parameter.Naam.Equals("doorlaat_niveau")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double DrempelniveauDoorlaat);
                    double.TryParse(ViewModel.OnderwaterElementen[1].Parameters.Where(Parameter => Parameter.Naam.Equals("doorlaat_diameter")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double diameterDoorlaat);

                    // Measure 1 overrides the threshold level. A blank measure value keeps the
                    // base. A non-blank value that fails to parse sets 0, because TryParse writes
                    // its output even on failure.
                    if (varianten.IndexOf(variant) > 0 && ViewModel.OnderwaterElementen[1].Maatregelen[1].Actief) //doorlaatniveau
                    {
                        switch (varianten.IndexOf(variant))
                        {
                            case 1:
                                if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[0].Double)) { double.TryParse(ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out DrempelniveauDoorlaat); }
                                break;
                            default:
                                if (ViewModel.OnderwaterElementen[1].Maatregelen[1].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out DrempelniveauDoorlaat); } }
                                else { if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[0].Double)) { double.TryParse(ViewModel.OnderwaterElementen[1].Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out DrempelniveauDoorlaat); } }
                                break;
                        }
                    }

                    // Measure 2 overrides the diameter with the same blank and failure rules as
                    // the threshold level above.
                    if (varianten.IndexOf(variant) > 0 && ViewModel.OnderwaterElementen[1].Maatregelen[2].Actief) //diameter doorlaat
                    {
                        switch (varianten.IndexOf(variant))
                        {
                            case 1:
                                if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[0].Double)) { double.TryParse(ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out diameterDoorlaat); }
                                break;
                            default:
                                if (ViewModel.OnderwaterElementen[1].Maatregelen[2].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out diameterDoorlaat); } }
                                else { if (!string.IsNullOrWhiteSpace(ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[0].Double)) { double.TryParse(ViewModel.OnderwaterElementen[1].Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out diameterDoorlaat); } }
                                break;

                        }
                    }

                    // Counting pass that gives every active element its Nummer before any element
                    // is written. The writing pass uses other elements' numbers for links, and
                    // later elements can be the targets. telVoorzieningen is the last number
                    // handed out, so numbers start at 1.
                    int telVoorzieningen = 0;

                    foreach (Element element in ViewModel.Elementen)
                    {
                        // The same scenario rule as elsewhere, applied to measure 0, decides
                        // whether the element takes part in this scenario. The writing pass and
                        // the land-use pass repeat this test and must agree with it.
                        bool ElementActief = element.Actief;

                        if (varianten.IndexOf(variant) > 0 && element.Maatregelen[0].Actief) //elementen
                        {
                            switch (varianten.IndexOf(variant))
                            {
                                case 1:
                                    ElementActief = element.Maatregelen[0].Waarden[0].Bool.Value;
                                    break;
                                default:
                                    if (element.Maatregelen[0].Varianten[varianten.IndexOf(variant) - 2]) { ElementActief = element.Maatregelen[0].Waarden[varianten.IndexOf(variant) - 1].Bool.Value; }
                                    else { ElementActief = element.Maatregelen[0].Waarden[0].Bool.Value; }
                                    break;
                            }
                        }

                        if (ElementActief)
                        {
                            // Top-layer option, overridden below by measure 3. The writing pass
                            // calls the same choice toplaagOnderdeel.
                            ElementType gemaal = element.PrimaireOptie;
                            // Destination option, overridden below by measure 5. It decides
                            // whether the element is split into a main part and a lowland part.
                            ElementType bestemming = element.TertiaireOptie;

                            if (varianten.IndexOf(variant) > 0)
                            {
                                if (element.Maatregelen[3].Actief) //gemaal
                                {
                                    switch (varianten.IndexOf(variant))
                                    {
                                        case 1:
                                            gemaal = element.Maatregelen[3].Waarden[0].ElementType;
                                            break;
                                        default:
                                            if (element.Maatregelen[3].Varianten[varianten.IndexOf(variant) - 2]) { gemaal = element.Maatregelen[3].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                            else { gemaal = element.Maatregelen[3].Waarden[0].ElementType; }
                                            break;
                                    }
                                }
                                if (element.Maatregelen[5].Actief) //bestemming
                                {
                                    switch (varianten.IndexOf(variant))
                                    {
                                        case 1:
                                            bestemming = element.Maatregelen[5].Waarden[0].ElementType;
                                            break;
                                        default:
                                            if (element.Maatregelen[5].Varianten[varianten.IndexOf(variant) - 2]) { bestemming = element.Maatregelen[5].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                            else { bestemming = element.Maatregelen[5].Waarden[0].ElementType; }
                                            break;
                                    }
                                }
                            }
                            // The element takes the next number. systeem.xml writes numbers as
                            // three digits (7 becomes "007") and gegevens.xml writes Nummer minus
                            // 1. For example, the first element with a foundation, a top layer
                            // that is not "geen" and a lowland gets 1, foundation 2, lowland 3 and
                            // lowland foundation 4; the next element then gets 5.
                            telVoorzieningen++; element.Nummer = telVoorzieningen;
                            // The foundation reserves its own number only when the top layer is
                            // not "geen". With "geen", the writing pass steps rwzi back so that
                            // the foundation uses the element's own number.
                            if (!gemaal.Omschrijving.Equals("geen") && element.FunderingOnderdeel != null)
                            {
                                telVoorzieningen++;
                            }

                            // This is the lowland test: the destination has both laa_prc and
                            // laa_niv and is not "geen". It must match the test that sets
                            // aantalAfvoervoorzieningen in the writing pass, or the numbers
                            // written will not match the reserved ones.
                            if (bestemming != null)
                            {
                                if (bestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                {
                                    if (bestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault() != null && !bestemming.Omschrijving.Equals("geen"))
                                    {
                                        telVoorzieningen++;
                                        // A lowland part with a foundation reserves one more
                                        // number for that foundation.
                                        if (element.FunderingOnderdeel != null)
                                        {
                                            telVoorzieningen++;
                                        }
                                    }
                                }
                            }
                        }
                    }

                    // Not wrapped in using: it is closed explicitly after the info section begins.
                    // It is filled in parallel with systeem.xml, so the element starts and ends of
                    // both writers must pair up inside each branch below.
                    XmlWriter gegevensWriter = XmlWriter.Create(Path.Combine(outputDirectory, "gegevens.xml"));
                    gegevensWriter.WriteStartDocument();
                    gegevensWriter.WriteStartElement("gegevens");
                    // Fixed version attributes of the data file.
                    gegevensWriter.WriteAttributeString("versie", "0.56");
                    gegevensWriter.WriteAttributeString("build", "3");
                    {
                        // Empty placeholder section with empty standaard and aangepast children.
                        gegevensWriter.WriteStartElement("afvoerend_oppervlak");
                        gegevensWriter.WriteStartElement("standaard");
                        gegevensWriter.WriteEndElement();

                        gegevensWriter.WriteStartElement("aangepast");
                        gegevensWriter.WriteEndElement();

                        gegevensWriter.WriteEndElement();
                    }//voorzieningen
                    // Stays open for the whole systeem.xml pass. Each part writes a matching
                    // voorziening here, and the section is closed only after systeem.xml is
                    // finished.
                    gegevensWriter.WriteStartElement("voorzieningen");
                    // Writing pass. For each active element and each of its parts it writes the
                    // top layer and then the foundation, to both files, with the numbers given in
                    // the counting pass.
                    using (XmlWriter systeemWriter = XmlWriter.Create(Path.Combine(outputDirectory, "systeem.xml")))
                    {
                        systeemWriter.WriteStartDocument();
                        systeemWriter.WriteStartElement("Voorzieningen");
                        // Running sum of the areas of elements described as "straat" or containing
                        // "dak", in list order. The "riool" element writes the sum so far as
                        // ref_opp. For example, straat 100 and dak 50 listed before riool give
                        // 150, while areas listed after riool are not included.
                        double aangeslotenOppervlak = 0;

                        foreach (Element element in ViewModel.Elementen)
                        {
                            bool ElementActief = element.Actief;

                            if (varianten.IndexOf(variant) > 0 && element.Maatregelen[0].Actief) //elementen
                            {
                                switch (varianten.IndexOf(variant))
                                {
                                    case 1:
                                        ElementActief = element.Maatregelen[0].Waarden[0].Bool.Value;
                                        break;
                                    default:
                                        if (element.Maatregelen[0].Varianten[varianten.IndexOf(variant) - 2]) { ElementActief = element.Maatregelen[0].Waarden[varianten.IndexOf(variant) - 1].Bool.Value; }
                                        else { ElementActief = element.Maatregelen[0].Waarden[0].Bool.Value; }
                                        break;
                                }
                            }

                            if (ElementActief)
                            {
                                // Per-element working values. Length, width and height are divided
                                // by 1000 where they are written in scaled form. They are filled
                                // from the top-layer parameters and reused by the foundation
                                // calculations.
                                double neerslagVolume = 0;
                                double neerslagOppervlak = 0;
                                double neerslagLengte = 0;
                                double neerslagBreedte = 0;
                                double neerslagHoogte = 0;

                                // Two parameter lists selected by IndexPrimair, IndexSecundair and
                                // IndexTertiair. Those indices can only be 0 or 1. List 0 is read
                                // below as the top layer's parameters and list 1 as the
                                // foundation's.
                                ObservableCollection<Parameter>[] parameters = new ObservableCollection<Parameter>[] { new ObservableCollection<Parameter>(), new ObservableCollection<Parameter>() };

                                // The three options, overridden by measures 3, 4 and 5 under the
                                // scenario rule. This repeats the counting pass for the top layer
                                // and destination, so both passes see the same choice.
                                ElementType toplaagOnderdeel = element.PrimaireOptie;
                                ElementType fundering = element.SecundaireOptie;
                                ElementType bestemming = element.TertiaireOptie;

                                if (varianten.IndexOf(variant) > 0)
                                {
                                    if (element.Maatregelen[3].Actief) //gemaal
                                    {
                                        switch (varianten.IndexOf(variant))
                                        {
                                            case 1:
                                                toplaagOnderdeel = element.Maatregelen[3].Waarden[0].ElementType;
                                                break;
                                            default:
                                                if (element.Maatregelen[3].Varianten[varianten.IndexOf(variant) - 2]) { toplaagOnderdeel = element.Maatregelen[3].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                                else { toplaagOnderdeel = element.Maatregelen[3].Waarden[0].ElementType; }
                                                break;
                                        }
                                    }
                                    if (element.Maatregelen[4].Actief) //fundering
                                    {
                                        switch (varianten.IndexOf(variant))
                                        {
                                            case 1:
                                                fundering = element.Maatregelen[4].Waarden[0].ElementType;
                                                break;
                                            default:
                                                if (element.Maatregelen[4].Varianten[varianten.IndexOf(variant) - 2]) { fundering = element.Maatregelen[4].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                                else { fundering = element.Maatregelen[4].Waarden[0].ElementType; }
                                                break;
                                        }
                                    }
                                    if (element.Maatregelen[5].Actief) //bestemming
                                    {
                                        switch (varianten.IndexOf(variant))
                                        {
                                            case 1:
                                                bestemming = element.Maatregelen[5].Waarden[0].ElementType;
                                                break;
                                            default:
                                                if (element.Maatregelen[5].Varianten[varianten.IndexOf(variant) - 2]) { bestemming = element.Maatregelen[5].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                                else { bestemming = element.Maatregelen[5].Waarden[0].ElementType; }
                                                break;
                                        }
                                    }
                                }

                                if (toplaagOnderdeel != null)
                                {
                                    // The top-layer option's parameters are added as they are,
                                    // with no per-name handling.
                                    foreach (Parameter parameter in toplaagOnderdeel.Parameters) { parameters[element.IndexPrimair].Add(parameter); }
                                }
                                if (fundering != null)
                                {
                                    foreach (Parameter parameter in fundering.Parameters)
                                    {
                                        // If the foundation option is "geen", its elm_hoo is
                                        // replaced by the first underwater element's ku_vrt
                                        // divided by 24 and then by 60. For example, 1440 becomes
                                        // 1. The pump type found above must have a ku_vrt
                                        // parameter.
                                        if (fundering.Omschrijving.Equals("geen") && parameter.Naam.Equals("elm_hoo"))
                                        {
                                            double.TryParse(tussenbemalingGemaal.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double diktePercolatieLaag);

                                            parameters[element.IndexSecundair].Add(new Parameter() { Naam = "elm_hoo", Double = (diktePercolatieLaag / 24 / 60).ToString(CultureInfo.InvariantCulture) });
                                        }
                                        else { parameters[element.IndexSecundair].Add(parameter); }
                                    }
                                }
                                if (bestemming != null)
                                {
                                    foreach (Parameter parameter in bestemming.Parameters)
                                    {
                                        // Same substitution for a destination described "geen".
                                        // That value is added to the secondary list, while the
                                        // destination's other parameters go to the tertiary list.
                                        if (bestemming.Omschrijving.Equals("geen") && parameter.Naam.Equals("elm_hoo"))
                                        {
                                            double.TryParse(tussenbemalingGemaal.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double diktePercolatieLaag);

                                            parameters[element.IndexSecundair].Add(new Parameter() { Naam = "elm_hoo", Double = (diktePercolatieLaag / 24 / 60).ToString(CultureInfo.InvariantCulture) });
                                        }
                                        else { parameters[element.IndexTertiair].Add(parameter); }
                                    }
                                }

                                // The number of parts to write: 2 when the destination passes the
                                // lowland test, which is the same test as in the counting pass.
                                int aantalAfvoervoorzieningen = 1;
                                if (bestemming != null)
                                {
                                    if (bestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                    {
                                        if (bestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault() != null && !bestemming.Omschrijving.Equals("geen"))
                                        {
                                            aantalAfvoervoorzieningen = 2;
                                        }
                                    }
                                }

                                // Part 0 is the main area and part 1 the lowland. Each part writes
                                // an optional top layer and an optional foundation.
                                for (int subElement = 0; subElement < aantalAfvoervoorzieningen; subElement++)
                                {
                                    // Set when the top layer can couple and cleared when the type
                                    // becomes "F". While set, the overflow destination (bst_ovl)
                                    // is not written for the top layer.
                                    bool aanwezigMonteursPut = false;
                                    // Starts at the number from the counting pass and is shifted
                                    // for the lowland or for a missing top layer.
                                    int rwzi = element.Nummer;
                                    string elementSub = element.Omschrijving;

                                    // The lowland part is numbered two past the element, skipping
                                    // the foundation number, or one past it when the element has
                                    // no foundation part, as the counting pass numbers it. Example:
                                    // an element numbered 4 with a foundation has its lowland at 6.
                                    if (subElement.Equals(1)) { rwzi += element.FunderingOnderdeel != null ? 2 : 1; elementSub = $"{element.Omschrijving} laagte"; }

                                    // The top layer is written only when the element has a top
                                    // part and this scenario's choice is not "geen". Otherwise
                                    // rwzi is decremented so that the foundation, written as rwzi
                                    // + 1, takes the element's own number.
                                    if (element.ToplaagOnderdeel != null && !toplaagOnderdeel.Omschrijving.Equals("geen"))
                                    {
                                        systeemWriter.WriteStartElement("Voorziening");
                                        systeemWriter.WriteAttributeString("nr", rwzi.ToString());
                                        systeemWriter.WriteElementString("groep", elementSub);

                                        // Matching voorziening in gegevens.xml. Its attributes are
                                        // written first because the top-layer parameters below add
                                        // child elements.
                                        gegevensWriter.WriteStartElement("voorziening");
                                        gegevensWriter.WriteAttributeString("afkoppelpercentage", 0.ToString());
                                        gegevensWriter.WriteAttributeString("actief", true.ToString());
                                        gegevensWriter.WriteAttributeString("groep", elementSub);

                                        // The description combines RainToolsOmschrijving and the
                                        // top part's description when both are non-blank. With
                                        // RainToolsOmschrijving blank, only the part's description
                                        // is used.
                                        if (!string.IsNullOrWhiteSpace(element.RainToolsOmschrijving))
                                        {
                                            if (!string.IsNullOrWhiteSpace(element.ToplaagOnderdeel.Omschrijving))
                                            {
                                                systeemWriter.WriteElementString("omschrijving", $"{element.RainToolsOmschrijving} {element.ToplaagOnderdeel.Omschrijving}");
                                                gegevensWriter.WriteAttributeString("omschrijving", $"{element.RainToolsOmschrijving} {element.ToplaagOnderdeel.Omschrijving}");
                                            }
                                            else
                                            {
                                                systeemWriter.WriteElementString("omschrijving", element.RainToolsOmschrijving);
                                                gegevensWriter.WriteAttributeString("omschrijving", element.RainToolsOmschrijving);
                                            }
                                        }
                                        else
                                        {
                                            systeemWriter.WriteElementString("omschrijving", element.ToplaagOnderdeel.Omschrijving);
                                            gegevensWriter.WriteAttributeString("omschrijving", element.ToplaagOnderdeel.Omschrijving);
                                        }

                                        // Only the "riool" element gets the running area sum, and
                                        // only the sum of elements listed before it.
                                        if (element.Omschrijving.Equals("riool"))
                                        { systeemWriter.WriteElementString("ref_opp", aangeslotenOppervlak.ToString(CultureInfo.InvariantCulture)); gegevensWriter.WriteElementString("ref_opp", aangeslotenOppervlak.ToString(CultureInfo.InvariantCulture)); }


                                        // Link from the top layer to its foundation at rwzi + 1. A
                                        // "drainagelaag" gets an overflow destination "E" +
                                        // number. Other foundations get a discharge destination
                                        // with prefix "G" when the top type is "N" and "E"
                                        // otherwise. For example, rwzi 4 gives "E005" or "G005".
                                        if (element.FunderingOnderdeel != null)
                                        {
                                            if (element.FunderingOnderdeel.Omschrijving.Equals("drainagelaag"))
                                            {
                                                systeemWriter.WriteElementString("bst_ovl", "E" + (rwzi + 1).ToString("D3"));
                                            }
                                            else
                                            {
                                                // Requires the top part to have a parameter with
                                                // code "type". Its BeginWaarde is the type letter.
                                                if (element.ToplaagOnderdeel.Parameters.Where(SubParameter => SubParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N"))
                                                {
                                                    systeemWriter.WriteElementString("bst_led", "G" + (rwzi + 1).ToString("D3"));
                                                }
                                                else
                                                {
                                                    systeemWriter.WriteElementString("bst_led", "E" + (rwzi + 1).ToString("D3"));
                                                }
                                            }
                                        }
                                        //toplaagOnderdeel
                                        foreach (OnderdeelParameter parameter in element.ToplaagOnderdeel.Parameters)
                                        {
                                            // The type code is a prefix, then the type letter,
                                            // then the three-digit number. The prefix is "0" by
                                            // default and "F" for a paired or lowland part. For
                                            // example, "0" + "N" + "004" gives "0N004".
                                            if (parameter.Code.Equals("type"))
                                            {
                                                string voorzieningType = "0";

                                                //hydraulische relatie element
                                                if (element.ToplaagOnderdeel.KoppelingMogelijk)
                                                {
                                                    // A top layer that can couple gets a connection to
                                                    // the element at list position 2, which the inline
                                                    // note marks as the sewer, written as its number
                                                    // minus 1. It also starts with a manhole flag.
                                                    aanwezigMonteursPut = true;
                                                    gegevensWriter.WriteElementString("wos_aan", true.ToString());
                                                    gegevensWriter.WriteElementString("lst_aan", false.ToString());
                                                    gegevensWriter.WriteElementString("wos", (ViewModel.Elementen[2].Nummer - 1).ToString(CultureInfo.InvariantCulture));//rioolnr

                                                    // The overflow target is the list index from the
                                                    // element's "ovl" parameter, with 0 meaning none.
                                                    // Measure 7 overrides it under the scenario rule,
                                                    // and Int.Value requires that measure value to be
                                                    // set.
                                                    int elementnummer = 0;
                                                    if (element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault() != null) { if (element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.HasValue) { elementnummer = element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value; } }
                                                    if (varianten.IndexOf(variant) > 0 && element.Maatregelen[7].Actief) //ovl koppelingsmogelijkheid
                                                    {
                                                        switch (varianten.IndexOf(variant))
                                                        {
                                                            case 1:
                                                                elementnummer = element.Maatregelen[7].Waarden[0].Int.Value;
                                                                break;
                                                            default:
                                                                if (element.Maatregelen[7].Varianten[varianten.IndexOf(variant) - 2]) { elementnummer = element.Maatregelen[7].Waarden[varianten.IndexOf(variant) - 1].Int.Value; }
                                                                else { elementnummer = element.Maatregelen[7].Waarden[0].Int.Value; }
                                                                break;
                                                        }
                                                    }
                                                    // Pairing with the overflow target is considered
                                                    // only for a real target (index above 0) that is
                                                    // another element and can also couple.
                                                    if (elementnummer > 0)
                                                    {
                                                        Element element_ = ViewModel.Elementen[elementnummer];
                                                        if (!element.Equals(element_))
                                                        {
                                                            if (element_.ToplaagOnderdeel.KoppelingMogelijk)
                                                            {
                                                                // The partner's own overflow target, found the same
                                                                // way. It decides which of the two becomes the "F"
                                                                // side.
                                                                int elementnummer_ = 0;
                                                                if (element_.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault() != null)
                                                                {
                                                                    if (element_.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.HasValue)
                                                                    { elementnummer_ = element_.Parameters.Where(SubParameter => SubParameter.Naam.Equals("ovl")).FirstOrDefault().Int.Value; }
                                                                }
                                                                if (varianten.IndexOf(variant) > 0 && element_.Maatregelen[7].Actief) //ovl koppelingsmogelijkheid
                                                                {
                                                                    switch (varianten.IndexOf(variant))
                                                                    {
                                                                        case 1:
                                                                            elementnummer_ = element_.Maatregelen[7].Waarden[0].Int.Value;
                                                                            break;
                                                                        default:
                                                                            if (element_.Maatregelen[7].Varianten[varianten.IndexOf(variant) - 2]) { elementnummer_ = element_.Maatregelen[7].Waarden[varianten.IndexOf(variant) - 1].Int.Value; }
                                                                            else { elementnummer_ = element_.Maatregelen[7].Waarden[0].Int.Value; }
                                                                            break;
                                                                    }
                                                                }

                                                                // The overflow size uses the smaller of the two
                                                                // afv_opp areas, each with its own measure 1
                                                                // override. elm_ovl is the square root of that area
                                                                // times 1000. For example, areas 16 and 25 give 4000
                                                                // in both files.
                                                                double.TryParse(element.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double element_oppervlak_1);
                                                                if (varianten.IndexOf(variant) > 0 && element.Maatregelen[1].Actief) //element Oppervlak
                                                                {
                                                                    switch (varianten.IndexOf(variant))
                                                                    {
                                                                        case 1:
                                                                            if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out element_oppervlak_1); }
                                                                            break;
                                                                        default:
                                                                            if (element.Maatregelen[1].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(element.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out element_oppervlak_1); } }
                                                                            else { if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out element_oppervlak_1); } }
                                                                            break;
                                                                    }
                                                                }
                                                                double.TryParse(element_.Parameters.Where(SubParameter => SubParameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double element_oppervlak_2);
                                                                if (varianten.IndexOf(variant) > 0 && element_.Maatregelen[1].Actief) //ovl2 Oppervlak
                                                                {
                                                                    switch (varianten.IndexOf(variant))
                                                                    {
                                                                        case 1:
                                                                            if (!string.IsNullOrWhiteSpace(element_.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element_.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out element_oppervlak_2); }
                                                                            break;
                                                                        default:
                                                                            if (element_.Maatregelen[1].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(element_.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(element_.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out element_oppervlak_2); } }
                                                                            else { if (!string.IsNullOrWhiteSpace(element_.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element_.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out element_oppervlak_2); } }
                                                                            break;
                                                                    }
                                                                }
                                                                if (element_oppervlak_1 < element_oppervlak_2)
                                                                { systeemWriter.WriteElementString("elm_ovl", (Math.Sqrt(element_oppervlak_1) * 1000).ToString(CultureInfo.InvariantCulture)); gegevensWriter.WriteElementString("elm_ovl", (Math.Sqrt(element_oppervlak_1) * 1000).ToString(CultureInfo.InvariantCulture)); }
                                                                else
                                                                { systeemWriter.WriteElementString("elm_ovl", (Math.Sqrt(element_oppervlak_2) * 1000).ToString(CultureInfo.InvariantCulture)); gegevensWriter.WriteElementString("elm_ovl", (Math.Sqrt(element_oppervlak_2) * 1000).ToString(CultureInfo.InvariantCulture)); }
                                                                // If the partner overflows back to this element,
                                                                // only the element earlier in the list (or at the
                                                                // same index) becomes "F" and loses its manhole
                                                                // flag. For example, elements at positions 3 and 5
                                                                // that point to each other: 3 becomes "F" and 5
                                                                // keeps "0". If the partner points elsewhere, this
                                                                // element becomes "F".
                                                                if (elementnummer_.Equals(ViewModel.Elementen.IndexOf(element)))
                                                                {
                                                                    if (ViewModel.Elementen.IndexOf(element) <= ViewModel.Elementen.IndexOf(element_))
                                                                    {
                                                                        voorzieningType = "F"; aanwezigMonteursPut = false;
                                                                    }
                                                                }
                                                                else
                                                                {
                                                                    voorzieningType = "F";
                                                                    aanwezigMonteursPut = false;
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                // A lowland part is type "F" without a manhole,
                                                // whatever the pairing above decided.
                                                if (subElement.Equals(1)) { voorzieningType = "F"; aanwezigMonteursPut = false; }
                                                voorzieningType += parameter.BeginWaarde;
                                                voorzieningType += rwzi.ToString("D3");

                                                // Written only to systeem.xml. gegevens.xml gets no
                                                // type code for the top layer.
                                                systeemWriter.WriteElementString(parameter.Code, voorzieningType);

                                                // A top layer of type "W" also receives every
                                                // parameter of the first underwater element's pump
                                                // type, parsed as numbers. A value that fails to
                                                // parse is written as 0.
                                                if (parameter.BeginWaarde.Equals("W"))
                                                {
                                                    foreach (Parameter gemaalParameter in tussenbemalingGemaal.Parameters)
                                                    {
                                                        double.TryParse(gemaalParameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double gemaalWaarde);
                                                        systeemWriter.WriteElementString(gemaalParameter.Naam, gemaalWaarde.ToString(CultureInfo.InvariantCulture));
                                                        gegevensWriter.WriteElementString(gemaalParameter.Naam, gemaalWaarde.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                }
                                            }
                                            else if (parameter.Code.Equals("bod_niv")) { gegevensWriter.WriteElementString(parameter.Code, parameter.BeginWaarde); }
                                            else
                                            {
                                                // Other top-part parameters go to systeem.xml as
                                                // they are, and to gegevens.xml only when Opslaan is
                                                // set. bod_niv is written to gegevens.xml only.
                                                systeemWriter.WriteElementString(parameter.Code, parameter.BeginWaarde);

                                                if (parameter.Opslaan)
                                                {
                                                    { gegevensWriter.WriteElementString(parameter.Code, parameter.BeginWaarde); }
                                                }

                                                // An overflow destination "O" is stored in
                                                // gegevens.xml as ovl −1.
                                                if (parameter.Code.Equals("bst_ovl") && parameter.BeginWaarde.Equals("O")) { gegevensWriter.WriteElementString("ovl", (-1).ToString(CultureInfo.InvariantCulture)); }
                                            }
                                        }

                                        // Storage for the top layer. It is built from the
                                        // parameters below and reused for brg_bak, the s_led1
                                        // ratio and led2_aan/uit. berging holds vocht_brg.
                                        double DeelsysteemWatergang = 0;
                                        double berging = 0;
                                        // The parameter order matters here. vocht_brg and opp_brg
                                        // add up, inh_brg replaces the sum, and elm_por replaces
                                        // it with height times porosity. For wat_vra, its value
                                        // divided by 24 is written as deb_led.
                                        foreach (Parameter parameter in parameters[0])
                                        {
                                            // vocht_brg is written under its own name and opp_brg
                                            // as brg_bak in gegevens.xml. For example, 5 and 10
                                            // sum to 15 with berging 5.
                                            if (parameter.Naam.Equals("vocht_brg") || parameter.Naam.Equals("opp_brg"))
                                            {
                                                double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);
                                                DeelsysteemWatergang += waarde;

                                                if (parameter.Naam.Equals("vocht_brg")) { berging = waarde; gegevensWriter.WriteElementString("vocht_brg", waarde.ToString(CultureInfo.InvariantCulture)); }
                                                else { gegevensWriter.WriteElementString("brg_bak", waarde.ToString(CultureInfo.InvariantCulture)); }
                                            }
                                            else if (parameter.Naam.Equals("inh_brg"))
                                            {
                                                // A volume replaces anything summed before it: 0.2
                                                // becomes 200. A vocht_brg or opp_brg listed after
                                                // it still adds on top.
                                                double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);
                                                DeelsysteemWatergang = waarde * 1000;
                                                gegevensWriter.WriteElementString("brg_bak", DeelsysteemWatergang.ToString(CultureInfo.InvariantCulture));
                                                gegevensWriter.WriteElementString("inh_bak", waarde.ToString(CultureInfo.InvariantCulture));
                                            }
                                            else if (parameter.Naam.Equals("wat_vra"))
                                            { double.TryParse(parameters[0].Where(Parameter => Parameter.Naam.Equals("wat_vra")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double waterstand); systeemWriter.WriteElementString("deb_led", (waterstand / 24).ToString(CultureInfo.InvariantCulture)); gegevensWriter.WriteElementString("deb_led", (waterstand / 24).ToString(CultureInfo.InvariantCulture)); gegevensWriter.WriteElementString("wat_vra", waterstand.ToString(CultureInfo.InvariantCulture)); }
                                            else if (!(parameter.Naam.Equals("laa_prc")) && !(parameter.Naam.Equals("laa_niv")))
                                            {
                                                // The remaining parameters except the lowland
                                                // percentage and level. Each is parsed, and a failed
                                                // parse writes 0.
                                                double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);
                                                // The dimensions elm_len, elm_bre, elm_hoo and the
                                                // surface level mvd_niv go to systeem.xml only when
                                                // the top type is neither "N" nor "W". Other names
                                                // go there in every case.
                                                if ((!(parameter.Naam.Equals("elm_len")) && !(parameter.Naam.Equals("elm_bre")) && !(parameter.Naam.Equals("elm_hoo")) && !(parameter.Naam.Equals("mvd_niv")))
                                                   || (!((element.ToplaagOnderdeel.Parameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N")))
                                                   && !((element.ToplaagOnderdeel.Parameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("W"))))) { systeemWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture)); }
                                                // gegevens.xml receives each of these parameters
                                                // regardless of type.
                                                gegevensWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                // For type "W" the width is also stored as elm_bre2.
                                                if (parameter.Naam.Equals("elm_bre"))
                                                { if (element.ToplaagOnderdeel.Parameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("W")) { gegevensWriter.WriteElementString("elm_bre2", waarde.ToString(CultureInfo.InvariantCulture)); } }
                                                // The dimensions are kept for the derived area and
                                                // volume and for the foundation below. elm_por sets
                                                // the storage to height times porosity, so elm_hoo
                                                // must come before elm_por in the list. For example,
                                                // 500 × 0.3 gives 150.
                                                if (parameter.Naam.Equals("elm_len")) { double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagLengte); }
                                                else if (parameter.Naam.Equals("elm_bre")) { double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagBreedte); }
                                                else if (parameter.Naam.Equals("elm_hoo")) { double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagHoogte); }
                                                else if (parameter.Naam.Equals("elm_por")) { double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); DeelsysteemWatergang = neerslagHoogte * waarde; }
                                            }
                                        }
                                        // When the top layer has no brg_bak parameter of its own,
                                        // the computed storage is written as brg_bak.
                                        if (parameters[0].Where(Parameter => Parameter.Naam.Equals("brg_bak")).FirstOrDefault() == null)
                                        {
                                            systeemWriter.WriteElementString("brg_bak", DeelsysteemWatergang.ToString(CultureInfo.InvariantCulture));
                                        }
                                        // With both vocht_brg and opp_brg present, a switching
                                        // rule is written. It holds the percentage berging/storage
                                        // × 100 and this and the next number. For example, rwzi 4
                                        // with 5 and 15 gives
                                        // "ON_SpON.V_004_m_25_SpOFF.V_005_l_100". The on and off
                                        // levels are both berging.
                                        if (parameters[0].Where(Parameter => Parameter.Naam.Equals("vocht_brg")).FirstOrDefault() != null)
                                        {
                                            if (parameters[0].Where(Parameter => Parameter.Naam.Equals("opp_brg")).FirstOrDefault() != null)
                                            {
                                                systeemWriter.WriteElementString("s_led1", $"ON_SpON.V_{rwzi.ToString("D3")}_m_{(berging / DeelsysteemWatergang * 100).ToString(CultureInfo.InvariantCulture)}_SpOFF.V_{(rwzi + 1).ToString("D3")}_l_100");
                                                systeemWriter.WriteElementString("led1_aan", berging.ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("led1_uit", berging.ToString(CultureInfo.InvariantCulture));
                                            }
                                        }

                                        // The element's own active parameters. "led" and "ovl"
                                        // become links to other elements, and everything else is
                                        // written as a number.
                                        foreach (Parameter parameter in element.Parameters.Where(Parameter => Parameter.Actief))
                                        {
                                            if (parameter.Naam.Equals("led") || parameter.Naam.Equals("ovl"))
                                            {
                                                if (parameter.Int.HasValue)
                                                {
                                                    // The target is a list index into Elementen, with 0
                                                    // meaning none. "led" uses measure 6 and "ovl"
                                                    // measure 7 for scenario overrides.
                                                    int elementnummer = parameter.Int.Value;
                                                    int maatregelIndex = 0;
                                                    if (parameter.Naam.Equals("led")) { maatregelIndex = 6; }//led
                                                    else if (parameter.Naam.Equals("ovl")) { maatregelIndex = 7; }//ovl
                                                    if (varianten.IndexOf(variant) > 0 && element.Maatregelen[maatregelIndex].Actief)
                                                    {
                                                        switch (varianten.IndexOf(variant))
                                                        {
                                                            case 1:
                                                                elementnummer = element.Maatregelen[maatregelIndex].Waarden[0].Int.Value;
                                                                break;
                                                            default:
                                                                if (element.Maatregelen[maatregelIndex].Varianten[varianten.IndexOf(variant) - 2])
                                                                { elementnummer = element.Maatregelen[maatregelIndex].Waarden[varianten.IndexOf(variant) - 1].Int.Value; }
                                                                else { elementnummer = element.Maatregelen[maatregelIndex].Waarden[0].Int.Value; }
                                                                break;
                                                        }
                                                    }

                                                    // Links for an element whose foundation is a
                                                    // "drainagelaag" are not written here. The
                                                    // foundation block writes them instead.
                                                    bool Drainage = true;

                                                    if (element.FunderingOnderdeel != null)
                                                    { if (!element.FunderingOnderdeel.Omschrijving.Equals("drainagelaag")) { Drainage = false; } }
                                                    else { Drainage = false; }

                                                    if (!Drainage)
                                                    {
                                                        string controlParameter = parameter.Naam;
                                                        // "led" is written as led2. led2_aan is True only
                                                        // when the target is another element and not index
                                                        // 0.
                                                        if (parameter.Naam.Equals("led")) { controlParameter = $"{controlParameter}2"; if (!ViewModel.Elementen.IndexOf(element).Equals(elementnummer) && !elementnummer.Equals(0)) { gegevensWriter.WriteElementString($"{controlParameter}_aan", true.ToString()); } else { gegevensWriter.WriteElementString($"{controlParameter}_aan", false.ToString()); } }
                                                        // With a target, gegevens.xml stores the target's
                                                        // number minus 1, and an overflow to the sewer uses
                                                        // the element at position 2. For example, a target
                                                        // numbered 8 is written as 7. Without a target it
                                                        // stores rwzi − 1.
                                                        if (elementnummer > 0)
                                                        {
                                                            // A lowland overflow points to its parent element,
                                                            // in gegevens.xml numbering. Example: the lowland of
                                                            // the element numbered 4 writes 3.
                                                            if (subElement.Equals(1) && parameter.Naam.Equals("ovl")) { gegevensWriter.WriteElementString(controlParameter, (element.Nummer - 1).ToString()); }
                                                            else if (ViewModel.Elementen[elementnummer].Omschrijving.Equals("riool") && parameter.Naam.Equals("ovl"))
                                                            { gegevensWriter.WriteElementString(controlParameter, (ViewModel.Elementen[2].Nummer - 1).ToString()); }//rioolnr
                                                            else { gegevensWriter.WriteElementString(controlParameter, (ViewModel.Elementen[elementnummer].Nummer - 1).ToString()); }
                                                        }
                                                        else { gegevensWriter.WriteElementString(controlParameter, (rwzi - 1).ToString()); }
                                                        // A discharge to the sewer is written as −99, any
                                                        // other as −1. When the target index is 0, the
                                                        // element at position 0 is checked.
                                                        if (parameter.Naam.Equals("led"))
                                                        {
                                                            if (ViewModel.Elementen[elementnummer].Omschrijving.Equals("riool"))
                                                            { systeemWriter.WriteElementString("deb_led2", (-99).ToString(CultureInfo.InvariantCulture)); }
                                                            else { systeemWriter.WriteElementString("deb_led2", (-1).ToString(CultureInfo.InvariantCulture)); }
                                                        }


                                                        // Further systeem.xml links are written only when
                                                        // the target is another element and not index 0.
                                                        if (!ViewModel.Elementen.IndexOf(element).Equals(elementnummer) && !elementnummer.Equals(0))
                                                        {
                                                            if (parameter.Naam.Equals("led"))
                                                            {
                                                                // The switch-on and switch-off levels of the
                                                                // discharge both equal the storage computed above.
                                                                systeemWriter.WriteElementString("led2_aan", DeelsysteemWatergang.ToString(CultureInfo.InvariantCulture));
                                                                systeemWriter.WriteElementString("led2_uit", DeelsysteemWatergang.ToString(CultureInfo.InvariantCulture));

                                                                if (ViewModel.Elementen[elementnummer].Omschrijving.Equals("infiltratievoorziening"))
                                                                {
                                                                    // A discharge into an infiltration element gets a
                                                                    // full-percentage rule. For example, rwzi 4 and
                                                                    // target 9 give
                                                                    // "ON_SpON.V_004_m_100_SpOFF.V_009_l_100".
                                                                    systeemWriter.WriteElementString("s_led2", $"ON_SpON.V_{rwzi.ToString("D3")}_m_{100.ToString(CultureInfo.InvariantCulture)}_SpOFF.V_{ViewModel.Elementen[elementnummer].Nummer.ToString("D3")}_l_100");
                                                                }
                                                            }

                                                            // A lowland overflow goes to "E" plus the parent's
                                                            // number, its top layer.
                                                            if (subElement.Equals(1) && parameter.Naam.Equals("ovl"))
                                                            { systeemWriter.WriteElementString($"bst_{controlParameter}", $"E{element.Nummer.ToString("D3")}"); }
                                                            else if (!aanwezigMonteursPut || !(parameter.Naam.Equals("ovl")))
                                                            {
                                                                // Writes the destination "E" plus the target's
                                                                // number, or the sewer at position 2 for an overflow
                                                                // to the sewer. An overflow destination is left out
                                                                // while a manhole is present.
                                                                if (ViewModel.Elementen[elementnummer].Omschrijving.Equals("riool") && parameter.Naam.Equals("ovl"))
                                                                { systeemWriter.WriteElementString($"bst_{controlParameter}", $"E{ViewModel.Elementen[2].Nummer.ToString("D3")}"); }//rioolnr
                                                                else { systeemWriter.WriteElementString($"bst_{controlParameter}", $"E{ViewModel.Elementen[elementnummer].Nummer.ToString("D3")}"); }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            else
                                            {
                                                // Parsed first. The area and surface-level branches
                                                // may replace it with their measure value.
                                                double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);
                                                // The area uses measure 1 under the scenario rule,
                                                // then splits by the destination's laa_prc. For
                                                // example, 200 with 25 percent gives 150 for the
                                                // main part and 50 for the lowland.
                                                if (parameter.Naam.Equals("afv_opp"))
                                                {
                                                    if (varianten.IndexOf(variant) > 0 && element.Maatregelen[1].Actief) //element Oppervlak
                                                    {
                                                        switch (varianten.IndexOf(variant))
                                                        {
                                                            case 1:
                                                                if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); }
                                                                break;
                                                            default:
                                                                if (element.Maatregelen[1].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(element.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); } }
                                                                else { if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); } }
                                                                break;
                                                        }
                                                    }
                                                    neerslagOppervlak = waarde;
                                                    if (bestemming != null)
                                                    {
                                                        if (bestemming.Parameters.Where(SubParameter => SubParameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(bestemming.Parameters.Where(SubParameter => SubParameter.Naam.Equals("laa_prc")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double laagtePercentage);
                                                            if (subElement.Equals(0)) { neerslagOppervlak *= (100 - laagtePercentage) / 100; }
                                                            else if (subElement.Equals(1)) { neerslagOppervlak *= laagtePercentage / 100; }
                                                        }
                                                    }
                                                    // Street and roof areas add the split area to the
                                                    // running sum used for the sewer.
                                                    if (element.Omschrijving.Equals("straat") || element.Omschrijving.Contains("dak"))
                                                    {
                                                        aangeslotenOppervlak += neerslagOppervlak;
                                                    }
                                                    systeemWriter.WriteElementString(parameter.Naam, neerslagOppervlak.ToString(CultureInfo.InvariantCulture));
                                                    gegevensWriter.WriteElementString(parameter.Naam, neerslagOppervlak.ToString(CultureInfo.InvariantCulture));
                                                    // ref_opp equals the written area here. The block
                                                    // for elements with elm_bre can write ref_opp again.
                                                    systeemWriter.WriteElementString("ref_opp", neerslagOppervlak.ToString(CultureInfo.InvariantCulture));
                                                    gegevensWriter.WriteElementString("ref_opp", neerslagOppervlak.ToString(CultureInfo.InvariantCulture));
                                                }
                                                else if (parameter.Naam.Equals("mvd_niv"))
                                                {
                                                    // The surface level uses measure 2 under the
                                                    // scenario rule. The lowland part is lowered by
                                                    // laa_niv.
                                                    if (varianten.IndexOf(variant) > 0 && element.Maatregelen[2].Actief) //maaiveldniveau
                                                    {
                                                        switch (varianten.IndexOf(variant))
                                                        {
                                                            case 1:
                                                                if (!string.IsNullOrWhiteSpace(element.Maatregelen[2].Waarden[0].Double)) { double.TryParse(element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); }
                                                                break;
                                                            default:
                                                                if (element.Maatregelen[2].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(element.Maatregelen[2].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(element.Maatregelen[2].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); } }
                                                                else { if (!string.IsNullOrWhiteSpace(element.Maatregelen[2].Waarden[0].Double)) { double.TryParse(element.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde); } }
                                                                break;
                                                        }
                                                    }
                                                    double maaiveld = waarde;
                                                    double bergingWos;
                                                    if (bestemming != null)
                                                    {
                                                        if (bestemming.Parameters.Where(SubParameter => SubParameter.Naam.Equals("laa_niv")).FirstOrDefault() != null)
                                                        {
                                                            double.TryParse(bestemming.Parameters.Where(SubParameter => SubParameter.Naam.Equals("laa_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double laagteNiveau);
                                                            if (subElement.Equals(1)) { maaiveld -= laagteNiveau; }
                                                        }
                                                    }
                                                    // systeem.xml gets the level unscaled and
                                                    // gegevens.xml gets it divided by 1000. For example,
                                                    // 100 with laa_niv 300 gives −200 for the lowland
                                                    // and −0.2 in gegevens.xml.
                                                    systeemWriter.WriteElementString(parameter.Naam, maaiveld.ToString(CultureInfo.InvariantCulture));
                                                    gegevensWriter.WriteElementString(parameter.Naam, (maaiveld / 1000).ToString(CultureInfo.InvariantCulture));
                                                    bergingWos = 0;
                                                    // Storage above a level below zero equals its depth:
                                                    // −200 gives 200 in systeem.xml. gegevens.xml gets 0
                                                    // here in any case.
                                                    if (maaiveld < 0) { bergingWos = 0 - maaiveld; }
                                                    systeemWriter.WriteElementString("brg_wos", bergingWos.ToString(CultureInfo.InvariantCulture));
                                                    gegevensWriter.WriteElementString("brg_wos", 0.ToString(CultureInfo.InvariantCulture));
                                                }
                                                else
                                                {
                                                    systeemWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                    gegevensWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                }
                                            }
                                        }

                                        // Runs only for a top layer with a width. It derives the
                                        // length if missing, writes bgh_rel −1, sets the base
                                        // level and area, and calls BergingHoogteRelatiesAanmaken.
                                        if (parameters[0].Where(Parameter => Parameter.Naam.Equals("elm_bre")).FirstOrDefault() != null)
                                        {
                                            if (parameters[0].Where(Parameter => Parameter.Naam.Equals("elm_len")).FirstOrDefault() == null)
                                            {
                                                // Length from area and width: area / (width / 1000)
                                                // × 1000. For example, area 20 and width 4000 give
                                                // 5000.
                                                neerslagLengte = neerslagOppervlak / (neerslagBreedte / 1000) * 1000;
                                                gegevensWriter.WriteElementString("elm_len", neerslagLengte.ToString(CultureInfo.InvariantCulture));
                                            }
                                            systeemWriter.WriteElementString("bgh_rel", (-1).ToString(CultureInfo.InvariantCulture));
                                            // Reads the element's own mvd_niv, without measure
                                            // override or lowland lowering. The element must have
                                            // that parameter.
                                            double.TryParse(element.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double bodemNiveau);

                                            // Without area layout, the runoff area is set to 0 and
                                            // ref_opp is length times width scaled. With it, the
                                            // base level is lowered by the height and stored as
                                            // bod_niv.
                                            if (!element.Groep.Indeling.Oppervlak)
                                            {
                                                systeemWriter.WriteElementString("afv_opp", 0.ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("ref_opp", (neerslagLengte / 1000 * neerslagBreedte / 1000).ToString(CultureInfo.InvariantCulture));
                                                gegevensWriter.WriteElementString("ref_opp", (neerslagLengte / 1000 * neerslagBreedte / 1000).ToString(CultureInfo.InvariantCulture));
                                            }
                                            else
                                            {
                                                bodemNiveau = bodemNiveau - neerslagHoogte;
                                                gegevensWriter.WriteElementString("bod_niv", (bodemNiveau / 1000).ToString(CultureInfo.InvariantCulture));
                                            }

                                            // The area is replaced by length times width: 5000 ×
                                            // 4000 scaled gives 20. The foundation block reuses
                                            // this value for ref_opp, the drain discharge and the
                                            // porous volume.
                                            neerslagOppervlak = neerslagLengte / 1000 * neerslagBreedte / 1000;

                                            // The top-layer volume is computed only when a height
                                            // is given. For example, 20 × 0.5 gives 10.
                                            if (parameters[0].Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                            { neerslagVolume = neerslagOppervlak * (neerslagHoogte / 1000); }

                                            // Scaled base level, length, width and height for this
                                            // part. The three foundation dimensions are 0 and the
                                            // flag is 0, while the foundation call below passes 1.
                                            BergingHoogteRelatiesAanmaken(outputDirectory, rwzi, bodemNiveau / 1000,
                                                                        neerslagLengte / 1000,
                                                                        neerslagBreedte / 1000,
                                                                        neerslagHoogte / 1000,
                                                                        0, 0, 0, element, 0, varianten.IndexOf(variant));
                                        }
                                        // Passage data is written only for the main part and only
                                        // when a destination element is set. The destination's
                                        // surface level, with its measure 2 override, is used as
                                        // the counter level.
                                        if (element.Doorlaat && subElement.Equals(0) && element.DoorlaatBestemming != null)
                                        {
                                            double.TryParse(element.DoorlaatBestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("mvd_niv")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double bestemming_Waterstand);
                                            if (varianten.IndexOf(variant) > 0 && element.DoorlaatBestemming.Maatregelen[2].Actief) //bestemming Doorlaatniveau
                                            {
                                                switch (varianten.IndexOf(variant))
                                                {
                                                    case 1:
                                                        if (!string.IsNullOrWhiteSpace(element.DoorlaatBestemming.Maatregelen[2].Waarden[0].Double)) { double.TryParse(element.DoorlaatBestemming.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out bestemming_Waterstand); }
                                                        break;
                                                    default:
                                                        if (element.DoorlaatBestemming.Maatregelen[2].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(element.DoorlaatBestemming.Maatregelen[2].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(element.DoorlaatBestemming.Maatregelen[2].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out bestemming_Waterstand); } }
                                                        else { if (!string.IsNullOrWhiteSpace(element.DoorlaatBestemming.Maatregelen[2].Waarden[0].Double)) { double.TryParse(element.DoorlaatBestemming.Maatregelen[2].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out bestemming_Waterstand); } }
                                                        break;
                                                }
                                            }
                                            //klep doorlaat
                                            if (doorlaatAan && ViewModel.Elementen.IndexOf(element.DoorlaatBestemming) < ViewModel.Elementen.IndexOf(element))
                                            {
                                                // Written only when the passage is on and the
                                                // destination lies earlier in the list. The code is
                                                // "K", the destination's three-digit number and "D".
                                                // For example, 3 gives "K003D".
                                                systeemWriter.WriteElementString("bst_drl", $"K{element.DoorlaatBestemming.Nummer.ToString("D3")}D");//bestemming Code
                                                systeemWriter.WriteElementString("drl_dx", 25.ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("drl_hoogte", diameterDoorlaat.ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("drl_drempel_h", (DrempelniveauDoorlaat / 1000).ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("drl_drempel_h_c", (bestemming_Waterstand / 1000).ToString(CultureInfo.InvariantCulture));
                                                // The type is the raw text of the first parameter of
                                                // the passage pump type.
                                                systeemWriter.WriteElementString("drl_type", doorlaatGemaal.Parameters.FirstOrDefault().Double.ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("drl_vrm", 0.ToString(CultureInfo.InvariantCulture));
                                            }

                                            //doorlaat
                                            if (ViewModel.Elementen.IndexOf(element.DoorlaatBestemming) < ViewModel.Elementen.IndexOf(element))
                                            {
                                                // gegevens.xml gets the passage whenever the
                                                // destination is earlier in the list, with drl_aan
                                                // telling whether it is on. Its step value is 10,
                                                // while systeem.xml gets 25.
                                                gegevensWriter.WriteElementString("drl_aan", doorlaatAan.ToString(CultureInfo.InvariantCulture));
                                                // Pump text "3" stores the valve as off and "-3" as
                                                // on. Any other text writes no valve element.
                                                if (doorlaatGemaal.Parameters.FirstOrDefault().Double.Equals("3")) { gegevensWriter.WriteElementString("drl_klep_aan", false.ToString(CultureInfo.InvariantCulture)); }//gemaal
                                                else if (doorlaatGemaal.Parameters.FirstOrDefault().Double.Equals("-3")) { gegevensWriter.WriteElementString("drl_klep_aan", true.ToString(CultureInfo.InvariantCulture)); }
                                                gegevensWriter.WriteElementString("drl", (element.DoorlaatBestemming.Nummer - 1).ToString(CultureInfo.InvariantCulture));//bestemming Code
                                                gegevensWriter.WriteElementString("drl_drempel_h", (DrempelniveauDoorlaat / 1000).ToString(CultureInfo.InvariantCulture));
                                                gegevensWriter.WriteElementString("drl_hoogte", diameterDoorlaat.ToString(CultureInfo.InvariantCulture));
                                                gegevensWriter.WriteElementString("drl_dx", 10.ToString(CultureInfo.InvariantCulture));
                                                gegevensWriter.WriteElementString("drl_type", doorlaatGemaal.Parameters.FirstOrDefault().Double.ToString(CultureInfo.InvariantCulture));
                                            }
                                        }
                                        // Closes this top layer's voorziening in both files, in
                                        // the same order in which they were opened.
                                        gegevensWriter.WriteEndElement();
                                        systeemWriter.WriteEndElement();
                                    }
                                    else { rwzi--; }

                                    //fundering
                                    if (element.FunderingOnderdeel != null)
                                    {
                                        // Foundation part, numbered rwzi + 1. That is the
                                        // element's own number when the top layer was skipped.
                                        double funderingHoogte = 0;
                                        double voorzieningLengte = 0;
                                        double voorzieningBreedte = 0;
                                        double voorzieningHoogte = 0;

                                        systeemWriter.WriteStartElement("Voorziening");
                                        systeemWriter.WriteAttributeString("nr", (rwzi + 1).ToString());
                                        systeemWriter.WriteElementString("groep", elementSub);

                                        if (!string.IsNullOrWhiteSpace(element.RainToolsOmschrijving))
                                        {
                                            if (!string.IsNullOrWhiteSpace(element.FunderingOnderdeel.Omschrijving))
                                            {
                                                systeemWriter.WriteElementString("omschrijving", $"{element.RainToolsOmschrijving} {element.FunderingOnderdeel.Omschrijving}");
                                            }
                                            else { systeemWriter.WriteElementString("omschrijving", element.RainToolsOmschrijving); }
                                        }
                                        else { systeemWriter.WriteElementString("omschrijving", element.FunderingOnderdeel.Omschrijving); }

                                        // Without a top layer, the foundation takes the element's
                                        // area with its measure 1 override. There is no lowland
                                        // split here, and only roofs add to the sewer sum.
                                        if (toplaagOnderdeel.Omschrijving.Equals("geen"))//harde voorziening is geen
                                        {
                                            double.TryParse(element.Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagOppervlak);
                                            if (varianten.IndexOf(variant) > 0 && element.Maatregelen[1].Actief) //element Oppervlak
                                            {
                                                switch (varianten.IndexOf(variant))
                                                {
                                                    case 1:
                                                        if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagOppervlak); }
                                                        break;
                                                    default:
                                                        if (element.Maatregelen[1].Varianten[varianten.IndexOf(variant) - 2]) { if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double)) { double.TryParse(element.Maatregelen[1].Waarden[varianten.IndexOf(variant) - 1].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagOppervlak); } }
                                                        else { if (!string.IsNullOrWhiteSpace(element.Maatregelen[1].Waarden[0].Double)) { double.TryParse(element.Maatregelen[1].Waarden[0].Double, NumberStyles.Any, CultureInfo.InvariantCulture, out neerslagOppervlak); } }
                                                        break;
                                                }
                                            }
                                            systeemWriter.WriteElementString("afv_opp", neerslagOppervlak.ToString(CultureInfo.InvariantCulture));
                                            if (element.Omschrijving.Contains("dak"))
                                            {
                                                aangeslotenOppervlak += neerslagOppervlak;
                                            }
                                        }

                                        // ref_opp is whatever area the steps above left. With a
                                        // top layer, that is the split area or the one derived
                                        // from length and width.
                                        systeemWriter.WriteElementString("ref_opp", neerslagOppervlak.ToString(CultureInfo.InvariantCulture));// oppervlak
                                        gegevensWriter.WriteStartElement("voorziening");
                                        gegevensWriter.WriteAttributeString("afkoppelpercentage", 0.ToString());
                                        gegevensWriter.WriteAttributeString("actief", true.ToString());
                                        gegevensWriter.WriteAttributeString("groep", elementSub);

                                        if (!string.IsNullOrWhiteSpace(element.RainToolsOmschrijving))
                                        {
                                            if (!string.IsNullOrWhiteSpace(element.FunderingOnderdeel.Omschrijving))
                                            {
                                                gegevensWriter.WriteAttributeString("omschrijving", $"{element.RainToolsOmschrijving} {element.FunderingOnderdeel.Omschrijving}");
                                            }
                                            else
                                            { gegevensWriter.WriteAttributeString("omschrijving", element.RainToolsOmschrijving); }
                                        }
                                        else
                                        { gegevensWriter.WriteAttributeString("omschrijving", element.FunderingOnderdeel.Omschrijving); }

                                        // afv_opp appears in gegevens.xml only when the top layer
                                        // is "geen", matching systeem.xml.
                                        if (toplaagOnderdeel.Omschrijving.Equals("geen"))//harde voorziening is geen
                                        { gegevensWriter.WriteElementString("afv_opp", neerslagOppervlak.ToString(CultureInfo.InvariantCulture)); }
                                        gegevensWriter.WriteElementString("ref_opp", neerslagOppervlak.ToString(CultureInfo.InvariantCulture));

                                        foreach (OnderdeelParameter parameter in element.FunderingOnderdeel.Parameters)
                                        {
                                            // Type code "0K" plus the number when there is no top
                                            // layer, otherwise "0" plus the type letter plus the
                                            // number. For example, rwzi 4 gives "0K005".
                                            if (parameter.Code.Equals("type"))
                                            {
                                                string voorzieningType = string.Empty;
                                                if (toplaagOnderdeel.Omschrijving.Equals("geen"))//harde voorziening is geen
                                                { voorzieningType = "0K" + (rwzi + 1).ToString("D3"); }
                                                else { voorzieningType = "0" + parameter.BeginWaarde + (rwzi + 1).ToString("D3"); }

                                                systeemWriter.WriteElementString(parameter.Code, voorzieningType);

                                                // A foundation of type "G" receives the pump-type
                                                // parameters as numbers. ku_hor is included only
                                                // when the top type is "N".
                                                if (parameter.BeginWaarde.Equals("G"))
                                                {
                                                    foreach (Parameter parameter_ in tussenbemalingGemaal.Parameters)
                                                    {
                                                        double.TryParse(parameter_.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double voorziening_parameterValue);
                                                        if (parameter_.Naam.Equals("ku_hor"))
                                                        {
                                                            if (element.ToplaagOnderdeel.Parameters.Where(SubParameter => SubParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N"))
                                                            {
                                                                systeemWriter.WriteElementString(parameter_.Naam, voorziening_parameterValue.ToString(CultureInfo.InvariantCulture));
                                                                gegevensWriter.WriteElementString(parameter_.Naam, voorziening_parameterValue.ToString(CultureInfo.InvariantCulture));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            systeemWriter.WriteElementString(parameter_.Naam, voorziening_parameterValue.ToString(CultureInfo.InvariantCulture));
                                                            gegevensWriter.WriteElementString(parameter_.Naam, voorziening_parameterValue.ToString(CultureInfo.InvariantCulture));
                                                        }
                                                    }
                                                }
                                            }
                                            else { systeemWriter.WriteElementString(parameter.Code, parameter.BeginWaarde); if (parameter.Opslaan) { gegevensWriter.WriteElementString(parameter.Code, parameter.BeginWaarde); } }
                                        }

                                        // With a foundation height, a top layer of type "N" widens
                                        // the foundation by that height on each side: 5000 + 2 ×
                                        // 300 gives 5600. Other types get a square of side √area ×
                                        // 1000 in systeem.xml. For example, area 16 gives 4000.
                                        if (parameters[1].Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault() != null)
                                        {
                                            double.TryParse(parameters[1].Where(Parameter => Parameter.Naam.Equals("elm_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);

                                            if (element.ToplaagOnderdeel.Parameters.Where(OnderdeelParameter => OnderdeelParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N"))
                                            {
                                                voorzieningLengte = (neerslagLengte + waarde * 2);
                                                voorzieningBreedte = (neerslagBreedte + waarde * 2);
                                            }
                                            else
                                            {
                                                voorzieningLengte = Math.Sqrt(neerslagOppervlak) * 1000;
                                                voorzieningBreedte = Math.Sqrt(neerslagOppervlak) * 1000;

                                                systeemWriter.WriteElementString("elm_len", voorzieningLengte.ToString(CultureInfo.InvariantCulture));
                                                systeemWriter.WriteElementString("elm_bre", voorzieningBreedte.ToString(CultureInfo.InvariantCulture));
                                            }
                                        }

                                        {
                                            double bergingOppervlakte = 0;

                                            double brg_bak_creat = 0;
                                            // Foundation parameters in list order. Some branches
                                            // depend on earlier ones: elm_por needs the height
                                            // from elm_hoo, and drl_bre reads vocht_brg and
                                            // brg_bak directly.
                                            foreach (Parameter parameter in parameters[1])
                                            {
                                                double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);
                                                // vocht_brg and brg_bak add up. brg_bak is written
                                                // to systeem.xml with the running total so far.
                                                if (parameter.Naam.Equals("vocht_brg") || parameter.Naam.Equals("brg_bak"))
                                                {
                                                    bergingOppervlakte += waarde;
                                                    if (parameter.Naam.Equals("vocht_brg"))
                                                    {
                                                        // The moisture storage is also the switch-on and
                                                        // switch-off level of discharge 1.
                                                        brg_bak_creat = waarde;

                                                        gegevensWriter.WriteElementString("vocht_brg", brg_bak_creat.ToString(CultureInfo.InvariantCulture));
                                                        systeemWriter.WriteElementString("led1_aan", brg_bak_creat.ToString(CultureInfo.InvariantCulture));
                                                        systeemWriter.WriteElementString("led1_uit", brg_bak_creat.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                    else
                                                    {
                                                        systeemWriter.WriteElementString("brg_bak", bergingOppervlakte.ToString(CultureInfo.InvariantCulture));
                                                        // gegevens.xml stores brg_bak only when it is
                                                        // positive.
                                                        if (waarde > 0)
                                                        { gegevensWriter.WriteElementString("brg_bak", waarde.ToString(CultureInfo.InvariantCulture)); }
                                                    }
                                                }
                                                else if (parameter.Naam.Equals("elm_hoo"))
                                                {
                                                    // voorzieningHoogte is the foundation height plus
                                                    // the top height, used by elm_por. For type "N",
                                                    // relations are generated with base level −height /
                                                    // 1000, outer dimensions and the top's inner
                                                    // dimensions. For example, 300 under 5000×4000×500
                                                    // gives −0.3, 5.6, 4.6, 0.8 and 5, 4, 0.5.
                                                    double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out funderingHoogte);
                                                    voorzieningHoogte = waarde + neerslagHoogte;
                                                    if (element.ToplaagOnderdeel.Parameters.Where(SubParameter => SubParameter.Code.Equals("type")).FirstOrDefault().BeginWaarde.Equals("N"))
                                                    {
                                                        systeemWriter.WriteElementString("bgh_rel", (-1).ToString(CultureInfo.InvariantCulture));
                                                        BergingHoogteRelatiesAanmaken(outputDirectory, rwzi + 1, waarde * -1 / 1000,
                                                                                     (neerslagLengte + 2 * waarde) / 1000,
                                                                                     (neerslagBreedte + 2 * waarde) / 1000,
                                                                                     (neerslagHoogte + waarde) / 1000,
                                                                                     neerslagLengte / 1000,
                                                                                     neerslagBreedte / 1000,
                                                                                     neerslagHoogte / 1000, element, 1, varianten.IndexOf(variant));
                                                    }
                                                    else
                                                    {
                                                        // For other top types the height is written as the
                                                        // element height and as elm_niv.
                                                        systeemWriter.WriteElementString(parameter.Naam, funderingHoogte.ToString(CultureInfo.InvariantCulture));
                                                        systeemWriter.WriteElementString("elm_niv", funderingHoogte.ToString(CultureInfo.InvariantCulture));
                                                        gegevensWriter.WriteElementString("elm_niv", funderingHoogte.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                }
                                                else if (parameter.Naam.Equals("dbt_hgt_led"))
                                                {
                                                    // A positive exponent turns on a 101-row discharge
                                                    // table with F_hoogte = step/100 and F_debiet =
                                                    // (step/100)^exponent. For example, exponent 2 at
                                                    // step 50 gives 0.5 and 0.25. The file is deleted at
                                                    // the start of the next run.
                                                    double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double part);

                                                    if (part > 0)
                                                    {
                                                        gegevensWriter.WriteElementString($"{parameter.Naam}_aan", true.ToString());

                                                        gegevensWriter.WriteElementString(parameter.Naam, part.ToString(CultureInfo.InvariantCulture));
                                                        using (XmlWriter dbt_hgtWriter = XmlWriter.Create(Path.Combine(outputDirectory, $"dbt_hgt_{(rwzi + 1).ToString("D3")}_led.xml")))
                                                        {
                                                            dbt_hgtWriter.WriteStartDocument();
                                                            dbt_hgtWriter.WriteStartElement("Debiet_h");
                                                            for (int stap = 0; stap <= 100; stap++)
                                                            {
                                                                dbt_hgtWriter.WriteStartElement("Stap");
                                                                dbt_hgtWriter.WriteAttributeString("nr", stap.ToString());
                                                                dbt_hgtWriter.WriteElementString("F_hoogte", (stap / 100.0).ToString(CultureInfo.InvariantCulture));
                                                                dbt_hgtWriter.WriteElementString("F_debiet", Math.Pow((stap / 100.0), part).ToString(CultureInfo.InvariantCulture));
                                                                dbt_hgtWriter.WriteEndElement();
                                                            }
                                                            dbt_hgtWriter.WriteEndElement();
                                                            dbt_hgtWriter.WriteEndDocument();
                                                        }
                                                    }
                                                    else { gegevensWriter.WriteElementString($"{parameter.Naam}_aan", false.ToString()); }
                                                }
                                                else if (parameter.Naam.Equals("drl_bre"))
                                                {
                                                    // drl_bre −1 sets the discharge to 999. Otherwise
                                                    // the drain height is capped at vocht_brg + brg_bak,
                                                    // both of which must exist. For example, width 100,
                                                    // height 150 and sum 300 over area 20 give X = 200
                                                    // and a discharge of about 3566. drl_hoo itself is
                                                    // not written.
                                                    double.TryParse(parameters[1].Where(SubParameter => SubParameter.Naam.Equals("drl_hoo")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double doorlaat_Hoogte);
                                                    double doorlaat_Debiet = 0;
                                                    if (waarde.Equals(-1))
                                                    {
                                                        doorlaat_Debiet = 999;
                                                    }
                                                    else
                                                    {
                                                        double.TryParse(parameters[1].Where(SubParameter => SubParameter.Naam.Equals("vocht_brg")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double doorlatenHoogte_1);
                                                        double.TryParse(parameters[1].Where(SubParameter => SubParameter.Naam.Equals("brg_bak")).FirstOrDefault().Double, NumberStyles.Any, CultureInfo.InvariantCulture, out double doorlatenHoogte_2);
                                                        if (doorlaat_Hoogte > doorlatenHoogte_1 + doorlatenHoogte_2) { doorlaat_Hoogte = doorlatenHoogte_1 + doorlatenHoogte_2; }
                                                        double doorlaat_X = doorlatenHoogte_1 + doorlatenHoogte_2 - doorlaat_Hoogte * 2 / 3;
                                                        // Width/1000 × (2/3 × height)/1000 × √(2 × 9.81 × X
                                                        // / 1000), divided by the area and scaled by 3600
                                                        // and 1000. This is the value written as deb_led in
                                                        // both files.
                                                        doorlaat_Debiet = (waarde / 1000) * (doorlaat_Hoogte * 2 / 3) / 1000 * Math.Sqrt((2 * 9.81 * doorlaat_X) / 1000) / neerslagOppervlak * 60 * 60 * 1000;
                                                    }

                                                    systeemWriter.WriteElementString("deb_led", doorlaat_Debiet.ToString(CultureInfo.InvariantCulture));
                                                    gegevensWriter.WriteElementString("deb_led", doorlaat_Debiet.ToString(CultureInfo.InvariantCulture));
                                                }
                                                else if (parameter.Naam.Equals("elm_por"))
                                                {
                                                    // Pore storage is the outer volume minus the
                                                    // top-layer volume, over the area, times 1000, and
                                                    // times the porosity unless the foundation is
                                                    // "geen". For example, (20.608 − 10) / 20 × 1000 ×
                                                    // 0.3 ≈ 159.1. It is written as brg_bak, and an area
                                                    // of 0 leaves it at 0.
                                                    double por_Colo = 0;
                                                    if (neerslagOppervlak > 0) { por_Colo = ((voorzieningLengte / 1000) * (voorzieningBreedte / 1000) * (voorzieningHoogte / 1000) - neerslagVolume) / neerslagOppervlak * 1000; }

                                                    if (!fundering.Omschrijving.Equals("geen"))
                                                    {
                                                        por_Colo = por_Colo * waarde;

                                                        systeemWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                        gegevensWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                    else
                                                    {
                                                        systeemWriter.WriteElementString(parameter.Naam, 1.ToString(CultureInfo.InvariantCulture));
                                                        gegevensWriter.WriteElementString(parameter.Naam, 1.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                    systeemWriter.WriteElementString("brg_bak", por_Colo.ToString(CultureInfo.InvariantCulture));
                                                }
                                                else if (parameter.Naam.Equals("vdp_fct"))
                                                {
                                                    // Without a top layer the factor is raised by 1, so
                                                    // 0.5 is written as 1.5.
                                                    if (toplaagOnderdeel.Omschrijving.Equals("geen"))
                                                    {
                                                        systeemWriter.WriteElementString(parameter.Naam, (waarde + 1).ToString(CultureInfo.InvariantCulture));//harde voorziening is geen
                                                        gegevensWriter.WriteElementString(parameter.Naam, (waarde + 1).ToString(CultureInfo.InvariantCulture));
                                                    }
                                                    else
                                                    {
                                                        systeemWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                        gegevensWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture));
                                                    }
                                                }
                                                else if (!parameter.Naam.Equals("drl_hoo")) { systeemWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture)); gegevensWriter.WriteElementString(parameter.Naam, waarde.ToString(CultureInfo.InvariantCulture)); }
                                            }

                                            // For a drainage layer, the element's links are
                                            // written here instead of in the top layer. Without a
                                            // target, gegevens.xml stores rwzi, which is this
                                            // foundation's number minus 1.
                                            if (element.FunderingOnderdeel.Omschrijving.Equals("drainagelaag"))
                                            {
                                                foreach (Parameter parameter in element.Parameters.Where(Parameter => Parameter.Actief))
                                                {
                                                    double.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out waarde);
                                                    if (parameter.Naam.Equals("led") || parameter.Naam.Equals("ovl"))
                                                    {
                                                        if (parameter.Int.HasValue)
                                                        {
                                                            int elementnummer = parameter.Int.Value;
                                                            int maatregelIndex = 0;
                                                            if (parameter.Naam.Equals("led")) { maatregelIndex = 6; }//led
                                                            else if (parameter.Naam.Equals("ovl")) { maatregelIndex = 7; }//ovl
                                                            if (varianten.IndexOf(variant) > 0 && element.Maatregelen[maatregelIndex].Actief)
                                                            {
                                                                switch (varianten.IndexOf(variant))
                                                                {
                                                                    case 1:
                                                                        elementnummer = element.Maatregelen[maatregelIndex].Waarden[0].Int.Value;
                                                                        break;
                                                                    default:
                                                                        if (element.Maatregelen[maatregelIndex].Varianten[varianten.IndexOf(variant) - 2])
                                                                        { elementnummer = element.Maatregelen[maatregelIndex].Waarden[varianten.IndexOf(variant) - 1].Int.Value; }
                                                                        else { elementnummer = element.Maatregelen[maatregelIndex].Waarden[0].Int.Value; }
                                                                        break;
                                                                }
                                                            }

                                                            if (elementnummer > 0)
                                                            {
                                                                if (ViewModel.Elementen[elementnummer].Omschrijving.Equals("riool"))
                                                                { gegevensWriter.WriteElementString(parameter.Naam, (ViewModel.Elementen[2].Nummer - 1).ToString()); }//rioolnr
                                                                else { gegevensWriter.WriteElementString(parameter.Naam, (ViewModel.Elementen[elementnummer].Nummer - 1).ToString()); }
                                                            }
                                                            else { gegevensWriter.WriteElementString(parameter.Naam, rwzi.ToString()); }

                                                            if (!ViewModel.Elementen.IndexOf(element).Equals(elementnummer) && !elementnummer.Equals(0))
                                                            {
                                                                if (ViewModel.Elementen[elementnummer].Omschrijving.Equals("riool"))
                                                                { systeemWriter.WriteElementString($"bst_{parameter.Naam}", $"E{ViewModel.Elementen[2].Nummer.ToString("D3")}"); }//rioolnr
                                                                else { systeemWriter.WriteElementString($"bst_{parameter.Naam}", $"E{ViewModel.Elementen[elementnummer].Nummer.ToString("D3")}"); }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            // Closes the foundation voorziening in both files.
                                            gegevensWriter.WriteEndElement();
                                            systeemWriter.WriteEndElement();
                                        }
                                    }
                                }
                            }
                        }
                        systeemWriter.WriteEndElement();
                        systeemWriter.WriteEndDocument();
                    }
                    // Closes voorzieningen in gegevens.xml, which was opened before systeem.xml.
                    gegevensWriter.WriteEndElement();

                    //belasting
                    gegevensWriter.WriteStartElement("grondgebruiken");

                    // Land-use pass. It writes the grid cells of each active part, with the same
                    // activity and option rules as the writing pass.
                    foreach (Element element in ViewModel.Elementen)
                    {
                        bool ElementActief = element.Actief;

                        if (varianten.IndexOf(variant) > 0 && element.Maatregelen[0].Actief) //elementen
                        {
                            switch (varianten.IndexOf(variant))
                            {
                                case 1:
                                    ElementActief = element.Maatregelen[0].Waarden[0].Bool.Value;
                                    break;
                                default:
                                    if (element.Maatregelen[0].Varianten[varianten.IndexOf(variant) - 2]) { ElementActief = element.Maatregelen[0].Waarden[varianten.IndexOf(variant) - 1].Bool.Value; }
                                    else { ElementActief = element.Maatregelen[0].Waarden[0].Bool.Value; }
                                    break;
                            }
                        }

                        if (ElementActief)
                        {
                            ElementType toplaagOnderdeel = element.PrimaireOptie;
                            ElementType fundering = element.SecundaireOptie;
                            ElementType bestemming = element.TertiaireOptie;

                            if (varianten.IndexOf(variant) > 0)
                            {
                                if (element.Maatregelen[3].Actief) //gemaal
                                {
                                    switch (varianten.IndexOf(variant))
                                    {
                                        case 1:
                                            toplaagOnderdeel = element.Maatregelen[3].Waarden[0].ElementType;
                                            break;
                                        default:
                                            if (element.Maatregelen[3].Varianten[varianten.IndexOf(variant) - 2]) { toplaagOnderdeel = element.Maatregelen[3].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                            else { toplaagOnderdeel = element.Maatregelen[3].Waarden[0].ElementType; }
                                            break;
                                    }
                                }
                                if (element.Maatregelen[4].Actief) //fundering
                                {
                                    switch (varianten.IndexOf(variant))
                                    {
                                        case 1:
                                            fundering = element.Maatregelen[4].Waarden[0].ElementType;
                                            break;
                                        default:
                                            if (element.Maatregelen[4].Varianten[varianten.IndexOf(variant) - 2]) { fundering = element.Maatregelen[4].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                            else { fundering = element.Maatregelen[4].Waarden[0].ElementType; }
                                            break;
                                    }
                                }
                                if (element.Maatregelen[5].Actief) //bestemming
                                {
                                    switch (varianten.IndexOf(variant))
                                    {
                                        case 1:
                                            bestemming = element.Maatregelen[5].Waarden[0].ElementType;
                                            break;
                                        default:
                                            if (element.Maatregelen[5].Varianten[varianten.IndexOf(variant) - 2]) { bestemming = element.Maatregelen[5].Waarden[varianten.IndexOf(variant) - 1].ElementType; }
                                            else { bestemming = element.Maatregelen[5].Waarden[0].ElementType; }
                                            break;
                                    }
                                }
                            }

                            // Here aantalAfvoervoorzieningen counts parts, not numbers: 2 means a lowland split.
                            int aantalAfvoervoorzieningen = 1;
                            if (bestemming != null)
                            {
                                if (bestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_prc")).FirstOrDefault() != null)
                                { if (bestemming.Parameters.Where(Parameter => Parameter.Naam.Equals("laa_niv")).FirstOrDefault() != null && !bestemming.Omschrijving.Equals("geen")) { aantalAfvoervoorzieningen = 2; } }
                            }

                            for (int subElement = 0; subElement < aantalAfvoervoorzieningen; subElement++)
                            {
                                string elementSub = element.Omschrijving;
                                if (subElement.Equals(1)) { elementSub = $"{element.Omschrijving} laagte"; }

                                gegevensWriter.WriteStartElement("grondgebruik");
                                gegevensWriter.WriteAttributeString("bebouwd", true.ToString());
                                gegevensWriter.WriteAttributeString("particulier", true.ToString());
                                gegevensWriter.WriteAttributeString("omschrijving", elementSub);
                                gegevensWriter.WriteAttributeString("groep", element.RainToolsGroep);
                                // Without a top layer, only group "A" gets a soort: "a" for a roof
                                // foundation or a "geen limiet" destination, otherwise "c". Other
                                // groups then get no soort attribute.
                                if (toplaagOnderdeel.Omschrijving.Equals("geen"))
                                {
                                    if (element.RainToolsGroep.Equals("A"))
                                    {
                                        if (fundering != null && (fundering.Omschrijving.Equals("hellend dak") || fundering.Omschrijving.Equals("plat dak"))) { gegevensWriter.WriteAttributeString("soort", "a"); }
                                        else if (bestemming != null && bestemming.Omschrijving.Equals("geen limiet")) { gegevensWriter.WriteAttributeString("soort", "a"); }
                                        else { gegevensWriter.WriteAttributeString("soort", "c"); }
                                    }
                                }
                                else { gegevensWriter.WriteAttributeString("soort", element.RainToolsSoort); }

                                // A third of the rows and columns, rounded down, forms the border
                                // that belongs to the main part. For example, 7 rows and 6 columns
                                // give 2 and 2. The lowland then holds rows 2 to 4 and columns 2
                                // to 3 (6 cells), and the main part the other 36.
                                int rijbeeld = (int)Math.Floor(element.Rijen[varianten.IndexOf(variant)] / 3d);
                                int kolombeeld = (int)Math.Floor(element.Kolommen[varianten.IndexOf(variant)] / 3d);

                                gegevensWriter.WriteStartElement("rechthoeken");
                                // Cell positions are the element's scenario offset plus the loop
                                // position. The element's Niveau is written on each cell.
                                for (int rij = 0; rij < element.Rijen[varianten.IndexOf(variant)]; rij++)
                                {
                                    for (int kolom = 0; kolom < element.Kolommen[varianten.IndexOf(variant)]; kolom++)
                                    {
                                        if (aantalAfvoervoorzieningen.Equals(2))
                                        {
                                            if (subElement.Equals(0))
                                            {
                                                if ((rij < rijbeeld || rij >= element.Rijen[varianten.IndexOf(variant)] - rijbeeld
                                                    || kolom < kolombeeld || kolom >= element.Kolommen[varianten.IndexOf(variant)] - kolombeeld))
                                                {
                                                    gegevensWriter.WriteStartElement("rechthoek");
                                                    gegevensWriter.WriteAttributeString("niveau", element.Niveau.ToString()); gegevensWriter.WriteAttributeString("rij", (element.Rij[varianten.IndexOf(variant)] + rij).ToString()); gegevensWriter.WriteAttributeString("kolom", (element.Kolom[varianten.IndexOf(variant)] + kolom).ToString()); gegevensWriter.WriteEndElement();
                                                }
                                            }
                                            else if (subElement.Equals(1) && (rij >= rijbeeld && rij < element.Rijen[varianten.IndexOf(variant)] - rijbeeld
                                                                              && kolom >= kolombeeld && kolom < element.Kolommen[varianten.IndexOf(variant)] - kolombeeld))
                                            {
                                                gegevensWriter.WriteStartElement("rechthoek");
                                                gegevensWriter.WriteAttributeString("niveau", element.Niveau.ToString());
                                                gegevensWriter.WriteAttributeString("rij", (element.Rij[varianten.IndexOf(variant)] + rij).ToString());
                                                gegevensWriter.WriteAttributeString("kolom", (element.Kolom[varianten.IndexOf(variant)] + kolom).ToString());
                                                gegevensWriter.WriteEndElement();
                                            }
                                        }
                                        else
                                        {
                                            gegevensWriter.WriteStartElement("rechthoek");
                                            gegevensWriter.WriteAttributeString("niveau", element.Niveau.ToString());
                                            gegevensWriter.WriteAttributeString("rij", (element.Rij[varianten.IndexOf(variant)] + rij).ToString());
                                            gegevensWriter.WriteAttributeString("kolom", (element.Kolom[varianten.IndexOf(variant)] + kolom).ToString());
                                            gegevensWriter.WriteEndElement();
                                        }
                                    }
                                }
                                gegevensWriter.WriteEndElement();
                                gegevensWriter.WriteEndElement();
                            }
                        }
                    }
                    gegevensWriter.WriteEndElement();
                    // Fixed plan-layout attributes, written without regard to the element grid,
                    // followed by empty sections.
                    gegevensWriter.WriteStartElement("gebieden"); gegevensWriter.WriteEndElement(); //gebieden

                    gegevensWriter.WriteStartElement("plattegrond");
                    gegevensWriter.WriteAttributeString("rasterlengte", 1.ToString());
                    gegevensWriter.WriteAttributeString("rijen", 40.ToString());
                    gegevensWriter.WriteAttributeString("kolommen", 29.ToString());
                    gegevensWriter.WriteAttributeString("rijselectie", 1.ToString());
                    gegevensWriter.WriteAttributeString("kolomselectie", 1.ToString());
                    gegevensWriter.WriteEndElement();//plattegrond

                    gegevensWriter.WriteStartElement("fontein"); gegevensWriter.WriteEndElement();
                    gegevensWriter.WriteStartElement("blootstellingen"); gegevensWriter.WriteEndElement();
                    gegevensWriter.WriteStartElement("verontreinigingen"); gegevensWriter.WriteEndElement();

                    // Soil permeability written as the raw text of the first underwater element's
                    // pump-type ku_vrt and ku_hor, which must both exist.
                    gegevensWriter.WriteStartElement("bodem");
                    gegevensWriter.WriteAttributeString("Doorlatendheid_verticaal", tussenbemalingGemaal.Parameters.Where(Parameter => Parameter.Naam.Equals("ku_vrt")).FirstOrDefault().Double);
                    gegevensWriter.WriteAttributeString("Doorlatendheid_horizontaal", tussenbemalingGemaal.Parameters.Where(Parameter => Parameter.Naam.Equals("ku_hor")).FirstOrDefault().Double);
                    gegevensWriter.WriteAttributeString("Niveau", 0.ToString());
                    gegevensWriter.WriteEndElement();

                    gegevensWriter.WriteStartElement("belasting");
                    {
                        // Unlike the control file, every series parameter is written here: dates
                        // without the one-day shift, booleans, both pauses (0 when blank) and the
                        // others as String.
                        gegevensWriter.WriteStartElement("reeks");
                        foreach (Parameter parameter in ViewModel.ReeksParameters)
                        {
                            if (parameter.DateTime.HasValue) //alle kalenderknoppen
                            { DateTime Datum = parameter.DateTime.Value; gegevensWriter.WriteAttributeString(parameter.Naam, Datum.ToString("yyyy MM dd")); }
                            else if (parameter.Bool.HasValue) //all overige knoppen
                            { gegevensWriter.WriteAttributeString(parameter.Naam, parameter.Bool.Value.ToString()); }
                            else if (parameter.Naam.Equals("Overloop_pauze"))
                            {
                                int.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int OverloopPauze);
                                if (!string.IsNullOrWhiteSpace(parameter.Double)) { gegevensWriter.WriteAttributeString(parameter.Naam, OverloopPauze.ToString(CultureInfo.InvariantCulture)); }
                                else { gegevensWriter.WriteAttributeString(parameter.Naam, 0.ToString(CultureInfo.InvariantCulture)); }
                            }
                            else if (parameter.Naam.Equals("Neerslag_pauze"))
                            {
                                int.TryParse(parameter.Double, NumberStyles.Any, CultureInfo.InvariantCulture, out int NeerslagPauze);
                                if (!string.IsNullOrWhiteSpace(parameter.Double)) { gegevensWriter.WriteAttributeString(parameter.Naam, NeerslagPauze.ToString(CultureInfo.InvariantCulture)); }
                                else { gegevensWriter.WriteAttributeString(parameter.Naam, 0.ToString(CultureInfo.InvariantCulture)); }
                            }
                            else
                            { gegevensWriter.WriteAttributeString(parameter.Naam, parameter.String); }
                        }

                        gegevensWriter.WriteEndElement();
                    }

                    gegevensWriter.WriteStartElement("buien");
                    {
                        // Storm settings as attributes, with booleans as "True"/"False" and the
                        // others as raw text.
                        foreach (Parameter parameter in ViewModel.BuiParameters)
                        {
                            if (parameter.Bool.HasValue) //all knoppen
                            { gegevensWriter.WriteAttributeString(parameter.Naam, parameter.Bool.Value.ToString()); }
                            else { gegevensWriter.WriteAttributeString(parameter.Naam, parameter.Double); }
                        }

                        gegevensWriter.WriteStartElement("regulier");
                        gegevensWriter.WriteEndElement();

                        gegevensWriter.WriteStartElement("extreem");
                        gegevensWriter.WriteEndElement();

                        // Every storm code is listed as active, including storms whose empty table
                        // produced no a_ file.
                        gegevensWriter.WriteStartElement("aangepast");
                        foreach (Bui bui in ViewModel.Buien)
                        {
                            gegevensWriter.WriteStartElement("bui");
                            gegevensWriter.WriteAttributeString("code", bui.Code);
                            gegevensWriter.WriteAttributeString("actief", true.ToString());
                            gegevensWriter.WriteEndElement();
                        }
                        gegevensWriter.WriteEndElement();

                        gegevensWriter.WriteEndElement();
                    }

                    gegevensWriter.WriteEndElement();//belasting

                    gegevensWriter.WriteEndElement();//gegevens

                    gegevensWriter.WriteEndDocument();
                    // Closes the data file and releases it before info.xml is written and the
                    // engine reads it.
                    gegevensWriter.Close();

                    using (XmlWriter infoWriter = XmlWriter.Create(Path.Combine(outputDirectory, "info.xml")))
                    {
                        infoWriter.WriteStartDocument();
                        infoWriter.WriteStartElement("simulatie");
                        infoWriter.WriteElementString("omschrijving", string.Empty);
                        infoWriter.WriteElementString("breedtegraad", string.Empty);
                        infoWriter.WriteElementString("lengtegraad", string.Empty);
                        // The creation, modification and simulation dates all get the current time
                        // as "yyyy MM dd HH:mm".
                        infoWriter.WriteElementString("datum_aanmaak", DateTime.Now.ToString("yyyy MM dd HH:mm"));
                        infoWriter.WriteElementString("datum_wijzig", DateTime.Now.ToString("yyyy MM dd HH:mm"));
                        infoWriter.WriteElementString("datum_simulatie", DateTime.Now.ToString("yyyy MM dd HH:mm"));
                        infoWriter.WriteElementString("resultaten", true.ToString());
                        infoWriter.WriteElementString("reeks_resultaten", true.ToString());
                        infoWriter.WriteElementString("buien_resultaten", true.ToString());
                        infoWriter.WriteElementString("lozing_resultaten", false.ToString());
                        infoWriter.WriteEndElement();
                        infoWriter.WriteEndDocument();
                    }
                }
            }
            // Launch loop, started only after the files for every selected scenario are written.
            // ActieveSimulatie and OutputDirectory are set for each scenario before anything else.
            foreach (string variant in varianten)
            {
                ActieveSimulatie = variant;
                OutputDirectory = Path.Combine(wateroverlastDirectory, variant);

                // A scenario without work has its folder deleted, with all contents. A scenario
                // with work that was not selected keeps its folder untouched.
                if (Project[varianten.IndexOf(variant)])
                {
                    if (VariantenRekenen[varianten.IndexOf(variant)])
                    {
                        // A fresh worker runs OpenPipeReader for each engine. It is started before
                        // the process, so it is already running when the engine starts.
                        BackgroundWorker backgroundWorker = new BackgroundWorker();
                        backgroundWorker.DoWork += new DoWorkEventHandler(OpenPipeReader);
                        backgroundWorker.WorkerReportsProgress = false;
                        backgroundWorker.RunWorkerAsync();

                        ProcessStartInfo processStartInfo = new ProcessStartInfo();
                        processStartInfo.CreateNoWindow = false;
                        processStartInfo.UseShellExecute = false;
                        processStartInfo.FileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "engine", "RainTools Engine.exe");
                        processStartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                        // Two quoted arguments: the scenario folder and the shared pipe name.
                        processStartInfo.Arguments = $"\"{OutputDirectory}\"  \"{PipeNaam}\"";

                        // WaitForExit blocks this handler until the engine exits, so scenarios run
                        // one after another. If starting or waiting throws, the exception's
                        // source, message and full text go to log_ui.txt in the scenario folder
                        // and the loop continues.
                        try { using (Process exeProcess = Process.Start(processStartInfo)) { exeProcess.WaitForExit(); } }
                        catch (Exception ex) { File.WriteAllLines(Path.Combine(OutputDirectory, "log_ui.txt"), new string[] { ex.Source, ex.Message, ex.ToString() }); }
                    }

                }
                else if (Directory.Exists(OutputDirectory)) { Directory.Delete(OutputDirectory, true); }
            }

            //Engine resultaten

            bool reeksAan = ViewModel.ReeksParameters[0].Bool.Value; //reeks_aan_uit
            bool bui_gebruiker_aan = ViewModel.BuiParameters[2].Bool.Value; //bui_gebruiker
            // Reads the results using the same two switches that drove the file cleanup at the
            // start: the series switch and the custom-storm switch.
            ResultatenInlezen(reeksAan, bui_gebruiker_aan);
        }
    }


}
