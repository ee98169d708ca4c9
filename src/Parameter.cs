using System.ComponentModel;

namespace Perceel
{
    /// <summary>
    /// One named value. The same class holds element parameters, option parameters from the
    /// parameter files, the four values of a measure, the administrative fields and the run
    /// settings; each use fills only the member it needs. Numbers are kept as invariant text in
    /// Double.
    /// </summary>
    public class Parameter : INotifyPropertyChanged
    {
        // Properties
        public string Naam { get; set; }

        public string Omschrijving { get; set; }

        public string Eenheid { get; set; }

        #region Double
        public string Double
        {
            get { return _double; }
            set
            {
                _double = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Double"));
            }
        }
        private string _double;
        #endregion

        #region String
        public string String
        {
            get { return _string; }
            set
            {
                _string = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("String"));
            }
        }
        private string _string;
        #endregion

        #region Bool
        public bool? Bool
        {
            get { return _bool; }
            set
            {
                _bool = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Bool"));
            }
        }
        private bool? _bool;
        #endregion

        #region Int
        public int? Int
        {
            get { return _int; }
            set
            {
                _int = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("Int"));
            }
        }
        private int? _int;
        #endregion

        #region DateTime
        public System.DateTime? DateTime
        {
            get { return _dateTime; }
            set
            {
                _dateTime = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("DateTime"));
            }
        }
        private System.DateTime? _dateTime;
        #endregion

        #region ElementType
        public ElementType ElementType
        {
            get { return _elementType; }
            set
            {
                _elementType = value;
                if (this.PropertyChanged != null)
                    this.PropertyChanged(this, new PropertyChangedEventArgs("ElementType"));
            }
        }
        private ElementType _elementType;
        #endregion

        /// <summary>
        /// Only active parameters are written to the engine input.
        /// </summary>
        public bool Actief { get; set; }

        /// <summary>
        /// Hidden parameters get no input field and no report cell.
        /// </summary>
        public bool Zichtbaar { get; set; }


        // Events
        public event PropertyChangedEventHandler PropertyChanged;

        // Constructors
        public Parameter()
        {
            Actief = true;
            Zichtbaar = true;
        }
    }
}
