/*
 * Holds one article record as a bindable, XML-serializable model. Each public property wraps a
 * protected backing field. Its setter returns early when the new value equals the stored one, and
 * otherwise stores it and raises a change notification through the inherited OnPropertyChanged,
 * passing the property's own name. The parameterless constructor leaves every field at its
 * initializer value. The second constructor splits one semicolon-separated text line and copies
 * selected columns into properties; the column layout depends on the FicheiroTextoTipo it is
 * given. No setter validates, clamps or recalculates anything, so related values such as the
 * counters and accumulated totals are only as consistent as the caller makes them.
 */
using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Xml.Xsl;
using symeNex.Helpers;
using symeNex.Models;
using symeNex.Enumerators;

namespace selneRix.Models
{
    /// <summary>
    /// With XmlSerializer the root element is named "Artigo". The public read/write properties and
    /// the public barraslist field are written; SelectedBarCode is excluded by XmlIgnore. The
    /// protected fields are not serialized directly, so on deserialization values arrive through
    /// the setters and raise notifications.
    /// </summary>
    [XmlRoot("Artigo")]
    public class Artigo: BaseClass
    {
        /// <summary>
        /// Field initializers run before any constructor body, so the parsing constructor starts
        /// from these defaults and overwrites only the columns it reads. String fields start as ""
        /// rather than null, so an unset text property reads as empty.
        /// </summary>
        protected string _artigo = "";
        protected short _tipo_id = 1;
        protected string _desig1 = "";
        protected string _desig2 = "";
        protected string _detalhes = "";
        protected decimal _pv1 = 0.0M;
        /// <summary>
        /// The four price names default to "PV1" through "PV4". The PrecosPVP4 parse clears all
        /// four to "", while the other parses keep these defaults.
        /// </summary>
        protected string _pv1nome = "PV1";
        protected DateTime? _pv1dt;
        protected decimal _pv2 = 0.0M;
        protected string _pv2nome = "PV2";
        protected DateTime? _pv2dt;
        protected decimal _pv3 = 0.0M;
        protected string _pv3nome = "PV3";
        protected DateTime? _pv3dt;
        protected decimal _pv4 = 0.0M;
        protected string _pv4nome = "PV4";
        protected DateTime? _pv4dt;
        protected decimal _prc = 0.0M;
        /// <summary>
        /// The three class codes start as two-character strings: "02" for cliva and "00" for the
        /// other two. Only the BalanceData parse replaces cliva, and none of the parses touch the
        /// other two.
        /// </summary>
        protected string _cliva = "02";
        protected string _cldesconto = "00";
        protected string _clcomissao = "00";
        protected byte _granel = 0;
        protected byte _stomov = 2;
        protected decimal _stomin = 0.0M;
        protected decimal _stomax = 0.0M;
        protected string _familia = "";
        /// <summary>
        /// Every instance creates its own Seccao, so seccao is not null on a fresh object unless a
        /// caller later assigns null.
        /// </summary>
        protected Seccao _seccao = new Seccao();
        /// <summary>
        /// A public field rather than a property, so reassigning it raises no change notification.
        /// It has no initializer and stays null until something assigns it. XmlSerializer includes
        /// it because it is public.
        /// </summary>
        public ObservableCollection<ArtigoBarra> barraslist;
        protected string _unimed = "UN";
        protected decimal _ftconv = 1.0M;
        protected byte _pvpredef = 0;
        protected byte _pcpredef = 0;
        protected string _formula = "";
        protected string _prazo = "";
        /// <summary>
        /// An auto-property with no change notification, kept out of XML by XmlIgnore.
        /// </summary>
        [XmlIgnore]
        public ArtigoBarra SelectedBarCode { get; set; }

