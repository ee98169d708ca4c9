/*
 * Draws a bar chart on the Grafiek canvas that compares volumes for the results chosen by the
 * enclosing ResultaatTab's index. GrafiekLoaded must run first to pick up the view model and main
 * window; until then Tekenen returns without drawing. Every size change redraws from scratch,
 * since all positions derive from the canvas's actual width and height. A first pass over the
 * results finds the scale maximum and draws labels and grey background blocks. A second pass
 * stacks coloured bars per chart parameter and wires each bar to select its result in the main
 * window.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for LedigingGrafiek.xaml
    /// </summary>
    public partial class LedigingGrafiek : UserControl
    {
        // Data
        ViewModel ViewModel; MainWindow MainWindow;

        public LedigingGrafiek()
        {
            // In the designer InitializeComponent is skipped, so the control stays empty there.
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            InitializeComponent();
        }

        public void Tekenen()
        {
            if (ViewModel != null)
            {
                if (Grafiek != null)
                {
                    // Children are cleared first because every call rebuilds the whole chart;
                    // without this, bars from earlier sizes would pile up.
                    Grafiek.Children.Clear();
                    double GrafiekBreedte = Grafiek.ActualWidth;
                    double GrafiekHoogte = Grafiek.ActualHeight;

                    // Before layout the actual size is zero, so nothing is drawn until a later
                    // size change.
                    if (GrafiekBreedte > 0 && GrafiekHoogte > 0)
                    {
                        // The result index comes from walking seven parents up to the
                        // ResultaatTab; in any other nesting one of the as casts gives null and
                        // the member access throws.
                        int ResultaatIndex = (((((((Parent as TabItem).Parent as TabControl).Parent as GroupBox).Parent as Grid).Parent as TabItem).Parent as TabControl).Parent as ResultaatTab).ResultaatIndex;

                        string[] Directories = new string[] { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

                        ObservableCollection<Resultaten> ResultatenCollectie = new ObservableCollection<Resultaten>();
                        // Indices 0 to 4 pick the results of one simulation by name, and indices 7
                        // to 13 pick those with one precipitation index, so 9 gives Neerslag 2;
                        // any other index leaves the collection empty and both drawing loops are
                        // skipped.
                        if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                        {
                            ResultatenCollectie = new ObservableCollection<Resultaten>(ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Simulatie.Equals(Directories[ResultaatIndex])));
                        }
                        else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                        {
                            int NeerslagIndex = ResultaatIndex - 7;
                            ResultatenCollectie = new ObservableCollection<Resultaten>(ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Neerslag.Equals(NeerslagIndex)));
                        }

                        double VeiligMaximaal = 0;
                        double PositieX = 0;
                        // Each bar gets an equal share of the width after 10-pixel gaps between
                        // bars; for example, width 430 with 4 results gives (430 - 30) / 4 = 100,
                        // which places bars at 0, 110, 220 and 330.
                        double StaafBreedte = ((GrafiekBreedte - (((ResultatenCollectie.Count - 1) * 10))) / ResultatenCollectie.Count);
                        foreach (Resultaten ResultaatCollectie in ResultatenCollectie)
                        {
                            // Bereken maximale waarde
                            if (ResultaatCollectie.Openbaar.Count > 0 && ResultaatCollectie.Particulier.Count > 0)
                            {
                                // The scale maximum is the largest sum of the Inl.nsl_ref values
                                // of the last public and last private entry, and results lacking
                                // either list do not count. Every entry read must hold a parameter
                                // with that name, because FirstOrDefault returns null otherwise
                                // and reading Double throws.
                                if ((ResultaatCollectie.Openbaar.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault().Double.Value + ResultaatCollectie.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault().Double.Value) > VeiligMaximaal)
                                {
                                    VeiligMaximaal = ResultaatCollectie.Openbaar.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault().Double.Value + ResultaatCollectie.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl_ref")).FirstOrDefault().Double.Value;
                                }
                            }

                            // Teken lediging asse
                            Label StaafLabel = new Label()
                            {
                                Height = 25,
                                Width = StaafBreedte,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom,
                            };

                            // Simulation views label a bar with its code, while precipitation
                            // views bind the label, since there the bars differ by simulation.
                            if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                            {
                                StaafLabel.Content = ResultaatCollectie.Code;
                            }
                            else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                            {
                                MultiBinding LabelMultiBinding = new MultiBinding() { Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged, Converter = new StringEmptyConverter() };
                                // The Toelichtingen index is the position of the result's
                                // simulation name in Directories, so a name outside that array
                                // gives index -1.
                                LabelMultiBinding.Bindings.Add(new Binding() { Source = ViewModel.ResultaatInstellingen, Path = new PropertyPath("Toelichtingen[" + Array.IndexOf(Directories, ResultaatCollectie.Simulatie) + "]"), Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
                                LabelMultiBinding.Bindings.Add(new Binding() { Source = ResultaatCollectie.Simulatie, Mode = BindingMode.OneWay });
                                StaafLabel.SetBinding(ContentProperty, LabelMultiBinding);
                            }
                            Canvas.SetLeft(StaafLabel, PositieX);
                            Canvas.SetBottom(StaafLabel, 0);
                            Grafiek.Children.Add(StaafLabel);

                            // Teken vakkenblokjes
                            Rectangle StaafBlokje = new Rectangle() { Width = StaafBreedte + 5, Height = GrafiekHoogte - 50, HorizontalAlignment = HorizontalAlignment.Left, Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"), SnapsToDevicePixels = false };
                            // The grey block is 5 pixels wider than the bar and shifted left by
                            // 2.5, leaving a 2.5-pixel margin on each side; it sits above the
                            // 50-pixel label strip and behind the bars through its negative
                            // Z-index.
                            Canvas.SetLeft(StaafBlokje, PositieX - 2.5);
                            Canvas.SetBottom(StaafBlokje, 50);
                            Panel.SetZIndex(StaafBlokje, -1);
                            Grafiek.Children.Add(StaafBlokje);

                            // Teken openbaar
                            Label StaafLabelOpenbaar = new Label() { Content = "openbaar", Height = 25, Width = (StaafBreedte + 5) / 2, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom };
                            Canvas.SetLeft(StaafLabelOpenbaar, PositieX - 2.5);
                            Canvas.SetBottom(StaafLabelOpenbaar, 25);
                            Grafiek.Children.Add(StaafLabelOpenbaar);

                            // Teken neerslag
                            Label StaafLabelNeerslag = new Label() { Content = "neerslag", Height = 25, Width = (StaafBreedte + 5) / 2, HorizontalContentAlignment = HorizontalAlignment.Center, VerticalContentAlignment = VerticalAlignment.Center, VerticalAlignment = VerticalAlignment.Bottom };
                            // The two captions each take half of the block width, and the second
                            // starts where the first ends.
                            Canvas.SetLeft(StaafLabelNeerslag, (PositieX - 2.5) + ((StaafBreedte + 5) / 2));
                            Canvas.SetBottom(StaafLabelNeerslag, 25);
                            Grafiek.Children.Add(StaafLabelNeerslag);

                            // The second loop restarts PositieX at 0 with the same step, so its
                            // bars line up with the blocks and labels drawn here.
                            PositieX += StaafBreedte + 10;
                        }

                        double MaxWaarde = VeiligMaximaal;
                        PositieX = 0;
                        foreach (Resultaten ResultaatCollectie in ResultatenCollectie)
                        {
                            if (ResultaatCollectie.Openbaar.Count > 0 && ResultaatCollectie.Particulier.Count > 0)
                            {
                                double BalkOffset = 0;
                                foreach (GrafiekParameter GrafiekParameter in ViewModel.LedigingGrafiekParameters)
                                {
                                    // Haal de benodigde parameter op uit de collectie
                                    double Waarde = 0;
                                    // Results whose BestandCode is r read entry 0 instead of the
                                    // entry at the selected Tijdstip, while the scale comes from
                                    // the last entries.
                                    if (!ResultaatCollectie.BestandCode.Equals("r"))
                                    {
                                        Waarde = ResultaatCollectie.Openbaar[ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                    }
                                    else
                                    {
                                        Waarde = ResultaatCollectie.Openbaar[0].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                    }

                                    // Haal het correcte totaal op
                                    if (GrafiekParameter.Naam.Equals("Inl.nsl_ref"))
                                    {
                                        // For Inl.nsl_ref the private value is added to the public
                                        // one, matching the summed total used for the scale
                                        // maximum.
                                        if (!ResultaatCollectie.BestandCode.Equals("r"))
                                        {
                                            Waarde += ResultaatCollectie.Particulier[ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                        }
                                        else
                                        {
                                            Waarde += ResultaatCollectie.Particulier[0].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                        }
                                    }

                                    // Teken balkje
                                    double Hoogte = Waarde / MaxWaarde * (GrafiekHoogte - 50);
                                    // Height scales the value against the maximum over the
                                    // drawable height above the 50-pixel strip; for example, 50
                                    // against a maximum of 200 on a 450-pixel canvas gives 50 /
                                    // 200 * 400 = 100 pixels. Each bar is (StaafBreedte - 5) / 2
                                    // wide, so two halves and a 5-pixel gap fill the bar width.
                                    Rectangle Balkje = new Rectangle()
                                    {
                                        ToolTip = GrafiekParameter.Omschrijving + ": " + Waarde.ToString("F") + " m³",
                                        Width = (StaafBreedte - 5) / 2,
                                        Height = Hoogte,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Fill = GrafiekParameter.Kleur,
                                        SnapsToDevicePixels = false,
                                    };

                                    // Afhankelijk van neerslag of overigen de correcte posities instellen
                                    if (GrafiekParameter.Neerslag == true)
                                    {
                                        // Precipitation parameters go in the right half, 5 pixels
                                        // after the left half, and each starts at the strip top
                                        // without stacking, so several of them overlap.
                                        Balkje.VerticalAlignment = VerticalAlignment.Bottom;
                                        Canvas.SetLeft(Balkje, PositieX + ((StaafBreedte - 5) / 2) + 5);
                                        Canvas.SetBottom(Balkje, 50);
                                    }
                                    else
                                    {
                                        // Other parameters stack upward in the left half, each
                                        // starting where the previous one ended through
                                        // BalkOffset.
                                        Balkje.VerticalAlignment = VerticalAlignment.Bottom;
                                        Canvas.SetLeft(Balkje, PositieX);
                                        Canvas.SetBottom(Balkje, 50 + BalkOffset);
                                        BalkOffset += Hoogte;
                                    }
                                    // Each foreach iteration has its own ResultaatCollectie
                                    // variable, so every bar's click selects the result it was
                                    // drawn for.
                                    Balkje.PreviewMouseDown += delegate (object _sender, MouseButtonEventArgs _e)
                                    {
                                        MainWindow.DoorsnedeSelecteren(this, new RoutedEventArgs(), ResultaatCollectie);
                                    };
                                    Grafiek.Children.Add(Balkje);
                                }
                            }
                            PositieX += StaafBreedte + 10;
                        }
                    }
                }
            }
        }

        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // Stores the references Tekenen needs; if DataContext is not a ViewModel, Tekenen
            // keeps returning without drawing.
            ViewModel = DataContext as ViewModel;
            MainWindow = Window.GetWindow(this) as MainWindow;
        }

        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            // Redrawing on every size change keeps the chart fitted to the canvas.
            Tekenen();
        }
    }
}
