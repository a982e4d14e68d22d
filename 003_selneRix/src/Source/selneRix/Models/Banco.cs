/*
 * Holds an integer id and fifteen text fields as a change-notifying model, serialized under the
 * root element "Banco". Each setter compares the new value with the stored one and returns if they
 * are equal; otherwise it stores the value and raises PropertyChanged through the inherited
 * OnPropertyChanged with the property's name, so listeners see only real changes.
 */
using System;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    /// No property here is marked XmlIgnore, so XmlSerializer writes each public read-write
    /// property as a child element of "Banco", named exactly as the property is written.
    /// </summary>
    [System.Xml.Serialization.XmlRootAttribute("Banco")]
    public class Banco : BaseClass
    {
        /// <summary>
        /// Fields are protected, so a derived class can write them directly; such writes bypass the
        /// setters and raise no PropertyChanged.
        /// </summary>
        protected Int32 _id;

        /// <summary>
        /// Every string field starts as an empty string, so a new instance serializes empty
        /// elements instead of leaving them out as it would for null.
        /// </summary>
        protected string _banco = "";
        protected string _abrev = "";
        protected string _nome = "";
        protected string _agencia = "";
        protected string _conta = "";
        protected string _nib = "";
        protected string _morada = "";
        protected string _postal = "";
        protected string _localidade = "";
        protected string _contacto = "";
        protected string _telefone = "";
        protected string _fax = "";
        protected string _email = "";
        protected string _site = "";
        protected string _observ = "";

        public Int32 id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id")); } }
        /// <summary>
        /// String == compares contents, so assigning text equal to the stored text is a no-op and
        /// fires no event; the same early return applies to each setter below.
        /// </summary>
        public String banco { get { return _banco; } set { if (_banco == value) return; _banco = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("banco")); } }
        public String abrev { get { return _abrev; } set { if (_abrev == value) return; _abrev = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("abrev")); } }
        public String nome { get { return _nome; } set { if (_nome == value) return; _nome = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("nome")); } }
        public String agencia { get { return _agencia; } set { if (_agencia == value) return; _agencia = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("agencia")); } }
        public String conta { get { return _conta; } set { if (_conta == value) return; _conta = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("conta")); } }
        public String nib { get { return _nib; } set { if (_nib == value) return; _nib = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("nib")); } }
        public String morada { get { return _morada; } set { if (_morada == value) return; _morada = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("morada")); } }
        public String postal { get { return _postal; } set { if (_postal == value) return; _postal = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("postal")); } }
        public String localidade { get { return _localidade; } set { if (_localidade == value) return; _localidade = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("localidade")); } }
        public String contacto { get { return _contacto; } set { if (_contacto == value) return; _contacto = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("contacto")); } }
        public String telefone { get { return _telefone; } set { if (_telefone == value) return; _telefone = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("telefone")); } }
        public String fax { get { return _fax; } set { if (_fax == value) return; _fax = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("fax")); } }
        public String email { get { return _email; } set { if (_email == value) return; _email = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("email")); } }
        public String site { get { return _site; } set { if (_site == value) return; _site = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("site")); } }
        public String observ { get { return _observ; } set { if (_observ == value) return; _observ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("observ")); } }
    }

}
