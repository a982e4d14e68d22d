/*
 * Holds one Contato record as change-notifying properties serialized to XML under the root element
 * "Contato". Each setter returns when the new value equals the stored field; otherwise it stores
 * the value and hands a PropertyChangedEventArgs with the property's name to the inherited
 * OnPropertyChanged. String fields start as "", integer fields as 0, and predef as false.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    /// XmlSerializer names each element after its public property, so renaming a property changes
    /// the XML.
    /// </summary>
    [XmlRoot("Contato")]
    public class Contato : BaseClass
    {
        protected int _id;
        /// <summary>
        /// Unlike the other *_id fields, this one is a string and starts as "".
        /// </summary>
        protected string _entclasse_id = "";
        protected string _entidade = "";
        protected int _entidade_id;
        protected int _endereco_id;
        protected int _contatotipo_id;
        protected string _nomecontato = "";
        protected string _contato = "";
        protected string _cargo = "";
        /// <summary>
        /// Starts false. Nothing in this class keeps predef unique across contacts.
        /// </summary>
        protected bool _predef;


        public int id
        {
            get { return _id; }
            // Notification comes after the store, and only when the value differs. Re-assigning
            // the current id raises nothing.
            set
            {
                if (_id == value)
                    return;

                _id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }

        }

        public String entclasse_id
        {
            get { return _entclasse_id; }
            // Ordinal string comparison: a difference in case counts as a change, and assigning
            // null stores null.
            set
            {
                if (_entclasse_id == value)
                    return;

                _entclasse_id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("entclasse_id"));
            }

        }

        public String entidade
        {
            get { return _entidade; }
            set
            {
                if (_entidade == value)
                    return;

                _entidade = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("entidade"));
            }

        }

        public int entidade_id
        {
            get { return _entidade_id; }
            set
            {
                if (_entidade_id == value)
                    return;

                _entidade_id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("entidade_id"));
            }

        }

        public int endereco_id
        {
            get { return _endereco_id; }
            set
            {
                if (_endereco_id == value)
                    return;

                _endereco_id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("endereco_id"));
            }

        }

        public int contatotipo_id
        {
            get { return _contatotipo_id; }
            set
            {
                if (_contatotipo_id == value)
                    return;

                _contatotipo_id = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("contatotipo_id"));
            }

        }

        public String nomecontato
        {
            get { return _nomecontato; }
            set
            {
                if (_nomecontato == value)
                    return;

                _nomecontato = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("nomecontato"));
            }

        }

        public String contato
        {
            get { return _contato; }
            set
            {
                if (_contato == value)
                    return;

                _contato = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("contato"));
            }

        }

        public String cargo
        {
            get { return _cargo; }
            set
            {
                if (_cargo == value)
                    return;

                _cargo = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("cargo"));
            }

        }

        public bool predef
        {
            get { return _predef; }
            // Setting false on a new instance matches the default and raises no event.
            set
            {
                if (_predef == value)
                    return;

                _predef = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("predef"));
            }

        }

    }
}
