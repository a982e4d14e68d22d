/*
 * Holds one value line with id, ano, an int mpagmov_id of the same type as MPagMov.id, mpag_cod,
 * moedavalor_id, desig, numero, an optional date and three decimals quant, valor and total. Every
 * property follows the same pattern: compare with the backing field and return if equal, otherwise
 * store and pass the property name to OnPropertyChanged. Nothing here computes one property from
 * another, so total, quant and valor stay exactly as callers assign them. XmlRoot names the root
 * element MPagMovValor when an instance is the serialized root.
 */
using symeNex.Models;
using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("MPagMovValor")]
    public class MPagMovValor : BaseClass
    {
        //Data Fields
        protected int id_ =  0;
        protected string ano_ =  "";
        /// <summary>
        /// Zero until assigned, so a fresh line is not tied to any nonzero id.
        /// </summary>
        protected int mpagmov_id_ =  0;
        protected string mpag_cod_ =  "";
        protected int moedavalor_id_ =  0;
        protected string desig_ =  "";
        protected string numero_ =  "";
        /// <summary>
        /// Null means no date has been set; the other fields default to 0, 0.0M or the empty
        /// string.
        /// </summary>
        protected DateTime? data_ =  null;
        protected decimal quant_ =  0.0M;
        protected decimal valor_ =  0.0M;
        /// <summary>
        /// Stored independently of quant and valor; no code in this class multiplies or sums them.
        /// </summary>
        protected decimal total_ =  0.0M;

        //Data Property Accessors
        public int id
        {
            get { return id_; }
            set
            {
                if (id_ == value)
                    return;
                id_ = value;
                // Reported only after the field holds the new value.
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        public string ano
        {
            get { return ano_; }
            set
            {
                if (ano_ == value)
                    return;
                ano_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("ano"));
            }
        }

        public int mpagmov_id
        {
            get { return mpagmov_id_; }
            set
            {
                if (mpagmov_id_ == value)
                    return;
                mpagmov_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("mpagmov_id"));
            }
        }

        public int moedavalor_id
        {
            get { return moedavalor_id_; }
            set
            {
                // Int comparison: only a different number is stored and reported.
                if (moedavalor_id_ == value)
                    return;
                moedavalor_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("moedavalor_id"));
            }
        }

        public string mpag_cod
        {
            get { return mpag_cod_; }
            set
            {
                if (mpag_cod_ == value)
                    return;
                mpag_cod_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("mpag_cod"));
            }
        }

        public string desig
        {
            get { return desig_; }
            set
            {
                if (desig_ == value)
                    return;
                desig_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("desig"));
            }
        }

        public string numero
        {
            get { return numero_; }
            set
            {
                if (numero_ == value)
                    return;
                numero_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("numero"));
            }
        }

        public DateTime? data
        {
            get { return data_; }
            set
            {
                // Lifted nullable comparison: null against null is equal and returns early. Null
                // against a date differs, so it is stored and reported. Two dates with the same
                // ticks are equal even if their DateTimeKind differs, and the stored Kind is then
                // kept.
                if (data_ == value)
                    return;
                data_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("data"));
            }
        }

        public decimal quant
        {
            get { return quant_; }
            set
            {
                if (quant_ == value)
                    return;
                quant_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("quant"));
            }
        }

        public decimal valor
        {
            get { return valor_; }
            set
            {
                // Scale is ignored here too: 2.50M over 2.5M returns early and leaves 2.5M stored.
                if (valor_ == value)
                    return;
                valor_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("valor"));
            }
        }

        public decimal total
        {
            get { return total_; }
            set
            {
                // Assigning total does not touch quant or valor, and changing those does not
                // update total.
                if (total_ == value)
                    return;
                total_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("total"));
            }
        }
    }
}
