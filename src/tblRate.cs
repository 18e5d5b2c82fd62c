/*
 * Joins one product to one price list with a rate and a discount percentage, so the same product
 * can be priced differently in each list.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblRate
    {
        public long RateID { get; set; }
        public long ProductID { get; set; }
        public long PriceListID { get; set; }
        public decimal Rate { get; set; }
        public decimal DiscPerc { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        /// <summary>
        /// Nullable here, unlike the required CompanyID on the other classes.
        /// </summary>
        public Nullable<long> CompanyID { get; set; }
    
        public virtual tblCompany tblCompany { get; set; }
        public virtual tblPriceList tblPriceList { get; set; }
        public virtual tblProduct tblProduct { get; set; }
    }
}
