/*
 * Describes one barcode attached to an article: the code text, tipo, prefixo, a quantity, preco
 * and three flags. Every property follows one pattern. The setter returns when the new value
 * equals the stored one. Otherwise it stores the value and raises a change event carrying the
 * property's own name, so listeners hear only of real changes. The class has XmlRoot and no
 * property has XmlIgnore, so XmlSerializer writes and reads all nine properties under their
 * lowercase names.
 */
using System.ComponentModel;
using symeNex.Commands;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("ArtigoBarra")]
    public class ArtigoBarra : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]

        /// <summary>
        /// The fields are protected, so subclasses can assign them directly. Such writes bypass the
        /// setters and raise no change event.
        /// </summary>
        protected string artigo_ = "";
        protected string barras_ = "";
        /// <summary>
        /// tipo_ and preco_ are bytes, so they only hold 0 through 255.
        /// </summary>
        protected byte tipo_=0;
        protected string prefixo_="";
        protected decimal quant_ = 0.0m;
        protected byte preco_=0;
        protected bool prn_=false;
        protected bool peso_=false;
        protected bool serie_=false;

        #endregion

        #region [Construtor]

        public ArtigoBarra()
            : base()
        {

        }

        #endregion

        #region [Propriedades]

        public string artigo
        {
            get { return artigo_; }
            set 
            {
                // String comparison here is ordinal and case-sensitive. Changing "abc" to "ABC"
                // therefore stores the new text and raises the event.
                if (artigo_ == value)
                    return;
                
                artigo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artigo"));
            }
        }
        public string barras
        {
            get { return barras_; }
            set 
            {
                if (barras_ == value)
                    return;

                barras_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("barras"));
            }
        }
        public byte tipo
        {
            get { return tipo_; }
            set 
            {
                if (tipo_ == value)
                    return;

                tipo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("tipo"));
            }
        }
        public string prefixo
        {
            get { return prefixo_; }
            set 
            {
                if (prefixo_ == value)
                    return;

                prefixo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prefixo"));
            }
        }
        public decimal quant
        {
            get { return quant_; }
            set 
            { 
                // Decimal equality ignores scale. Setting 1.50m when 1.5m is stored returns early
                // and keeps the old representation.
                if( quant_ == value )
                    return;

                quant_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("quant"));
            }
        }
        public byte preco
        {
            get { return preco_; }
            set 
            {
                if (preco_ == value)
                    return;

                preco_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("preco"));
            }
        }
        public bool prn
        {
            get { return prn_; }
            set 
            {
                // Each bool flag starts false. Assigning the value a flag already holds raises
                // nothing.
                if (prn_ == value)
                    return;

                prn_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prn"));
            }
        }
        public bool peso
        {
            get { return peso_; }
            set 
            {
                if (peso_ == value)
                    return;

                peso_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("peso"));
            }
        }
        public bool serie
        {
            get { return serie_; }
            set 
            {
                if (serie_ == value)
                    return;

                serie_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("serie"));
            }
        }
        #endregion
    }

}
