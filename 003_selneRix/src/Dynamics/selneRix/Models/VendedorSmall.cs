/*
 * Carries a reduced set of seller fields: id, vendedor code, nome, abrev, contrib, pwd, utilizador
 * and nivel. They share names with the matching properties of Vendedor, but the two classes have
 * no inheritance link, so values must be copied across member by member. Each setter returns early
 * on an equal value. Otherwise it stores the value and raises a change event named after the
 * property.
 */
using System.ComponentModel;
using symeNex.Commands;
using System.Xml.Serialization;

namespace selneRix.Models
{
    /// <summary>
    /// No constructor is declared, so C# supplies a public parameterless one, which XmlSerializer
    /// needs. Unlike in Vendedor, nothing here carries XmlIgnore, so all eight properties are
    /// written under their own names.
    /// </summary>
    [XmlRoot( "VendedorSmall" )]
    public class VendedorSmall : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]
        /// <summary>
        /// The fields are protected, so a subclass may write them directly and bypass both the
        /// equality check and the change event.
        /// </summary>
        protected int _id = 0;
        protected string _vendedor = "";
        protected string _nome = "";
        protected string _abrev = "";

        protected string _contrib = "";
        protected string _pwd = "";
        protected string _utilizador = "";
        protected byte _nivel = 0;

        #endregion

        #region [Propriedades]
        /// <summary>
        /// id starts at 0, so assigning 0 to a new instance returns early without notice.
        /// </summary>
        public int id
        {
            get { return _id; }
            set
            {
                if (_id == value)
                    return;

                _id = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "id" ) );
            }
        }
        public string vendedor
        {
            get { return _vendedor; }
            set 
            {
                if (_vendedor == value)
                    return;

                _vendedor = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "vendedor" ) );
            }
        }

        public string nome
        {
            get { return _nome; }
            set 
            {
                if (_nome == value)
                    return;

                _nome = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "nome" ) );
            }
        }
        public string abrev
        {
            get { return _abrev; }
            set 
            {
                if (_abrev == value)
                    return;

                _abrev = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "abrev" ) );
            }
        }
        public string contrib
        {
            get { return _contrib; }
            set 
            {
                if (_contrib == value)
                    return;

                _contrib = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "contrib" ) );
            }
        }

        public string pwd
        {
            get { return _pwd; }
            set 
            {
                if (_pwd == value)
                    return;

                _pwd = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "pwd" ) );
            }
        }
        public string utilizador
        {
            get { return _utilizador; }
            set 
            {
                if (_utilizador == value)
                    return;

                _utilizador = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "utilizador" ) );
            }
        }
        /// <summary>
        /// nivel is a byte, so it holds only 0 through 255, and it starts at 0.
        /// </summary>
        public byte nivel
        {
            get { return _nivel; }
            set 
            {
                if (_nivel == value)
                    return;

                _nivel = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "nivel" ) );
            }
        }

        #endregion
    }

}
