/*
 * Holds a record of id, codigo, descricao, vset and consol as properties that call
 * BaseClass.OnPropertyChanged only when a value actually changes. XmlSerializer writes it under a
 * Marca root element.
 */
using System.Xml.Serialization;
using symeNex.Models;

namespace selneRix.Models
{
    [XmlRootAttribute("Marca")]
    public class Marca : BaseClass
    {
        #region Properties

        public int id
        {
            get { return _id; }
            set
            {
                // The early return stops OnPropertyChanged from running when the assigned value
                // equals the stored one; every property here repeats this check.
                if (_id == value) return;
                _id = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id"));
            }
        }
        public string codigo
        {
            get { return _codigo; }
            set
            {
                if (_codigo == value) return;
                _codigo = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("codigo"));
            }
        }
        public string descricao
        {
            get { return _descricao; }
            set
            {
                if (_descricao == value) return;
                _descricao = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descricao"));
            }
        }
        public string vset
        {
            get { return _vset; }
            set
            {
                if (_vset == value) return;
                _vset = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vset"));
            }
        }
        public string consol
        {
            get { return _consol; }
            set
            {
                if (_consol == value) return;
                _consol = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("consol"));
            }
        }
        #endregion

        #region Variables
        /// <summary>
        /// id starts at 0, and the string fields start as "" so their getters return non-null until
        /// null is assigned.
        /// </summary>
        protected int _id;
        protected string _codigo = "";
        protected string _descricao = "";
        protected string _vset = "";
        protected string _consol = "";
        #endregion

        public Marca()
        {
        }

    }
}
