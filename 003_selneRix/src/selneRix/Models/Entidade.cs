/*
 * Holds the full record of an entity as a bindable, XML-serializable model. It covers identity and
 * naming, tax and identity document numbers, birth and civil data, bank details, status, login
 * data, and collections of types, addresses and contacts. Almost every property wraps a protected
 * backing field. When a new value differs from the stored one, the setter stores it and passes a
 * PropertyChangedEventArgs carrying the property's name to the inherited OnPropertyChanged. The
 * balances and the three Default members are plain auto-properties and send no such notice. A new
 * instance starts with non-empty nome, abrev and nif, empty strings elsewhere, zero ids, null
 * dates and empty collections.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    /// <summary>
    /// The root element name is the same one EntidadeBasic declares, so both classes read and write
    /// XML under an Entidade element even though the elements inside it differ.
    /// </summary>
    [XmlRoot("Entidade")]
    public class Entidade : symeNex.Models.BaseClass
    {
        /// <summary>
        /// Backing fields are protected, so a subclass can write them directly; such writes skip
        /// the change check and send no notification.
        /// </summary>
        protected int _id;

        /// <summary>
        /// These are plain auto-properties: assigning them never calls OnPropertyChanged, so
        /// anything that follows property changes will not see new balances.
        /// </summary>
        public decimal SaldoContaCorrente { get; set; }
        public decimal SaldoPontos { get; set; }

        /// <summary>
        /// Every notifying setter has this shape: compare, assign, then notify with the property
        /// name written as a string. Renaming a property without editing that string makes the
        /// notice name a property that no longer exists. Assigning the same value twice in a row
        /// sends only one notice.
        /// </summary>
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


        protected string _codigo = "";
        public string codigo
        {
            get { return _codigo; }
            set
            {
                // String comparison is by value and case-sensitive, so changing "abc" to "ABC"
                // notifies. Assigning null over the starting "" also counts as a change and
                // notifies.
                if (_codigo != value)
                {
                    _codigo = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("codigo"));
                }
            }
        }


        /// <summary>
        /// Together with abrev "CF" and the nif below, this default means a fresh Entidade carries
        /// three non-empty values until they are overwritten, unlike EntidadeBasic, where the same
        /// three start empty.
        /// </summary>
        protected string _nome = "Consumidor Final";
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


        protected string _nomecom = "";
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


        protected string _abrev = "CF";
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
        /// Starts non-empty, so code that tests for an empty nif will not find one on a new
        /// Entidade.
        /// </summary>
        protected string _nif = "PT999999990";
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


        protected string _bi = "";
        public string bi
        {
            get { return _bi; }
            set
            {
                if (_bi != value)
                {
                    _bi = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("bi"));
                }
            }
        }


        /// <summary>
        /// Nullable dates compare with lifted equality: null to null is no change, while null to a
        /// date, or a date to null, is a change and notifies.
        /// </summary>
        protected System.DateTime? _bidt;
        public System.DateTime? bidt
        {
            get { return _bidt; }
            set
            {
                if (_bidt != value)
                {
                    _bidt = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("bidt"));
                }
            }
        }


        protected string _biarquivo = "";
        public string biarquivo
        {
            get { return _biarquivo; }
            set
            {
                if (_biarquivo != value)
                {
                    _biarquivo = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("biarquivo"));
                }
            }
        }


        protected System.DateTime? _nascdt;
        public System.DateTime? nascdt
        {
            get { return _nascdt; }
            set
            {
                if (_nascdt != value)
                {
                    _nascdt = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("nascdt"));
                }
            }
        }


        protected string _nasclocal = "";
        public string nasclocal
        {
            get { return _nasclocal; }
            set
            {
                if (_nasclocal != value)
                {
                    _nasclocal = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("nasclocal"));
                }
            }
        }


        protected string _nacionalidade = "";
        public string nacionalidade
        {
            get { return _nacionalidade; }
            set
            {
                if (_nacionalidade != value)
                {
                    _nacionalidade = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("nacionalidade"));
                }
            }
        }


        /// <summary>
        /// Integer ids start at 0, and the setter treats 0 like any other value, so assigning 0 to
        /// a fresh instance sends no notice, while assigning 3 sends one.
        /// </summary>
        protected int _estadocivil_id;
        public int estadocivil_id
        {
            get { return _estadocivil_id; }
            set
            {
                if (_estadocivil_id != value)
                {
                    _estadocivil_id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("estadocivil_id"));
                }
            }
        }


        protected int _genero_id;
        public int genero_id
        {
            get { return _genero_id; }
            set
            {
                if (_genero_id != value)
                {
                    _genero_id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("genero_id"));
                }
            }
        }


        protected string _mecanog = "";
        public string mecanog
        {
            get { return _mecanog; }
            set
            {
                if (_mecanog != value)
                {
                    _mecanog = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("mecanog"));
                }
            }
        }


        protected string _cargo = "";
        public string cargo
        {
            get { return _cargo; }
            set
            {
                if (_cargo != value)
                {
                    _cargo = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("cargo"));
                }
            }
        }


        protected string _pais = "";
        public string pais
        {
            get { return _pais; }
            set
            {
                if (_pais != value)
                {
                    _pais = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("pais"));
                }
            }
        }


        protected string _foto = "";
        public string foto
        {
            get { return _foto; }
            set
            {
                if (_foto != value)
                {
                    _foto = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("foto"));
                }
            }
        }


        protected string _website = "";
        public string website
        {
            get { return _website; }
            set
            {
                if (_website != value)
                {
                    _website = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("website"));
                }
            }
        }


        protected string _niss = "";
        public string niss
        {
            get { return _niss; }
            set
            {
                if (_niss != value)
                {
                    _niss = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("niss"));
                }
            }
        }


        protected int _banco_id;
        public int banco_id
        {
            get { return _banco_id; }
            set
            {
                if (_banco_id != value)
                {
                    _banco_id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("banco_id"));
                }
            }
        }


        protected string _bancobalcao = "";
        public string bancobalcao
        {
            get { return _bancobalcao; }
            set
            {
                if (_bancobalcao != value)
                {
                    _bancobalcao = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("bancobalcao"));
                }
            }
        }


        protected string _bancoconta = "";
        public string bancoconta
        {
            get { return _bancoconta; }
            set
            {
                if (_bancoconta != value)
                {
                    _bancoconta = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("bancoconta"));
                }
            }
        }


        protected string _iban = "";
        public string iban
        {
            get { return _iban; }
            set
            {
                if (_iban != value)
                {
                    _iban = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("iban"));
                }
            }
        }


        protected System.DateTime? _desdedt;
        public System.DateTime? desdedt
        {
            get { return _desdedt; }
            set
            {
                if (_desdedt != value)
                {
                    _desdedt = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("desdedt"));
                }
            }
        }


        protected int _situacao_id;
        public int situacao_id
        {
            get { return _situacao_id; }
            set
            {
                if (_situacao_id != value)
                {
                    _situacao_id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("situacao_id"));
                }
            }
        }


        protected System.DateTime? _situacaodt;
        public System.DateTime? situacaodt
        {
            get { return _situacaodt; }
            set
            {
                if (_situacaodt != value)
                {
                    _situacaodt = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("situacaodt"));
                }
            }
        }


        protected string _sitmotivo = "";
        public string sitmotivo
        {
            get { return _sitmotivo; }
            set
            {
                if (_sitmotivo != value)
                {
                    _sitmotivo = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("sitmotivo"));
                }
            }
        }


        protected string _login = "";
        public string login
        {
            get { return _login; }
            set
            {
                if (_login != value)
                {
                    _login = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("login"));
                }
            }
        }


        protected string _password = "";
        public string password
        {
            get { return _password; }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("password"));
                }
            }
        }


        protected string _vset = "";
        public string vset
        {
            get { return _vset; }
            set
            {
                if (_vset != value)
                {
                    _vset = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("vset"));
                }
            }
        }


        protected string _observ = "";
        public string observ
        {
            get { return _observ; }
            set
            {
                if (_observ != value)
                {
                    _observ = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("observ"));
                }
            }
        }


        protected string _consol = "";
        public string consol
        {
            get { return _consol; }
            set
            {
                if (_consol != value)
                {
                    _consol = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("consol"));
                }
            }
        }


        /// <summary>
        /// Starts null. The change check uses Utilizador's inequality operator; for a class without
        /// an overload that compares references, so a different object with equal contents still
        /// notifies.
        /// </summary>
        protected Utilizador _utilizador;
        public Utilizador utilizador
        {
            get { return _utilizador; }
            set
            {
                if (_utilizador != value)
                {
                    _utilizador = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("utilizador"));
                }
            }
        }



        /// <summary>
        /// TipoDefault starts null and, like the other Default members, is not tied to its
        /// collection: nothing here keeps it among tipos.
        /// </summary>
        public string TipoDefault { get; set; }
        /// <summary>
        /// Replacing the whole collection goes through this setter and notifies "tipos". Adding or
        /// removing items on the existing collection never reaches the setter; only the
        /// ObservableCollection's own CollectionChanged event reports that.
        /// </summary>
        public ObservableCollection<Tipo> tipos
        {
            get { return _tipos; }
            set
            {
                if (_tipos != value)
                {
                    _tipos = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("tipos"));
                }
            }
        }
        /// <summary>
        /// Although it is declared after its property, this initializer runs before any constructor
        /// body, so tipos is not null on a new instance unless something later sets it to null.
        /// </summary>
        protected ObservableCollection<Tipo> _tipos = new ObservableCollection<Tipo>();

        /// <summary>
        /// This is a separate new Endereco, not an element of enderecos; reassigning it sends no
        /// notification.
        /// </summary>
        public Endereco EnderecoDefault { get; set; } = new Endereco();
        public ObservableCollection<Endereco> enderecos
        {
            get { return _enderecos; }
            set
            {
                if (_enderecos != value)
                {
                    _enderecos = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("enderecos"));
                }
            }
        }
        protected ObservableCollection<Endereco> _enderecos = new ObservableCollection<Endereco>();

        /// <summary>
        /// Like EnderecoDefault, this starts as its own new object, independent of the contatos
        /// collection, and its setter does not notify.
        /// </summary>
        public Contato ContatoDefault { get; set; } = new Contato();
        public ObservableCollection<Contato> contatos
        {
            get { return _contatos; }
            set
            {
                if (_contatos != value)
                {
                    _contatos = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("contatos"));
                }
            }
        }
        /// <summary>
        /// As with the other two collections, each Entidade gets its own empty collection at
        /// construction, so instances never share one list.
        /// </summary>
        protected ObservableCollection<Contato> _contatos = new ObservableCollection<Contato>();
    }
}
