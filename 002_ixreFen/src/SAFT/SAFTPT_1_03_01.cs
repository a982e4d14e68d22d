/*
 * Mirrors the SAF-T PT 1.03_01 audit file for XmlSerializer: AuditFile holds Header, MasterFiles
 * and SourceDocuments, and SourceDocuments adds Payments beside sales invoices, stock movements
 * and working documents. Invoices here also carry special regimes, ship-to and ship-from points, a
 * movement start time and withholding tax, and the code enums they use are declared at the end of
 * this file. The caller fills the tree and serializes it from AuditFile; elements appear in
 * property order within the single namespace, choice elements are driven by ItemElementName enums,
 * and optional content is dropped through null references, ShouldSerialize methods or a Specified
 * flag.
 */
using System;
using System.Xml.Serialization;

// SAF-T PT 1.03_01 (SAFTPT1.03_01.xsd): só as classes e membros que claSAFTPT_1_03_01 (ixreFen/claSAFTPT_1_03_01.cs) usa, pela ordem do esquema.
// Os enums GroupingCategory estão em Reference.cs; a morada PT e os estados/tipos de movimento são os de ixreFen (SAFTPT_Comum.cs).
namespace SAFTPT_1_03_01
{
    /// <summary>
    /// AuditFile is the root element in the 1.03_01 namespace; each class and enum below uses that
    /// same namespace string, so the serialized tree stays in one namespace.
    /// </summary>
    [XmlRoot(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class AuditFile
    {
        /// <summary>
        /// Header, MasterFiles and SourceDocuments come out in this order; a null one is not
        /// written.
        /// </summary>
        public Header Header { get; set; }
        public AuditFileMasterFiles MasterFiles { get; set; }
        public SourceDocuments SourceDocuments { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class Header
    {
        public string AuditFileVersion { get; set; }
        public string CompanyID { get; set; }
        public string TaxRegistrationNumber { get; set; }
        /// <summary>
        /// TaxAccountingBasis comes from the enum at the end of this file, so its member name, one
        /// of C, E, F, I, P, R, S or T, is the element text; an unset header writes C, the first
        /// member.
        /// </summary>
        public TaxAccountingBasis TaxAccountingBasis { get; set; }
        public string CompanyName { get; set; }
        public string BusinessName { get; set; }
        public ixreFen.AddressStructurePT CompanyAddress { get; set; }
        public string FiscalYear { get; set; }
        /// <summary>
        /// StartDate, EndDate and DateCreated use DataType "date", so only the day is written and
        /// any time set on them is lost in the XML.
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
        /// <summary>
        /// Telephone and Email, like the other strings, are omitted when null; this header has no
        /// HeaderComment element.
        /// </summary>
        public string Telephone { get; set; }
        public string Email { get; set; }
    }

    /// <summary>
    /// AddressStructure and SupplierAddressStructure have the same four members but are separate
    /// classes with separate schema type names; changing the members of one leaves the other
    /// unchanged.
    /// </summary>
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class AddressStructure
    {
        public string AddressDetail { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SupplierAddressStructure
    {
        public string AddressDetail { get; set; }
        public string City { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class AuditFileMasterFiles
    {
        /// <summary>
        /// Customer, Supplier and Product arrays repeat as sibling elements directly under
        /// MasterFiles, while TaxTable wraps its entries in one TaxTable element of TaxTableEntry
        /// children; null arrays produce nothing.
        /// </summary>
        [XmlElement("Customer")] public Customer[] Customer { get; set; }
        [XmlElement("Supplier")] public Supplier[] Supplier { get; set; }
        [XmlElement("Product")] public Product[] Product { get; set; }
        [XmlArrayItem("TaxTableEntry", IsNullable = false)] public TaxTableEntry[] TaxTable { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class Customer
    {
        public string CustomerID { get; set; }
        public string AccountID { get; set; }
        public string CustomerTaxID { get; set; }
        public string CompanyName { get; set; }
        public AddressStructure BillingAddress { get; set; }
        public string SelfBillingIndicator { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class Supplier
    {
        public string SupplierID { get; set; }
        public string AccountID { get; set; }
        public string SupplierTaxID { get; set; }
        public string CompanyName { get; set; }
        public SupplierAddressStructure BillingAddress { get; set; }
        public string SelfBillingIndicator { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class Product
    {
        public ProductType ProductType { get; set; }
        public string ProductCode { get; set; }
        public string ProductGroup { get; set; }
        public string ProductDescription { get; set; }
        public string ProductNumberCode { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class TaxTableEntry
    {
        /// <summary>
        /// Backing field behind the setter that also switches on TaxExpirationDateSpecified.
        /// </summary>
        private DateTime taxExpirationDate;
        public TaxType TaxType { get; set; }
        public string TaxCountryRegion { get; set; }
        public string TaxCode { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The serializer emits TaxExpirationDate only while TaxExpirationDateSpecified is true,
        /// and this setter turns it on, so any assignment makes the element appear; to drop it
        /// again, set the flag back to false after assigning.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime TaxExpirationDate { get => taxExpirationDate; set { taxExpirationDate = value; TaxExpirationDateSpecified = true; } }
        [XmlIgnore] public bool TaxExpirationDateSpecified { get; set; }
        /// <summary>
        /// Item is either TaxAmount or TaxPercentage: with ItemElementName = TaxPercentage and Item
        /// = 23 the entry gets &lt;TaxPercentage&gt;23&lt;/TaxPercentage&gt;; left unset,
        /// ItemChoiceType2 holds TaxAmount and the same 23 becomes
        /// &lt;TaxAmount&gt;23&lt;/TaxAmount&gt;.
        /// </summary>
        [XmlElement("TaxAmount", typeof(decimal)), XmlElement("TaxPercentage", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType2 ItemElementName { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class Tax
    {
        public TaxType TaxType { get; set; }
        public string TaxCountryRegion { get; set; }
        public string TaxCode { get; set; }
        /// <summary>
        /// The same amount-or-percentage choice on document lines uses ItemChoiceType1, a separate
        /// enum with identical members.
        /// </summary>
        [XmlElement("TaxAmount", typeof(decimal)), XmlElement("TaxPercentage", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType1 ItemElementName { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class MovementTax
    {
        /// <summary>
        /// Movement taxes have no choice: TaxType comes from SAFTPTMovementTaxType (IVA or NS) and
        /// TaxPercentage is always written.
        /// </summary>
        public SAFTPTMovementTaxType TaxType { get; set; }
        public string TaxCountryRegion { get; set; }
        public string TaxCode { get; set; }
        public decimal TaxPercentage { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class Currency
    {
        public string CurrencyCode { get; set; }
        /// <summary>
        /// CurrencyAmount is a decimal and is written even when 0, whenever its Currency is not
        /// null.
        /// </summary>
        public decimal CurrencyAmount { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class WithholdingTax
    {
        /// <summary>
        /// WithholdingTaxType is IRS, IRC or IS; its IS is a member of this enum, distinct from
        /// TaxType.IS.
        /// </summary>
        public WithholdingTaxType WithholdingTaxType { get; set; }
        public decimal WithholdingTaxAmount { get; set; }
    }


    /// <summary>
    /// PaymentMethod is used in two places: as the Payment elements inside invoice DocumentTotals
    /// and as the PaymentMethod elements of a receipt, the element name coming from each property's
    /// XmlElement.
    /// </summary>
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class PaymentMethod
    {
        public PaymentMechanism PaymentMechanism { get; set; }
        public decimal PaymentAmount { get; set; }
        [XmlElement(DataType = "date")] public DateTime PaymentDate { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SpecialRegimes
    {
        /// <summary>
        /// Each indicator is a string written as given; a null indicator is omitted, and a null
        /// SpecialRegimes omits the whole block.
        /// </summary>
        public string SelfBillingIndicator { get; set; }
        public string CashVATSchemeIndicator { get; set; }
        public string ThirdPartiesBillingIndicator { get; set; }
    }

    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class ShippingPointStructure
    {
        /// <summary>
        /// A ShippingPointStructure that is present always writes DeliveryDate as a day; to leave
        /// out a shipping point, set ShipTo or ShipFrom to null.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime DeliveryDate { get; set; }
        public AddressStructure Address { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocuments
    {
        public SourceDocumentsSalesInvoices SalesInvoices { get; set; }
        public SourceDocumentsMovementOfGoods MovementOfGoods { get; set; }
        public SourceDocumentsWorkingDocuments WorkingDocuments { get; set; }
        /// <summary>
        /// Payments is the fourth section, written after WorkingDocuments; a null value leaves it
        /// out of the file.
        /// </summary>
        public SourceDocumentsPayments Payments { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsSalesInvoices
    {
        /// <summary>
        /// NumberOfEntries is a string the caller fills; TotalDebit and TotalCredit are decimals
        /// written even at zero.
        /// </summary>
        public string NumberOfEntries { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal TotalCredit { get; set; }
        [XmlElement("Invoice")] public SourceDocumentsSalesInvoicesInvoice[] Invoice { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsSalesInvoicesInvoice
    {
        public string InvoiceNo { get; set; }
        public SourceDocumentsSalesInvoicesInvoiceDocumentStatus DocumentStatus { get; set; }
        public string Hash { get; set; }
        public string HashControl { get; set; }
        public string Period { get; set; }
        [XmlElement(DataType = "date")] public DateTime InvoiceDate { get; set; }
        public InvoiceType InvoiceType { get; set; }
        /// <summary>
        /// SpecialRegimes sits between InvoiceType and SourceID, and ShipTo, ShipFrom and
        /// MovementStartTime between CustomerID and Line; property order is element order, so
        /// moving a property moves its element in the XML.
        /// </summary>
        public SpecialRegimes SpecialRegimes { get; set; }
        public string SourceID { get; set; }
        public DateTime SystemEntryDate { get; set; }
        public string CustomerID { get; set; }
        public ShippingPointStructure ShipTo { get; set; }
        public ShippingPointStructure ShipFrom { get; set; }
        /// <summary>
        /// MovementStartTime is a DateTime with no Specified flag, so each invoice writes it with
        /// its time; an invoice that never sets it writes DateTime.MinValue.
        /// </summary>
        public DateTime MovementStartTime { get; set; }
        [XmlElement("Line")] public SourceDocumentsSalesInvoicesInvoiceLine[] Line { get; set; }
        public SourceDocumentsSalesInvoicesInvoiceDocumentTotals DocumentTotals { get; set; }
        /// <summary>
        /// WithholdingTax entries come after DocumentTotals as repeated sibling elements; a null
        /// array writes none.
        /// </summary>
        [XmlElement("WithholdingTax")] public WithholdingTax[] WithholdingTax { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsSalesInvoicesInvoiceDocumentStatus
    {
        public InvoiceStatus InvoiceStatus { get; set; }
        /// <summary>
        /// InvoiceStatusDate keeps its time of day and is always present.
        /// </summary>
        public DateTime InvoiceStatusDate { get; set; }
        public string Reason { get; set; }
        public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
        public string SourceID { get; set; }
        public SAFTPTSourceBilling SourceBilling { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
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
        /// CreditAmount or DebitAmount is chosen by ItemElementName: an unset ItemChoiceType5 means
        /// CreditAmount, so a debit line must set DebitAmount explicitly; Item 150 with DebitAmount
        /// gives &lt;DebitAmount&gt;150&lt;/DebitAmount&gt;.
        /// </summary>
        [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType5 ItemElementName { get; set; }
        public Tax Tax { get; set; }
        public string TaxExemptionReason { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsSalesInvoicesInvoiceDocumentTotals
    {
        public decimal TaxPayable { get; set; }
        public decimal NetTotal { get; set; }
        public decimal GrossTotal { get; set; }
        public Currency Currency { get; set; }
        /// <summary>
        /// Each PaymentMethod here is serialized under the name Payment, after Currency; a null
        /// array writes no Payment elements.
        /// </summary>
        [XmlElement("Payment")] public PaymentMethod[] Payment { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsMovementOfGoods
    {
        /// <summary>
        /// NumberOfMovementLines is caller-formatted text; TotalQuantityIssued is a decimal always
        /// written.
        /// </summary>
        public string NumberOfMovementLines { get; set; }
        public decimal TotalQuantityIssued { get; set; }
        [XmlElement("StockMovement")] public SourceDocumentsMovementOfGoodsStockMovement[] StockMovement { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsMovementOfGoodsStockMovement
    {
        public string DocumentNumber { get; set; }
        public SourceDocumentsMovementOfGoodsStockMovementDocumentStatus DocumentStatus { get; set; }
        public string Hash { get; set; }
        public string HashControl { get; set; }
        public string Period { get; set; }
        [XmlElement(DataType = "date")] public DateTime MovementDate { get; set; }
        public ixreFen.MovementType MovementType { get; set; }
        public DateTime SystemEntryDate { get; set; }
        /// <summary>
        /// Item is the customer or supplier ID; ItemChoiceType6 holds CustomerID when unset, so a
        /// movement to a supplier must set ItemElementName to SupplierID or the ID is written as
        /// CustomerID.
        /// </summary>
        [XmlElement("CustomerID", typeof(string)), XmlElement("SupplierID", typeof(string)), XmlChoiceIdentifier("ItemElementName")] public string Item { get; set; }
        [XmlIgnore] public ItemChoiceType6 ItemElementName { get; set; }
        public string SourceID { get; set; }
        /// <summary>
        /// ShipTo and ShipFrom come before MovementStartTime here, following the property order; a
        /// null point is omitted.
        /// </summary>
        public ShippingPointStructure ShipTo { get; set; }
        public ShippingPointStructure ShipFrom { get; set; }
        public DateTime MovementStartTime { get; set; }
        [XmlElement("Line")] public SourceDocumentsMovementOfGoodsStockMovementLine[] Line { get; set; }
        public SourceDocumentsMovementOfGoodsStockMovementDocumentTotals DocumentTotals { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsMovementOfGoodsStockMovementDocumentStatus
    {
        public ixreFen.MovementStatus MovementStatus { get; set; }
        public DateTime MovementStatusDate { get; set; }
        public string Reason { get; set; }
        public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
        public string SourceID { get; set; }
        /// <summary>
        /// The movement status also carries SourceBilling from the shared SAFTPTSourceBilling enum.
        /// </summary>
        public SAFTPTSourceBilling SourceBilling { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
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
        /// Movement line amounts use ItemChoiceType7, which also holds CreditAmount when unset.
        /// </summary>
        [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType7 ItemElementName { get; set; }
        /// <summary>
        /// The tax of a movement line is a MovementTax with a plain percentage, not the
        /// amount-or-percentage Tax of the other lines.
        /// </summary>
        public MovementTax Tax { get; set; }
        public string TaxExemptionReason { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsMovementOfGoodsStockMovementDocumentTotals
    {
        public decimal TaxPayable { get; set; }
        public decimal NetTotal { get; set; }
        public decimal GrossTotal { get; set; }
        public Currency Currency { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsWorkingDocuments
    {
        public string NumberOfEntries { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal TotalCredit { get; set; }
        /// <summary>
        /// Each work document becomes a WorkDocument element under WorkingDocuments, in array
        /// order.
        /// </summary>
        [XmlElement("WorkDocument")] public SourceDocumentsWorkingDocumentsWorkDocument[] WorkDocument { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsWorkingDocumentsWorkDocument
    {
        public string DocumentNumber { get; set; }
        public SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus DocumentStatus { get; set; }
        public string Hash { get; set; }
        public string HashControl { get; set; }
        public string Period { get; set; }
        [XmlElement(DataType = "date")] public DateTime WorkDate { get; set; }
        /// <summary>
        /// WorkType is DC or FC and is DC when unset.
        /// </summary>
        public WorkType WorkType { get; set; }
        public string SourceID { get; set; }
        public DateTime SystemEntryDate { get; set; }
        public string CustomerID { get; set; }
        [XmlElement("Line")] public SourceDocumentsWorkingDocumentsWorkDocumentLine[] Line { get; set; }
        public SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals DocumentTotals { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsWorkingDocumentsWorkDocumentDocumentStatus
    {
        public WorkStatus WorkStatus { get; set; }
        public DateTime WorkStatusDate { get; set; }
        public string Reason { get; set; }
        public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
        public string SourceID { get; set; }
        /// <summary>
        /// Unlike the invoice status, WorkStatus is limited to N, A or F, and a SourceBilling value
        /// is written here too.
        /// </summary>
        public SAFTPTSourceBilling SourceBilling { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsWorkingDocumentsWorkDocumentLine
    {
        public string LineNumber { get; set; }
        public string ProductCode { get; set; }
        public string ProductDescription { get; set; }
        public decimal Quantity { get; set; }
        public string UnitOfMeasure { get; set; }
        public decimal UnitPrice { get; set; }
        /// <summary>
        /// TaxPointDate keeps only the day, while SystemEntryDate on the document keeps its time.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime TaxPointDate { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// Working-document lines have their own choice enum, ItemChoiceType8, with the same
        /// CreditAmount default.
        /// </summary>
        [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType8 ItemElementName { get; set; }
        public Tax Tax { get; set; }
        public string TaxExemptionReason { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsWorkingDocumentsWorkDocumentDocumentTotals
    {
        public decimal TaxPayable { get; set; }
        public decimal NetTotal { get; set; }
        public decimal GrossTotal { get; set; }
        public Currency Currency { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPayments
    {
        public string NumberOfEntries { get; set; }
        public decimal TotalDebit { get; set; }
        public decimal TotalCredit { get; set; }
        /// <summary>
        /// Each receipt is a Payment element under Payments; this Payment holds
        /// SourceDocumentsPaymentsPayment, not the PaymentMethod class, which appears under the
        /// name Payment only inside invoice totals.
        /// </summary>
        [XmlElement("Payment")] public SourceDocumentsPaymentsPayment[] Payment { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPaymentsPayment
    {
        public string PaymentRefNo { get; set; }
        public string Period { get; set; }
        [XmlElement(DataType = "date")] public DateTime TransactionDate { get; set; }
        /// <summary>
        /// PaymentType is RC or RG from SAFTPTPaymentType, RC when unset.
        /// </summary>
        public SAFTPTPaymentType PaymentType { get; set; }
        public SourceDocumentsPaymentsPaymentDocumentStatus DocumentStatus { get; set; }
        /// <summary>
        /// A receipt can list several PaymentMethod elements, written after DocumentStatus and
        /// before SourceID.
        /// </summary>
        [XmlElement("PaymentMethod")] public PaymentMethod[] PaymentMethod { get; set; }
        public string SourceID { get; set; }
        public DateTime SystemEntryDate { get; set; }
        public string CustomerID { get; set; }
        [XmlElement("Line")] public SourceDocumentsPaymentsPaymentLine[] Line { get; set; }
        public SourceDocumentsPaymentsPaymentDocumentTotals DocumentTotals { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPaymentsPaymentDocumentStatus
    {
        public PaymentStatus PaymentStatus { get; set; }
        public DateTime PaymentStatusDate { get; set; }
        public string Reason { get; set; }
        public bool ShouldSerializeReason() => !string.IsNullOrEmpty(Reason);
        public string SourceID { get; set; }
        public SAFTPTSourcePayment SourcePayment { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPaymentsPaymentLine
    {
        public string LineNumber { get; set; }
        /// <summary>
        /// One payment line can hold several SourceDocumentID entries, each repeated as its own
        /// element carrying OriginatingON and an InvoiceDate written as a day only.
        /// </summary>
        [XmlElement("SourceDocumentID")] public SourceDocumentsPaymentsPaymentLineSourceDocumentID[] SourceDocumentID { get; set; }
        /// <summary>
        /// SettlementAmount is written on every payment line, 0 included, before the credit or
        /// debit amount.
        /// </summary>
        public decimal SettlementAmount { get; set; }
        /// <summary>
        /// Payment lines use ItemChoiceType9: Item 80 with DebitAmount yields
        /// &lt;DebitAmount&gt;80&lt;/DebitAmount&gt;, and without setting it the 80 goes out as
        /// CreditAmount.
        /// </summary>
        [XmlElement("CreditAmount", typeof(decimal)), XmlElement("DebitAmount", typeof(decimal)), XmlChoiceIdentifier("ItemElementName")] public decimal Item { get; set; }
        [XmlIgnore] public ItemChoiceType9 ItemElementName { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPaymentsPaymentLineSourceDocumentID
    {
        public string OriginatingON { get; set; }
        [XmlElement(DataType = "date")] public DateTime InvoiceDate { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPaymentsPaymentDocumentTotals
    {
        public decimal TaxPayable { get; set; }
        public decimal NetTotal { get; set; }
        public decimal GrossTotal { get; set; }
        /// <summary>
        /// Settlement is a reference, so it is omitted when null; when present its SettlementAmount
        /// is always written.
        /// </summary>
        public SourceDocumentsPaymentsPaymentDocumentTotalsSettlement Settlement { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")]
    public class SourceDocumentsPaymentsPaymentDocumentTotalsSettlement
    {
        public decimal SettlementAmount { get; set; }
    }

    /// <summary>
    /// Enum members serialize by name, so each letter code here is the exact element text, and a
    /// field never assigned holds the first member listed.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum TaxAccountingBasis { C, E, F, I, P, R, S, T }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum ProductType { P, S, O, I }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum TaxType { IVA, IS, NS }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum InvoiceStatus { N, S, A, R, F }
    /// <summary>
    /// InvoiceType lists fifteen codes; reordering them changes which code an unset invoice writes,
    /// FT as they stand.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum InvoiceType { FT, FS, FR, ND, NC, VD, TV, TD, AA, DA, RP, RE, CS, LD, RA }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum WorkStatus { N, A, F }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum WorkType { DC, FC }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum WithholdingTaxType { IRS, IRC, IS }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum PaymentMechanism { CC, CD, CH, CO, CS, DE, LC, MB, NU, OU, PR, TB, TR }
    [XmlType(AnonymousType = true, Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum PaymentStatus { N, A }
    /// <summary>
    /// These named enums use a plain XmlType, unlike the anonymous ones above, and serialize the
    /// same way, by member name.
    /// </summary>
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum SAFTPTSourceBilling { P, I, M }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum SAFTPTMovementTaxType { IVA, NS }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum SAFTPTPaymentType { RC, RG }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01")] public enum SAFTPTSourcePayment { P, I, M }
    /// <summary>
    /// The ItemChoiceType enums only name the chosen element, so IncludeInSchema = false keeps them
    /// out of schemas; member names must match the XmlElement names on the Item properties exactly.
    /// </summary>
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType1 { TaxAmount, TaxPercentage }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType2 { TaxAmount, TaxPercentage }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType5 { CreditAmount, DebitAmount }
    /// <summary>
    /// ItemChoiceType6 is the only choice between two strings, CustomerID and SupplierID, used by
    /// stock movements.
    /// </summary>
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType6 { CustomerID, SupplierID }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType7 { CreditAmount, DebitAmount }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType8 { CreditAmount, DebitAmount }
    [XmlType(Namespace = "urn:OECD:StandardAuditFile-Tax:PT_1.03_01", IncludeInSchema = false)] public enum ItemChoiceType9 { CreditAmount, DebitAmount }
}