        protected int _arm_id = 0;
        /// <summary>
        /// These start at -1 rather than 0, along with _gestao and _posenabled, and a
        /// default-constructed object carries those values into any serialized output.
        /// </summary>
        protected short _inventario = -1;
        protected string _local = "";
        protected string _divisao = "";
        protected string _estante = "";
        protected short _comp = 1;
        protected int _gestao = -1;
        protected string _pais = "PT";
        protected bool _irs = false;
        protected decimal _irstx = 0.0M;
        protected int _situacao_id = 0;
        protected DateTime? _sitdt;
        protected string _situser = "";
        protected string _sitmotivo = "";
        protected string _foto = "";
        protected string _observ = "";
        protected string _art = "";
        protected string _marca = "";
        protected string _referencia = "";
        protected string _cor = "";
        protected string _pele = "";
        protected string _pelecor = "";
        protected string _salto = "";
        protected string _sola = "";
        protected string _modelo = "";
        protected string _forma = "";
        protected string _tamanho = "";
        protected string _categoria = "";
        protected decimal _peso = 0.0M;
        protected int _cotado = 0;
        protected decimal _cotacao = 0.0M;
        protected DateTime? _cotacaodt;
        protected string _quilates = "";
        protected decimal _feitio = 0.0M;
        protected string _colecao = "";
        protected byte _website = 0;
        protected byte _wsdestaque = 0;
        protected DateTime? _wssyncdt;
        protected short _posenabled = -1;
        protected byte _entidade = 0;
        protected int _consol = 0;
        protected string _barras = "";
        protected short _bartipo = 0;
        protected bool _barppeso = false;
        /// <summary>
        /// Captured from the local clock when the instance is created. XmlSerializer builds objects
        /// through the parameterless constructor and then assigns criado from the element if one is
        /// present, so a deserialized object ends with the stored value rather than the load time.
        /// </summary>
        protected DateTime _criado = DateTime.Now;
        /// <summary>
        /// Stays null until assigned; no setter in this class updates it when other properties
        /// change.
        /// </summary>
        protected DateTime? _alterado;
        protected decimal _encfor = 0.0M;
        protected DateTime? _encfordtue;
        protected decimal _encforpue = 0.0M;
        protected decimal _enccli = 0.0M;
        protected DateTime? _encclidtue;
        protected decimal _encclipue = 0.0M;
        protected decimal _suspenso = 0.0M;
        protected DateTime? _dtuc;
        protected decimal _puc = 0.0M;
        protected decimal _pucliq = 0.0M;
        protected DateTime? _dtuv;
        protected decimal _puv = 0.0M;
        protected decimal _puvliq = 0.0M;
        protected decimal _eiqt = 0.0M;
        protected decimal _eival = 0.0M;
        protected decimal _etqt = 0.0M;
        protected decimal _compqt = 0.0M;
        protected decimal _compval = 0.0M;
        protected decimal _compacuqt = 0.0M;
        protected decimal _compacuval = 0.0M;
        protected decimal _vendqt = 0.0M;
        protected decimal _vendval = 0.0M;
        protected decimal _vendacuqt = 0.0M;
        protected decimal _vendacuval = 0.0M;
        protected decimal _cvend = 0.0M;
        protected decimal _cvendacu = 0.0M;
        protected bool _artsuspenso = false;
        protected DateTime? _artsuspdt;
        protected string _artsuspmot = "";


        /// <summary>
        /// This constructor is needed for XmlSerializer and for callers that fill the properties
        /// one by one. It leaves every field at its initializer value.
        /// </summary>
        public Artigo()
        { 
        
        }

