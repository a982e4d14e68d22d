/*
 * Holds a set of settings tied to one seller: the owning seller id, twenty boolean flags, two
 * decimal maxima and one string, linremove. Vendedor keeps one instance in its pos property. Every
 * setter returns without notice when the new value equals the stored one. Otherwise it stores the
 * value and raises a change event whose name matches the property. Every property carries
 * XmlIgnore, so although the class has an XmlRoot, XmlSerializer writes none of the properties
 * declared here.
 */
using System.ComponentModel;
using symeNex.Commands;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot( "VendedorPos" )]
    public class VendedorPos : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]

        /// <summary>
        /// _vendedor_id is an int starting at 0. Nothing in this class checks it against a
        /// Vendedor, so keeping it consistent with the owner falls to callers.
        /// </summary>
        private int _vendedor_id = 0;
        /// <summary>
        /// Every bool field starts false, so a new instance has all twenty flags off until they are
        /// set.
        /// </summary>
        private bool _administrador = false;
        private bool _formacao = false;
        private bool _pwdsempre = false;
        private bool _docanula = false;
        private bool _docreprint = false;
        private bool _doccompras = false;
        /// <summary>
        /// _docdescmax and _lindescmax start at 0.0m. No range is enforced, so any decimal,
        /// including a negative one, is stored as given.
        /// </summary>
        private decimal _docdescmax = 0.0m;
        private bool _consultaprint = false;
        private bool _precoaltera = false;
        private bool _precozero = false;
        /// <summary>
        /// _linremove holds text rather than a flag, and it starts empty, not null.
        /// </summary>
        private string _linremove = "";
        private decimal _lindescmax = 0.0m;
        private bool _mapasprint = false;
        private bool _cxabre = false;
        private bool _cxfecha = false;
        private bool _cxfechagaveta = false;
        private bool _cxcontagens = false;
        private bool _contasfecha = false;
        private bool _mesasfecha = false;
        private bool _cartoesfecha = false;
        private bool _tabelaedita = false;
        private bool _gavetadefault = false;
        private bool _gavetaabre = false;

        #endregion

        #region [Construtor]

        /// <summary>
        /// XmlSerializer uses this parameterless constructor. Because every property is XmlIgnore,
        /// an instance read from XML keeps these defaults: flags false, numbers zero, linremove
        /// empty.
        /// </summary>
        public VendedorPos()
            : base()
        {

        }
        #endregion

        #region [Propriedades]
        /// <summary>
        /// A change event is raised only when the id differs, so assigning 0 to a fresh instance
        /// raises nothing.
        /// </summary>
        [XmlIgnore]
        public int vendedor_id
        {
            get { return _vendedor_id; }
            set
            {
                if (_vendedor_id == value)
                    return;

                _vendedor_id = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "vendedor_id" ) );
            }
        }
        /// <summary>
        /// administrador does not imply any other flag here. Each flag is stored and notified on
        /// its own, so setting this one true leaves the other nineteen as they are.
        /// </summary>
        [XmlIgnore]
        public bool administrador
        {
            get { return _administrador; }
            set 
            {
                if (_administrador == value)
                    return;

                _administrador = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "administrador" ) );
            }
        }
        /// <summary>
        /// formacao and pwdsempre default to false, so a new instance reports both off.
        /// </summary>
        [XmlIgnore]
        public bool formacao
        {
            get { return _formacao; }
            set 
            {
                if (_formacao == value)
                    return;

                _formacao = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "formacao" ) );
            }
        }
        [XmlIgnore]
        public bool pwdsempre
        {
            get { return _pwdsempre; }
            set 
            {
                if (_pwdsempre == value)
                    return;

                _pwdsempre = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "pwdsempre" ) );
            }
        }


        /// <summary>
        /// Each setter raises exactly one event, for its own name. No setter here updates or
        /// notifies another property.
        /// </summary>
        [XmlIgnore]
        public bool docanula
        {
            get { return _docanula; }
            set 
            {
                if (_docanula == value)
                    return;

                _docanula = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "docanula" ) );
            }
        }
        [XmlIgnore]
        public bool docreprint
        {
            get { return _docreprint; }
            set 
            {
                if (_docreprint == value)
                    return;

                _docreprint = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "docreprint" ) );
            }
        }
        [XmlIgnore]
        public bool doccompras
        {
            get { return _doccompras; }
            set 
            {
                if (_doccompras == value)
                    return;

                _doccompras = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "doccompras" ) );
            }
        }
        /// <summary>
        /// The decimal comparison ignores scale. With 10m stored, assigning 10.00m returns early
        /// and the field keeps 10m.
        /// </summary>
        [XmlIgnore]
        public decimal docdescmax
        {
            get { return _docdescmax; }
            set 
            {
                if (_docdescmax == value)
                    return;

                _docdescmax = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "docdescmax" ) );
            }
        }
        /// <summary>
        /// consultaprint, like mapasprint and docreprint, is a plain flag with no effect beyond its
        /// own change event.
        /// </summary>
        [XmlIgnore]
        public bool consultaprint
        {
            get { return _consultaprint; }
            set 
            {
                if (_consultaprint == value)
                    return;

                _consultaprint = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "consultaprint" ) );
            }
        }

        [XmlIgnore]
        public bool precoaltera
        {
            get { return _precoaltera; }
            set 
            {
                if (_precoaltera == value)
                    return;

                _precoaltera = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "precoaltera" ) );
            }
        }

        
        /// <summary>
        /// precozero and precoaltera are separate flags. A true value in one says nothing about the
        /// other.
        /// </summary>
        [XmlIgnore]
        public bool precozero
        {
            get { return _precozero; }
            set 
            {
                if (_precozero == value)
                    return;

                _precozero = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "precozero" ) );
            }
        }
        /// <summary>
        /// String equality here is ordinal and case-sensitive, so changing "S" to "s" stores the
        /// new text and raises the event. Assigning null also replaces the empty default and raises
        /// it.
        /// </summary>
        [XmlIgnore]
        public string linremove
        {
            get { return _linremove; }
            set 
            {
                if (_linremove == value)
                    return;

                _linremove = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "linremove" ) );
            }
        }
        /// <summary>
        /// The same scale rule as docdescmax applies: 2.5m and 2.50m compare equal, so the second
        /// assignment is ignored.
        /// </summary>
        [XmlIgnore]
        public decimal lindescmax
        {
            get { return _lindescmax; }
            set 
            {
                if (_lindescmax == value)
                    return;

                _lindescmax = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "lindescmax" ) );
            }
        }

        [XmlIgnore]
        public bool mapasprint
        {
            get { return _mapasprint; }
            set 
            {
                if (_mapasprint == value)
                    return;

                _mapasprint = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "mapasprint" ) );
            }
        }
        /// <summary>
        /// The cx flags are independent. The class neither requires cxabre before cxfecha nor ties
        /// cxfechagaveta to gavetaabre.
        /// </summary>
        [XmlIgnore]
        public bool cxabre
        {
            get { return _cxabre; }
            set 
            {
                if (_cxabre == value)
                    return;

                _cxabre = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "cxabre" ) );
            }
        }
        [XmlIgnore]
        public bool cxfecha
        {
            get { return _cxfecha; }
            set 
            {
                if (_cxfecha == value)
                    return;

                _cxfecha = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "cxfecha" ) );
            }
        }
        [XmlIgnore]
        public bool cxfechagaveta
        {
            get { return _cxfechagaveta; }
            set 
            {
                if (_cxfechagaveta == value)
                    return;

                _cxfechagaveta = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "cxfechagaveta" ) );
            }
        }
        [XmlIgnore]
        public bool cxcontagens
        {
            get { return _cxcontagens; }
            set 
            {
                if (_cxcontagens == value)
                    return;

                _cxcontagens = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "cxcontagens" ) );
            }
        }
        [XmlIgnore]
        public bool contasfecha
        {
            get { return _contasfecha; }
            set 
            {
                if (_contasfecha == value)
                    return;

                _contasfecha = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "contasfecha" ) );
            }
        }
        [XmlIgnore]
        public bool mesasfecha
        {
            get { return _mesasfecha; }
            set 
            {
                if (_mesasfecha == value)
                    return;

                _mesasfecha = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "mesasfecha" ) );
            }
        }
        /// <summary>
        /// contasfecha, mesasfecha and cartoesfecha each start false and change independently.
        /// </summary>
        [XmlIgnore]
        public bool cartoesfecha
        {
            get { return _cartoesfecha; }
            set 
            {
                if (_cartoesfecha == value)
                    return;

                _cartoesfecha = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "cartoesfecha" ) );
            }
        }

        [XmlIgnore]
        public bool tabelaedita
        {
            get { return _tabelaedita; }
            set 
            {
                if (_tabelaedita == value)
                    return;

                _tabelaedita = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "tabelaedita" ) );
            }
        }
        /// <summary>
        /// gavetadefault and gavetaabre are separate flags, and setting one never changes the
        /// other.
        /// </summary>
        [XmlIgnore]
        public bool gavetadefault
        {
            get { return _gavetadefault; }
            set 
            {
                if (_gavetadefault == value)
                    return;

                _gavetadefault = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "gavetadefault" ) );
            }
        }
        [XmlIgnore]
        public bool gavetaabre
        {
            get { return _gavetaabre; }
            set 
            {
                if (_gavetaabre == value)
                    return;

                _gavetaabre = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "gavetaabre" ) );
            }
        }

        #endregion
    }

}
