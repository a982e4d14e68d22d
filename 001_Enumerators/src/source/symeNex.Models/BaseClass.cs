/*
 * Gives models a shared change flag and per-property validation errors. IDataErrorInfo bindings
 * read the errors through the indexer and Error. Derived classes record errors with AddError and
 * ClearError and call OnPropertyChanged from their setters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace symeNex.Models
{
    /// <summary>
    /// Base dos modelos: notificação de alterações, estado (novo/edição/alterado) e erros de validação por propriedade
    /// </summary>
    [Serializable]
    public class BaseClass : INotifyPropertyChanged, IDataErrorInfo
    {
        private readonly Dictionary<string, string> _errors = new Dictionary<string, string>();

        /// <summary>
        /// Handlers stay out of binary serialization, so listeners are not carried along with a
        /// serialized model.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        [XmlIgnore]
        public bool IsNew { get; set; } = true;
        [XmlIgnore]
        public bool IsEditMode { get; set; }
        [XmlIgnore]
        public bool HasChanges { get; set; }
        [XmlIgnore]
        public bool IsChecked { get; set; }
        [XmlIgnore]
        public bool HasErrors { get { return _errors.Count > 0; } }
        [XmlIgnore]
        public string Error { get { return string.Join(Environment.NewLine, _errors.Values); } }

        [XmlIgnore]
        public virtual string this[string propertyName]
        {
            // A null or unknown property name yields null, which bindings read as no error.
            get { return propertyName != null && _errors.ContainsKey(propertyName) ? _errors[propertyName] : null; }
        }

        protected string AddError(string propertyName, string message)
        {
            _errors[propertyName] = message;
            return message;
        }

        protected void ClearError(string propertyName)
        {
            _errors.Remove(propertyName);
        }

        protected void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            // Any raised change marks the object as changed, even when no handler is attached.
            HasChanges = true;
            PropertyChanged?.Invoke(this, e);
        }
    }
}
