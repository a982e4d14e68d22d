/*
 * Holds the data of one ContaCorrenteMovimento record as change-notifying properties that can be
 * serialized to XML. Each protected field stores a value. The matching public property returns
 * that field. Its setter returns early when the new value equals the stored one; otherwise it
 * stores the value and passes a PropertyChangedEventArgs with the property's name to the inherited
 * OnPropertyChanged. Three read-only properties build identifiers through
 * DocumentoIdAT.DocumentoIdFull from docserie, docnum and one of doccod, docabrev or docdesig.
 * ValorPendente is derived from four amount fields. No member depends on another being called
 * first.
 */
using System;
using System.Xml.Serialization;

namespace selneRix.Models
{
    /// <summary>
    /// The root element name is fixed here, so renaming the class does not change it. XmlSerializer
    /// writes each public read/write property as an element named exactly like the property, so
    /// renaming a property changes the XML shape. The get-only computed properties below are not
    /// written.
    /// </summary>
    [XmlRoot("ContaCorrenteMovimento")]
    public class ContaCorrenteMovimento : symeNex.Models.BaseClass
    {
        /// <summary>
        /// Code that writes a protected field directly, for example in a subclass, skips both the
        /// equality check and the change notification.
        /// </summary>
        protected int _movimento;
        /// <summary>
        /// Each instance starts with its construction time in local time. Deserialized XML that
        /// lacks a data element therefore keeps the load time, not DateTime.MinValue.
        /// </summary>
        protected DateTime _data = DateTime.Now;
        /// <summary>
        /// String fields start as empty strings, so their getters return "" rather than null until
        /// a setter assigns null.
        /// </summary>
        protected String _origem = "";
        protected String _movtipo = "";
        protected String _movdesig = "";
        /// <summary>
        /// The three nullable dates (docdata, vencdt, docrefdt) are the only fields that start
        /// without a value.
        /// </summary>
        protected Nullable<DateTime> _docdata;
        protected Nullable<DateTime> _vencdt;
        protected int _docid;
        protected string _doccod = "";
        protected string _docserie = "";
        protected int _docnum;
        protected string _docabrev = "";
        protected string _docdesig = "";
        protected short _emitido;
        protected string _radical = "";
        protected string _entidade = "";
        protected string _vendedor = "";
        protected byte _tipo;
        protected int _caixa;
        protected int _cxsessao_id;
        /// <summary>
        /// Starts at 1, not 0, as does _sinal.
        /// </summary>
        protected short _cxsinal = 1;
        protected int _cxmov_id;
        protected int _turnoid;
        protected short _sinal = 1;
        /// <summary>
        /// The amount fields start at 0.0m. Because decimal == ignores scale, later assigning 0m
        /// counts as no change and raises nothing.
        /// </summary>
        protected decimal _docvalor = 0.0m;
        protected decimal _descval = 0.0m;
        protected decimal _liqval = 0.0m;
        protected decimal _ivaval = 0.0m;
        protected decimal _liqirsval = 0.0m;
        protected int _autoliquida;
        protected decimal _irsval = 0.0m;
        protected byte _autofatura;
        protected bool _integ;
        protected decimal _irsvalliqd = 0.0m;
        protected decimal _valor = 0.0m;
        protected decimal _desconto = 0.0m;
        protected decimal _valorliqd = 0.0m;
        protected Nullable<DateTime> _docrefdt;
        protected int _docrefid;
        protected string _docref = "";
        /// <summary>
        /// A new instance starts in situacao "N", with sitdt set to its construction time.
        /// </summary>
        protected string _situacao = "N";
        protected DateTime _sitdt = DateTime.Now;
        protected string _sitmot = "";
        protected string _situser = "";
        protected string _observ = "";
        protected string _consol = "";

        /// <summary>
        /// Recomputed on every read from doccod, docserie and docnum, and backed by no field. The
        /// doccod, docserie and docnum setters raise only their own names, so nothing announces
        /// that DocIdFull changed.
        /// </summary>
        public string DocIdFull 
        { 
            get 
            {
                return symeNex.Models.DocumentoIdAT.DocumentoIdFull(this.doccod, this.docserie, this.docnum);
            } 
        }

        /// <summary>
        /// Same as DocIdFull, but docabrev takes the place of doccod. It also gets no change
        /// notification of its own.
        /// </summary>
        public string DocIdFullWithAbrev
        {
            get
            {
                return symeNex.Models.DocumentoIdAT.DocumentoIdFull(this.docabrev, this.docserie, this.docnum);
            }
        }

