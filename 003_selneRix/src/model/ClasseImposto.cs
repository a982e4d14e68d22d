/*
 * Holds one tax class for an article class and entity class pair: tax type, rate, code and name,
 * exemption flag, reason, country, region and validity date. The key impcl is built on every read
 * from the two classes. Unlike the other model classes, only ano and tipoimposto skip unchanged
 * assignments; every other setter stores and notifies on each assignment, even of the same value.
 * ClasseFromTaxa maps a numeric rate to a class code by itself, without touching any instance.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    /// The root element is named "ClasseImposto". XmlSerializer does not write the get-only impcl.
    /// </summary>
    [XmlRoot("ClasseImposto")]
    public class ClasseImposto : BaseClass
    {
        /// <summary>
        /// Article class comes first: with the defaults "02" and "00" it returns "0200". That is
        /// the same string ClasseFromTaxa returns for the default rate 23.
        /// </summary>
        public string impcl
        {
            get
            {
                return _artcl + _entcl;
            }
        }

        protected string _ano = "";

        public string ano
        {
            get
            {
                return _ano;
            }
            set
            {
                if (_ano == value)
                    return;
                _ano = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ano)));
            }
        }

        /// <summary>
        /// Any string is accepted; the value is not checked against the two listed.
        /// </summary>
        protected string _tipoimposto = "IVA"; // IRS, IVA

        public string tipoimposto
        {
            get { return _tipoimposto; }
            set
            {
                if (_tipoimposto == value)
                    return;
                _tipoimposto = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(tipoimposto)));
            }
        }

        private string _artcl = "02";

        public string artcl
        {
            get
            {
                return _artcl;
            }
            // This setter has no equality check, so assigning "02" over "02" still raises a
            // notification for artcl. The setters below behave the same way.
            set
            {
                _artcl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artcl"));
            }
        }

        private string _entcl = "00";

        public string entcl
        {
            get { return _entcl; }
            set
            {
                _entcl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("entcl"));
            }
        }

        private bool _entisenta = false;

        public bool entisenta
        {
            get { return _entisenta; }
            set
            {
                _entisenta = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(entisenta)));
            }
        }

        private string _designacao = "";

        public string designacao
        {
            get { return _designacao; }
            set
            {
                _designacao = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(designacao)));
            }
        }

        private string _taxacode = "NOR";

        public string taxacode
        {
            get { return _taxacode; }
            set
            {
                _taxacode = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxacode)));
            }
        }

        private string _taxanome = "Normal";

        public string taxanome
        {
            get { return _taxanome; }
            set
            {
                _taxanome = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxanome)));
            }
        }

        /// <summary>
        /// Defaults to 23, while taxapercent and taxavalor default to 0. None of the three is
        /// derived from another.
        /// </summary>
        private decimal _taxa = 23.0m; // em sqlexpress, decimal 5,3

        public decimal taxa
        {
            get
            {
                return _taxa;
            }
            set
            {
                _taxa = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxa)));
            }
        }

        private decimal _taxapercent = 0.0m;

        public decimal taxapercent
        {
            get { return _taxapercent; }
            set
            {
                _taxapercent = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxapercent)));
            }
        }

        private decimal _taxavalor = 0.0m;

        public decimal taxavalor
        {
            get { return _taxavalor; }
            set
            {
                _taxavalor = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxavalor)));
            }
        }

        private string _taxaimotivo = "";

        public string taxaimotivo
        {
            get
            {
                return _taxaimotivo;
            }
            set
            {
                _taxaimotivo = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxaimotivo)));
            }
        }

        /// <summary>
        /// Country and region are free text, and neither setter checks them.
        /// </summary>
        private string _taxapais = "PT"; // Portugal

        public string taxapais
        {
            get { return _taxapais; }
            set
            {
                _taxapais = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxapais)));
            }
        }

        private string _taxaregion = "";

        public string taxaregion
        {
            get { return _taxaregion; }
            set
            {
                _taxaregion = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxaregion)));
            }
        }

        /// <summary>
        /// Null means no validity date is set. The setter notifies even when null replaces null.
        /// </summary>
        private DateTime? _vigenciadt = null;

        public DateTime? vigenciadt
        {
            get { return _vigenciadt; }
            set
            {
                _vigenciadt = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(vigenciadt)));
            }
        }

        /// <summary>
        /// Compares by decimal value, so 6.00m matches 6m. Only 0, 6 and 13 have their own codes;
        /// every other rate, including 23 or a negative value, falls through to "0200". For
        /// example, 13.0m gives "0300" and 12.5m gives "0200".
        /// </summary>
        public static string ClasseFromTaxa(decimal taxa_)
        {
            if (taxa_ == 0m) { return "0000"; }
            if (taxa_ == 6m) { return "0100"; }
            if (taxa_ == 13m) { return "0300"; }
            return "0200";
        }

        /// <summary>
        /// Parameterless, leaving every default in place; XmlSerializer needs it to build instances
        /// when reading.
        /// </summary>
        public ClasseImposto()
        {
        }

    }

}
