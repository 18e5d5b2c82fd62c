/*
 * Tests CustomerDAL. It covers the save, edit, list, look-up and delete path for one customer, the
 * automatic numbering of customers, and the validation of names and delete keys. It also covers
 * ReCalculateBalance, which rebuilds each customer's balance from stored sales and receipts. That
 * test writes its sales and receipts directly through dbBillerEntities, so no balance is touched
 * until the recalculation runs.
 */
using System;
using System.Linq;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Settings;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class CustomerDALTests : TestDatabase
    {
        readonly CustomerDAL dal = new CustomerDAL();

        [Fact]
        public void SavesEditsListsFindsAndDeletesACustomer()
        {
            // The requested CustomerNo 5 is not kept. With no other customer saved, the DAL
            // assigns number 1 and reports the change in MessageAfterSave.
            var saved = dal.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CustomerNo = 5, CityID = 3 });
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            Assert.Equal("New generated Customer No. is 1", saved.MessageAfterSave);

            var customer = dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue);
            customer.MobileNo = "98200";
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(customer).ExecutionResult);

            var row = dal.GetEditList().Single();
            // City 3 is the seeded Ahmedabad row. Both the edit list and the look-up list flatten
            // the city's state and country names into the row.
            Assert.Equal(("Asha", "98200", "Ahmedabad", "Gujarat", "India"), (row.CustomerName, row.MobileNo, row.City, row.State, row.Country));
            Assert.Equal("Ahmedabad", dal.GetLookUpList().Single().City);

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Empty(dal.GetEditList());
        }

        [Fact]
        public void NumbersCustomersAndRefusesABlankOrDuplicateName()
        {
            var first = dal.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1 });
            // Asking for 2 once Asha exists keeps that number and produces no message, unlike the
            // 5 above, which was replaced.
            var second = dal.SaveNewRecord(new tblCustomer { CustomerName = "Ravi", CustomerNo = 2, CityID = 1 });
            Assert.Null(second.MessageAfterSave);
            Assert.Equal(2, dal.FindSaveModelByPrimeKey(second.PrimeKeyValue).CustomerNo);
            // A blank name, a name already in use ("Asha") and a delete of key 0 each return
            // ValidationError rather than throwing.
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblCustomer { CustomerName = "", CityID = 1 }).ExecutionResult);
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1 }).ExecutionResult);
            Assert.Equal(eExecutionResult.ValidationError, dal.DeleteRecord(0).ExecutionResult);
        }

        [Fact]
        public void RecalculatesBalancesFromTaxableSalesOfEveryPeriodLessAllReceipts()
        {
            long asha = dal.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1 }).PrimeKeyValue;
            long ravi = dal.SaveNewRecord(new tblCustomer { CustomerName = "Ravi", CityID = 1 }).PrimeKeyValue;
            long company = CommonProperties.LoginInfo.LoggedInCompany.CompanyID, period = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;
            var periods = new FinPeriodDAL();
            // Adds a second period starting 2025-04-01 after the latest one, so that the sales
            // below fall in two different periods.
            long later = periods.SaveNewRecord(new tblFinPeriod { FinPeriodName = "2025 - *", FinPeriodFrom = new DateTime(2025, 4, 1), CompanyID = company }, periods.GetLatestFinPeriod(company), null).PrimeKeyValue;
            using (var db = new dbBillerEntities())
            {
                // Asha's taxable sale of 1000 in the later period counts toward her balance. The
                // memo type 2 sale of 700 in the first period does not count.
                db.tblSales.Add(new tblSale { InvoiceNo = 1, InvoiceDate = new DateTime(2025, 5, 1), CustomerID = asha, MemoType = (byte)Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice, NetAmt = 1000, CompanyID = company, FinPeriodID = later });
                db.tblSales.Add(new tblSale { InvoiceNo = 2, InvoiceDate = new DateTime(2024, 5, 2), CustomerID = asha, MemoType = 2, NetAmt = 700, CompanyID = company, FinPeriodID = period });
                db.tblReceipts.Add(new tblReceipt { ReceiptNo = 1, ReceiptDate = new DateTime(2024, 5, 3), CustomerID = asha, Amount = 300, CompanyID = company, FinPeriodID = period });
                db.tblReceipts.Add(new tblReceipt { ReceiptNo = 2, ReceiptDate = new DateTime(2024, 5, 3), CustomerID = ravi, Amount = 500, CompanyID = company, FinPeriodID = period });
                db.SaveChanges();
            }

            // Worked result: Asha gets 1000 - 300 = 700, with the 700 non-taxable sale left out.
            // Ravi has no sales, so he gets 0 - 500 = -500.
            Assert.Equal(eExecutionResult.Success, dal.ReCalculateBalance().ExecutionResult);
            Assert.Equal(700, dal.GetCustomerBalance(asha));
            Assert.Equal(-500, dal.GetCustomerBalance(ravi));
            // An ID that matches no customer gives a balance of 0 rather than an error.
            Assert.Equal(0, dal.GetCustomerBalance(ravi + 100));
        }
    }
}
