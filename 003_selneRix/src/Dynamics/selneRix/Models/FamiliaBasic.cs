/*
 * Represents one family record with tamanho, ano, familia and descricao values, plus a list of
 * child records of the same type, which lets records nest into a tree. The four properties raise a
 * change event only when the new value differs from the stored one.
 */
using System.ComponentModel;
using symeNex.Commands;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace selneRix.Models
{
    public class FamiliaBasic : symeNex.Models.BaseClass
    {
        #region [Propriedades Privadas]

        /// <summary>
        /// tamanho starts at 2 rather than 0, so a new instance already reports 2. The strings
        /// start empty, not null.
        /// </summary>
        private int tamanho_ = 2;
        private string ano_ = "";
        private string familia_ = "";
        private string descricao_ = "";

        /// <summary>
        /// subfamilias is a public field, not a property. It stays null until some caller assigns a
        /// collection, so code walking the tree must check for null before enumerating it.
        /// Replacing the field raises no change event.
        /// </summary>
        public ObservableCollection<FamiliaBasic> subfamilias;
        #endregion

        #region [Construtor]

        public FamiliaBasic()
            : base()
        {
        }

        #endregion

        #region [Propriedades]
        public int tamanho
        {
            get { return tamanho_; }
            set
            {
                if (tamanho_ == value)
                    return;

                tamanho_ = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "tamanho" ) );
            }
        }
        public string ano
        {
            get { return ano_; }
            set
            {
                if (ano_ == value)
                    return;

                ano_ = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "ano" ) );
            }
        }
        public string familia
        {
            get { return familia_; }
            set
            {
                if (familia_ == value)
                    return;

                familia_ = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "familia" ) );
            }
        }
        public string descricao
        {
            get { return descricao_; }
            set
            {
                if (descricao_ == value)
                    return;

                descricao_ = value;
                OnPropertyChanged( new PropertyChangedEventArgs( "descricao" ) );
            }
        }

        #endregion
    }

}
