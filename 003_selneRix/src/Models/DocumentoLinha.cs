/*
 * Holds one document line, DocumentoLinha, with its quantities, prices, discount rates, derived
 * amounts and reference data, plus an Endereco record, both built on BaseClass change
 * notification. A line is created empty, with a working date, or by copying a DocLinha. Callers
 * then choose a price with SetPV, set or add quantity with SetQuantidade, and fill in rates before
 * calling Calcula. Calcula reads quant, preco, the rates and the fixed deductions and overwrites
 * desc1val through desc3val, iliquido, liquido, ivaval, irsval and comval. Changing an input does
 * not trigger Calcula, so the derived amounts stay as they were until it runs again. The string
 * indexer checks artigo according to linhatipo.
 */
using System;
using System.Xml.Serialization;

using symeNex.Enumerators;
using symeNex.Models;
using symeNex.Interfaces;
using symeNex.Helpers;

namespace selneRix.Models
{
    /// <summary>
    /// Each public setter writes its backing field and then calls OnPropertyChanged with the
    /// property's own name. Only data, quant, ivasituacao, ivacl and ivaimotivo return early when
    /// the new value equals the stored one. Every other setter raises a notification even when the
    /// value it is given is unchanged.
    /// </summary>
    public class DocumentoLinha : BaseClass
    {
        #region private properties
        private int _id;
        /// <summary>
        /// _data is set to DateTime.Now when the object is created, so a line from the
        /// parameterless constructor carries its construction time until data is assigned.
        /// </summary>
        private DateTime _data = DateTime.Now;
        private int _docid;
        private int _linha;
        /// <summary>
        /// _linhatipo stays empty for article lines and holds "C" for the other kind, as the
        /// DocLinha constructor maps it; the indexer skips the artigo check only when it is "C".
        /// </summary>
        private string _linhatipo = "";
        private string _artigo = "";
        private string _desig1 = "";
        private string _desig2 = "";
        private decimal _quant = 0.0M;
        private decimal _preco = 0.0M;
        private decimal _iliquido = 0.0M;
        private string _desccl = "";
        private decimal _desccltx = 0.0M;
        private decimal _descclval = 0.0M;
        private decimal _desc1tx = 0.0M;
        private decimal _desc1val = 0.0M;
        private decimal _desc2tx = 0.0M;
        private decimal _desc2val = 0.0M;
        private decimal _desc3tx = 0.0M;
        private decimal _desc3val = 0.0M;
        /// <summary>
        /// _descvalor, _descfval and _arredval are amounts, not rates: Calcula subtracts them
        /// directly after the three percentage discounts.
        /// </summary>
        private decimal _descvalor = 0.0M;
        private decimal _descfval = 0.0M;
        private decimal _arredval = 0.0M;
        /// <summary>
        /// _liquido is written by Calcula and read by Total, totallinha and the irsval and comval
        /// steps of Calcula.
        /// </summary>
        private decimal _liquido = 0.0M;
        /// <summary>
        /// _ivasituacao is stored as a short and converted to IvaSituacao only inside the
        /// parameterless Calcula. Because it is protected, derived classes can write it directly,
        /// which bypasses the setter and its notification.
        /// </summary>
        protected short _ivasituacao = 0;
        private string _ivacl = "";
        private decimal _ivatx = 0.0M;
        private decimal _ivaval = 0.0M;
        protected string _ivaimotivo = "";
        private decimal _irstx = 0.0M;
        private decimal _irsval = 0.0M;
        private string _vendedor = "";
        private string _comcl = "";
        private decimal _comtx = 0.0M;
        private decimal _comval = 0.0M;
        private string _unimed = "";
        private decimal _ftconv = 0.0M;
        private decimal _var1val = 0.0M;
        private decimal _var2val = 0.0M;
        private decimal _var3val = 0.0M;
        private string _varcalc = "";
        private string _ofertarazao = "";
        private decimal _custovenda = 0.0M;
        /// <summary>
        /// These nullable dates start at DateTime.MinValue rather than null, so code testing for an
        /// unset date has to compare with MinValue as well as with null.
        /// </summary>
        private DateTime? _pedidodt = DateTime.MinValue;
        private decimal _pedidoqt = 0.0M;
        private DateTime? _entregadt = DateTime.MinValue;
        private decimal _entregaqt = 0.0M;
        private DateTime? _faturadadt = DateTime.MinValue;
        private decimal _faturadaqt = 0.0M;
        private string _arme = "";
        private string _arms = "";
        private int _seccao_id = 0;
        private int _mesa_id = 0;
        private int _mesaconta = 0;
        private int _obra_id = 0;
        private DateTime? _docrefdt = DateTime.MinValue;
        private int _docrefid = 0;
        private int _docreflin = 0;
        private string _docref = "";
        private string _docrefob = "";
        /// <summary>
        /// _arttipo starts as new ArtigoTipo() instead of being left null.
        /// </summary>
        private ArtigoTipo _arttipo = new ArtigoTipo();
        private string _familia = "";
        private string _edicao = "";
        private DateTime? _validade = DateTime.MinValue;
        private string _fornecedor = "";
        private string _cliente = "";
        private string _cliobserv = "";
        private string _utilizador = "";
        #endregion

