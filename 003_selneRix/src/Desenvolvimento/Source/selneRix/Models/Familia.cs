/*
 * Holds one familia record as a change-notifying model: each settable property stores a differing
 * value in its backing field and raises PropertyChanged through the inherited OnPropertyChanged
 * with the property's name, and returns early on an equal one. The familia string is the shared
 * state from which codigo and parent are cut on every read, at a fixed width of familiatamanho_
 * characters, using GlobalHelper. Child records are kept in subfamilias, so a caller can build a
 * tree of Familia objects.
 */
using System;
using symeNex.Models;
using symeNex.Helpers;
using System.Collections.ObjectModel;

// implementa a classe familia
namespace selneRix.Models
{
    public class Familia : BaseClass
    {
        private string ano_ = "";
        /// <summary>
        /// Width used by codigo and parent to split familia; it is private and has no setter, so it
        /// stays 3 for every instance.
        /// </summary>
        private int familiatamanho_ = 3;
        private string familia_ = "";
        private string descricao_ = "";
        private string cliva_ = "";
        private string cldes_ = "";
        private string clcom_ = "";
        private short posenabled_ = 0;
        private byte website_ = 0;
        protected string _wsdesig = "";
        protected DateTime? _wssyncdt = null;
        protected short _wscollinha = 0;
        private string vset_ = "";
        protected DateTime? _alterado = null;
        protected int _consol = 0;
        protected string _foto = "";

        public String ano { get { return ano_; } set { if (ano_ == value) return; ano_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("ano")); } }
        /// <summary>
        /// Computed on each read by passing familia_ and width 3 to GlobalHelper.right; there is no
        /// backing field, and no event of its own is raised, because the familia setter announces
        /// only "familia".
        /// </summary>
        public String codigo { get { return GlobalHelper.right(familia_, familiatamanho_); } }
        /// <summary>
        /// Passes familia_.Length - 3 as the length, so a six-character familia such as "001002"
        /// gives substring(familia_, 0, 3); for a familia shorter than 3 characters the length
        /// passed is negative, and the outcome is left to GlobalHelper.substring.
        /// </summary>
        public String parent { get { return GlobalHelper.substring(familia_, 0, familia_.Length - familiatamanho_); } }
        /// <summary>
        /// The value is trimmed before it is stored, while the early-return check compares the
        /// untrimmed value; Trim on a null value throws NullReferenceException.
        /// </summary>
        public String familia { get { return familia_; } set { if (familia_ == value) return; familia_ = value.Trim(); OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("familia")); } }
        public String descricao { get { return descricao_; } set { if (descricao_ == value) return; descricao_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("descricao")); } }
        public String cliva { get { return cliva_; } set { if (cliva_ == value) return; cliva_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cliva")); } }
        public String cldes { get { return cldes_; } set { if (cldes_ == value) return; cldes_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("cldes")); } }
        public String clcom { get { return clcom_; } set { if (clcom_ == value) return; clcom_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("clcom")); } }
        public short posenabled { get { return posenabled_; } set { if (posenabled_ == value) return; posenabled_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("posenabled")); } }
        public byte website { get { return website_; } set { if (website_ == value) return; website_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("website")); } }
        public DateTime? wssyncdt { get { return _wssyncdt; } set { if (_wssyncdt == value) return; _wssyncdt = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("wssyncdt")); } }
        public string wsdesig { get { return _wsdesig; } set { if (_wsdesig == value) return; _wsdesig = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("wsdesig")); } }
        public Int16 wscollinha { get { return _wscollinha; } set { if (_wscollinha == value) return; _wscollinha = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("wscollinha")); } }
        public string vset { get { return vset_; } set { if (vset_ == value) return; vset_ = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("vset")); } }
        public DateTime? alterado { get { return _alterado; } set { if (_alterado == value) return; _alterado = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("alterado")); } }
        public int consol { get { return _consol; } set { if (_consol == value) return; _consol = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("consol")); } }
        public string foto { get { return _foto; } set { if (_foto == value) return; _foto = value; OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("foto")); } }
        /// <summary>
        /// Auto-property with no initializer, so it is null until a caller assigns a collection,
        /// and replacing it raises no PropertyChanged.
        /// </summary>
        public ObservableCollection<Familia> subfamilias { get; set; }
    }
}
