/*
 * Represents one XML-serializable pairing of two int values, modulo_id and perfil_id, with five
 * boolean flags, each behind a setter that raises the inherited property-changed notification only
 * when the value actually changes. Instances are built either empty, for XmlSerializer and later
 * property assignment, or in one step through the seven-argument constructor, which routes every
 * value through those same setters.
 */
using System.Xml.Schema;
using System.Xml.Serialization;
using System.ComponentModel;
using symeNex.Models;
using symeNex.ObservableCollections;
using symeNex.Helpers;

namespace selneRix.Models
{
    [XmlRoot("ModuloPerfil")]
    public class ModuloPerfil : BaseClass
    {
        /// <summary>
        /// XmlSerializer needs a public parameterless constructor to create instances while reading
        /// XML; here both ids stay 0 and every flag stays false.
        /// </summary>
        public ModuloPerfil()
        {
        }

        /// <summary>
        /// Assigns through the properties rather than the fields, so arguments equal to the
        /// defaults (0 or false) hit the equality guard and raise nothing, while the others raise
        /// one notification each; for example perfil_id_ = 0 is silent and gravar_ = true raises
        /// 'gravar'.
        /// </summary>
        public ModuloPerfil(int modulo_id_, int perfil_id_, bool gravar_, bool aceder_, bool regravar_, bool eliminar_, bool imprimir_)
        {
            modulo_id = modulo_id_;
            perfil_id = perfil_id_;
            gravar = gravar_;
            aceder = aceder_;
            regravar = regravar_;
            eliminar = eliminar_;
            imprimir = imprimir_;
        }

        #region proprieties

        /// <summary>
        /// The internal setters mean XmlSerializer, which handles only public read/write
        /// properties, leaves these two out; they also raise no change notification and stay null
        /// until code in this assembly assigns them.
        /// </summary>
        public string modulo_alias { get; internal set; }
        public string perfil_nome { get; internal set; }

        protected int _modulo_id;
        public int modulo_id
        {
            get { return _modulo_id; }
            set
            {
                if (_modulo_id == value) { return; }
                _modulo_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("modulo_id"));
            }
        }

        protected int _perfil_id;
        public int perfil_id
        {
            get { return _perfil_id; }
            set
            {
                if (_perfil_id == value) { return; }
                _perfil_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("perfil_id"));
            }
        }

        protected bool _gravar;
        public bool gravar
        {
            get { return _gravar; }
            set
            {
                if (_gravar == value) { return; }
                _gravar = value;
                OnPropertyChanged(new PropertyChangedEventArgs("gravar"));
            }
        }

        protected bool _aceder;
        public bool aceder
        {
            get { return _aceder; }
            set
            {
                if (_aceder == value) { return; }
                _aceder = value;
                OnPropertyChanged(new PropertyChangedEventArgs("aceder"));
            }
        }

        protected bool _regravar;
        public bool regravar
        {
            get { return _regravar; }
            set
            {
                if (_regravar == value) { return; }
                _regravar = value;
                OnPropertyChanged(new PropertyChangedEventArgs("regravar"));
            }
        }

        protected bool _eliminar;
        public bool eliminar
        {
            get { return _eliminar; }
            set
            {
                if (_eliminar == value) { return; }
                _eliminar = value;
                OnPropertyChanged(new PropertyChangedEventArgs("eliminar"));
            }
        }

        protected bool _imprimir;
        public bool imprimir
        {
            get { return _imprimir; }
            set
            {
                if (_imprimir == value) { return; }
                _imprimir = value;
                OnPropertyChanged(new PropertyChangedEventArgs("imprimir"));
            }
        }
        #endregion //proprieties
    }
}
