/*
 * Shapes of the customer statement: one header per customer holds that customer's print details
 * and list of lines, and Program prints the first header's lines. The sale and received amounts on
 * a line are nullable, so a line can show one and leave the other blank. Balance always has a
 * value.
 */
using System;
using System.Collections.Generic;

namespace BillerLite.Model.Reports.TransationReports
{
    public enum eTransactionType
    {
        Bill,
        Receipt,
    }

    public class RepTransactionRegisterReportModelCustomerHeader
    {
        public CustomerPrintDetailModel Customer { get; set; }
        public List<RepTransactionRegisterReportModelTransactio> Transactions { get; set; }
    }

    /// <summary>
    /// One line of a customer statement: a sale, a receipt or the opening balance.
    /// </summary>
    public class RepTransactionRegisterReportModelTransactio
    {
        public long TransactionID { get; set; }
        public DateTime TransactionDate { get; set; }
        public string TransactionNoPrefix { get; set; }
        public long? TransactionNo { get; set; }
        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public string Descr { get; set; }
        public decimal? AmountSale { get; set; }
        public decimal? AmountRecd { get; set; }
        public decimal Balance { get; set; }
        public eTransactionType TransactionType { get; set; }
    }
}
