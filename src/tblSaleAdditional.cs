/*
 * Entity row linking a sale to one item of tblAdditionalItemMaster, with the company and period it
 * belongs to. It stores only keys, with no amount or rate.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblSaleAdditional
    {
        public long SaleAdditionalID { get; set; }
        public long SaleID { get; set; }
        public long AdditionaItemID { get; set; }
        public long CompanyID { get; set; }
        public long FinPeriodID { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    
        public virtual tblSale tblSale { get; set; }
        public virtual tblAdditionalItemMaster tblAdditionalItemMaster { get; set; }
    }
}
