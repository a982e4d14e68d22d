/*
 * Holds a flat set of document settings as mutable fields, each exposed through a public property
 * that passes a PropertyChangedEventArgs naming the property to the inherited OnPropertyChanged,
 * but only when the value actually changes. Every setter takes the same path: compare the incoming
 * value with the stored one, return early if they are equal, otherwise assign the field and then
 * notify. String fields start as empty strings, numeric fields at zero, Boolean fields at false
 * and nullable dates at null. No property reads, validates or derives from another, so properties
 * can be assigned in any order and each assignment raises at most one notification. The fields are
 * protected, so a subclass that writes them directly changes the value without any notification.
 */
using System;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    /// Derives from BaseClass, which has to supply the OnPropertyChanged method taking a
    /// PropertyChangedEventArgs that every setter below calls. The class declares no constructor of
    /// its own, so a new instance holds exactly the field initializers and type defaults listed
    /// here until something assigns a property.
    /// </summary>
    public class Documento:BaseClass
    {
        /// <summary>
        /// Starts as an empty string, so the ano getter returns "" on a new instance rather than
        /// null. Only an explicit null passed to the setter, or a subclass writing the field
        /// directly, can make it null.
        /// </summary>
        protected string _ano = "";
        /// <summary>
        /// Every string field from here to _grupo starts as "". Their setters compare against that
        /// value, so assigning "" to a new instance returns early and raises no notification.
        /// </summary>
        protected string _codigo = "";
        protected string _desig = "";
        protected string _desigfiscal = "";
        protected string _abrev = "";
        protected string _serie = "";
        protected string _seriedocori = "";
        protected string _tipo = "";
        protected string _classe = "";
        protected string _grupo = "";
        /// <summary>
        /// Has no initializer, like every value-type field here, so it starts at 0. The registado
        /// property exposes it as a plain int with no range check.
        /// </summary>
        protected int _registado;
        /// <summary>
        /// Null on a new instance. Its setter, like those of the other DateTime? fields, compares
        /// with Nullable.Equals rather than ==.
        /// </summary>
        protected DateTime? _registadodt;
        protected string _desenho = "";
        /// <summary>
        /// Declared as Int16, while the desenho_id property is typed short. Both names denote
        /// System.Int16, so the getter and setter need no conversion, and the range is -32768 to
        /// 32767.
        /// </summary>
        protected Int16 _desenho_id;
        protected string _logo = "";
        protected string _icon = "";
        /// <summary>
        /// A byte holds 0 to 255. A caller converting from int with an unchecked cast, for example
        /// (byte)300, stores 44, because only the low eight bits survive.
        /// </summary>
        protected byte _vias;
        protected string _arredonda = "";
        protected Boolean _actdirecta;
        protected byte _iva;
        protected int _ivaregime_id;
        protected string _ivaimotivo = "";
        protected Boolean _irs;
        /// <summary>
        /// The explicit 0m equals the default value. Decimal keeps its scale, so 0m and 0.00m
        /// compare equal but format differently.
        /// </summary>
        protected decimal _irstx = 0m;
        protected string _irsarttipo = "";
        protected Boolean _financeiro;
        protected Boolean _ntc;
        protected string _doccontrap = "";
        protected Boolean _maprec;
        protected Boolean _sto;
        protected Boolean _art;
        protected string _sart = "";
        protected Boolean _cli;
        protected string _scli = "";
        protected Boolean _ven;
        protected string _sven = "";
        protected Boolean _forn;
        protected string _sfor = "";
        protected Boolean _fac;
        /// <summary>
        /// A byte rather than a Boolean like most neighbouring fields, so it holds any value from 0
        /// to 255, and its setter compares numbers, not true or false.
        /// </summary>
        protected byte _autofaturacao;
        protected Boolean _cc;
        protected string _scc = "";
        protected Boolean _enc;
        protected Boolean _pro;
        protected Boolean _obr;
        protected Boolean _carga;
        protected Boolean _descarga;
        protected Boolean _expedicao;
        protected Boolean _entidade;
        /// <summary>
        /// Declared with the Byte type name. Byte and byte are the same type, so it matches the
        /// byte entidadelin property exactly.
        /// </summary>
        protected Byte _entidadelin;
        protected Boolean _vendedor;
        protected byte _veiculo;
        protected Boolean _condpag;
        protected Boolean _dtvenc;
        /// <summary>
        /// _docext and _docref are bytes, while _docrefobrig next to them is a Boolean. The three
        /// are stored and notified independently, and nothing here keeps them consistent with each
        /// other.
        /// </summary>
        protected byte _docext;
        protected byte _docref;
        protected Boolean _docrefobrig;
        protected Boolean _comissao;
        protected Boolean _desctx;
        protected Boolean _descval;
        protected Boolean _armazem;
        protected Boolean _arminverte;
        protected string _armref = "";
        protected Boolean _qtnegativ;
        protected Boolean _qtavisa;
        /// <summary>
        /// Int16 with default 0. Negative values are representable and the qtpredef setter does not
        /// reject them.
        /// </summary>
        protected Int16 _qtpredef;
        protected byte _prpredef;
        protected byte _datahora;
        protected string _texto = "";
        protected string _alerta = "";
        protected Boolean _docinativo;
        protected string _docinativomot = "";
        protected string _pwd = "";
        protected Boolean _ccnumerado;
        /// <summary>
        /// A plain int starting at 0. The ccnumero setter stores any int, including negatives,
        /// without checking it against _ccnumerado.
        /// </summary>
        protected int _ccnumero;
        protected string _ccdocserie = "";
        /// <summary>
        /// Declared as Byte while the cctipo property uses byte. They are the same type.
        /// </summary>
        protected Byte _cctipo;
        protected string _ccdocdesc = "";
        protected string _ccdesenho = "";
        protected Int16 _ccdesenho_id;
        protected string _cclogo = "";
        protected string _ccicon = "";
        protected byte _ccvias;
        protected Boolean _ccdepval;
        protected Boolean _ccautoliq;
        /// <summary>
        /// Uses the keyword short while the fields around it use Int16. They are the same type, so
        /// the spelling has no effect.
        /// </summary>
        protected short _caixa;
        protected string _cxdesig = "";
        protected Boolean _cxmpag;
        protected string _cxdbcr = "";
        protected Int16 _postorefid;
        protected Boolean _posrescliva;
        protected Boolean _posvaldecauto;
        protected Boolean _poslincodart;
        protected Int16 _posdesenho_id;
        protected string _poslogo = "";
        protected string _posicon = "";
        protected string _observ = "";
        /// <summary>
        /// A byte starting at 0, exposed by the emitido property with a numeric equality guard.
        /// </summary>
        protected byte _emitido;
        /// <summary>
        /// _dtemitido, _dtactualiz, _dtligado and _dtregistad all start as null. Nothing in this
        /// class sets any of them when another field changes.
        /// </summary>
        protected DateTime? _dtemitido;
        /// <summary>
        /// Int16 like _ligado below. The two are separate fields with separate notifications.
        /// </summary>
        protected Int16 _actualizad;
        protected DateTime? _dtactualiz;
        protected Int16 _ligado;
        protected DateTime? _dtligado;
        protected DateTime? _dtregistad;
        /// <summary>
        /// The getter returns the stored string reference itself. Strings are immutable, so a
        /// caller cannot alter the stored text through the returned value.
        /// </summary>
        public string ano
        {
            get { return _ano; }
            set
            {
                // String == compares ordinally and case-sensitively. For example, with "abc"
                // stored, assigning "ABC" goes on to store and notify, while assigning "abc" again
                // returns here. Assigning null over the initial "" also counts as a change.
                if (_ano == value) return;
                // The field is written before the notification on the next line, so any handler
                // that reads ano during the notification sees the new value.
                _ano = value;
                // The literal "ano" has to match the property name exactly. The compiler does not
                // tie the two together, so renaming the property without editing this string would
                // announce a name that no longer exists.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ano"));
            }
        }
        public string codigo
        {
            get { return _codigo; }
            set
            {
                // With _codigo still at its initial "", assigning "" returns here without an
                // event. Only a different string, or null, gets past the guard.
                if (_codigo == value) return;
                _codigo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("codigo"));
            }
        }
        public string desig
        {
            get { return _desig; }
            set
            {
                // The same string guard as ano. Assigning null twice in a row notifies only the
                // first time, because null == null is true.
                if (_desig == value) return;
                _desig = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desig"));
            }
        }
        public string desigfiscal
        {
            get { return _desigfiscal; }
            set
            {
                // Independent of desig: changing one never stores into or announces the other.
                if (_desigfiscal == value) return;
                _desigfiscal = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desigfiscal"));
            }
        }
        public string abrev
        {
            get { return _abrev; }
            set
            {
                if (_abrev == value) return;
                _abrev = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("abrev"));
            }
        }
        public string serie
        {
            get { return _serie; }
            set
            {
                // The comparison is exact, with no trimming or normalisation. For example, "A "
                // with a trailing space differs from "A", so it is stored and announced as a
                // change.
                if (_serie == value) return;
                _serie = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("serie"));
            }
        }
        public string seriedocori
        {
            get { return _seriedocori; }
            set
            {
                if (_seriedocori == value) return;
                _seriedocori = value;
                // Each change allocates a new PropertyChangedEventArgs. Nothing caches one
                // instance per property name.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("seriedocori"));
            }
        }
        public string tipo
        {
            get { return _tipo; }
            set
            {
                // The guard compares whole strings only. A value that differs from the stored one
                // in a single character is treated as a full change and notified once.
                if (_tipo == value) return;
                _tipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tipo"));
            }
        }
        public string classe
        {
            get { return _classe; }
            set
            {
                if (_classe == value) return;
                _classe = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("classe"));
            }
        }
        public string grupo
        {
            get { return _grupo; }
            set
            {
                if (_grupo == value) return;
                _grupo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("grupo"));
            }
        }
        public int registado
        {
            get { return _registado; }
            set
            {
                // Integer comparison. With 5 stored, assigning 5 returns here. On a new instance
                // the field is 0, so assigning 0 raises nothing.
                if (_registado == value) return;
                _registado = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("registado"));
            }
        }
        public DateTime? registadodt
        {
            get { return _registadodt; }
            set
            {
                // Nullable.Equals treats two nulls as equal, treats null and a value as different,
                // and otherwise compares the DateTime values. DateTime equality compares ticks
                // only, so a value that differs from the stored one only in Kind, for example
                // Local versus Utc with the same ticks, counts as unchanged and keeps the old
                // Kind.
                if (Nullable.Equals(_registadodt, value)) return;
                // Reached only when the value really differs, including a change from a date to
                // null or from null to a date. Both directions notify.
                _registadodt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("registadodt"));
            }
        }
        public string desenho
        {
            get { return _desenho; }
            set
            {
                if (_desenho == value) return;
                _desenho = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desenho"));
            }
        }
        public short desenho_id
        {
            get { return _desenho_id; }
            set
            {
                // short comparison. Moving from 0 to -1 notifies, and any value in the short range
                // is accepted as is.
                if (_desenho_id == value) return;
                _desenho_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desenho_id"));
            }
        }
        public string logo
        {
            get { return _logo; }
            set
            {
                if (_logo == value) return;
                _logo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("logo"));
            }
        }
        public string icon
        {
            get { return _icon; }
            set
            {
                if (_icon == value) return;
                _icon = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("icon"));
            }
        }
        public byte vias
        {
            get { return _vias; }
            set
            {
                // With 2 stored, assigning 2 returns here and assigning 3 stores and notifies. No
                // upper limit is enforced beyond the 255 that byte itself imposes.
                if (_vias == value) return;
                _vias = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vias"));
            }
        }
        public string arredonda
        {
            get { return _arredonda; }
            set
            {
                if (_arredonda == value) return;
                _arredonda = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arredonda"));
            }
        }
        public bool actdirecta
        {
            get { return _actdirecta; }
            set
            {
                // The field is false on a new instance, so the first assignment of true is the
                // first one to notify, and assigning false first raises nothing.
                if (_actdirecta == value) return;
                _actdirecta = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("actdirecta"));
            }
        }
        public byte iva
        {
            get { return _iva; }
            set
            {
                // A numeric guard on a byte, in the same form as vias. The value is stored without
                // interpretation.
                if (_iva == value) return;
                _iva = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("iva"));
            }
        }
        public int ivaregime_id
        {
            get { return _ivaregime_id; }
            set
            {
                // ivaregime_id is an int, so assigning it an iva byte widens implicitly, while the
                // reverse needs an explicit cast.
                if (_ivaregime_id == value) return;
                _ivaregime_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivaregime_id"));
            }
        }
        public string ivaimotivo
        {
            get { return _ivaimotivo; }
            set
            {
                if (_ivaimotivo == value) return;
                _ivaimotivo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivaimotivo"));
            }
        }
        public bool irs
        {
            get { return _irs; }
            set
            {
                if (_irs == value) return;
                _irs = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irs"));
            }
        }
        public decimal irstx
        {
            get { return _irstx; }
            set
            {
                // Decimal equality ignores scale. For example, with 1.5m stored, assigning 1.50m
                // returns here, so the field keeps 1.5m with its original scale and no event is
                // raised.
                if (_irstx == value) return;
                _irstx = value;
                // For example, after a change from 1.5m to 2m, handlers that read irstx here get
                // 2m, since the field was assigned on the previous line.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irstx"));
            }
        }
        public string irsarttipo
        {
            get { return _irsarttipo; }
            set
            {
                if (_irsarttipo == value) return;
                _irsarttipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irsarttipo"));
            }
        }
        public bool financeiro
        {
            get { return _financeiro; }
            set
            {
                // A Boolean guard: only a flip between true and false notifies.
                if (_financeiro == value) return;
                _financeiro = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("financeiro"));
            }
        }
        public bool ntc
        {
            get { return _ntc; }
            set
            {
                if (_ntc == value) return;
                _ntc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ntc"));
            }
        }
        public string doccontrap
        {
            get { return _doccontrap; }
            set
            {
                if (_doccontrap == value) return;
                _doccontrap = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("doccontrap"));
            }
        }
        public bool maprec
        {
            get { return _maprec; }
            set
            {
                if (_maprec == value) return;
                _maprec = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("maprec"));
            }
        }
        public bool sto
        {
            get { return _sto; }
            set
            {
                if (_sto == value) return;
                _sto = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sto"));
            }
        }
        public bool art
        {
            get { return _art; }
            set
            {
                if (_art == value) return;
                _art = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("art"));
            }
        }
        public string sart
        {
            get { return _sart; }
            set
            {
                // Stored independently of art. Setting sart does not change art, and setting art
                // does not change sart.
                if (_sart == value) return;
                _sart = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sart"));
            }
        }
        public bool cli
        {
            get { return _cli; }
            set
            {
                if (_cli == value) return;
                _cli = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cli"));
            }
        }
        public string scli
        {
            get { return _scli; }
            set
            {
                if (_scli == value) return;
                _scli = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("scli"));
            }
        }
        public bool ven
        {
            get { return _ven; }
            set
            {
                if (_ven == value) return;
                _ven = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ven"));
            }
        }
        public string sven
        {
            get { return _sven; }
            set
            {
                if (_sven == value) return;
                _sven = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sven"));
            }
        }
        public bool forn
        {
            get { return _forn; }
            set
            {
                if (_forn == value) return;
                _forn = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("forn"));
            }
        }
        public string sfor
        {
            get { return _sfor; }
            set
            {
                if (_sfor == value) return;
                _sfor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sfor"));
            }
        }
        public bool fac
        {
            get { return _fac; }
            set
            {
                if (_fac == value) return;
                _fac = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("fac"));
            }
        }
        public byte autofaturacao
        {
            get { return _autofaturacao; }
            set
            {
                // The guard is numeric, so any byte value passes. For example, assigning 2 and
                // then 2 again raises one notification in total.
                if (_autofaturacao == value) return;
                _autofaturacao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("autofaturacao"));
            }
        }
        public bool cc
        {
            get { return _cc; }
            set
            {
                if (_cc == value) return;
                _cc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cc"));
            }
        }
        public string scc
        {
            get { return _scc; }
            set
            {
                // A string guard like ano. Note that "" and null count as different values here.
                if (_scc == value) return;
                _scc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("scc"));
            }
        }
        public bool enc
        {
            get { return _enc; }
            set
            {
                if (_enc == value) return;
                _enc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("enc"));
            }
        }
        public bool pro
        {
            get { return _pro; }
            set
            {
                if (_pro == value) return;
                _pro = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("pro"));
            }
        }
        public bool obr
        {
            get { return _obr; }
            set
            {
                if (_obr == value) return;
                _obr = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("obr"));
            }
        }
        public bool carga
        {
            get { return _carga; }
            set
            {
                if (_carga == value) return;
                _carga = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("carga"));
            }
        }
        public bool descarga
        {
            get { return _descarga; }
            set
            {
                if (_descarga == value) return;
                _descarga = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descarga"));
            }
        }
        public bool expedicao
        {
            get { return _expedicao; }
            set
            {
                if (_expedicao == value) return;
                _expedicao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("expedicao"));
            }
        }
        public bool entidade
        {
            get { return _entidade; }
            set
            {
                if (_entidade == value) return;
                _entidade = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entidade"));
            }
        }
        public byte entidadelin
        {
            get { return _entidadelin; }
            set
            {
                // A byte comparison. The Byte-declared field and this byte property are the same
                // type, so no conversion takes place.
                if (_entidadelin == value) return;
                _entidadelin = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entidadelin"));
            }
        }
        public bool vendedor
        {
            get { return _vendedor; }
            set
            {
                if (_vendedor == value) return;
                _vendedor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vendedor"));
            }
        }
        public byte veiculo
        {
            get { return _veiculo; }
            set
            {
                // A numeric guard on a byte, even though most properties around it are Booleans.
                if (_veiculo == value) return;
                _veiculo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("veiculo"));
            }
        }
        public bool condpag
        {
            get { return _condpag; }
            set
            {
                if (_condpag == value) return;
                _condpag = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("condpag"));
            }
        }
        public bool dtvenc
        {
            get { return _dtvenc; }
            set
            {
                if (_dtvenc == value) return;
                _dtvenc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dtvenc"));
            }
        }
        public byte docext
        {
            get { return _docext; }
            set
            {
                if (_docext == value) return;
                _docext = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docext"));
            }
        }
        public byte docref
        {
            get { return _docref; }
            set
            {
                // Stored without regard to docrefobrig. Any combination of the two values is
                // accepted.
                if (_docref == value) return;
                _docref = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docref"));
            }
        }
        public bool docrefobrig
        {
            get { return _docrefobrig; }
            set
            {
                if (_docrefobrig == value) return;
                _docrefobrig = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefobrig"));
            }
        }
        public bool comissao
        {
            get { return _comissao; }
            set
            {
                if (_comissao == value) return;
                _comissao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comissao"));
            }
        }
        public bool desctx
        {
            get { return _desctx; }
            set
            {
                if (_desctx == value) return;
                _desctx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desctx"));
            }
        }
        public bool descval
        {
            get { return _descval; }
            set
            {
                if (_descval == value) return;
                _descval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descval"));
            }
        }
        public bool armazem
        {
            get { return _armazem; }
            set
            {
                if (_armazem == value) return;
                _armazem = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("armazem"));
            }
        }
        public bool arminverte
        {
            get { return _arminverte; }
            set
            {
                if (_arminverte == value) return;
                _arminverte = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arminverte"));
            }
        }
        public string armref
        {
            get { return _armref; }
            set
            {
                // Exact string comparison. Assigning the same text in different letter case is
                // treated as a change.
                if (_armref == value) return;
                _armref = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("armref"));
            }
        }
        public bool qtnegativ
        {
            get { return _qtnegativ; }
            set
            {
                if (_qtnegativ == value) return;
                _qtnegativ = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("qtnegativ"));
            }
        }
        public bool qtavisa
        {
            get { return _qtavisa; }
            set
            {
                if (_qtavisa == value) return;
                _qtavisa = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("qtavisa"));
            }
        }
        public short qtpredef
        {
            get { return _qtpredef; }
            set
            {
                // No range check beyond the short type itself. For example, -1 or 32767 is stored
                // as given.
                if (_qtpredef == value) return;
                _qtpredef = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("qtpredef"));
            }
        }
        public byte prpredef
        {
            get { return _prpredef; }
            set
            {
                if (_prpredef == value) return;
                _prpredef = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("prpredef"));
            }
        }
        public byte datahora
        {
            get { return _datahora; }
            set
            {
                // A byte guard, so values from 0 to 255 are accepted as they are.
                if (_datahora == value) return;
                _datahora = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("datahora"));
            }
        }
        public string texto
        {
            get { return _texto; }
            set
            {
                if (_texto == value) return;
                _texto = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("texto"));
            }
        }
        public string alerta
        {
            get { return _alerta; }
            set
            {
                if (_alerta == value) return;
                _alerta = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("alerta"));
            }
        }
        public bool docinativo
        {
            get { return _docinativo; }
            set
            {
                if (_docinativo == value) return;
                _docinativo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docinativo"));
            }
        }
        public string docinativomot
        {
            get { return _docinativomot; }
            set
            {
                if (_docinativomot == value) return;
                _docinativomot = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docinativomot"));
            }
        }
        public string pwd
        {
            get { return _pwd; }
            set
            {
                // Stores the string exactly as received and announces "pwd" in the same way as
                // every other string property.
                if (_pwd == value) return;
                _pwd = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("pwd"));
            }
        }
        public bool ccnumerado
        {
            get { return _ccnumerado; }
            set
            {
                if (_ccnumerado == value) return;
                _ccnumerado = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccnumerado"));
            }
        }
        public int ccnumero
        {
            get { return _ccnumero; }
            set
            {
                // An int guard. The value is stored regardless of the ccnumerado flag or
                // ccdocserie.
                if (_ccnumero == value) return;
                _ccnumero = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccnumero"));
            }
        }
        public string ccdocserie
        {
            get { return _ccdocserie; }
            set
            {
                if (_ccdocserie == value) return;
                _ccdocserie = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccdocserie"));
            }
        }
        public byte cctipo
        {
            get { return _cctipo; }
            set
            {
                // A byte guard on a field declared as Byte. The two type names are
                // interchangeable.
                if (_cctipo == value) return;
                _cctipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cctipo"));
            }
        }
        public string ccdocdesc
        {
            get { return _ccdocdesc; }
            set
            {
                if (_ccdocdesc == value) return;
                _ccdocdesc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccdocdesc"));
            }
        }
        public string ccdesenho
        {
            get { return _ccdesenho; }
            set
            {
                if (_ccdesenho == value) return;
                _ccdesenho = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccdesenho"));
            }
        }
        public short ccdesenho_id
        {
            get { return _ccdesenho_id; }
            set
            {
                // Independent of desenho_id and posdesenho_id. Each of the three has its own field
                // and its own notification name.
                if (_ccdesenho_id == value) return;
                _ccdesenho_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccdesenho_id"));
            }
        }
        public string cclogo
        {
            get { return _cclogo; }
            set
            {
                if (_cclogo == value) return;
                _cclogo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cclogo"));
            }
        }
        public string ccicon
        {
            get { return _ccicon; }
            set
            {
                if (_ccicon == value) return;
                _ccicon = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccicon"));
            }
        }
        public byte ccvias
        {
            get { return _ccvias; }
            set
            {
                if (_ccvias == value) return;
                _ccvias = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccvias"));
            }
        }
        public bool ccdepval
        {
            get { return _ccdepval; }
            set
            {
                if (_ccdepval == value) return;
                _ccdepval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccdepval"));
            }
        }
        public bool ccautoliq
        {
            get { return _ccautoliq; }
            set
            {
                if (_ccautoliq == value) return;
                _ccautoliq = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ccautoliq"));
            }
        }
        public short caixa
        {
            get { return _caixa; }
            set
            {
                // A short guard. A value such as -5 is stored and notified, with no check against
                // the other caixa-related fields.
                if (_caixa == value) return;
                _caixa = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("caixa"));
            }
        }
        public string cxdesig
        {
            get { return _cxdesig; }
            set
            {
                if (_cxdesig == value) return;
                _cxdesig = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cxdesig"));
            }
        }
        public bool cxmpag
        {
            get { return _cxmpag; }
            set
            {
                if (_cxmpag == value) return;
                _cxmpag = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cxmpag"));
            }
        }
        public string cxdbcr
        {
            get { return _cxdbcr; }
            set
            {
                if (_cxdbcr == value) return;
                _cxdbcr = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cxdbcr"));
            }
        }
        public short postorefid
        {
            get { return _postorefid; }
            set
            {
                // The property type is short over an Int16 field, which is the same type, so the
                // field is returned directly.
                if (_postorefid == value) return;
                _postorefid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("postorefid"));
            }
        }
        public bool posrescliva
        {
            get { return _posrescliva; }
            set
            {
                if (_posrescliva == value) return;
                _posrescliva = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posrescliva"));
            }
        }
        public bool posvaldecauto
        {
            get { return _posvaldecauto; }
            set
            {
                if (_posvaldecauto == value) return;
                _posvaldecauto = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posvaldecauto"));
            }
        }
        public bool poslincodart
        {
            get { return _poslincodart; }
            set
            {
                if (_poslincodart == value) return;
                _poslincodart = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("poslincodart"));
            }
        }
        public short posdesenho_id
        {
            get { return _posdesenho_id; }
            set
            {
                if (_posdesenho_id == value) return;
                _posdesenho_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posdesenho_id"));
            }
        }
        public string poslogo
        {
            get { return _poslogo; }
            set
            {
                if (_poslogo == value) return;
                _poslogo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("poslogo"));
            }
        }
        public string posicon
        {
            get { return _posicon; }
            set
            {
                if (_posicon == value) return;
                _posicon = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posicon"));
            }
        }
        public string observ
        {
            get { return _observ; }
            set
            {
                if (_observ == value) return;
                _observ = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("observ"));
            }
        }
        public byte emitido
        {
            get { return _emitido; }
            set
            {
                // A numeric guard. It does not touch dtemitido, so changing this value leaves the
                // stored date unchanged.
                if (_emitido == value) return;
                _emitido = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("emitido"));
            }
        }
        public DateTime? dtemitido
        {
            get { return _dtemitido; }
            set
            {
                // Nullable.Equals again, so setting null on a new instance returns here, while the
                // first non-null date notifies.
                if (Nullable.Equals(_dtemitido, value)) return;
                _dtemitido = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dtemitido"));
            }
        }
        /// <summary>
        /// Typed with Int16 rather than short. Both denote the same type and range.
        /// </summary>
        public Int16 actualizad
        {
            get { return _actualizad; }
            set
            {
                if (_actualizad == value) return;
                _actualizad = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("actualizad"));
            }
        }
        public DateTime? dtactualiz
        {
            get { return _dtactualiz; }
            set
            {
                // The same rule as registadodt: a date that differs only in Kind from the stored
                // one counts as equal and raises nothing.
                if (Nullable.Equals(_dtactualiz, value)) return;
                _dtactualiz = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dtactualiz"));
            }
        }
        public Int16 ligado
        {
            get { return _ligado; }
            set
            {
                // A numeric guard. Like actualizad, it accepts any value in the Int16 range,
                // including negatives.
                if (_ligado == value) return;
                _ligado = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ligado"));
            }
        }
        public DateTime? dtligado
        {
            get { return _dtligado; }
            set
            {
                // Only a real change notifies, for example from null to a date, from one date to
                // another, or from a date back to null.
                if (Nullable.Equals(_dtligado, value)) return;
                _dtligado = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dtligado"));
            }
        }
        public DateTime? dtregistad
        {
            get { return _dtregistad; }
            set
            {
                // dtregistad is stored separately from registadodt. Assigning either one leaves
                // the other untouched and announces only its own name.
                if (Nullable.Equals(_dtregistad, value)) return;
                _dtregistad = value;
                // As with every other property, the announced name is a literal string that must
                // be kept in step with the property name by hand.
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dtregistad"));
            }
        }
    }
}
