/*
 * Reads and writes customer records through the Entity Framework context dbBillerEntities, scoped
 * to the company in CommonProperties.LoginInfo. Saving, deleting, the duplicate check and number
 * generation each have an overload that takes a caller's context, and a standalone overload that
 * opens its own. The save and delete overloads that take a context only stage changes, so a caller
 * can commit them with other work in one SaveChanges. The standalone save and delete overloads
 * commit and report the outcome in a SavingResult, returning early without committing when a
 * ValidationError is set. ReCalculateBalance rebuilds every customer's BalanceAmt from taxable
 * sale totals minus receipts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillerLite.Model;
using System.Data.Entity;
using BillerLite.Model.Customer;

namespace BillerLite.DAL.Customer
{
    public class CustomerDAL
    {
        /// <summary>
        /// Validates and stages an insert or update on the given context without calling
        /// SaveChanges. The blank check compares only with the empty string, so null or whitespace
        /// names reach the duplicate check.
        /// </summary>
        public SavingResult SaveNewRecord(tblCustomer SaveModel, dbBillerEntities db, SavingResult res)
        {
            if (SaveModel.CustomerName == "")
            {
                res.ValidationError = "Can not accept blank value. Please enter Customer Name.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            else if (IsDuplicateRecord(SaveModel.CustomerName, SaveModel.CustomerID, db))
            {
                res.ValidationError = "Can not accept duplicate value. The Customer Name is already exists.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            // A CustomerID of 0 marks a new record; any other value is treated as an update of an
            // existing row.
            if (SaveModel.CustomerID == 0)
            {
                var EnteredCustomerNo = SaveModel.CustomerNo;

                // Any entered number is replaced by the company's highest committed number plus
                // one. The generator opens its own context, so it does not count customers staged
                // but unsaved on db. If the highest is 41 and the user typed 42, nothing is
                // reported; if they typed 10, the message shows 42.
                SaveModel.CustomerNo = GenerateNewCustomerNo();
                SaveModel.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                if (EnteredCustomerNo != SaveModel.CustomerNo)
                {
                    res.MessageAfterSave = "New generated Customer No. is " + SaveModel.CustomerNo;
                }
                SaveModel.rcdt = DateTime.Now;
                db.tblCustomers.Add(SaveModel);
            }
            else
            {
                SaveModel.redt = DateTime.Now;
                // SaveModel is a detached instance, so it is attached and marked Modified, which
                // writes every column from it, not only changed ones.
                db.tblCustomers.Attach(SaveModel);
                db.Entry(SaveModel).State = System.Data.Entity.EntityState.Modified;
            }
            return res;
        }

        /// <summary>
        /// Standalone save: opens a context, stages through the overload above and commits only
        /// when no ValidationError was set.
        /// </summary>
        public SavingResult SaveNewRecord(tblCustomer SaveModel)
        {
            var res = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                res = SaveNewRecord(SaveModel, db, res);
                if (!String.IsNullOrWhiteSpace(res.ValidationError)) { return res; }

                try
                {
                    db.SaveChanges();
                    // Read after SaveChanges so an added row reports the key as saved, not the 0
                    // it was staged with.
                    res.PrimeKeyValue = SaveModel.CustomerID;
                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Error;
                    res.Exception = ex;
                    // Entity Framework wraps store errors in an update exception with this generic
                    // message, so the loop steps inward until the message differs and the real
                    // cause is reported.
                    while (res.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.") { res.Exception = res.Exception.InnerException; }
                }
            }
            return res;
        }

        public tblCustomer FindSaveModelByPrimeKey(long ID)
        {
            // The context is disposed on return, so the entity comes back detached from it; null
            // when no row has this key.
            using (var db = new dbBillerEntities())
            {
                return db.tblCustomers.Find(ID);
            }
        }

        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            var res = new BeforeDeleteValidationResult();
            res.IsValidForDelete = String.IsNullOrWhiteSpace(res.ValidationMessage);
            return res;
        }

        public SavingResult DeleteRecord(long DeleteID)
        {
            SavingResult res = null;
            using (var db = new dbBillerEntities())
            {
                // The overload below never returns null, so res is always set here; only a
                // ValidationError skips the commit.
                res = DeleteRecord(DeleteID, db);
                if (res.ExecutionResult == eExecutionResult.ValidationError)
                {
                    return res;
                }
                try
                {
                    db.SaveChanges();
                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Error;
                    res.Exception = ex;
                }
            }
            return res;
        }

        public SavingResult DeleteRecord(long DeleteID, dbBillerEntities db)
        {
            SavingResult res = null;
            // An ID of 0 means nothing was selected; otherwise a missing row gives null, which the
            // next overload reports as not found.
            if (DeleteID != 0)
            {
                var RecordToDelete = db.tblCustomers.FirstOrDefault(r => r.CustomerID == DeleteID);
                res = DeleteRecord(RecordToDelete, db);
            }
            else
            {
                res = new SavingResult();
                res.ValidationError = "No record selected to delete.";
                res.ExecutionResult = eExecutionResult.ValidationError;
            }
            return res;
        }

        public SavingResult DeleteRecord(tblCustomer RecordToDelete, dbBillerEntities db)
        {
            var res = new SavingResult();
            if (RecordToDelete == null)
            {
                res.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            // Only stages the removal; ExecutionResult stays at its default for the caller to set
            // after committing.
            db.tblCustomers.Remove(RecordToDelete);
            return res;
        }

        public List<CustomerEditListModel> GetEditList()
        {
            List<CustomerEditListModel> list;
            using (var db = new dbBillerEntities())
            {
                // Lists only the logged-in company's customers, ordered by name. City, State and
                // Country become an empty string when CityID is null, and State also when the city
                // has no StateID.
                list = (from r in db.tblCustomers.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).OrderBy(r => r.CustomerName)
                           select new CustomerEditListModel
                           {
                               CustomerID = r.CustomerID,
                               CustomerNo = r.CustomerNo,
                               CustomerNameTitle = r.NameTitle,
                               CustomerName = r.CustomerName,
                               CompanyName = r.CustomerCompanyName,
                               City = r.CityID != null ? r.tblCity.CityName : "",
                               State = (r.CityID != null && r.tblCity.StateID != null) ? r.tblCity.tblState.StateName : "",
                               Country = r.CityID != null ? r.tblCity.tblCountry.CountryName : "",
                               MobileNo = r.MobileNo,
                               PhoneNo = r.PhoneNo,
                               EMailID = r.EMailID,
                               PAN = r.PAN,
                               TIN = r.TIN
                           })
                               .ToList();
            }
            return list;
        }

        public List<CustomerLookUpListModel> GetLookUpList()
        {
            List<CustomerLookUpListModel> list;
            using (var db = new dbBillerEntities())
            {
                // A narrower projection than the edit list that also carries CityID; company
                // filter and name order are the same.
                list = (from r in db.tblCustomers.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).OrderBy(r => r.CustomerName)
                           select new CustomerLookUpListModel
                           {
                               CustomerID = r.CustomerID,
                               CustomerNo = r.CustomerNo,
                               CustomerNameTitle = r.NameTitle,
                               CustomerName = r.CustomerName,
                               CompanyName = r.CustomerCompanyName,
                               CityID = r.CityID,
                               City = r.CityID != null ? r.tblCity.CityName : "",
                               MobileNo = r.MobileNo,
                               EMailID = r.EMailID,
                               TIN = r.TIN
                           })
                .ToList();
            }
            return list;
        }

        public Boolean IsDuplicateRecord(string CustomerName, long ID)
        {
            using (var db = new dbBillerEntities())
            {
                return IsDuplicateRecord(CustomerName, ID, db);
            }
        }

        public Boolean IsDuplicateRecord(string CustomerName, long ID, dbBillerEntities db)
        {
            // A match needs the same company and CustomerName with a different CustomerID, so
            // names can repeat across companies.
            if (db.tblCustomers.FirstOrDefault(i => i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID
                && i.CustomerName == CustomerName && i.CustomerID != ID)
                != null) { return true; }
            return false;
        }

        public long GenerateNewCustomerNo()
        {
            using (var db = new dbBillerEntities())
            {
                return GenerateNewCustomerNo(db);
            }
        }

        public long GenerateNewCustomerNo(dbBillerEntities db)
        {
            // The cast to Int64? lets Max return null on a company with no customers instead of
            // throwing; 0 then makes the first number 1, and a highest of 41 gives 42.
            long? MaxCustomerNo = db.tblCustomers.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).Max(r => (Int64?)r.CustomerNo);
            return (MaxCustomerNo ?? 0) + 1;
        }

        public decimal GetCustomerBalance(long CustomerID)
        {
            using (var db = new dbBillerEntities())
            {
                // A missing customer returns 0, the same as a customer whose balance is zero.
                var Cust = db.tblCustomers.FirstOrDefault(r => r.CustomerID == CustomerID);
                if (Cust != null)
                {
                    return Cust.BalanceAmt;
                }
                else
                {
                    return 0;
                }
            }
        }

        public SavingResult ReCalculateBalance()
        {
            var res = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                // Only taxable invoices enter the balance; sales with any other memo type are
                // ignored.
                var Sales = db.tblSales.Where(r => r.MemoType == (byte)Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice && r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID)
                    .GroupBy(r => r.CustomerID)
                    .Select(gr => new { CustomerID = gr.Key, SaleAmt = gr.Sum(r => r.NetAmt) });

                // Neither sales nor receipts are filtered by financial period, so a balance counts
                // every period, as the saves of sales and receipts keep it.
                var Receipts = db.tblReceipts
                    .GroupBy(r => r.CustomerID)
                    .Select(gr => new { CustomerID = gr.Key, RecAmt = gr.Sum(r => r.Amount) });

                // Sales and Receipts are still queries, so each FirstOrDefault runs a database
                // query per customer. Receipts are not filtered by company, but only this
                // company's customer IDs are looked up.
                foreach (var Cust in db.tblCustomers.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID))
                {
                    var SaleTotal = Sales.FirstOrDefault(r => r.CustomerID == Cust.CustomerID);
                    var ReceiptTotal = Receipts.FirstOrDefault(r => r.CustomerID == Cust.CustomerID);
                    // A missing total counts as 0: sales of 1500 and receipts of 400 give 1100, no
                    // receipts give the full sale total, and neither gives 0.
                    Cust.BalanceAmt = (SaleTotal != null ? SaleTotal.SaleAmt : 0) - (ReceiptTotal != null ? ReceiptTotal.RecAmt : 0);
                    db.tblCustomers.Attach(Cust);
                    // Each customer is marked Modified even when its balance did not change, so
                    // every row is written.
                    db.Entry(Cust).State = System.Data.Entity.EntityState.Modified;
                }

                try
                {
                    // One SaveChanges commits all recalculated balances together; on failure the
                    // error is unwrapped as in the save.
                    db.SaveChanges();
                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Error;
                    res.Exception = ex;
                    while (res.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.") { res.Exception = res.Exception.InnerException; }
                }
            }

            return res;

        }
    }
}
