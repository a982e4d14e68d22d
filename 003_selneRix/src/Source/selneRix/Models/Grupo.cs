/*
 * Holds one grupo record as a change-notifying model whose identity is its id alone, since Equals
 * and GetHashCode look only at id. Each setter stores a differing value and raises PropertyChanged
 * with the property's name, and returns early on an equal one. Every property carries XmlIgnore,
 * so the "Grupo" root element written by XmlSerializer contains none of them.
 */
using System;
using symeNex.Models;

// implementa a classe grupo
namespace selneRix.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Grupo")]
    public class Grupo : BaseClass
    {
        protected Int32 _id;

        /// <summary>
        /// All strings start empty; ativo starts true, while oculto, apptipo and ordem start false.
        /// </summary>
        protected string _ano = "";
        protected string _tabela = "";
        protected string _alias = "";
        protected string _codigo = "";
        protected string _designacao = "";
        protected string _plural = "";
        protected Boolean _ativo = true;
        protected Boolean _oculto = false;
        protected Boolean _apptipo = false;
        protected Boolean _ordem = false;
        protected string _alertasom = "";
        protected string _vset = "";
        protected string _observ = "";

        /// <summary>
        /// Two Grupo objects are equal whenever their ids match, whatever their other fields hold;
        /// because id defaults to 0, two new instances that were never given an id compare equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The is test also accepts instances of classes derived from Grupo; a null argument or
            // one of another type returns false.
            if (obj == null || !(obj is Grupo)) return false;
            return ((Grupo)obj).id == id;
        }
        /// <summary>
        /// Hashes only id, to match Equals; because id has a public setter, changing it after the
        /// object is put in a HashSet or used as a Dictionary key leaves it under the old hash,
        /// where lookups no longer find it.
        /// </summary>
        public override int GetHashCode()
        {
            return id.GetHashCode();
        }

        /// <summary>
        /// XmlIgnore on id, as on every property of this class, keeps it out of both XML output and
        /// input.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore()]
        public Int32 id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String ano { get { return _ano; } set { if (_ano == value) return; _ano = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ano")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String tabela { get { return _tabela; } set { if (_tabela == value) return; _tabela = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("tabela")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String alias { get { return _alias; } set { if (_alias == value) return; _alias = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("alias")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String codigo { get { return _codigo; } set { if (_codigo == value) return; _codigo = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("codigo")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String designacao { get { return _designacao; } set { if (_designacao == value) return; _designacao = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("designacao")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String plural { get { return _plural; } set { if (_plural == value) return; _plural = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("plural")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public Boolean ativo { get { return _ativo; } set { if (_ativo == value) return; _ativo = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ativo")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public Boolean oculto { get { return _oculto; } set { if (_oculto == value) return; _oculto = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("oculto")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public Boolean apptipo { get { return _apptipo; } set { if (_apptipo == value) return; _apptipo = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("apptipo")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public Boolean ordem { get { return _ordem; } set { if (_ordem == value) return; _ordem = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ordem")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String alertasom { get { return _alertasom; } set { if (_alertasom == value) return; _alertasom = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("alertasom")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String vset { get { return _vset; } set { if (_vset == value) return; _vset = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vset")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String observ { get { return _observ; } set { if (_observ == value) return; _observ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("observ")); } }


        // construtor
        public Grupo()
        {
        }

    }

}
