/*
 * Holds one record of an id, a designation, who added it and when, and a status with the user and
 * date of its last change. Each setter stores a value only when it differs from the current one
 * and then reports the change by name through OnPropertyChanged.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    /// XmlSerializer names the root element "Caixa". It needs the public parameterless constructor
    /// at the end of the class to create instances when reading.
    /// </summary>
    [XmlRoot("Caixa")]
    public class Caixa : BaseClass
    {
        /// <summary>
        /// Backing fields are protected, so derived classes can assign them directly without the
        /// equality check or a notification.
        /// </summary>
        protected int Id_;
        public int Id
        {
            get { return Id_; }
            set
            {
                if (Id_ == value)
                {
                    return;
                }
                Id_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Id)));
            }
        }

        protected string Designacao_ = "";
        public string Designacao
        {
            get { return Designacao_; }
            set
            {
                if (Designacao_ == value)
                {
                    return;
                }
                Designacao_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Designacao)));
            }
        }

        /// <summary>
        /// Nullable, and the lifted == treats two nulls as equal, so assigning null to an unset
        /// date returns early without notifying.
        /// </summary>
        protected DateTime? AddData_ = null;
        public DateTime? AddData
        {
            get { return AddData_; }
            set
            {
                if (AddData_ == value)
                {
                    return;
                }
                AddData_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AddData)));
            }
        }

        /// <summary>
        /// Has no initializer, so it starts as null, while Designacao and Status start empty. Code
        /// that reads it must allow for null; StatusUser_ behaves the same way.
        /// </summary>
        protected string AddUser_;
        public string AddUser
        {
            get { return AddUser_; }
            set
            {
                if (AddUser_ == value)
                {
                    return;
                }
                AddUser_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(AddUser)));
            }
        }

        protected string Status_ = "";
        public string Status
        {
            get { return Status_; }
            set
            {
                if (Status_ == value)
                {
                    return;
                }
                Status_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(Status)));
            }
        }

        /// <summary>
        /// Nothing in this class updates StatusData or StatusUser when Status changes. Callers set
        /// all three independently.
        /// </summary>
        protected DateTime? StatusData_ = null;
        public DateTime? StatusData
        {
            get { return StatusData_; }
            set
            {
                if (StatusData_ == value)
                {
                    return;
                }
                StatusData_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusData)));
            }
        }

        protected string StatusUser_;
        public string StatusUser
        {
            get { return StatusUser_; }
            set
            {
                if (StatusUser_ == value)
                {
                    return;
                }
                StatusUser_ = value;
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(StatusUser)));
            }
        }

        public Caixa()
        {
        }

    }
}
