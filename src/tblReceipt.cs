/*
 * Records a payment received from a customer, with its date, number, amount and remarks. It is
 * tied by ID and by reference to its customer, company and financial period.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblReceipt
    {
        public long ReceiptID { get; set; }
        public System.DateTime ReceiptDate { get; set; }
        public long ReceiptNo { get; set; }
        public long CustomerID { get; set; }
        /// <summary>
        /// A plain int with no enum type applied, so any int value is accepted.
        /// </summary>
        public int PaymentType { get; set; }
        public decimal Amount { get; set; }
        public string Remarks { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        public long CompanyID { get; set; }
        public long FinPeriodID { get; set; }
    
        public virtual tblCompany tblCompany { get; set; }
        public virtual tblCustomer tblCustomer { get; set; }
        public virtual tblFinPeriod tblFinPeriod { get; set; }
    }
}
