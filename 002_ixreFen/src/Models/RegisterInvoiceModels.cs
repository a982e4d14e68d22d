using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Xml.Schema;

namespace ixreFen.Models
{
	#region Models Register Invoice

	/// <remarks/>
	[GeneratedCodeAttribute("svcutil", "3.0.4506.2152")]
	[SerializableAttribute()]
	[DebuggerStepThroughAttribute()]
	[DesignerCategoryAttribute("code")]
	[XmlTypeAttribute(Namespace = "http://servicos.portaldasfinancas.gov.pt/faturas/")]
	public class RegisterInvoiceType
	{

		private string taxRegistrationNumberField;

		private string invoiceNoField;

		private System.DateTime invoiceDateField;

		private InvoiceType invoiceTypeField;

		private InvoiceStatus invoiceStatusField;

		private object itemField;

		private RegisterInvoiceTypeLine[] lineField;

		private RegisterInvoiceTypeDocumentTotals documentTotalsField;

		/// <remarks/>
		[XmlElementAttribute(Form = XmlSchemaForm.Unqualified, DataType = "integer", Order = 0)]
		public string TaxRegistrationNumber
		{
			get
			{
				return this.taxRegistrationNumberField;
			}
			set
			{
				this.taxRegistrationNumberField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute(Order = 1)]
		public string InvoiceNo
		{
			get
			{
				return this.invoiceNoField;
			}
			set
			{
				this.invoiceNoField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute(DataType = "date", Order = 2)]
		public System.DateTime InvoiceDate
		{
			get
			{
				return this.invoiceDateField;
			}
			set
			{
				this.invoiceDateField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute(Order = 3)]
		public InvoiceType InvoiceType
		{
			get
			{
				return this.invoiceTypeField;
			}
			set
			{
				this.invoiceTypeField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute(Order = 4)]
		public InvoiceStatus InvoiceStatus
		{
			get
			{
				return this.invoiceStatusField;
			}
			set
			{
				this.invoiceStatusField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute("CustomerTaxID", typeof(string), Form = XmlSchemaForm.Unqualified, DataType = "integer", Order = 5)]
		[XmlElementAttribute("InternationalCustomerTaxID", typeof(InternationalCustomerTaxID), Order = 5)]
		public object Item
		{
			get
			{
				return this.itemField;
			}
			set
			{
				this.itemField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute("Line", Form = XmlSchemaForm.Unqualified, Order = 6)]
		public RegisterInvoiceTypeLine[] Line
		{
			get
			{
				return this.lineField;
			}
			set
			{
				this.lineField = value;
			}
		}

		/// <remarks/>
		[XmlElementAttribute(Form = XmlSchemaForm.Unqualified, Order = 7)]
		public RegisterInvoiceTypeDocumentTotals DocumentTotals
		{
			get
			{
				return this.documentTotalsField;
			}
			set
			{
				this.documentTotalsField = value;
			}
		}
	}

	#endregion


}
