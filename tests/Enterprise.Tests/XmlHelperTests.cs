/*
 * Round-trips a small class through XmlHelper. It is written to a file, read back from a string,
 * and validated against an inline XSD saved in a new temporary folder. It also checks that a bad
 * value or a foreign namespace makes validation throw, and how the two string readers treat
 * malformed XML.
 */
using System;
using System.IO;
using symeNex.Helpers;
using Xunit;

namespace Enterprise.Tests
{
    public class XmlHelperTests
    {
        /// <summary>
        /// Its element names Codigo and Quant match the schema in Xsd.
        /// </summary>
        public class Artigo
        {
            public string Codigo { get; set; }
            public decimal Quant { get; set; }
        }

        private const string Xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='Artigo'><xs:complexType><xs:sequence>" +
            "<xs:element name='Codigo' type='xs:string'/><xs:element name='Quant' type='xs:decimal'/></xs:sequence></xs:complexType></xs:element></xs:schema>";

        [Fact]
        public void Serializa_desserializa_e_valida_com_xsd()
        {
            string pasta = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string xml = Path.Combine(pasta, "artigo.xml"), xsd = Path.Combine(pasta, "artigo.xsd");
            File.WriteAllText(xsd, Xsd);

            XmlHelper.SerializeToFile(new Artigo { Codigo = "A1", Quant = 2.5m }, xml);
            Assert.Equal(2.5m, XmlHelper.DeserializeFromString<Artigo>(File.ReadAllText(xml)).Quant);
            Assert.True(XmlHelper.Validate(xml, xsd));

            // Replacing 2.5 with 'x' breaks the xs:decimal type, and Validate throws rather than
            // returning false.
            File.WriteAllText(xml, File.ReadAllText(xml).Replace("2.5", "x"));
            Assert.ThrowsAny<Exception>(() => XmlHelper.Validate(xml, xsd));
            string outro = Path.Combine(pasta, "outro.xml");
            // The root here is in the namespace urn:outro, not the schema's no-namespace Artigo
            // element, so validation throws as well.
            File.WriteAllText(outro, "<Artigo xmlns='urn:outro'><Codigo>A1</Codigo></Artigo>");
            Assert.ThrowsAny<Exception>(() => XmlHelper.Validate(outro, xsd));
            // On malformed XML, DeserializeFromString returns null, while
            // GetFromDeserializedString still returns an object.
            Assert.Null(XmlHelper.DeserializeFromString<Artigo>("<lixo"));
            Assert.NotNull(XmlHelper.GetFromDeserializedString<Artigo>("<lixo"));
        }
    }
}
