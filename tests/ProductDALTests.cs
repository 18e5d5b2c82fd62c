/*
 * Tests ProductDAL. It covers saving a product with its rates per price list, and reading it back
 * by ID, product code and barcode. It also covers replacing the rates on edit, removing them on
 * delete, and the uniqueness and required-unit checks. The constructor creates one unit and two
 * price lists for every test, and Rates builds one rate line per price list.
 */
using System.Collections.Generic;
using System.Linq;
using BillerLite.DAL.Product;
using BillerLite.DAL.Sales;
using BillerLite.Model;
using BillerLite.Model.Product;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class ProductDALTests : TestDatabase
    {
        readonly ProductDAL dal = new ProductDAL();
        readonly long unitID, retail, wholesale;

        public ProductDALTests()
        {
            unitID = new UnitDAL().SaveNewRecord(new tblUnit { UnitName = "Box" }).PrimeKeyValue;
            retail = new PriceListDAL().SaveNewRecord(new tblPriceList { PriceListName = "Retail" }).PrimeKeyValue;
            wholesale = new PriceListDAL().SaveNewRecord(new tblPriceList { PriceListName = "Wholesale" }).PrimeKeyValue;
        }

        /// <summary>
        /// Builds one rate line for Retail and one for Wholesale. The tests pass 0 for one of them,
        /// and that line is then not stored.
        /// </summary>
        List<ProductRateEditModel> Rates(decimal retailRate, decimal wholesaleRate)
        {
            return new List<ProductRateEditModel>
            {
                new ProductRateEditModel { PriceListID = retail, Rate = retailRate },
                new ProductRateEditModel { PriceListID = wholesale, Rate = wholesaleRate },
            };
        }

        [Fact]
        public void SavesAProductWithRatesAndFindsItByIdCodeAndBarcode()
        {
            long taxID = new AdditionalItemMasterDAL().SaveNewRecord(new tblAdditionalItemMaster { ItemName = "VAT", Perc = 5 }).PrimeKeyValue;
            // Rates(10, 0) sends two lines, but only the non-zero retail rate is stored, as the
            // Single check below shows. With no code or barcode given, PCode becomes 1 and the
            // barcode is that code padded with zeros to ten digits.
            var saved = dal.SaveNewRecord(new tblProduct { ProductName = "Pen", UnitID = unitID, TaxID = taxID }, Rates(10, 0));
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);

            var byID = dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue);
            Assert.Equal(1, byID.PCode);
            Assert.Equal("0000000001", byID.Barcode);
            Assert.Equal(10, byID.tblRates.Single().Rate);
            // FindSaveModelByPrimeKey also loads the related unit and tax item along with the
            // product row.
            Assert.Equal("Box", byID.tblUnit.UnitName);
            Assert.Equal("VAT", byID.tblAdditionalItemMaster.ItemName);
            Assert.Equal(saved.PrimeKeyValue, dal.FindSaveModelByPCode(1).ProductID);
            Assert.Equal(saved.PrimeKeyValue, dal.FindSaveModelByBarcode("0000000001").ProductID);
            Assert.Equal("Box", dal.GetEditList().Single().UnitName);
        }

        [Fact]
        public void EditReplacesTheRatesAndDeleteTakesThemAlong()
        {
            var product = new tblProduct { ProductName = "Pen", UnitID = unitID };
            // The save writes the generated key back into product, which is why product.ProductID
            // can be used straight after it.
            dal.SaveNewRecord(product, Rates(10, 8));
            product = dal.FindSaveModelByPrimeKey(product.ProductID);
            // Saving again with Rates(12, 0) replaces both earlier lines with the single line at
            // 12.
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(product, Rates(12, 0)).ExecutionResult);
            Assert.Equal(12, dal.FindSaveModelByPrimeKey(product.ProductID).tblRates.Single().Rate);

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(product.ProductID).ExecutionResult);
            Assert.Null(dal.FindSaveModelByPrimeKey(product.ProductID));
            // Deleting the product removes its rates too, leaving the rate table empty.
            using (var db = new dbBillerEntities())
                Assert.Empty(db.tblRates);
        }

        [Fact]
        public void RefusesADuplicateNameCodeOrBarcodeAndAMissingUnit()
        {
            // Code 7 and barcode "890" are set explicitly so the saves below can clash with them.
            dal.SaveNewRecord(new tblProduct { ProductName = "Pen", PCode = 7, Barcode = "890", UnitID = unitID }, null);
            Assert.Contains("Product Name", dal.SaveNewRecord(new tblProduct { ProductName = "Pen", UnitID = unitID }, null).ValidationError);
            Assert.Contains("Product Code", dal.SaveNewRecord(new tblProduct { ProductName = "Ink", PCode = 7, UnitID = unitID }, null).ValidationError);
            Assert.Contains("Barcode", dal.SaveNewRecord(new tblProduct { ProductName = "Ink", Barcode = "890", UnitID = unitID }, null).ValidationError);
            // A product without a UnitID fails with this exact message.
            Assert.Equal("Unit is required.", dal.SaveNewRecord(new tblProduct { ProductName = "Ink" }, null).ValidationError);
            var next = dal.SaveNewRecord(new tblProduct { ProductName = "Ink", UnitID = unitID }, null);
            // The next generated code follows the explicit 7, giving 8, rather than starting from
            // 1. None of the refused saves used up a number.
            Assert.Equal(8, dal.FindSaveModelByPrimeKey(next.PrimeKeyValue).PCode);
        }
    }
}
