/*
 * Holds one XML-serializable record of plain values. Each setter compares the incoming value with
 * the stored one and calls the inherited OnPropertyChanged with the property's own name only when
 * they differ, so bound views refresh on real changes and repeated assignments stay silent. String
 * fields start as empty text and vset starts as a fresh VisualSettings instance, so a new object
 * has no null members until code assigns one.
 */
using System.Xml.Serialization;
using System.Windows;
using System.ComponentModel;
using symeNex.Models;
using symeNex.Helpers;
using symeNex.ObservableCollections;

namespace selneRix.Models
{
    /// <summary>
    /// XmlRoot fixes the root element name used when an instance is serialized on its own; each
    /// public read/write property becomes a child element.
    /// </summary>
    [XmlRoot("Mesa")]
    public class Mesa : BaseClass
    {
        #region proprieties

        protected int _id;
        public int id
        {
            get { return _id; }
            set
            {
                // Assigning the current id, including 0 on a new object, returns here and raises
                // nothing.
                if (_id == value) { return; }
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        protected int _sala_id;
        public int sala_id
        {
            get { return _sala_id; }
            set
            {
                if (_sala_id == value) { return; }
                _sala_id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("sala_id"));
            }
        }

        protected string _nome = "";
        public string nome
        {
            get { return _nome; }
            set
            {
                // Strings compare by value, so assigning an equal but separate string is silent;
                // assigning null replaces the empty default and raises the event.
                if (_nome == value) { return; }
                _nome = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nome"));
            }
        }

        protected int _lotacao;
        public int lotacao
        {
            get { return _lotacao; }
            set
            {
                if (_lotacao == value) { return; }
                _lotacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("lotacao"));
            }
        }

        protected string _situacao = "";
        public string situacao
        {
            get { return _situacao; }
            set
            {
                if (_situacao == value) { return; }
                _situacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs("situacao"));
            }
        }

        protected bool _utilizada;
        public bool utilizada
        {
            get { return _utilizada; }
            set
            {
                if (_utilizada == value) { return; }
                _utilizada = value;
                OnPropertyChanged(new PropertyChangedEventArgs("utilizada"));
            }
        }

        protected bool _subtotal;
        public bool subtotal
        {
            get { return _subtotal; }
            set
            {
                if (_subtotal == value) { return; }
                _subtotal = value;
                OnPropertyChanged(new PropertyChangedEventArgs("subtotal"));
            }
        }

        protected VisualSettings _vset = new VisualSettings();
        public VisualSettings vset
        {
            get { return _vset; }
            set
            {
                // For VisualSettings this == compares references unless that type overloads it, so
                // replacing the instance with an equal-looking copy still raises 'vset'.
                if (_vset == value) { return; }
                _vset = value;
                OnPropertyChanged(new PropertyChangedEventArgs("vset"));
            }
        }

        protected string _observ = "";
        public string observ
        {
            get { return _observ; }
            set
            {
                if (_observ == value) { return; }
                _observ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }
        #endregion //proprieties
    }
}
