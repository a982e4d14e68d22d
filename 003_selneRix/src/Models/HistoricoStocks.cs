/*
 * Holds one movement line as change-notifying properties, fills it from a Documento and an Artigo,
 * and derives its money amounts in Calcula. The three methods depend on their order:
 * FillFromDocumento supplies doctipo, which decides whether custovenda is computed; FillFromArtigo
 * supplies prunit and the private artpuc_, and can clear the art flag the Documento set; Calcula
 * then reads quant, the rates and descvalor. Calcula starts from quant times prunit and subtracts
 * three percentage deductions, a fixed amount and a final percentage in turn. It then works out
 * comval and impval on what is left, without subtracting either.
 */
using System;
using System.Xml.Serialization;
using symeNex.Models;
using symeNex.Helpers;

namespace selneRix.Models
{
    /// <summary>
    /// XmlSerializer writes this type under a HistoricoStocks root element. Only public read/write
    /// members take part, so the protected backing fields and the private artpuc_ are not written.
    /// </summary>
    [XmlRootAttribute("HistoricoStocks")]
    public class HistoricoStocks : BaseClass
    {
        #region Properties

        /// <summary>
        /// Every property in this class uses the same pattern. The getter returns the protected
        /// backing field. The setter returns early when the new value equals the stored one, so
        /// OnPropertyChanged from BaseClass runs only on a real change. The string in
        /// PropertyChangedEventArgs must match the property name exactly, because it is what
        /// listeners receive; rename both together.
        /// </summary>
        public int movimento
        {
            get { return _movimento; }
            set
            {
                if (_movimento == value) return;
                _movimento = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("movimento"));
            }
        }
        /// <summary>
        /// Starts at the moment the instance is constructed, because of the field initializer. It
        /// is not refreshed at any later step, so an object built long before it is stored keeps
        /// its construction time.
        /// </summary>
        public DateTime data
        {
            get { return _data; }
            set
            {
                if (_data == value) return;
                _data = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("data"));
            }
        }
        public string artigo
        {
            get { return _artigo; }
            set
            {
                if (_artigo == value) return;
                _artigo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("artigo"));
            }
        }
        public string desig1
        {
            get { return _desig1; }
            set
            {
                if (_desig1 == value) return;
                _desig1 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desig1"));
            }
        }
        public string desig2
        {
            get { return _desig2; }
            set
            {
                if (_desig2 == value) return;
                _desig2 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desig2"));
            }
        }
        /// <summary>
        /// For DateTime? the == check is the lifted comparison. null == null is true, so setting
        /// null on an unset date raises nothing, while null against any real date counts as a
        /// change.
        /// </summary>
        public DateTime? docdt
        {
            get { return _docdt; }
            set
            {
                if (_docdt == value) return;
                _docdt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docdt"));
            }
        }
        public int docid
        {
            get { return _docid; }
            set
            {
                if (_docid == value) return;
                _docid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docid"));
            }
        }
        public string doccod
        {
            get { return _doccod; }
            set
            {
                if (_doccod == value) return;
                _doccod = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("doccod"));
            }
        }
        public string docnum
        {
            get { return _docnum; }
            set
            {
                if (_docnum == value) return;
                _docnum = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docnum"));
            }
        }
        public string docserie
        {
            get { return _docserie; }
            set
            {
                if (_docserie == value) return;
                _docserie = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docserie"));
            }
        }
        public string docabrev
        {
            get { return _docabrev; }
            set
            {
                if (_docabrev == value) return;
                _docabrev = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docabrev"));
            }
        }
        public string docdesig
        {
            get { return _docdesig; }
            set
            {
                if (_docdesig == value) return;
                _docdesig = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docdesig"));
            }
        }
        /// <summary>
        /// Calcula compares this with "S" and "T" using case-sensitive ordinal string equality. "s"
        /// or "S " does not match, and custovenda is then left with whatever value it already had.
        /// </summary>
        public string doctipo
        {
            get { return _doctipo; }
            set
            {
                if (_doctipo == value) return;
                _doctipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("doctipo"));
            }
        }
        public string fornecedor
        {
            get { return _fornecedor; }
            set
            {
                if (_fornecedor == value) return;
                _fornecedor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("fornecedor"));
            }
        }
        public string cliente
        {
            get { return _cliente; }
            set
            {
                if (_cliente == value) return;
                _cliente = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cliente"));
            }
        }
        /// <summary>
        /// Decimal == compares numeric value, not scale. 1.0M == 1.00M is true, so assigning 1.00M
        /// over 1.0M keeps the old scale and raises no notification.
        /// </summary>
        public decimal quant
        {
            get { return _quant; }
            set
            {
                if (_quant == value) return;
                _quant = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("quant"));
            }
        }
        /// <summary>
        /// FillFromArtigo overwrites this with the Artigo's pv1. A different price must be assigned
        /// after that call and before Calcula.
        /// </summary>
        public decimal prunit
        {
            get { return _prunit; }
            set
            {
                if (_prunit == value) return;
                _prunit = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("prunit"));
            }
        }
        /// <summary>
        /// Calcula rewrites this as quant * prunit on every run. A value assigned directly only
        /// lasts until the next Calcula.
        /// </summary>
        public decimal iliquido
        {
            get { return _iliquido; }
            set
            {
                if (_iliquido == value) return;
                _iliquido = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("iliquido"));
            }
        }
        public string desccl
        {
            get { return _desccl; }
            set
            {
                if (_desccl == value) return;
                _desccl = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desccl"));
            }
        }
        /// <summary>
        /// Input rate for the first percentage deduction. Calcula writes the resulting amount to
        /// desc1val, so desc1val should be treated as output.
        /// </summary>
        public decimal desc1tx
        {
            get { return _desc1tx; }
            set
            {
                if (_desc1tx == value) return;
                _desc1tx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc1tx"));
            }
        }
        public decimal desc1val
        {
            get { return _desc1val; }
            set
            {
                if (_desc1val == value) return;
                _desc1val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc1val"));
            }
        }
        public decimal desc2tx
        {
            get { return _desc2tx; }
            set
            {
                if (_desc2tx == value) return;
                _desc2tx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc2tx"));
            }
        }
        public decimal desc2val
        {
            get { return _desc2val; }
            set
            {
                if (_desc2val == value) return;
                _desc2val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc2val"));
            }
        }
        public decimal desc3tx
        {
            get { return _desc3tx; }
            set
            {
                if (_desc3tx == value) return;
                _desc3tx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc3tx"));
            }
        }
        public decimal desc3val
        {
            get { return _desc3val; }
            set
            {
                if (_desc3val == value) return;
                _desc3val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc3val"));
            }
        }
        /// <summary>
        /// A fixed amount, not a rate. Calcula subtracts it after the three percentage deductions
        /// and before descftx is applied. Nothing clamps the result, so a large value leaves
        /// liquido negative, and the later percentages are then taken on a negative base.
        /// </summary>
        public decimal descvalor
        {
            get { return _descvalor; }
            set
            {
                if (_descvalor == value) return;
                _descvalor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descvalor"));
            }
        }
        /// <summary>
        /// Copied from the Documento's financeiro by FillFromDocumento.
        /// </summary>
        public bool descfin
        {
            get { return _descfin; }
            set
            {
                if (_descfin == value) return;
                _descfin = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descfin"));
            }
        }
        public decimal descftx
        {
            get { return _descftx; }
            set
            {
                if (_descftx == value) return;
                _descftx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descftx"));
            }
        }
        public decimal descfval
        {
            get { return _descfval; }
            set
            {
                if (_descfval == value) return;
                _descfval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descfval"));
            }
        }
        public string impcl
        {
            get { return _impcl; }
            set
            {
                if (_impcl == value) return;
                _impcl = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("impcl"));
            }
        }
        public decimal imptx
        {
            get { return _imptx; }
            set
            {
                if (_imptx == value) return;
                _imptx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("imptx"));
            }
        }
        public decimal impval
        {
            get { return _impval; }
            set
            {
                if (_impval == value) return;
                _impval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("impval"));
            }
        }
        public string vendedor
        {
            get { return _vendedor; }
            set
            {
                if (_vendedor == value) return;
                _vendedor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vendedor"));
            }
        }
        public string comcl
        {
            get { return _comcl; }
            set
            {
                if (_comcl == value) return;
                _comcl = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comcl"));
            }
        }
        /// <summary>
        /// Input rate for comval. Calcula applies it to liquido after all deductions, and the
        /// result is never subtracted from liquido.
        /// </summary>
        public decimal comtx
        {
            get { return _comtx; }
            set
            {
                if (_comtx == value) return;
                _comtx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comtx"));
            }
        }
        public decimal comval
        {
            get { return _comval; }
            set
            {
                if (_comval == value) return;
                _comval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comval"));
            }
        }
        /// <summary>
        /// After Calcula, this holds iliquido minus desc1val, desc2val, desc3val, descvalor and
        /// descfval. It does not include impval or comval.
        /// </summary>
        public decimal liquido
        {
            get { return _liquido; }
            set
            {
                if (_liquido == value) return;
                _liquido = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("liquido"));
            }
        }
        /// <summary>
        /// Calcula writes this only when doctipo is "S" or "T", as quant * artpuc_. For any other
        /// doctipo the previous value stays, including a value left over from an earlier run with a
        /// different doctipo.
        /// </summary>
        public decimal custovenda
        {
            get { return _custovenda; }
            set
            {
                if (_custovenda == value) return;
                _custovenda = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("custovenda"));
            }
        }
        public string arms
        {
            get { return _arms; }
            set
            {
                if (_arms == value) return;
                _arms = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arms"));
            }
        }
        public string arme
        {
            get { return _arme; }
            set
            {
                if (_arme == value) return;
                _arme = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arme"));
            }
        }
        public short arttipo
        {
            get { return _arttipo; }
            set
            {
                if (_arttipo == value) return;
                _arttipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arttipo"));
            }
        }
        public string familia
        {
            get { return _familia; }
            set
            {
                if (_familia == value) return;
                _familia = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("familia"));
            }
        }
        public string edicao
        {
            get { return _edicao; }
            set
            {
                if (_edicao == value) return;
                _edicao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("edicao"));
            }
        }
        public DateTime? validade
        {
            get { return _validade; }
            set
            {
                if (_validade == value) return;
                _validade = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("validade"));
            }
        }
        /// <summary>
        /// Set by FillFromDocumento through GlobalHelper.toBool on the Documento's iva rather than
        /// by a direct copy.
        /// </summary>
        public bool imp
        {
            get { return _imp; }
            set
            {
                if (_imp == value) return;
                _imp = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("imp"));
            }
        }
        /// <summary>
        /// FillFromDocumento copies this from the Documento. FillFromArtigo can later force it to
        /// false, but never to true.
        /// </summary>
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
        public string sart
        {
            get { return _sart; }
            set
            {
                if (_sart == value) return;
                _sart = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sart"));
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
        public string arred
        {
            get { return _arred; }
            set
            {
                if (_arred == value) return;
                _arred = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arred"));
            }
        }
        public decimal var1val
        {
            get { return _var1val; }
            set
            {
                if (_var1val == value) return;
                _var1val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("var1val"));
            }
        }
        public decimal var2val
        {
            get { return _var2val; }
            set
            {
                if (_var2val == value) return;
                _var2val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("var2val"));
            }
        }
        public decimal var3val
        {
            get { return _var3val; }
            set
            {
                if (_var3val == value) return;
                _var3val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("var3val"));
            }
        }
        public string varcalc
        {
            get { return _varcalc; }
            set
            {
                if (_varcalc == value) return;
                _varcalc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("varcalc"));
            }
        }
        public decimal ftconv
        {
            get { return _ftconv; }
            set
            {
                if (_ftconv == value) return;
                _ftconv = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ftconv"));
            }
        }
        public string unimed
        {
            get { return _unimed; }
            set
            {
                if (_unimed == value) return;
                _unimed = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("unimed"));
            }
        }
        public int mesaid
        {
            get { return _mesaid; }
            set
            {
                if (_mesaid == value) return;
                _mesaid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("mesaid"));
            }
        }
        public int obra_id
        {
            get { return _obra_id; }
            set
            {
                if (_obra_id == value) return;
                _obra_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("obra_id"));
            }
        }
        public int seccao_id
        {
            get { return _seccao_id; }
            set
            {
                if (_seccao_id == value) return;
                _seccao_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("seccao_id"));
            }
        }
        public DateTime? docrefdt
        {
            get { return _docrefdt; }
            set
            {
                if (_docrefdt == value) return;
                _docrefdt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefdt"));
            }
        }
        public int docrefid
        {
            get { return _docrefid; }
            set
            {
                if (_docrefid == value) return;
                _docrefid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefid"));
            }
        }
        public string docref
        {
            get { return _docref; }
            set
            {
                if (_docref == value) return;
                _docref = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docref"));
            }
        }
        public string origem
        {
            get { return _origem; }
            set
            {
                if (_origem == value) return;
                _origem = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("origem"));
            }
        }
        public DateTime? atualizadodt
        {
            get { return _atualizadodt; }
            set
            {
                if (_atualizadodt == value) return;
                _atualizadodt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("atualizadodt"));
            }
        }
        public int integrado
        {
            get { return _integrado; }
            set
            {
                if (_integrado == value) return;
                _integrado = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("integrado"));
            }
        }
        public string situacao
        {
            get { return _situacao; }
            set
            {
                if (_situacao == value) return;
                _situacao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("situacao"));
            }
        }
        public DateTime? sitdt
        {
            get { return _sitdt; }
            set
            {
                if (_sitdt == value) return;
                _sitdt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sitdt"));
            }
        }
        public int sitid
        {
            get { return _sitid; }
            set
            {
                if (_sitid == value) return;
                _sitid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sitid"));
            }
        }
        public string sitmot
        {
            get { return _sitmot; }
            set
            {
                if (_sitmot == value) return;
                _sitmot = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sitmot"));
            }
        }
        public string situser
        {
            get { return _situser; }
            set
            {
                if (_situser == value) return;
                _situser = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("situser"));
            }
        }
        public string consol
        {
            get { return _consol; }
            set
            {
                if (_consol == value) return;
                _consol = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("consol"));
            }
        }
        public string moeda
        {
            get { return _moeda; }
            set
            {
                if (_moeda == value) return;
                _moeda = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("moeda"));
            }
        }
        public decimal moedacamb
        {
            get { return _moedacamb; }
            set
            {
                if (_moedacamb == value) return;
                _moedacamb = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("moedacamb"));
            }
        }
        public string docrefext
        {
            get { return _docrefext; }
            set
            {
                if (_docrefext == value) return;
                _docrefext = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefext"));
            }
        }
        public int docrefn
        {
            get { return _docrefn; }
            set
            {
                if (_docrefn == value) return;
                _docrefn = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefn"));
            }
        }
        public decimal desccltx
        {
            get { return _desccltx; }
            set
            {
                if (_desccltx == value) return;
                _desccltx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desccltx"));
            }
        }
        public decimal descclval
        {
            get { return _descclval; }
            set
            {
                if (_descclval == value) return;
                _descclval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descclval"));
            }
        }
        public string utilizador
        {
            get { return _utilizador; }
            set
            {
                if (_utilizador == value) return;
                _utilizador = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("utilizador"));
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// String fields start as "", so their getters return non-null until someone assigns null.
        /// Nullable dates start as null, and numeric and bool fields start at their zero defaults.
        /// </summary>
        protected int _movimento;
        protected DateTime _data = DateTime.Now;
        protected string _artigo = "";
        protected string _desig1 = "";
        protected string _desig2 = "";
        protected DateTime? _docdt;
        protected int _docid;
        protected string _doccod = "";
        protected string _docnum = "";
        protected string _docserie = "";
        protected string _docabrev = "";
        protected string _docdesig = "";
        protected string _doctipo = "";
        protected string _fornecedor = "";
        protected string _cliente = "";
        protected decimal _quant = 0.0M;
        protected decimal _prunit = 0.0M;
        protected decimal _iliquido = 0.0M;
        protected string _desccl = "";
        protected decimal _desc1tx = 0.0M;
        protected decimal _desc1val = 0.0M;
        protected decimal _desc2tx = 0.0M;
        protected decimal _desc2val = 0.0M;
        protected decimal _desc3tx = 0.0M;
        protected decimal _desc3val = 0.0M;
        protected decimal _descvalor = 0.0M;
        protected bool _descfin;
        protected decimal _descftx = 0.0M;
        protected decimal _descfval = 0.0M;
        protected string _impcl = "";
        protected decimal _imptx = 0.0M;
        protected decimal _impval = 0.0M;
        protected string _vendedor = "";
        protected string _comcl = "";
        protected decimal _comtx = 0.0M;
        protected decimal _comval = 0.0M;
        protected decimal _liquido = 0.0M;
        protected decimal _custovenda = 0.0M;
        protected string _arms = "";
        protected string _arme = "";
        protected short _arttipo;
        protected string _familia = "";
        protected string _edicao = "";
        protected DateTime? _validade;
        protected bool _imp;
        protected bool _art;
        protected bool _forn;
        protected bool _ven;
        protected bool _cli;
        protected string _sart = "";
        protected string _sfor = "";
        protected string _sven = "";
        protected string _scli = "";
        protected string _arred = "";
        protected decimal _var1val = 0.0M;
        protected decimal _var2val = 0.0M;
        protected decimal _var3val = 0.0M;
        protected string _varcalc = "";
        protected decimal _ftconv = 0.0M;
        protected string _unimed = "";
        protected int _mesaid;
        protected int _obra_id;
        protected int _seccao_id;
        protected DateTime? _docrefdt;
        protected int _docrefid;
        protected string _docref = "";
        protected string _origem = "";
        protected DateTime? _atualizadodt;
        protected int _integrado;
        protected string _situacao = "";
        protected DateTime? _sitdt;
        protected int _sitid;
        protected string _sitmot = "";
        protected string _situser = "";
        protected string _consol = "";
        protected string _moeda = "";
        protected decimal _moedacamb = 0.0M;
        protected string _docrefext = "";
        protected int _docrefn;
        protected decimal _desccltx = 0.0M;
        protected decimal _descclval = 0.0M;
        protected string _utilizador = "";
        #endregion

        /// <summary>
        /// Captured from the Artigo's puc by FillFromArtigo. It has no property, so it raises no
        /// notification and is not serialized; on a deserialized or fresh instance it is 0 until
        /// FillFromArtigo runs. In that state Calcula sets custovenda to 0 for doctipo "S" or "T".
        /// </summary>
        private decimal artpuc_ = 0.0M;

        /// <summary>
        /// Empty; every starting value comes from the field initializers above.
        /// </summary>
        public HistoricoStocks()
        {
        }

        /// <summary>
        /// Copies document-level settings into the line through the property setters, so listeners
        /// get one notification per field that actually changes. It unconditionally overwrites art,
        /// so calling it after FillFromArtigo would undo the stomov check there.
        /// </summary>
        public void FillFromDocumento(Documento _doc)
        {
            this.doccod = _doc.codigo;
            this.docserie = _doc.serie;
            this.docabrev = _doc.abrev;
            this.docdesig = _doc.desig;
            this.doctipo = _doc.tipo;
            this.descfin = _doc.financeiro;
            // The Documento's iva is converted through GlobalHelper.toBool instead of being
            // assigned directly.
            this.imp = GlobalHelper.toBool(_doc.iva);
            this.art = _doc.art;
            this.forn = _doc.forn;
            this.ven = _doc.ven;
            this.cli = _doc.cli;
            this.sart = _doc.sart;
            this.sfor = _doc.sfor;
            this.sven = _doc.sven;
            this.scli = _doc.scli;
            this.arred = _doc.arredonda;
        }

        /// <summary>
        /// Copies item data into the line. Because the null check runs before any assignment, a
        /// failed call leaves every property untouched.
        /// </summary>
        public void FillFromArtigo(Artigo _artigo)
        {
            if (_artigo == null)
                throw new Exception("Artigo inválido ou inexistente.");

            this.artigo = _artigo.artigo;
            // The price always comes from pv1, replacing any prunit set earlier.
            this.prunit = _artigo.pv1;
            this.desig1 = _artigo.desig1;
            this.desig2 = _artigo.desig2;
            this.arttipo = _artigo.tipo_id;
            this.familia = _artigo.familia;
            this.varcalc = _artigo.formula;
            this.ftconv = _artigo.ftconv;
            this.unimed = _artigo.unimed;
            // Written straight to the field, bypassing any setter, so nothing is notified. Calcula
            // reads this value later for custovenda.
            artpuc_ = _artigo.puc;
            // An stomov of 0 or below clears art. An stomov of 1 or more leaves art as the
            // Documento set it.
            if (_artigo.stomov < 1)
                this.art = false;
        }

        /// <summary>
        /// Recomputes the line's amounts from quant, prunit, the rates, descvalor and the given
        /// ClasseImposto. It starts from iliquido and resets liquido each run, so calling it twice
        /// with the same inputs does not compound the deductions.
        /// </summary>
        public void Calcula(ClasseImposto _imposto)
        {
            // The IsNew check throws before any property is written, so a rejected call leaves the
            // previous results in place.
            if (_imposto.IsNew)
                throw new Exception("Classe de imposto inválida ou inexistente.");

            // Example: quant 3 and artpuc_ 1.5 give custovenda 4.5.
            if (doctipo == "S" || doctipo == "T")
                this.custovenda = (this.quant * artpuc_);

            // Example: quant 4 and prunit 2.50 give iliquido 10.00. Decimal multiplication throws
            // OverflowException rather than wrapping if the product exceeds the decimal range.
            this.iliquido = (this.quant * this.prunit);
            // Resetting liquido to iliquido here is what makes the method repeatable. Without it,
            // each run would deduct from the previous run's result.
            this.liquido = this.iliquido;

            // Each percentage is taken on the running liquido, not on iliquido, so the deductions
            // compound. For example, if desc1val comes back as 2 on 20, desc2 is then computed on
            // 18. The 4 passed to GlobalHelper.getPercentageValue is the same for every amount in
            // this method.
            this.desc1val = GlobalHelper.getPercentageValue(this.liquido, this.desc1tx, 4);
            this.liquido = this.liquido - this.desc1val;

            this.desc2val = GlobalHelper.getPercentageValue(this.liquido, this.desc2tx, 4);
            this.liquido = this.liquido - this.desc2val;

            this.desc3val = GlobalHelper.getPercentageValue(this.liquido, this.desc3tx, 4);
            this.liquido = this.liquido - this.desc3val;

            // descvalor comes off after the percentage deductions, so it does not reduce their
            // base, but it does reduce the base for descftx.
            this.liquido = this.liquido - this.descvalor;

            // The final percentage is taken on the amount left after descvalor.
            this.descfval = GlobalHelper.getPercentageValue(this.liquido, this.descftx, 4);
            this.liquido = this.liquido - this.descfval;

            // comval is computed on the fully reduced liquido but is not subtracted from it.
            this.comval = GlobalHelper.getPercentageValue(this.liquido, this.comtx, 4);

            // impcl and imptx are overwritten from the ClasseImposto on every run, so any imptx
            // assigned beforehand is discarded.
            this.impcl = _imposto.impcl;
            this.imptx = _imposto.taxa;
            // impval uses the same final liquido as comval. liquido itself stays the amount before
            // impval.
            this.impval = GlobalHelper.getPercentageValue(this.liquido, this.imptx, 4);
        }
    }
}
