/*
 * Holds a country record of five strings: id, pais, region, prefriti and prefimp. Each one changes
 * only through a setter that skips equal values and otherwise stores the value and passes its name
 * to OnPropertyChanged. XmlRoot names the root element Pais.
 */
using symeNex.Models;
using System.ComponentModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    [XmlRoot("Pais")]
    public class Pais : BaseClass
    {
        /// <summary>
        /// Every field, the string id included, starts as the empty string.
        /// </summary>
        protected string _id =  "";
        protected string _pais =  "";
        protected string _region =  "";
        protected string _prefriti =  "";
        protected string _prefimp =  "";

        #region Data Property Accessors

        public string id
        {
            get { return _id; }
            set
            {
                // An empty field compared with a null assignment is not equal, so the null is
                // stored and reported; a later null then returns early.
                if (_id == value)
                    return;
                _id = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        public string pais
        {
            get { return _pais; }
            set
            {
                if (_pais == value)
                    return;
                _pais = value;
                OnPropertyChanged(new PropertyChangedEventArgs("pais"));
            }
        }

        public string region
        {
            get { return _region; }
            set
            {
                if (_region == value)
                    return;
                _region = value;
                OnPropertyChanged(new PropertyChangedEventArgs("region"));
            }
        }

        public string prefriti
        {
            get { return _prefriti; }
            set
            {
                if (_prefriti == value)
                    return;
                _prefriti = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prefriti"));
            }
        }

        public string prefimp
        {
            get { return _prefimp; }
            set
            {
                if (_prefimp == value)
                    return;
                _prefimp = value;
                OnPropertyChanged(new PropertyChangedEventArgs("prefimp"));
            }
        }

        #endregion
    }
}
