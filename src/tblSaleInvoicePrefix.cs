/*
 * Entity row of a sale invoice prefix per company, which tblSale references through its optional
 * InvoicePrefixID.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblSaleInvoicePrefix
    {
        public long SIPrefixID { get; set; }
        public string PrefixName { get; set; }
        public long CompanyID { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    }
}
