/*
 * Hosts the result charts for one ResultaatIndex, titles their groups and redraws them. On load,
 * indices 0 to 4 get headers that compare buien within one situation, and indices 7 to 13 get
 * headers that compare the situations for one bui. Tekenen redraws each child chart that exists,
 * and OverlastGrafiek reads ResultaatIndex from this control by walking up its parents.
 */
using Perceel.Model;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;

namespace Perceel
{
    /// <summary>
    /// ResultaatTab
    /// </summary>
    public partial class ResultaatTab : UserControl
    {
        #region Properties
        /// <summary>
        /// Index voor ResultaatIndex
        /// </summary>
        public static readonly DependencyProperty ResultaatIndexProperty = DependencyProperty.Register("ResultaatIndex", typeof(int), typeof(ResultaatTab), new PropertyMetadata(0));

        /// <summary>
        /// ResultaatIndex
        /// </summary>
        public int ResultaatIndex
        {
            // The default is 0. Headers are set once on load, so a later change leaves them as
            // they are, while OverlastGrafiek reads the value again on each draw.
            get { return (int)GetValue(ResultaatIndexProperty); }
            set { SetValue(ResultaatIndexProperty, value); }
        }
        #endregion

        #region UserControl events
        /// <summary>
        /// ResultaatTab
        /// </summary>
        public ResultaatTab()
        {
            // The designer skips InitializeComponent, so the named child elements stay unassigned
            // there.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            InitializeComponent();
        }
        #endregion

        #region ResultaatTab events
        /// <summary>
        /// Window laden
        /// </summary>
        /// <param name="sender">Window</param>
        /// <param name="e">events</param>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // These are the same ranges OverlastGrafiek uses to filter its results, so headers and
            // chart content describe the same selection. Any other index keeps the headers set in
            // XAML.
            if (ResultaatIndex >= 0 && ResultaatIndex <= 4)
            {
                Waterbalans.Header = "waterbalans van een situatie, verloop in de tijd, vergelijking verschillende buien";

                Overlast.Header = "water op straat/overlast van een situatie, verloop in de tijd, vergelijking verschillende buien";
                
                Lediging.Header = "lediging naar rwzi van een situatie, verloop in de tijd, vergelijking verschillende buien";

                Benutten.Header = "benut regenwater van een situatie, verloop in de tijd, vergelijking verschillende buien";
            }
            else if (ResultaatIndex >= 7 && ResultaatIndex <= 13)
            {
                Waterbalans.Header = "waterbalans van een bui, verloop in de tijd, vergelijking uitgangssituatie, maatregelen en varianten";

                Overlast.Header = "water op straat/overlast van een bui, verloop in de tijd, vergelijking uitgangssituatie, maatregelen en varianten";
                
                Lediging.Header = "lediging naar rwzi van een bui, verloop in de tijd, vergelijking uitgangssituatie, maatregelen en varianten";

                Benutten.Header = "benut regenwater van een bui, verloop in de tijd, vergelijking uitgangssituatie, maatregelen en varianten";
            }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Tekenen
        /// </summary>
        public void Tekenen()
        {
            //Waterbalans
            if (BalansCombinatie != null)
            {
                // Each chart is checked first, because named elements stay null when
                // InitializeComponent was skipped in the designer.
                BalansCombinatie.Tekenen();
            }

            if (BalansOpenbaar != null)
            {
                BalansOpenbaar.Tekenen();
            }

            if (BalansParticulier != null)
            {
                BalansParticulier.Tekenen();
            }

            //Overlast
            if (OverlastCombinatie != null)
            {
                OverlastCombinatie.Tekenen();
            }

            if (OverlastOpenbaar != null)
            {
                OverlastOpenbaar.Tekenen();
            }

            if (OverlastParticulier != null)
            {
                OverlastParticulier.Tekenen();
            }

            //Lediging
            if (LedigingOpenbaar != null)
            {
                LedigingOpenbaar.Tekenen();
            }

            //Benutten
            if (Benutten != null)
            {
                BenuttenParticulier.Tekenen();
            }
        }
        #endregion
    }
}
