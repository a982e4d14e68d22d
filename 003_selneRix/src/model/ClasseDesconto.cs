/*
 * Holds discount rates tx1 to tx3 for an article and client pair, plus display designations for
 * both. Each field is a bindable property that notifies only on a real change. The key
 * classedesconto is built on every read from the article and client codes and is stored nowhere.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    /// XmlSerializer writes only public read-write properties. The get-only classedesconto is
    /// therefore left out of the XML and rebuilt from artigo and cliente after reading.
    /// </summary>
    [XmlRoot("ClasseDesconto")]
    public class ClasseDesconto : BaseClass
    {
        /// <summary>
        /// Article code comes first: artigo "A1" and cliente "C9" give "A1C9". No separator is
        /// inserted between the two codes.
        /// </summary>
        public string classedesconto
        {
            get
            {
                return _artigo + _cliente;
            }
        }

        /// <summary>
        /// Starts empty, unlike ClasseComissao, which fills its year at creation. Callers must set
        /// it here.
        /// </summary>
        private string _ano = "";

        public string ano
        {
            get
            {
                return _ano;
            }
            set
            {
                if (_ano == value)
                    return;
                _ano = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ano)));
            }
        }

        private string _cliente = "";

        public string cliente
        {
            get
            {
                return _cliente;
            }
            set
            {
                if (_cliente == value)
                {
                    return;
                }
                _cliente = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(cliente)));
            }
        }

        /// <summary>
        /// Implicitly private. The designation fields are separate from the codes, so changing
        /// cliente does not update clientedesig, and changing artigo does not update artigodesig.
        /// </summary>
        string _clientedesig = "";

        public string clientedesig
        {
            get
            {
                return _clientedesig;
            }
            set
            {
                if (_clientedesig == value)
                {
                    return;
                }
                _clientedesig = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(clientedesig)));
            }
        }

        private string _artigo = "";

        public string artigo
        {
            get { return _artigo; }
            set
            {
                if (_artigo == value)
                    return;
                _artigo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(artigo)));
            }
        }

        private string _artigodesig = "";

        public string artigodesig
        {
            get
            {
                return _artigodesig;
            }
            set
            {
                if (_artigodesig == value)
                {
                    return;
                }
                _artigodesig = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(artigodesig)));
            }
        }

        /// <summary>
        /// The three rates are independent decimals with no range check. Equality compares numeric
        /// value, so assigning 5.0 over a stored 5.000 is ignored and notifies nothing.
        /// </summary>
        private decimal _tx1 = 0.0m; // em sql express, decimal 5,3

        public decimal tx1
        {
            get { return _tx1; }
            set
            {
                if (_tx1 == value)
                    return;
                _tx1 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(tx1)));
            }
        }

        private decimal _tx2 = 0.0m; // em sql express, decimal 5,3

        public decimal tx2
        {
            get { return _tx2; }
            set
            {
                if (_tx2 == value)
                    return;
                _tx2 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(tx2)));
            }
        }

        private decimal _tx3 = 0.0m; // em sql express, decimal 5,3

        public decimal tx3
        {
            get { return _tx3; }
            set
            {
                if (_tx3 == value)
                    return;
                _tx3 = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(tx3)));
            }
        }

        public ClasseDesconto()
        {
        }
    }

}
