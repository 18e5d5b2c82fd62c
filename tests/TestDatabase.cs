/*
 * Gives each test a throwaway SQLite database, built from the schema script in its own temp
 * folder, holding one company that is already logged in. The constructor runs before each test and
 * Dispose runs after it. Helpers build a company or an empty sale model, and switch the logged-in
 * company.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using BillerLite.DAL;
using BillerLite.DAL.Sales;
using BillerLite.DAL.Settings;
using BillerLite.Model;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace BillerLite.DAL.Tests
{
    /// <summary>
    /// A fresh database made from the schema file for each test, with one company, logged in as
    /// the calling program logs in.
    /// </summary>
    public abstract class TestDatabase : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps the folders of different tests from colliding.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "biller-tests-" + Guid.NewGuid().ToString("N"));

        protected TestDatabase()
        {
            Directory.CreateDirectory(folder);
            // This is set before any DAL call, so paths that name DataDirectory resolve into this
            // test's folder.
            AppDomain.CurrentDomain.SetData("DataDirectory", folder);
            using (var con = new SQLiteConnection("data source=" + Path.Combine(folder, "dbBiller.db")))
            {
                con.Open();
                // The whole schema script runs as a single command.
                using (var cmd = new SQLiteCommand(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dbBiller.sql")), con))
                    cmd.ExecuteNonQuery();
            }
            new CompanyDAL().SaveNewRecord(NewCompany("Test Traders", new DateTime(2024, 4, 1)), null);
            // The first edit-list row is the company to log in as; tests that add more companies
            // pick theirs by name.
            LogIn(new CompanyDAL().GetEditList()[0].CompanyID);
        }

        protected static tblCompany NewCompany(string name, DateTime startedFrom)
        {
            return new tblCompany { CompanyName = name, CityID = 1, BusinessStartedFrom = startedFrom };
        }

        protected static SaleInvoiceSaveModel NewSale(long invoiceNo, long customerID, DateTime date, decimal netAmt, byte memoType = 1)
        {
            return new SaleInvoiceSaveModel
            {
                Sale = new tblSale { InvoiceNo = invoiceNo, InvoiceDate = date, CustomerID = customerID, MemoType = memoType, NetAmt = netAmt },
                Products = new List<tblSaleProductDetail>(),
                SaleAdditionals = new List<tblSaleAdditional>(),
                DynamicProducts = new List<SaleInvoiceSaveModel.DynamicProductDetails>(),
            };
        }

        /// <summary>
        /// LogIn writes static state that every test shares, which is why test parallelization is
        /// turned off for the assembly. The finance period is always the company's first one.
        /// </summary>
        protected static void LogIn(long companyID, string invoiceSeries = null, bool invoicePrefix = false)
        {
            CommonProperties.LoginInfo.LoggedInCompany = new CompanyDAL().GetCompanyDetail(companyID);
            CommonProperties.LoginInfo.LoggedInFinPeriod = FinPeriodDAL.GetFirstFinPeriod(companyID);
            CommonProperties.LoginInfo.SoftwareSettings = new CommonProperties.SoftwareSettingsModel { SaleInvoiceSeries = invoiceSeries, SaleInvoicePrefix = invoicePrefix };
        }

        public void Dispose()
        {
            // The recursive delete removes the database file along with the folder.
            Directory.Delete(folder, true);
        }
    }
}
