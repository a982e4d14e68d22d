using symeNex.Models;

namespace symeNex.Helpers
{
    public static class VisualSettingsHelper
    {
        public static VisualSettings FromXmlString(string xml_)
        {
            return string.IsNullOrWhiteSpace(xml_) ? new VisualSettings() : XmlHelper.GetFromDeserializedString<VisualSettings>(xml_);
        }

        public static string ToXmlString(VisualSettings visualSettings_)
        {
            return XmlHelper.SerializeToString(visualSettings_);
        }
    }
}
