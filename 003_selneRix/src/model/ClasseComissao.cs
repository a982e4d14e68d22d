/*
 * Holds one commission rate keyed by an article class and an entity class, plus a year. The key
 * comcl is derived on every read by joining the two classes.
 */
using System;
using System.ComponentModel;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Models
{
    public class ClasseComissao : BaseClass
    {
        /// <summary>
        /// Article class comes first: artcl "01" and entcl "A" give "01A", and two empty values
        /// give "". comcl has no setter and raises no notification of its own, so a binding on it
        /// is not told when artcl or entcl change.
        /// </summary>
        public string comcl
        {
            get
            {
                return _artcl + _entcl;
            }
        }

        /// <summary>
        /// Evaluated once per instance at creation, through GlobalHelper.ano with the current clock
        /// and 2.
        /// </summary>
        private string _ano = GlobalHelper.ano(DateTime.Now, 2);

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

        private string _entcl = "";

        public string entcl
        {
            get { return _entcl; }
            set
            {
                if (_entcl == value)
                    return;
                _entcl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("entcl"));
            }
        }

        private string _artcl = "";

        public string artcl
        {
            get { return _artcl; }
            set
            {
                if (_artcl == value)
                    return;
                _artcl = value;
                OnPropertyChanged(new PropertyChangedEventArgs("artcl"));
            }
        }

        private decimal _taxa = 0.0m; // em sqlexpress, decimal 5,3

        public decimal taxa
        {
            get { return _taxa; }
            set
            {
                if (_taxa == value)
                    return;
                _taxa = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(taxa)));
            }
        }

        public ClasseComissao()
        {
        }
    }

}
