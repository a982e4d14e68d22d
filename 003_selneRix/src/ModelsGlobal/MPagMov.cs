/*
 * Holds one record with id, ano, origem, origem_id, mpag_cod, the amounts valor and trocovalor,
 * troconum, observ and a free Descricao, plus an optional sequence of MPagMovValor lines in
 * ListaValores. Each data property keeps its value in a protected backing field. It passes its own
 * name to OnPropertyChanged from BaseClass only when the assigned value differs from the stored
 * one. Descricao and ListaValores are automatic properties, so assigning them never reaches
 * OnPropertyChanged. When XmlSerializer writes an instance as the document root, the XmlRoot
 * attribute names that element MPagMov.
 */
using symeNex.Models;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("MPagMov")]
    public class MPagMov : BaseClass
    {
        //Data Fields
        protected int id_ =  0;
        protected string ano_ =  "";
        protected string origem_ =  "";
        protected int origem_id_ =  0;
        protected string mpag_cod_ =  "";
        protected decimal valor_ =  0.0M;
        protected decimal trocovalor_ =  0.0M;
        protected string troconum_ =  "";
        protected string observ_ =  "";
        /// <summary>
        /// Plain automatic property: changing Descricao calls nothing, unlike the accessors below.
        /// </summary>
        public string Descricao {get;set;} =  "";

        //Data Accessors
        public int id
        {
            get { return id_; }
            set
            {
                // The equality guard keeps repeated assignments quiet: with id 5, setting 5
                // returns at once, while setting 6 stores 6 and then reports "id".
                if (id_ == value)
                    return;
                // The field is written before OnPropertyChanged runs, so anything reacting to the
                // call already reads the new value.
                id_ = value;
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

        public string origem
        {
            get { return origem_; }
            set
            {
                if (origem_ == value)
                    return;
                origem_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("origem"));
            }
        }

        public int origem_id
        {
            get { return origem_id_; }
            set
            {
                if (origem_id_ == value)
                    return;
                origem_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("origem_id"));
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

        public decimal valor
        {
            get { return valor_; }
            set
            {
                // Decimal equality ignores scale, so with valor 1.0M, assigning 1.00M counts as
                // equal. It returns early and keeps the stored 1.0M.
                if (valor_ == value)
                    return;
                valor_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("valor"));
            }
        }

        public decimal trocovalor
        {
            get { return trocovalor_; }
            set
            {
                if (trocovalor_ == value)
                    return;
                trocovalor_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("trocovalor"));
            }
        }

        public string troconum
        {
            get { return troconum_; }
            set
            {
                if (troconum_ == value)
                    return;
                troconum_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("troconum"));
            }
        }

        public string observ
        {
            get { return observ_; }
            set
            {
                if (observ_ == value)
                    return;
                observ_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }

        //Relationships
        public IEnumerable<MPagMovValor> ListaValores { get; set; }
    }
}
