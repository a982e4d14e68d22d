/*
 * Describes one payment means with identifiers Id and Codigo, text fields Moeda, Descricao, Tipo,
 * Cheque, Troco, Trocodocs, Soma and Icon, flags Caixa and Identifica, a decimal Taxa and an int
 * Ordem. Each of these stores into a protected backing field and calls OnPropertyChanged with its
 * own name only when the value changes. ValorTotal, ValorTroco and ListaValores are automatic
 * properties that carry extra data without any notification. Their values default to 0 and null.
 * XmlRoot sets the root element name MeioPagamento for XmlSerializer.
 */
using symeNex.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{        
    [XmlRoot("MeioPagamento")]
    public class MeioPagamento : BaseClass
    {
        //Data Storage
        protected int Id_ =  0;
        protected string Codigo_ =  "";
        protected string Moeda_ =  "";
        protected string Descricao_ =  "";
        protected string Tipo_ =  "";
        /// <summary>
        /// Cheque, Troco, Trocodocs and Soma are strings, not bools, so any text, including the
        /// empty default, can be stored and compared.
        /// </summary>
        protected string Cheque_ =  "";
        protected string Troco_ =  "";
        protected string Trocodocs_ =  "";
        /// <summary>
        /// Caixa and Identifica start false, so each notifies only when it is switched to true and
        /// back.
        /// </summary>
        protected bool Caixa_ =  false;
        protected string Soma_ =  "";
        protected decimal Taxa_ =  0.0M;
        protected bool Identifica_ =  false;
        protected string Icon_ =  "";
        /// <summary>
        /// Ordem starts at 0; nothing in this class sorts or checks it.
        /// </summary>
        protected int Ordem_ =  0;
        /// <summary>
        /// ValorTotal and ValorTroco are plain automatic properties: assigning them raises nothing
        /// and they start at 0.
        /// </summary>
        public decimal ValorTotal { get; set; }
        public decimal ValorTroco { get; set; }

        //Data Accessors
        public int Id
        {
            get { return Id_; }
            set
            {
                if (Id_ == value)
                    return;
                Id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Id"));
            }
        }

        public string Codigo
        {
            get { return Codigo_; }
            set
            {
                // String == is an ordinal, case-sensitive comparison. With "AB" stored, assigning
                // "ab" differs and is reported, while assigning "AB" returns early.
                if (Codigo_ == value)
                    return;
                Codigo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Codigo"));
            }
        }

        public string Moeda
        {
            get { return Moeda_; }
            set
            {
                if (Moeda_ == value)
                    return;
                Moeda_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Moeda"));
            }
        }

        public string Descricao
        {
            get { return Descricao_; }
            set
            {
                if (Descricao_ == value)
                    return;
                Descricao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Descricao"));
            }
        }

        public string Tipo
        {
            get { return Tipo_; }
            set
            {
                if (Tipo_ == value)
                    return;
                Tipo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Tipo"));
            }
        }

        public string Cheque
        {
            get { return Cheque_; }
            set
            {
                if (Cheque_ == value)
                    return;
                Cheque_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Cheque"));
            }
        }

        public string Troco
        {
            get { return Troco_; }
            set
            {
                if (Troco_ == value)
                    return;
                Troco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Troco"));
            }
        }

        public string Trocodocs
        {
            get { return Trocodocs_; }
            set
            {
                if (Trocodocs_ == value)
                    return;
                Trocodocs_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Trocodocs"));
            }
        }

        public bool Caixa
        {
            get { return Caixa_; }
            set
            {
                // For a bool the guard means only an actual flip from false to true or back stores
                // and reports.
                if (Caixa_ == value)
                    return;
                Caixa_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Caixa"));
            }
        }

        public string Soma
        {
            get { return Soma_; }
            set
            {
                if (Soma_ == value)
                    return;
                Soma_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Soma"));
            }
        }

        public decimal Taxa
        {
            get { return Taxa_; }
            set
            {
                // Decimal comparison ignores trailing zeros: with 0.5M stored, assigning 0.50M
                // returns early and keeps 0.5M.
                if (Taxa_ == value)
                    return;
                Taxa_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Taxa"));
            }
        }

        public bool Identifica
        {
            get { return Identifica_; }
            set
            {
                if (Identifica_ == value)
                    return;
                Identifica_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Identifica"));
            }
        }

        public string Icon
        {
            get { return Icon_; }
            set
            {
                if (Icon_ == value)
                    return;
                Icon_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Icon"));
            }
        }

        public int Ordem
        {
            get { return Ordem_; }
            set
            {
                if (Ordem_ == value)
                    return;
                Ordem_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("Ordem"));
            }
        }
        /// <summary>
        /// Same element type as MPagMov.ListaValores. There is no initializer, so it is null until
        /// a caller assigns a sequence.
        /// </summary>
        public IEnumerable<MPagMovValor> ListaValores
        {
            get; set;
        }

    }
}
