/*
 * xUnit tests of AdditionalItemMasterDAL built on TestDatabase, saving items under the logged-in
 * company. They cover listing by item type with Nature shown as text, and deletion by the key
 * returned in SavingResult. They also cover refusal of blank and duplicate names, and the
 * SystemRecord rule.
 */
using System;
using System.Linq;
using BillerLite.DAL.Sales;
using BillerLite.Model;
using BillerLite.Model.Sales;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class AdditionalItemMasterDALTests : TestDatabase
    {
        readonly AdditionalItemMasterDAL dal = new AdditionalItemMasterDAL();
        /// <summary>
        /// eAdditionalItemType has no named members, so item types are plain casts; Tax and Charge
        /// are labels used only in these tests.
        /// </summary>
        static readonly eAdditionalItemType Tax = (eAdditionalItemType)1, Charge = (eAdditionalItemType)2;

        [Fact]
        public void SavesListsByTypeAndDeletesAnItem()
        {
            // Nature 1 is not Less, whose code is 0, so VAT later lists as Add.
            var saved = dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT", ItemType = (int)Tax, Nature = 1, Perc = 5 });
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "Discount", ItemType = (int)Tax, Nature = (int)eAdditionalItemNature.Less, Perc = 2 });
            dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "Freight", ItemType = (int)Charge, Nature = 1 });

            var list = dal.GetEditList(Tax).ToList();
            // Only the two Tax items come back, with Discount first though it was saved second;
            // Freight is a Charge item.
            Assert.Equal(new[] { "Discount", "VAT" }, list.Select(r => r.ItemName));
            Assert.Equal(new[] { "Less", "Add" }, list.Select(r => r.Nature));
            Assert.Equal(new[] { "Freight" }, dal.GetLookUpList(Charge).Select(r => r.AddnitionalItemName));

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Null(dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue));
        }

        [Fact]
        public void RefusesABlankNameAndADuplicateWithinTheCompanyOnly()
        {
            dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT" });
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "" }).ExecutionResult);
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT" }).ExecutionResult);

            // A second company and a log-in to it let VAT save again, so names clash only within
            // one company.
            new Settings.CompanyDAL().SaveNewRecord(NewCompany("Other Traders", new DateTime(2024, 4, 1)), null);
            LogIn(new Settings.CompanyDAL().GetEditList().Single(r => r.CompanyName == "Other Traders").CompanyID);
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT" }).ExecutionResult);
        }

        [Fact]
        public void ASystemRecordCannotBeDeleted()
        {
            // Only the item saved with SystemRecord 1 is refused; Cess keeps the default 0 and
            // passes.
            long system = dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT", SystemRecord = 1 }).PrimeKeyValue;
            long own = dal.SaveNewRecord(new tblAdditionalItemMaster { ItemName = "Cess" }).PrimeKeyValue;
            Assert.False(dal.ValidateBeforeDelete(system).IsValidForDelete);
            Assert.True(dal.ValidateBeforeDelete(own).IsValidForDelete);
        }
    }
}
