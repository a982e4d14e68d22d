using System;
using System.CodeDom.Compiler;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace ixreFen.Models
{
	/// <remarks>NIF de cliente estrangeiro: número e país, como no envelope de claSendDoc_AT.</remarks>
	[GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
	[SerializableAttribute()]
	[XmlTypeAttribute(AnonymousType = true, Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
	public class InternationalCustomerTaxID
	{
		[XmlElementAttribute(Form = XmlSchemaForm.Unqualified, Order = 0)]
		public string TaxIDNumber { get; set; }

		[XmlElementAttribute(Form = XmlSchemaForm.Unqualified, Order = 1)]
		public string TaxIDCountry { get; set; }
	}
}
