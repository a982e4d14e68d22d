/*
 * Links a stored file, by ficheiro_id, to a row of some table, named in tabela and identified by
 * tabela_id. It uses the same compare-assign-notify setters as the other models. The parameterized
 * constructor assigns through those setters, so any argument that differs from a field's starting
 * value notifies during construction.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("FicheiroRelacao")]
    public class FicheiroRelacao : symeNex.Models.BaseClass
    {
        private int _id;
        private int _ficheiro_id;
        private string _tabela = "";
        private int _tabela_id;

        public int id
        {
            get { return _id; }
            set
            {
                if (_id != value)
                {
                    _id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("id"));
                }
            }
        }


        public int ficheiro_id
        {
            get { return _ficheiro_id; }
            set
            {
                if (_ficheiro_id != value)
                {
                    _ficheiro_id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("ficheiro_id"));
                }
            }
        }


        public string tabela
        {
            get { return _tabela; }
            set
            {
                if (_tabela != value)
                {
                    _tabela = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("tabela"));
                }
            }
        }


        /// <summary>
        /// tabela_id is left out of XML, so after an XML round trip it comes back as 0, while id,
        /// ficheiro_id and tabela survive.
        /// </summary>
        [XmlIgnore()]
        public int tabela_id
        {
            get { return _tabela_id; }
            set
            {
                if (_tabela_id != value)
                {
                    _tabela_id = value;
                    OnPropertyChanged(new PropertyChangedEventArgs("tabela_id"));
                }
            }
        }


        /// <summary>
        /// The parameterless constructor lets XmlSerializer create instances when deserializing.
        /// </summary>
        public FicheiroRelacao()
        {
        }


        /// <summary>
        /// Passing 0 for an id, or "" for tabela, matches the starting values, so those setters
        /// skip the notification; any other value notifies.
        /// </summary>
        public FicheiroRelacao(int ficheiro_id_, string tabela_, int tabela_id_)
        {
            this.ficheiro_id = ficheiro_id_;
            this.tabela = tabela_;
            this.tabela_id = tabela_id_;
        }
    }
}
