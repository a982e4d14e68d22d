using System;
using System.ComponentModel;
using System.Xml.Serialization;
using symeNex.Helpers;

namespace symeNex.Models
{
    /// <summary>
    /// Vehicle plate kept as a country and a code and exposed as "PAIS.CODIGO". The country starts
    /// as "PT".
    /// </summary>
    [Serializable]
    public class MatriculaAuto: BaseClass
    {
        private string _matricula = "";
        private string _codigo = "";
        private string _pais = "PT";

        /// <summary>
        /// Equality compares only the formatted matricula text. Two instances with country "PT" and
        /// code "12AB" are equal whatever else differs.
        /// </summary>
        public override bool Equals(Object obj)
        {
            // Verificar se obj nulo, ou se não é MatriculaAuto
            if ((obj == null) || !(obj is MatriculaAuto))
            {
                return false;
            }
            return ((MatriculaAuto)obj).matricula == this.matricula;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [XmlIgnore]
        public string matricula
        {
            get
            {
                    // Rebuilt from the stored country and code on each read. It returns "" only
                    // when both stored fields are empty.
                    return (!string.IsNullOrEmpty(_pais + _codigo)) ? _pais.Trim() + "." + codigo.Trim() : "";
            }
            set
            {
                // A null value is ignored and raises no notification.
                if (value == null) return;
                // Setter da Propriedade da Matrícula
                setMatricula(value);
                // Notificar alteração na Matrícula
                OnPropertyChanged(new PropertyChangedEventArgs("matricula"));
            }
        }

        [XmlIgnore]
        public string pais
        {
            get
            {
                return _pais;
            }
            // Goes through matricula so the code is kept and trimmed. The only notification raised
            // is "matricula"; none is raised for "pais".
            set
            {
                // Setter da Propriedade da País e actualizar Matrícula
                matricula = getMatricula(value, codigo);
            }
        }

        [XmlIgnore]
        public string codigo
        {
            get
            {
                return _codigo;
            }
            // Same route as pais: keeps the current country and raises only the "matricula"
            // notification.
            set
            {
                // Setter da Propriedade do Código e actualizar Matrícula
                matricula = getMatricula(pais, value);
            }
        }

        /// <summary>
        /// Construtor
        /// </summary>
        public MatriculaAuto() : base()
        {
        }

        /// <summary>
        /// Construtor
        /// </summary>
        public MatriculaAuto(string matricula_) : base()
        {
            // The argument is dereferenced in setMatricula, so a null string throws
            // NullReferenceException.
            setMatricula(matricula_);
        }
        /// <summary>
        /// Construtor
        /// </summary>
        public MatriculaAuto(string pais_, string codigo_) : base()
        {
            setMatricula(getMatricula(pais_, codigo_));
        }

        /// <summary>
        /// Splits at the first dot only when it is past position 0. With no dot or a leading dot,
        /// the previous country is kept and the whole trimmed text becomes the code. Example:
        /// "1234ABC" on a new instance reads back as "PT.1234ABC".
        /// </summary>
        private void setMatricula(string matricula_)
        {
            // Procurar primeiro ponto
            var p = matricula_.IndexOf(".");
            // Se encontrou o primeiro ponto -> Separar PAÍS.CÓDIGO
            _pais = (p > 0) ? GlobalHelper.left(matricula_, p, 0) : _pais; // Mantém o país na memória
            _codigo = (p > 0) ? GlobalHelper.substring(matricula_, p+1, 0) : matricula_.Trim(); // Considera toda a string caso não encontre o ponto, ou toda a substring depois do ponto
            // Preencher variáveis globais de Memória, que será usada pelas outras propriedades
            _matricula = getMatricula(_pais, _codigo);
        }

        /// <summary>
        /// Transforma Pais e Código em Matrícula
        /// </summary>
        public static string getMatricula(string pais_, string codigo_)
        {
            // Formatar Matrícula
            return pais_.Trim() + "." + codigo_.Trim();
        }

        /// <summary>
        /// Transforma Matricula em Código
        /// </summary>
        public static string getCodigo(string matricula_)
        {
            var p = matricula_.IndexOf(".");
            // Se encontrou o primeiro ponto -> Considerar código depois do ponto
            return (p > 0) ? GlobalHelper.substring(matricula_, p + 1, 0).Trim() : matricula_.Trim(); // Considera toda a string caso não encontre o ponto, ou toda a substring depois do ponto
        }

        /// <summary>
        /// Transforma Matricula em País
        /// </summary>
        public static string getPais(string matricula_)
        {
            var p = matricula_.IndexOf(".");
            // Unlike setMatricula, which keeps the previous country, this returns "" when there is
            // no dot past the first character.
            return (p > 0) ? GlobalHelper.left(matricula_, p, 0) : ""; // País que existe no Início da String
        }
    }
}
