/*
 * Defines the object model that XmlSerializer maps to and from a SAF-T PT 1.04_01 audit file, with
 * every type nested in one container class and tied to the XmlNs namespace. AuditFile is the root:
 * Header carries company and period data, MasterFiles carries customers, suppliers, products and
 * the tax table, and SourceDocuments splits into sales invoices, goods movements, working
 * documents and payments. Each document family has the same shape: section counts and totals,
 * repeated documents, and for each document a status, lines and totals. Where the schema allows
 * one of two elements, a value property is paired with a choice enum that names the element to
 * write. Where no Order is given, XmlSerializer emits elements in member order, so reordering
 * properties changes the output sequence.
 */
using System;
using System.Xml.Serialization;

namespace ixreFen
{
    // SAF-T PT 1.04_01 (SAFTPT1.04_01.xsd): só as classes e membros que claSAFTPT_1_04_01 usa, pela ordem do esquema.
    public class SAFTPT_1_04_01
    {
        /// <summary>
        /// Every XmlType and XmlRoot below uses this namespace. When reading, the root element must
        /// be in exactly this namespace, or AuditFile will not be recognised as the root.
        /// </summary>
        public const string XmlNs = "urn:OECD:StandardAuditFile-Tax:PT_1.04_01";

        /// <summary>
        /// XmlRoot lets AuditFile be serialized as the document element. IsNullable = false means a
        /// null root is never written as xsi:nil. AnonymousType keeps the class name from being
        /// emitted as a named schema type.
        /// </summary>
        [XmlRoot(Namespace = XmlNs, IsNullable = false)]
        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class AuditFile
        {
            /// <summary>
            /// A null child here is left out of the output rather than written as an empty element,
            /// so callers can omit whole sections by leaving them unset.
            /// </summary>
            public Header Header { get; set; }
            public AuditFileMasterFiles MasterFiles { get; set; }
            public SourceDocuments SourceDocuments { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Header
        {
            public string AuditFileVersion { get; set; }
            public string CompanyID { get; set; }
            public string TaxRegistrationNumber { get; set; }
            /// <summary>
            /// Written as the enum member name, such as "F". On read, text that matches no member
            /// of TaxAccountingBasis makes deserialization fail.
            /// </summary>
            public TaxAccountingBasis TaxAccountingBasis { get; set; }
            public string CompanyName { get; set; }
            public string BusinessName { get; set; }
            /// <summary>
            /// Uses the shared AddressStructurePT type declared outside this container class, not
            /// the nested AddressStructure used for customers.
            /// </summary>
            public AddressStructurePT CompanyAddress { get; set; }
            public string FiscalYear { get; set; }
            /// <summary>
            /// DataType "date" writes only the calendar day, as in 2024-01-01, and drops any time
            /// component; read values come back at midnight.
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

        /// <summary>
        /// Has the same four members as SupplierAddressStructure. The two are kept as separate
        /// types so customer and supplier billing addresses map to distinct type names.
        /// </summary>
        [XmlType(Namespace = XmlNs)]
        public class AddressStructure
        {
            public string AddressDetail { get; set; }
            public string City { get; set; }
            public string PostalCode { get; set; }
            public string Country { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class SupplierAddressStructure
        {
            public string AddressDetail { get; set; }
            public string City { get; set; }
            public string PostalCode { get; set; }
            public string Country { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class AuditFileMasterFiles
        {
            /// <summary>
            /// XmlElement on an array writes each Customer as a sibling element directly under
            /// MasterFiles, with no wrapper. A null array writes none.
            /// </summary>
            [XmlElement("Customer")] public Customer[] Customer { get; set; }
            [XmlElement("Supplier")] public Supplier[] Supplier { get; set; }
            [XmlElement("Product")] public Product[] Product { get; set; }
            /// <summary>
            /// Unlike the arrays above, XmlArrayItem produces one TaxTable wrapper element holding
            /// TaxTableEntry children. IsNullable = false means null entries are not written as nil
            /// elements.
            /// </summary>
            [XmlArrayItem("TaxTableEntry", IsNullable = false)] public TaxTableEntry[] TaxTable { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Customer
        {
            public string CustomerID { get; set; }
            public string AccountID { get; set; }
            public string CustomerTaxID { get; set; }
            public string CompanyName { get; set; }
            public AddressStructure BillingAddress { get; set; }
            public string SelfBillingIndicator { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Supplier
        {
            public string SupplierID { get; set; }
            public string AccountID { get; set; }
            public string SupplierTaxID { get; set; }
            public string CompanyName { get; set; }
            public SupplierAddressStructure BillingAddress { get; set; }
            public string SelfBillingIndicator { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Product
        {
            public ProductType ProductType { get; set; }
            public string ProductCode { get; set; }
            public string ProductGroup { get; set; }
            public string ProductDescription { get; set; }
            public string ProductNumberCode { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class TaxTableEntry
        {
            /// <summary>
            /// This is the backing field for TaxExpirationDate, so that its setter can also raise
            /// the Specified flag.
            /// </summary>
            private DateTime taxExpirationDate;
            public TaxType TaxType { get; set; }
            public string TaxCountryRegion { get; set; }
            public string TaxCode { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Assigning a date also sets TaxExpirationDateSpecified to true, which is what makes
            /// XmlSerializer write the element. A fresh entry holds DateTime.MinValue with the flag
            /// false, so no TaxExpirationDate is emitted. To drop a date after setting it, clear
            /// the flag afterwards.
            /// </summary>
            [XmlElement(DataType = "date")] public DateTime TaxExpirationDate { get => taxExpirationDate; set { taxExpirationDate = value; TaxExpirationDateSpecified = true; } }
            /// <summary>
            /// XmlSerializer reads this Specified flag to decide whether to write
            /// TaxExpirationDate, and sets it when the element is present on read. XmlIgnore keeps
            /// the flag itself out of the XML.
            /// </summary>
            [XmlIgnore] public bool TaxExpirationDateSpecified { get; set; }
            /// <summary>
            /// Item holds the number, and ItemElementName decides whether it is written as
            /// TaxAmount or TaxPercentage. Example: Item = 23 with ItemElementName = TaxPercentage
            /// gives &lt;TaxPercentage&gt;23&lt;/TaxPercentage&gt;. Left unset, the enum defaults
            /// to its first member, so the value would go out as TaxAmount.
            /// </summary>
            [XmlElement("TaxAmount", typeof(decimal)), XmlElement("TaxPercentage", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
            /// <summary>
            /// On read, the serializer fills this in from whichever of the two elements was
            /// present.
            /// </summary>
            [XmlIgnore] public ItemChoiceType2 ItemElementName { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Tax
        {
            public TaxType TaxType { get; set; }
            public string TaxCountryRegion { get; set; }
            public string TaxCode { get; set; }
            /// <summary>
            /// This is the same amount-or-percentage choice as in TaxTableEntry, but it is keyed by
            /// its own ItemChoiceType1. The default is again TaxAmount when ItemElementName is not
            /// set.
            /// </summary>
            [XmlElement("TaxAmount", typeof(decimal)), XmlElement("TaxPercentage", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
            [XmlIgnore] public ItemChoiceType1 ItemElementName { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class MovementTax
        {
            /// <summary>
            /// Movement lines carry a narrower tax type without IS, and always write TaxPercentage,
            /// with no amount alternative.
            /// </summary>
            public SAFTPTMovementTaxType TaxType { get; set; }
            public string TaxCountryRegion { get; set; }
            public string TaxCode { get; set; }
            public decimal TaxPercentage { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Currency
        {
            public string CurrencyCode { get; set; }
            public decimal CurrencyAmount { get; set; }
            public decimal ExchangeRate { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class WithholdingTax
        {
            public WithholdingTaxType WithholdingTaxType { get; set; }
            public decimal WithholdingTaxAmount { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class Settlement
        {
            public decimal SettlementAmount { get; set; }
            [XmlElement(DataType = "date")] public DateTime SettlementDate { get; set; }
            public string PaymentTerms { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class PaymentMethod
        {
            public PaymentMechanism PaymentMechanism { get; set; }
            public decimal PaymentAmount { get; set; }
            [XmlElement(DataType = "date")] public DateTime PaymentDate { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class SpecialRegimes
        {
            public string SelfBillingIndicator { get; set; }
            public string CashVATSchemeIndicator { get; set; }
            public string ThirdPartiesBillingIndicator { get; set; }
        }

        [XmlType(Namespace = XmlNs)]
        public class ShippingPointStructure
        {
            [XmlElement(DataType = "date")] public DateTime DeliveryDate { get; set; }
            public AddressStructure Address { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocuments
        {
            public SourceDocumentsSalesInvoices SalesInvoices { get; set; }
            public SourceDocumentsMovementOfGoods MovementOfGoods { get; set; }
            public SourceDocumentsWorkingDocuments WorkingDocuments { get; set; }
            public SourceDocumentsPayments Payments { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsSalesInvoices
        {
            /// <summary>
            /// This count is plain text and is not derived from the Invoice array. The caller must
            /// set it to agree with the invoices actually supplied.
            /// </summary>
            public string NumberOfEntries { get; set; }
            public decimal TotalDebit { get; set; }
            public decimal TotalCredit { get; set; }
            /// <summary>
            /// Each invoice becomes a repeated Invoice element directly inside SalesInvoices.
            /// </summary>
            [XmlElement("Invoice")] public SourceDocumentsSalesInvoicesInvoice[] Invoice { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsSalesInvoicesInvoice
        {
            public string InvoiceNo { get; set; }
            public string ATCUD { get; set; }
            public SourceDocumentsSalesInvoicesInvoiceDocumentStatus DocumentStatus { get; set; }
            public string Hash { get; set; }
            public string HashControl { get; set; }
            public string Period { get; set; }
            [XmlElement(DataType = "date")] public DateTime InvoiceDate { get; set; }
            public InvoiceType InvoiceType { get; set; }
            public SpecialRegimes SpecialRegimes { get; set; }
            public string SourceID { get; set; }
            /// <summary>
            /// With no DataType, this is written as a full xs:dateTime including the time of day,
            /// unlike the date-only InvoiceDate.
            /// </summary>
            public DateTime SystemEntryDate { get; set; }
            public string CustomerID { get; set; }
            public ShippingPointStructure ShipTo { get; set; }
            public ShippingPointStructure ShipFrom { get; set; }
            /// <summary>
            /// This is also a full date and time. Because DateTime is a value type, the element is
            /// always written, even when left at its default.
            /// </summary>
            public DateTime MovementStartTime { get; set; }
            [XmlElement("Line")] public SourceDocumentsSalesInvoicesInvoiceLine[] Line { get; set; }
            public SourceDocumentsSalesInvoicesInvoiceDocumentTotals DocumentTotals { get; set; }
            [XmlElement("WithholdingTax")] public WithholdingTax[] WithholdingTax { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsSalesInvoicesInvoiceDocumentStatus
        {
            public InvoiceStatus InvoiceStatus { get; set; }
            public DateTime InvoiceStatusDate { get; set; }
            public string Reason { get; set; }
            /// <summary>
            /// XmlSerializer calls ShouldSerializeReason before writing Reason. Returning false for
            /// null or "" means an empty string produces no empty &lt;Reason/&gt; element.
            /// </summary>
            public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
            public string SourceID { get; set; }
            public SAFTPTSourceBilling SourceBilling { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsSalesInvoicesInvoiceLine
        {
            public string LineNumber { get; set; }
            public string ProductCode { get; set; }
            public string ProductDescription { get; set; }
            public decimal Quantity { get; set; }
            public string UnitOfMeasure { get; set; }
            public decimal UnitPrice { get; set; }
            [XmlElement(DataType = "date")] public DateTime TaxPointDate { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// Item is written as CreditAmount or DebitAmount according to ItemElementName.
            /// Example: Item = 100 with ItemElementName left at its default gives
            /// &lt;CreditAmount&gt;100&lt;/CreditAmount&gt;, because CreditAmount is the first
            /// member of ItemChoiceType4.
            /// </summary>
            [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
            [XmlIgnore] public ItemChoiceType4 ItemElementName { get; set; }
            /// <summary>
            /// Uses the general Tax type, so invoice lines can give either a tax amount or a
            /// percentage.
            /// </summary>
            public Tax Tax { get; set; }
            public string TaxExemptionReason { get; set; }
            public string TaxExemptionCode { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsSalesInvoicesInvoiceDocumentTotals
        {
            public decimal TaxPayable { get; set; }
            public decimal NetTotal { get; set; }
            public decimal GrossTotal { get; set; }
            public Currency Currency { get; set; }
            [XmlElement("Payment")] public PaymentMethod[] Payment { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsMovementOfGoods
        {
            /// <summary>
            /// This is a count stored as text, kept apart from TotalQuantityIssued. Neither value
            /// is computed from StockMovement.
            /// </summary>
            public string NumberOfMovementLines { get; set; }
            public decimal TotalQuantityIssued { get; set; }
            [XmlElement("StockMovement")] public SourceDocumentsMovementOfGoodsStockMovement[] StockMovement { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsMovementOfGoodsStockMovement
        {
            public string DocumentNumber { get; set; }
            public string ATCUD { get; set; }
            public SourceDocumentsMovementOfGoodsStockMovementDocumentStatus DocumentStatus { get; set; }
            public string Hash { get; set; }
            public string HashControl { get; set; }
            public string Period { get; set; }
            [XmlElement(DataType = "date")] public DateTime MovementDate { get; set; }
            public MovementType MovementType { get; set; }
            public DateTime SystemEntryDate { get; set; }
            /// <summary>
            /// The partner identifier is written as CustomerID or SupplierID depending on
            /// ItemElementName. Its default of CustomerID applies when it is not set.
            /// </summary>
            [XmlElement("CustomerID", typeof(string)), XmlElement("SupplierID", typeof(string)), XmlChoiceIdentifier("ItemElementName")] public string Item { get; set; }
            [XmlIgnore] public ItemChoiceType5 ItemElementName { get; set; }
            public string SourceID { get; set; }
            public ShippingPointStructure ShipTo { get; set; }
            public ShippingPointStructure ShipFrom { get; set; }
            public DateTime MovementStartTime { get; set; }
            [XmlElement("Line")] public SourceDocumentsMovementOfGoodsStockMovementLine[] Line { get; set; }
            public SourceDocumentsMovementOfGoodsStockMovementDocumentTotals DocumentTotals { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsMovementOfGoodsStockMovementDocumentStatus
        {
            public MovementStatus MovementStatus { get; set; }
            public DateTime MovementStatusDate { get; set; }
            public string Reason { get; set; }
            /// <summary>
            /// Stock movement status applies the same rule, omitting Reason when it is empty.
            /// </summary>
            public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
            public string SourceID { get; set; }
            public SAFTPTSourceBilling SourceBilling { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsMovementOfGoodsStockMovementLine
        {
            public string LineNumber { get; set; }
            public string ProductCode { get; set; }
            public string ProductDescription { get; set; }
            public decimal Quantity { get; set; }
            public string UnitOfMeasure { get; set; }
            public decimal UnitPrice { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// This is a credit-or-debit choice keyed by ItemChoiceType6. Its first member,
            /// CreditAmount, is what an unset ItemElementName selects.
            /// </summary>
            [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
            [XmlIgnore] public ItemChoiceType6 ItemElementName { get; set; }
            /// <summary>
            /// Uses MovementTax rather than Tax, so only a percentage can be recorded on movement
            /// lines.
            /// </summary>
            public MovementTax Tax { get; set; }
            public string TaxExemptionReason { get; set; }
            public string TaxExemptionCode { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsMovementOfGoodsStockMovementDocumentTotals
        {
            public decimal TaxPayable { get; set; }
            public decimal NetTotal { get; set; }
            public decimal GrossTotal { get; set; }
            public Currency Currency { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsWorkingDocuments
        {
            public string NumberOfEntries { get; set; }
            public decimal TotalDebit { get; set; }
            public decimal TotalCredit { get; set; }
            /// <summary>
            /// Each working document becomes a repeated WorkDocument element directly inside
            /// WorkingDocuments.
            /// </summary>
            [XmlElement("WorkDocument")] public SourceDocumentsWorkingDocumentsWorkDocument[] WorkDocument { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsWorkingDocumentsWorkDocument
        {
            public string DocumentNumber { get; set; }
            public string ATCUD { get; set; }
            public SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus DocumentStatus { get; set; }
            public string Hash { get; set; }
            public string HashControl { get; set; }
            public string Period { get; set; }
            /// <summary>
            /// WorkDate is date-only, while SystemEntryDate on the same document carries a time.
            /// </summary>
            [XmlElement(DataType = "date")] public DateTime WorkDate { get; set; }
            public WorkType WorkType { get; set; }
            public string SourceID { get; set; }
            public DateTime SystemEntryDate { get; set; }
            public string CustomerID { get; set; }
            [XmlElement("Line")] public SourceDocumentsWorkingDocumentsWorkDocumentLine[] Line { get; set; }
            public SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals DocumentTotals { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus
        {
            public WorkStatus WorkStatus { get; set; }
            public DateTime WorkStatusDate { get; set; }
            public string Reason { get; set; }
            /// <summary>
            /// Working document status omits an empty Reason in the same way.
            /// </summary>
            public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
            public string SourceID { get; set; }
            public SAFTPTSourceBilling SourceBilling { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsWorkingDocumentsWorkDocumentLine
        {
            public string LineNumber { get; set; }
            public string ProductCode { get; set; }
            public string ProductDescription { get; set; }
            public decimal Quantity { get; set; }
            public string UnitOfMeasure { get; set; }
            public decimal UnitPrice { get; set; }
            [XmlElement(DataType = "date")] public DateTime TaxPointDate { get; set; }
            public string Description { get; set; }
            /// <summary>
            /// This is the credit-or-debit choice keyed by ItemChoiceType7, with the same default
            /// of CreditAmount.
            /// </summary>
            [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
            [XmlIgnore] public ItemChoiceType7 ItemElementName { get; set; }
            /// <summary>
            /// Working document lines share the general Tax type with invoice lines, including its
            /// amount-or-percentage choice.
            /// </summary>
            public Tax Tax { get; set; }
            public string TaxExemptionReason { get; set; }
            public string TaxExemptionCode { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals
        {
            public decimal TaxPayable { get; set; }
            public decimal NetTotal { get; set; }
            public decimal GrossTotal { get; set; }
            public Currency Currency { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsPayments
        {
            public string NumberOfEntries { get; set; }
            public decimal TotalDebit { get; set; }
            public decimal TotalCredit { get; set; }
            /// <summary>
            /// Each receipt becomes a repeated Payment element directly inside Payments.
            /// </summary>
            [XmlElement("Payment")] public SourceDocumentsPaymentsPayment[] Payment { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsPaymentsPayment
        {
            public string PaymentRefNo { get; set; }
            public string ATCUD { get; set; }
            public string Period { get; set; }
            [XmlElement(DataType = "date")] public DateTime TransactionDate { get; set; }
            /// <summary>
            /// Serialized as the member name RC or RG. Other text fails on read.
            /// </summary>
            public SAFTPTPaymentType PaymentType { get; set; }
            public SourceDocumentsPaymentsPaymentDocumentStatus DocumentStatus { get; set; }
            /// <summary>
            /// This reuses the PaymentMethod type that invoice totals also use, written here as
            /// repeated PaymentMethod elements inside each payment.
            /// </summary>
            [XmlElement("PaymentMethod")] public PaymentMethod[] PaymentMethod { get; set; }
            public string SourceID { get; set; }
            public DateTime SystemEntryDate { get; set; }
            public string CustomerID { get; set; }
            [XmlElement("Line")] public SourceDocumentsPaymentsPaymentLine[] Line { get; set; }
            public SourceDocumentsPaymentsPaymentDocumentTotals DocumentTotals { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsPaymentsPaymentDocumentStatus
        {
            public PaymentStatus PaymentStatus { get; set; }
            public DateTime PaymentStatusDate { get; set; }
            public string Reason { get; set; }
            /// <summary>
            /// Payment status omits an empty Reason in the same way.
            /// </summary>
            public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
            public string SourceID { get; set; }
            /// <summary>
            /// Payments record their origin through SAFTPTSourcePayment, where the other document
            /// statuses use SAFTPTSourceBilling. Both enums have the same three members.
            /// </summary>
            public SAFTPTSourcePayment SourcePayment { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsPaymentsPaymentLine
        {
            public string LineNumber { get; set; }
            /// <summary>
            /// A payment line may settle several documents, each written as its own
            /// SourceDocumentID element.
            /// </summary>
            [XmlElement("SourceDocumentID")] public SourceDocumentsPaymentsPaymentLineSourceDocumentID[] SourceDocumentID { get; set; }
            public decimal SettlementAmount { get; set; }
            /// <summary>
            /// This is the credit-or-debit choice keyed by ItemChoiceType8. CreditAmount is the
            /// default when ItemElementName is not set.
            /// </summary>
            [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
            [XmlIgnore] public ItemChoiceType8 ItemElementName { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsPaymentsPaymentLineSourceDocumentID
        {
            /// <summary>
            /// This holds the number of the settled document, paired with that document's date-only
            /// InvoiceDate.
            /// </summary>
            public string OriginatingON { get; set; }
            [XmlElement(DataType = "date")] public DateTime InvoiceDate { get; set; }
        }

        [XmlType(AnonymousType = true, Namespace = XmlNs)]
        public class SourceDocumentsPaymentsPaymentDocumentTotals
        {
            public decimal TaxPayable { get; set; }
            public decimal NetTotal { get; set; }
            public decimal GrossTotal { get; set; }
        }

        /// <summary>
        /// Each enum serializes as the exact member name, so the member spelling is the XML text.
        /// Renaming a member changes the output, and unmatched text on read makes deserialization
        /// fail.
        /// </summary>
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum TaxAccountingBasis { C, E, F, I, P, R, S, T }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum ProductType { P, S, O, E, I }
        /// <summary>
        /// TaxType allows IS, which SAFTPTMovementTaxType does not.
        /// </summary>
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum TaxType { IVA, IS, NS }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum InvoiceStatus { N, S, A, R, F }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum InvoiceType { FT, FS, FR, ND, NC, VD, TV, TD, AA, DA, RP, RE, CS, LD, RA }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum WorkStatus { N, A, F }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum WorkType { CM, CC, FC, FO, NE, OU, OR, PF, DC, RP, RE, CS, LD, RA }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum WithholdingTaxType { IRS, IRC, IS }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum PaymentMechanism { CC, CD, CH, CI, CO, CS, DE, LC, MB, NU, OU, PR, TB, TR }
        [XmlType(AnonymousType = true, Namespace = XmlNs)] public enum PaymentStatus { N, A }
        /// <summary>
        /// These enums omit AnonymousType, so each keeps its own type name, unlike the anonymous
        /// enums above.
        /// </summary>
        [XmlType(Namespace = XmlNs)] public enum SAFTPTSourceBilling { P, I, M }
        [XmlType(Namespace = XmlNs)] public enum SAFTPTMovementTaxType { IVA, NS }
        [XmlType(Namespace = XmlNs)] public enum SAFTPTPaymentType { RC, RG }
        [XmlType(Namespace = XmlNs)] public enum SAFTPTSourcePayment { P, I, M }
        /// <summary>
        /// These choice enums exist only for the serializer and are kept out of the schema by
        /// IncludeInSchema = false. Each member name must equal an element name in the paired
        /// XmlElement attributes, because the serializer matches them by name.
        /// </summary>
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType1 { TaxAmount, TaxPercentage }
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType2 { TaxAmount, TaxPercentage }
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType4 { CreditAmount, DebitAmount }
        /// <summary>
        /// The members must stay in step with the CustomerID and SupplierID element names used on
        /// StockMovement.Item.
        /// </summary>
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType5 { CustomerID, SupplierID }
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType6 { CreditAmount, DebitAmount }
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType7 { CreditAmount, DebitAmount }
        [XmlType(Namespace = XmlNs, IncludeInSchema = false)] public enum ItemChoiceType8 { CreditAmount, DebitAmount }
    }
}
