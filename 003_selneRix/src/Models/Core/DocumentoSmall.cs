/*
 * Nine properties, each backed by a private field and built on symeNex.Models.BaseClass, form a
 * change-notifying record. Each setter returns early when Object.Equals finds the value unchanged.
 * Otherwise it stores the value and calls OnPropertyChanged with the property's name, so assigning
 * the same value again raises nothing.
 */
using System;
using System.ComponentModel;

namespace selneRix.Models
{
    public class DocumentoSmall : symeNex.Models.BaseClass
    {
        private string ano_ = "";
        /// <summary>
        /// String properties start as empty strings rather than null, so a new instance reads ""
        /// until it is assigned. Assigning null is accepted and does notify, because null differs
        /// from "".
        /// </summary>
        public string ano { get { return ano_; } set { if (Object.Equals(ano_, value)) { return; } ano_ = value; OnPropertyChanged(new PropertyChangedEventArgs("ano")); } }

        private string codigo_ = "";
        public string codigo { get { return codigo_; } set { if (Object.Equals(codigo_, value)) { return; } codigo_ = value; OnPropertyChanged(new PropertyChangedEventArgs("codigo")); } }

        private string desig_ = "";
        public string desig { get { return desig_; } set { if (Object.Equals(desig_, value)) { return; } desig_ = value; OnPropertyChanged(new PropertyChangedEventArgs("desig")); } }

        private string desigfiscal_ = "";
        public string desigfiscal { get { return desigfiscal_; } set { if (Object.Equals(desigfiscal_, value)) { return; } desigfiscal_ = value; OnPropertyChanged(new PropertyChangedEventArgs("desigfiscal")); } }

        private string abrev_ = "";
        public string abrev { get { return abrev_; } set { if (Object.Equals(abrev_, value)) { return; } abrev_ = value; OnPropertyChanged(new PropertyChangedEventArgs("abrev")); } }

        private string tipo_ = "";
        public string tipo { get { return tipo_; } set { if (Object.Equals(tipo_, value)) { return; } tipo_ = value; OnPropertyChanged(new PropertyChangedEventArgs("tipo")); } }

        private string classe_ = "";
        public string classe { get { return classe_; } set { if (Object.Equals(classe_, value)) { return; } classe_ = value; OnPropertyChanged(new PropertyChangedEventArgs("classe")); } }

        /// <summary>
        /// registado is an int, not a bool, so any integer is stored as given. Object.Equals
        /// compares the boxed ints by value.
        /// </summary>
        private int registado_ = 0;
        public int registado { get { return registado_; } set { if (Object.Equals(registado_, value)) { return; } registado_ = value; OnPropertyChanged(new PropertyChangedEventArgs("registado")); } }

        /// <summary>
        /// registadodt starts as null. For DateTime?, Object.Equals compares the underlying values,
        /// so setting an equal date, or null over null, raises no notification.
        /// </summary>
        private DateTime? registadodt_ = null;
        public DateTime? registadodt { get { return registadodt_; } set { if (Object.Equals(registadodt_, value)) { return; } registadodt_ = value; OnPropertyChanged(new PropertyChangedEventArgs("registadodt")); } }
    }
}
