using System.CodeDom.Compiler;
using System.ServiceModel;

namespace ixreFen.Models
{
	/// <remarks>Contrato do serviço e-fatura da AT (RegisterInvoice), usado por faturasClient.</remarks>
	[GeneratedCodeAttribute("System.ServiceModel", "3.0.0.0")]
	[ServiceContractAttribute(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/", ConfigurationName = "ixreFen.Models.faturas")]
	public interface faturas
	{
		[OperationContractAttribute(Action = "http://servicos.portaldasfinancas.gov.pt/faturas/RegisterInvoice", ReplyAction = "*")]
		[XmlSerializerFormatAttribute()]
		RegisterInvoiceResponse RegisterInvoice(RegisterInvoiceRequest request);
	}
}
