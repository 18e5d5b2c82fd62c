// A short caller of the library, in place of the program's screens: it logs in as they do and
// enters a unit, a price list, a product, a customer, a sale and a receipt, then prints the
// customer's statement and the sale summary. The database is dbBiller.db beside the program.
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using BillerLite.DAL;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Product;
using BillerLite.DAL.Receipt;
using BillerLite.DAL.Reports.Sales;
using BillerLite.DAL.Reports.TransationReports;
using BillerLite.DAL.Sales;
using BillerLite.DAL.Settings;
using BillerLite.Model;
using BillerLite.Model.Product;
using BillerLite.Model.Sales;

class Program
{
    static void Main()
    {
        string folder = AppContext.BaseDirectory;
        // Points the DataDirectory slot at the program's folder, so any connection string that
        // uses |DataDirectory| resolves beside the program.
        AppDomain.CurrentDomain.SetData("DataDirectory", folder);
        string database = Path.Combine(folder, "dbBiller.db");
        // The schema script runs only when the database file is missing. Opening the connection
        // creates the empty file, and the whole script goes through one command. Later runs keep
        // their data.
        if (!File.Exists(database))
        {
            using (var con = new SQLiteConnection("data source=" + database))
            {
                con.Open();
                using (var cmd = new SQLiteCommand(File.ReadAllText(Path.Combine(folder, "dbBiller.sql")), con))
                    cmd.ExecuteNonQuery();
            }
        }

        // Login below reads the first company, so one is saved only when none exists yet.
        if (CompanyDAL.CompanyCount() == 0)
            Print("Company", new CompanyDAL().SaveNewRecord(new tblCompany { CompanyName = "Sharma Traders", CityID = 1, BusinessStartedFrom = new DateTime(DateTime.Today.Year, 1, 1) }, null));
        // Must come before the saves below. GetFirstFinPeriod takes the company just read, so
        // these two lines cannot swap.
        CommonProperties.LoginInfo.LoggedInCompany = CompanyDAL.GetFirstCompany();
        CommonProperties.LoginInfo.LoggedInFinPeriod = FinPeriodDAL.GetFirstFinPeriod(CommonProperties.LoginInfo.LoggedInCompany.CompanyID);
        CommonProperties.LoginInfo.SoftwareSettings = new CommonProperties.SoftwareSettingsModel { SaleInvoiceSeries = "", SaleInvoicePrefix = false };
        Console.WriteLine("Logged in: " + CommonProperties.LoginInfo.LoggedInCompany.CompanyName + ", " + CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodName);

        Print("Unit", new UnitDAL().SaveNewRecord(new tblUnit { UnitName = "Nos" }));
        // The key is read back by name rather than from the save result, so it is found whether or
        // not this save added the row. First throws if no Nos unit exists.
        long unitID = new UnitDAL().GetEditList().First(r => r.UnitName == "Nos").UnitID;
        Print("Price list", new PriceListDAL().SaveNewRecord(new tblPriceList { PriceListName = "Retail", PriceListShortName = "R" }));
        long priceListID = new PriceListDAL().GetEditList().First(r => r.PriceListName == "Retail").PriceListID;
        // One rate of 25 on the Retail list; DiscountPerc stays 0.
        var rates = new List<ProductRateEditModel> { new ProductRateEditModel { PriceListID = priceListID, Rate = 25 } };
        Print("Product", new ProductDAL().SaveNewRecord(new tblProduct { ProductName = "Ball Pen", UnitID = unitID }, rates));
        long productID = new ProductDAL().GetEditList().First(r => r.ProductName == "Ball Pen").ProductID;
        Print("Customer", new CustomerDAL().SaveNewRecord(new tblCustomer { CustomerName = "Asha Patel", CityID = 2 }));
        long customerID = new CustomerDAL().GetLookUpList().First(r => r.CustomerName == "Asha Patel").CustomerID;

        // NetAmt is set directly to 500, and the single product line carries only ProductID.
        // MemoType is cast to byte to fit tblSale.MemoType. The unused collections are passed
        // empty, not null.
        var sale = new SaleInvoiceSaveModel
        {
            Sale = new tblSale { InvoiceNo = new SaleInvoiceDAL().GenerateInvoiceNo("", null, null), InvoiceDate = DateTime.Today, CustomerID = customerID, PriceListID = priceListID, MemoType = (byte)SaleInvoiceEditListModel.eMemoType.TaxableInvoice, NetAmt = 500 },
            Products = new List<tblSaleProductDetail> { new tblSaleProductDetail { ProductID = productID } },
            SaleAdditionals = new List<tblSaleAdditional>(),
            DynamicProducts = new List<SaleInvoiceSaveModel.DynamicProductDetails>(),
        };
        Print("Sale invoice " + sale.Sale.InvoiceNo, new SaleInvoiceDAL().SaveNewRecord(sale));
        // Nothing here checks for an earlier sale or receipt, so each run enters both again.
        var receipt = new tblReceipt { ReceiptNo = new ReceiptDAL().GetNextReceiptNo(), ReceiptDate = DateTime.Today, CustomerID = customerID, Amount = 200 };
        Print("Receipt " + receipt.ReceiptNo, new ReceiptDAL().SaveNewRecord(receipt));

        Console.WriteLine("\nBalance of Asha Patel: " + new CustomerDAL().GetCustomerBalance(customerID));
        Console.WriteLine("\nStatement of Asha Patel");
        // Index 0 takes the first customer header, and an empty result throws. Descr is
        // left-aligned in 22 characters and the amounts are right-aligned in 10. A null AmountSale
        // or AmountRecd prints as blanks.
        foreach (var line in new RepTransactionRegisterDAL().GenerateReportData(null, null, customerID)[0].Transactions)
            Console.WriteLine($"  {line.TransactionDate:dd-MM-yyyy}  {line.Descr,-22} {line.AmountSale,10} {line.AmountRecd,10} {line.Balance,10}");
        Console.WriteLine("\nSale summary by month");
        foreach (var month in new SaleSummaryPrintDAL().GenerateReportData(null, null, null))
            Console.WriteLine($"  {month.XAxisValue}  {month.SaleAmt,10}");
    }

    static void Print(string what, SavingResult result)
    {
        // Null strings add nothing, and Exception?.Message skips a missing exception, so a success
        // with no messages prints "Unit: Success ". An unset result prints 0, which
        // eExecutionResult has no name for.
        Console.WriteLine(what + ": " + result.ExecutionResult + " " + result.ValidationError + result.MessageAfterSave + result.Exception?.Message);
    }
}
