/*
 * Tests FinPeriodDAL on the logged-in company. Adding a period after the latest one closes and
 * renames the open period, and the tests cover the lookups for previous, next and latest periods.
 * They also check the name rules, which periods may be deleted, and how deleting a period removes
 * its transactions and resets balances. New sales and receipts belong to whichever period is set
 * in CommonProperties.LoginInfo.LoggedInFinPeriod. The delete test therefore assigns that period
 * before creating each batch and restores the first period before deleting.
 */
using System;
using System.Linq;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Receipt;
using BillerLite.DAL.Sales;
using BillerLite.DAL.Settings;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class FinPeriodDALTests : TestDatabase
    {
        readonly FinPeriodDAL dal = new FinPeriodDAL();
        /// <summary>
        /// company and first come from the login that TestDatabase sets up for each test instance.
        /// </summary>
        readonly long company, first;

        public FinPeriodDALTests()
        {
            company = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
            first = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;
        }

        long AddPeriod(string name, DateTime from)
        {
            // Passing the latest period as the second argument is what makes the save close it.
            // The plain edits below pass null and change only the name.
            var saved = dal.SaveNewRecord(new tblFinPeriod { FinPeriodName = name, FinPeriodFrom = from, CompanyID = company }, dal.GetLatestFinPeriod(company), null);
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            return saved.PrimeKeyValue;
        }

        [Fact]
        public void AddingAPeriodClosesAndRenamesTheOpenOne()
        {
            // The open period, which started in 2024, is closed the day before the new start, so
            // 2025-04-01 minus one day gives 2025-03-31. Its name changes from the open form to
            // "2024 - 2025".
            long second = AddPeriod("2025 - *", new DateTime(2025, 4, 1));
            var closed = dal.GetDetailModel(first);
            Assert.Equal(("2024 - 2025", (DateTime?)new DateTime(2025, 3, 31)), (closed.FinPeriodName, closed.FinPeriodTo));
            // The edit list is ordered newest first.
            Assert.Equal(new[] { second, first }, dal.GetEditList(company).Select(r => r.FinPeriodID));
            // The previous period for 2025-04-01 is the first period, and the next period after
            // 2025-03-31 is the second. Nothing comes after 2025-04-01, the second period's own
            // start.
            Assert.Equal(first, dal.GetPreviousFinPeriod(company, new DateTime(2025, 4, 1)).FinPeriodID);
            Assert.Equal(second, dal.GetNextFinPeriod(company, new DateTime(2025, 3, 31)).FinPeriodID);
            Assert.Null(dal.GetNextFinPeriod(company, new DateTime(2025, 4, 1)));
            Assert.Equal(2, FinPeriodDAL.FinPeriodsCount(company));

            var edit = dal.FindSaveModelByPrimeKey(second);
            edit.FinPeriodName = "Current";
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit, null, null).ExecutionResult);
            Assert.Equal("Current", dal.GetLatestFinPeriod(company).FinPeriodName);
            // A name already used in this company and a blank name both return Failed.
            Assert.Equal(eExecutionResult.Failed, dal.SaveNewRecord(new tblFinPeriod { FinPeriodName = "Current", CompanyID = company }, null, null).ExecutionResult);
            Assert.Equal(eExecutionResult.Failed, dal.SaveNewRecord(new tblFinPeriod { FinPeriodName = "", CompanyID = company }, null, null).ExecutionResult);
        }

        [Fact]
        public void NamesAreUniqueWithinACompanyOnly()
        {
            // The other company gets its own first period, named from 2024 like the logged-in one.
            // Re-saving the logged-in company's first period must still succeed, because names are
            // only checked within one company.
            new CompanyDAL().SaveNewRecord(NewCompany("Other Traders", new DateTime(2024, 4, 1)), null);
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(dal.FindSaveModelByPrimeKey(first), null, null).ExecutionResult);
        }

        [Fact]
        public void OnlyTheOldestOrNewestPeriodThatIsNotLoggedInMayBeDeleted()
        {
            long second = AddPeriod("2025 - *", new DateTime(2025, 4, 1));
            long third = AddPeriod("2026 - *", new DateTime(2026, 4, 1));
            // With three periods, the first is logged in and the second lies between two others.
            // Only the newest, the third, passes the check.
            Assert.False(dal.ValidateBeforeDelete(first).IsValidForDelete);
            Assert.False(dal.ValidateBeforeDelete(second).IsValidForDelete);
            Assert.True(dal.ValidateBeforeDelete(third).IsValidForDelete);
        }

        [Fact]
        public void DeletingAPeriodRemovesItsSalesAndReceiptsAndRecalculatesBalances()
        {
            var customers = new CustomerDAL();
            long asha = customers.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1 }).PrimeKeyValue;
            Sale(1, asha, 1000);
            long second = AddPeriod("2025 - *", new DateTime(2025, 4, 1));
            // Switching the logged-in period makes the next sale and receipt belong to the second
            // period.
            CommonProperties.LoginInfo.LoggedInFinPeriod = dal.GetDetailModel(second);
            Sale(2, asha, 400);
            new ReceiptDAL().SaveNewRecord(new tblReceipt { ReceiptNo = 1, ReceiptDate = new DateTime(2025, 5, 1), CustomerID = asha, Amount = 300 });
            // The first period is restored because a logged-in period cannot be deleted.
            CommonProperties.LoginInfo.LoggedInFinPeriod = dal.GetDetailModel(first);

            // After the delete, only invoice 1 from the first period remains and every receipt is
            // gone. The recalculated balance is 1000, not 1000 + 400 - 300 = 1100.
            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(second).ExecutionResult);
            Assert.Null(dal.GetDetailModel(second));
            Assert.Equal(new[] { 1L }, new SaleInvoiceDAL().GetEditList().Select(r => r.InvoiceNo));
            using (var db = new dbBillerEntities())
                Assert.Empty(db.tblReceipts);
            Assert.Equal(1000, customers.GetCustomerBalance(asha));
        }

        /// <summary>
        /// Saves an invoice dated today through SaleInvoiceDAL, so it lands in whichever period is
        /// logged in at the time.
        /// </summary>
        static void Sale(long invoiceNo, long customerID, decimal netAmt)
        {
            new SaleInvoiceDAL().SaveNewRecord(NewSale(invoiceNo, customerID, DateTime.Today, netAmt));
        }
    }
}
