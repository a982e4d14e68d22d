/*
 * Holds a lighter entity record with id, code, names, phone, fax, mobile, email and tax number,
 * using the same compare-assign-notify setters as Entidade. It does not derive from Entidade and
 * shares no members with it; in the code, their only link is the shared XML root name. All string
 * fields start empty, including nome, abrev and nif, which Entidade fills with non-empty defaults.
 * It adds a Selected flag that stays out of XML.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    /// <summary>
    /// Uses the same root element name as Entidade, but contact data sits here as direct string
    /// elements instead of collections.
    /// </summary>
    [XmlRoot("Entidade")]
    public class EntidadeBasic : symeNex.Models.BaseClass
    {
        /// <summary>
        /// Backing fields here are private, unlike Entidade's protected ones, so a subclass has to
        /// go through the setters and their notifications.
        /// </summary>
        private int _id;


        /// <summary>
        /// Selected is left out of XML and sends no notification, so it is in-memory state only and
        /// resets to false on every deserialized object.
        /// </summary>
        [XmlIgnore()]
        public bool Selected { get; set; }


        public int id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("id"));
                }
            }
        }


        private string _codigo = "";
        public string codigo
        {
            get { return _codigo; }
            set
            {
                if (_codigo != value)
                {
                    _codigo = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("codigo"));
                }
            }
        }


        private string _nomecom = "";
        public string nomecom
        {
            get { return _nomecom; }
            set
            {
                if (_nomecom != value)
                {
                    _nomecom = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("nomecom"));
                }
            }
        }


        private string _nome = "";
        public string nome
        {
            get { return _nome; }
            set
            {
                if (_nome != value)
                {
                    _nome = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("nome"));
                }
            }
        }


        private string _abrev = "";
        public string abrev
        {
            get { return _abrev; }
            set
            {
                if (_abrev != value)
                {
                    _abrev = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("abrev"));
                }
            }
        }


        /// <summary>
        /// Each contact value here is a single string, whereas Entidade keeps contacts as a
        /// collection of Contato objects.
        /// </summary>
        private string _telefone = "";
        public string telefone
        {
            get { return _telefone; }
            set
            {
                if (_telefone != value)
                {
                    _telefone = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("telefone"));
                }
            }
        }


        private string _fax = "";
        public string fax
        {
            get { return _fax; }
            set
            {
                if (_fax != value)
                {
                    _fax = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("fax"));
                }
            }
        }


        private string _telemovel = "";
        public string telemovel
        {
            get { return _telemovel; }
            set
            {
                if (_telemovel != value)
                {
                    _telemovel = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("telemovel"));
                }
            }
        }


        private string _email = "";
        public string email
        {
            get { return _email; }
            set
            {
                if (_email != value)
                {
                    _email = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("email"));
                }
            }
        }


        /// <summary>
        /// Starts empty, so a new EntidadeBasic has no tax number until one is assigned.
        /// </summary>
        private string _nif = "";
        public string nif
        {
            get { return _nif; }
            set
            {
                if (_nif != value)
                {
                    _nif = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("nif"));
                }
            }
        }
    }
}
