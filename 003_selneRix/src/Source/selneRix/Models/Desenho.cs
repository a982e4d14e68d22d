/*
 * Holds the settings of one Desenho, from nome and modulo to reportfile, comand, cabecalho, corpo,
 * rodape and vias, as a change-notifying model serialized under the root element "Desenho". Each
 * setter returns early on an equal value, and otherwise stores it and raises PropertyChanged with
 * the property's name; the two-argument constructor sets only id and nome.
 */
using System;
using symeNex.Models;


// implementa a classe desenho
namespace selneRix.Models
{
    /// <summary>
    /// Nothing here carries XmlIgnore, so XmlSerializer writes each public property, including
    /// posprinter and vias, as a child element.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Desenho")]
    public class Desenho : BaseClass
    {
        protected Int32 _id;

        protected string _nome = "";
        protected string _modulo = "";
        /// <summary>
        /// posprinter starts false, vias 0 and each string field empty, so a Desenho built by
        /// either constructor holds no null text.
        /// </summary>
        protected bool _posprinter = false;
        protected string _reportfile = "";
        protected string _comand = "";
        protected string _cabecalho = "";
        protected string _corpo = "";
        protected string _rodape = "";
        /// <summary>
        /// Int16, so the type limits vias to the range -32768 through 32767.
        /// </summary>
        protected Int16 _vias = 0;

        public Int32 id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id")); } }
        public String nome { get { return _nome; } set { if (_nome == value) return; _nome = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("nome")); } }
        public String modulo { get { return _modulo; } set { if (_modulo == value) return; _modulo = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("modulo")); } }
        public bool posprinter { get { return _posprinter; } set { if (_posprinter == value) return; _posprinter = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posprinter")); } }
        public String reportfile { get { return _reportfile; } set { if (_reportfile == value) return; _reportfile = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("reportfile")); } }
        public String comand { get { return _comand; } set { if (_comand == value) return; _comand = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("comand")); } }
        public String cabecalho { get { return _cabecalho; } set { if (_cabecalho == value) return; _cabecalho = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cabecalho")); } }
        public String corpo { get { return _corpo; } set { if (_corpo == value) return; _corpo = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("corpo")); } }
        public String rodape { get { return _rodape; } set { if (_rodape == value) return; _rodape = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("rodape")); } }
        public Int16 vias { get { return _vias; } set { if (_vias == value) return; _vias = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vias")); } }

        // construtor
        public Desenho() {
        }
        // construtor c cia
        public Desenho(Int32 id_, string nome_)
        {
            // Only id and nome are set here; the other eight fields keep their initial values.
            id = id_;
            nome = nome_;
        }
    }

}
