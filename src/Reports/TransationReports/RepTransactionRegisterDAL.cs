/*
 * Builds a customer statement: one header carrying the customer's print details, plus a dated list
 * of that customer's sale invoices and receipts with a running balance. Sales and receipts are
 * read separately within the optional date range, merged, then sorted. When a start date is given,
 * an opening balance from earlier activity is placed first. A single pass then finishes each row's
 * description and computes the cumulative balance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillerLite.Model.Reports.TransationReports;
using BillerLite.Model;
using BillerLite.Model.Reports;

namespace BillerLite.DAL.Reports.TransationReports
{
    public class RepTransactionRegisterDAL
    {
        /// <summary>
        /// Both date bounds are optional and inclusive; a null bound leaves that side of the range
        /// open. Returns a list holding exactly one header, or null when no customer has the given
        /// ID.
        /// </summary>
        public List<RepTransactionRegisterReportModelCustomerHeader> GenerateReportData(DateTime? DateFrom, DateTime? DateTo, long CustomerID)
        {
            // Every query below runs on this one context, which is disposed when the method
            // returns.
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // A missing customer is the only case that yields null instead of a list.
                tblCustomer tbcustomer = db.tblCustomers.FirstOrDefault(r => r.CustomerID == CustomerID);

                //Data Of all Header Transaction

                if (tbcustomer != null)
                {
                    // The report model expects a list of headers, but only this one customer's
                    // header is ever added, which is why it is later addressed as index zero.
                    List<RepTransactionRegisterReportModelCustomerHeader> CustomerHeaders = new List<RepTransactionRegisterReportModelCustomerHeader>();
                    CustomerHeaders.Add(new RepTransactionRegisterReportModelCustomerHeader()
                    {
                        Customer = new CustomerPrintDetailModel()
                        {
                            CustomerID = tbcustomer.CustomerID,
                            CustomerNameTitle = tbcustomer.NameTitle,
                            CustomerName = tbcustomer.CustomerName,
                            CustomerAddress = tbcustomer.Address,
                            CustomerCityName = tbcustomer.tblCity.CityName,
                            CustomerCityStateShortName = tbcustomer.tblCity.tblState.StateShortName ?? tbcustomer.tblCity.tblState.StateName,
                            CustomerCityCountryName = tbcustomer.tblCity.tblCountry.CountryName,
                            CustomerPostCode = tbcustomer.PostCode,
                            CustomerMobileNo = tbcustomer.MobileNo,
                            CustomerPhoneNo = tbcustomer.PhoneNo,
                            CustomerEMailID = tbcustomer.EMailID,
                            CustomerWebsite = tbcustomer.Website,
                            CustomerPAN = tbcustomer.PAN,
                            CustomerTIN = tbcustomer.TIN,
                            CustomerServiceTaxNo = tbcustomer.ServiceTaxNo
                        }
                    }
                    );

                    // Sale rows fill only AmountSale, and receipt rows fill only AmountRecd, so
                    // the balance pass can treat a missing amount as zero.
                    List<RepTransactionRegisterReportModelTransactio> transaction = db.tblSales
                                                                                   .Where(r => r.CustomerID == CustomerID &&
                                                                                                   (DateFrom == null || r.InvoiceDate >= DateFrom) &&
                                                                                                   (DateTo == null || r.InvoiceDate <= DateTo))
                                                                                   .Select(r => new RepTransactionRegisterReportModelTransactio()
                                                                                   {
                                                                                       TransactionID = r.SaleID,
                                                                                       TransactionDate = r.InvoiceDate,
                                                                                       TransactionNoPrefix = r.tblSaleInvoicePrefix.PrefixName,
                                                                                       TransactionNo = r.InvoiceNo,
                                                                                       CustomerID = r.CustomerID,
                                                                                       CustomerName = r.tblCustomer.CustomerName,
                                                                                       Descr = "Sale Invoice No. " + r.tblSaleInvoicePrefix.PrefixName,
                                                                                       AmountSale = r.NetAmt,
                                                                                       TransactionType = eTransactionType.Bill
                                                                                   }
                                                                                          ).ToList();


                    // Receipts use the same date rule as sales, applied to ReceiptDate, and are
                    // merged into the same list before sorting.
                    transaction.AddRange(db.tblReceipts.Where(r => r.CustomerID == CustomerID &&
                                                       (DateFrom == null || r.ReceiptDate >= DateFrom) &&
                                                       (DateTo == null || r.ReceiptDate <= DateTo))
                                                       .Select(r => new RepTransactionRegisterReportModelTransactio()
                                                       {
                                                           TransactionID = r.ReceiptID,
                                                           TransactionDate = r.ReceiptDate,
                                                           TransactionNoPrefix = "",
                                                           TransactionNo = r.ReceiptNo,
                                                           CustomerID = r.CustomerID,
                                                           CustomerName = r.tblCustomer.CustomerName,
                                                           Descr = "Receipt No. ",
                                                           AmountRecd = r.Amount,
                                                           TransactionType = eTransactionType.Receipt
                                                       }
                                                ).ToList());
                    // Rows on the same date are ordered by number, and then by the transaction
                    // type's integer value when numbers also match.
                    transaction = transaction.OrderBy(r => r.TransactionDate).ThenBy(r => r.TransactionNo).ThenBy(r => (int)r.TransactionType).ToList();
                    if (DateFrom != null)
                    {
                        // Each sum is cast to decimal? so that an empty set gives null, which ??
                        // turns into zero. For example, earlier sales of 1000 and earlier receipts
                        // of 1200 give -200.
                        decimal BeginningBalance = (db.tblSales.Where(r => r.CustomerID == CustomerID &&
                                                                                                   r.InvoiceDate < (DateFrom.Value)).Sum(r => (decimal?)r.NetAmt) ?? 0) - (db.tblReceipts.Where(r => r.CustomerID == CustomerID &&
                                                                                                   r.ReceiptDate < (DateFrom.Value)).Sum(r => (decimal?)r.Amount) ?? 0);

                        // A zero opening balance adds no row. A positive balance shows as a sale
                        // amount, and a negative one shows its absolute value as a received
                        // amount, so -200 becomes AmountRecd 200.
                        if (BeginningBalance != 0)
                        {
                            // The row is inserted after sorting so that it always comes first,
                            // whatever its date and number.
                            transaction.Insert(0, new RepTransactionRegisterReportModelTransactio()
                            {
                                TransactionDate = DateFrom.Value,
                                Descr = "Beginning Balance",
                                AmountSale = BeginningBalance > 0 ? BeginningBalance : (decimal?)null,
                                AmountRecd = BeginningBalance < 0 ? (decimal?)Math.Abs(BeginningBalance) : null
                            }
                            ); ;
                        }
                    }
                    // Because the opening row is already first, the running total starts from the
                    // earlier balance rather than from zero.
                    decimal RunningBalance = 0;

                    transaction.ForEach(r =>
                    {
                        r.Descr += r.TransactionNo;
                        // Sales raise the balance and receipts lower it. For example, an opening
                        // 500, then a sale of 200, then a receipt of 300 give balances of 500, 700
                        // and 400.
                        RunningBalance += (r.AmountSale ?? 0) - (r.AmountRecd ?? 0);
                        r.Balance = RunningBalance;
                    });

                    // The header takes the finished, ordered list with all balances filled in.
                    CustomerHeaders[0].Transactions = transaction;
                    return CustomerHeaders;
                }
                else
                {
                    return null;
                }
                // End for Header 
            }
        }
    }
}
