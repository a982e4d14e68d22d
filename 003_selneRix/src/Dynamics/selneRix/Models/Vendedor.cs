/*
 * Holds one seller's record: id, vendedor code, name and abbreviation, contrib, zone, warehouse,
 * section, clcom, altpreco, credentials, level, notes, consol and an attached VendedorPos. Each
 * setter compares against the stored value and returns early on a match. Otherwise it stores the
 * value and raises a change event named after the property. Every property except pos is marked
 * XmlIgnore. Among the members declared here, XmlSerializer therefore carries only pos and the
 * public _pos field under the class's XmlRoot.
 */
using System.ComponentModel;
using symeNex.Commands;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot( "Vendedor" )]
    public class Vendedor : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]

        /// <summary>
        /// Strings start empty rather than null, and numeric fields start at zero.
        /// </summary>
        private int _id = 0;
        private string _vendedor = "";
        private string _nome = "";
        private string _abrev = "";
        private string _contrib = "";
        private string _zona = "";
        private string _armazem = "";
        private string _clcom = "";
        private int _seccao = 0;

        /// <summary>
        /// _altpreco defaults to false and _nivel to 0.
        /// </summary>
        private bool _altpreco = false;
        private string _pwd = "";
        private string _utilizador = "";
        private byte _nivel = 0;
        private string _observ = "";

        private int _consol = 0;

        /// <summary>
        /// _pos is public, so code can assign it directly. Such writes skip the equality check and
        /// raise no pos change event, unlike writes through the pos property. It starts null, so
        /// readers of pos must handle a seller with no VendedorPos attached.
        /// </summary>
        public VendedorPos _pos = null;

        #endregion

        #region [Construtor]

        public Vendedor()
            : base()
        {

        }

        #endregion

        #region [Propriedades]

        /// <summary>
        /// id starts at 0, so assigning 0 to a new instance returns early and raises no event.
        /// </summary>
        [XmlIgnore]
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "id" ) );
            }
        }
        /// <summary>
        /// vendedor is a code string kept separately from the numeric id. Nothing here ties the two
        /// together, so changing one leaves the other as it was.
        /// </summary>
        [XmlIgnore]
        public string vendedor
        {
            get { return _vendedor; }
            set 
            {
                if (_vendedor == value)
                    return;

                _vendedor = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "vendedor" ) );
            }
        }


        [XmlIgnore]
        public string nome
        {
            get { return _nome; }
            set 
            {
                if (_nome == value)
                    return;

                _nome = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "nome" ) );
            }
        }
        [XmlIgnore]
        public string abrev
        {
            get { return _abrev; }
            set 
            {
                if (_abrev == value)
                    return;

                _abrev = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "abrev" ) );
            }
        }
        [XmlIgnore]
        public string contrib
        {
            get { return _contrib; }
            set 
            {
                if (_contrib == value)
                    return;

                _contrib = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "contrib" ) );
            }
        }


        [XmlIgnore]
        public string zona
        {
            get { return _zona; }
            set 
            {
                if (_zona == value)
                    return;

                _zona = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "zona" ) );
            }
        }
        [XmlIgnore]
        public string armazem
        {
            get { return _armazem; }
            set 
            {
                if (_armazem == value)
                    return;

                _armazem = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "armazem" ) );
            }
        }
        [XmlIgnore]
        public int seccao
        {
            get { return _seccao; }
            set 
            {
                if (_seccao == value)
                    return;

                _seccao = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "seccao" ) );
            }
        }
        [XmlIgnore]
        public string clcom
        {
            get { return _clcom; }
            set 
            {
                if (_clcom == value)
                    return;

                _clcom = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "clcom" ) );
            }
        }

        [XmlIgnore]
        public bool altpreco
        {
            get { return _altpreco; }
            set 
            {
                if (_altpreco == value)
                    return;

                _altpreco = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "altpreco" ) );
            }
        }
        [XmlIgnore]
        public string pwd
        {
            get { return _pwd; }
            set 
            {
                if (_pwd == value)
                    return;

                _pwd = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "pwd" ) );
            }
        }
        [XmlIgnore]
        public string utilizador
        {
            get { return _utilizador; }
            set 
            {
                if (_utilizador == value)
                    return;

                _utilizador = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "utilizador" ) );
            }
        }
        /// <summary>
        /// nivel is a byte, so values run 0 to 255. An int must be cast before it can be assigned.
        /// </summary>
        [XmlIgnore]
        public byte nivel
        {
            get { return _nivel; }
            set 
            {
                if (_nivel == value)
                    return;

                _nivel = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "nivel" ) );
            }
        }

        [XmlIgnore]
        public string observ
        {
            get { return _observ; }
            set 
            {
                if (_observ == value)
                    return;

                _observ = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "observ" ) );
            }
        }

        /// <summary>
        /// consol is an int defaulting to 0. Like seccao and id, its default of 0 cannot be told
        /// apart from a value that was never set.
        /// </summary>
        [XmlIgnore]
        public int consol
        {
            get { return _consol; }
            set 
            {
                if (_consol == value)
                    return;

                _consol = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "consol" ) );
            }
        }

        /// <summary>
        /// pos lacks XmlIgnore, so it is the one property XmlSerializer writes. Reassigning the
        /// instance already held returns early and raises nothing.
        /// </summary>
        public VendedorPos pos
        {
            get { return _pos; }
            set
            {
                if (_pos == value)
                    return;

                _pos = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "pos" ) );
            }
        }
        #endregion
    }

}
