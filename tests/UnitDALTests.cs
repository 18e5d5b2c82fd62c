/*
 * Checks the unit DAL through a full save, list, find and delete cycle. It also checks that blank
 * or duplicate names are refused as validation errors, and that a unit a product refers to cannot
 * be deleted.
 */
using System.Linq;
using BillerLite.DAL.Product;
using BillerLite.Model;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class UnitDALTests : TestDatabase
    {
        readonly UnitDAL dal = new UnitDAL();

        [Fact]
        public void SavesListsFindsAndDeletesAUnit()
        {
            var saved = dal.SaveNewRecord(new tblUnit { UnitName = "Box" });
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            Assert.Equal("Box", dal.GetEditList().Single().UnitName);
            Assert.Equal("Box", dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue).UnitName);
            // A unit that no product uses passes the pre-delete check.
            Assert.True(dal.ValidateBeforeDelete(saved.PrimeKeyValue).IsValidForDelete);

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Empty(dal.GetEditList());
        }

        [Fact]
        public void RefusesABlankOrDuplicateName()
        {
            dal.SaveNewRecord(new tblUnit { UnitName = "Box" });
            // These refusals report ValidationError, unlike the failed delete below, which reports
            // Error.
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblUnit { UnitName = "" }).ExecutionResult);
            var duplicate = dal.SaveNewRecord(new tblUnit { UnitName = "Box" });
            Assert.Equal(eExecutionResult.ValidationError, duplicate.ExecutionResult);
            Assert.Contains("already exists", duplicate.ValidationError);
            Assert.Single(dal.GetEditList());
        }

        [Fact]
        public void RefusesToDeleteAUnitThatAProductUses()
        {
            long unitID = dal.SaveNewRecord(new tblUnit { UnitName = "Box" }).PrimeKeyValue;
            // The product's UnitID points at the new unit, so the unit is now in use.
            new ProductDAL().SaveNewRecord(new tblProduct { ProductName = "Pen", UnitID = unitID }, null);

            var deleted = dal.DeleteRecord(unitID);
            Assert.Equal(eExecutionResult.Error, deleted.ExecutionResult);
            // The failure comes back in the result with its Exception rather than being thrown,
            // and the unit row is still there.
            Assert.NotNull(deleted.Exception);
            Assert.NotNull(dal.FindSaveModelByPrimeKey(unitID));
        }
    }
}
