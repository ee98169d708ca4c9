using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Perceel
{
    /// <summary>
    /// One part of the plot (a roof, the street, a garden, a facility, ...). Omschrijving is its
    /// key. Maatregelen always holds eight measures, in the order of the measures grid: uit/aan,
    /// oppervlak, peil, primair, secundair, tertiair, afvoer naar and overloop naar. Fouten holds
    /// the input errors: 0 oppervlak, 1 peil, 2 to 4 the three options, 5 afvoer, 6 overloop.
    /// </summary>
    public class Element : INotifyPropertyChanged
    {
        // Properties
        public string Omschrijving { get; set; }

        public string Code { get; set; }

        public ElementGroep Groep { get; set; }

        public bool Zichtbaar { get; set; }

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

        public bool Schakelbaar { get; set; }

        public bool Openbaar { get; set; }

        public bool Voor { get; set; }

        public bool Doorlaat { get; set; }

        public Element DoorlaatBestemming { get; set; }

        public bool Optie { get; set; }

        #region OptieWaarde
        public string OptieWaarde
        {
            get { return _optieWaarde; }
            set
            {
                _optieWaarde = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("OptieWaarde"));
            }
        }
        // PerceelOpenen compares it without a null check and falls back to "lang", the first of
        // ViewModel.OpritOpties.
        private string _optieWaarde = "lang";
        #endregion

        public bool Tekenen { get; set; }

        /// <summary>
        /// 1 for a facility below ground level.
        /// </summary>
        public int Niveau { get; set; }

        /// <summary>
        /// Positions in ViewModel.Elementen that this element may drain or overflow into; null
        /// when there is no choice.
        /// </summary>
        public int[] AfvoerBestemmingen { get; set; }

        public int[] OverloopBestemmingen { get; set; }

        public ObservableCollection<Bestemming> AfvoerElementen { get; set; }

        public ObservableCollection<Bestemming> OverloopElementen { get; set; }

        /// <summary>
        /// Place on the plan, one entry per plan view (0 uitgangssituatie, 1 maatregel, 2 to 4
        /// variant 1 to 3).
        /// </summary>
        public int[] Rij { get; set; }

        public int[] Rijen { get; set; }

        public int[] Kolom { get; set; }

        public int[] Kolommen { get; set; }

        public int DoorsnedeIndex { get; set; }

        public int DoorsnedeRijen { get; set; }

        // The colours are kept in plain fields, so the class also loads where the WPF libraries
        // are not present.
        public SolidColorBrush Kleur
        {
            get { return (SolidColorBrush)_kleur; }
            set { _kleur = value; }
        }
        private object _kleur;

        public SolidColorBrush KleurSecundair
        {
            get { return (SolidColorBrush)_kleurSecundair; }
            set { _kleurSecundair = value; }
        }
        private object _kleurSecundair;

        public Onderdeel ToplaagOnderdeel { get; set; }

        public Onderdeel FunderingOnderdeel { get; set; }

        public string PrimaireCategorie { get; set; }

        public string SecundaireCategorie { get; set; }

        public string TertiaireCategorie { get; set; }

        public int IndexPrimair { get; set; }

        public int IndexSecundair { get; set; }

        public int IndexTertiair { get; set; }

        public string RainToolsGroep { get; set; }

        public string RainToolsSoort { get; set; }

        public string RainToolsOmschrijving { get; set; }

        public ObservableCollection<Parameter> Parameters { get; set; }

        #region Opties
        /// <summary>
        /// Null when the element has no such option column.
        /// </summary>
        public ObservableCollection<ElementType> PrimaireOpties
        {
            get { return _primaireOpties; }
            set
            {
                _primaireOpties = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PrimaireOpties"));
            }
        }
        private ObservableCollection<ElementType> _primaireOpties;

        public ObservableCollection<ElementType> SecundaireOpties
        {
            get { return _secundaireOpties; }
            set
            {
                _secundaireOpties = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("SecundaireOpties"));
            }
        }
        private ObservableCollection<ElementType> _secundaireOpties;

        public ObservableCollection<ElementType> TertiaireOpties
        {
            get { return _tertiaireOpties; }
            set
            {
                _tertiaireOpties = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("TertiaireOpties"));
            }
        }
        private ObservableCollection<ElementType> _tertiaireOpties;
        #endregion

        #region Optie
        public ElementType PrimaireOptie
        {
            get { return _primaireOptie; }
            set
            {
                _primaireOptie = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("PrimaireOptie"));
            }
        }
        private ElementType _primaireOptie;

        public ElementType SecundaireOptie
        {
            get { return _secundaireOptie; }
            set
            {
                _secundaireOptie = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("SecundaireOptie"));
            }
        }
        private ElementType _secundaireOptie;

        public ElementType TertiaireOptie
        {
            get { return _tertiaireOptie; }
            set
            {
                _tertiaireOptie = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("TertiaireOptie"));
            }
        }
        private ElementType _tertiaireOptie;
        #endregion

        public ObservableCollection<Maatregel> Maatregelen { get; set; }

        public ObservableCollection<bool> Fouten { get; set; }

        public bool Fout { get; set; }

        public string Melding { get; set; }

        /// <summary>
        /// The facility number in the engine input, given out by Rekenen.
        /// </summary>
        public int Nummer { get; set; }

        #region Uitvouwen
        public bool Uitvouwen
        {
            get { return _uitvouwen; }
            set
            {
                _uitvouwen = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Uitvouwen"));
            }
        }
        private bool _uitvouwen;
        #endregion

        #region Lengte en Breedte
        /// <summary>
        /// Length and width are a help for the discharging area: as soon as both are numbers,
        /// "afv_opp" becomes their product. Typing the area by hand clears them again
        /// (SimulatieWijziging).
        /// </summary>
        public string Lengte
        {
            get { return _lengte; }
            set
            {
                _lengte = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Lengte"));
                OppervlakBerekenen();
            }
        }
        private string _lengte;

        public string Breedte
        {
            get { return _breedte; }
            set
            {
                _breedte = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Breedte"));
                OppervlakBerekenen();
            }
        }
        private string _breedte;

        private void OppervlakBerekenen()
        {
            double LengteWaarde;
            double BreedteWaarde;
            // A comma is read as a decimal point, as in the converters.
            if (!string.IsNullOrWhiteSpace(_lengte) && !string.IsNullOrWhiteSpace(_breedte) &&
                double.TryParse(_lengte.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out LengteWaarde) &&
                double.TryParse(_breedte.Replace(',', '.'), NumberStyles.Any, CultureInfo.InvariantCulture, out BreedteWaarde))
            {
                Parameter Oppervlak = Parameters.Where(Parameter => Parameter.Naam.Equals("afv_opp")).FirstOrDefault();
                if (Oppervlak != null)
                {
                    Oppervlak.Double = (LengteWaarde * BreedteWaarde).ToString(CultureInfo.InvariantCulture);
                }
            }
        }
        #endregion

        /// <summary>
        /// Height relations of the top layer and the foundation, one slot per simulation.
        /// </summary>
        public ObservableCollection<HoogteRelatie>[] ToplaagHoogteRelaties { get; set; }

        public ObservableCollection<HoogteRelatie>[] FunderingHoogteRelaties { get; set; }


        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The element was switched on or off on the layout page.
        /// </summary>
        public void ActiefWijzig(object sender, EventArgs e)
        {
            MainWindow.Window.ElementSchakelen(sender, e, this);
        }

        /// <summary>
        /// The uit/aan measure was switched (its check box): the measures that follow it and the
        /// plans of the measure and the variants are brought in line.
        /// </summary>
        public void Ja(object sender, EventArgs e)
        {
            MainWindow.Window.ElementMaatregelSchakelen(sender, e, this, (int)SimulatieNrs.Maatregel);
        }

        public void Nee(object sender, EventArgs e)
        {
            MainWindow.Window.ElementMaatregelSchakelen(sender, e, this, (int)SimulatieNrs.Maatregel);
        }

        /// <summary>
        /// The value of the uit/aan measure (Waarden[0]) was switched. It has no variants of its
        /// own, so the measure plan and the three variant plans follow it.
        /// </summary>
        public void ActiefMaatregelKlaar(object sender, EventArgs e)
        {
            MainWindow.Window.ElementMaatregelWaardeSchakelen(sender, e, this, (int)SimulatieNrs.Maatregel);
        }

        /// <summary>
        /// A measure value (area or level) was typed. The text box is bound to Waarden[i] of one
        /// of the measures; value i belongs to simulation i + 1.
        /// </summary>
        public void InputGewijzigd(object sender, EventArgs e)
        {
            DependencyObject Invoer = sender as DependencyObject;
            if (Invoer != null)
            {
                BindingExpression Binding = BindingOperations.GetBindingExpression(Invoer, TextBox.TextProperty);
                if (Binding != null)
                {
                    Parameter Waarde = Binding.ResolvedSource as Parameter;
                    Maatregel Maatregel = Maatregelen.Where(Parameter => Parameter.Waarden.Contains(Waarde)).FirstOrDefault();
                    if (Maatregel != null)
                    {
                        MainWindow.Window.VariantWijzigen(sender, e, Maatregel, Maatregel.Waarden.IndexOf(Waarde) + 1);
                    }
                }
            }
        }

        /// <summary>
        /// A click on the expand label or on the name folds the element's measures open or shut.
        /// </summary>
        public void UitvouwWijzigen(object sender, EventArgs e)
        {
            MainWindow.Window.MaatregelUitvouwen(sender, e, this);
        }

        public void OmschrijvingWijzigen(object sender, EventArgs e)
        {
            MainWindow.Window.MaatregelUitvouwen(sender, e, this);
        }

        // Constructors
        public Element()
        {
            Zichtbaar = true;
            Actief = true;
            Schakelbaar = true;
            Tekenen = true;

            Parameters = new ObservableCollection<Parameter>();
            AfvoerElementen = new ObservableCollection<Bestemming>();
            OverloopElementen = new ObservableCollection<Bestemming>();

            Maatregelen = new ObservableCollection<Maatregel>();
            for (int MaatregelIndex = 0; MaatregelIndex < 8; MaatregelIndex++)
            {
                Maatregelen.Add(new Maatregel());
            }
            // The switch values of uit/aan and the destination choices are read with .Value, so
            // they start as "off" and "geen".
            foreach (Parameter Waarde in Maatregelen[(int)ElementMaatregelen.Actief].Waarden)
            {
                Waarde.Bool = false;
            }
            foreach (Parameter Waarde in Maatregelen[(int)ElementMaatregelen.Afvoeren].Waarden.Concat(Maatregelen[(int)ElementMaatregelen.Overstorten].Waarden))
            {
                Waarde.Int = 0;
            }

            Fouten = new ObservableCollection<bool> { false, false, false, false, false, false, false };

            ToplaagHoogteRelaties = new ObservableCollection<HoogteRelatie>[5];
            FunderingHoogteRelaties = new ObservableCollection<HoogteRelatie>[5];
        }
    }
}
