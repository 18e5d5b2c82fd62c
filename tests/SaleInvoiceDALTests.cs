/*
 * Tests SaleInvoiceDAL. It covers saving, reading, listing and deleting invoices, and how taxable
 * invoices change a customer's balance on save, edit and delete. It also covers creating a missing
 * prefix, customer, transport and product during the save, and checking and generating invoice
 * numbers under a numbering series. The constructor sets up a unit, the product "Pen" and two
 * customers. Invoice wraps NewSale and adds Pen as the first line. A key of -1, together with the
 * matching name fields of the save model, makes the save create the referenced record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Product;
using BillerLite.DAL.Sales;
using BillerLite.Model;
using BillerLite.Model.Sales;
using Xunit;

namespace BillerLite.DAL.Tests
{
    public class SaleInvoiceDALTests : TestDatabase
    {
        /// <summary>
        /// The memo type of invoices that move a balance. Invoice uses it unless another type is
        /// passed.
        /// </summary>
        const byte Taxable = (byte)SaleInvoiceEditListModel.eMemoType.TaxableInvoice;
        readonly SaleInvoiceDAL dal = new SaleInvoiceDAL();
        readonly CustomerDAL customers = new CustomerDAL();
        readonly long unitID, productID, asha, ravi;

        public SaleInvoiceDALTests()
        {
            unitID = new UnitDAL().SaveNewRecord(new tblUnit { UnitName = "Box" }).PrimeKeyValue;
            productID = new ProductDAL().SaveNewRecord(new tblProduct { ProductName = "Pen", UnitID = unitID }, null).PrimeKeyValue;
            asha = customers.SaveNewRecord(new tblCustomer { CustomerName = "Asha", CityID = 1 }).PrimeKeyValue;
            ravi = customers.SaveNewRecord(new tblCustomer { CustomerName = "Ravi", CityID = 1 }).PrimeKeyValue;
        }

        /// <summary>
        /// The date defaults to 2024-05-01 and the prefix to none, and each call adds one line for
        /// Pen.
        /// </summary>
        SaleInvoiceSaveModel Invoice(long invoiceNo, long customerID, decimal netAmt, byte memoType = Taxable, DateTime? date = null, long? prefixID = null)
        {
            var invoice = NewSale(invoiceNo, customerID, date ?? new DateTime(2024, 5, 1), netAmt, memoType);
            invoice.Sale.InvoicePrefixID = prefixID;
            invoice.Products.Add(new tblSaleProductDetail { ProductID = productID });
            return invoice;
        }

        [Fact]
        public void SavesFindsListsAndDeletesAnInvoiceMovingTheBalance()
        {
            var saved = dal.SaveNewRecord(Invoice(1, asha, 1000));
            Assert.Equal(eExecutionResult.Success, saved.ExecutionResult);
            // A taxable invoice of 1000 raises Asha's balance from 0 to 1000.
            Assert.Equal(1000, customers.GetCustomerBalance(asha));

            var found = dal.FindSaveModelByPrimeKey(saved.PrimeKeyValue);
            Assert.Equal("Pen", found.Products.Single().tblProduct.ProductName);
            var row = dal.GetEditList().Single();
            // The edit list shows the memo type by its enum name.
            Assert.Equal(("Asha", "TaxableInvoice", 1000m), (row.CustomerName, row.MemoType, row.NetAmt));

            Assert.Equal(eExecutionResult.Success, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
            Assert.Equal(0, customers.GetCustomerBalance(asha));
            Assert.Empty(dal.GetEditList());
            // Deleting the same key again returns ValidationError because the row is gone.
            Assert.Equal(eExecutionResult.ValidationError, dal.DeleteRecord(saved.PrimeKeyValue).ExecutionResult);
        }

        [Fact]
        public void OnlyATaxableInvoiceMovesABalance()
        {
            // Memo type 2 is not taxable, so the 400 leaves Asha's balance at 0.
            long saleID = dal.SaveNewRecord(Invoice(1, asha, 400, memoType: 2)).PrimeKeyValue;
            Assert.Equal(0, customers.GetCustomerBalance(asha));

            var edit = dal.FindSaveModelByPrimeKey(saleID);
            edit.Sale.CustomerID = ravi;
            // DynamicProducts is reset to an empty list, so no product is to be created with this
            // save.
            edit.DynamicProducts = new List<SaleInvoiceSaveModel.DynamicProductDetails>();
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit).ExecutionResult);
            // Products was left as it was read, so the single Pen line survives the edit.
            Assert.Single(dal.FindSaveModelByPrimeKey(saleID).Products);
            // Moving a non-taxable invoice to Ravi changes neither balance, and neither does
            // deleting it.
            Assert.Equal((0m, 0m), (customers.GetCustomerBalance(asha), customers.GetCustomerBalance(ravi)));
            dal.DeleteRecord(saleID);
            Assert.Equal(0, customers.GetCustomerBalance(ravi));
        }

        [Fact]
        public void EditMovesTheBalanceByTheDifferenceOrBetweenCustomers()
        {
            long saleID = dal.SaveNewRecord(Invoice(1, asha, 1000)).PrimeKeyValue;

            var edit = dal.FindSaveModelByPrimeKey(saleID);
            // Raising 1000 to 1200 adds the difference of 200 to Asha. The two new lines replace
            // the stored one, which gives the count of 2.
            edit.Sale.NetAmt = 1200;
            edit.Products = new List<tblSaleProductDetail> { new tblSaleProductDetail { ProductID = productID }, new tblSaleProductDetail { ProductID = productID } };
            edit.DynamicProducts = new List<SaleInvoiceSaveModel.DynamicProductDetails>();
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit).ExecutionResult);
            Assert.Equal(1200, customers.GetCustomerBalance(asha));
            Assert.Equal(2, dal.FindSaveModelByPrimeKey(saleID).Products.Count);

            edit = dal.FindSaveModelByPrimeKey(saleID);
            // Moving the invoice to Ravi at 500 takes the whole 1200 off Asha and adds 500 to
            // Ravi. An empty Products list is accepted.
            edit.Sale.CustomerID = ravi;
            edit.Sale.NetAmt = 500;
            edit.Products = new List<tblSaleProductDetail>();
            edit.DynamicProducts = new List<SaleInvoiceSaveModel.DynamicProductDetails>();
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit).ExecutionResult);
            Assert.Equal(0, customers.GetCustomerBalance(asha));
            Assert.Equal(500, customers.GetCustomerBalance(ravi));

            edit = dal.FindSaveModelByPrimeKey(saleID);
            // A CustomerID of -1 with a name and city makes the save create the customer Mira and
            // move the invoice to her. That takes 500 from Ravi and gives 500 to Mira, and
            // deleting the invoice takes it back off her.
            edit.Sale.CustomerID = -1;
            (edit.CustomerName, edit.CityID) = ("Mira", 1);
            edit.Products = new List<tblSaleProductDetail>();
            edit.DynamicProducts = new List<SaleInvoiceSaveModel.DynamicProductDetails>();
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(edit).ExecutionResult);
            long mira = dal.FindSaveModelByPrimeKey(saleID).Sale.CustomerID;
            Assert.Equal((0m, 500m), (customers.GetCustomerBalance(ravi), customers.GetCustomerBalance(mira)));
            dal.DeleteRecord(saleID);
            Assert.Equal(0, customers.GetCustomerBalance(mira));
        }

        [Fact]
        public void CreatesThePrefixCustomerTransportAndProductsOnTheFly()
        {
            // A prefixID of -1 with PrefixName, a CustomerID of -1 with CustomerName and CityID,
            // and a TransportID of -1 with TransportName each make the save create that record
            // first and use its new ID.
            var invoice = Invoice(1, -1, 300, prefixID: -1);
            invoice.PrefixName = "A";
            invoice.CustomerName = "Mira";
            invoice.CityID = 2;
            invoice.TransportName = "Road Lines";
            invoice.Sale.TransportID = -1;
            // The second, empty line is linked to the DynamicProducts entry through
            // ProductDetailRecord, so the save creates "Ink" and fills that line with its ID. The
            // barcode given as "New" ends up generated from the code.
            invoice.Products.Add(new tblSaleProductDetail());
            invoice.DynamicProducts.Add(new SaleInvoiceSaveModel.DynamicProductDetails { ProductName = "Ink", Barcode = "New", UnitID = unitID, ProductDetailRecord = invoice.Products[1] });

            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(invoice).ExecutionResult);
            // Invoice.Sale.SaleID is filled in by the save.
            var sale = dal.FindSaveModelByPrimeKey(invoice.Sale.SaleID);
            Assert.Equal("A", new SaleInvoicePrefixDAL().FindSaveModelByPrimeKey(sale.Sale.InvoicePrefixID.Value).PrefixName);
            Assert.Equal("Mira", customers.FindSaveModelByPrimeKey(sale.Sale.CustomerID).CustomerName);
            Assert.Equal(300, customers.GetCustomerBalance(sale.Sale.CustomerID));
            Assert.Equal("Road Lines", new TransportDAL().FindSaveModelByPrimeKey(sale.Sale.TransportID.Value).TransportName);
            var ink = sale.Products.Single(p => p.ProductID != productID).tblProduct;
            // Ink takes code 2 after Pen's 1, and its barcode is that code padded with zeros to
            // ten digits.
            Assert.Equal(("Ink", 2L, "0000000002"), (ink.ProductName, ink.PCode, ink.Barcode));
        }

        [Fact]
        public void RefusesABlankNumberAndDuplicatesWithinTheSeries()
        {
            var prefixes = new SaleInvoicePrefixDAL();
            long a = prefixes.SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "A" }).PrimeKeyValue;
            long b = prefixes.SaveNewRecord(new tblSaleInvoicePrefix { PrefixName = "B" }).PrimeKeyValue;
            // Invoice 7 under prefix A, dated 2024-05-10, is the saved record that the duplicate
            // checks below compare against.
            dal.SaveNewRecord(Invoice(7, asha, 100, date: new DateTime(2024, 5, 10), prefixID: a));
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(Invoice(0, asha, 100)).ExecutionResult);

            // Checks number 7 with 0 as the ID to skip, so no saved invoice is skipped, under the
            // given series, prefix and date.
            bool Duplicate(string series, long? prefixID, DateTime date) => dal.IsDuplicateRecord(7, 0, series, prefixID, date);
            // With no series, number 7 clashes even under prefix B and in another year.
            Assert.True(Duplicate(null, b, new DateTime(2025, 1, 1)));
            // "Prefix" clashes only on the same prefix, A, whatever the date.
            Assert.True(Duplicate("Prefix", a, new DateTime(2025, 1, 1)));
            Assert.False(Duplicate("Prefix", b, new DateTime(2024, 5, 10)));
            // "Date" needs the same day, "Year" the same calendar year and "MonthYear" the same
            // month of the same year. None of the three looks at the prefix, since B still clashes
            // with A's invoice.
            Assert.True(Duplicate("Date", b, new DateTime(2024, 5, 10)));
            Assert.False(Duplicate("Date", b, new DateTime(2024, 5, 11)));
            Assert.True(Duplicate("Year", b, new DateTime(2024, 12, 1)));
            Assert.False(Duplicate("Year", b, new DateTime(2025, 5, 10)));
            Assert.True(Duplicate("MonthYear", b, new DateTime(2024, 5, 31)));
            Assert.False(Duplicate("MonthYear", b, new DateTime(2024, 6, 10)));

            // Logging in with series "PrefixYear" and true makes the save itself enforce that
            // series. Number 7 in 2024 then clashes under prefix A but not under B.
            LogIn(CommonProperties.LoginInfo.LoggedInCompany.CompanyID, "PrefixYear", true);
            Assert.Equal(eExecutionResult.ValidationError, dal.SaveNewRecord(Invoice(7, asha, 100, date: new DateTime(2024, 8, 1), prefixID: a)).ExecutionResult);
            Assert.Equal(eExecutionResult.Success, dal.SaveNewRecord(Invoice(7, asha, 100, date: new DateTime(2024, 8, 1), prefixID: b)).ExecutionResult);
        }

        [Fact]
        public void GivesTheNextNumberInTheSeries()
        {
            dal.SaveNewRecord(Invoice(7, asha, 100, date: new DateTime(2024, 5, 10)));
            dal.SaveNewRecord(Invoice(3, asha, 100, date: new DateTime(2025, 5, 10)));
            // With no series, the next number is the highest overall, 7, plus one.
            Assert.Equal(8, dal.GenerateInvoiceNo(null, null, null));
            // "Year" looks only at invoices in that calendar year. 2025 holds number 3, which
            // gives 4, and 2026 has none, which gives 1.
            Assert.Equal(4, dal.GenerateInvoiceNo("Year", null, new DateTime(2025, 1, 1)));
            Assert.Equal(1, dal.GenerateInvoiceNo("Year", null, new DateTime(2026, 1, 1)));
        }
    }
}
