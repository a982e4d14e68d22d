/*
 * Keeps a registration string of the form pais.codigo in step with its two parts. Setting
 * matricula splits the text at the first dot into pais_ and codigo_. Setting pais or codigo builds
 * a new combined string through getMatricula and feeds it back into the matricula setter. The
 * three values are thus updated together, and only a matricula change event is raised. Every
 * property carries XmlIgnore, so XmlSerializer writes none of the properties declared here.
 */
using System;
using System.ComponentModel;
using symeNex.Commands;
using System.Xml.Serialization;
using symeNex.Helpers;

namespace selneRix.Models
{
    public class VeiculoMatricula : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]
        private string matricula_ = "";
        private DateTime? matriculadt_;
        private int veiculo_id_;

        /// <summary>
        /// pais_ defaults to "PT" while matricula_ starts empty, so the parts and the combined
        /// string disagree until a setter runs.
        /// </summary>
        private string pais_ = "PT";
        private string codigo_ = "";

        private string marca_ = "";
        private string modelo_ = "";

        #endregion

        #region [Construtor]

        public VeiculoMatricula()
            : base()
        {

        }

        #endregion

        #region [Propriedades]
        [XmlIgnore]
        public string matricula
        {
            get { return matricula_; }
            set
            {
                if (matricula_ == value)
                    return;

                // The value must not be null, since setMatricula calls IndexOf on it.
                setMatricula(value);

                OnPropertyChanged(new PropertyChangedEventArgs("matricula"));
            }
        }
        [XmlIgnore]
        public string pais
        {
            get { return pais_; }
            set
            {
                // getMatricula stores both arguments before returning. If the trimmed result
                // equals the current matricula_, the setter returns early and the untrimmed
                // arguments stay in pais_ and codigo_.
                matricula = getMatricula(value, this.codigo);
            }
        }
        [XmlIgnore]
        public string codigo
        {
            get { return codigo_; }
            set
            {
                matricula = getMatricula(this.pais, value);
            }
        }
        [XmlIgnore]
        public DateTime? matriculadt
        {
            get { return matriculadt_; }
            set
            {
                if (matriculadt_ == value)
                    return;

                matriculadt_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("matriculadt"));
            }
        }
        [XmlIgnore]
        public int veiculo_id
        {
            get { return veiculo_id_; }
            set
            {
                if (veiculo_id_ == value)
                    return;

                veiculo_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("veiculo_id"));
            }
        }

        [XmlIgnore]
        public string marca
        {
            get { return marca_; }
            set
            {
                if (marca_ == value)
                    return;

                marca_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("marca"));
            }
        }
        [XmlIgnore]
        public string modelo
        {
            get { return modelo_; }
            set
            {
                if (modelo_ == value)
                    return;

                modelo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("modelo"));
            }
        }

        #endregion
        
        private void setMatricula( string _matricula )
        {
            // IndexOf finds the first dot. For "PT.12.34", i is 2, and codigo_ is taken from
            // GlobalHelper.substring starting at index 3.
            int i = _matricula.IndexOf( "." );
            this.pais_ = symeNex.Helpers.GlobalHelper.left( _matricula, i );
            this.codigo_ = symeNex.Helpers.GlobalHelper.substring( _matricula, i + 1 );
            matricula_ = _matricula;
        }
        /// <summary>
        /// Public and with side effects. Besides returning pais and codigo joined by a dot with
        /// surrounding spaces trimmed, it overwrites pais_ and codigo_ without raising events.
        /// Neither argument may be null, because Trim is called on both.
        /// </summary>
        public string getMatricula( string _pais, string _codigo )
        {
            this.pais_ = _pais;
            this.codigo_ = _codigo;
            return _pais.Trim() + "." + _codigo.Trim();
        }
    }


}
