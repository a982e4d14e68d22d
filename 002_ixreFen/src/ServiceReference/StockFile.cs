/*
 * Classes that XmlSerializer maps to the AT inventory XML: a StockFile root with one StockHeader
 * and the Stock lines. All of them are in the urn:StockFile:PT_1_02 namespace.
 */
using System;
using System.Xml.Serialization;

namespace ixreFen.ServiceReference
{
    // Ficheiro de inventário da AT (Stock_1_2.xsd, urn:StockFile:PT_1_02).
    [XmlRoot(Namespace = "urn:StockFile:PT_1_02", IsNullable = false)]
    [XmlType(AnonymousType = true, Namespace = "urn:StockFile:PT_1_02")]
    public class StockFile
    {
        public StockHeader StockHeader { get; set; }
        /// <summary>
        /// Because XmlElement is on the array, each Stock is written as a sibling directly under
        /// the root, with no wrapping element. A null array writes no Stock element.
        /// </summary>
        [XmlElement("Stock")] public Stock[] Stock { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:StockFile:PT_1_02")]
    public class StockHeader
    {
        public string FileVersion { get; set; }
        public string TaxRegistrationNumber { get; set; }
        public string FiscalYear { get; set; }
        /// <summary>
        /// DataType "date" writes only the day, as yyyy-MM-dd, so any time part of EndDate is
        /// dropped.
        /// </summary>
        [XmlElement(DataType = "date")] public DateTime EndDate { get; set; }
        public bool NoStock { get; set; }
    }

    [XmlType(AnonymousType = true, Namespace = "urn:StockFile:PT_1_02")]
    public class Stock
    {
        public ProductCategory ProductCategory { get; set; }
        public string ProductCode { get; set; }
        public string ProductDescription { get; set; }
        public string ProductNumberCode { get; set; }
        public string ClosingStockQuantity { get; set; }
        public string UnitOfMeasure { get; set; }
    }

    /// <summary>
    /// The member names are written as the element text, so the category appears as one letter.
    /// </summary>
    [XmlType(AnonymousType = true, Namespace = "urn:StockFile:PT_1_02")]
    public enum ProductCategory { M, P, A, S, T }
}
