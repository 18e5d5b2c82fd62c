/*
 * Tests two reports on a shared data set that the constructor builds: three sales and two receipts
 * for Asha (city 3) and Ravi (city 1) in April and May 2024. SaleSummaryPrintDAL totals sales per
 * month within optional date and customer filters. RepTransactionRegisterDAL builds a customer
 * statement that lists sales and receipts in date order with a running balance.
 */
using System;
using System.Linq;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Receipt;
using BillerLite.DAL.Reports.Sales;
using BillerLite.DAL.Reports.TransationReports;
using BillerLite.DAL.Sales;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class ReportTests : TestDatabase
    {
        readonly long asha, ravi;

        public ReportTests()
        {
            var customers = new CustomerDAL();
            asha = customers.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 3 }).PrimeKeyValue;
            ravi = customers.SaveNewRecord(new tblCustomer { CustomerName = "Ravi", CityID = 1 }).PrimeKeyValue;
            Sale(1, asha, new DateTime(2024, 4, 10), 500);
            Sale(2, ravi, new DateTime(2024, 4, 20), 50);
            Sale(3, asha, new DateTime(2024, 5, 5), 100);
            new ReceiptDAL().SaveNewRecord(new tblReceipt { ReceiptNo = 1, ReceiptDate = new DateTime(2024, 4, 25), CustomerID = asha, Amount = 200 });
            new ReceiptDAL().SaveNewRecord(new tblReceipt { ReceiptNo = 2, ReceiptDate = new DateTime(2024, 5, 6), CustomerID = asha, Amount = 250 });
        }

        static void Sale(long invoiceNo, long customerID, DateTime date, decimal netAmt)
        {
            new SaleInvoiceDAL().SaveNewRecord(NewSale(invoiceNo, customerID, date, netAmt));
        }

        [Fact]
        public void SaleSummaryTotalsByMonthWithinTheFilters()
        {
            var dal = new SaleSummaryPrintDAL();
            // Without filters, April sums 500 + 50 = 550 and May is 100. Filtering on Asha drops
            // Ravi's 50. The range 2024-04-15 to 2024-04-30 keeps only Ravi's sale of 2024-04-20.
            Assert.Equal(new[] { ("Apr-2024", 550m), ("May-2024", 100m) }, dal.GenerateReportData(null, null, null).Select(r => (r.XAxisValue, r.SaleAmt)));
            Assert.Equal(new[] { ("Apr-2024", 500m), ("May-2024", 100m) }, dal.GenerateReportData(null, null, asha).Select(r => (r.XAxisValue, r.SaleAmt)));
            Assert.Equal(new[] { ("Apr-2024", 50m) }, dal.GenerateReportData(new DateTime(2024, 4, 15), new DateTime(2024, 4, 30), null).Select(r => (r.XAxisValue, r.SaleAmt)));
        }

        [Fact]
        public void StatementListsSalesAndReceiptsInDateOrderWithARunningBalance()
        {
            // City 3 resolves to Ahmedabad, with GJ as the state's short name.
            var header = new RepTransactionRegisterDAL().GenerateReportData(null, null, asha).Single();
            Assert.Equal(("Asha", "Ahmedabad", "GJ", "India"), (header.Customer.CustomerName, header.Customer.CustomerCityName, header.Customer.CustomerCityStateShortName, header.Customer.CustomerCityCountryName));
            Assert.Equal(new[] { "Sale Invoice No. 1", "Receipt No. 1", "Sale Invoice No. 3", "Receipt No. 2" }, header.Transactions.Select(r => r.Descr));
            // The balance runs 500, then 500 - 200 = 300, then 300 + 100 = 400, then 400 - 250 =
            // 150. Receipt 1, dated 2024-04-25, sits between the April and May sales by date.
            Assert.Equal(new[] { 500m, 300m, 400m, 150m }, header.Transactions.Select(r => r.Balance));
        }

        [Fact]
        public void StatementFromADateOpensWithTheEarlierBalance()
        {
            // Starting at 2024-05-01 folds everything earlier into a first "Beginning Balance"
            // line of 500 - 200 = 300. That amount appears in the sale amount column as well as in
            // the balance, and the later lines continue from it.
            var lines = new RepTransactionRegisterDAL().GenerateReportData(new DateTime(2024, 5, 1), null, asha).Single().Transactions;
            Assert.Equal("Beginning Balance", lines[0].Descr);
            Assert.Equal((300m, (decimal?)300), (lines[0].Balance, lines[0].AmountSale));
            Assert.Equal(new[] { 400m, 150m }, lines.Skip(1).Select(r => r.Balance));

            // A start date before the first transaction adds no opening line, so the statement
            // begins with invoice 1.
            Assert.Equal("Sale Invoice No. 1", new RepTransactionRegisterDAL().GenerateReportData(new DateTime(2024, 4, 1), null, asha).Single().Transactions[0].Descr);
            // A customer ID that matches nothing returns null rather than an empty result.
            Assert.Null(new RepTransactionRegisterDAL().GenerateReportData(null, null, ravi + 100));
        }
    }
}