        /// <summary>
        /// Builds an article from one line of a text import, going through the property setters
        /// rather than the fields. No outside caller can have subscribed before the constructor
        /// returns, so the notifications raised here reach no external handler. Setters whose value
        /// matches the default return early, which has no side effects here.
        /// </summary>
        public Artigo(string stringline_, FicheiroTextoTipo tipoficheiro_)
        {
            // A null or empty line skips the switch entirely. The object keeps all defaults, and
            // the Excel case does not throw for such a line.
            if (!string.IsNullOrEmpty(stringline_))
            {
                switch (tipoficheiro_)
                {
                    // BalanceData maps the columns as follows: 1 is artigo, 2 is barras, 3 is
                    // desig1, 4 is tipo_id, 5 is unimed, 7 is encfor, 8 is prc, 9 is pv1 and 10
                    // feeds cliva. Columns 0 and 6 are not read. The line must have at least 11
                    // fields; otherwise the first out-of-range index throws
                    // IndexOutOfRangeException before the object is complete.
                    case FicheiroTextoTipo.BalanceData:
                        // String.Split on ';' does no quoting, so a semicolon inside a description
                        // shifts every later column by one.
                        string[] arraybd = stringline_.Split(';');
                        if (arraybd != null)
                        {
                            this.artigo = GlobalHelper.toString(arraybd[1]);
                            this.desig1 = GlobalHelper.toString(arraybd[3]);
                            this.pv1 = GlobalHelper.toDecimal(arraybd[9]);
                            this.prc = GlobalHelper.toDecimal(arraybd[8]);
                            // The tax class is derived from the rate in column 10 by
                            // ClasseImposto.ClasseFromTaxa. The result is passed through
                            // GlobalHelper.left with arguments 2 and 0 before it replaces the "02"
                            // default.
                            this.cliva = GlobalHelper.left(ClasseImposto.ClasseFromTaxa(GlobalHelper.toDecimal(arraybd[10])),2,0);
                            // Converted with GlobalHelper.toShort, so the text must suit that
                            // helper's conversion to the short range.
                            this.tipo_id = GlobalHelper.toShort(arraybd[4]);
                            this.unimed = GlobalHelper.toString(arraybd[5]);
                            this.barras = GlobalHelper.toString(arraybd[2]);
                            this.encfor = GlobalHelper.toDecimal(arraybd[7]);
                            // Fixed note written into observ so articles created from this import
                            // can be told apart. The ArtigosText case does not set it.
                            this.observ = "Artigo gerado automáticamente";
                        }
                        break;
                    // PrecosPVP4 needs only columns 0 and 1. Every later column is read behind a
                    // length check, so short lines still build an article with defaults for the
                    // missing parts.
                    case FicheiroTextoTipo.PrecosPVP4:
                        string[] array = stringline_.Split(';');
                        if (array != null)
                        {
                            // Assigned as the raw split text without GlobalHelper.toString, unlike
                            // the other cases. A line with no ';' has a single field, so index 1
                            // throws IndexOutOfRangeException.
                            this.artigo = array[1];
                            if (array.Length > 5)
                            {
                                this.desig1 = GlobalHelper.toString(array[5]);
                            }
                            // Clears desig2, pv1, pv2 and pv4 and all four names. On a new object
                            // the prices are already 0, so those setters return early, but each
                            // name changes from its "PVn" default to "" and does raise a
                            // notification.
                            this.desig2 = "";
                            this.pv1 = 0;
                            this.pv1nome = "";
                            this.pv2 = 0;
                            this.pv2nome = "";
                            if (array.Length > 6)
                            {
                                // Column 6 becomes the third price, the only price this format
                                // carries.
                                this.pv3 = GlobalHelper.toDecimal(array[6]);
                            }
                            this.pv3nome = "";
                            this.pv4 = 0;
                            this.pv4nome = "";
                            // Worked example: with exactly 6 fields, desig1 comes from column 5,
                            // pv3 stays 0, and puc and pucliq are assigned 0, so their setters
                            // return early. With 8 fields, pv3 comes from column 6, puc and pucliq
                            // copy pv3, and unimed comes from column 7.
                            if (array.Length > 5)
                            {
                                // Reads pv3 through its getter, so it must stay after the pv3
                                // assignment above to pick up the parsed value instead of 0.
                                this.puc = pv3;
                                this.pucliq = pv3;
                            }
                            // With fewer than 8 fields, unimed keeps its "UN" default.
                            if (array.Length > 7)
                            {
                                this.unimed = GlobalHelper.toString(array[7]);
                            }
                            this.observ = "Artigo gerado automáticamente";
                        }
                        break;
                    // ArtigosText reads column 1 as artigo, column 2 as desig1 and column 3 as
                    // barras, so at least 4 fields are required. Columns 0, 4 and 5 are ignored.
                    // Unlike PrecosPVP4, only puc is set from the cost, pucliq stays 0, and observ
                    // is left empty.
                    case FicheiroTextoTipo.ArtigosText:
                        string[] artigoarray = stringline_.Split(';');
                        if (artigoarray != null)
                        {
                            this.artigo = GlobalHelper.toString(artigoarray[1]);
                            this.desig1 = GlobalHelper.toString(artigoarray[2]);
                            this.barras = GlobalHelper.toString(artigoarray[3]);
                            // The cost in column 6 is read only when the line has 7 or more
                            // fields; shorter lines keep puc at 0.
                            if (artigoarray.Length > 6)
                            {
                                this.puc = GlobalHelper.toDecimal(artigoarray[6]);
                            }
                        }
                        break;
                    // Excel input is rejected with a plain Exception whose message says the text
                    // file type is not supported, so the caller must catch it and no object is
                    // returned.
                    case FicheiroTextoTipo.Excel:
                        throw new Exception("Ficheiro de texto não suportado!");
                    // Any other file type leaves all defaults, the same as an empty line.
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// All properties follow this pattern: compare, store, then notify. The equality check
        /// keeps a repeated assignment from raising a notification. The string passed to
        /// PropertyChangedEventArgs must match the property name exactly, or bound views listening
        /// for that name will not refresh.
        /// </summary>
        public string artigo
        {
            get { return _artigo; }
            set
            {
                // String == compares contents ordinally and case-sensitively, so "a1" replacing
                // "A1" counts as a change and notifies.
                if (value == _artigo) { return; }
                _artigo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artigo"));
            }
        }

        public short tipo_id
        {
            get { return _tipo_id; }
            set
            {
                if (value == _tipo_id) { return; }
                _tipo_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tipo_id"));
            }
        }

        public string desig1
        {
            get { return _desig1; }
            set
            {
                if (value == _desig1) { return; }
                _desig1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desig1"));
            }
        }

        public string desig2
        {
            get { return _desig2; }
            set
            {
                if (value == _desig2) { return; }
                _desig2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desig2"));
            }
        }

        public string detalhes
        {
            get { return _detalhes; }
            set
            {
                if (value == _detalhes) { return; }
                _detalhes = value;
                OnPropertyChanged(new PropertyChangedEventArgs("detalhes"));
            }
        }

        /// <summary>
        /// Decimal == compares numeric value, not scale: assigning 1.00M when 1.0M is stored is
        /// treated as unchanged, so the old scale stays and no notification is raised.
        /// </summary>
        public decimal pv1
        {
            get { return _pv1; }
            set
            {
                if (_pv1 == value) { return; }
                _pv1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv1"));
            }
        }

        public string pv1nome
        {
            get { return _pv1nome; }
            set
            {
                if (value == _pv1nome) { return; }
                _pv1nome = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv1nome"));
            }
        }

        /// <summary>
        /// Lifted DateTime? equality treats two nulls as equal and a null against any value as
        /// different. DateTime compares ticks only, so two values with the same ticks but different
        /// Kind count as unchanged.
        /// </summary>
        public DateTime? pv1dt
        {
            get { return _pv1dt; }
            set
            {
                if (value == _pv1dt) { return; }
                _pv1dt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv1dt"));
            }
        }

        public decimal pv2
        {
            get { return _pv2; }
            set
            {
                if (_pv2 == value) { return; }
                _pv2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv2"));
            }
        }

        public string pv2nome
        {
            get { return _pv2nome; }
            set
            {
                if (value == _pv2nome) { return; }
                _pv2nome = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv2nome"));
            }
        }

        public DateTime? pv2dt
        {
            get { return _pv2dt; }
            set
            {
                if (value == _pv2dt) { return; }
                _pv2dt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv2dt"));
            }
        }

        public decimal pv3
        {
            get { return _pv3; }
            set
            {
                if (_pv3 == value) { return; }
                _pv3 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv3"));
            }
        }

        public string pv3nome
        {
            get { return _pv3nome; }
            set
            {
                if (value == _pv3nome) { return; }
                _pv3nome = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv3nome"));
            }
        }

        public DateTime? pv3dt
        {
            get { return _pv3dt; }
            set
            {
                if (value == _pv3dt) { return; }
                _pv3dt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv3dt"));
            }
        }

        public decimal pv4
        {
            get { return _pv4; }
            set
            {
                if (_pv4 == value) { return; }
                _pv4 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv4"));
            }
        }

        public string pv4nome
        {
            get { return _pv4nome; }
            set
            {
                if (value == _pv4nome) { return; }
                _pv4nome = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv4nome"));
            }
        }

        public DateTime? pv4dt
        {
            get { return _pv4dt; }
            set
            {
                if (value == _pv4dt) { return; }
                _pv4dt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pv4dt"));
            }
        }

        /// <summary>
        /// Filled from column 8 by the BalanceData parse, which is the only place in this class
        /// that sets it.
        /// </summary>
        public decimal prc
        {
            get { return _prc; }
            set
            {
                if (_prc == value) { return; }
                _prc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prc"));
            }
        }

        /// <summary>
        /// Replaced only by the BalanceData parse and otherwise "02". Comparison is ordinal and
        /// case-sensitive, like the other string setters.
        /// </summary>
        public string cliva
        {
            get { return _cliva; }
            set
            {
                if (value == _cliva) { return; }
                _cliva = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliva"));
            }
        }

        public string cldesconto
        {
            get { return _cldesconto; }
            set
            {
                if (value == _cldesconto) { return; }
                _cldesconto = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cldesconto"));
            }
        }

        public string clcomissao
        {
            get { return _clcomissao; }
            set
            {
                if (value == _clcomissao) { return; }
                _clcomissao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("clcomissao"));
            }
        }

        /// <summary>
        /// A byte, so only 0 to 255 can be stored. It starts at 2 and none of the parses change it.
        /// </summary>
        public byte stomov
        {
            get { return _stomov; }
            set
            {
                if (value == _stomov) { return; }
                _stomov = value;
                OnPropertyChanged(new PropertyChangedEventArgs("stomov"));
            }
        }

        public decimal stomin
        {
            get { return _stomin; }
            set
            {
                if (_stomin == value) { return; }
                _stomin = value;
                OnPropertyChanged(new PropertyChangedEventArgs("stomin"));
            }
        }

        public decimal stomax
        {
            get { return _stomax; }
            set
            {
                if (_stomax == value) { return; }
                _stomax = value;
                OnPropertyChanged(new PropertyChangedEventArgs("stomax"));
            }
        }

        public string familia
        {
            get { return _familia; }
            set
            {
                if (value == _familia) { return; }
                _familia = value;
                OnPropertyChanged(new PropertyChangedEventArgs("familia"));
            }
        }

        /// <summary>
        /// Unless Seccao defines its own ==, this is a reference comparison: assigning a different
        /// instance with the same contents still notifies. Assigning null is accepted and the
        /// getter then returns null.
        /// </summary>
        public Seccao seccao
        {
            get { return _seccao; }
            set
            {
                if (value == _seccao) { return; }
                _seccao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("seccao"));
            }
        }

        /// <summary>
        /// Starts as "UN". BalanceData overwrites it from column 5, and PrecosPVP4 overwrites it
        /// from column 7 only when that column exists.
        /// </summary>
        public string unimed
        {
            get { return _unimed; }
            set
            {
                if (value == _unimed) { return; }
                _unimed = value;
                OnPropertyChanged(new PropertyChangedEventArgs("unimed"));
            }
        }

        public byte granel
        {
            get { return _granel; }
            set
            {
                if (value == _granel) { return; }
                _granel = value;
                OnPropertyChanged(new PropertyChangedEventArgs("granel"));
            }
        }

        /// <summary>
        /// Starts at 1.0M rather than 0. Nothing here checks the value, so a caller may store zero
        /// or a negative factor.
        /// </summary>
        public decimal ftconv
        {
            get { return _ftconv; }
            set
            {
                if (_ftconv == value) { return; }
                _ftconv = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ftconv"));
            }
        }

        public byte pvpredef
        {
            get { return _pvpredef; }
            set
            {
                if(value == _pvpredef) { return; }
                _pvpredef = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pvpredef"));
            }
        }

        public byte pcpredef
        {
            get { return _pcpredef; }
            set
            {
                if (value == _pcpredef) { return; }
                _pcpredef = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pcpredef"));
            }
        }

        public string formula
        {
            get { return _formula; }
            set
            {
                if (value == _formula) { return; }
                _formula = value;
                OnPropertyChanged(new PropertyChangedEventArgs("formula"));
            }
        }

        public string prazo
        {
            get { return _prazo; }
            set
            {
                if (value == _prazo) { return; }
                _prazo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prazo"));
            }
        }

        /// <summary>
        /// Plain int with no range check; it starts at 0 and none of the parses set it.
        /// </summary>
        public int arm_id
        {
            get { return _arm_id; }
            set
            {
                if (_arm_id == value) { return; }
                _arm_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("arm_id"));
            }
        }

