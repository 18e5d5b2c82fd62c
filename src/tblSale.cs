/*
 * Entity row of a sale invoice, with its product lines and additional items as child collections.
 * Prefix, transport and price list are optional keys. MemoType holds a
 * SaleInvoiceEditListModel.eMemoType value as a byte, such as 1 for TaxableInvoice.
 */
namespace BillerLite.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblSale
    {
        /// <summary>
        /// Starts both child collections empty rather than null, so lines can be added to a new
        /// sale at once.
        /// </summary>
        public tblSale()
        {
            this.tblSaleProductDetails = new HashSet<tblSaleProductDetail>();
            this.tblSaleAdditionals = new HashSet<tblSaleAdditional>();
        }
    
        public long SaleID { get; set; }
        public long InvoiceNo { get; set; }
        public System.DateTime InvoiceDate { get; set; }
        public Nullable<long> InvoicePrefixID { get; set; }
        public long CustomerID { get; set; }
        public Nullable<long> TransportID { get; set; }
        public Nullable<long> PriceListID { get; set; }
        public byte MemoType { get; set; }
        public decimal NetAmt { get; set; }
        public long CompanyID { get; set; }
        public long FinPeriodID { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    
        public virtual tblCustomer tblCustomer { get; set; }
        public virtual tblSaleInvoicePrefix tblSaleInvoicePrefix { get; set; }
        public virtual tblTransport tblTransport { get; set; }
        public virtual ICollection<tblSaleProductDetail> tblSaleProductDetails { get; set; }
        public virtual ICollection<tblSaleAdditional> tblSaleAdditionals { get; set; }
    }
}
