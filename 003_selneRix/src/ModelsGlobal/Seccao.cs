/*
 * Holds a section record with an int id, codigo, descricao, artigo, an int seccaotipo_id, logo,
 * icon, pasta, email and a VisualSettings object in vset. Every property compares the new value
 * with its protected backing field, returns if equal, and otherwise stores it and passes the
 * property name to OnPropertyChanged. XmlRoot names the root element Seccao.
 */
using symeNex.Models;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("Seccao")]
    public class Seccao : BaseClass
    {
        /// <summary>
        /// default(int) is 0, the same start value the other models write as a literal.
        /// </summary>
        protected int _id = default(int);
        protected string _codigo = "";
        protected string _descricao = "";
        protected string _artigo = "";
        /// <summary>
        /// Starts at 0; no check here ties it to any other record.
        /// </summary>
        protected int _seccaotipo_id = default(int);
        protected string _logo = "";
        protected string _icon = "";
        protected string _pasta = "";
        protected string _email = "";

        #region Data Propoerty Accessors

        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        public string codigo
        {
            get { return _codigo; }
            set
            {
                if (_codigo == value)
                    return;
                _codigo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("codigo"));
            }
        }

        public string descricao
        {
            get { return _descricao; }
            set
            {
                if (_descricao == value)
                    return;
                _descricao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("descricao"));
            }
        }

        public string artigo
        {
            get { return _artigo; }
            set
            {
                if (_artigo == value)
                    return;
                _artigo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artigo"));
            }
        }

        public int seccaotipo_id
        {
            get { return _seccaotipo_id; }
            set
            {
                if (_seccaotipo_id == value)
                    return;
                _seccaotipo_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("seccaotipo_id"));
            }
        }

        public string logo
        {
            get { return _logo; }
            set
            {
                if (_logo == value)
                    return;
                _logo = value;
                OnPropertyChanged(new PropertyChangedEventArgs("logo"));
            }
        }

        public string icon
        {
            get { return _icon; }
            set
            {
                if (_icon == value)
                    return;
                _icon = value;
                OnPropertyChanged(new PropertyChangedEventArgs("icon"));
            }
        }

        public string pasta
        {
            get { return _pasta; }
            set
            {
                if (_pasta == value)
                    return;
                _pasta = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pasta"));
            }
        }

        public string email
        {
            get { return _email; }
            set
            {
                if (_email == value)
                    return;
                _email = value;
                OnPropertyChanged(new PropertyChangedEventArgs("email"));
            }
        }
        /// <summary>
        /// No initializer, so vset is null until assigned.
        /// </summary>
        protected symeNex.Models.VisualSettings _vset;
        /// <summary>
        /// The type is written with its full namespace, symeNex.Models.
        /// </summary>
        public  symeNex.Models.VisualSettings vset
        {
            get { return _vset; }
            set
            {
                // For a class without its own == overload, this compares references. Assigning the
                // same instance returns early, while a different instance with equal contents is
                // stored and reported.
                if (_vset == value)
                    return;
                _vset = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vset"));
            }
        }

        #endregion
    }
}
