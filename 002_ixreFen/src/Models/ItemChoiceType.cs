using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ixreFen.Models
{
	/// <remarks>Elemento do valor da linha (RegisterInvoiceTypeLine.Item).</remarks>
	[GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
	[SerializableAttribute()]
	[XmlTypeAttribute(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/", IncludeInSchema = false)]
	public enum ItemChoiceType
	{
		CreditAmount,
		DebitAmount,
	}
}
