using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ixreFen.Models
{
	/// <remarks>Resposta do serviço e-fatura (RegisterInvoiceResponseElem).</remarks>
	[GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
	[SerializableAttribute()]
	[XmlTypeAttribute(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
	public class RegisterInvoiceResponseType
	{
	}
}
