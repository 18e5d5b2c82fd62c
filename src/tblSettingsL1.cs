/*
 * Entity row of settings tied to one company and, optionally, one customer.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblSettingsL1
    {
        public long SettingsL1ID { get; set; }
        public long CompanyID { get; set; }
        public Nullable<long> CustomerID { get; set; }
    
        public virtual tblCompany tblCompany { get; set; }
    }
}
