/*
 * Describes a company's financial period with a required start date and an optional end. It also
 * collects the receipts, sale product details and sales assigned to it, and tblReceipt links back
 * through FinPeriodID. The constructor starts every collection as an empty set.
 */
namespace BillerLite.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblFinPeriod
    {
        public tblFinPeriod()
        {
            this.tblReceipts = new HashSet<tblReceipt>();
            this.tblSaleProductDetails = new HashSet<tblSaleProductDetail>();
            this.tblSales = new HashSet<tblSale>();
        }
    
        public long FinPeriodID { get; set; }
        public string FinPeriodName { get; set; }
        public System.DateTime FinPeriodFrom { get; set; }
        /// <summary>
        /// A null value leaves the period without an end date, since only FinPeriodFrom is
        /// required.
        /// </summary>
        public Nullable<System.DateTime> FinPeriodTo { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        public long CompanyID { get; set; }
    
        public virtual tblCompany tblCompany { get; set; }
        public virtual ICollection<tblReceipt> tblReceipts { get; set; }
        public virtual ICollection<tblSaleProductDetail> tblSaleProductDetails { get; set; }
        public virtual ICollection<tblSale> tblSales { get; set; }
    }
}
