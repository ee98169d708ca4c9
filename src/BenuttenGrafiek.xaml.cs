/*
 * Draws a bar chart on the Grafiek canvas that compares, per scenario, stacked "benut" parts
 * against "vraag" parts, using results from the ViewModel. The view model is picked up from
 * DataContext on Loaded, and Tekenen rebuilds the chart from scratch on every SizeChanged. Tekenen
 * reads a result index from an enclosing ResultaatTab to choose which results to compare. It then
 * makes two passes over them with the same column positions: first name labels, grey frames and
 * the "benut"/"vraag" captions, then the coloured bars.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Perceel
{
    public partial class BenuttenGrafiek : UserControl
    {
        /// <summary>
        /// Null until GrafiekLoaded runs; while null, Tekenen draws nothing, so a SizeChanged that
        /// comes before Loaded leaves the canvas empty.
        /// </summary>
        private ViewModel ViewModel;

        public BenuttenGrafiek()
        {
            // In the designer the constructor returns before InitializeComponent, so no XAML
            // content is created there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            InitializeComponent();
        }

        public void Tekenen()
        {
            if (ViewModel != null)
            {
                Canvas GrafiekCanvas = Grafiek;
                if (GrafiekCanvas != null)
                {
                    // Every call clears and rebuilds all elements, so repeated resizes never pile
                    // up shapes.
                    GrafiekCanvas.Children.Clear();

                    double CanvasBreedte = GrafiekCanvas.ActualWidth;
                    double CanvasHoogte = GrafiekCanvas.ActualHeight;

                    if (CanvasBreedte > 0 &&
                        CanvasHoogte > 0)
                    {
                        // Requires this control to sit exactly inside TabItem, TabControl,
                        // GroupBox, Grid, TabItem, TabControl and then ResultaatTab. The index of
                        // that tab decides the grouping below.
                        int ResultaatIndex = ((((((((((Parent as TabItem).Parent as TabControl).Parent as GroupBox).Parent as Grid).Parent as TabItem).Parent as TabControl).Parent as ResultaatTab).ResultaatIndex)));

                        // Positions 0 to 4 match ResultaatIndex 0 to 4 and are compared with each
                        // result's Simulatie. The same array maps a Simulatie back to its position
                        // for the Toelichtingen binding.
                        string[] Directories = { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

                        ObservableCollection<Resultaten> ResultatenVergelijking = new ObservableCollection<Resultaten>();
                        // Index 0 to 4 shows all results of one simulation. Index 7 to 13 shows
                        // all results whose Neerslag equals the index minus 7, so 9 gives Neerslag
                        // 2. Any other index leaves the collection empty and nothing is drawn.
                        if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                        {
                            ResultatenVergelijking = new ObservableCollection<Resultaten>(ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Simulatie.Equals(Directories[ResultaatIndex])));
                        }
                        else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                        {
                            int NeerslagIndex = ResultaatIndex - 7;
                            ResultatenVergelijking = new ObservableCollection<Resultaten>(ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Neerslag.Equals(NeerslagIndex)));
                        }

                        double PercentageTotaal = 0;
                        double Positie = 0;

                        // Columns share the width left after a 10 pixel gap between neighbours:
                        // width 530 with three scenarios gives (530 - 20) / 3 = 170 each. With no
                        // scenarios the loops below do not run.
                        double Breedte = (CanvasBreedte - ((ResultatenVergelijking.Count - 1) * 10)) / ResultatenVergelijking.Count;
                        foreach (var Scenario in ResultatenVergelijking)
                        {
                            Label NaamLabel = new Label
                            {
                                Height = 25,
                                Width = Breedte,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom
                            };

                            if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                            {
                                NaamLabel.Content = Scenario.Code;
                            }
                            else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                            {
                                MultiBinding ToelichtingBinding = new MultiBinding
                                {
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new StringEmptyConverter()
                                };

                                // The label text comes from StringEmptyConverter over two values.
                                // The first is the Toelichtingen entry at the position of this
                                // scenario's Simulatie in Directories, and the second is the
                                // Simulatie name itself. A Simulatie not in the array gives index
                                // -1 in the path.
                                ToelichtingBinding.Bindings.Add(new Binding
                                {
                                    Source = ViewModel.ResultaatInstellingen,
                                    Path = new PropertyPath("Toelichtingen[" + Array.IndexOf(Directories, Scenario.Simulatie) + "]"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });

                                ToelichtingBinding.Bindings.Add(new Binding
                                {
                                    Source = Scenario.Simulatie,
                                    Mode = BindingMode.OneWay
                                });

                                NaamLabel.SetBinding(ContentProperty, ToelichtingBinding);
                            }
                            Canvas.SetLeft(NaamLabel, Positie);
                            Canvas.SetBottom(NaamLabel, 0);
                            GrafiekCanvas.Children.Add(NaamLabel);

                            // The frame is 5 pixels wider than the column and shifted left by 2.5,
                            // so it overhangs 2.5 on each side. Its height leaves the bottom 50
                            // pixels free for the two label rows at 0 and 25.
                            Rectangle KaderRect = new Rectangle
                            {
                                Width = Breedte + 5,
                                Height = CanvasHoogte - 50,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Fill = (SolidColorBrush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                                SnapsToDevicePixels = false
                            };
                            Canvas.SetLeft(KaderRect, Positie - 2.5);
                            Canvas.SetBottom(KaderRect, 50);
                            // Z-index -1 keeps the frame behind the bars added in the second pass.
                            Panel.SetZIndex(KaderRect, -1);
                            GrafiekCanvas.Children.Add(KaderRect);

                            Label BenuttenLabel = new Label
                            {
                                Content = "benut",
                                Height = 25,
                                Width = (Breedte + 5) / 2,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom
                            };
                            Canvas.SetLeft(BenuttenLabel, Positie - 2.5);
                            Canvas.SetBottom(BenuttenLabel, 25);
                            GrafiekCanvas.Children.Add(BenuttenLabel);

                            Label VraagLabel = new Label
                            {
                                Content = "vraag",
                                Height = 25,
                                Width = (Breedte + 5) / 2,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom
                            };
                            // The "vraag" caption starts at the middle of the frame, beside the
                            // "benut" caption that fills its left half.
                            Canvas.SetLeft(VraagLabel, (Positie - 2.5) + ((Breedte + 5) / 2));
                            Canvas.SetBottom(VraagLabel, 25);
                            GrafiekCanvas.Children.Add(VraagLabel);

                            Positie += Breedte + 10;
                        }

                        // Reset so the second pass retraces the same columns as the first.
                        Positie = 0;

                        foreach (var Scenario in ResultatenVergelijking)
                        {
                            // Scenarios lacking Openbaar or Particulier entries get no bars.
                            // Positie still advances below, so later columns stay under their
                            // labels.
                            if (Scenario.Openbaar.Count > 0 &&
                                Scenario.Particulier.Count > 0)
                            {
                                // The "Vrz.led_ref" value of the last Particulier entry is the
                                // reference that every bar of this scenario is scaled against.
                                PercentageTotaal = Scenario.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Vrz.led_ref")).FirstOrDefault().Double.Value;

                                double Hoogte = 0;
                                foreach (var GrafiekParameter in ViewModel.BenuttenGrafiekParameters)
                                {
                                    double Waarde = 0;

                                    // Results with BestandCode "r" use their first Particulier
                                    // entry; all others use the entry at the time step chosen in
                                    // the settings.
                                    if (!Scenario.BestandCode.Equals("r"))
                                    {
                                        Waarde = Scenario.Particulier[ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                    }
                                    else
                                    {
                                        Waarde = Scenario.Particulier[0].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                    }

                                    // Scales the value to the frame height: value 30 against
                                    // reference 120 on a canvas 250 high gives 30 / 120 * 200 = 50
                                    // pixels.
                                    double ResultaatHoogte = ((Waarde / PercentageTotaal) * (CanvasHoogte - 50));

                                    Rectangle ResultaatRect = new Rectangle
                                    {
                                        Width = (Breedte - 5) / 2,
                                        Height = ResultaatHoogte,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Fill = GrafiekParameter.Kleur,
                                        SnapsToDevicePixels = false
                                    };

                                    // Neerslag parameters go into the right half, 5 pixels past
                                    // the left bar, with an unscaled m³ tooltip. Each starts on
                                    // the 50 pixel baseline, so several of them overlap, with
                                    // later ones drawn on top.
                                    if (GrafiekParameter.Neerslag)
                                    {
                                        ResultaatRect.ToolTip = GrafiekParameter.Omschrijving + ": " + Waarde.ToString("F") + " m³";
                                        ResultaatRect.VerticalAlignment = VerticalAlignment.Bottom;
                                        Canvas.SetLeft(ResultaatRect, Positie + ((Breedte - 5) / 2) + 5);
                                        Canvas.SetBottom(ResultaatRect, 50);
                                    }
                                    else
                                    {
                                        // Other parameters stack in the left half, each starting
                                        // where the previous one ended. The tooltip shows the
                                        // share of the reference, 25.00% in the example above.
                                        ResultaatRect.ToolTip = GrafiekParameter.Omschrijving + ": " + ((Waarde / PercentageTotaal) * 100).ToString("F") + "%";
                                        ResultaatRect.VerticalAlignment = VerticalAlignment.Bottom;
                                        Canvas.SetLeft(ResultaatRect, Positie);
                                        Canvas.SetBottom(ResultaatRect, 50 + Hoogte);
                                        Hoogte += ResultaatHoogte;
                                    }

                                    GrafiekCanvas.Children.Add(ResultaatRect);
                                }
                            }
                            Positie += Breedte + 10;
                        }
                    }
                }
            }
        }

        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // Any DataContext that is not a ViewModel leaves the field null. Drawing waits for the
            // next size change.
            ViewModel = DataContext as ViewModel;
        }

        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            Tekenen();
        }
    }
}