        /// <summary>
        /// Same as DocIdFull, but docdesig takes the place of doccod.
        /// </summary>
        public string DocIdFullWithDesig
        {
            get
            {
                return symeNex.Models.DocumentoIdAT.DocumentoIdFull(this.docdesig, this.docserie, this.docnum);
            }
        }

        /// <summary>
        /// Example: valor 100, valorliqd 60, irsval 5 and desconto 10 give 100 − (60 + 5 + 10) =
        /// 25. The result goes negative when the three subtracted values add up to more than valor.
        /// irsvalliqd is not part of the sum.
        /// </summary>
        public decimal ValorPendente
        {
            get
            {
                return this.valor - (this.valorliqd + this.irsval + this.desconto);
            }
        }

        public int movimento
        {
            get {return _movimento; }
            // Returning early on an equal value means re-assigning the same value raises no event.
            // The string passed to PropertyChangedEventArgs must match the property name for
            // listeners to match it, so it has to be edited along with any rename.
            set
            {
                if (_movimento == value)
                    return;

                _movimento = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("movimento"));
            }

        }

        public DateTime data
        {
            get { return _data; }
            // DateTime == compares ticks only. Assigning the same instant with a different Kind
            // counts as equal, so the old Kind stays stored and no event is raised.
            set
            {
                if (_data == value)
                    return;

                _data = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("data"));
            }

        }

        public String origem
        {
            get { return _origem; }
            // String == compares values ordinally. A change in letter case counts as a change, and
            // assigning null over "" stores null and raises the event.
            set
            {
                if (_origem == value)
                    return;

                _origem = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("origem"));
            }

        }

        public String movtipo
        {
            get { return _movtipo; }
            set
            {
                if (_movtipo == value)
                    return;

                _movtipo = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("movtipo"));
            }

        }

        public String movdesig
        {
            get { return _movdesig; }
            set
            {
                if (_movdesig == value)
                    return;

                _movdesig = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("movdesig"));
            }

        }

        public Nullable<DateTime> docdata
        {
            get { return _docdata; }
            // Nullable == is lifted: two nulls are equal, while null against any date is unequal.
            // So clearing a set date, or setting a cleared one, always notifies.
            set
            {
                if (_docdata == value)
                    return;

                _docdata = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docdata"));
            }

        }

        public Nullable<DateTime> vencdt
        {
            get { return _vencdt; }
            set
            {
                if (_vencdt == value)
                    return;

                _vencdt = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vencdt"));
            }

        }

        public int docid
        {
            get { return _docid; }
            set
            {
                if (_docid == value)
                    return;

                _docid = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docid"));
            }

        }

        public String doccod
        {
            get { return _doccod; }
            set
            {
                if (_doccod == value)
                    return;

                _doccod = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("doccod"));
            }

        }

        public String docserie
        {
            get { return _docserie; }
            set
            {
                if (_docserie == value)
                    return;

                _docserie = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docserie"));
            }

        }

        public int docnum
        {
            get { return _docnum; }
            set
            {
                if (_docnum == value)
                    return;

                _docnum = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docnum"));
            }

        }

        public String docabrev
        {
            get { return _docabrev; }
            set
            {
                if (_docabrev == value)
                    return;

                _docabrev = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docabrev"));
            }

        }

        public String docdesig
        {
            get { return _docdesig; }
            set
            {
                if (_docdesig == value)
                    return;

                _docdesig = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docdesig"));
            }

        }

        public short emitido
        {
            get { return _emitido; }
            set
            {
                if (_emitido == value)
                    return;

                _emitido = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("emitido"));
            }

        }

        public String radical
        {
            get { return _radical; }
            set
            {
                if (_radical == value)
                    return;

                _radical = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("radical"));
            }

        }

        public String entidade
        {
            get { return _entidade; }
            set
            {
                if (_entidade == value)
                    return;

                _entidade = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entidade"));
            }

        }

        public String vendedor
        {
            get { return _vendedor; }
            set
            {
                if (_vendedor == value)
                    return;

                _vendedor = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vendedor"));
            }

        }

        /// <summary>
        /// A byte, so only 0 to 255 can be stored. Callers holding an int need an explicit cast,
        /// and an unchecked cast wraps out-of-range values.
        /// </summary>
        public byte tipo
        {
            get { return _tipo; }
            set
            {
                if (_tipo == value)
                    return;

                _tipo = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tipo"));
            }

        }

        public int caixa
        {
            get { return _caixa; }
            set
            {
                if (_caixa == value)
                    return;

                _caixa = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("caixa"));
            }

        }

        public int cxsessao_id
        {
            get { return _cxsessao_id; }
            set
            {
                if (_cxsessao_id == value)
                    return;

                _cxsessao_id = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cxsessao_id"));
            }

        }

        public short cxsinal
        {
            get { return _cxsinal; }
            // Defaults to 1 through _cxsinal. The equality check means setting 1 on a new instance
            // raises nothing.
            set
            {
                if (_cxsinal == value)
                    return;

                _cxsinal = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cxsinal"));
            }

        }

        public int cxmov_id
        {
            get { return _cxmov_id; }
            set
            {
                if (_cxmov_id == value)
                    return;

                _cxmov_id = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cxmov_id"));
            }

        }

        public int turnoid
        {
            get { return _turnoid; }
            set
            {
                if (_turnoid == value)
                    return;

                _turnoid = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("turnoid"));
            }

        }

        public int autoliquida
        {
            get { return _autoliquida; }
            set
            {
                if (_autoliquida == value)
                    return;

                _autoliquida = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("autoliquida"));
            }

        }

        public byte autofatura
        {
            get { return _autofatura; }
            set
            {
                if (_autofatura == value)
                    return;

                _autofatura = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("autofatura"));
            }

        }

        public bool integ
        {
            get { return _integ; }
            set
            {
                if (_integ == value)
                    return;

                _integ = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("integ"));
            }

        }

        public short sinal
        {
            get { return _sinal; }
            set
            {
                if (_sinal == value)
                    return;

                _sinal = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sinal"));
            }

        }

        public decimal docvalor
        {
            get { return _docvalor; }
            set
            {
                if (_docvalor == value)
                    return;

                _docvalor = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docvalor"));
            }

        }

        public decimal descval
        {
            get { return _descval; }
            set
            {
                if (_descval == value)
                    return;

                _descval = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descval"));
            }

        }

        public decimal liqval
        {
            get { return _liqval; }
            set
            {
                if (_liqval == value)
                    return;

                _liqval = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("liqval"));
            }

        }

        public decimal ivaval
        {
            get { return _ivaval; }
            set
            {
                if (_ivaval == value)
                    return;

                _ivaval = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivaval"));
            }

        }

        public decimal liqirsval
        {
            get { return _liqirsval; }
            set
            {
                if (_liqirsval == value)
                    return;

                _liqirsval = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("liqirsval"));
            }

        }

        public decimal irsval
        {
            get { return _irsval; }
            set
            {
                if (_irsval == value)
                    return;

                _irsval = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irsval"));
            }

        }

        public decimal irsvalliqd
        {
            get { return _irsvalliqd; }
            set
            {
                if (_irsvalliqd == value)
                    return;

                _irsvalliqd = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irsvalliqd"));
            }

        }

        public decimal valor
        {
            get { return _valor; }
            set
            {
                if (_valor == value)
                    return;

                _valor = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("valor"));
            }

        }

        public decimal desconto
        {
            get { return _desconto; }
            set
            {
                if (_desconto == value)
                    return;

                _desconto = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desconto"));
            }

        }

        public decimal valorliqd
        {
            get { return _valorliqd; }
            set
            {
                if (_valorliqd == value)
                    return;

                _valorliqd = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("valorliqd"));
            }

        }

        public Nullable<DateTime> docrefdt
        {
            get { return _docrefdt; }
            set
            {
                if (_docrefdt == value)
                    return;

                _docrefdt = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefdt"));
            }

        }

        public int docrefid
        {
            get { return _docrefid; }
            set
            {
                if (_docrefid == value)
                    return;

                _docrefid = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefid"));
            }

        }

        public String docref
        {
            get { return _docref; }
            set
            {
                if (_docref == value)
                    return;

                _docref = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docref"));
            }

        }

        public String situacao
        {
            get { return _situacao; }
            set
            {
                if (_situacao == value)
                    return;

                _situacao = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("situacao"));
            }

        }

        public DateTime sitdt
        {
            get { return _sitdt; }
            set
            {
                if (_sitdt == value)
                    return;

                _sitdt = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sitdt"));
            }

        }

        public String sitmot
        {
            get { return _sitmot; }
            set
            {
                if (_sitmot == value)
                    return;

                _sitmot = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("sitmot"));
            }

        }

        public String situser
        {
            get { return _situser; }
            set
            {
                if (_situser == value)
                    return;

                _situser = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("situser"));
            }

        }

        public String observ
        {
            get { return _observ; }
            set
            {
                if (_observ == value)
                    return;

                _observ = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("observ"));
            }

        }

        public String consol
        {
            get { return _consol; }
            set
            {
                if (_consol == value)
                    return;

                _consol = value;
                this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("consol"));
            }

        }

    }
}
