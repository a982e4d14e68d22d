/*
 * Holds an id and a nome as a change-notifying model, serialized under the root element
 * "Calendarios", with a constructor that fills both in one step.
 */
using System;
using symeNex.Models;


// implementa a classe calendario
namespace selneRix.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Calendarios")]
    public class Calendario : BaseClass
    {
        protected Int32 _id;

        protected string _nome = "";

        public Int32 id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id")); } }
        public String nome { get { return _nome; } set { if (_nome == value) return; _nome = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("nome")); } }

        // construtor
        public Calendario()
        {
        }
        // construtor c cia
        public Calendario(Int32 id_, string nome_)
        {
            // Assigns through the properties rather than the fields, so PropertyChanged fires for
            // each argument that differs from the initial value.
            id = id_;
            nome = nome_;
        }
    }

}
