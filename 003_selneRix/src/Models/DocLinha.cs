/*
 * Holds one line of a document as a bindable model whose properties raise PropertyChanged through
 * OnPropertyChanged from BaseClass when a value actually changes. Setting quant or preco always
 * reruns Calcula with the stored _ivasituacao. Calcula turns quantity and price into the gross
 * amount, applies three percentage discounts in cascade and then two fixed discounts, and splits
 * the rest into liquido and ivaval before deriving irsval and comval. SetPV and SetQuantidade pick
 * the price or quantity from their arguments, and both force zero for DocumentoLinhaTipo.MA87
 * lines. ClearArtigo resets the fields that come from an article, while Clear resets the whole
 * line, calling the other methods in an order that lets their MA87 guards pass.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;
using System.Xml.Serialization;
using ExcelDataReader;

using symeNex;
using symeNex.ObservableCollections;
using symeNex.Extensions;
using symeNex.Helpers;
using symeNex.Helpers.Db;
using symeNex.Enumerators;
using symeNex.Models;
using IPMS.Dbup;


namespace selneRix.Models {
    /// <summary>
    /// Most settable properties follow one pattern: an equality check returns early, so assigning
    /// the current value raises no notification. quant and preco differ because they recompute the
    /// totals on every assignment, and irsval differs because it has no equality check.
    /// </summary>
    public class DocLinha : BaseClass {

        private int id_;

        public int id {
            get { return id_; }
            set {
                if (id_ == value) return;
                id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        /// <summary>
        /// Defaults to the clock time when the instance is created; the DateTime constructor then
        /// overwrites it with the given work date.
        /// </summary>
        private DateTime _data = DateTime.Now;

        public DateTime data {
            get {
                return _data;
            }
            set {
                if (_data == value) return;
                _data = value;
                OnPropertyChanged(new PropertyChangedEventArgs("data"));
            }
        }

        private int _doc_id;

        public int doc_id {
            get {
                return _doc_id;
            }
            set {
                if (_doc_id == value) return;
                _doc_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("doc_id"));
            }
        }

        private int _obra_id;

        public int obra_id {
            get {
                return _obra_id;
            }
            set {
                if (_obra_id == value) return;
                _obra_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("obra_id"));
            }
        }

        /// <summary>
        /// Starts as a new Seccao so readers and bindings get an object instead of null; Clear also
        /// replaces it with a new instance.
        /// </summary>
        private Seccao _seccao = new Seccao();
        public Seccao seccao {
            get {
                return _seccao;
            }
            set {
                if (_seccao == value) return;
                _seccao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("seccao"));
            }
        }

        private int _tarefa_id;

        public int tarefa_id {
            get {
                return _tarefa_id;
            }
            set {
                if (_tarefa_id == value) return;
                _tarefa_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tarefa_id"));
            }
        }



        private int _posto_id;

        public int posto_id {
            get {
                return _posto_id;
            }
            set {
                if (_posto_id == value) return;
                _posto_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("posto_id"));
            }
        }

        private int _mesa_id;

        public int mesa_id {
            get {
                return _mesa_id;
            }
            set {
                if (_mesa_id == value) return;
                _mesa_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("mesa_id"));
            }
        }

        private int _mesaconta;

        public int mesaconta {
            get {
                return _mesaconta;
            }
            set {
                if (_mesaconta == value) return;
                _mesaconta = value;
                OnPropertyChanged(new PropertyChangedEventArgs("mesaconta"));
            }
        }

        private int _linha;

        public int linha {
            get {
                return _linha;
            }
            set {
                if (_linha == value) return;
                _linha = value;
                OnPropertyChanged(new PropertyChangedEventArgs("linha"));
            }
        }

        /// <summary>
        /// New lines start as Artigo. Clear switches this to Nulo, and SetPV and SetQuantidade both
        /// check it for MA87 before doing anything else.
        /// </summary>
        private DocumentoLinhaTipo _linhatipo = DocumentoLinhaTipo.Artigo;

        public DocumentoLinhaTipo linhatipo {
            get {
                return _linhatipo;
            }
            set {
                if (_linhatipo == value) return;
                _linhatipo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("linhatipo"));
            }
        }

        private string _artigo = "";

        
        public string artigo {
            get {
                return _artigo;
            }
            set {
                if (_artigo == value) return;
                _artigo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artigo"));
            }
        }

        private string _desig1 = "";

        public string desig1 {
            get {
                return _desig1;
            }
            set {
                if (_desig1 == value) return;
                _desig1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desig1"));
            }
        }

        private string _desig2 = "";

        public string desig2 {
            get {
                return _desig2;
            }
            set {
                if (_desig2 == value) return;
                _desig2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desig2"));
            }
        }

        private ArtigoTipo _arttipo = new ArtigoTipo();

        public ArtigoTipo arttipo {
            get {
                return _arttipo;
            }
            set {
                if (_arttipo == value) return;
                _arttipo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("arttipo"));
            }
        }

        private string _familia = "";

        public string familia {
            get {
                return _familia;
            }
            set {
                if (_familia == value) return;
                _familia = value;
                OnPropertyChanged(new PropertyChangedEventArgs("familia"));
            }
        }

        private string _edicao = "";

        public string edicao {
            get {
                return _edicao;
            }
            set {
                if (_edicao == value) return;
                _edicao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("edicao"));
            }
        }

        /// <summary>
        /// Nullable, so the == test in the setter treats null to null as no change and null to a
        /// date as a change.
        /// </summary>
        private DateTime? _validade;

        public DateTime? validade {
            get {
                return _validade;
            }
            set {
                if (_validade == value) return;
                _validade = value;
                OnPropertyChanged(new PropertyChangedEventArgs("validade"));
            }
        }

        private decimal _quant = 0.0m;

        public decimal quant {
            get {
                return _quant;
            }
            set {
                if (_quant != value) {
                    _quant = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("quant"));
                }
                // Calcula runs even when the value is unchanged, so assigning the same quantity
                // still refreshes every derived amount from the current rates. It gets the raw
                // _ivasituacao field, not the toEnum conversion used by the parameterless Calcula.
                Calcula(_ivasituacao);
            }
        }



        private decimal _preco = 0.0m;

        public decimal preco {
            get {
                return _preco;
            }
            set {
                if (_preco != value) {
                    _preco = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("preco"));
                }
                // Same recalculation rule as quant. For example, quant 3 and preco 10 give
                // iliquido 30 before any discount.
                Calcula(_ivasituacao);
            }
        }

        /// <summary>
        /// Calcula writes quant times preco here before any discount, so this keeps the gross
        /// amount even after the discounts have reduced the net.
        /// </summary>
        private decimal _iliquido = 0.0m;

        public decimal iliquido {
            get {
                return _iliquido;
            }
            set {
                if (_iliquido == value) return;
                _iliquido = value;
                OnPropertyChanged(new PropertyChangedEventArgs("iliquido"));
            }
        }

        /// <summary>
        /// Protected, unlike most backing fields, so a derived class can change it without raising
        /// PropertyChanged.
        /// </summary>
        protected string _desccl = "";

        public string desccl {
            get {
                return _desccl;
            }
            set {
                if (_desccl == value) return;
                _desccl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desccl"));
            }
        }

        /// <summary>
        /// Calcula neither reads nor writes this rate or descclval. Only desc1tx to desc3tx feed
        /// the cascading discounts.
        /// </summary>
        protected decimal _desccltx = 0.0m;

        public decimal desccltx {
            get {
                return _desccltx;
            }
            set {
                if (_desccltx == value) return;
                _desccltx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desccltx"));
            }
        }

        protected decimal _descclval = 0.0m;

        public decimal descclval {
            get {
                return _descclval;
            }
            set {
                if (_descclval == value) return;
                _descclval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descclval"));
            }
        }

        /// <summary>
        /// desc1tx, desc2tx and desc3tx are inputs to Calcula. The matching desc1val to desc3val
        /// are overwritten there, so a value assigned to them directly lasts only until the next
        /// recalculation.
        /// </summary>
        private decimal _desc1tx = 0.0m;

        public decimal desc1tx {
            get {
                return _desc1tx;
            }
            set {
                if (_desc1tx == value) return;
                _desc1tx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc1tx"));
            }
        }

        private decimal _desc1val = 0.0m;

        public decimal desc1val {
            get {
                return _desc1val;
            }
            set {
                if (_desc1val == value) return;
                _desc1val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc1val"));
            }
        }

        private decimal _desc2tx = 0.0m;

        public decimal desc2tx {
            get {
                return _desc2tx;
            }
            set {
                if (_desc2tx == value) return;
                _desc2tx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc2tx"));
            }
        }

        private decimal _desc2val = 0.0m;

        public decimal desc2val {
            get {
                return _desc2val;
            }
            set {
                if (_desc2val == value) return;
                _desc2val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc2val"));
            }
        }

        private decimal _desc3tx = 0.0m;

        public decimal desc3tx {
            get {
                return _desc3tx;
            }
            set {
                if (_desc3tx == value) return;
                _desc3tx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc3tx"));
            }
        }

        private decimal _desc3val = 0.0m;

        public decimal desc3val {
            get {
                return _desc3val;
            }
            set {
                if (_desc3val == value) return;
                _desc3val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc3val"));
            }
        }

        /// <summary>
        /// Calcula subtracts this in full after the three percentage discounts, so those rates do
        /// not scale it.
        /// </summary>
        private decimal _descvalor = 0.0m;

        public decimal descvalor {
            get {
                return _descvalor;
            }
            set {
                if (_descvalor == value) return;
                _descvalor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descvalor"));
            }
        }

        /// <summary>
        /// Subtracted last, after descvalor and before the split into liquido and ivaval.
        /// </summary>
        private decimal _descfval = 0.0m;
        
        public decimal descfval {
            get {
                return _descfval;
            }
            set {
                if (_descfval == value) return;
                _descfval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descfval"));
            }
        }

        /// <summary>
        /// Calcula does not touch arredval; it keeps whatever is assigned.
        /// </summary>
        private decimal _arredval = 0.0m;

        public decimal arredval {
            get {
                return _arredval;
            }
            set {
                if (_arredval == value) return;
                _arredval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("arredval"));
            }
        }


        /// <summary>
        /// Set by Calcula. With Integrado it is the amount GlobalHelper.getLiquidValue extracts
        /// from the discounted total; otherwise it is the discounted total itself.
        /// </summary>
        private decimal _liquido = 0.0m;
        
        public decimal liquido {
            get {
                return _liquido;
            }
            set {
                if (_liquido == value) return;
                _liquido = value;
                OnPropertyChanged(new PropertyChangedEventArgs("liquido"));
            }
        }

        /// <summary>
        /// Its setter does not recalculate. The quant and preco setters pass this field to Calcula,
        /// and the parameterless Calcula passes it through toEnum with Desconhecido as the
        /// fallback.
        /// </summary>
        private IvaSituacao _ivasituacao;

        public IvaSituacao ivasituacao{
            get{
                return _ivasituacao;
            }set{
                if (_ivasituacao == value) return;
                _ivasituacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivasituacao"));
            }
        }
            

        private string _ivacl = "";

        public string ivacl {
            get {
                return _ivacl;
            }
            set {
                if (_ivacl == value) return;
                _ivacl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivacl"));
            }
        }

        /// <summary>
        /// Calcula uses this rate in both of its branches; ClearArtigo sets it to 0 without
        /// recalculating.
        /// </summary>
        private decimal _ivatx = 0.0m;

        public decimal ivatx {
            get {
                return _ivatx;
            }
            set {
                if (_ivatx == value) return;
                _ivatx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivatx"));
            }
        }

        /// <summary>
        /// Overwritten by Calcula. With Integrado it is the part of the discounted amount above
        /// liquido; otherwise it is computed by getPercentageValue from liquido and ivatx.
        /// </summary>
        private decimal _ivaval = 0.0m;

        public decimal ivaval {
            get {
                return _ivaval;
            }
            set {
                if (_ivaval == value) return;
                _ivaval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivaval"));
            }
        }
        
        protected string _ivaimotivo = "";
        /// <summary>
        /// Motivo de IVA
        /// </summary>
        public string ivaimotivo {
            get {
                return _ivaimotivo;
            }
            set {
                if (_ivaimotivo == value) return;
                _ivaimotivo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ivaimotivo"));
            }
        }
        /// <summary>
        /// TOTAL da linha (Liquido + IVA)
        /// </summary>
        public decimal totallinha {
            get {
                // Computed from the two backing fields on each read, so there is no setter. With
                // Integrado it equals the discounted amount, because ivaval is that amount minus
                // liquido.
                return _liquido + _ivaval;
            }
        }

        /// <summary>
        /// Calcula computes irsval from this rate only when the rate is non-zero; at 0 it writes 0
        /// without calling GlobalHelper.
        /// </summary>
        private decimal _irstx = 0.0m;

        public decimal irstx {
            get {
                return _irstx;
            }
            set {
                if (_irstx == value) return;
                _irstx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("irstx"));
            }
        }

        private decimal _irsval = 0.0m;

        public decimal irsval {
            get {
                return _irsval;
            }
            set {
                // No equality check here, so every assignment, including each Calcula run, raises
                // PropertyChanged for irsval.
                _irsval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("irsval"));
            }
        }

        private string _vendedor = "";

        public string vendedor {
            get {
                return _vendedor;
            }
            set {
                if (_vendedor == value) return;
                _vendedor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vendedor"));
            }
        }

        private string _comcl = "";

        public string comcl {
            get {
                return _comcl;
            }
            set {
                if (_comcl == value) return;
                _comcl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("comcl"));
            }
        }

        /// <summary>
        /// Applied to liquido on every Calcula run, with no zero check like the one used for irstx.
        /// </summary>
        private decimal _comtx = 0.0m;

        public decimal comtx {
            get {
                return _comtx;
            }
            set {
                if (_comtx == value) return;
                _comtx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("comtx"));
            }
        }

        private decimal _comval = 0.0m;

        public decimal comval {
            get {
                return _comval;
            }
            set {
                if (_comval == value) return;
                _comval = value;
                OnPropertyChanged(new PropertyChangedEventArgs("comval"));
            }
        }

        private string _unimed = "";

        public string unimed {
            get {
                return _unimed;
            }
            set {
                if (_unimed == value) return;
                _unimed = value;
                OnPropertyChanged(new PropertyChangedEventArgs("unimed"));
            }
        }

        /// <summary>
        /// The field defaults to 0, while ClearArtigo sets it to 1.
        /// </summary>
        private decimal _ftconv = 0.0m;

        public decimal ftconv {
            get {
                return _ftconv;
            }
            set {
                if (_ftconv == value) return;
                _ftconv = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ftconv"));
            }
        }

        private decimal _var1val = 0.0m;

        public decimal var1val {
            get {
                return _var1val;
            }
            set {
                if (_var1val == value) return;
                _var1val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("var1val"));
            }
        }

        private decimal _var2val = 0.0m;

        public decimal var2val {
            get {
                return _var2val;
            }
            set {
                if (_var2val == value) return;
                _var2val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("var2val"));
            }
        }

        private decimal _var3val = 0.0m;

        public decimal var3val {
            get {
                return _var3val;
            }
            set {
                if (_var3val == value) return;
                _var3val = value;
                OnPropertyChanged(new PropertyChangedEventArgs("var3val"));
            }
        }

        private string _varcalc = "";

        public string varcalc {
            get {
                return _varcalc;
            }
            set {
                if (_varcalc == value) return;
                _varcalc = value;
                OnPropertyChanged(new PropertyChangedEventArgs("varcalc"));
            }
        }

        private string _ofertarazao = "";

        public string ofertarazao {
            get {
                return _ofertarazao;
            }
            set {
                if (_ofertarazao == value) return;
                _ofertarazao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ofertarazao"));
            }
        }

        private decimal _custovenda = 0.0m;

        public decimal custovenda {
            get {
                return _custovenda;
            }
            set {
                if (_custovenda == value) return;
                _custovenda = value;
                OnPropertyChanged(new PropertyChangedEventArgs("custovenda"));
            }
        }

        private DateTime? _pedidodt;

        public DateTime? pedidodt {
            get {
                return _pedidodt;
            }
            set {
                if (_pedidodt == value) return;
                _pedidodt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pedidodt"));
            }
        }

        private decimal _pedidoqt = 0.0m;

        public decimal pedidoqt {
            get {
                return _pedidoqt;
            }
            set {
                if (_pedidoqt == value) return;
                _pedidoqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pedidoqt"));
            }
        }

        private DateTime? _entregadt;

        public DateTime? entregadt {
            get {
                return _entregadt;
            }
            set {
                if (_entregadt == value) return;
                _entregadt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("entregadt"));
            }
        }

        private decimal _entregaqt = 0.0m;

        public decimal entregaqt {
            get {
                return _entregaqt;
            }
            set {
                if (_entregaqt == value) return;
                _entregaqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("entregaqt"));
            }
        }

        private DateTime? _devolvidadt;

        public DateTime? devolvidadt {
            get {
                return _devolvidadt;
            }
            set {
                if (_devolvidadt == value) return;
                _devolvidadt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("devolvidadt"));
            }
        }

        private decimal _devolvidaqt = 0.0m;

        public decimal devolvidaqt {
            get {
                return _devolvidaqt;
            }
            set {
                if (_devolvidaqt == value) return;
                _devolvidaqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("devolvidaqt"));
            }
        }

        private DateTime? _faturadadt;

        public DateTime? faturadadt {
            get {
                return _faturadadt;
            }
            set {
                if (_faturadadt == value) return;
                _faturadadt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("faturadadt"));
            }
        }

        private decimal _faturadaqt = 0.0m;

        public decimal faturadaqt {
            get {
                return _faturadaqt;
            }
            set {
                if (_faturadaqt == value) return;
                _faturadaqt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("faturadaqt"));
            }
        }

        private string _arme = "";

        public string arme {
            get {
                return _arme;
            }
            set {
                if (_arme == value) return;
                _arme = value;
                OnPropertyChanged(new PropertyChangedEventArgs("arme"));
            }
        }

        private string _arms = "";

        public string arms {
            get {
                return _arms;
            }
            set {
                if (_arms == value) return;
                _arms = value;
                OnPropertyChanged(new PropertyChangedEventArgs("arms"));
            }
        }

        private DateTime? _docrefdt;

        public DateTime? docrefdt {
            get {
                return _docrefdt;
            }
            set {
                if (_docrefdt == value) return;
                _docrefdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docrefdt"));
            }
        }

        private int _docref_id;

        public int docref_id {
            get {
                return _docref_id;
            }
            set {
                if (_docref_id == value) return;
                _docref_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docref_id"));
            }
        }

        private int _docreflin;

        public int docreflin {
            get {
                return _docreflin;
            }
            set {
                if (_docreflin == value) return;
                _docreflin = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docreflin"));
            }
        }

        private string _docref = "";

        public string docref {
            get {
                return _docref;
            }
            set {
                if (_docref == value) return;
                _docref = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docref"));
            }
        }

        private string _docrefsit = "";
        /// <summary>
        /// XmlIgnore keeps this and the next three properties out of XmlSerializer output, so their
        /// values do not survive an XML round trip.
        /// </summary>
        [XmlIgnore]
        public string docrefsit {
            get {
                return _docrefsit;
            }
            set {
                if (_docrefsit == value) return;
                _docrefsit = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docrefsit"));
            }
        }

        private DateTime? _docrefsitdt;
        [XmlIgnore]
        public DateTime? docrefsitdt {
            get {
                return _docrefsitdt;
            }
            set {
                if (_docrefsitdt == value) return;
                _docrefsitdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docrefsitdt"));
            }
        }

        private string _docrefsitmot = "";
        [XmlIgnore]
        public string docrefsitmot {
            get {
                return _docrefsitmot;
            }
            set {
                if (_docrefsitmot == value) return;
                _docrefsitmot = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docresitmot"));
            }
        }

        private string _docrefsituser = "";
        [XmlIgnore]
        public string docrefsituser {
            get {
                return _docrefsituser;
            }
            set {
                if (_docrefsituser == value) return;
                _docrefsituser = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docresituser"));
            }
        }

        private string _docrefob = "";

        public string docrefob {
            get {
                return _docrefob;
            }
            set {
                if (_docrefob == value) return;
                _docrefob = value;
                OnPropertyChanged(new PropertyChangedEventArgs("docrefob"));
            }
        }

        private string _fornecedor = "";

        public string fornecedor {
            get {
                return _fornecedor;
            }
            set {
                if (_fornecedor == value) return;
                _fornecedor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("fornecedor"));
            }
        }

        private string _cliente = "";

        public string cliente {
            get {
                return _cliente;
            }
            set {
                if (_cliente == value) return;
                _cliente = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliente"));
            }
        }

        private string _cliobserv = "";
        public string cliobserv {
            get {
                return _cliobserv;
            }
            set {
                if (_cliobserv == value) return;
                _cliobserv = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliobserv"));
            }
        }

        private string _utilizador = "";

        public string utilizador {
            get {
                return _utilizador;
            }
            set {
                if (_utilizador == value) return;
                _utilizador = value;
                OnPropertyChanged(new PropertyChangedEventArgs("utilizador"));
            }
        }


        private string _moeda = "";

        public string moeda {
            get {
                return _moeda;
            }
            set {
                if (_moeda == value) return;
                _moeda = value;
                OnPropertyChanged(new PropertyChangedEventArgs("moeda"));
            }
        }


        /// <summary>
        /// Null until a list is assigned; the getter does not create one.
        /// </summary>
        private ObservableCollectionWithRemoving<Ficheiro> _ficheiros;
        public ObservableCollectionWithRemoving<Ficheiro> ficheiros {
            get { return _ficheiros; }
            // value must not be null, since ListChanged is subscribed on it directly. Each
            // assigned list gets the handler and has list-change events and editing enabled, so
            // changes inside the collection surface as a PropertyChanged for ficheiros on this
            // line.
            set {
                _ficheiros = value;
                _ficheiros.ListChanged += ficheiros_ListChanged;
                _ficheiros.RaiseListChangedEvents = true;
                _ficheiros.AllowEdit = true;
            }
        }

        /// <summary>
        /// Turns any collection change into one property notification. The details in e, such as
        /// the index or change type, are not passed on.
        /// </summary>
        private void ficheiros_ListChanged(object sender, ListChangedEventArgs e) {
            OnPropertyChanged(new PropertyChangedEventArgs("ficheiros"));
        }


        public DocLinha() {
            
        }

        /// <summary>
        /// Chains to the parameterless constructor first, then replaces the DateTime.Now default
        /// with the given date. This raises PropertyChanged if the date differs.
        /// </summary>
        public DocLinha(DateTime datatrabalho_):this() {
            data = datatrabalho_;
        }

        /// <summary>
        /// Chooses which of the supplied prices becomes preco. The code is lowercased, so "PV2" and
        /// "pv2" match alike, and preco_ must not be null because ToLower is called on it. Every
        /// branch assigns preco, which reruns Calcula.
        /// </summary>
        public void SetPV(string preco_, decimal pv1_, decimal pv2_ = 0, decimal pv3_ = 0, decimal pv4_ = 0, decimal puc_ = 0, decimal pmc_ = 0) {
            
            // MA87 lines always get price 0, whatever code and prices are passed.
            if (linhatipo == DocumentoLinhaTipo.MA87) {
                preco = 0;
                return;
            }
            
            preco_ = preco_.ToLower();
            switch(preco_) {
                case "0":
                    preco = 0;
                    break;
                case "pv2":
                case "2":
                    preco = pv2_;
                    break;
                case "pv3":
                case "3":
                    preco = pv3_;
                    break;
                case "pv4":
                case "4":
                    preco = pv4_;
                    break;
                case "puc":
                case "5":
                    preco = puc_;
                    break;
                case "pmc":
                case "6":
                    preco = pmc_;
                    break;
                // Anything unmatched lands here, including "pv1", "1" and the empty string. For
                // example, "PV9" is lowercased to "pv9", matches no case and sets preco to pv1_.
                default:
                    preco = pv1_;
                    break;
            }
        }


        /// <summary>
        /// Define o preço à venda de acordo com o parametro
        /// </summary>
        /// <param name="preco_"></param>
        /// <param name="artigo_"></param>
        public void SetPV(string preco_, Artigo artigo_) {
            // With an article, its pv1 to pv4 and puc are passed on and pmc_ is given 0, so the
            // codes "pmc" and "6" yield 0. With null, every price is 0, so every code gives 0.
            if (artigo_ != null) {
                SetPV(preco_, artigo_.pv1, artigo_.pv2, artigo_.pv3, artigo_.pv4, artigo_.puc, 0);
            }
            else {
                SetPV(preco_, 0, 0, 0, 0, 0, 0);
            }
        }

        /// <summary>
        /// Define a quantidade da linha
        /// </summary>
        /// <param name="qt_"></param>
        /// <param name="sumQuant_"></param>
        public void SetQuantidade(decimal? qt_ = null, bool sumQuant_ = false) {
            // MA87 forces quantity 0 and ignores both arguments.
            if (linhatipo == DocumentoLinhaTipo.MA87) {
                quant = 0;
            }
            else {
                // A null qt_ means the current quantity. SetQuantidade() with no arguments
                // therefore reassigns quant to itself and still triggers Calcula, and
                // SetQuantidade(null, true) doubles it, turning 2 into 4.
                if (qt_ == null) qt_ = quant;
                // With sumQuant_ the amount is added, so quant 2 and qt_ 3 give 5; otherwise qt_
                // replaces quant.
                if (sumQuant_)
                    quant += qt_.toDecimal();
                else
                    quant = qt_.toDecimal();
            }
        }

        /// <summary>
        /// Recalculates with the stored ivasituacao, converted through toEnum with Desconhecido as
        /// the fallback.
        /// </summary>
        public void Calcula() {
            Calcula(this.ivasituacao.toEnum(IvaSituacao.Desconhecido));
        }

        /// <summary>
        /// Derives every amount from quant, preco and the rates in a fixed order: gross, three
        /// cascading percentage discounts, two fixed discounts, then the split between liquido and
        /// ivaval, and finally irsval and comval on liquido. Only Integrado is tested, so every
        /// other situation, including Desconhecido, adds ivaval on top of the net. Each result goes
        /// through its property setter, so most raise notifications only when the value changes.
        /// </summary>
        public void Calcula(IvaSituacao ivasituacao_) {
            // For example, quant 3 and preco 10 give iliquido 30. The local copy is then reduced
            // step by step, while the iliquido property keeps 30.
            decimal iliquido_ = quant * preco;
            iliquido = iliquido_;

            //desconto 1
            desc1val = GlobalHelper.getPercentageValue(iliquido_, desc1tx);
            // Subtracting before the next discount makes desc2tx apply to the amount left after
            // desc1val rather than to the gross; desc3tx likewise sees both earlier reductions.
            iliquido_ -= desc1val;

            //desconto 2
            desc2val = GlobalHelper.getPercentageValue(iliquido_, desc2tx);
            iliquido_ -= desc2val;

            //desconto 3
            desc3val = GlobalHelper.getPercentageValue(iliquido_, desc3tx);
            iliquido_ -= desc3val;

            //desconto valor
            iliquido_ -= descvalor;

            //desconto final
            iliquido_ -= descfval;



            // By this point the local amount has lost desc1val, desc2val, desc3val, descvalor and
            // descfval. Integrado treats that amount as already including the tax: liquido is
            // extracted from it and ivaval is the remainder, so the two add back to it. Otherwise
            // the amount is the net, and ivaval is computed from it.
            if (ivasituacao_ == IvaSituacao.Integrado) {
                liquido = GlobalHelper.getLiquidValue(iliquido_, ivatx);
                ivaval = iliquido_ - liquido;
            } else {
                liquido = iliquido_;
                ivaval = GlobalHelper.getPercentageValue(liquido, ivatx);
            }

            //retençao na fonte só se existir taxa
            if (_irstx != 0) {
                irsval = GlobalHelper.getPercentageValue(liquido, irstx);
            } else {
                // Writing 0 clears any value left by an earlier calculation that had a non-zero
                // rate.
                irsval = 0;
            }

            // Computed on liquido after the tax split, so with Integrado the commission is based
            // on an amount that excludes ivaval.
            comval = GlobalHelper.getPercentageValue(liquido, comtx);
        }

        /// <summary>
        /// Limpa os dados do artigo na linha
        /// </summary>
        public void ClearArtigo() {
            // Resets what comes from the article while keeping artigo, quant, linhatipo, the
            // desc1tx to desc3tx rates and the situation.
            desig1 = "";
            desig2 = "";

            // Assigning preco runs Calcula right away. ivatx and irstx are zeroed further down by
            // setters that do not recalculate, so the derived amounts reflect the old rates until
            // the next Calcula.
            preco = 0;
            
            // Puts "00" in front of what substring(2, 2) returns, and whenEmpty supplies "00" when
            // that part is empty. For a value such as "0312", where substring(2, 2) yields "12",
            // the result is "0012".
            desccl = "00" + desccl.substring(2, 2).whenEmpty("00");
            // ivacl here and comcl below get the same treatment as desccl.
            ivacl = "00" + ivacl.substring(2, 2).whenEmpty("00");
            ivatx = 0;
            irstx = 0;
            comcl = "00" + comcl.substring(2, 2).whenEmpty("00");
            unimed = "";
            // Set to 1, unlike the field default of 0.
            ftconv = 1;

            custovenda = 0;
            // A new ArtigoTipo rather than null, matching the field initializer.
            arttipo = new ArtigoTipo();
            familia = "";
        }

        /// <summary>
        /// Limpa os dados da linha
        /// </summary>
        public void Clear() {
            // Order matters here. linhatipo becomes Nulo before SetQuantidade and SetPV, so their
            // MA87 guards are skipped and the "0" price path runs. ivasituacao becomes
            // Desconhecido before quant and preco are set, so the recalculations they trigger use
            // the branch where ivaval is added on top.
            artigo = "";
            linhatipo = DocumentoLinhaTipo.Nulo;
            ivasituacao = IvaSituacao.Desconhecido;
            // quant = 0 and SetQuantidade(0) both end at zero, and each reruns Calcula.
            quant = 0m;
            SetQuantidade(0);
            preco = 0m;
            // ClearArtigo assigns preco again and only then zeroes ivatx and irstx, so SetPV below
            // runs one more Calcula with both rates already at zero.
            ClearArtigo();
            // The cast picks the Artigo overload. With null every price argument is 0, and the "0"
            // code gives 0 anyway.
            SetPV("0", (Artigo)null);
            // Replaced with a new instance, not null, as the field initializer does.
            seccao = new Seccao();
            artigo = "";
        }

    }

}
