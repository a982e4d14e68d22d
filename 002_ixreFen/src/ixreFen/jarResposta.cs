/*
 * Classes that XmlSerializer uses to read the response element. Its repeated children go into
 * Items in document order, and the code attribute goes into code.
 */
using System.Xml.Serialization;

namespace ixreFen.jarResposta
{
    // Resposta (XML) do cliente Java da AT (FACTEMICLI) às operações validar/enviar SAF-T.
    [XmlRoot("response", Namespace = "", IsNullable = false)]
    public class response
    {
        [XmlElement("errors", typeof(errorType))]
        [XmlElement("totalFaturas", typeof(string))]
        [XmlElement("totalCreditos", typeof(string))]
        [XmlElement("totalDebitos", typeof(string))]
        [XmlElement("warning", typeof(string))]
        [XmlElement("idFicheiro", typeof(string))]
        [XmlElement("nomeFicheiro", typeof(string))]
        [XmlElement("createdDate", typeof(string))]
        [XmlChoiceIdentifier("ItemsElementName")]
        public object[] Items { get; set; }

        /// <summary>
        /// This array is filled in parallel with Items: entry i names the element that Items[i]
        /// came from. That is needed because seven of the eight choices are read as plain strings.
        /// </summary>
        [XmlIgnore] public ItemsChoiceType[] ItemsElementName { get; set; }

        [XmlAttribute] public string code { get; set; }
    }

    public class errorType
    {
        [XmlElement("error")] public string[] error { get; set; }
    }

    [XmlType(IncludeInSchema = false)]
    public enum ItemsChoiceType { errors, totalFaturas, totalCreditos, totalDebitos, warning, idFicheiro, nomeFicheiro, createdDate }
}
