/*
 * Builds a legend at load time from the view model's first Legenda whose Omschrijving equals this
 * control's Omschrijving property, with one row per colour: a swatch in column 0 and its
 * description in column 1. Without a ViewModel DataContext or a matching legend, the grid is left
 * as it is.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Perceel
{
    /// <summary>
    /// Interaction logic for LegendaTab.xaml
    /// </summary>
    public partial class LegendaTab : UserControl
    {
        // Register DependencyProperty's
        public static readonly DependencyProperty OmschrijvingProperty = DependencyProperty.Register("Omschrijving", typeof(string), typeof(LegendaTab), new PropertyMetadata(string.Empty));
        public string Omschrijving
        {
            // Reads the dependency property value and turns it into a string; the registered
            // default is an empty string.
            get { return GetValue(OmschrijvingProperty).ToString(); }
            set { SetValue(OmschrijvingProperty, value); }
        }

        public LegendaTab()
        {
            if (DesignerProperties.GetIsInDesignMode(this)) { return; }

            InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            ViewModel ViewModel = DataContext as ViewModel;
            if (ViewModel != null)
            {
                Legenda Legenda = ViewModel.Legendas.Where(Parameter => Parameter.Omschrijving.Equals(this.Omschrijving)).FirstOrDefault();
                if (Legenda != null)
                {
                    // The grid is cleared before rebuilding, so a second Loaded does not add
                    // duplicate rows. The star rows added before and after the colour rows share
                    // the leftover height, which centres the 55-pixel rows vertically.
                    LegendaGrid.Children.Clear();
                    LegendaGrid.RowDefinitions.Clear();
                    LegendaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });                    

                    foreach (var Kleur in Legenda.Kleuren)
                    {
                        LegendaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(55) });

                        Border GridLegendaKleur = new Border()
                        {
                            Height = 35,
                            Margin = new Thickness(5),
                            HorizontalAlignment = HorizontalAlignment.Stretch,
                            VerticalAlignment = VerticalAlignment.Top,
                            Background = Kleur.Kleur,
                        };
                        // Rows are offset by one because row 0 is the top spacer, so the third
                        // colour (index 2) lands in row 3; IndexOf finds the first equal entry, so
                        // a repeated colour shares its row.
                        Grid.SetRow(GridLegendaKleur, Legenda.Kleuren.IndexOf(Kleur) + 1);
                        Grid.SetColumn(GridLegendaKleur, 0);
                        LegendaGrid.Children.Add(GridLegendaKleur);

                        TextBlock GridLegendaOmschrijving = new TextBlock() { FontSize = 12.5, Text = Kleur.Omschrijving, TextWrapping = TextWrapping.Wrap, VerticalAlignment = VerticalAlignment.Top };
                        Grid.SetRow(GridLegendaOmschrijving, Legenda.Kleuren.IndexOf(Kleur) + 1);
                        Grid.SetColumn(GridLegendaOmschrijving, 1);
                        LegendaGrid.Children.Add(GridLegendaOmschrijving);
                    }
                    LegendaGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
                }
            }
        }
    }
}
