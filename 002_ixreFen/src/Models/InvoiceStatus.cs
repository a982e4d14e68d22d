using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ixreFen.Models
{
	/// <remarks>Estado do documento comunicado ao serviço e-fatura (N normal, A anulado).</remarks>
	[GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
	[SerializableAttribute()]
	[XmlTypeAttribute(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
	public enum InvoiceStatus
	{
		N,
		A,
	}
}
