/*
 * Carries terminal fields that are all excluded from XML serialisation. Data starts at the local
 * time of construction, Nome starts as this machine's name, and the two UI strings start empty.
 */
using symeNex.Helpers;
using System;
using System.Windows;

namespace symeNex.Models
{
    public class TerminalBase : BaseClass
    {
        #region Contrutor
        [System.Xml.Serialization.XmlIgnore()]
        public Int32 Id { get; set; }
        [System.Xml.Serialization.XmlIgnore()]
        public Int32 Registados { get; set; }
        [System.Xml.Serialization.XmlIgnore()]
        public DateTime Data { get; set; } = DateTime.Now;
        [System.Xml.Serialization.XmlIgnore()]
        public String AppUi { get; set; } = string.Empty;
        [System.Xml.Serialization.XmlIgnore()]
        public String Ui { get; set; } = string.Empty;
        [System.Xml.Serialization.XmlIgnore()]
        public String Nome { get; set; } = Environment.MachineName.ToString();
        #endregion
    }
}
