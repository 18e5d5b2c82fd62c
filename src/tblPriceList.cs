/*
 * Names a company's price list and gathers the rates and sales that use it. Each tblRate ties one
 * product to one price list by ID.
 */
namespace BillerLite.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblPriceList
    {
        public tblPriceList()
        {
            // Starting with empty sets means a new price list enumerates zero rates instead of
            // throwing.
            this.tblRates = new HashSet<tblRate>();
            this.tblSales = new HashSet<tblSale>();
        }
    
        public long PriceListID { get; set; }
        public string PriceListName { get; set; }
        public string PriceListShortName { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        public long CompanyID { get; set; }
    
        public virtual tblCompany tblCompany { get; set; }
        public virtual ICollection<tblRate> tblRates { get; set; }
        public virtual ICollection<tblSale> tblSales { get; set; }
    }
}
