/*
 * Holds one product-type record as a set of bindable properties. Each public property wraps a
 * backing field, and its setter first compares the new value with the stored one; only when they
 * differ does it store the value and report the change by name through BaseClass's
 * OnPropertyChanged. No property reads or changes another, so a record can be filled in any order.
 * The field initializers give a fresh instance its defaults: type "P", unit "UN" and price-list
 * names "PV1" to "PV4". The four-argument constructor then overwrites year, id, type and
 * designation through the setters, so those assignments raise notifications too.
 */
using System;
using System.ComponentModel;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Models
{
    public class ArtigoTipo : BaseClass
    {
        /// <summary>
        /// Starts empty, and within this class only the four-argument constructor fills it. An
        /// instance made with the parameterless constructor keeps an empty year until a caller sets
        /// one.
        /// </summary>
        private string ano_ = "";

        public string ano
        {
            get
            {
                return ano_;
            }
            set
            {
                // String == compares contents, so assigning an equal string held in a different
                // instance still returns here without notifying. The same early return sits in
                // every setter of this class.
                if (ano_ == value)
                    return;
                ano_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ano)));
            }
        }

        /// <summary>
        /// The property is an int, and the constructor passes it a short, which widens to int
        /// without loss.
        /// </summary>
        private int id_ = 0; // em mySql -->          char(2)

        public int id
        {
            get
            {
                return id_;
            }
            set
            {
                if (id_ == value)
                    return;
                id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(id)));
            }
        }

        /// <summary>
        /// The default "P" makes a record built without an explicit type count as an article. The
        /// setter does not check the value against the three listed letters, so any string is
        /// stored.
        /// </summary>
        private string producttype_ = "P"; // em mySql, chartype
                                           // "P" -> artigo, "S" -> serviço, "C" -> composto(com formula)

        public string producttype
        {
            get
            {
                return producttype_;
            }
            set
            {
                if (producttype_ == value)
                    return;
                producttype_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(producttype)));
            }
        }

        /// <summary>
        /// Unlike most backing fields here, this one is protected. A derived class can therefore
        /// write it directly, bypassing both the equality check and the change notification.
        /// </summary>
        protected string _productcategory = ""; // usado-> Usados , seminovo-> Seminovos, senstabe-> artigos sem estado 

        public string productcategory
        {
            get
            {
                return _productcategory;
            }
            set
            {
                if (_productcategory == value)
                    return;
                _productcategory = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(productcategory)));
            }
        }

        /// <summary>
        /// inventaria and inventario, further down, are separate flags with separate fields.
        /// Setting one never touches the other.
        /// </summary>
        private bool inventaria_ = false; // em mySql, tinyint

        public bool inventaria
        {
            get
            {
                return inventaria_;
            }
            set
            {
                if (inventaria_ == value)
                    return;
                inventaria_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(inventaria)));
            }
        }

        private string desig_ = ""; // em mySql, char30

        public string desig
        {
            get
            {
                return desig_;
            }
            set
            {
                if (desig_ == value)
                    return;
                desig_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(desig)));
            }
        }

        /// <summary>
        /// The defaults "02" for cliva and "00" for cldesc and clcom are plain strings. Nothing in
        /// this class checks them against any list of classes.
        /// </summary>
        private string cliva_ = "02"; // em mySql, char10

        public string cliva
        {
            get
            {
                return cliva_;
            }
            set
            {
                if (cliva_ == value)
                    return;
                cliva_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(cliva)));
            }
        }

        private string cldesc_ = "00"; // em mySql, char10

        public string cldesc
        {
            get
            {
                return cldesc_;
            }
            set
            {
                if (cldesc_ == value)
                    return;
                cldesc_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(cldesc)));
            }
        }

        private string clcom_ = "00"; // em mySql, char10

        public string clcom
        {
            get
            {
                return clcom_;
            }
            set
            {
                if (clcom_ == value)
                    return;
                clcom_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(clcom)));
            }
        }

        private string unimed_ = "UN"; // em mySql, char4

        public string unimed
        {
            get
            {
                return unimed_;
            }
            set
            {
                if (unimed_ == value)
                    return;
                unimed_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(unimed)));
            }
        }

        /// <summary>
        /// decimal == compares numeric value, not scale. With 1.0 stored, assigning 1.00 counts as
        /// equal, so the field keeps 1.0 and no notification fires. irstx behaves the same way.
        /// </summary>
        private decimal ftconv_ = 0.0m; // em mySql, decimal 5,5 -> valores positivos

        public decimal ftconv
        {
            get
            {
                return ftconv_;
            }
            set
            {
                if (ftconv_ == value)
                    return;
                ftconv_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(ftconv)));
            }
        }

        /// <summary>
        /// Kept as raw text: this class neither parses nor validates the JSON. It starts as an
        /// empty string rather than an empty JSON document.
        /// </summary>
        private string formula_ = ""; // em mySql, json

        public string formula
        {
            get
            {
                return formula_;
            }
            set
            {
                if (formula_ == value)
                    return;
                formula_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(formula)));
            }
        }

        /// <summary>
        /// A short that is independent of producttype. Setting producttype to "C" does not change
        /// it, nor does setting it change producttype.
        /// </summary>
        private short composto_ = 0; // em mySql, tinyint

        public short composto
        {
            get
            {
                return composto_;
            }
            set
            {
                if (composto_ == value)
                    return;
                composto_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(composto)));
            }
        }

        /// <summary>
        /// An int with no range check, so values other than 0 and 1 are stored as given.
        /// </summary>
        private int gestao_ = 0; // em mySql, tinyint // 0->movimenta stock, 1 -> não movimenta stock

        public int gestao
        {
            get
            {
                return gestao_;
            }
            set
            {
                if (gestao_ == value)
                    return;
                gestao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(gestao)));
            }
        }

        /// <summary>
        /// Protected like _productcategory, so derived classes can change it without raising a
        /// notification.
        /// </summary>
        protected bool _inventario = false; //em mysql, tinyint // inventario em curso

        public bool inventario
        {
            get
            {
                return _inventario;
            }
            set
            {
                if (_inventario == value)
                    return;
                _inventario = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(inventario)));
            }
        }

        private bool irs_ = false; // em mySql, tinyint

        public bool irs
        {
            get
            {
                return irs_;
            }
            set
            {
                if (irs_ == value)
                    return;
                irs_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(irs)));
            }
        }

        /// <summary>
        /// Stored independently of irs, so a rate can be kept while irs is false.
        /// </summary>
        private decimal irstx_ = 0.0m; // em mySql, float3

        public decimal irstx
        {
            get
            {
                return irstx_;
            }
            set
            {
                if (irstx_ == value)
                    return;
                irstx_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(irstx)));
            }
        }

        /// <summary>
        /// Raw JSON text, as with formula. The setter does not enforce the 255-character column
        /// length.
        /// </summary>
        private string entidades_ = ""; // em mySql, char255 // json

        public string entidades
        {
            get
            {
                return entidades_;
            }
            set
            {
                if (entidades_ == value)
                    return;
                entidades_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(entidades)));
            }
        }

        /// <summary>
        /// Each of the four price lists has a display name, defaulting to "PV1" to "PV4", and a
        /// calculation string, defaulting to empty. The names and calculations are paired only by
        /// their number, not by any code.
        /// </summary>
        private string pv1nome_ = "PV1"; // em mySql, char30

        public string pv1nome
        {
            get
            {
                return pv1nome_;
            }
            set
            {
                if (pv1nome_ == value)
                    return;
                pv1nome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv1nome)));
            }
        }

        private string pv2nome_ = "PV2"; // em mySql, char30

        public string pv2nome
        {
            get
            {
                return pv2nome_;
            }
            set
            {
                if (pv2nome_ == value)
                    return;
                pv2nome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv2nome)));
            }
        }

        private string pv3nome_ = "PV3"; // em mySql, char30

        public string pv3nome
        {
            get
            {
                return pv3nome_;
            }
            set
            {
                if (pv3nome_ == value)
                    return;
                pv3nome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv3nome)));
            }
        }

        private string pv4nome_ = "PV4"; // em mySql, char30

        public string pv4nome
        {
            get
            {
                return pv4nome_;
            }
            set
            {
                if (pv4nome_ == value)
                    return;
                pv4nome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv4nome)));
            }
        }

        /// <summary>
        /// The calculation text is stored exactly as given; this class never evaluates it.
        /// </summary>
        private string pv1calculo_ = ""; // em mySql, char50

        public string pv1calculo
        {
            get
            {
                return pv1calculo_;
            }
            set
            {
                if (pv1calculo_ == value)
                    return;
                pv1calculo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv1calculo)));
            }
        }

        private string pv2calculo_ = ""; // em mySql, char50

        public string pv2calculo
        {
            get
            {
                return pv2calculo_;
            }
            set
            {
                if (pv2calculo_ == value)
                    return;
                pv2calculo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv2calculo)));
            }
        }

        private string pv3calculo_ = ""; // em mySql, char50

        public string pv3calculo
        {
            get
            {
                return pv3calculo_;
            }
            set
            {
                if (pv3calculo_ == value)
                    return;
                pv3calculo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv3calculo)));
            }
        }

        private string pv4calculo_ = ""; // em mySql, char50

        public string pv4calculo
        {
            get
            {
                return pv4calculo_;
            }
            set
            {
                if (pv4calculo_ == value)
                    return;
                pv4calculo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(pv4calculo)));
            }
        }

        /// <summary>
        /// Leaves every field at its initializer default and raises no notifications. ano stays
        /// empty.
        /// </summary>
        public ArtigoTipo()
        {
        }

        /// <summary>
        /// Each assignment goes through its property setter, so only a value that differs from the
        /// default raises a notification. For example, _producttype "P" equals the default and
        /// returns early silently, while "S" is stored and notified. The same applies to an empty
        /// _desig and a _tipo of 0.
        /// </summary>
        public ArtigoTipo(DateTime _datatrabalho, short _tipo, string _producttype, string _desig)
        {
            // The year string comes from GlobalHelper.ano, called with the working date and 2; its
            // format is decided there.
            ano = GlobalHelper.ano(_datatrabalho, 2);
            id = _tipo;
            producttype = _producttype;
            desig = _desig;
        }
    }
}
