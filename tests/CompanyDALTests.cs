/*
 * Exercises CompanyDAL against the database that TestDatabase prepares, where one company, "Test
 * Traders", is already logged in. The tests save a new company with its opening financial period,
 * edit it and read it back through the list, detail and report queries, and check that blank or
 * duplicate names are refused. They also copy a settings row from a source company and delete a
 * company with all of its dependent records. Data is built through the other DAL classes or
 * directly through a dbBillerEntities context. LogIn switches the current company so that the rows
 * created between two LogIn calls belong to the company being deleted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Product;
using BillerLite.DAL.Receipt;
using BillerLite.DAL.Sales;
using BillerLite.DAL.Settings;
using BillerLite.Model;
using BillerLite.Model.Product;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class CompanyDALTests : TestDatabase
    {
        readonly CompanyDAL dal = new CompanyDAL();
        /// <summary>
        /// ID of the company that is logged in when the test instance is built. The tests use it as
        /// the company that must survive a delete and as the source of the settings copy.
        /// </summary>
        readonly long first;

        /// <summary>
        /// xUnit builds a new instance for each test, so this reads the login that TestDatabase has
        /// just set up for that test.
        /// </summary>
        public CompanyDALTests()
        {
            first = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
        }

        [Fact]
        public void SavesACompanyWithItsFirstPeriodAndEditsListsAndDetailsIt()
        {
            // The second argument names the company whose settings row is copied, and null passes
            // no source company. The start date becomes the start of the first period.
            var saved = dal.SaveNewRecord(NewCompany("Blue Stores", new DateTime(2023, 8, 15, 10, 30, 0)), null);
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            // Saving creates the first period from the start date. The time of day 10:30 is
            // dropped, leaving 2023-08-15. The name is the year followed by " - *", and the end
            // date is left open as null.
            var period = FinPeriodDAL.GetFirstFinPeriod(saved.PrimeKeyValue);
            Assert.Equal(("2023 - *", new DateTime(2023, 8, 15), (DateTime?)null), (period.FinPeriodName, period.FinPeriodFrom, period.FinPeriodTo));

            var company = dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue);
            // City 6 is the seeded row that the assertions below resolve to Bengaluru, Karnataka,
            // KA, India. The found entity is passed back to the same SaveNewRecord call, and this
            // time it updates the row.
            company.CityID = 6;
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(company, null).ExecutionResult);
            // The edit list must show the new company ahead of the preset "Test Traders" row, and
            // it must hold no third row from the edit.
            Assert.Equal(new[] { "Blue Stores", "Test Traders" }, dal.GetEditList().Select(r => r.CompanyName));
            Assert.Equal("Bengaluru", dal.GetCompanyDetail(saved.PrimeKeyValue).City.CityName);
            var report = CompanyDAL.GetCompanyDetailReportModel(saved.PrimeKeyValue);
            Assert.Equal(("Bengaluru", "Karnataka", "KA", "India"), (report.CityName, report.StateName, report.StateNameShort, report.CountryName));
            // GetFirstCompany still returns the logged-in company. A count of 2 confirms that the
            // edit updated the row instead of inserting a new one.
            Assert.Equal(first, CompanyDAL.GetFirstCompany().CompanyID);
            Assert.Equal(2, CompanyDAL.CompanyCount());
        }

        [Fact]
        public void RefusesABlankOrDuplicateName()
        {
            // The blank case is checked by its exact message and the duplicate name by its Failure
            // result. The final count of 1 shows that neither left a row behind.
            var blank = dal.SaveNewRecord(NewCompany("", new DateTime(2024, 1, 1)), null);
            Assert.Equal("Can not accept blank value. Please enter Company Name.", blank.ValidationError);
            Assert.Equal(eExecutionResult.Failure, dal.SaveNewRecord(NewCompany("Test Traders", new DateTime(2024, 1, 1)), null).ExecutionResult);
            Assert.Equal(1, CompanyDAL.CompanyCount());
        }

        [Fact]
        public void CopiesTheSettingsRowOfAnotherCompany()
        {
            using (var db = new dbBillerEntities())
            {
                // Gives the source company a settings row, so the save below has something to
                // copy.
                db.tblSettingsL1.Add(new tblSettingsL1 { CompanyID = first });
                db.SaveChanges();
            }
            // Passing first as the source adds a settings row for the new company. The ordered
            // query must return exactly the source row and the copy.
            long copy = dal.SaveNewRecord(NewCompany("Blue Stores", new DateTime(2024, 1, 1)), first).PrimeKeyValue;
            using (var db = new dbBillerEntities())
                Assert.Equal(new[] { first, copy }, db.tblSettingsL1.OrderBy(r => r.CompanyID).Select(r => r.CompanyID));
        }

        [Fact]
        public void DeletesACompanyWithAllItsRecordsButNeverTheLoggedInOne()
        {
            // The logged-in company fails the delete check, so the test must log in elsewhere
            // before deleting.
            Assert.False(dal.ValidateBeforeDelete(first).IsValidForDelete);
            long other = dal.SaveNewRecord(NewCompany("Blue Stores", new DateTime(2024, 1, 1)), null).PrimeKeyValue;
            using (var db = new dbBillerEntities())
            {
                db.tblSettingsL1.Add(new tblSettingsL1 { CompanyID = other });
                db.SaveChanges();
            }
            // While this company is logged in, every record created below belongs to it, so the
            // delete has to remove all of them.
            LogIn(other);
            // Builds a chain of dependants. The product refers to the unit, the tax item and a
            // rate in the price list, and the customer refers to the price list. The sale refers
            // to the prefix, the price list, the product and the tax line. Deleting the company
            // must therefore reach rows that are several links away from it.
            long unit = new UnitDAL().SaveNewRecord(new tblUnit { UnitName = "Box" }).PrimeKeyValue;
            long priceList = new PriceListDAL().SaveNewRecord(new tblPriceList { PriceListName = "Retail" }).PrimeKeyValue;
            long tax = new AdditionalItemMasterDAL().SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT" }).PrimeKeyValue;
            long product = new ProductDAL().SaveNewRecord(new tblProduct { ProductName = "Pen", UnitID = unit, TaxID = tax },
                new List<ProductRateEditModel> { new ProductRateEditModel { PriceListID = priceList, Rate = 10 } }).PrimeKeyValue;
            long customer = new CustomerDAL().SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1, PriceListID = priceList }).PrimeKeyValue;
            long prefix = new SaleInvoicePrefixDAL().SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "A" }).PrimeKeyValue;
            var sale = NewSale(1, customer, new DateTime(2024, 2, 1), 10);
            sale.Sale.InvoicePrefixID = prefix;
            sale.Sale.PriceListID = priceList;
            sale.Products.Add(new tblSaleProductDetail { ProductID = product });
            sale.SaleAdditionals.Add(new tblSaleAdditional { AdditionaItemID = tax });
            Assert.Equal(eExecutionResult.Success, new SaleInvoiceDAL().SaveNewRecord(sale).ExecutionResult);
            new ReceiptDAL().SaveNewRecord(new tblReceipt { ReceiptNo = 1, ReceiptDate = new DateTime(2024, 2, 2), CustomerID = customer, Amount = 5 });
            // Logging back in to first is required, because the logged-in company never passes the
            // delete check.
            LogIn(first);

            Assert.True(dal.ValidateBeforeDelete(other).IsValidForDelete);
            var deleted = dal.DeleteRecord(other);
            // Asserting that Exception is null first makes a failed delete show its cause, not
            // just a Failure result.
            Assert.Null(deleted.Exception);
            Assert.Equal(eExecutionResult.Success, deleted.ExecutionResult);
            using (var db = new dbBillerEntities())
            {
                // Only the surviving company and its own period may remain. Every transaction,
                // master and settings table must be empty, because every such row in this test
                // belonged to the deleted company.
                Assert.Equal(new[] { first }, db.tblCompanies.Select(r => r.CompanyID));
                Assert.Equal(new[] { first }, db.tblFinPeriods.Select(r => r.CompanyID));
                Assert.False(db.tblSales.Any() || db.tblSaleProductDetails.Any() || db.tblSaleAdditionals.Any() || db.tblReceipts.Any());
                Assert.False(db.tblCustomers.Any() || db.tblProducts.Any() || db.tblRates.Any() || db.tblPriceLists.Any());
                Assert.False(db.tblAdditionalItemMasters.Any() || db.tblSaleInvoicePrefixes.Any() || db.tblSettingsL1.Any());
            }
        }
    }
}
