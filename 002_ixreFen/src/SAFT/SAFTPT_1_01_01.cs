/*
 * Maps the SAF-T PT 1.01_01 audit file onto classes for XmlSerializer. AuditFile is the root and
 * holds three parts: Header; MasterFiles, a list of customers, products and tax tables; and
 * SourceDocuments. SourceDocuments nests SalesInvoices, each Invoice, its Lines with Tax and
 * References, and DocumentTotals. Every type shares one XML namespace, so all elements are written
 * in it. Value-typed members such as decimals, dates and enums are always written, since none but
 * TaxExpirationDate has a Specified switch. Null references are left out.
 */
using System;
using System.Xml.Serialization;

// SAF-T PT 1.01_01 (SAFTPT1.01_01.xsd): só as classes e membros que claSAFTPT_1_01_01 usa, pela ordem do esquema.
// Os enums desta versão estão em Reference.cs; a morada PT é a de ixreFen (SAFTPT_Comum.cs).
namespace SAFTPT_1_01_01
{
    [XmlRoot(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class AuditFile
    {
        public Header Header { get; set; }
        /// <summary>
        /// Each object is written directly inside MasterFiles under the element name matching its
        /// runtime type: Customer, Product or TaxTable. Objects of any other type cannot be
        /// serialized.
        /// </summary>
        [XmlArrayItem("Customer", typeof(Customer), IsNullable = false)]
        [XmlArrayItem("Product", typeof(Product), IsNullable = false)]
        [XmlArrayItem("TaxTable", typeof(TaxTable), IsNullable = false)]
        public object[] MasterFiles { get; set; }
        public SourceDocuments SourceDocuments { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class Header
    {
        public string AuditFileVersion { get; set; }
        public string CompanyID { get; set; }
        public string TaxRegistrationNumber { get; set; }
        public TaxAccountingBasis TaxAccountingBasis { get; set; }
        public string CompanyName { get; set; }
        public string BusinessName { get; set; }
        /// <summary>
        /// The company address uses the type from the ixreFen namespace, not the AddressStructure
        /// declared below, which only customer addresses use.
        /// </summary>
        public ixreFen.AddressStructurePT CompanyAddress { get; set; }
        public string FiscalYear { get; set; }
        /// <summary>
        /// DataType date writes only the day part, dropping any time of day.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime StartDate { get; set; }
        [XmlElement(DataType = "date")] public DateTime EndDate { get; set; }
        public string CurrencyCode { get; set; }
        [XmlElement(DataType = "date")] public DateTime DateCreated { get; set; }
        public string TaxEntity { get; set; }
        public string ProductCompanyTaxID { get; set; }
        public string SoftwareCertificateNumber { get; set; }
        public string ProductID { get; set; }
        public string ProductVersion { get; set; }
        public string HeaderComment { get; set; }
        public string Telephone { get; set; }
        public string Email { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class AddressStructure
    {
        public string AddressDetail { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class Customer
    {
        public string CustomerID { get; set; }
        public string AccountID { get; set; }
        public string CustomerTaxID { get; set; }
        public string CompanyName { get; set; }
        /// <summary>
        /// A null address is simply omitted from the customer element.
        /// </summary>
        public AddressStructure BillingAddress { get; set; }
        public AddressStructure ShipToAddress { get; set; }
        public string SelfBillingIndicator { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class Product
    {
        public ProductType ProductType { get; set; }
        public string ProductCode { get; set; }
        public string ProductGroup { get; set; }
        public string ProductDescription { get; set; }
        public string ProductNumberCode { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class TaxTable
    {
        /// <summary>
        /// XmlElement on the array writes each entry as a repeated TaxTableEntry element with no
        /// wrapping element.
        /// </summary>
        [XmlElement("TaxTableEntry")] public TaxTableEntry[] TaxTableEntry { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class TaxTableEntry
    {
        private DateTime taxExpirationDate;
        public TaxType TaxType { get; set; }
        public string TaxCountryRegion { get; set; }
        public string TaxCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Assigning the date, including while deserializing, also sets TaxExpirationDateSpecified,
        /// so the element is written only for entries whose date was set.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime TaxExpirationDate { get => taxExpirationDate; set { taxExpirationDate = value; TaxExpirationDateSpecified = true; } }
        /// <summary>
        /// XmlSerializer reads this flag to decide whether TaxExpirationDate is written; setting it
        /// to false afterwards drops the element again.
        /// </summary>
        [XmlIgnore] public bool TaxExpirationDateSpecified { get; set; }
        /// <summary>
        /// One decimal holds either the tax amount or the percentage. ItemElementName chooses which
        /// element name is written or was read, so it must be set together with Item.
        /// </summary>
        [XmlElement("TaxAmount", typeof(decimal)), XmlElement("TaxPercentage", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType ItemElementName { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class SourceDocuments
    {
        public SourceDocumentsSalesInvoices SalesInvoices { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class SourceDocumentsSalesInvoices
    {
        public string NumberOfEntries { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal TotalCredit { get; set; }
        /// <summary>
        /// Invoices are written as repeated Invoice elements inside SalesInvoices; a null array
        /// writes none.
        /// </summary>
        [XmlElement("Invoice")] public SourceDocumentsSalesInvoicesInvoice[] Invoice { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class SourceDocumentsSalesInvoicesInvoice
    {
        public string InvoiceNo { get; set; }
        public InvoiceStatus InvoiceStatus { get; set; }
        public string Hash { get; set; }
        public string HashControl { get; set; }
        public string Period { get; set; }
        [XmlElement(DataType = "date")] public DateTime InvoiceDate { get; set; }
        public InvoiceType InvoiceType { get; set; }
        public string SelfBillingIndicator { get; set; }
        /// <summary>
        /// Without a DataType this is written as a full dateTime with the time of day, unlike the
        /// date-only fields.
        /// </summary>
        public DateTime SystemEntryDate { get; set; }
        public string CustomerID { get; set; }
        [XmlElement("Line")] public SourceDocumentsSalesInvoicesInvoiceLine[] Line { get; set; }
        public SourceDocumentsSalesInvoicesInvoiceDocumentTotals DocumentTotals { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class SourceDocumentsSalesInvoicesInvoiceLine
    {
        public string LineNumber { get; set; }
        public string ProductCode { get; set; }
        public string ProductDescription { get; set; }
        /// <summary>
        /// Quantity and UnitPrice are written even when zero.
        /// </summary>
        public decimal Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal UnitPrice { get; set; }
        [XmlElement(DataType = "date")] public DateTime TaxPointDate { get; set; }
        public References References { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The line amount is written under the name ItemElementName selects, CreditAmount or
        /// DebitAmount, so both properties must be set together.
        /// </summary>
        [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType2 ItemElementName { get; set; }
        public Tax Tax { get; set; }
        public string TaxExemptionReason { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class References
    {
        /// <summary>
        /// A null CreditNote leaves References empty.
        /// </summary>
        public CreditNote CreditNote { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class CreditNote
    {
        public string Reference { get; set; }
        public string Reason { get; set; }
        /// <summary>
        /// XmlSerializer calls this before writing Reason, so a null or empty reason produces no
        /// element.
        /// </summary>
        public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class Tax
    {
        public TaxType TaxType { get; set; }
        public string TaxCountryRegion { get; set; }
        public string TaxCode { get; set; }
        /// <summary>
        /// As in TaxTableEntry, ItemElementName picks TaxAmount or TaxPercentage for the same
        /// decimal.
        /// </summary>
        [XmlElement("TaxAmount", typeof(decimal)), XmlElement("TaxPercentage", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType3 ItemElementName { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.01_01")]
    public class SourceDocumentsSalesInvoicesInvoiceDocumentTotals
    {
        /// <summary>
        /// Totals are written with the scale the decimal holds; nothing here rounds them.
        /// </summary>
        public decimal TaxPayable { get; set; }
        public decimal NetTotal { get; set; }
        public decimal GrossTotal { get; set; }
    }
}
