using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace ixreFen.Models
{
	/// <remarks>Tipo de documento comunicado ao serviço e-fatura.</remarks>
	[GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
	[SerializableAttribute()]
	[XmlTypeAttribute(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
	public enum InvoiceType
	{
		FT,
		FS,
		FR,
		ND,
		NC,
	}
}
