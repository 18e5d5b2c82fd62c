/*
 * View and list shapes for the company, city and financial period. LoginInfo keeps one
 * CompanyDetailViewModel and one FinPeriodDetailModel for the session, and Program reads CompanyID
 * from the first to fetch the second. The company detail holds CityID and a nested
 * CityDetailViewModel, which CityDAL fills with only the city's key and name. The list rows carry
 * just keys, names and dates.
 */
using System;

namespace BillerLite.Model.Settings
{
    public class CompanyEditListModel
    {
        public long CompanyID { get; set; }
        public string CompanyName { get; set; }
    }

    public class CityDetailViewModel
    {
        public long CityID { get; set; }
        public string CityName { get; set; }
    }

    public class CompanyDetailViewModel
    {
        public long CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string Address { get; set; }
        public long CityID { get; set; }
        public string PIN { get; set; }
        public string Phone1 { get; set; }
        public string MobileNo1 { get; set; }
        public string EMailID { get; set; }
        public string Website { get; set; }
        public string PAN { get; set; }
        public string TIN { get; set; }
        public string LicenseName { get; set; }
        public string LicenseNo { get; set; }
        public string Jurisdiction { get; set; }
        public DateTime BusinessStartedFrom { get; set; }
        public string DirectorName { get; set; }
        public string ServiceTaxNo { get; set; }
        public string BankName { get; set; }
        public string BankCity { get; set; }
        public string BankBranch { get; set; }
        public string BankIFSC { get; set; }
        public string BankAccountNo { get; set; }
        public string BankAccountName { get; set; }
        public CityDetailViewModel City { get; set; }
    }

    public class FinPeriodDetailModel
    {
        public long FinPeriodID { get; set; }
        public string FinPeriodName { get; set; }
        public DateTime FinPeriodFrom { get; set; }
        /// <summary>
        /// Nullable, so a period can have no end date.
        /// </summary>
        public DateTime? FinPeriodTo { get; set; }
        /// <summary>
        /// Ties the period to its company; Program asks for the first period of the logged-in
        /// company's ID.
        /// </summary>
        public long CompanyID { get; set; }
    }

    public class FinPeriodEditListModel
    {
        public long FinPeriodID { get; set; }
        public string FinPeriodName { get; set; }
        public DateTime FinPeriodFrom { get; set; }
        public DateTime? FinPeriodTo { get; set; }
    }
}
