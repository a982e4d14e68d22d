/*
 * Holds one setting with id, user_id, codigo, designacao and value. Each setter skips an equal
 * value and otherwise stores it and passes its name to OnPropertyChanged. The backing fields are
 * private, so derived classes reach them only through the properties. This class has no XmlRoot
 * attribute, so XmlSerializer would use the class name as the root element.
 */
using symeNex.Models;
using System.ComponentModel;

namespace selneRix.Models
{
    public class Setting : BaseClass
    {
        /// <summary>
        /// id_ and user_id_ have no initializer and so start at 0; the strings start empty.
        /// </summary>
        private int id_;
        private int user_id_;
        private string codigo_ = "";
        private string designacao_ = "";
        private string value_ = "";

        public int id
        {
            get { return id_; }
            set
            {
                if (id_ == value)
                    return;
                id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        public string codigo
        {
            get { return codigo_; }
            set
            {
                if (codigo_ == value)
                    return;
                codigo_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("codigo"));
            }
        }

        public int user_id
        {
            get { return user_id_; }
            set
            {
                if (user_id_ == value)
                    return;
                user_id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("user_id"));
            }
        }

        public string designacao
        {
            get { return designacao_; }
            set
            {
                if (designacao_ == value)
                    return;
                designacao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("designacao"));
            }
        }

        public string value
        {
            get { return value_; }
            set
            {
                // Inside this setter, value is the implicit setter parameter, not the property, so
                // the comparison checks the incoming text against the stored value_.
                if (value_ == value)
                    return;
                value_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs("value"));
            }
        }

    }
}
