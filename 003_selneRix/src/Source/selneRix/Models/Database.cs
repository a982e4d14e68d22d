/*
 * Holds a database entry (id, nome, dbnome, dbpath and an optional Guid ui) as a change-notifying
 * model serialized under the root element "Database", with a constructor that sets every field
 * through its property.
 */
using System;
using symeNex.Models;

namespace selneRix.Models
{
    [System.Xml.Serialization.XmlRootAttribute("Database")]
    public class Database : BaseClass
    {
        protected Int32 _id;

        protected string _nome = "";
        protected string _dbnome = "";
        protected string _dbpath = "";
        /// <summary>
        /// Nullable, so null means no Guid was given; the setter's == on Guid? treats two nulls as
        /// equal and fires no event for them.
        /// </summary>
        protected Guid? _ui = null;

        public Int32 id { get { return _id; } set { if (_id == value) return; _id = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("id")); } }
        public String nome { get { return _nome; } set { if (_nome == value) return; _nome = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("nome")); } }
        public String dbnome { get { return _dbnome; } set { if (_dbnome == value) return; _dbnome = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dbnome")); } }
        public String dbpath { get { return _dbpath; } set { if (_dbpath == value) return; _dbpath = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("dbpath")); } }
        public Guid? ui { get { return _ui; } set { if (_ui == value) return; _ui = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ui")); } }

        // construtor
        public Database()
        {
        }
        // construtor c cia
        public Database(Int32 id_, string nome_, string dbnome_, string dbpath_, Guid? ui_)
        {
            // Because this goes through the setters, each argument that differs from its initial
            // value raises PropertyChanged during construction.
            id = id_;
            nome = nome_;
            dbnome = dbnome_;
            dbpath = dbpath_;
            ui = ui_;
        }
    }

}
