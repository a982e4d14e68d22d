/*
 * Holds an id and five text fields as a change-notifying model: each setter returns early on an
 * equal value, and otherwise stores it and raises PropertyChanged with the property's name.
 */
using System;
using symeNex.Models;

namespace selneRix.Models
{
    
    /// <summary>
    /// XmlSerializer writes this type under the root element name "Armazem"; because each property
    /// declared here carries XmlIgnore, none of them is written to or read from that element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Armazem")]
    public class ArmazemBasic : BaseClass
    {
        /// <summary>
        /// Defaults to 0 until set; the text fields start as empty strings, so their getters return
        /// null only if a caller assigns null.
        /// </summary>
        private Int32 _id;

        string _armazem = "";
        string _abrev = "";
        string _descricao = "";
        string _icon = "";
        string _logo = "";

        [System.Xml.Serialization.XmlIgnore()]
        public Int32 id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String armazem { get { return _armazem; } set { if (_armazem == value) return; _armazem = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("armazem")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String abrev { get { return _abrev; } set { if (_abrev == value) return; _abrev = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("abrev")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String descricao { get { return _descricao; } set { if (_descricao == value) return; _descricao = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descricao")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String icon { get { return _icon; } set { if (_icon == value) return; _icon = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("icon")); } }
        [System.Xml.Serialization.XmlIgnore()]
        public String logo { get { return _logo; } set { if (_logo == value) return; _logo = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("logo")); } }
    }

}
