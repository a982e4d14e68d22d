/*
 * Five string properties on symeNex.Models.BaseClass follow one pattern. The setter returns early
 * when Object.Equals finds the value unchanged. Otherwise it stores the value and calls
 * OnPropertyChanged with the property name as written, so a listener sees one notification for
 * each actual change.
 */
using System;
using System.ComponentModel;

namespace selneRix.Models
{
    public class FornecedorBasic : symeNex.Models.BaseClass
    {
        private string fornecedor_ = "";
        public string fornecedor
        {
            get { return fornecedor_; }
            set
            {
                if (Object.Equals(fornecedor_, value)) { return; }
                fornecedor_ = value;
                // The string passed here must match the property name exactly, or listeners that
                // filter on the name will not react.
                OnPropertyChanged(new PropertyChangedEventArgs("fornecedor"));
            }
        }

        private string nomecom_ = "";
        public string nomecom
        {
            get { return nomecom_; }
            set
            {
                if (Object.Equals(nomecom_, value)) { return; }
                nomecom_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nomecom"));
            }
        }

        private string nome_ = "";
        public string nome
        {
            get { return nome_; }
            set
            {
                if (Object.Equals(nome_, value)) { return; }
                nome_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("nome"));
            }
        }

        /// <summary>
        /// contrib is the only field here with a non-empty default. A new instance already carries
        /// this value, and reading it returns that string until something else is assigned.
        /// </summary>
        private string contrib_ = "PT999999990";
        public string contrib
        {
            get { return contrib_; }
            set
            {
                if (Object.Equals(contrib_, value)) { return; }
                contrib_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("contrib"));
            }
        }

        private string bi_ = "";
        public string bi
        {
            get { return bi_; }
            set
            {
                if (Object.Equals(bi_, value)) { return; }
                bi_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("bi"));
            }
        }
    }
}
