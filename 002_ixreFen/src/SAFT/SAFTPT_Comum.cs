using System;
using System.Xml.Serialization;

namespace ixreFen
{
    // Morada PT do SAF-T (1.01_01, 1.03_01, 1.04_01) e da comunicação de documentos de transporte.
    // Sem namespace próprio: toma o namespace do AuditFile que a contém.
    public class AddressStructurePT
    {
        public string AddressDetail { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        [XmlIgnore] public string Addressdetail { get => AddressDetail; set => AddressDetail = value; }
    }

    public enum MovementStatus { N, T, A, F, R }

    public enum MovementType { GR, GT, GA, GC, GD }

    // Pedido de comunicação de documento de transporte (AT, documentosTransporte)
    [XmlRoot(Namespace = "https://servicos.portaldasfinancas.gov.pt/sgdtws/documentosTransporte/")]
    public class envioDocumentoTransporteRequest
    {
        public StockMovement envioDocumentoTransporteRequestElem { get; set; }
    }

    public class StockMovement
    {
        public string TaxRegistrationNumber { get; set; }
        public string CompanyName { get; set; }
        public AddressStructurePT CompanyAddress { get; set; }
        public MovementStatus MovementStatus { get; set; }
        [XmlElement(DataType = "date")] public DateTime MovementDate { get; set; }
        public MovementType MovementType { get; set; }
        public DateTime MovementStartTime { get; set; }
    }
}
