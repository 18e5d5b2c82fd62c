/*
 * Tests the transport and sale invoice prefix DAL classes against the fresh database from
 * TestDatabase. Each test saves records and reads them back through the edit list, the lookup list
 * or lookup by prime key. It then checks what each save or delete result reports. The prefix tests
 * also show that prefixes belong to the logged-in company.
 */
using System;
using System.Linq;
using BillerLite.DAL.Sales;
using BillerLite.DAL.Settings;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class TransportDALTests : TestDatabase
    {
        readonly TransportDAL dal = new TransportDAL();

        [Fact]
        public void SavesListsFindsAndDeletesATransport()
        {
            var saved = dal.SaveNewRecord(new tblTransport { TransportName = "Road Lines" });
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            Assert.Equal("Road Lines", dal.GetEditList().Single().TransportName);
            Assert.Equal(saved.PrimeKeyValue, dal.GetLookUpList().Single().TransportID);
            Assert.Equal("Road Lines", dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue).TransportName);

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Empty(dal.GetEditList());
            // Deleting the same key a second time reports Error rather than throwing.
            Assert.Equal(eExecutionResult.Error, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
        }

        [Fact]
        public void RefusesABlankOrDuplicateName()
        {
            dal.SaveNewRecord(new tblTransport { TransportName = "Road Lines" });
            // A blank name is refused with Error, while a duplicate name is reported through the
            // ValidationError text.
            Assert.Equal(eExecutionResult.Error, dal.SaveNewRecord(new tblTransport { TransportName = "" }).ExecutionResult);
            Assert.Contains("already exists", dal.SaveNewRecord(new tblTransport { TransportName = "Road Lines" }).ValidationError);
            // Neither of the refused saves added a row.
            Assert.Single(dal.GetEditList());
        }
    }

    public class SaleInvoicePrefixDALTests : TestDatabase
    {
        readonly SaleInvoicePrefixDAL dal = new SaleInvoicePrefixDAL();

        [Fact]
        public void SavesListsFindsAndDeletesAPrefix()
        {
            var saved = dal.SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "A" });
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            Assert.Equal("A", dal.GetEditList().Single().SIPrefixName);
            // CompanyID was never set on the model, yet the saved row carries the logged-in
            // company's ID.
            Assert.Equal(CommonProperties.LoginInfo.LoggedInCompany.CompanyID, dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue).CompanyID);

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Empty(dal.GetEditList());
        }

        [Fact]
        public void RefusesADuplicateWithinTheCompanyOnly()
        {
            dal.SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "A" });
            Assert.Equal(eExecutionResult.Error, dal.SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "A" }).ExecutionResult);

            // The second company lives in the same database. It must be picked by name because the
            // edit list now holds two companies.
            new CompanyDAL().SaveNewRecord(NewCompany("Other Traders", new DateTime(2024, 4, 1)), null);
            LogIn(new CompanyDAL().GetEditList().Single(r => r.CompanyName == "Other Traders").CompanyID);
            // The edit list shows only the logged-in company's prefixes. So the first company's
            // "A" is hidden here, and the same name saves again.
            Assert.Empty(dal.GetEditList());
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "A" }).ExecutionResult);
        }
    }
}
