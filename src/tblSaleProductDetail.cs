/*
 * Entity row of one product on a sale, keyed to its sale and product. Program adds such a line
 * with only ProductID set, leaving the rest at defaults.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblSaleProductDetail
    {
        public long SaleProductDetailID { get; set; }
        public long SaleID { get; set; }
        public long ProductID { get; set; }
        public long CompanyID { get; set; }
        public long FinPeriodID { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    
        public virtual tblSale tblSale { get; set; }
        public virtual tblProduct tblProduct { get; set; }
    }
}
