/*
 * Tests PriceListDAL: saving price lists for the logged-in company, the name order of the edit
 * list, the delete check and delete, and the rules for blank or duplicate names and duplicate
 * short names.
 */
using System.Linq;
using BillerLite.DAL.Product;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class PriceListDALTests : TestDatabase
    {
        readonly PriceListDAL dal = new PriceListDAL();

        [Fact]
        public void SavesListsFindsAndDeletesAPriceList()
        {
            long retail = dal.SaveNewRecord(new tblPriceList { PriceListName = "Retail", PriceListShortName = "R" }).PrimeKeyValue;
            long wholesale = dal.SaveNewRecord(new tblPriceList { PriceListName = "Wholesale", PriceListShortName = "W" }).PrimeKeyValue;
            Assert.Equal(new[] { "Retail", "Wholesale" }, dal.GetEditList().Select(r => r.PriceListName));
            Assert.Equal(CommonProperties.LoginInfo.LoggedInCompany.CompanyID, dal.FindSaveModelByPrimeKey(retail).CompanyID);

            // Wholesale passes the delete check, but once it is gone Retail fails it, even though
            // Retail still exists. So the check depends on more than the row being present.
            Assert.True(dal.ValidateBeforeDelete(wholesale).IsValidForDelete);
            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(wholesale).ExecutionResult);
            Assert.False(dal.ValidateBeforeDelete(retail).IsValidForDelete);
        }

        [Fact]
        public void RefusesABlankOrDuplicateNameAndTellsADuplicateShortName()
        {
            long retail = dal.SaveNewRecord(new tblPriceList { PriceListName = "Retail", PriceListShortName = "R" }).PrimeKeyValue;
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblPriceList { PriceListName = "" }).ExecutionResult);
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblPriceList { PriceListName = "Retail" }).ExecutionResult);
            // IsDuplicateShortName takes the ID to skip. Passing 0 compares against every list,
            // while Retail's own ID excludes itself, so re-saving Retail with "R" is not a clash.
            Assert.True(dal.IsDuplicateShortName("R", 0));
            Assert.False(dal.IsDuplicateShortName("R", retail));
            // Deleting an ID that has no row returns ValidationError.
            Assert.Equal(eExecutionResult.ValidationError, dal.DeleteRecord(retail + 100).ExecutionResult);
        }
    }
}
