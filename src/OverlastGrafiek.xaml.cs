/*
 * Draws a bar chart of overflow volumes on the canvas Grafiek, with one column per simulation
 * result and an openbaar half and a particulier half in each column. Loading stores the ViewModel
 * and MainWindow. Every size change, and any outside call to Tekenen, clears the canvas and
 * rebuilds it from its ActualWidth and ActualHeight. Tekenen picks the results by the
 * ResultaatIndex of the enclosing ResultaatTab and finds a shared maximum from their Inl.nsl
 * values. A first pass then lays out labels and grey backgrounds, and a second pass stacks
 * coloured bars scaled against that maximum, in the halves that Openbaar and Particulier enable.
 */
using Perceel.Model;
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
    /// <summary>
    /// Overlastgrafiek
    /// </summary>
    public partial class OverlastGrafiek : UserControl
    {
        #region Properties
        /// <summary>
        /// ViewModel
        /// </summary>
        ViewModel ViewModel;

        /// <summary>
        /// MainWindow
        /// </summary>
        private MainWindow MainWindow { get; set; }

        /// <summary>
        /// Index voor openbaar
        /// </summary>
        public static readonly DependencyProperty OpenbaarIndexProperty = DependencyProperty.Register("Openbaar", typeof(bool), typeof(OverlastGrafiek), new PropertyMetadata(true));

        /// <summary>
        /// Openbaar
        /// </summary>
        public bool Openbaar
        {
            // Read only when Tekenen runs, and the metadata registers no change callback, so
            // switching this shows at the next redraw; it is the switch for the left half (index
            // 0).
            get { return (bool)GetValue(OpenbaarIndexProperty); }
            set { SetValue(OpenbaarIndexProperty, value); }
        }

        /// <summary>
        /// Index voor particulier
        /// </summary>
        public static readonly DependencyProperty ParticulierIndexProperty = DependencyProperty.Register("Particulier", typeof(bool), typeof(OverlastGrafiek), new PropertyMetadata(true));

        /// <summary>
        /// Particulier
        /// </summary>
        public bool Particulier
        {
            // Like Openbaar, read only at the next redraw; it is the switch for the right half
            // (index 1).
            get { return (bool)GetValue(ParticulierIndexProperty); }
            set { SetValue(ParticulierIndexProperty, value); }
        }
        #endregion

        #region UserControl events
        /// <summary>
        /// OverlastGrafiek
        /// </summary>
        public OverlastGrafiek()
        {
            // The designer skips InitializeComponent, so there the control stays empty instead of
            // loading its XAML.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            InitializeComponent();
        }
        #endregion

        #region OverlastGrafiek events
        /// <summary>
        /// Grafiek laden
        /// </summary>
        /// <param name="sender">object</param>
        /// <param name="e">events</param>
        private void GrafiekLoaded(object sender, RoutedEventArgs e)
        {
            // A DataContext of any other type leaves ViewModel null, and Tekenen then draws
            // nothing.
            ViewModel = (DataContext as ViewModel);

            // Used by the bar click handler, which passes the clicked result on to
            // DoorsnedeSelecteren; it is null if the host window is not a MainWindow.
            MainWindow = Window.GetWindow(this) as MainWindow;
        }

        /// <summary>
        /// Grafiek tekenen
        /// </summary>
        /// <param name="sender">Grafiek</param>
        /// <param name="e">events</param>
        private void GrafiekTekenen(object sender, SizeChangedEventArgs e)
        {
            // Every position is in absolute pixels taken from the canvas size, so the whole chart
            // is rebuilt on each resize.
            Tekenen();
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Tekenen
        /// </summary>
        public void Tekenen()
        {
            if (this.ViewModel != null)
            {
                Canvas Grafiek = this.Grafiek;

                if (Grafiek != null)
                {
                    // Clearing first makes each call a full rebuild, so repeated calls do not pile
                    // up shapes.
                    Grafiek.Children.Clear();

                    double Breedte = Grafiek.ActualWidth;
                    double Hoogte = Grafiek.ActualHeight;

                    // Before layout the canvas reports zero size; the canvas then stays empty
                    // until a later call.
                    if (Breedte > 0 && Hoogte > 0)
                    {
                        // The index comes from the enclosing ResultaatTab, reached by a fixed
                        // chain of Parent casts: TabItem, TabControl, GroupBox, Grid, TabItem,
                        // TabControl, ResultaatTab. The control must sit in exactly that nesting,
                        // because each step dereferences the result of an as cast.
                        int ResultaatIndex = (((((((this.Parent as TabItem).Parent as TabControl).Parent as GroupBox).Parent as Grid).Parent as TabItem).Parent as TabControl).Parent as ResultaatTab).ResultaatIndex;

                        // Indices 0 to 4 map to these simulation names in this order. The same
                        // array turns a result's Simulatie back into its position for the
                        // Toelichtingen binding.
                        string[] Directories = {"uitgangssituatie", "maatregel", "variant 1", "variant 2", "variant 3" };

                        //Resultaten
                        ObservableCollection<Resultaten> Resultaten = new ObservableCollection<Resultaten>();

                        // Situation views (0 to 4) compare buien within one simulation, and bui
                        // views (7 to 13) compare simulations for one neerslag index; for example,
                        // ResultaatIndex 9 keeps the results with Neerslag 2. Any other index
                        // leaves the collection empty, so nothing is drawn.
                        if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                        {
                            Resultaten = new ObservableCollection<Resultaten>(this.ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Simulatie.Equals(Directories[ResultaatIndex])));
                        }
                        else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                        {
                            int NeerslagIndex = ResultaatIndex - 7;

                            Resultaten = new ObservableCollection<Resultaten>(this.ViewModel.ResultatenCollectie.Where(Parameter => Parameter.Neerslag.Equals(NeerslagIndex)));
                        }

                        //Maximum
                        double ResultaatMaximum = 0;
                        
                        //Grafiekpunt
                        double Punt = 0;

                        //Status van de instellingen
                        double Gemiddeld = (Breedte - (Resultaten.Count - 1) * 10) / Resultaten.Count;

                        // Index 0 means openbaar and index 1 particulier in every array below,
                        // matching the Openbaar and Particulier lists of each result.
                        List<bool> PerceelInstellingen = new List<bool>() { Openbaar, Particulier };

                        string[] Perceel = { "openbaar", "particulier" };

                        //Grafieken
                        double Maximum;

                        Punt = 0;

                        // First pass. Gemiddeld splits the width among the columns with 10-pixel
                        // gaps, so a width of 500 with 3 results gives (500 - 20) / 3 = 160. This
                        // pass raises the maximum and draws each column's labels and background,
                        // moving Punt on by Gemiddeld + 10.
                        foreach (Resultaten ResultaatCollectie in Resultaten)
                        {
                            //Maximum
                            if (ResultaatCollectie.BestandCode.Equals("r") == false || ResultaatIndex.Equals(7))
                            {
                                // The maximum uses the Inl.nsl entry of the last time step in both
                                // halves. Results coded r count only at ResultaatIndex 7, and each
                                // counted result needs an Inl.nsl entry with a value.
                                if (ResultaatCollectie.Openbaar.Count > 0 && ResultaatCollectie.Particulier.Count > 0)
                                {
                                    if (ResultaatCollectie.Openbaar.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > ResultaatMaximum)
                                    {
                                        ResultaatMaximum = ResultaatCollectie.Openbaar.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }

                                    if (ResultaatCollectie.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > ResultaatMaximum)
                                    {
                                        ResultaatMaximum = ResultaatCollectie.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }
                                }
                            }

                            //Label
                            Label Label = new Label
                            {
                                Height = 25,
                                Width = Gemiddeld,
                                HorizontalContentAlignment = HorizontalAlignment.Center,
                                VerticalContentAlignment = VerticalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom
                            };

                            // Situation views label each column with its Code. Bui views show the
                            // simulation's Toelichtingen entry, joined with the Simulatie name
                            // through StringEmptyConverter.
                            if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
                            {
                                Label.Content = ResultaatCollectie.Code;
                            }
                            else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
                            {
                                MultiBinding LabelBinding = new MultiBinding
                                {
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                                    Converter = new StringEmptyConverter()
                                };

                                // The path indexes Toelichtingen by the position of Simulatie in
                                // Directories, so the label follows edits to that entry in
                                // ResultaatInstellingen.
                                LabelBinding.Bindings.Add(new Binding
                                {
                                    Source = this.ViewModel.ResultaatInstellingen,
                                    Path = new PropertyPath("Toelichtingen[" + System.Array.IndexOf(Directories, ResultaatCollectie.Simulatie) + "]"),
                                    Mode = BindingMode.TwoWay,
                                    UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                                });
                                
                                LabelBinding.Bindings.Add(new Binding { Source = ResultaatCollectie.Simulatie, Mode = BindingMode.OneWay });

                                Label.SetBinding(ContentControl.ContentProperty, LabelBinding);
                            }

                            // Column labels take the bottom 25-pixel row, the perceel labels take
                            // the row above it, and bars start at 50.
                            Canvas.SetLeft(Label, Punt);
                            Canvas.SetBottom(Label, 0);

                            Grafiek.Children.Add(Label);

                            //Vertikale as
                            Rectangle VertikaleAs = new Rectangle
                            {
                                Width = Gemiddeld + 5,
                                Height = Hoogte - 50,
                                HorizontalAlignment = HorizontalAlignment.Left,
                                Fill = new BrushConverter().ConvertFrom("#FFE5E5E5") as SolidColorBrush,
                                SnapsToDevicePixels = false
                            };

                            // The background is 5 pixels wider than the column and shifted 2.5
                            // pixels left, so it frames both bar halves. With a column of 160 it
                            // spans Punt - 2.5 to Punt + 162.5 and rises Hoogte - 50 from the bar
                            // baseline.
                            Canvas.SetLeft(VertikaleAs, Punt - 2.5);
                            Canvas.SetBottom(VertikaleAs, 50);

                            // A Z index of -1 keeps the background behind the bars added in the
                            // second pass.
                            Panel.SetZIndex(VertikaleAs, -1);

                            Grafiek.Children.Add(VertikaleAs);

                            //Perceel label
                            for (int i = 0; i < 2; i++)
                            {
                                Label OverstroomdPerceelLabel = new Label
                                {
                                    Height = 25,
                                    Width = (Gemiddeld + 5) / 2,
                                    HorizontalContentAlignment = HorizontalAlignment.Center,
                                    VerticalContentAlignment = VerticalAlignment.Center,
                                    VerticalAlignment = VerticalAlignment.Bottom
                                };

                                // A disabled half is labelled neerslag, because the second pass
                                // puts the other half's neerslag bar in its slot.
                                if (PerceelInstellingen[i])
                                {
                                    OverstroomdPerceelLabel.Content = Perceel[i];
                                }
                                else
                                {
                                    OverstroomdPerceelLabel.Content = "neerslag";
                                }

                                // Each half label is (Gemiddeld + 5) / 2 wide, so the two labels
                                // exactly fill the background.
                                Canvas.SetLeft(OverstroomdPerceelLabel, Punt - 2.5 + (Gemiddeld + 5) / 2 * i);
                                Canvas.SetBottom(OverstroomdPerceelLabel, 25);

                                Grafiek.Children.Add(OverstroomdPerceelLabel);
                            }

                            Punt += Gemiddeld + 10;
                        }

                        // Maximum starts as the first-pass result. If that is zero, the second
                        // pass sets it from the first column with data, and later columns reuse
                        // that value.
                        Maximum = ResultaatMaximum;

                        //Grafieken
                        Punt = 0;

                        foreach (Resultaten ResultaatCollectie in Resultaten)
                        {
                            //Maximum
                            if (ResultaatCollectie.Openbaar.Count > 0 && ResultaatCollectie.Particulier.Count > 0)
                            {
                                //Maximum
                                if (Maximum.Equals(0))
                                {
                                    if (ResultaatCollectie.Openbaar.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > ResultaatMaximum)
                                    {
                                        ResultaatMaximum = ResultaatCollectie.Openbaar.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }

                                    if (ResultaatCollectie.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value > ResultaatMaximum)
                                    {
                                        ResultaatMaximum = ResultaatCollectie.Particulier.LastOrDefault().Resultaten.Where(Parameter => Parameter.Naam.Equals("Inl.nsl")).FirstOrDefault().Double.Value;
                                    }

                                    Maximum = ResultaatMaximum;
                                }

                                //Grafiek
                                double[] StapelHoogte = new double[2];

                                // Pairs each half with its result list, so index i keeps the same
                                // openbaar/particulier order as PerceelInstellingen.
                                ObservableCollection<Resultaat>[] PerceelResultaatCollectie = { ResultaatCollectie.Openbaar, ResultaatCollectie.Particulier };

                                for (int i = 0; i < 2; i++)
                                {
                                    if (PerceelInstellingen[i])
                                    {
                                        // Parameters are drawn in the order of
                                        // OverlastGrafiekParameters, which fixes their stacking
                                        // order from the bottom up.
                                        foreach (GrafiekParameter GrafiekParameter in ViewModel.OverlastGrafiekParameters)
                                        {
                                            //Waarde
                                            double Waarde = 0;

                                            // Results not coded r read the time step in
                                            // Instellingen.Tijdstip, which must be a valid index
                                            // in each list. Results coded r read their first
                                            // entry.
                                            if (ResultaatCollectie.BestandCode.Equals("r") == false)
                                            {
                                                Waarde = PerceelResultaatCollectie[i][this.ViewModel.Instellingen.Tijdstip].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                            }
                                            else
                                            {
                                                Waarde = PerceelResultaatCollectie[i][0].Resultaten.Where(Parameter => Parameter.Naam.Equals(GrafiekParameter.Naam)).FirstOrDefault().Double.Value;
                                            }

                                            //Hoogte
                                            double RechthoekHoogte = 0;

                                            // Bars scale to the plot height Hoogte - 50 and are
                                            // capped there. With Hoogte 350, Maximum 48 and Waarde
                                            // 12 the bar is 12 / 48 * 300 = 75 pixels, and a
                                            // Waarde above the maximum gets the full 300.
                                            if ((Waarde / Maximum) > 1)
                                            {
                                                RechthoekHoogte = Hoogte - 50;
                                            }
                                            else
                                            {
                                                RechthoekHoogte = (Waarde / Maximum) * (Hoogte - 50);
                                            }

                                            //Rectangle
                                            Rectangle Rechthoek = new Rectangle
                                            {
                                                ToolTip = GrafiekParameter.Omschrijving + ": " + Waarde.ToString("F") + " m³",
                                                Width = (Gemiddeld - 5) / 2,
                                                Height = RechthoekHoogte,
                                                HorizontalAlignment = HorizontalAlignment.Left,
                                                Fill = GrafiekParameter.Kleur,
                                                SnapsToDevicePixels = false
                                            };

                                            if (GrafiekParameter.Neerslag)
                                            {
                                                Rechthoek.VerticalAlignment = VerticalAlignment.Bottom;

                                                // Neerslag bars go into the other half, since (i -
                                                // 1) * -1 turns 0 into 1 and 1 into 0, and they
                                                // start at the baseline without stacking. With
                                                // Gemiddeld 160 each half is 77.5 wide, and the
                                                // second half begins 82.5 pixels to the right of
                                                // Punt.
                                                Canvas.SetLeft(Rechthoek, Punt + (((Gemiddeld - 5) / 2) + 5) * ((i - 1) * -1));
                                                Canvas.SetBottom(Rechthoek, 50);
                                            }
                                            else
                                            {
                                                Rechthoek.VerticalAlignment = VerticalAlignment.Bottom;

                                                // Other parameters stack upward within half i, and
                                                // StapelHoogte holds each half's height so far.
                                                Canvas.SetLeft(Rechthoek, Punt + (((Gemiddeld - 5) / 2) + 5) * i);
                                                Canvas.SetBottom(Rechthoek, 50 + StapelHoogte[i]);

                                                StapelHoogte[i] += RechthoekHoogte;
                                            }

                                            // Clicking any bar passes this column's result to
                                            // MainWindow.DoorsnedeSelecteren.
                                            Rechthoek.PreviewMouseDown += new System.Windows.Input.MouseButtonEventHandler((_sender, _e) => { MainWindow.DoorsnedeSelecteren(this, new RoutedEventArgs(), ResultaatCollectie); });

                                            // With both halves enabled no slot is free, so
                                            // neerslag bars are built but not added.
                                            if ((GrafiekParameter.Neerslag && Openbaar && Particulier) == false)
                                            {
                                                Grafiek.Children.Add(Rechthoek);
                                            }
                                        }
                                    }
                                }
                            }

                            // Punt must advance exactly as in the first pass, so that the bars
                            // line up with their labels and background.
                            Punt += Gemiddeld + 10;
                        }
                    }
                }
            }
        }
        #endregion
    }
}
