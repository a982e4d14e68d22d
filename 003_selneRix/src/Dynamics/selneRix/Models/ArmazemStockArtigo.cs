/*
 * Holds stock figures for one article in one warehouse, keyed by the Armazem, Artigo and Tamanho
 * strings. Only StockMinimo and StockMaximo raise a change event through the base class. The other
 * values are plain auto-properties, so listeners hear nothing when they change.
 */
using System.ComponentModel;
using symeNex.Commands;
using System.Xml.Serialization;

namespace selneRix.Models
{
    public class ArmazemStockArtigo : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]

        /// <summary>
        /// Both backing fields start at zero. Nothing links the minimum to the maximum, so a
        /// minimum above the maximum, or a negative value, is stored as given.
        /// </summary>
        private decimal StockMinimo_ = 0.0m;
        private decimal StockMaximo_ = 0.0m;

        #endregion

        #region [Construtor]

        public ArmazemStockArtigo()
            : base()
        {

        }

        #endregion

        #region [Propriedades]

        public string Armazem { get; set; }
        public string Artigo { get; set; }
        public string Tamanho { get; set; }
        public string Nome { get; set; }
        public decimal StockInicial { get; set; }
        public decimal StockAtual { get; set; }
        public decimal StockSuspenso { get; set; }
        public decimal StockEncForn { get; set; }
        public decimal StockEncCli { get; set; }

        public decimal StockMinimo
        {
            get { return StockMinimo_; }
            set { 
                // Decimal equality ignores trailing zeros. With 3.0m stored, assigning 3.00m
                // returns here, so no event is raised and the old scale is kept.
                if( StockMinimo_ == value )
                    return;

                StockMinimo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StockMinimo"));
            } 
        }
        public decimal StockMaximo 
        {
            get { return StockMaximo_; }
            set { 
                if( StockMaximo_ == value )
                    return;

                StockMaximo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("StockMaximo"));
            } 
        }

    #endregion

}

}
