/*
 * Holds one customer record as plain properties, with foreign-key IDs next to reference properties
 * for the city and company, and collections of the receipts, settings rows and sales that point
 * back at this customer. The constructor fills all three collections with empty sets, so a new
 * instance can be enumerated or added to without a null check.
 */
namespace BillerLite.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblCustomer
    {
        public tblCustomer()
        {
            // No equality override is shown on these classes, so each set compares by reference
            // and adding the same instance twice keeps a single entry.
            this.tblReceipts = new HashSet<tblReceipt>();
            this.tblSettingsL1 = new HashSet<tblSettingsL1>();
            this.tblSales = new HashSet<tblSale>();
        }
    
        public long CustomerID { get; set; }
        public long CustomerNo { get; set; }
        public string NameTitle { get; set; }
        public string CustomerName { get; set; }
        public string Address { get; set; }
        public long CityID { get; set; }
        public string PostCode { get; set; }
        public string MobileNo { get; set; }
        public string PhoneNo { get; set; }
        public string EMailID { get; set; }
        public string Website { get; set; }
        public string PAN { get; set; }
        public string TIN { get; set; }
        public string ServiceTaxNo { get; set; }
        public decimal CreditLimit { get; set; }
        public long CreditDays { get; set; }
        /// <summary>
        /// Nullable, so a customer may have no price list. CityID and CompanyID are plain long, so
        /// they always hold a value and read 0 when unset.
        /// </summary>
        public Nullable<long> PriceListID { get; set; }
        /// <summary>
        /// Both rcdt and redt are nullable on this class, while the other classes here make rcdt
        /// required.
        /// </summary>
        public Nullable<System.DateTime> rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        public long CompanyID { get; set; }
        public string CustomerCompanyName { get; set; }
        public decimal BalanceAmt { get; set; }
    
        public virtual tblCity tblCity { get; set; }
        public virtual tblCompany tblCompany { get; set; }
        public virtual ICollection<tblReceipt> tblReceipts { get; set; }
        public virtual ICollection<tblSettingsL1> tblSettingsL1 { get; set; }
        public virtual ICollection<tblSale> tblSales { get; set; }
    }
}
