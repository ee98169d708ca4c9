/*
 * Shows a cross-section window for either a passed-in result set or, when none is given, an empty
 * placeholder result whose Simulatie label follows the main window's state. The constructor
 * settles the result and title, and on load the element arrays are sized from the view model
 * before drawing. In placeholder mode BestemmingenTekenen also runs. Afvoer and Overloop notify
 * bindings, and the help button picks its page by animation visibility.
 */
using MahApps.Metro.Controls;
using MahApps.Metro.Controls.Dialogs;
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.Serialization.Json;
using System.Diagnostics;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace Perceel
{
    public partial class Doorsnede : MetroWindow, INotifyPropertyChanged
    {
        private ViewModel ViewModel;

        public Resultaten Resultaat;

        private double DakAsMaximum = 5;

        private int AantalRijen;

        /// <summary>
        /// Start as empty arrays, so they are not null before WindowLoaded replaces them with one
        /// slot per view-model element.
        /// </summary>
        private double[] ElementenX = new double[0];
        private double[] ElementenY = new double[0];
        private double[] ElementenSubY = new double[0];

        private bool _afvoer = true;
        public bool Afvoer
        {
            get { return _afvoer; }
            // Raises PropertyChanged on every assignment, even when the value is unchanged.
            set
            {
                _afvoer = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Afvoer"));
            }
        }

        private bool _overloop = true;
        public bool Overloop
        {
            get { return _overloop; }
            set
            {
                _overloop = value;
                if (PropertyChanged != null)
                    PropertyChanged(this, new PropertyChangedEventArgs("Overloop"));
            }
        }

        private double MaaiveldAsMinimum = 0;
        private double MaaiveldAsMaximum;
        /// <summary>
        /// True only when the constructor received null; WindowLoaded then also calls
        /// BestemmingenTekenen(true).
        /// </summary>
        private bool Leeg = false;
        public event PropertyChangedEventHandler PropertyChanged;

        public Doorsnede(Resultaten Resultaat)
        {
            // In the designer it returns before InitializeComponent, so no MainWindow state is
            // read there.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            InitializeComponent();
            string extra = string.Empty;
            if (Resultaat != null)
            {
                extra = "animatie waterstanden in ";
                this.Resultaat = Resultaat;
            }
            else
            {
                AnimatieKnop.Visibility = Visibility.Collapsed;
                AnimatieGrid.Visibility = Visibility.Collapsed;
                AnimatieInfo.Visibility = Visibility.Collapsed;

                // The label comes from the Functioneren tab index, so index 3 gives "variant 2".
                // Index 0 or any index outside 1 to 4 hits the default, and any other selected
                // menu item also gives "uitgangssituatie".
                if (MainWindow.Window.Menu.SelectedItem.Equals(MainWindow.Window.Functioneren))
                    switch (MainWindow.Window.FunctionerenControl.SelectedIndex)
                    {
                        default: this.Resultaat = new Resultaten { Simulatie = "uitgangssituatie" }; break;
                        case 1: this.Resultaat = new Resultaten { Simulatie = "maatregel" }; break;
                        case 2: this.Resultaat = new Resultaten { Simulatie = "variant 1" }; break;
                        case 3: this.Resultaat = new Resultaten { Simulatie = "variant 2" }; break;
                        case 4: this.Resultaat = new Resultaten { Simulatie = "variant 3" }; break;
                    }
                else
                    this.Resultaat = new Resultaten { Simulatie = "uitgangssituatie" };

                Leeg = true;
            }
            // With a result passed and file name A, this gives "animatie waterstanden in doorsnede
            // perceel [A] - " followed by the Simulatie text.
            if (!string.IsNullOrWhiteSpace(MainWindow.Window.BestandNaam))
                Title = extra + "doorsnede perceel [" + MainWindow.Window.BestandNaam + "] - " + this.Resultaat.Simulatie;
            else
                Title = extra + "doorsnede perceel - " + this.Resultaat.Simulatie;
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // DataContext must be a ViewModel; otherwise `as` yields null and the next line
            // throws.
            ViewModel = this.DataContext as ViewModel;

            ElementenX = new double[ViewModel.Elementen.Count];
            ElementenY = new double[ViewModel.Elementen.Count];
            ElementenSubY = new double[ViewModel.Elementen.Count];

            // Runs after the resize so drawing sees one array slot per element.
            Tekenen();

            if (Leeg)
                BestemmingenTekenen(true);
        }

        private void DoorsnedeInfoOpenen(object sender, RoutedEventArgs e)
        {
            // The animation grid is visible only when a result set was passed in, because the
            // constructor collapses it otherwise.
            if (AnimatieGrid.Visibility.Equals(Visibility.Visible))
                Process.Start("https://helpsite.example/help-paginas/animatie/");
            else
                Process.Start("https://helpsite.example/help-paginas/doorsnede/");
        }
    }
}
