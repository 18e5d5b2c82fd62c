/*
 * Print shapes for reports. CustomerPrintDetailModel flattens a customer for a statement header,
 * with every field prefixed Customer. It gives the city as a name, a state short name and a
 * country name rather than as keys. CompanyDetailReportModel has the same fields as
 * CompanyDetailViewModel, which are tblCompany's scalar columns without rcdt and redt. It keeps
 * CityID but swaps the nested city for flat CityName, StateName, StateNameShort and CountryName.
 */
using System;

namespace BillerLite.Model.Reports
{
    public class CustomerPrintDetailModel
    {
        /// <summary>
        /// RepTransactionRegisterReportModelCustomerHeader.Customer holds one of these for each
        /// statement.
        /// </summary>
        public long CustomerID { get; set; }
        public string CustomerNameTitle { get; set; }
        public string CustomerName { get; set; }
        public string CustomerAddress { get; set; }
        public string CustomerCityName { get; set; }
        public string CustomerCityStateShortName { get; set; }
        public string CustomerCityCountryName { get; set; }
        public string CustomerPostCode { get; set; }
        public string CustomerMobileNo { get; set; }
        public string CustomerPhoneNo { get; set; }
        public string CustomerEMailID { get; set; }
        public string CustomerWebsite { get; set; }
        public string CustomerPAN { get; set; }
        public string CustomerTIN { get; set; }
        public string CustomerServiceTaxNo { get; set; }
    }

    public class CompanyDetailReportModel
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
        public string CityName { get; set; }
        public string StateName { get; set; }
        public string StateNameShort { get; set; }
        public string CountryName { get; set; }
    }
}