        #region public properties
        /// <summary>
        /// Validates one property by name, and only "artigo" is checked. The check fails when
        /// artigo is null, empty or whitespace on any line whose linhatipo is not "C", and the
        /// result of AddError is returned. On success ClearError drops any earlier error for
        /// artigo. Any other name, and a null name, yields an empty string without touching the
        /// error state.
        /// </summary>
        [XmlIgnore]
        public override string this[string propertyName]
        {
            get
            {
                if(propertyName != null)
                {
                    if (propertyName == "artigo")
                    {
                        // Example: with artigo "  " and linhatipo "" the check fails. With the
                        // same artigo and linhatipo "C" it passes and the error for artigo is
                        // cleared.
                        if (String.IsNullOrWhiteSpace(artigo) && linhatipo != "C")
                        {
                            return AddError(propertyName, "Codigo de artigo nulo ou inválido");
                        }
                        ClearError(propertyName);
                    }
                }
                return String.Empty;
            }
        }
        /// <summary>
        /// Total and totallinha return the same sum of liquido and ivaval. Neither recalculates
        /// anything, so both reflect the last Calcula or the last direct assignment.
        /// </summary>
        public decimal Total
        {
            get { return liquido + ivaval; }
        }
        public int id
        {
            get { return _id; }
            // No equality guard here, so assigning the same id still raises a notification.
            set
            {
                _id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id"));
            }
        }
        public DateTime data
        {
            get
            {
                return _data;
            }
            set
            {
                // Because of this guard, assigning the date already stored raises no notification.
                if (_data == value)
                {
                    return;
                }
                _data = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("data"));
            }
        }
        public int docid
        {
            get { return _docid; }
            set
            {
                _docid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docid"));
            }
        }
        public int linha
        {
            get { return _linha; }
            set
            {
                _linha = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("linha"));
            }
        }
        public string linhatipo
        {
            get { return _linhatipo; }
            set
            {
                _linhatipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("linhatipo"));
            }
        }
        public string artigo
        {
            get { return _artigo; }
            // The setter does no validation of its own; the rule for artigo lives in the indexer.
            set
            {
                _artigo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("artigo"));
            }
        }
        public string desig1
        {
            get { return _desig1; }
            set
            {
                _desig1 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desig1"));
            }
        }
        public string desig2
        {
            get { return _desig2; }
            set
            {
                _desig2 = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desig2"));
            }
        }
        public decimal quant
        {
            get
            {
                return _quant;
            }
            set
            {
                // SetQuantidade relies on this guard: a call that leaves quant at its current
                // value raises no change notification.
                if (_quant == value)
                {
                    return;
                }
                _quant = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("quant"));
            }
        }
        /// <summary>
        /// preco is normally chosen through SetPV. Changing it does not rerun Calcula, so the
        /// derived amounts keep their old values until Calcula is called.
        /// </summary>
        public decimal preco
        {
            get { return _preco; }
            set
            {
                _preco = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("preco"));
            }
        }
        /// <summary>
        /// Calcula writes iliquido as the amount left after every discount and arredval, before the
        /// ivasituacao branch splits it.
        /// </summary>
        public decimal iliquido
        {
            get { return _iliquido; }
            set
            {
                _iliquido = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("iliquido"));
            }
        }
        public string desccl
        {
            get { return _desccl; }
            set
            {
                _desccl = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desccl"));
            }
        }
        public decimal desccltx
        {
            get { return _desccltx; }
            set
            {
                _desccltx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desccltx"));
            }
        }
        public decimal descclval
        {
            get { return _descclval; }
            set
            {
                _descclval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descclval"));
            }
        }
        /// <summary>
        /// desc1tx, desc2tx and desc3tx are the rates that Calcula applies in sequence. desc1val
        /// through desc3val are overwritten by Calcula, so a value set on them directly lasts only
        /// until the next Calcula.
        /// </summary>
        public decimal desc1tx
        {
            get { return _desc1tx; }
            set
            {
                _desc1tx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc1tx"));
            }
        }
        public decimal desc1val
        {
            get { return _desc1val; }
            set
            {
                _desc1val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc1val"));
            }
        }
        public decimal desc2tx
        {
            get { return _desc2tx; }
            set
            {
                _desc2tx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc2tx"));
            }
        }
        public decimal desc2val
        {
            get { return _desc2val; }
            set
            {
                _desc2val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc2val"));
            }
        }
        public decimal desc3tx
        {
            get { return _desc3tx; }
            set
            {
                _desc3tx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc3tx"));
            }
        }
        public decimal desc3val
        {
            get { return _desc3val; }
            set
            {
                _desc3val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("desc3val"));
            }
        }
        public decimal descvalor
        {
            get { return _descvalor; }
            set
            {
                _descvalor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descvalor"));
            }
        }
        public decimal descfval
        {
            get { return _descfval; }
            set
            {
                _descfval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descfval"));
            }
        }
        public decimal arredval
        {
            get { return _arredval; }
            set
            {
                _arredval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arredval"));
            }
        }
        public decimal liquido
        {
            get { return _liquido; }
            set
            {
                _liquido = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("liquido"));
            }
        }
        /// <summary>
        /// The parameterless Calcula converts this short with toEnum, passing IvaSituacao.Exclusive
        /// as its argument.
        /// </summary>
        public short ivasituacao
        {
            get { return _ivasituacao; }
            set
            {
                if (_ivasituacao == value)
                {
                    return;
                }
                _ivasituacao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivasituacao"));
            }
        }
        public string ivacl
        {
            get { return _ivacl; }
            set
            {
                // Assigning the same ivacl again raises no notification.
                if (_ivacl == value)
                {
                    return;
                }
                _ivacl = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivacl"));
            }
        }
        /// <summary>
        /// Calcula reads ivatx only in the Inclusive and Exclusive branches. In any other situation
        /// it is ignored and ivaval becomes 0.
        /// </summary>
        public decimal ivatx
        {
            get { return _ivatx; }
            set
            {
                _ivatx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivatx"));
            }
        }
        /// <summary>
        /// Calcula overwrites ivaval. In the Inclusive branch it is the remainder valor minus
        /// liquido, so liquido plus ivaval equals iliquido exactly.
        /// </summary>
        public decimal ivaval
        {
            get { return _ivaval; }
            set
            {
                _ivaval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivaval"));
            }
        }
        public string ivaimotivo
        {
            get { return _ivaimotivo; }
            set
            {
                if (_ivaimotivo == value)
                {
                    return;
                }
                _ivaimotivo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ivaimotivo"));
            }
        }
        /// <summary>
        /// Reads the backing fields directly and always gives the same result as Total.
        /// </summary>
        public decimal totallinha
        {
            get { return (_liquido + _ivaval); }
        }
        /// <summary>
        /// When irstx is 0, Calcula sets irsval to 0 instead of calling getPercentageValue.
        /// </summary>
        public decimal irstx
        {
            get { return _irstx; }
            set
            {
                _irstx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irstx"));
            }
        }
        public decimal irsval
        {
            get { return _irsval; }
            set
            {
                _irsval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("irsval"));
            }
        }
        public string vendedor
        {
            get { return _vendedor; }
            set
            {
                _vendedor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vendedor"));
            }
        }
        public string comcl
        {
            get { return _comcl; }
            set
            {
                _comcl = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comcl"));
            }
        }
        /// <summary>
        /// Calcula recomputes comval from liquido and comtx on every call, including when comtx is
        /// 0.
        /// </summary>
        public decimal comtx
        {
            get { return _comtx; }
            set
            {
                _comtx = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comtx"));
            }
        }
        public decimal comval
        {
            get { return _comval; }
            set
            {
                _comval = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comval"));
            }
        }
        public string unimed
        {
            get { return _unimed; }
            set
            {
                _unimed = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("unimed"));
            }
        }
        public decimal ftconv
        {
            get { return _ftconv; }
            set
            {
                _ftconv = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ftconv"));
            }
        }
        public decimal var1val
        {
            get { return _var1val; }
            set
            {
                _var1val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("var1val"));
            }
        }
        public decimal var2val
        {
            get { return _var2val; }
            set
            {
                _var2val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("var2val"));
            }
        }
        public decimal var3val
        {
            get { return _var3val; }
            set
            {
                _var3val = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("var3val"));
            }
        }
        public string varcalc
        {
            get { return _varcalc; }
            set
            {
                _varcalc = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("varcalc"));
            }
        }
        public string ofertarazao
        {
            get { return _ofertarazao; }
            set
            {
                _ofertarazao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ofertarazao"));
            }
        }
        public decimal custovenda
        {
            get { return _custovenda; }
            set
            {
                _custovenda = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("custovenda"));
            }
        }
        public DateTime? pedidodt
        {
            get { return _pedidodt; }
            set
            {
                _pedidodt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("pedidodt"));
            }
        }
        public decimal pedidoqt
        {
            get { return _pedidoqt; }
            set
            {
                _pedidoqt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("pedidoqt"));
            }
        }
        public DateTime? entregadt
        {
            get { return _entregadt; }
            set
            {
                _entregadt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entregadt"));
            }
        }
        public decimal entregaqt
        {
            get { return _entregaqt; }
            set
            {
                _entregaqt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entregaqt"));
            }
        }
        public DateTime? faturadadt
        {
            get { return _faturadadt; }
            set
            {
                _faturadadt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("faturadadt"));
            }
        }
        public decimal faturadaqt
        {
            get { return _faturadaqt; }
            set
            {
                _faturadaqt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("faturadaqt"));
            }
        }
        public string arme
        {
            get { return _arme; }
            set
            {
                _arme = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arme"));
            }
        }
        public string arms
        {
            get { return _arms; }
            set
            {
                _arms = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arms"));
            }
        }
        /// <summary>
        /// The DocLinha constructor fills this from doclin_.seccao.id, not from a plain id field.
        /// </summary>
        public int seccao_id
        {
            get { return _seccao_id; }
            set
            {
                _seccao_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("seccao_id"));
            }
        }
        public int mesa_id
        {
            get { return _mesa_id; }
            set
            {
                _mesa_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("mesa_id"));
            }
        }
        public int mesaconta
        {
            get { return _mesaconta; }
            set
            {
                _mesaconta = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("mesaconta"));
            }
        }
        public int obra_id
        {
            get { return _obra_id; }
            set
            {
                _obra_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("obra_id"));
            }
        }
        public DateTime? docrefdt
        {
            get { return _docrefdt; }
            set
            {
                _docrefdt = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefdt"));
            }
        }
        /// <summary>
        /// The DocLinha constructor copies this from doclin_.docref_id, whose name differs from
        /// this property's.
        /// </summary>
        public int docrefid
        {
            get { return _docrefid; }
            set
            {
                _docrefid = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefid"));
            }
        }
        public int docreflin
        {
            get { return _docreflin; }
            set
            {
                _docreflin = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docreflin"));
            }
        }
        public string docref
        {
            get { return _docref; }
            set
            {
                _docref = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docref"));
            }
        }
        public string docrefob
        {
            get { return _docrefob; }
            set
            {
                _docrefob = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("docrefob"));
            }
        }
        public ArtigoTipo arttipo
        {
            get { return _arttipo; }
            set
            {
                _arttipo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("arttipo"));
            }
        }
        public string familia
        {
            get { return _familia; }
            set
            {
                _familia = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("familia"));
            }
        }
        public string edicao
        {
            get { return _edicao; }
            set
            {
                _edicao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("edicao"));
            }
        }
        public DateTime? validade
        {
            get { return _validade; }
            set
            {
                _validade = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("validade"));
            }
        }
        public string fornecedor
        {
            get { return _fornecedor; }
            set
            {
                _fornecedor = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("fornecedor"));
            }
        }
        public string cliente
        {
            get { return _cliente; }
            set
            {
                _cliente = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cliente"));
            }
        }
        public string cliobserv
        {
            get { return _cliobserv; }
            set
            {
                _cliobserv = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cliobserv"));
            }
        }
        public string utilizador
        {
            get { return _utilizador; }
            set
            {
                _utilizador = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("utilizador"));
            }
        }
        #endregion

        /// <summary>
        /// Inicia dados de uma nova linha
        /// </summary>
        public DocumentoLinha() { }
        /// <summary>
        /// The parameterless constructor runs first, so all field defaults apply before data is
        /// replaced. The data setter raises a notification only if the given date differs from the
        /// DateTime.Now taken at construction.
        /// </summary>
        public DocumentoLinha(DateTime datatrabalho_) : this()
        {
            data = datatrabalho_;
        }
        /// <summary>
        /// Copies a DocLinha field by field through the public setters, so each assignment raises
        /// its own change notification. id, docid, data and ivasituacao are not assigned here and
        /// keep their field defaults. Amounts are copied as stored and nothing is recalculated, so
        /// call Calcula afterwards if the derived amounts must follow the copied rates.
        /// </summary>
        public DocumentoLinha(DocLinha doclin_)
        {
            // A null source is rejected with a plain Exception before any property is assigned.
            if (doclin_ == null)
            {
                throw new Exception("Linha documento nula ou inválida");
            }
            linha = doclin_.linha;
            // Only DocumentoLinhaTipo.Artigo maps to an empty linhatipo. Every other value becomes
            // "C", which exempts the line from the artigo validation in the indexer.
            linhatipo = (doclin_.linhatipo == DocumentoLinhaTipo.Artigo ? "" : "C");
            // Trim is called on artigo, desig1, desig2, unimed, ofertarazao, docref, docrefob,
            // familia, edicao and cliobserv. Each of those must be non-null in the source, or a
            // NullReferenceException stops the copy partway through with some properties already
            // assigned.
            artigo = doclin_.artigo.Trim();
            desig1 = doclin_.desig1.Trim();
            desig2 = doclin_.desig2.Trim();
            quant = doclin_.quant;
            preco = doclin_.preco;
            iliquido = doclin_.iliquido;
            desccl = doclin_.desccl;
            desccltx = doclin_.desccltx;
            descclval = doclin_.descclval;
            desc1tx = doclin_.desc1tx;
            desc1val = doclin_.desc1val;
            desc2tx = doclin_.desc2tx;
            desc2val = doclin_.desc2val;
            desc3tx = doclin_.desc3tx;
            desc3val = doclin_.desc3val;
            descvalor = doclin_.descvalor;
            descfval = doclin_.descfval;
            arredval = doclin_.arredval;
            liquido = doclin_.liquido;
            ivacl = doclin_.ivacl;
            ivatx = doclin_.ivatx;
            ivaval = doclin_.ivaval;
            ivaimotivo = doclin_.ivaimotivo;
            irstx = doclin_.irstx;
            irsval = doclin_.irsval;
            vendedor = doclin_.vendedor;
            comcl = doclin_.comcl;
            comtx = doclin_.comtx;
            comval = doclin_.comval;
            unimed = doclin_.unimed.Trim();
            ftconv = doclin_.ftconv;
            var1val = doclin_.var1val;
            var2val = doclin_.var2val;
            var3val = doclin_.var3val;
            varcalc = doclin_.varcalc;
            ofertarazao = doclin_.ofertarazao.Trim();
            custovenda = doclin_.custovenda;
            pedidodt = doclin_.pedidodt;
            pedidoqt = doclin_.pedidoqt;
            entregadt = doclin_.entregadt;
            entregaqt = doclin_.entregaqt;
            faturadadt = doclin_.faturadadt;
            faturadaqt = doclin_.faturadaqt;
            arme = doclin_.arme;
            arms = doclin_.arms;
            mesa_id = doclin_.mesa_id;
            mesaconta = doclin_.mesaconta;
            obra_id = doclin_.obra_id;
            // doclin_.seccao must also be non-null, because its id is read here.
            seccao_id = doclin_.seccao.id;
            docrefdt = doclin_.docrefdt;
            docrefid = doclin_.docref_id;
            docreflin = doclin_.docreflin;
            docref = doclin_.docref.Trim();
            docrefob = doclin_.docrefob.Trim();
            arttipo = doclin_.arttipo;
            familia = doclin_.familia.Trim();
            edicao = doclin_.edicao.Trim();
            validade = doclin_.validade;
            fornecedor = doclin_.fornecedor;
            cliente = doclin_.cliente;
            cliobserv = doclin_.cliobserv.Trim();
            utilizador = doclin_.utilizador;
        }
        /// <summary>
        /// Sets preco to valor__ by passing "pv1". No case in the switch matches "pv1", so it
        /// reaches the default branch, which uses _pv1.
        /// </summary>
        public void SetPV(decimal valor__)
        {
            SetPV("pv1", valor__);
        }
        /// <summary>
        /// Especifica Preço de acordo com a tabela
        /// </summary>
        /// <param name="_preco">Opções: pv1, pv2, pv3, pv4, puc, pmc</param>
        public void SetPV(string _preco, decimal _pv1, decimal _pv2 = 0M, decimal _pv3 = 0M, decimal _pv4 = 0M, decimal _puc = 0M, decimal _pmc = 0M)
        {
            // Lowercasing makes "PV3" and "pv3" equivalent; a null key throws here.
            _preco = _preco.ToLower();
            // Each price table has a name and a digit alias. Any key that is not recognised,
            // including "pv1" and "1", falls to the default and uses _pv1. For example,
            // SetPV("PUC", 10M, 12M, 0M, 0M, 7.5M) lowercases the key to "puc" and sets preco to
            // 7.5.
            switch (_preco)
            {
                case "pv2":
                case "2":
                    this.preco = _pv2;
                    break;
                case "pv3":
                case "3":
                    this.preco = _pv3;
                    break;
                case "pv4":
                case "4":
                    this.preco = _pv4;
                    break;
                case "puc":
                case "5":
                    this.preco = _puc;
                    break;
                case "pmc":
                case "6":
                    this.preco = _pmc;
                    break;
                default:
                    this.preco = _pv1;
                    break;
            }
        }
        /// <summary>
        /// Reads pv1, pv2, pv3, pv4 and puc from the given Artigo and passes them to the table
        /// switch; artigo_ must be non-null.
        /// </summary>
        public void SetPV(string preco_, Artigo artigo_)
        {
            SetPV(preco_, artigo_.pv1, artigo_.pv2, artigo_.pv3, artigo_.pv4, artigo_.puc);
        }

        /// <summary>
        /// Either replaces quant or adds to it, and does not call Calcula. A null _qt stands for
        /// the current quant. Without _incrementaQuant that leaves quant unchanged, and the
        /// setter's guard raises no notification. With _incrementaQuant, quant doubles, so 3
        /// becomes 6. With _qt 2 and quant 5, incrementing gives 7 and replacing gives 2.
        /// </summary>
        public void SetQuantidade(decimal? _qt = null, bool _incrementaQuant = false)
        {
            if (_qt == null)
            {
                _qt = quant;
            }
            if (_incrementaQuant)
            {
                quant += _qt.toDecimal();
            }
            else
            {
                quant = _qt.toDecimal();
            }
        }

        /// <summary>
        /// Runs the calculation with the line's own stored ivasituacao, converted through toEnum
        /// with IvaSituacao.Exclusive passed to it.
        /// </summary>
        public void Calcula()
        {
            Calcula(ivasituacao.toEnum(IvaSituacao.Exclusive));
        }

        /// <summary>
        /// Recomputes the derived amounts from quant, preco, the rates and the fixed deductions, in
        /// a fixed order in which each step uses the result of the previous one. Every result is
        /// written through a setter, so each derived property raises a notification. Inputs are not
        /// range-checked: negative quantities, prices or rates pass through the arithmetic as
        /// given.
        /// </summary>
        public void Calcula(IvaSituacao ivasituacao_)
        {
            // Example: quant 2 and preco 10 give a starting amount of 20 before any deduction.
            decimal valor = quant * preco;
            // getPercentageValue is called with 4 as its second argument for every rate in this
            // method.
            desc1val = valor.getPercentageValue(desc1tx, 4);
            valor = valor - desc1val;
            // The discounts cascade: desc2tx is applied to the amount left after desc1val, not to
            // the starting amount, and desc3tx to what remains after both. If desc1val comes to 2
            // on a starting amount of 20, desc2tx is applied to 18.
            desc2val = valor.getPercentageValue(desc2tx, 4);
            valor = valor - desc2val;
            desc3val = valor.getPercentageValue(desc3tx, 4);
            valor = valor - desc3val;
            // The fixed amounts descvalor, descfval and arredval are subtracted only after all the
            // percentage discounts, so they never change desc1val through desc3val. Continuing the
            // example with desc2tx and desc3tx at 0, 18 less a descvalor of 1 leaves 17.
            valor = valor - descvalor;
            valor = valor - descfval;
            valor = valor - arredval;

            // iliquido takes the amount after every deduction but before the ivasituacao split, so
            // it gets the same value in all three branches.
            iliquido = valor;

            // Inclusive treats valor as the gross total: getLiquidValue derives liquido from it,
            // and ivaval is taken as the difference, so the two add back to valor with no rounding
            // gap.
            if (ivasituacao_ == IvaSituacao.Inclusive)
            {
                liquido = valor.getLiquidValue(ivatx, 4);
                ivaval = valor - liquido;
            }
            else if (ivasituacao_ == IvaSituacao.Exclusive)
            {
                // Exclusive keeps valor as liquido and adds ivaval on top, so Total exceeds
                // iliquido by ivaval.
                liquido = valor;
                ivaval = liquido.getPercentageValue(ivatx, 4);
            }
            else
            {
                // Any other IvaSituacao keeps valor as liquido and sets ivaval to 0, ignoring
                // ivatx.
                liquido = valor;
                ivaval = 0;
            }

            // irsval and comval are both based on liquido, never on iliquido, so in the Inclusive
            // branch they are computed from the reduced amount.
            if(irstx != 0)
            {
                irsval = liquido.getPercentageValue(irstx, 4);
            }
            else
            {
                irsval = 0;
            }
            // comval is computed on every call, with no zero shortcut like the one used for irstx.
            comval = liquido.getPercentageValue(comtx, 4);
        }
    }
    /// <summary>
    /// Endereco is serialized under the XML root name Endereco. Every setter returns early when the
    /// value is unchanged, so notifications fire only on a real change. Its fields are protected,
    /// so derived classes can assign them directly without going through the setters and without
    /// raising notifications.
    /// </summary>
    [XmlRoot("Endereco")]
    public class Endereco : BaseClass
    {
        /// <summary>
        /// _id has no initializer and starts at 0; the other numeric fields are explicitly 0 and
        /// _predef false.
        /// </summary>
        protected int _id;
        protected string _entclasse_id = "";
        protected string _entidade = "";
        protected int _entidade_id = 0;
        /// <summary>
        /// The string fields start as empty strings rather than null, so the setters' equality
        /// guards compare against "" on a fresh object.
        /// </summary>
        protected string _endereco = "";
        protected bool _predef = false;
        protected string _rua = "";
        protected string _porta = "";
        protected string _andar = "";
        protected string _morada = "";
        protected string _codpostal = "";
        protected string _localidade = "";
        protected string _freguesia = "";
        protected string _distrito = "";
        protected string _pais = "";
        protected string _zona = "";
        protected int _armazem_id = 0;
        protected int _tipo_id = 0;

        #region public 

        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                {
                    return;
                }
                _id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id"));
            }
        }
        public string entclasse_id
        {
            get { return _entclasse_id; }
            set
            {
                if (_entclasse_id == value)
                {
                    return;
                }
                _entclasse_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entclasse_id"));
            }
        }
        public string entidade
        {
            get { return _entidade; }
            set
            {
                if (_entidade == value)
                {
                    return;
                }
                _entidade = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entidade"));
            }
        }
        public int entidade_id
        {
            get { return _entidade_id; }
            set
            {
                if (_entidade_id == value)
                {
                    return;
                }
                _entidade_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("entidade_id"));
            }
        }
        public string endereco
        {
            get { return _endereco; }
            set
            {
                if (_endereco == value)
                {
                    return;
                }
                _endereco = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("endereco"));
            }
        }
        public bool predef
        {
            get { return _predef; }
            set
            {
                if (_predef == value)
                {
                    return;
                }
                _predef = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("predef"));
            }
        }
        public string rua
        {
            get { return _rua; }
            set
            {
                if (_rua == value)
                {
                    return;
                }
                _rua = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("rua"));
            }
        }
        public string porta
        {
            get { return _porta; }
            set
            {
                if (_porta == value)
                {
                    return;
                }
                _porta = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("porta"));
            }
        }
        public string andar
        {
            get { return _andar; }
            set
            {
                if (_andar == value)
                {
                    return;
                }
                _andar = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("andar"));
            }
        }
        public string morada
        {
            get { return _morada; }
            set
            {
                if (_morada == value)
                {
                    return;
                }
                _morada = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("morada"));
            }
        }
        public string codpostal
        {
            get { return _codpostal; }
            set
            {
                if (_codpostal == value)
                {
                    return;
                }
                _codpostal = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("codpostal"));
            }
        }
        public string localidade
        {
            get { return _localidade; }
            set
            {
                if (_localidade == value)
                {
                    return;
                }
                _localidade = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("localidade"));
            }
        }
        public string freguesia
        {
            get { return _freguesia; }
            set
            {
                if (_freguesia == value)
                {
                    return;
                }
                _freguesia = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("freguesia"));
            }
        }
        public string distrito
        {
            get { return _distrito; }
            set
            {
                if (_distrito == value)
                {
                    return;
                }
                _distrito = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("distrito"));
            }
        }
        public string pais
        {
            get { return _pais; }
            set
            {
                if (_pais == value)
                {
                    return;
                }
                _pais = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("pais"));
            }
        }
        public string zona
        {
            get { return _zona; }
            set
            {
                if (_zona == value)
                {
                    return;
                }
                _zona = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("zona"));
            }
        }
        public int armazem_id
        {
            get { return _armazem_id; }
            set
            {
                if (_armazem_id == value)
                {
                    return;
                }
                _armazem_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("armazem_id"));
            }
        }
        public int tipo_id
        {
            get { return _tipo_id; }
            set
            {
                if (_tipo_id == value)
                {
                    return;
                }
                _tipo_id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tipo_id"));
            }
        }
        #endregion
        /// <summary>
        /// Leaves every field at its initializer default. No property is assigned, so no
        /// notification is raised.
        /// </summary>
        public Endereco() { }
    }
}
