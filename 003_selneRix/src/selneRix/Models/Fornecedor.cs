/*
 * Holds one supplier record identified by the string fornecedor, with naming, identity, date,
 * banking, pricing, discount, retention, situation, total and note fields. It also has a single
 * Endereco and two collections, enderecos and contatos. Every data property compares the new value
 * with its protected backing field, returns if equal, and otherwise stores it and passes its own
 * name to OnPropertyChanged. The collections are public fields with XmlArray names, so
 * XmlSerializer wraps their items in Enderecos and Contatos elements. No code here computes any
 * field from another; totals, discounts and rates are stored exactly as assigned.
 */
using symeNex.Models;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("Fornecedor")]
    public class Fornecedor : BaseClass
    {
        // Data Fields
        protected string  _fornecedor =  "";
        protected string  _nomecom =  "";
        protected string  _nome =  "";
        protected string  _contrib =  "";
        protected string  _bi =  "";
        /// <summary>
        /// Nullable dates use null for no date, unlike the strings, which use "".
        /// </summary>
        protected DateTime?  _bidt =  null;
        protected string  _biarquivo =  "";
        protected string  _nacionalidade =  "";
        protected DateTime?  _nascdt =  null;
        protected string  _nasclocal =  "";
        protected string  _sexo =  "";
        protected string  _estadocivil =  "";
        protected string  _nib =  "";
        protected string  _pais =  "";
        protected string  _zona =  "";
        protected string  _armazem =  "";
        protected string  _banco =  "";
        protected string  _conta =  "";
        /// <summary>
        /// autofactura and preco are bytes, limited to 0 to 255. In an unchecked context, a cast
        /// such as (byte)300 stores 44.
        /// </summary>
        protected byte  _autofactura =  0;
        protected string  _moeda =  "";
        protected string  _tipo =  "";
        protected int  _descfin_id =  0;
        protected byte  _preco =  0;
        protected string  _cldes =  "";
        protected decimal  _desc1 =  0.0M;
        protected decimal  _desc2 =  0.0M;
        protected decimal  _desc3 =  0.0M;
        protected string  _cliva =  "";
        protected string  _riti =  "";
        protected bool  _retencao =  false;
        protected decimal  _retencaotx =  0.0M;
        protected DateTime?  _desdedt =  null;
        protected int  _situacao_id =  0;
        protected DateTime?  _sitdt =  null;
        protected string  _sitmotvivo =  "";
        protected decimal  _totimp =  0.0M;
        protected decimal  _totcomp =  0.0M;
        protected decimal  _totvend =  0.0M;
        protected decimal  _totcvend =  0.0M;
        protected string  _observ =  "";
        protected int  _consol =  0;
        /// <summary>
        /// Private, with no initializer, so endereco is null until set through its property.
        /// </summary>
        private Endereco endereco_;

        #region Data Property Accessors

        public string fornecedor
        {
            get { return _fornecedor; }
            set
            {
                // Same pattern for each property: an equal value returns without a call. A new
                // value is stored first and then reported under the same name as the property.
                if (_fornecedor == value)
                    return;
                _fornecedor = value;
                OnPropertyChanged(new PropertyChangedEventArgs("fornecedor"));
            }
        }

        public string nomecom
        {
            get { return _nomecom; }
            set
            {
                if (_nomecom == value)
                    return;
                _nomecom = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nomecom"));
            }
        }

        public string nome
        {
            get { return _nome; }
            set
            {
                // A null assignment over the default "" counts as a change, so the field becomes
                // null and later reads return null.
                if (_nome == value)
                    return;
                _nome = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nome"));
            }
        }

        public string contrib
        {
            get { return _contrib; }
            set
            {
                if (_contrib == value)
                    return;
                _contrib = value;
                OnPropertyChanged(new PropertyChangedEventArgs("contrib"));
            }
        }

        public string bi
        {
            get { return _bi; }
            set
            {
                if (_bi == value)
                    return;
                _bi = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bi"));
            }
        }

        public DateTime? bidt
        {
            get { return _bidt; }
            set
            {
                // Nullable DateTime comparison: null versus null returns early. Two dates with
                // equal ticks but different DateTimeKind also count as equal, so the stored Kind
                // stays unchanged.
                if (_bidt == value)
                    return;
                _bidt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bidt"));
            }
        }

        public string biarquivo
        {
            get { return _biarquivo; }
            set
            {
                if (_biarquivo == value)
                    return;
                _biarquivo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("biarquivo"));
            }
        }

        public string nacionalidade
        {
            get { return _nacionalidade; }
            set
            {
                if (_nacionalidade == value)
                    return;
                _nacionalidade = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nacionalidade"));
            }
        }

        public DateTime? nascdt
        {
            get { return _nascdt; }
            set
            {
                // Same nullable rule as bidt: clearing an already null date does nothing.
                if (_nascdt == value)
                    return;
                _nascdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nascdt"));
            }
        }

        public string nasclocal
        {
            get { return _nasclocal; }
            set
            {
                if (_nasclocal == value)
                    return;
                _nasclocal = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nasclocal"));
            }
        }

        public string sexo
        {
            get { return _sexo; }
            set
            {
                if (_sexo == value)
                    return;
                _sexo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sexo"));
            }
        }

        public string estadocivil
        {
            get { return _estadocivil; }
            set
            {
                if (_estadocivil == value)
                    return;
                _estadocivil = value;
                OnPropertyChanged(new PropertyChangedEventArgs("estadocivil"));
            }
        }

        public string nib
        {
            get { return _nib; }
            set
            {
                if (_nib == value)
                    return;
                _nib = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nib"));
            }
        }

        public string pais
        {
            get { return _pais; }
            set
            {
                if (_pais == value)
                    return;
                _pais = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pais"));
            }
        }

        public string zona
        {
            get { return _zona; }
            set
            {
                if (_zona == value)
                    return;
                _zona = value;
                OnPropertyChanged(new PropertyChangedEventArgs("zona"));
            }
        }

        public string armazem
        {
            get { return _armazem; }
            set
            {
                if (_armazem == value)
                    return;
                _armazem = value;
                OnPropertyChanged(new PropertyChangedEventArgs("armazem"));
            }
        }

        public string banco
        {
            get { return _banco; }
            set
            {
                if (_banco == value)
                    return;
                _banco = value;
                OnPropertyChanged(new PropertyChangedEventArgs("banco"));
            }
        }

        public string conta
        {
            get { return _conta; }
            set
            {
                if (_conta == value)
                    return;
                _conta = value;
                OnPropertyChanged(new PropertyChangedEventArgs("conta"));
            }
        }

        public byte autofactura
        {
            get { return _autofactura; }
            set
            {
                // Byte comparison: with 1 stored, assigning 1 returns early and assigning 0 stores
                // and reports.
                if (_autofactura == value)
                    return;
                _autofactura = value;
                OnPropertyChanged(new PropertyChangedEventArgs("autofactura"));
            }
        }

        public string moeda
        {
            get { return _moeda; }
            set
            {
                if (_moeda == value)
                    return;
                _moeda = value;
                OnPropertyChanged(new PropertyChangedEventArgs("moeda"));
            }
        }

        public string tipo
        {
            get { return _tipo; }
            set
            {
                if (_tipo == value)
                    return;
                _tipo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tipo"));
            }
        }

        public int descfin_id
        {
            get { return _descfin_id; }
            set
            {
                // descfin_id is an int starting at 0; nothing here validates that it refers to
                // anything.
                if (_descfin_id == value)
                    return;
                _descfin_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descfin_id"));
            }
        }

        public byte preco
        {
            get { return _preco; }
            set
            {
                // Same byte rule as autofactura.
                if (_preco == value)
                    return;
                _preco = value;
                OnPropertyChanged(new PropertyChangedEventArgs("preco"));
            }
        }

        public string cldes
        {
            get { return _cldes; }
            set
            {
                if (_cldes == value)
                    return;
                _cldes = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cldes"));
            }
        }

        public decimal desc1
        {
            get { return _desc1; }
            set
            {
                // desc1, desc2 and desc3 are separate decimals; none is combined with another or
                // with a price here. Equality ignores scale, so 10.0M over 10M returns early.
                if (_desc1 == value)
                    return;
                _desc1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc1"));
            }
        }

        public decimal desc2
        {
            get { return _desc2; }
            set
            {
                if (_desc2 == value)
                    return;
                _desc2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc2"));
            }
        }

        public decimal desc3
        {
            get { return _desc3; }
            set
            {
                if (_desc3 == value)
                    return;
                _desc3 = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desc3"));
            }
        }

        public string cliva
        {
            get { return _cliva; }
            set
            {
                if (_cliva == value)
                    return;
                _cliva = value;
                OnPropertyChanged(new PropertyChangedEventArgs("cliva"));
            }
        }

        public string riti
        {
            get { return _riti; }
            set
            {
                if (_riti == value)
                    return;
                _riti = value;
                OnPropertyChanged(new PropertyChangedEventArgs("riti"));
            }
        }

        public bool retencao
        {
            get { return _retencao; }
            set
            {
                // Only a real flip of retencao stores and reports; retencaotx is kept separately
                // whether retencao is true or false.
                if (_retencao == value)
                    return;
                _retencao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("retencao"));
            }
        }

        public decimal retencaotx
        {
            get { return _retencaotx; }
            set
            {
                // retencaotx is stored as given; no range check keeps it within any bounds.
                if (_retencaotx == value)
                    return;
                _retencaotx = value;
                OnPropertyChanged(new PropertyChangedEventArgs("retencaotx"));
            }
        }

        public DateTime? desdedt
        {
            get { return _desdedt; }
            set
            {
                // Like the other nullable dates, desdedt and sitdt compare by ticks and treat null
                // as equal only to null.
                if (_desdedt == value)
                    return;
                _desdedt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desdedt"));
            }
        }

        public int situacao_id
        {
            get { return _situacao_id; }
            set
            {
                // situacao_id, sitdt and sitmotvivo are independent: changing one does not reset
                // or check the others.
                if (_situacao_id == value)
                    return;
                _situacao_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacao_id"));
            }
        }

        public DateTime? sitdt
        {
            get { return _sitdt; }
            set
            {
                if (_sitdt == value)
                    return;
                _sitdt = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sitdt"));
            }
        }

        public string sitmotvivo
        {
            get { return _sitmotvivo; }
            set
            {
                if (_sitmotvivo == value)
                    return;
                _sitmotvivo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sitmotvivo"));
            }
        }

        public decimal totimp
        {
            get { return _totimp; }
            set
            {
                // totimp, totcomp, totvend and totcvend are plain stored decimals; no code here
                // accumulates them.
                if (_totimp == value)
                    return;
                _totimp = value;
                OnPropertyChanged(new PropertyChangedEventArgs("totimp"));
            }
        }

        public decimal totcomp
        {
            get { return _totcomp; }
            set
            {
                if (_totcomp == value)
                    return;
                _totcomp = value;
                OnPropertyChanged(new PropertyChangedEventArgs("totcomp"));
            }
        }

        public decimal totvend
        {
            get { return _totvend; }
            set
            {
                if (_totvend == value)
                    return;
                _totvend = value;
                OnPropertyChanged(new PropertyChangedEventArgs("totvend"));
            }
        }

        public decimal totcvend
        {
            get { return _totcvend; }
            set
            {
                if (_totcvend == value)
                    return;
                _totcvend = value;
                OnPropertyChanged(new PropertyChangedEventArgs("totcvend"));
            }
        }

        public string observ
        {
            get { return _observ; }
            set
            {
                if (_observ == value)
                    return;
                _observ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }

        public int consol
        {
            get { return _consol; }
            set
            {
                // consol is an int starting at 0, stored and reported like the other ints.
                if (_consol == value)
                    return;
                _consol = value;
                OnPropertyChanged(new PropertyChangedEventArgs("consol"));
            }
        }
        #endregion

        #region Relationships
        public Endereco endereco
        {
            get { return endereco_; }
            set
            {
                // Reference comparison unless Endereco overloads ==: assigning the same instance
                // returns early, while a new instance with equal data is stored and reported.
                // Nothing links this single endereco to the enderecos collection.
                if (endereco_ == value)
                    return;
                endereco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("endereco"));
            }
        }

        /// <summary>
        /// Public field with no initializer, so it is null until assigned. Replacing it never calls
        /// OnPropertyChanged. XmlArray makes XmlSerializer write its items inside an Enderecos
        /// element.
        /// </summary>
        [XmlArray("Enderecos")]
        public ObservableCollection<Endereco> enderecos;

        /// <summary>
        /// Same as enderecos: a null field by default, not reported on replacement, and serialized
        /// inside a Contatos element.
        /// </summary>
        [XmlArray("Contatos")]
        public ObservableCollection<Contato> contatos;

        #endregion

    }
}
