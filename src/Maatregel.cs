using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace Perceel
{
    /// <summary>
    /// One measure of an element. Waarden holds the measure value (index 0, "referentie") and the
    /// values of variants 1 to 3; Fouten is indexed the same way. Varianten[i] is true when
    /// variant i + 1 has its own value instead of following the measure value.
    /// </summary>
    public class Maatregel : INotifyPropertyChanged
    {
        // Properties
        #region Actief
        public bool Actief
        {
            get { return _actief; }
            set
            {
                _actief = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Actief"));
            }
        }
        private bool _actief;
        #endregion

        public ObservableCollection<Parameter> Waarden { get; set; }

        public ObservableCollection<bool> Varianten { get; set; }

        public ObservableCollection<bool> Fouten { get; set; }


        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The switch of the measure value (Waarden[0]) has changed: the measure simulation is out
        /// of date, and so are the variants that follow it.
        /// </summary>
        public void MaatregelKlaar(object sender, EventArgs e)
        {
            MainWindow.Window.VariantWijzigen(sender, e, this, (int)SimulatieNrs.Maatregel);
        }

        /// <summary>
        /// A choice in one of the drop-down lists changed. The list is bound to Waarden[i], which
        /// belongs to simulation i + 1 (1 maatregel, 2 to 4 variant 1 to 3).
        /// </summary>
        public void MaatregelOptieGekozen(object sender, EventArgs e)
        {
            DependencyObject Keuzelijst = sender as DependencyObject;
            if (Keuzelijst != null)
            {
                // Types are bound through SelectedItem, destinations through SelectedIndex.
                BindingExpression Binding = BindingOperations.GetBindingExpression(Keuzelijst, Selector.SelectedItemProperty) ?? BindingOperations.GetBindingExpression(Keuzelijst, Selector.SelectedIndexProperty);
                if (Binding != null && Waarden.Contains(Binding.ResolvedSource as Parameter))
                {
                    MainWindow.Window.VariantWijzigen(sender, e, this, Waarden.IndexOf(Binding.ResolvedSource as Parameter) + 1);
                }
            }
        }

        // Constructors
        public Maatregel()
        {
            // The names are what SimulatieWijziging uses to find the value that was edited.
            Waarden = new ObservableCollection<Parameter>
            {
                new Parameter { Naam = "referentie" },
                new Parameter { Naam = "variant 1" },
                new Parameter { Naam = "variant 2" },
                new Parameter { Naam = "variant 3" },
            };
            Varianten = new ObservableCollection<bool> { false, false, false };
            Fouten = new ObservableCollection<bool> { false, false, false, false };
        }
    }
}