        /// <summary>
        /// A short that starts at -1. The equality test uses numeric comparison, so setting -1
        /// again on a fresh object raises nothing.
        /// </summary>
        public short inventario
        {
            get { return _inventario; }
            set
            {
                if (_inventario == value) { return; }
                _inventario = value;
                OnPropertyChanged(new PropertyChangedEventArgs("inventario"));
            }
        }

        public string local
        {
            get { return _local; }
            set
            {
                if (value == _local) { return; }
                _local = value;
                OnPropertyChanged(new PropertyChangedEventArgs("local"));
            }
        }

        public string divisao
        {
            get { return _divisao; }
            set
            {
                if (value == _divisao) { return; }
                _divisao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("divisao"));
            }
        }

        public string estante
        {
            get { return _estante; }
            set
            {
                if (value == _estante) { return; }
                _estante = value;
                OnPropertyChanged(new PropertyChangedEventArgs("estante"));
            }
        }

        public short comp
        {
            get { return _comp; }
            set
            {
                if (_comp == value) { return; }
                _comp = value;
                OnPropertyChanged(new PropertyChangedEventArgs("comp"));
            }
        }

        /// <summary>
        /// Starts at -1, like inventario and posenabled, and only changes through this setter.
        /// </summary>
        public int gestao
        {
            get { return _gestao; }
            set
            {
                if (_gestao == value) { return; }
                _gestao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("gestao"));
            }
        }

        public string pais
        {
            get { return _pais; }
            set
            {
                if (value == _pais) { return; }
                _pais = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pais"));
            }
        }

        /// <summary>
        /// The flag and the rate in irstx are independent: clearing irs does not reset irstx, and
        /// setting a rate does not set the flag.
        /// </summary>
        public bool irs
        {
            get { return _irs; }
            set
            {
                if (_irs == value) { return; }
                _irs = value;
                OnPropertyChanged(new PropertyChangedEventArgs("irs"));
            }
        }

        public decimal irstx
        {
            get { return _irstx; }
            set
            {
                if (_irstx == value) { return; }
                _irstx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("irstx"));
            }
        }

        /// <summary>
        /// situacao_id, sitdt, situser and sitmotivo are set separately, and changing the id does
        /// not stamp the date, user or reason.
        /// </summary>
        public int situacao_id
        {
            get { return _situacao_id; }
            set
            {
                if (_situacao_id == value) { return; }
                _situacao_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacao_id"));
            }
        }

        public DateTime? sitdt
        {
            get { return _sitdt; }
            set
            {
                if (value == _sitdt) { return; }
                _sitdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sitdt"));
            }
        }

        public string situser
        {
            get { return _situser; }
            set
            {
                if (value == _situser) { return; }
                _situser = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situser"));
            }
        }

        public string sitmotivo
        {
            get { return _sitmotivo; }
            set
            {
                if (value == _sitmotivo) { return; }
                _sitmotivo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sitmotivo"));
            }
        }

        public string foto
        {
            get { return _foto; }
            set
            {
                if (value == _foto) { return; }
                _foto = value;
                OnPropertyChanged(new PropertyChangedEventArgs("foto"));
            }
        }

        public string observ
        {
            get { return _observ; }
            set
            {
                if (value == _observ) { return; }
                _observ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }

        public string art
        {
            get { return _art; }
            set
            {
                if (value == _art) { return; }
                _art = value;
                OnPropertyChanged(new PropertyChangedEventArgs("art"));
            }
        }

        public string marca
        {
            get { return _marca; }
            set
            {
                if (value == _marca) { return; }
                _marca = value;
                OnPropertyChanged(new PropertyChangedEventArgs("marca"));
            }
        }

        public string referencia
        {
            get { return _referencia; }
            set
            {
                if (value == _referencia) { return; }
                _referencia = value;
                OnPropertyChanged(new PropertyChangedEventArgs("referencia"));
            }
        }

        public string cor
        {
            get { return _cor; }
            set
            {
                if (value == _cor) { return; }
                _cor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cor"));
            }
        }

        public string pele
        {
            get { return _pele; }
            set
            {
                if (value == _pele) { return; }
                _pele = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pele"));
            }
        }

        public string pelecor
        {
            get { return _pelecor; }
            set
            {
                if (value == _pelecor) { return; }
                _pelecor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pelecor"));
            }
        }

        public string salto
        {
            get { return _salto; }
            set
            {
                if (value == _salto) { return; }
                _salto = value;
                OnPropertyChanged(new PropertyChangedEventArgs("salto"));
            }
        }

        public string sola
        {
            get { return _sola; }
            set
            {
                if (value == _sola) { return; }
                _sola = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sola"));
            }
        }

        public string modelo
        {
            get { return _modelo; }
            set
            {
                if (value == _modelo) { return; }
                _modelo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("modelo"));
            }
        }

        public string forma
        {
            get { return _forma; }
            set
            {
                if (value == _forma) { return; }
                _forma = value;
                OnPropertyChanged(new PropertyChangedEventArgs("forma"));
            }
        }

        public string tamanho
        {
            get { return _tamanho; }
            set
            {
                if (value == _tamanho) { return; }
                _tamanho = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tamanho"));
            }
        }

        public string categoria
        {
            get { return _categoria; }
            set
            {
                if (value == _categoria) { return; }
                _categoria = value;
                OnPropertyChanged(new PropertyChangedEventArgs("categoria"));
            }
        }

        /// <summary>
        /// Stored exactly as given; no setter relates it to the quantity or value fields.
        /// </summary>
        public decimal peso
        {
            get { return _peso; }
            set
            {
                if (_peso == value) { return; }
                _peso = value;
                OnPropertyChanged(new PropertyChangedEventArgs("peso"));
            }
        }

        public int cotado
        {
            get { return _cotado; }
            set
            {
                if (_cotado == value) { return; }
                _cotado = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cotado"));
            }
        }

        /// <summary>
        /// The quote value and cotacaodt are independent; changing the value does not update the
        /// date.
        /// </summary>
        public decimal cotacao
        {
            get { return _cotacao; }
            set
            {
                if (_cotacao == value) { return; }
                _cotacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cotacao"));
            }
        }

        public DateTime? cotacaodt
        {
            get { return _cotacaodt; }
            set
            {
                if (value == _cotacaodt) { return; }
                _cotacaodt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cotacaodt"));
            }
        }

        public string quilates
        {
            get { return _quilates; }
            set
            {
                if (value == _quilates) { return; }
                _quilates = value;
                OnPropertyChanged(new PropertyChangedEventArgs("quilates"));
            }
        }

        public decimal feitio
        {
            get { return _feitio; }
            set
            {
                if (_feitio == value) { return; }
                _feitio = value;
                OnPropertyChanged(new PropertyChangedEventArgs("feitio"));
            }
        }

        public string colecao
        {
            get { return _colecao; }
            set
            {
                if (value == _colecao) { return; }
                _colecao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("colecao"));
            }
        }

        public byte website
        {
            get { return _website; }
            set
            {
                if (value == _website) { return; }
                _website = value;
                OnPropertyChanged(new PropertyChangedEventArgs("website"));
            }
        }

        public byte wsdestaque
        {
            get { return _wsdestaque; }
            set
            {
                if (value == _wsdestaque) { return; }
                _wsdestaque = value;
                OnPropertyChanged(new PropertyChangedEventArgs("wsdestaque"));
            }
        }

        public DateTime? wssyncdt
        {
            get { return _wssyncdt; }
            set
            {
                if (value == _wssyncdt) { return; }
                _wssyncdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("wssyncdt"));
            }
        }

        /// <summary>
        /// Starts at -1, so a default-constructed article serializes with -1 here unless a caller
        /// assigns another value.
        /// </summary>
        public short posenabled
        {
            get { return _posenabled; }
            set
            {
                if (_posenabled == value) { return; }
                _posenabled = value;
                OnPropertyChanged(new PropertyChangedEventArgs("posenabled"));
            }
        }

        public byte entidade
        {
            get { return _entidade; }
            set
            {
                if (value == _entidade) { return; }
                _entidade = value;
                OnPropertyChanged(new PropertyChangedEventArgs("entidade"));
            }
        }

        public int consol
        {
            get { return _consol; }
            set
            {
                if (_consol == value) { return; }
                _consol = value;
                OnPropertyChanged(new PropertyChangedEventArgs("consol"));
            }
        }

        /// <summary>
        /// This single code is separate from the barraslist collection; setting one does not add to
        /// or read from the other. BalanceData and ArtigosText fill it from the import line.
        /// </summary>
        public string barras
        {
            get { return _barras; }
            set
            {
                if (value == _barras) { return; }
                _barras = value;
                OnPropertyChanged(new PropertyChangedEventArgs("barras"));
            }
        }

        public short bartipo
        {
            get { return _bartipo; }
            set
            {
                if (_bartipo == value) { return; }
                _bartipo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bartipo"));
            }
        }

        public bool barppeso
        {
            get { return _barppeso; }
            set
            {
                if (_barppeso == value) { return; }
                _barppeso = value;
                OnPropertyChanged(new PropertyChangedEventArgs("barppeso"));
            }
        }

        /// <summary>
        /// Non-nullable, so it always holds a value: the construction time unless assigned.
        /// </summary>
        public DateTime criado
        {
            get { return _criado; }
            set
            {
                if (value == _criado) { return; }
                _criado = value;
                OnPropertyChanged(new PropertyChangedEventArgs("criado"));
            }
        }

        /// <summary>
        /// Nothing in this class sets it when other properties change; callers must stamp it
        /// themselves.
        /// </summary>
        public DateTime? alterado
        {
            get { return _alterado; }
            set
            {
                if (value == _alterado) { return; }
                _alterado = value;
                OnPropertyChanged(new PropertyChangedEventArgs("alterado"));
            }
        }

        /// <summary>
        /// Filled from column 7 by the BalanceData parse. The related date and unit-price fields
        /// below are never set by any parse.
        /// </summary>
        public decimal encfor
        {
            get { return _encfor; }
            set
            {
                if (_encfor == value) { return; }
                _encfor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("encfor"));
            }
        }

        public DateTime? encfordtue
        {
            get { return _encfordtue; }
            set
            {
                if (value == _encfordtue) { return; }
                _encfordtue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("encfordtue"));
            }
        }

        public decimal encforpue
        {
            get { return _encforpue; }
            set
            {
                if (_encforpue == value) { return; }
                _encforpue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("encforpue"));
            }
        }

        public decimal enccli
        {
            get { return _enccli; }
            set
            {
                if (_enccli == value) { return; }
                _enccli = value;
                OnPropertyChanged(new PropertyChangedEventArgs("enccli"));
            }
        }

        public DateTime? encclidtue
        {
            get { return _encclidtue; }
            set
            {
                if (value == _encclidtue) { return; }
                _encclidtue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("encclidtue"));
            }
        }

        public decimal encclipue
        {
            get { return _encclipue; }
            set
            {
                if (_encclipue == value) { return; }
                _encclipue = value;
                OnPropertyChanged(new PropertyChangedEventArgs("encclipue"));
            }
        }

        public decimal suspenso
        {
            get { return _suspenso; }
            set
            {
                if (_suspenso == value) { return; }
                _suspenso = value;
                OnPropertyChanged(new PropertyChangedEventArgs("suspenso"));
            }
        }

        public DateTime? dtuc
        {
            get { return _dtuc; }
            set
            {
                if (value == _dtuc) { return; }
                _dtuc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("dtuc"));
            }
        }

        /// <summary>
        /// PrecosPVP4 sets this to pv3, and ArtigosText sets it from column 6. dtuc is not updated
        /// along with it.
        /// </summary>
        public decimal puc
        {
            get { return _puc; }
            set
            {
                if (_puc == value) { return; }
                _puc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("puc"));
            }
        }

        /// <summary>
        /// Only PrecosPVP4 sets this, to the same value as puc; ArtigosText leaves it at 0.
        /// </summary>
        public decimal pucliq
        {
            get { return _pucliq; }
            set
            {
                if (_pucliq == value) { return; }
                _pucliq = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pucliq"));
            }
        }

        public DateTime? dtuv
        {
            get { return _dtuv; }
            set
            {
                if (value == _dtuv) { return; }
                _dtuv = value;
                OnPropertyChanged(new PropertyChangedEventArgs("dtuv"));
            }
        }

        public decimal puv
        {
            get { return _puv; }
            set
            {
                if (_puv == value) { return; }
                _puv = value;
                OnPropertyChanged(new PropertyChangedEventArgs("puv"));
            }
        }

        public decimal puvliq
        {
            get { return _puvliq; }
            set
            {
                if (_puvliq == value) { return; }
                _puvliq = value;
                OnPropertyChanged(new PropertyChangedEventArgs("puvliq"));
            }
        }

        /// <summary>
        /// The stock and movement figures from here on are plain stored numbers. No setter adds
        /// period quantities into the accumulated ones, such as compqt into compacuqt or vendqt
        /// into vendacuqt, so callers keep them consistent.
        /// </summary>
        public decimal eiqt
        {
            get { return _eiqt; }
            set
            {
                if (_eiqt == value) { return; }
                _eiqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("eiqt"));
            }
        }

        public decimal eival
        {
            get { return _eival; }
            set
            {
                if (_eival == value) { return; }
                _eival = value;
                OnPropertyChanged(new PropertyChangedEventArgs("eival"));
            }
        }

        public decimal etqt
        {
            get { return _etqt; }
            set
            {
                if (_etqt == value) { return; }
                _etqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("etqt"));
            }
        }

        public decimal compqt
        {
            get { return _compqt; }
            set
            {
                if (_compqt == value) { return; }
                _compqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("compqt"));
            }
        }

        public decimal compval
        {
            get { return _compval; }
            set
            {
                if (_compval == value) { return; }
                _compval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("compval"));
            }
        }

        public decimal compacuqt
        {
            get { return _compacuqt; }
            set
            {
                if (_compacuqt == value) { return; }
                _compacuqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("compacuqt"));
            }
        }

        public decimal compacuval
        {
            get { return _compacuval; }
            set
            {
                if (_compacuval == value) { return; }
                _compacuval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("compacuval"));
            }
        }

        /// <summary>
        /// As with the purchase fields, changing vendqt does not change vendval or the accumulated
        /// sales totals.
        /// </summary>
        public decimal vendqt
        {
            get { return _vendqt; }
            set
            {
                if (_vendqt == value) { return; }
                _vendqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vendqt"));
            }
        }

        public decimal vendval
        {
            get { return _vendval; }
            set
            {
                if (_vendval == value) { return; }
                _vendval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vendval"));
            }
        }

        public decimal vendacuqt
        {
            get { return _vendacuqt; }
            set
            {
                if (_vendacuqt == value) { return; }
                _vendacuqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vendacuqt"));
            }
        }

        public decimal vendacuval
        {
            get { return _vendacuval; }
            set
            {
                if (_vendacuval == value) { return; }
                _vendacuval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vendacuval"));
            }
        }

        /// <summary>
        /// cvend and cvendacu are stored independently, with no recalculation from the sales or
        /// purchase values.
        /// </summary>
        public decimal cvend
        {
            get { return _cvend; }
            set
            {
                if (_cvend == value) { return; }
                _cvend = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cvend"));
            }
        }

        public decimal cvendacu
        {
            get { return _cvendacu; }
            set
            {
                if (_cvendacu == value) { return; }
                _cvendacu = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cvendacu"));
            }
        }

        /// <summary>
        /// This flag is unrelated to the decimal suspenso above. Setting it does not fill artsuspdt
        /// or artsuspmot, which callers set themselves.
        /// </summary>
        public bool artsuspenso
        {
            get { return _artsuspenso; }
            set
            {
                if(_artsuspenso == value) { return; }
                _artsuspenso = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artsuspenso"));
            }
        }

        public DateTime? artsuspdt
        {
            get { return _artsuspdt; }
            set
            {
                if(value == _artsuspdt) { return; }
                _artsuspdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artsuspdt"));
            }
        }

        /// <summary>
        /// The last property follows the same compare, store and notify pattern. Assigning null
        /// when "" is stored counts as a change, because String == treats null and "" as different.
        /// </summary>
        public string artsuspmot
        {
            get { return _artsuspmot; }
            set
            {
                if(value == _artsuspmot) { return; }
                _artsuspmot = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artsuspmot"));
            }
        }
    }
}
