/*
 * Holds one commercial document's header (numbering, parties, load and unload addresses, totals,
 * tax, hash and status data) together with its line collection and payment-method collection, and
 * raises change notifications for data binding. Most scalar properties share one setter pattern
 * that notifies only when the value changes. Calcula rebuilds every header total from the lines.
 * It can redo the net, tax and grand totals per tax rate, and its overload then forces a given
 * grand total and stores the gap as rounding. Payment helpers convert between MeioPagamento lists
 * and the MPagMov collection, and ClearIsNew and SetStatus move the BaseClass edit flags between
 * "new copy" and "loaded for editing".
 */
using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    /// <summary>
    /// Serialized with XmlSerializer under this root element: public read/write properties become
    /// XML elements, the two collections become the Linhas and MeiosPagamento arrays, and XmlIgnore
    /// members are left out. OnPropertyChanged, IsNew, IsEditMode and HasChanges come from
    /// BaseClass.
    /// </summary>
    [XmlRoot("DocumentoCabecalho")]
    public class DocumentoCabecalho : BaseClass
    {
        /* campos chave auxiliares  - não utilizar na base de dados*/
        [XmlIgnore]
        public symeNex.Models.DocumentoIdAT NumeroFull
        {
            // Builds a fresh DocumentoIdAT from documento, serie, numero and abrev on every read,
            // passing "" as the fifth argument. It returns null instead of an object whose IsEmpty
            // is true, so callers must check for null.
            get { symeNex.Models.DocumentoIdAT obj = new symeNex.Models.DocumentoIdAT(documento, serie, numero, abrev, ""); return obj.IsEmpty ? null : obj; }
            // The value must not be null, because IsEmpty is read on it. An empty value is
            // ignored. Only Codigo, Serie and Numero are copied back, and abrev is untouched.
            // Besides the notifications raised by those three setters, one extra notification is
            // raised under the lowercase name "numerofull".
            set { symeNex.Models.DocumentoIdAT obj = value; if (!obj.IsEmpty) { documento = obj.Codigo; serie = obj.Serie; numero = obj.Numero; OnPropertyChanged(new PropertyChangedEventArgs("numerofull")); } }
        }

        #region Totais auxiliares
        [XmlIgnore]
        public decimal TotalDescontos
        {
            // Sums the line discounts, the value discounts, the financial discount and the
            // rounding set by Calcula(decimal). For example, totdes 5, totdesv 2, dfintot 1 and
            // totarred 0.03 give 8.03. Because totarred is signed, a negative rounding lowers this
            // figure.
            get { return totdes + totdesv + dfintot + totarred; }
        }
        #endregion

        #region Totais auxiliares

        [XmlIgnore]
        public string Hash4
        {
            get
            {
                // A null, empty or whitespace hash yields an empty string rather than an
                // exception.
                if (!string.IsNullOrWhiteSpace(hash))
                {
                    // Index 30 is read below, so the hash needs at least 32 characters. Any
                    // non-blank hash of 31 characters or fewer throws instead of returning a
                    // partial result.
                    if (hash.Length <= 31)
                    {
                        throw new Exception("Chave HASH corrompida ou inválida!");
                    }

                    // Concatenates the characters at positions 0, 10, 20 and 30, giving a
                    // four-character string. The first term is a char, so it is joined as text
                    // through the string that follows it, not added as a number.
                    return hash[0] + hash[10].ToString() + hash[20].ToString() + hash[30].ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        #endregion

        #region Campos da Base de Dados

        protected int _id;
        /* campos para obtenção dos movimentos afetados (não utilizar na base de dados)*/
        [XmlIgnore]
        public int[] MovimentosGerados { get; private set; } = new int[2];
        /// <summary>
        /// Defaults to the moment of construction. The DocumentoCabecalho(DateTime) constructor and
        /// the data setter overwrite it, and ClearIsNew leaves it unchanged.
        /// </summary>
        protected DateTime _data = DateTime.Now;
        /// <summary>
        /// Every property written in this form stores the value and raises PropertyChanged under
        /// its own name only when the new value differs. Assigning an equal value raises nothing,
        /// so bindings and change tracking react only to real changes.
        /// </summary>
        public int id { get { return _id; } set { if (_id != value) { _id = value; OnPropertyChanged(new PropertyChangedEventArgs("id")); } } }
        public DateTime data { get { return _data; } set { if (_data != value) { _data = value; OnPropertyChanged(new PropertyChangedEventArgs("data")); } } }
        protected DateTime? _aberturadt;
        public DateTime? aberturadt { get { return _aberturadt; } set { if (_aberturadt != value) { _aberturadt = value; OnPropertyChanged(new PropertyChangedEventArgs("aberturadt")); } } }
        protected string _aberturauser = "";
        public string aberturauser { get { return _aberturauser; } set { if (_aberturauser != value) { _aberturauser = value; OnPropertyChanged(new PropertyChangedEventArgs("aberturauser")); } } }
        protected string _aberturaobserv = "";
        public string aberturaobserv { get { return _aberturaobserv; } set { if (_aberturaobserv != value) { _aberturaobserv = value; OnPropertyChanged(new PropertyChangedEventArgs("aberturaobserv")); } } }
        protected DateTime? _fechodt;
        public DateTime? fechodt { get { return _fechodt; } set { if (_fechodt != value) { _fechodt = value; OnPropertyChanged(new PropertyChangedEventArgs("fechodt")); } } }
        protected string _fechouser = "";
        public string fechouser { get { return _fechouser; } set { if (_fechouser != value) { _fechouser = value; OnPropertyChanged(new PropertyChangedEventArgs("fechouser")); } } }
        protected string _fechoobserv = "";
        public string fechoobserv { get { return _fechoobserv; } set { if (_fechoobserv != value) { _fechoobserv = value; OnPropertyChanged(new PropertyChangedEventArgs("fechoobserv")); } } }

        protected string _documento = "";
        public string documento { get { return _documento; } set { if (_documento != value) { _documento = value; OnPropertyChanged(new PropertyChangedEventArgs("documento")); } } }
        protected int _numero;
        public int numero { get { return _numero; } set { if (_numero != value) { _numero = value; OnPropertyChanged(new PropertyChangedEventArgs("numero")); } } }
        protected string _serie = "";
        public string serie { get { return _serie; } set { if (_serie != value) { _serie = value; OnPropertyChanged(new PropertyChangedEventArgs("serie")); } } }
        protected string _abrev = "";
        public string abrev { get { return _abrev; } set { if (_abrev != value) { _abrev = value; OnPropertyChanged(new PropertyChangedEventArgs("abrev")); } } }
        protected string _desig = "";
        public string desig { get { return _desig; } set { if (_desig != value) { _desig = value; OnPropertyChanged(new PropertyChangedEventArgs("desig")); } } }
        protected string _desigfiscal = "";
        public string desigfiscal { get { return _desigfiscal; } set { if (_desigfiscal != value) { _desigfiscal = value; OnPropertyChanged(new PropertyChangedEventArgs("desigfiscal")); } } }

        protected bool _cc;
        public bool cc { get { return _cc; } set { if (_cc != value) { _cc = value; OnPropertyChanged(new PropertyChangedEventArgs("cc")); } } }
        protected string _scc = "";
        public string scc { get { return _scc; } set { if (_scc != value) { _scc = value; OnPropertyChanged(new PropertyChangedEventArgs("scc")); } } }
        protected int _caixa;
        /// <summary>
        /// Set to 0 by ClearIsNew, together with the numbering and hash fields, when the header is
        /// turned into a new document.
        /// </summary>
        public int caixa { get { return _caixa; } set { if (_caixa != value) { _caixa = value; OnPropertyChanged(new PropertyChangedEventArgs("caixa")); } } }
        protected int _cxsessao_id;
        public int cxsessao_id { get { return _cxsessao_id; } set { if (_cxsessao_id != value) { _cxsessao_id = value; OnPropertyChanged(new PropertyChangedEventArgs("cxsessao_id")); } } }
        protected string _cxdbcr = "";
        public string cxdbcr { get { return _cxdbcr; } set { if (_cxdbcr != value) { _cxdbcr = value; OnPropertyChanged(new PropertyChangedEventArgs("cxdbcr")); } } }
        protected int _cxmov_id;
        public int cxmov_id { get { return _cxmov_id; } set { if (_cxmov_id != value) { _cxmov_id = value; OnPropertyChanged(new PropertyChangedEventArgs("cxmov_id")); } } }

        protected int _turno;
        public int turno { get { return _turno; } set { if (_turno != value) { _turno = value; OnPropertyChanged(new PropertyChangedEventArgs("turno")); } } }
        protected int _sessao_id;
        public int sessao_id { get { return _sessao_id; } set { if (_sessao_id != value) { _sessao_id = value; OnPropertyChanged(new PropertyChangedEventArgs("sessao_id")); } } }
        protected int _posto_id;
        public int posto_id { get { return _posto_id; } set { if (_posto_id != value) { _posto_id = value; OnPropertyChanged(new PropertyChangedEventArgs("posto_id")); } } }
        protected int _mesa_id;
        public int mesa_id { get { return _mesa_id; } set { if (_mesa_id != value) { _mesa_id = value; OnPropertyChanged(new PropertyChangedEventArgs("mesa_id")); } } }
        protected string _entclasse_id = "";
        public string entclasse_id { get { return _entclasse_id; } set { if (_entclasse_id != value) { _entclasse_id = value; OnPropertyChanged(new PropertyChangedEventArgs("entclasse_id")); } } }
        protected string _forcli = "";
        public string forcli { get { return _forcli; } set { if (_forcli != value) { _forcli = value; OnPropertyChanged(new PropertyChangedEventArgs("forcli")); } } }
        protected string _forclinome = "";
        public string forclinome { get { return _forclinome; } set { if (_forclinome != value) { _forclinome = value; OnPropertyChanged(new PropertyChangedEventArgs("forclinome")); } } }
        protected string _forcliest = "";
        public string forcliest { get { return _forcliest; } set { if (_forcliest != value) { _forcliest = value; OnPropertyChanged(new PropertyChangedEventArgs("forcliest")); } } }
        protected string _forclimor1 = "";
        public string forclimor1 { get { return _forclimor1; } set { if (_forclimor1 != value) { _forclimor1 = value; OnPropertyChanged(new PropertyChangedEventArgs("forclimor1")); } } }
        protected string _forclimor2 = "";
        public string forclimor2 { get { return _forclimor2; } set { if (_forclimor2 != value) { _forclimor2 = value; OnPropertyChanged(new PropertyChangedEventArgs("forclimor2")); } } }
        protected string _forclipost = "";
        public string forclipost { get { return _forclipost; } set { if (_forclipost != value) { _forclipost = value; OnPropertyChanged(new PropertyChangedEventArgs("forclipost")); } } }
        protected string _forcliloc = "";
        public string forcliloc { get { return _forcliloc; } set { if (_forcliloc != value) { _forcliloc = value; OnPropertyChanged(new PropertyChangedEventArgs("forcliloc")); } } }
        protected string _forclinipc = "";
        public string forclinipc { get { return _forclinipc; } set { if (_forclinipc != value) { _forclinipc = value; OnPropertyChanged(new PropertyChangedEventArgs("forclinipc")); } } }
        protected string _vend = "";
        public string vend { get { return _vend; } set { if (_vend != value) { _vend = value; OnPropertyChanged(new PropertyChangedEventArgs("vend")); } } }
        protected string _vendnome = "";
        public string vendnome { get { return _vendnome; } set { if (_vendnome != value) { _vendnome = value; OnPropertyChanged(new PropertyChangedEventArgs("vendnome")); } } }
        protected DateTime? _vencdt;
        public DateTime? vencdt { get { return _vencdt; } set { if (_vencdt != value) { _vencdt = value; OnPropertyChanged(new PropertyChangedEventArgs("vencdt")); } } }
        protected bool _cdcargainv;
        public bool cdcargainv { get { return _cdcargainv; } set { if (_cdcargainv != value) { _cdcargainv = value; OnPropertyChanged(new PropertyChangedEventArgs("cdcargainv")); } } }
        protected string _cargaend = "";
        public string cargaend { get { return _cargaend; } set { if (_cargaend != value) { _cargaend = value; OnPropertyChanged(new PropertyChangedEventArgs("cargaend")); } } }
        protected DateTime? _dtcarga;
        public DateTime? dtcarga { get { return _dtcarga; } set { if (_dtcarga != value) { _dtcarga = value; OnPropertyChanged(new PropertyChangedEventArgs("dtcarga")); } } }
        protected string _cargarua = "";
        public string cargarua { get { return _cargarua; } set { if (_cargarua != value) { _cargarua = value; OnPropertyChanged(new PropertyChangedEventArgs("cargarua")); } } }
        protected string _cargaporta = "";
        public string cargaporta { get { return _cargaporta; } set { if (_cargaporta != value) { _cargaporta = value; OnPropertyChanged(new PropertyChangedEventArgs("cargaporta")); } } }
        protected string _cargamora = "";
        public string cargamora { get { return _cargamora; } set { if (_cargamora != value) { _cargamora = value; OnPropertyChanged(new PropertyChangedEventArgs("cargamora")); } } }
        protected string _cargacodp = "";
        public string cargacodp { get { return _cargacodp; } set { if (_cargacodp != value) { _cargacodp = value; OnPropertyChanged(new PropertyChangedEventArgs("cargacodp")); } } }
        protected string _lcarga = "";
        public string lcarga { get { return _lcarga; } set { if (_lcarga != value) { _lcarga = value; OnPropertyChanged(new PropertyChangedEventArgs("lcarga")); } } }
        protected string _cargadist = "";
        public string cargadist { get { return _cargadist; } set { if (_cargadist != value) { _cargadist = value; OnPropertyChanged(new PropertyChangedEventArgs("cargadist")); } } }
        protected string _cargapais = "";
        public string cargapais { get { return _cargapais; } set { if (_cargapais != value) { _cargapais = value; OnPropertyChanged(new PropertyChangedEventArgs("cargapais")); } } }
        protected string _dcargaend = "";
        public string dcargaend { get { return _dcargaend; } set { if (_dcargaend != value) { _dcargaend = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargaend")); } } }
        protected DateTime? _dtdescarga;
        public DateTime? dtdescarga { get { return _dtdescarga; } set { if (_dtdescarga != value) { _dtdescarga = value; OnPropertyChanged(new PropertyChangedEventArgs("dtdescarga")); } } }
        protected string _dcargarua = "";
        public string dcargarua { get { return _dcargarua; } set { if (_dcargarua != value) { _dcargarua = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargarua")); } } }
        protected string _dcargaporta = "";
        public string dcargaporta { get { return _dcargaporta; } set { if (_dcargaporta != value) { _dcargaporta = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargaporta")); } } }
        protected string _dcargamora = "";
        public string dcargamora { get { return _dcargamora; } set { if (_dcargamora != value) { _dcargamora = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargamora")); } } }
        protected string _dcargacodp = "";
        public string dcargacodp { get { return _dcargacodp; } set { if (_dcargacodp != value) { _dcargacodp = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargacodp")); } } }
        protected string _ldescarga = "";
        public string ldescarga { get { return _ldescarga; } set { if (_ldescarga != value) { _ldescarga = value; OnPropertyChanged(new PropertyChangedEventArgs("ldescarga")); } } }
        protected string _dcargadist = "";
        public string dcargadist { get { return _dcargadist; } set { if (_dcargadist != value) { _dcargadist = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargadist")); } } }
        protected string _dcargapais = "";
        public string dcargapais { get { return _dcargapais; } set { if (_dcargapais != value) { _dcargapais = value; OnPropertyChanged(new PropertyChangedEventArgs("dcargapais")); } } }
        protected string _mexp = "";
        public string mexp { get { return _mexp; } set { if (_mexp != value) { _mexp = value; OnPropertyChanged(new PropertyChangedEventArgs("mexp")); } } }
        protected int _veiculo_id;
        public int veiculo_id { get { return _veiculo_id; } set { if (_veiculo_id != value) { _veiculo_id = value; OnPropertyChanged(new PropertyChangedEventArgs("veiculo_id")); } } }
        protected string _veiculoklm = "";
        public string veiculoklm { get { return _veiculoklm; } set { if (_veiculoklm != value) { _veiculoklm = value; OnPropertyChanged(new PropertyChangedEventArgs("veiculoklm")); } } }
        protected string _veiculo_matricula = "";
        public string veiculo_matricula { get { return _veiculo_matricula; } set { if (_veiculo_matricula != value) { _veiculo_matricula = value; OnPropertyChanged(new PropertyChangedEventArgs("veiculo_matricula")); } } }
        protected decimal _totiliq = 0.0M;
        /// <summary>
        /// These totals are overwritten as a group by Calcula. A value set here by hand survives
        /// only until the next Calcula call.
        /// </summary>
        public decimal totiliq { get { return _totiliq; } set { if (_totiliq != value) { _totiliq = value; OnPropertyChanged(new PropertyChangedEventArgs("totiliq")); } } }
        protected decimal _totdes = 0.0M;
        public decimal totdes { get { return _totdes; } set { if (_totdes != value) { _totdes = value; OnPropertyChanged(new PropertyChangedEventArgs("totdes")); } } }
        protected decimal _totdesv = 0.0M;
        public decimal totdesv { get { return _totdesv; } set { if (_totdesv != value) { _totdesv = value; OnPropertyChanged(new PropertyChangedEventArgs("totdesv")); } } }

        protected string _dfincod = "";
        public string dfincod { get { return _dfincod; } set { if (_dfincod != value) { _dfincod = value; OnPropertyChanged(new PropertyChangedEventArgs("dfincod")); } } }
        protected string _dfindesig = "";
        public string dfindesig { get { return _dfindesig; } set { if (_dfindesig != value) { _dfindesig = value; OnPropertyChanged(new PropertyChangedEventArgs("dfindesig")); } } }
        protected int _dfindias;
        public int dfindias { get { return _dfindias; } set { if (_dfindias != value) { _dfindias = value; OnPropertyChanged(new PropertyChangedEventArgs("dfindias")); } } }
        protected decimal _dfintx = 0.0M;
        public decimal dfintx { get { return _dfintx; } set { if (_dfintx != value) { _dfintx = value; OnPropertyChanged(new PropertyChangedEventArgs("dfintx")); } } }
        protected decimal _dfintot = 0.0M;
        public decimal dfintot { get { return _dfintot; } set { if (_dfintot != value) { _dfintot = value; OnPropertyChanged(new PropertyChangedEventArgs("dfintot")); } } }

        protected decimal _totcom = 0.0M;
        public decimal totcom { get { return _totcom; } set { if (_totcom != value) { _totcom = value; OnPropertyChanged(new PropertyChangedEventArgs("totcom")); } } }
        protected decimal _totliq = 0.0M;
        public decimal totliq { get { return _totliq; } set { if (_totliq != value) { _totliq = value; OnPropertyChanged(new PropertyChangedEventArgs("totliq")); } } }
        protected decimal _totimp = 0.0M;
        public decimal totimp { get { return _totimp; } set { if (_totimp != value) { _totimp = value; OnPropertyChanged(new PropertyChangedEventArgs("totimp")); } } }
        protected decimal _totliqirs = 0.0M;
        public decimal totliqirs { get { return _totliqirs; } set { if (_totliqirs != value) { _totliqirs = value; OnPropertyChanged(new PropertyChangedEventArgs("totliqirs")); } } }
        protected decimal _totirs = 0.0M;
        public decimal totirs { get { return _totirs; } set { if (_totirs != value) { _totirs = value; OnPropertyChanged(new PropertyChangedEventArgs("totirs")); } } }
        protected decimal _totarred = 0.0M;
        /// <summary>
        /// Calcula resets this to 0 and never adds to it. Only Calcula(decimal) sets it, to the
        /// computed total minus the requested total.
        /// </summary>
        public decimal totarred { get { return _totarred; } set { if (_totarred != value) { _totarred = value; OnPropertyChanged(new PropertyChangedEventArgs("totarred")); } } }
        protected decimal _total = 0.0M;
        public decimal total { get { return _total; } set { if (_total != value) { _total = value; OnPropertyChanged(new PropertyChangedEventArgs("total")); } } }
        protected int _ivaregime_id;
        public int ivaregime_id { get { return _ivaregime_id; } set { if (_ivaregime_id != value) { _ivaregime_id = value; OnPropertyChanged(new PropertyChangedEventArgs("ivaregime_id")); } } }

        private IvaSituacao _ivasituacao;
        /// <summary>
        /// Handed to every line's Calcula during header recalculation, so changing it affects the
        /// totals only after Calcula runs again.
        /// </summary>
        public IvaSituacao ivasituacao
        {
            get { return _ivasituacao; }
            set
            {
                // Unlike the other scalar properties, this setter has no equality check, so it
                // notifies on every assignment, even of the same value.
                _ivasituacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivasituacao"));
            }
        }

        protected DateTime? _docrefdt;
        public DateTime? docrefdt { get { return _docrefdt; } set { if (_docrefdt != value) { _docrefdt = value; OnPropertyChanged(new PropertyChangedEventArgs("docrefdt")); } } }
        protected int _docrefid;
        public int docrefid { get { return _docrefid; } set { if (_docrefid != value) { _docrefid = value; OnPropertyChanged(new PropertyChangedEventArgs("docrefid")); } } }
        protected string _docref = "";
        public string docref { get { return _docref; } set { if (_docref != value) { _docref = value; OnPropertyChanged(new PropertyChangedEventArgs("docref")); } } }
        protected string _docrefob = "";
        public string docrefob { get { return _docrefob; } set { if (_docrefob != value) { _docrefob = value; OnPropertyChanged(new PropertyChangedEventArgs("docrefob")); } } }
        protected string _tipo = "";
        public string tipo { get { return _tipo; } set { if (_tipo != value) { _tipo = value; OnPropertyChanged(new PropertyChangedEventArgs("tipo")); } } }
        protected bool _ntc;
        public bool ntc { get { return _ntc; } set { if (_ntc != value) { _ntc = value; OnPropertyChanged(new PropertyChangedEventArgs("ntc")); } } }
        protected short _emitido;
        public short emitido { get { return _emitido; } set { if (_emitido != value) { _emitido = value; OnPropertyChanged(new PropertyChangedEventArgs("emitido")); } } }
        protected bool _ligado;
        public bool ligado { get { return _ligado; } set { if (_ligado != value) { _ligado = value; OnPropertyChanged(new PropertyChangedEventArgs("ligado")); } } }
        protected int _integ;
        public int integ { get { return _integ; } set { if (_integ != value) { _integ = value; OnPropertyChanged(new PropertyChangedEventArgs("integ")); } } }
        protected string _arred = "";
        /// <summary>
        /// Calcula reads this: any value other than "L" makes it recompute totliq, totimp and total
        /// per tax rate. With "L" the per-line sums stand.
        /// </summary>
        public string arred { get { return _arred; } set { if (_arred != value) { _arred = value; OnPropertyChanged(new PropertyChangedEventArgs("arred")); } } }
        protected bool _sto;
        public bool sto { get { return _sto; } set { if (_sto != value) { _sto = value; OnPropertyChanged(new PropertyChangedEventArgs("sto")); } } }
        protected bool _act;
        public bool act { get { return _act; } set { if (_act != value) { _act = value; OnPropertyChanged(new PropertyChangedEventArgs("act")); } } }


        protected string _stosituacao = "";
        public string stosituacao { get { return _stosituacao; } set { if (_stosituacao != value) { _stosituacao = value; OnPropertyChanged(new PropertyChangedEventArgs("stosituacao")); } } }
        protected DateTime? _stositdt;
        public DateTime? stositdt { get { return _stositdt; } set { if (_stositdt != value) { _stositdt = value; OnPropertyChanged(new PropertyChangedEventArgs("stositdt")); } } }
        protected string _stositmot = "";
        public string stositmot { get { return _stositmot; } set { if (_stositmot != value) { _stositmot = value; OnPropertyChanged(new PropertyChangedEventArgs("stositmot")); } } }
        protected string _stosituser = "";
        public string stosituser { get { return _stosituser; } set { if (_stosituser != value) { _stosituser = value; OnPropertyChanged(new PropertyChangedEventArgs("stosituser")); } } }
        protected string _ori = "";
        public string ori { get { return _ori; } set { if (_ori != value) { _ori = value; OnPropertyChanged(new PropertyChangedEventArgs("ori")); } } }

        protected byte _autofatura;
        public byte autofatura { get { return _autofatura; } set { if (_autofatura != value) { _autofatura = value; OnPropertyChanged(new PropertyChangedEventArgs("autofatura")); } } }

        protected string _situacao = "";
        /// <summary>
        /// This setter and the sitdt, sitmot and situser setters below notify under the names
        /// docsituacao, docsitdt, docsitmot and docsituser, not under their property names.
        /// Listeners must watch those names.
        /// </summary>
        public string situacao { get { return _situacao; } set { if (_situacao != value) { _situacao = value; OnPropertyChanged(new PropertyChangedEventArgs("docsituacao")); } } }
        protected DateTime? _sitdt;
        public DateTime? sitdt { get { return _sitdt; } set { if (_sitdt != value) { _sitdt = value; OnPropertyChanged(new PropertyChangedEventArgs("docsitdt")); } } }
        protected string _sitmot = "";
        public string sitmot { get { return _sitmot; } set { if (_sitmot != value) { _sitmot = value; OnPropertyChanged(new PropertyChangedEventArgs("docsitmot")); } } }
        protected string _situser = "";
        public string situser { get { return _situser; } set { if (_situser != value) { _situser = value; OnPropertyChanged(new PropertyChangedEventArgs("docsituser")); } } }
        protected string _docori = "";
        public string docori { get { return _docori; } set { if (_docori != value) { _docori = value; OnPropertyChanged(new PropertyChangedEventArgs("docori")); } } }

        protected DateTime? _hashdt;
        public DateTime? hashdt { get { return _hashdt; } set { if (_hashdt != value) { _hashdt = value; OnPropertyChanged(new PropertyChangedEventArgs("hashdt")); } } }
        protected string _hashstring = "";
        public string hashstring { get { return _hashstring; } set { if (_hashstring != value) { _hashstring = value; OnPropertyChanged(new PropertyChangedEventArgs("hashstring")); } } }
        protected string _hash = "";
        /// <summary>
        /// Hash4 reads this value, and ClearIsNew blanks it along with hashstring, hashchildid and
        /// hashcontrol.
        /// </summary>
        public string hash { get { return _hash; } set { if (_hash != value) { _hash = value; OnPropertyChanged(new PropertyChangedEventArgs("hash")); } } }
        protected int _hashchildid;
        public int hashchildid { get { return _hashchildid; } set { if (_hashchildid != value) { _hashchildid = value; OnPropertyChanged(new PropertyChangedEventArgs("hashchildid")); } } }
        protected short _hashcontrol;
        public short hashcontrol { get { return _hashcontrol; } set { if (_hashcontrol != value) { _hashcontrol = value; OnPropertyChanged(new PropertyChangedEventArgs("hashcontrol")); } } }

        protected string _observ = "";
        public string observ { get { return _observ; } set { if (_observ != value) { _observ = value; OnPropertyChanged(new PropertyChangedEventArgs("observ")); } } }

        protected int _consol;
        public int consol { get { return _consol; } set { if (_consol != value) { _consol = value; OnPropertyChanged(new PropertyChangedEventArgs("consol")); } } }

        /// <summary>
        /// Starts as an empty collection, so Calcula and SetLinhasDescontoValor can iterate it
        /// without a null check until the setter replaces it.
        /// </summary>
        private ObservableCollection<DocumentoLinha> _linhas = new ObservableCollection<DocumentoLinha>();
        [XmlArray("Linhas")]
        public ObservableCollection<DocumentoLinha> linhas
        {
            get { return _linhas; }
            set
            {
                // The value must not be null, because the handler is attached to it right after
                // the notification.
                _linhas = value;
                OnPropertyChanged(new PropertyChangedEventArgs("linhas"));
                // The handler is attached to each collection assigned through this setter. It is
                // not attached to the initial collection above, and it is not removed from the
                // collection being replaced.
                _linhas.CollectionChanged += _Linhas_CollectionChanged;
            }
        }
        void _Linhas_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
        }
        private ObservableCollection<MPagMov> _meiospagamento = new ObservableCollection<MPagMov>();
        [XmlArray("MeiosPagamento")]
        public ObservableCollection<MPagMov> meiospagamento
        {
            get { return _meiospagamento; }
            set
            {
                // There is no equality check, so assigning the same collection still raises a
                // notification, and null is accepted as given.
                _meiospagamento = value;
                OnPropertyChanged(new PropertyChangedEventArgs("meiospagamento"));
            }
        }
        #endregion

        #region Construtors/Destructors
        public DocumentoCabecalho()
        {
        }

        /// <summary>
        /// Routes through the data setter, so a notification is raised if data_ differs from the
        /// construction-time default.
        /// </summary>
        public DocumentoCabecalho(DateTime data_)
        {
            data = data_;
        }
        #endregion

        #region MeioPagamento
        /// <summary>
        /// Adds to the existing meiospagamento collection without clearing it first. Calling it
        /// twice with the same list duplicates the entries.
        /// </summary>
        public void meiospagamentoFromListMeioPagamento(List<MeioPagamento> listaMeioPagamento_)
        {
            // A null list discards any existing payment entries and installs an empty collection
            // through the setter, which raises a notification.
            if (listaMeioPagamento_ != null)
            {
                foreach (MeioPagamento caixamp in listaMeioPagamento_)
                {
                    // Skips a payment method only when both its total and its change are zero. A
                    // method with total 0 and change 5 is still recorded.
                    if (caixamp.ValorTotal != 0 || caixamp.ValorTroco != 0)
                    {
                        MPagMov ccmov_mp = new MPagMov();
                        // The year comes from GlobalHelper.ano applied to the header date with
                        // argument 2, and every entry built here gets the fixed origin "FT".
                        ccmov_mp.ano = GlobalHelper.ano(data,2);
                        ccmov_mp.origem = "FT";
                        ccmov_mp.mpag_cod = caixamp.Codigo;
                        ccmov_mp.valor = caixamp.ValorTotal;
                        ccmov_mp.trocovalor = caixamp.ValorTroco;
                        ccmov_mp.troconum = caixamp.Trocodocs;
                        // Copies the ListaValores reference as it stands.
                        ccmov_mp.ListaValores = caixamp.ListaValores;

                        meiospagamento.Add(ccmov_mp);
                    }
                }
            }
            else
            {
                meiospagamento = new ObservableCollection<MPagMov>();
            }
        }
        /// <summary>
        /// Always returns a new list, which is empty when meiospagamento is null or has no entries.
        /// </summary>
        public List<MeioPagamento> meiospagamentoToListMeioPagamento()
        {
            List<MeioPagamento> listmp = new List<MeioPagamento>();
            if (meiospagamento != null)
            {
                foreach (MPagMov ccmov_mp in meiospagamento)
                {
                    // Maps back only code, total, change, change count and ListaValores. ano and
                    // origem are not carried over, so a round trip through both helpers loses
                    // them.
                    MeioPagamento mp = new MeioPagamento();
                    mp.Codigo = ccmov_mp.mpag_cod;
                    mp.ValorTotal = ccmov_mp.valor;
                    mp.ValorTroco = ccmov_mp.trocovalor;
                    mp.Trocodocs = ccmov_mp.troconum;
                    mp.ListaValores = ccmov_mp.ListaValores;
                    listmp.Add(mp);
                }
            }
            return listmp;
        }
        #endregion

        #region Métodos Auxiliares
        /// <summary>
        /// Rebuilds all header totals from the lines. Each line is recalculated first and its
        /// results are then summed. The method changes no input field besides the totals, but the
        /// line Calcula calls may change the lines.
        /// </summary>
        public void Calcula()
        {
            // Clearing first makes repeated calls idempotent over the same lines. totarred is
            // cleared as well, so any rounding from Calcula(decimal) is dropped unless that
            // overload is used again.
            totiliq = 0;
            totdes = 0;
            totdesv = 0;
            dfintot = 0;
            totarred = 0;
            totcom = 0;
            totliq = 0;
            totimp = 0;
            totliqirs = 0;
            totirs = 0;
            total = 0;

            foreach (DocumentoLinha linha in linhas)
            {
                // Only lines with a blank linhatipo are recalculated and counted here. Lines with
                // any linhatipo value add nothing to these sums.
                if (String.IsNullOrWhiteSpace(linha.linhatipo))
                {
                    // The line recalculates with the header's tax situation before its values are
                    // read, so the sums below use fresh line figures.
                    linha.Calcula(ivasituacao);

                    totiliq += linha.iliquido;
                    // Percentage discounts from the three discount levels go to totdes. The value
                    // discount and the line rounding go to totdesv, and the financial discount
                    // goes to dfintot.
                    totdes += linha.desc1val + linha.desc2val + linha.desc3val;
                    totdesv += linha.descvalor + linha.arredval;
                    dfintot += linha.descfval;
                    totcom += linha.comval;
                    totliq += linha.liquido;
                    totimp += linha.ivaval;

                    // Only lines with a non-zero irstx feed totliqirs and totirs. A line at rate 0
                    // adds nothing to either, even if its irsval is non-zero.
                    if (linha.irstx != 0)
                    {
                        totliqirs += linha.liquido;
                        totirs += linha.irsval;
                    }

                    // The grand total per line is net plus tax. For example, a line with liquido
                    // 100 and ivaval 23 adds 123.
                    total += linha.liquido + linha.ivaval;
                }
            }

            if (arred != "L")
            {
                // Groups the lines by ivatx in ascending rate order, so tax is computed once per
                // rate on the summed net instead of taken from each line's ivaval. This grouping
                // reads every line in linhas, including those with a non-blank linhatipo that the
                // loop above skipped. IvaTaxa equals the group key, because all members share the
                // same ivatx.
                var ivas = linhas.GroupBy(linha => linha.ivatx).OrderBy(g => g.Key).Select(g =>
                    new
                    {
                        IvaTaxa = g.Max(p => p.ivatx),
                        TotalLiquido = g.Sum(p => p.liquido),
                    }
                );

                // Only the net, tax and grand totals are rebuilt per rate. The discount,
                // commission and IRS totals keep the per-line sums from the loop above.
                totliq = 0;
                totimp = 0;
                total = 0;

                foreach (var iva in ivas)
                {
                    // Example: two lines at rate 23 with liquido 10.05 and 20.10 form one group
                    // with TotalLiquido 30.15. The tax is getPercentageValue(23, 4) applied once
                    // to 30.15, and both totliq and total grow by that group's figures.
                    decimal impostoiva = iva.TotalLiquido.getPercentageValue(iva.IvaTaxa, 4);
                    totliq += iva.TotalLiquido;
                    totimp += impostoiva;
                    total += iva.TotalLiquido + impostoiva;
                }
            }
        }

        /// <summary>
        /// Recalculates and then forces the grand total to total_, keeping the gap in totarred. It
        /// throws instead when the gap is too large.
        /// </summary>
        public void Calcula(decimal total_)
        {
            Calcula();

            // The check runs on the result of positive() applied to the difference. If that result
            // is 0.5 or more, the method stops with the exception and leaves the totals as the
            // plain Calcula left them.
            if ((total - total_).positive() >= 0.5M)
            {
                throw new Exception("Arredondamento excede o valor máximo permitido!");
            }

            // Example: a computed total of 100.03 against total_ 100.00 gives totarred 0.03 and
            // total 100.00. Equal totals leave totarred at 0, as Calcula set it.
            if (total != total_)
            {
                totarred = total - total_;
                total = total_;
            }
        }

        /// <summary>
        /// Does nothing when there are no lines or when descontoValor_ is zero or negative.
        /// Existing descvalor values are then kept, not cleared.
        /// </summary>
        public void SetLinhasDescontoValor(decimal descontoValor_)
        {
            if (linhas != null && linhas.Count > 0 && descontoValor_ > 0)
            {
                // Only lines with a positive quantity share the discount. Lines with zero or
                // negative quantity keep their previous descvalor.
                decimal quantidadeTotalLinhasValidas = linhas.Where(x => x.quant > 0).Sum(x => x.quant);
                foreach (DocumentoLinha linha in linhas)
                {
                    if (linha.quant > 0)
                    {
                        // Splits the discount in proportion to quantity. For example, 10 spread
                        // over quantities 1 and 4 gives 2 and 8. With three lines of quantity 1,
                        // each gets 3.3333333333333333333333333333, which sums to just under 10.
                        // The totals change only after Calcula runs again.
                        linha.descvalor = descontoValor_ / quantidadeTotalLinhasValidas * linha.quant;
                    }
                }
            }
        }
        /// <summary>
        /// Prepares the header to be saved as a new document. Numbering, status, cash movement
        /// link, hash data and the issued flag are reset. Lines, totals, parties, id and date stay
        /// as they are.
        /// </summary>
        public void ClearIsNew()
        {
            numero = 0;
            serie = "";
            docori = "";
            situacao = "N";
            // The status becomes "N" with the current time, and the reason and user are blanked.
            // These setters notify under the docsit names.
            sitdt = DateTime.Now;
            sitmot = "";
            situser = "";
            docori = "";
            cxmov_id = 0;
            hashstring = "";
            hash = "";
            hashchildid = 0;
            hashcontrol = 0;
            emitido = 0;
            // Marks the object as new and not in edit mode through the BaseClass flags.
            IsNew = true;
            IsEditMode = false;
        }

        /// <summary>
        /// Marks the header as an existing record open for editing with no pending changes. Setting
        /// HasChanges last clears any change flag that the two assignments before it might have
        /// raised.
        /// </summary>
        public void SetStatus()
        {
            IsNew = false;
            IsEditMode = true;
            HasChanges = false;
        }
        #endregion
    }
}
