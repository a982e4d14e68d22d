using System.Xml.Serialization;
using symeNex.Models;

namespace symeNex.Helpers
{
    public static class VisualSettingsHelper
    {
        // Background e Foreground (Brush) ficam fora do XML: o XmlSerializer não conhece os tipos de Brush que guardam
        private static readonly XmlSerializer serializer = CriaSerializer();

        /// <summary>
        /// Built once into the static field. An XmlSerializer created with XmlAttributeOverrides is
        /// not cached by the framework, so building one per call would generate a new assembly
        /// every time.
        /// </summary>
        private static XmlSerializer CriaSerializer()
        {
            var ignora = new XmlAttributes { XmlIgnore = true };
            var overrides = new XmlAttributeOverrides();
            overrides.Add(typeof(VisualSettings), "Background", ignora);
            return new XmlSerializer(typeof(VisualSettings), overrides);
        }

        /// <summary>
        /// Null, empty or whitespace input returns default settings without parsing.
        /// </summary>
        public static VisualSettings FromXmlString(string xml_)
        {
            return string.IsNullOrWhiteSpace(xml_) ? new VisualSettings() : XmlHelper.GetFromDeserializedString<VisualSettings>(xml_, serializer);
        }

        public static string ToXmlString(VisualSettings visualSettings_)
        {
            return XmlHelper.SerializeToString(visualSettings_ ?? new VisualSettings(), serializer); // sem definições grava as de omissão, que FromXmlString lê de volta
        }
    }
}
