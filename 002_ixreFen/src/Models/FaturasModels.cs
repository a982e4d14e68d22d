/*
 * Declares the SOAP contract for the one RegisterInvoice operation on the e-fatura service, plus
 * the XML types and enums its messages refer to; a channel built on faturas sends a
 * RegisterInvoiceRequest and returns the RegisterInvoiceResponse.
 */
using System.ServiceModel;
using System.Xml.Serialization;

namespace ixreFen.Models
{
    // Contrato e tipos do serviço e-fatura (RegisterInvoice) que faltam a Reference.cs e RegisterInvoiceModels.cs.
    [ServiceContract(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/", ConfigurationName = "ixreFen.Models.faturas")]
    public interface faturas
    {
        /// <summary>
        /// ReplyAction "*" accepts a reply with any action, and XmlSerializerFormat routes messages
        /// and faults through XmlSerializer, so the XmlType attributes below decide the names used
        /// on the wire.
        /// </summary>
        [OperationContract(Action = "http://servicos.portaldasfinancas.gov.pt/faturas/RegisterInvoice", ReplyAction = "*")]
        [XmlSerializerFormat(SupportFaults = true)]
        RegisterInvoiceResponse RegisterInvoice(RegisterInvoiceRequest request);
    }

    [XmlType(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
    public class RegisterInvoiceResponseType
    {
    }

    [XmlType(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
    public class InternationalCustomerTaxID
    {
    }

    [XmlType(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/", IncludeInSchema = false)]
    public enum ItemChoiceType { CreditAmount, DebitAmount }

    [XmlType(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
    public enum InvoiceType { FT, FS, FR, ND, NC }

    [XmlType(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
    public enum InvoiceStatus { N, A }
}
