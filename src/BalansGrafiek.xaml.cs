/*
 * Draws a stacked bar chart of water-balance results on the Grafiek canvas, with one group per
 * result picked for the surrounding results tab. GrafiekLoaded captures the ViewModel and
 * MainWindow, and each size change calls Tekenen. Tekenen clears the canvas and rebuilds it in
 * three passes: a shared vertical scale, then a label row and grey panel per group, then a
 * baseline with coloured bars stacked above or below it. The Openbaar and Particulier flags choose
 * which of each group's two columns show data. Clicking a bar hands its result to
 * MainWindow.DoorsnedeSelecteren.
 */
using System;
using System.Collections.Generic;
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
    public partial class BalansGrafiek : UserControl
    {
        /// <summary>
        /// Both flags default to true and are registered without a change callback, so changing one
        /// only shows after the next Tekenen call.
        /// </summary>
        public static readonly DependencyProperty OpenbaarIndexProperty = DependencyProperty.Register("Openbaar", typeof(bool), typeof(BalansGrafiek), new PropertyMetadata(true));
        public static readonly DependencyProperty ParticulierIndexProperty = DependencyProperty.Register("Particulier", typeof(bool), typeof(BalansGrafiek), new PropertyMetadata(true));

        public bool Openbaar
        {
            get { return (bool)GetValue(OpenbaarIndexProperty); }
            set { SetValue(OpenbaarIndexProperty, value); }
        }
        public bool Particulier
        {
            get { return (bool)GetValue(ParticulierIndexProperty); }
            set { SetValue(ParticulierIndexProperty, value); }
        }

        /// <summary>
        /// Both stay null until GrafiekLoaded runs; Tekenen draws nothing while ViewModel is null,
        /// and bar clicks rely on MainWindow being set.
        /// </summary>
        ViewModel ViewModel;
        MainWindow MainWindow;

        public BalansGrafiek()
        {
            // In the designer the constructor returns before InitializeComponent, so no XAML
            // content is built there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;
            InitializeComponent();
        }
        /// <summary>
        /// Rebuilds the whole chart from scratch, so it can be called repeatedly because the canvas
        /// is cleared first; it draws nothing until the canvas has a positive width and height.
        /// </summary>
        public void Tekenen()
        {
            if (ViewModel != null)
            {
                if (Grafiek is Canvas Canvas)
                {
                    Canvas.Children.Clear();
                    Double CanvasBreedte = Canvas.ActualWidth;
                    Double CanvasHoogte = Canvas.ActualHeight;
                    Boolean EersteRij = true;
                    if (CanvasBreedte > 0 && CanvasHoogte > 0)
                    {
                        // Walks a fixed chain of parents up to the enclosing ResultaatTab to read
                        // which results view is shown; the control must sit in exactly this
                        // nesting, otherwise an as-cast yields null and the member access throws.
                        Int32 ResultaatIndex = (((((((Parent as TabItem).Parent as TabControl).Parent as GroupBox).Parent as Grid).Parent as TabItem).Parent as TabControl).Parent as ResultaatTab).ResultaatIndex;
                        // Simulation names in tab order: index 0 to 4 maps a tab to a simulation,
                        // and Array.IndexOf later maps a simulation back to its slot in
                        // Toelichtingen.
                        String[] Directories = { "uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

                        ObservableCollection<Resultaten> ResultatenCollectie = new ObservableCollection<Resultaten>();
                        // Indexes 0 to 4 keep every result of one simulation; 7 to 13 keep every
                        // result with precipitation case 0 to 6, e.g. index 9 keeps Neerslag 2.
                        // Any other index leaves the collection empty and nothing is drawn.
                        if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                        {
                            ResultatenCollectie = new ObservableCollection<Resultaten>(ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Simulatie.Equals(Directories[ResultaatIndex])));
                        }
                        else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                        {
                            Int32 NeerslagIndex = ResultaatIndex - 7;
                            ResultatenCollectie = new ObservableCollection<Resultaten>(ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Neerslag.Equals(NeerslagIndex)));
                        }

                        Double MaximumBalans = 0;
                        Double MaximumNeerslag = 0;
                        Double MaximumTotaal = 0;

                        // Splits the width into equal groups with 10 px gaps, e.g. 430 px and 4
                        // results give (430 - 30) / 4 = 100 px per group. With no results this
                        // divides by zero and gives infinity, but the drawing loops then do not
                        // run.
                        Double BalkBreedte = (CanvasBreedte - ((ResultatenCollectie.Count - 1) * 10)) / ResultatenCollectie.Count;

                        // Index 0 is the public column and index 1 the private column throughout
                        // the drawing loops.
                        List<Boolean> OpenbaarParticulier = new List<Boolean> { Openbaar, Particulier };
                        ObservableCollection<String> Openbaarheid = new ObservableCollection<String> { "openbaar", "particulier" };

                        Double ZetPositieX = 0;
                        // The scale is taken over every result in the ViewModel, not just the
                        // shown ones, so all tabs share one vertical scale; results with
                        // BestandCode "r" are left out except on tab index 7.
                        foreach (Resultaten ResultaatCollectie in ViewModel.ResultatenCollectie)
                        {
                            if (!ResultaatCollectie.BestandCode.Equals("r") || ResultaatIndex.Equals(7))
                            {
                                // Precipitation comes from the "Inl.nsl" entry of the last time
                                // step of both columns; that entry must exist, since
                                // FirstOrDefault would otherwise give null before .Double is read.
                                if (ResultaatCollectie.Openbaar.Count > 0 && ResultaatCollectie.Particulier.Count > 0)
                                {
                                    if (ResultaatCollectie.Openbaar.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > MaximumNeerslag)
                                    {
                                        MaximumNeerslag = ResultaatCollectie.Openbaar.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }
                                    if (ResultaatCollectie.Particulier.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > MaximumNeerslag)
                                    {
                                        MaximumNeerslag = ResultaatCollectie.Particulier.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }
                                }
                                if (ResultaatCollectie.MaximumOpenbaar > MaximumBalans)
                                {
                                    MaximumBalans = ResultaatCollectie.MaximumOpenbaar;
                                }
                                if (ResultaatCollectie.MaximumParticulier > MaximumBalans)
                                {
                                    MaximumBalans = ResultaatCollectie.MaximumParticulier;
                                }
                            }
                        }

                        foreach (Resultaten ResultaatCollectie in ResultatenCollectie)
                        {
                            // Bottom row, 0 to 25 px from the lower edge, names the group.
                            Label Label = new Label
                            {
                                Height = 25,
                                Width = BalkBreedte,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom
                            };
                            if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                            {
                                Label.Content = ResultaatCollectie.Code;
                            }
                            else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                            {
                                // On precipitation tabs the label binds the simulation's note in
                                // ResultaatInstellingen.Toelichtingen together with the simulation
                                // name, merged by StringEmptyConverter, so edits to the note
                                // update the label.
                                MultiBinding MultiBinding = new MultiBinding
                                {
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new StringEmptyConverter()
                                };
                                MultiBinding.Bindings.Add(new Binding
                                {
                                    Source = ViewModel.ResultaatInstellingen,
                                    Path = new PropertyPath("Toelichtingen[" + Array.IndexOf(Directories, ResultaatCollectie.Simulatie) + "]"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });
                                MultiBinding.Bindings.Add(new Binding
                                {
                                    Source = ResultaatCollectie.Simulatie,
                                    Mode = BindingMode.OneWay
                                });
                                Label.SetBinding(ContentProperty, MultiBinding);
                            }
                            Canvas.SetLeft(Label, ZetPositieX);
                            Canvas.SetBottom(Label, 0);
                            Canvas.Children.Add(Label);

                            // Grey panel behind the group, 5 px wider than the bars and covering
                            // everything above the two 25 px label rows; the 2.5 px left shift
                            // makes it overhang equally on both sides, and ZIndex -1 keeps it
                            // behind the bars.
                            Rectangle RechthoekVoor = new Rectangle
                            {
                                Width = BalkBreedte + 5,
                                Height = CanvasHoogte - 50,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Fill = (Brush)new BrushConverter().ConvertFrom("#FFE5E5E5"),
                                SnapsToDevicePixels = false
                            };
                            Canvas.SetLeft(RechthoekVoor, ZetPositieX - 2.5);
                            Canvas.SetBottom(RechthoekVoor, 50);
                            Panel.SetZIndex(RechthoekVoor, -1);
                            Canvas.Children.Add(RechthoekVoor);

                            // Second row, 25 to 50 px from the bottom, heads each half of the
                            // group; a disabled column is headed "neerslag" because a
                            // precipitation bar can be drawn in it.
                            for (Int32 i = 0; i < 2; i++)
                            {
                                Label OpenbaarLabel = new Label
                                {
                                    Height = 25,
                                    Width = (BalkBreedte + 5) / 2,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Bottom
                                };
                                if (OpenbaarParticulier[i])
                                {
                                    OpenbaarLabel.Content = Openbaarheid[i];
                                }
                                else
                                {
                                    OpenbaarLabel.Content = "neerslag";
                                }
                                // Each header is half the panel width, so the second starts
                                // (BalkBreedte + 5) / 2 px after the first.
                                Canvas.SetLeft(OpenbaarLabel, ZetPositieX - 2.5 + ((BalkBreedte + 5) / 2 * i));
                                Canvas.SetBottom(OpenbaarLabel, 25);
                                Canvas.Children.Add(OpenbaarLabel);
                            }

                            // Must advance exactly as the bar pass below does so that bars line up
                            // under these labels.
                            ZetPositieX += BalkBreedte + 10;
                        }

                        // The plot height is shared between balance above the baseline and
                        // precipitation below it, in proportion to their maxima.
                        Double Totaal = MaximumBalans + MaximumNeerslag;

                        ZetPositieX = 0;
                        foreach (Resultaten ResultaatCollectie in ResultatenCollectie)
                        {
                            if (ResultaatCollectie.Openbaar.Count > 0 && ResultaatCollectie.Particulier.Count > 0)
                            {
                                // If the shared scale is zero, e.g. every result was left out as
                                // BestandCode "r", maxima are gathered from the shown results as
                                // they are reached; once one gives a nonzero total, later results
                                // reuse it.
                                if (Totaal.Equals(0))
                                {
                                    if (ResultaatCollectie.Openbaar.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > MaximumNeerslag)
                                    {
                                        MaximumNeerslag = ResultaatCollectie.Openbaar.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }
                                    if (ResultaatCollectie.Particulier.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > MaximumNeerslag)
                                    {
                                        MaximumNeerslag = ResultaatCollectie.Particulier.Last().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }
                                    if (ResultaatCollectie.MaximumOpenbaar > MaximumBalans)
                                    {
                                        MaximumBalans = ResultaatCollectie.MaximumOpenbaar;
                                    }
                                    if (ResultaatCollectie.MaximumParticulier > MaximumBalans)
                                    {
                                        MaximumBalans = ResultaatCollectie.MaximumParticulier;
                                    }
                                    Totaal = MaximumBalans + MaximumNeerslag;
                                }

                                // Baseline height above the label rows; the plot area is height -
                                // 50 minus 2 for the line. Example: height 252, MaximumBalans 300,
                                // MaximumNeerslag 100 gives 300 / 400 * 200 + 1 = 151, leaving 50
                                // px below for 100 units of precipitation.
                                Double BasislijnHoogte = (MaximumBalans / Totaal) * (CanvasHoogte - 50 - 2) + 1;

                                // The baseline is drawn once, across the full canvas width, from
                                // the first result that has data; ZIndex 99 keeps it above the
                                // bars.
                                if (EersteRij)
                                {
                                    Rectangle BasislijnRechthoek = new Rectangle
                                    {
                                        Width = CanvasBreedte,
                                        Height = 2,
                                        HorizontalAlignment = HorizontalAlignment.Left,
                                        Fill = Brushes.Black,
                                        SnapsToDevicePixels = false
                                    };
                                    Canvas.SetLeft(BasislijnRechthoek, 0);
                                    // The 2 px line spans 50 + BasislijnHoogte ± 1 from the
                                    // bottom; in the example it runs from 200 to 202, where upward
                                    // stacks start at 202 and downward stacks at 200.
                                    Canvas.SetBottom(BasislijnRechthoek, 50 + BasislijnHoogte - 1);
                                    Panel.SetZIndex(BasislijnRechthoek, 99);
                                    Canvas.Children.Add(BasislijnRechthoek);

                                    EersteRij = false;
                                }

                                // Running heights of the upward and downward stacks, one per
                                // column, reset for each group.
                                Double[] BoveneindeStapel = { 0, 0 };
                                Double[] OndereindeStapel = { 0, 0 };

                                ObservableCollection<Resultaat>[] Resultaten = { ResultaatCollectie.Openbaar, ResultaatCollectie.Particulier };
                                for (Int32 j = 0; j < 2; j++)
                                {
                                    if (OpenbaarParticulier[j])
                                    {
                                        // Parameters are drawn in list order, so stacking follows
                                        // that order; an Onder parameter listed after a Neerslag
                                        // one is not yet counted in the precipitation bar's
                                        // offset.
                                        foreach (GrafiekParameter GrafiekParameter in ViewModel.BalansGrafiekParameters)
                                        {
                                            Double Waarde = 0;
                                            Double Hoogte = 0;

                                            // Ordinary results read the selected time step and use
                                            // the shared scale.
                                            if (!ResultaatCollectie.BestandCode.Equals("r"))
                                            {
                                                Waarde = Resultaten[j][ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                                Hoogte = (Waarde / Totaal) * (CanvasHoogte - 50 - 2);
                                            }
                                            else
                                            {
                                                // "r" results read the first entry and are scaled
                                                // against their own larger column maximum, so a
                                                // value equal to that maximum reaches exactly the
                                                // baseline height.
                                                Waarde = Resultaten[j][0].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                                Double Maximum = 0;
                                                if (ResultaatCollectie.MaximumOpenbaar > Maximum)
                                                {
                                                    Maximum = ResultaatCollectie.MaximumOpenbaar;
                                                }
                                                if (ResultaatCollectie.MaximumParticulier > Maximum)
                                                {
                                                    Maximum = ResultaatCollectie.MaximumParticulier;
                                                }
                                                Hoogte = (Waarde / Maximum) * BasislijnHoogte;
                                            }

                                            // Each bar is half the group width after a 5 px gap,
                                            // e.g. 100 px groups give 47.5 px bars.
                                            Rectangle Rechthoek = new Rectangle
                                            {
                                                ToolTip = GrafiekParameter.Omschrijving + ": " + Waarde.ToString("F") + " m³",
                                                Width = (BalkBreedte - 5) / 2,
                                                Height = Hoogte,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = GrafiekParameter.Kleur,
                                                SnapsToDevicePixels = false
                                            };

                                            if (GrafiekParameter.Boven)
                                            {
                                                Rechthoek.VerticalAlignment = VerticalAlignment.Bottom;
                                                // Column j starts ((BalkBreedte - 5) / 2 + 5) * j px
                                                // into the group, so with 100 px the second column
                                                // runs from 52.5 to 100.
                                                Canvas.SetLeft(Rechthoek, ZetPositieX + (((BalkBreedte - 5) / 2 + 5) * j));
                                                // Upward bars sit on the top edge of the baseline
                                                // plus the height already stacked in this column.
                                                Canvas.SetBottom(Rechthoek, BasislijnHoogte + 50 + 1 + BoveneindeStapel[j]);
                                                BoveneindeStapel[j] += Hoogte;
                                            }
                                            else if (GrafiekParameter.Onder)
                                            {
                                                Rechthoek.VerticalAlignment = VerticalAlignment.Top;
                                                Canvas.SetLeft(Rechthoek, ZetPositieX + (((BalkBreedte - 5) / 2 + 5) * j));
                                                // Downward bars are placed by their top edge:
                                                // CanvasHoogte - 50 + 1 - BasislijnHoogte is the
                                                // baseline's lower edge measured from the top (252 -
                                                // 50 + 1 - 151 = 52, i.e. 200 px from the bottom),
                                                // and each bar starts below the previous ones.
                                                Canvas.SetTop(Rechthoek, CanvasHoogte - 50 + 1 - BasislijnHoogte + OndereindeStapel[j]);
                                                OndereindeStapel[j] += Hoogte;
                                            }
                                            else if (GrafiekParameter.Neerslag)
                                            {
                                                // A precipitation bar taller than this column's
                                                // downward stack is drawn 2 px taller.
                                                if (Hoogte > OndereindeStapel[j])
                                                {
                                                    Rechthoek.Height = Hoogte + 2;
                                                }
                                                Rechthoek.VerticalAlignment = VerticalAlignment.Bottom;
                                                // (j - 1) * -1 swaps the column, so precipitation of
                                                // column 0 is drawn in column 1 and vice versa.
                                                Canvas.SetLeft(Rechthoek, ZetPositieX + (((BalkBreedte - 5) / 2 + 5) * ((j - 1) * -1)));
                                                // Its bottom sits level with the lower end of this
                                                // column's downward stack (49 + BasislijnHoogte -
                                                // stack equals the baseline's lower edge minus the
                                                // stack), so it grows upward from there.
                                                Canvas.SetBottom(Rechthoek, 49 + BasislijnHoogte - OndereindeStapel[j]);
                                            }

                                            // The lambda captures this iteration's result, so each
                                            // bar selects its own group when pressed.
                                            Rechthoek.PreviewMouseDown += (_sender, _e) => { MainWindow.DoorsnedeSelecteren(this, new RoutedEventArgs(), ResultaatCollectie); };
                                            // Precipitation bars are added only when one column is
                                            // disabled, which is exactly when the freed column
                                            // carries a "neerslag" header.
                                            if (!(GrafiekParameter.Neerslag && Openbaar && Particulier))
                                            {
                                                Canvas.Children.Add(Rechthoek);
                                            }
                                        }
                                    }
                                }
                            }
                            // Advances for every shown result, including those skipped for lacking
                            // data, to stay aligned with the label pass.
                            ZetPositieX += BalkBreedte + 10;
                        }
                    }
                }
            }
        }
        private void GrafiekLoaded(Object sender, RoutedEventArgs e)
        {
            // If the DataContext is not a ViewModel this stays null and Tekenen keeps drawing
            // nothing.
            ViewModel = DataContext as ViewModel;
            MainWindow = Window.GetWindow(this) as MainWindow;
        }
        private void GrafiekTekenen(Object sender, SizeChangedEventArgs e)
        {
            // Redraws on every resize because all positions derive from the canvas's ActualWidth
            // and ActualHeight.
            Tekenen();
        }
    }
}
