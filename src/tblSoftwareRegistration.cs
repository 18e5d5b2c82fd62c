/*
 * Entity row of a software registration. The place is stored as plain city, state and country
 * names rather than keys. Password is held here but left out of SoftwareRegistrationViewModel.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblSoftwareRegistration
    {
        public long SoftwareRegistrationID { get; set; }
        public string EMailID { get; set; }
        public string Password { get; set; }
        public string FullName { get; set; }
        public string CompanyName { get; set; }
        public string BusinessType { get; set; }
        public string MobileNo { get; set; }
        public string PhoneNo { get; set; }
        public string CityName { get; set; }
        public string StateName { get; set; }
        public string CountryName { get; set; }
        public string Address { get; set; }
        public string RegistrationNo { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    }
}
