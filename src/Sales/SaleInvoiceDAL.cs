/*
 * Saves, loads, deletes and lists sale invoices, and checks and numbers invoices within a
 * configurable series. A save runs in one database context. It validates the invoice number,
 * stages any new prefix, customer, transport and products, adjusts customer balances, and rebuilds
 * the detail and additional rows before a single SaveChanges. Negative one in a foreign key marks
 * a related record to be created in the same save. The record then gets ID zero and a navigation
 * link so the insert supplies the key. Loading copies child collections into separate lists so
 * that a later save can delete the stored child rows and insert them again from the model.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity.Validation;

namespace BillerLite.DAL.Sales
{
    using BillerLite.DAL.Customer;
    using BillerLite.DAL.Product;
    using BillerLite.Model;
    using BillerLite.Model.Sales;

    public class SaleInvoiceDAL
    {
        /// <summary>
        /// The result is returned early with a validation error for a zero or duplicate invoice
        /// number or a failed related insert. Otherwise it reports success with the new or edited
        /// SaleID, or reports failure with the unwrapped exception.
        /// </summary>
        public SavingResult SaveNewRecord(SaleInvoiceSaveModel SaveModel)
        {
            SavingResult OutResult = new SavingResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // Zero is treated as a blank invoice number.
                if (SaveModel.Sale.InvoiceNo == 0)
                {
                    OutResult.ValidationError = "Can not accept blank Invoice No. Please enter Invoice No.";
                    OutResult.ExecutionResult = eExecutionResult.ValidationError;
                    return OutResult;
                }
                // The sale's prefix is passed only when the prefix setting is on; otherwise null
                // is passed. The duplicate check runs in the same context as the save.
                if (IsDuplicateRecord(SaveModel.Sale.InvoiceNo, SaveModel.Sale.SaleID, db, CommonProperties.LoginInfo.SoftwareSettings.SaleInvoiceSeries, CommonProperties.LoginInfo.SoftwareSettings.SaleInvoicePrefix ? SaveModel.Sale.InvoicePrefixID : null, SaveModel.Sale.InvoiceDate))
                {
                    OutResult.ValidationError = "Can not accept duplicate value. Invoice No. is already exists.";
                    OutResult.ExecutionResult = eExecutionResult.ValidationError;
                    return OutResult;
                }

                //new sale invoice prefix
                if (SaveModel.Sale.InvoicePrefixID == -1)
                {
                    // The new prefix is stamped with the current time and the logged-in company.
                    var tblSaleInvoicePrefix = new tblSaleInvoicePrefix()
                    {
                        PrefixName = SaveModel.PrefixName,
                        rcdt = System.DateTime.Now,
                        CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID
                    };
                    SaleInvoicePrefixDAL prefixDAL = new SaleInvoicePrefixDAL();
                    // The prefix save writes any validation error into OutResult rather than
                    // returning a new result. That is why the check below reads OutResult
                    // directly.
                    prefixDAL.SaveNewRecord(tblSaleInvoicePrefix, db, OutResult);
                    if (!string.IsNullOrWhiteSpace(OutResult.ValidationError))
                    {
                        return OutResult;
                    }
                    // Zeroing the ID and setting the navigation property lets the context insert
                    // the prefix and fill the sale's foreign key during SaveChanges.
                    SaveModel.Sale.InvoicePrefixID = 0;
                    SaveModel.Sale.tblSaleInvoicePrefix = tblSaleInvoicePrefix;
                }

                //new customer
                if (SaveModel.Sale.CustomerID == -1)
                {
                    // Only the quick-entry fields come from the model. The remaining text columns
                    // are set to empty strings.
                    CustomerDAL customerDAL = new CustomerDAL();
                    tblCustomer tblCustomer = new tblCustomer()
                    {
                        CustomerName = SaveModel.CustomerName,
                        CustomerCompanyName = SaveModel.CompanyName,
                        CityID = SaveModel.CityID,
                        MobileNo = SaveModel.MobileNo,
                        TIN = SaveModel.TIN,
                        PriceListID = SaveModel.PriceListID,
                        Address = "",
                        EMailID = "",
                        NameTitle = "",
                        PAN = "",
                        PhoneNo = "",
                        PostCode = "",
                        ServiceTaxNo = "",
                        Website = "",
                    };
                    // The customer save stages the insert in this context. A validation error from
                    // it aborts the whole sale before anything is written.
                    OutResult = customerDAL.SaveNewRecord(tblCustomer, db, OutResult);
                    if (!string.IsNullOrWhiteSpace(OutResult.ValidationError))
                    {
                        return OutResult;
                    }
                    SaveModel.Sale.CustomerID = 0;
                    SaveModel.Sale.tblCustomer = tblCustomer;
                }

                //new transport
                if (SaveModel.Sale.TransportID == -1)
                {
                    // A transport entered on the invoice is created here with only its name.
                    TransportDAL transportDAL = new TransportDAL();
                    tblTransport tblTransport = new tblTransport()
                    {
                        TransportName = SaveModel.TransportName
                    };
                    OutResult = transportDAL.SaveNewRecord(tblTransport, db, OutResult);
                    if (!string.IsNullOrWhiteSpace(OutResult.ValidationError))
                    {
                        return OutResult;
                    }
                    SaveModel.Sale.TransportID = 0;
                    SaveModel.Sale.tblTransport = tblTransport;
                }


                // One code is fetched before the loop and incremented locally. For example, if it
                // returns 500, two new products get codes 500 and 501.
                ProductDAL productDAL = new ProductDAL();
                long nextPCode = productDAL.GeneratePCode();
                foreach (var objDynamicProduct in SaveModel.DynamicProducts)
                {
                    tblProduct tblProduct = new tblProduct()
                    {
                        PCode = objDynamicProduct.ProductCode,
                        Barcode = objDynamicProduct.Barcode,
                        ProductName = objDynamicProduct.ProductName,
                        ProdDescr = objDynamicProduct.Description,
                        UnitID = objDynamicProduct.UnitID,
                        TaxID = objDynamicProduct.TaxID
                    };

                    //if Product addded Dynmically
                    if (objDynamicProduct.ProductCode == 0)
                    {
                        // The generated code is also written back to the model so the caller sees
                        // it.
                        tblProduct.PCode = objDynamicProduct.ProductCode = nextPCode++;
                    }

                    // The "New" placeholder barcode is stored as an empty string.
                    if (objDynamicProduct.Barcode == "New")
                    {
                        tblProduct.Barcode = objDynamicProduct.Barcode = "";
                    }

                    List<Model.Product.ProductRateEditModel> productRateEditModels = new List<Model.Product.ProductRateEditModel>();
                    // A price-list rate row is added only when a non-zero rate was entered and the
                    // invoice has a price list.
                    if (objDynamicProduct.Rate != 0 && SaveModel.PriceListID != null)
                    {
                        productRateEditModels.Add(new Model.Product.ProductRateEditModel()
                        {
                            PriceListID = SaveModel.PriceListID.Value,
                            Rate = objDynamicProduct.Rate,
                            DiscountPerc = objDynamicProduct.DiscountPerc
                        });
                    }

                    OutResult = productDAL.SaveNewRecord(tblProduct, db, OutResult, productRateEditModels);
                    if (!string.IsNullOrWhiteSpace(OutResult.ValidationError))
                    {
                        return OutResult;
                    }
                    // The detail row is linked by navigation instead of ID, so it picks up the new
                    // product's key on save.
                    objDynamicProduct.ProductDetailRecord.ProductID = 0;
                    objDynamicProduct.ProductDetailRecord.tblProduct = tblProduct;
                }

                // A new sale gets its creation time, company and financial period. An edited sale
                // gets a modified time, is attached as modified, and has its stored child rows
                // queued for deletion; the model's rows are added again below.
                if (SaveModel.Sale.SaleID == 0)
                {
                    SaveModel.Sale.rcdt = System.DateTime.Now;
                    SaveModel.Sale.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                    SaveModel.Sale.FinPeriodID = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;
                }
                else
                {
                    SaveModel.Sale.redt = System.DateTime.Now;
                    db.tblSales.Attach(SaveModel.Sale);
                    db.Entry(SaveModel.Sale).State = System.Data.Entity.EntityState.Modified;

                    //delete child records to create new later
                    db.tblSaleProductDetails.RemoveRange(db.tblSaleProductDetails.Where(r => r.SaleID == SaveModel.Sale.SaleID));
                    db.tblSaleAdditionals.RemoveRange(db.tblSaleAdditionals.Where(r => r.SaleID == SaveModel.Sale.SaleID));
                }

                // For a customer created above, CustomerID is now 0, so this lookup finds no
                // stored row; that customer is reached through the sale instead.
                var dbCustomer = db.tblCustomers.FirstOrDefault(r => r.CustomerID == (SaveModel.Sale.CustomerID));
                // Applies a balance change to whichever customer the sale points at. That is
                // either the stored row, which is attached and marked modified, or the customer
                // being inserted with this sale.
                void AddToCustomerBalance(decimal amount)
                {
                    if (dbCustomer != null)
                    {
                        dbCustomer.BalanceAmt += amount;
                        db.tblCustomers.Attach(dbCustomer);
                        db.Entry(dbCustomer).State = System.Data.Entity.EntityState.Modified;
                    }
                    else if (SaveModel.Sale.tblCustomer != null)
                    {
                        // Already staged for insert, so it is neither attached nor marked modified.
                        SaveModel.Sale.tblCustomer.BalanceAmt += amount;
                    }
                }

                // A new sale adds its net amount to the customer balance only when it is a taxable
                // invoice.
                if (SaveModel.Sale.SaleID == 0)
                {
                    if (SaveModel.Sale.MemoType == (byte)BillerLite.Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice)
                    {
                        AddToCustomerBalance(SaveModel.Sale.NetAmt);
                    }
                }
                else
                {
                    // A separate context reads the sale as it is stored. The edited sale is
                    // already attached to db, so reading through db would return the new values.
                    using (dbBillerEntities dbx = new dbBillerEntities())
                    {
                        var OldSaleRecord = dbx.tblSales.FirstOrDefault(r => r.SaleID == (SaveModel.Sale.SaleID));
                        if (OldSaleRecord != null)
                        {
                            if (SaveModel.Sale.CustomerID == OldSaleRecord.CustomerID)
                            {
                                // The old taxable amount is backed out and the new taxable amount
                                // is added. For example, an old taxable 1000 changed to taxable
                                // 1200 gives +200. Old non-taxable changed to taxable 1200 gives
                                // +1200, and taxable 1000 changed to non-taxable gives -1000.
                                decimal amtChange = (OldSaleRecord.MemoType == (byte)BillerLite.Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice) ? -1 * OldSaleRecord.NetAmt : 0;

                                if (SaveModel.Sale.MemoType == (byte)BillerLite.Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice)
                                {
                                    amtChange += SaveModel.Sale.NetAmt;
                                }
                                dbCustomer.BalanceAmt += amtChange;
                            }
                            else
                            {
                                // When the customer changes, the old net amount is taken off the
                                // previous customer and the new net amount is added to the new
                                // one, each only when that invoice is taxable.
                                var dbOldCustomer = db.tblCustomers.FirstOrDefault(r => r.CustomerID == (OldSaleRecord.CustomerID));
                                // The old customer loses the old net amount only if the old
                                // invoice was taxable.
                                dbOldCustomer.BalanceAmt -= (OldSaleRecord.MemoType == (byte)BillerLite.Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice) ? OldSaleRecord.NetAmt : 0;
                                db.tblCustomers.Attach(dbOldCustomer);
                                db.Entry(dbOldCustomer).State = System.Data.Entity.EntityState.Modified;

                                // A non-taxable invoice passes zero, leaving the new customer's
                                // balance unchanged.
                                AddToCustomerBalance((SaveModel.Sale.MemoType == (byte)BillerLite.Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice) ? SaveModel.Sale.NetAmt : 0);
                            }
                        }
                    }
                }

                foreach (var detail in SaveModel.Products)
                {
                    // A row loaded with the sale was marked removed above; it is kept and updated.
                    if (db.Entry(detail).State == System.Data.Entity.EntityState.Deleted)
                        db.Entry(detail).State = System.Data.Entity.EntityState.Modified;
                    // Each detail row is tied to the sale and takes the sale's timestamps plus the
                    // logged-in company and period. A new sale's rows therefore have no modified
                    // time, and an edited sale's rows keep the sale's stored creation time.
                    detail.tblSale = SaveModel.Sale;
                    detail.rcdt = SaveModel.Sale.rcdt;
                    detail.redt = SaveModel.Sale.redt;
                    detail.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                    detail.FinPeriodID = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;
                    SaveModel.Sale.tblSaleProductDetails.Add(detail);
                }

                // Additional-charge rows are handled the same way as the product rows above.
                foreach (var detail in SaveModel.SaleAdditionals)
                {
                    // A row loaded with the sale was marked removed above; it is kept and updated.
                    if (db.Entry(detail).State == System.Data.Entity.EntityState.Deleted)
                        db.Entry(detail).State = System.Data.Entity.EntityState.Modified;
                    detail.tblSale = SaveModel.Sale;
                    detail.rcdt = SaveModel.Sale.rcdt;
                    detail.redt = SaveModel.Sale.redt;
                    detail.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                    detail.FinPeriodID = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;
                    SaveModel.Sale.tblSaleAdditionals.Add(detail);
                }

                // Adding the new sale inserts it together with every staged prefix, customer,
                // transport, product and child row reachable from it. An edited sale is attached
                // again and marked modified.
                if (SaveModel.Sale.SaleID == 0)
                {
                    db.tblSales.Add(SaveModel.Sale);
                }
                else
                {
                    db.tblSales.Attach(SaveModel.Sale);
                    db.Entry(SaveModel.Sale).State = System.Data.Entity.EntityState.Modified;
                }
                try
                {
                    // All staged inserts, updates and deletes are written in this one call.
                    db.SaveChanges();
                    // For a new sale, the key generated by the database is available here after
                    // SaveChanges.
                    OutResult.PrimeKeyValue = SaveModel.Sale.SaleID;
                    OutResult.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    OutResult.ExecutionResult = eExecutionResult.UnSuccess;
                    OutResult.Exception = ex;

                    // Entity Framework wraps the real database error in this generic message.
                    // Inner exceptions are followed until a different message or the end of the
                    // chain is reached.
                    while (OutResult.Exception != null && OutResult.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.")
                        OutResult.Exception = OutResult.Exception.InnerException;

                    // Only an exact DbEntityValidationException is expanded. It produces one
                    // "property = message" line per error, with a blank line between entities, and
                    // the same text is placed in a new exception.
                    if (ex.GetType() == typeof(System.Data.Entity.Validation.DbEntityValidationException))
                    {
                        OutResult.ValidationError = "dbEntity Validation Errors : \r\n\r\n";
                        DbEntityValidationException exdbEntity = (System.Data.Entity.Validation.DbEntityValidationException)ex;
                        foreach (var eve in exdbEntity.EntityValidationErrors)
                        {
                            foreach (var ve in eve.ValidationErrors)
                            {
                                OutResult.ValidationError += (ve.PropertyName + " = " + ve.ErrorMessage + "\r\n");
                            }
                            OutResult.ValidationError += "\r\n";
                        }
                        OutResult.Exception = new Exception(OutResult.ValidationError);
                    }
                }
                return OutResult;
            }
        }
        /// <summary>
        /// Loads a sale with its product and additional rows, ready for editing and for
        /// SaveNewRecord.
        /// </summary>
        public SaleInvoiceSaveModel FindSaveModelByPrimeKey(long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                SaleInvoiceSaveModel saveModel = new SaleInvoiceSaveModel();
                saveModel.Sale = db.tblSales.Find(ID);
                // The collections are copied to lists while the context is still open; the sale and
                // the model each get their own list, so removing the sale's stored rows on save
                // leaves the model's rows to be saved again.
                saveModel.Sale.tblSaleProductDetails = (saveModel.Products = saveModel.Sale.tblSaleProductDetails.ToList()).ToList();
                saveModel.Sale.tblSaleAdditionals = (saveModel.SaleAdditionals = saveModel.Sale.tblSaleAdditionals.ToList()).ToList();
                // The navigation properties are read while the context is open, so products and
                // additional items are already loaded after it is disposed.
                foreach (var item in saveModel.Sale.tblSaleProductDetails)
                {
                    var product = item.tblProduct; //Load Children
                }
                foreach (var item in saveModel.Sale.tblSaleAdditionals)
                {
                    var product = item.tblAdditionalItemMaster; //Load Children
                }
                return saveModel;
            }
        }
        /// <summary>
        /// The result's validity is derived from its ValidationMessage being blank on a freshly
        /// created result. No lookups are made for DeleteID.
        /// </summary>
        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            BeforeDeleteValidationResult OutResult = new BeforeDeleteValidationResult();
            OutResult.IsValidForDelete = string.IsNullOrWhiteSpace(OutResult.ValidationMessage);
            return OutResult;
        }
        /// <summary>
        /// Stages the delete in a new context and saves only if no validation error was reported. A
        /// missing sale therefore returns its message without touching the database.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID)
        {
            SavingResult OutResult = null;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                OutResult = DeleteRecord(DeleteID, db);
                if (!string.IsNullOrWhiteSpace(OutResult.ValidationError))
                {
                    return OutResult;
                }
                try
                {
                    db.SaveChanges();
                    OutResult.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    OutResult.ExecutionResult = eExecutionResult.UnSuccess;
                    OutResult.Exception = ex;
                }
            }
            return OutResult;
        }
        /// <summary>
        /// An ID of zero skips the lookup and returns an empty result with no error, so the
        /// caller's save has nothing to delete.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID, dbBillerEntities db)
        {
            SavingResult OutResult = null;

            if (DeleteID!=0)
            {
                tblSale RecordToDelete = db.tblSales.FirstOrDefault(r => r.SaleID == DeleteID);
                OutResult = DeleteRecord(RecordToDelete, db);
            }
            if (OutResult == null)
            {
                OutResult = new SavingResult();
            }
            return OutResult;
        }
        /// <summary>
        /// Only stages the removals. The caller owns the context and must call SaveChanges.
        /// </summary>
        public SavingResult DeleteRecord(tblSale RecordToDelete, dbBillerEntities db)
        {
            SavingResult OutResult = new SavingResult();

            if (RecordToDelete == null)
            {
                OutResult.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                OutResult.ExecutionResult = eExecutionResult.ValidationError;
                return OutResult;
            }

            // The customer balance is reduced by a taxable invoice's net amount before the invoice
            // is removed.
            RecordToDelete.tblCustomer.BalanceAmt -= (RecordToDelete.MemoType == (byte)BillerLite.Model.Sales.SaleInvoiceEditListModel.eMemoType.TaxableInvoice) ? RecordToDelete.NetAmt : 0;

            // The detail and additional rows are removed along with the sale, so no child rows are
            // left referring to it.
            db.tblSaleProductDetails.RemoveRange(RecordToDelete.tblSaleProductDetails);
            db.tblSaleAdditionals.RemoveRange(RecordToDelete.tblSaleAdditionals);
            db.tblSales.Remove(RecordToDelete);
            return OutResult;
        }
        /// <summary>
        /// Lists only the logged-in company's sales for the current financial period, ordered by
        /// invoice date and then invoice number.
        /// </summary>
        public IEnumerable<Model.Sales.SaleInvoiceEditListModel> GetEditList()
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                var CurrentCompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                var CurrentFinPerID = CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID;
                var data = db.tblSales.Where(r => r.CompanyID == CurrentCompanyID && r.FinPeriodID == CurrentFinPerID).OrderBy(r => r.InvoiceDate).ThenBy(r => r.InvoiceNo).Select(r => new Model.Sales.SaleInvoiceEditListModel()
                {
                    SaleID = r.SaleID,
                    MemoTypeID = (Model.Sales.SaleInvoiceEditListModel.eMemoType)r.MemoType,
                    InvoiceNo = r.InvoiceNo,
                    InvoiceDate = r.InvoiceDate,
                    CustomerID = r.CustomerID,
                    CustomerName = r.tblCustomer.CustomerName,
                    NetAmt = r.NetAmt
                }).ToList();
                // The memo type name is filled in after ToList because converting an enum to text
                // cannot be translated into the database query.
                data.ForEach(r => r.MemoType = r.MemoTypeID.ToString());

                return data;
            }
        }
        /// <summary>
        /// Opens its own context for callers that do not have one.
        /// </summary>
        public bool IsDuplicateRecord(long InvoiceNo, long ID, string Series, long? PrefixID, DateTime? InvoiceDate)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(InvoiceNo, ID, db, Series, PrefixID, InvoiceDate);
            }
        }
        /// <summary>
        /// With no series, an invoice number must be unique across all sales. Otherwise each
        /// keyword found in the series narrows the match to the same prefix, date, year or month
        /// and year. For example, with "Prefix" and "Year", number 5 may repeat under another
        /// prefix or in another year. The current sale is excluded through ID, so an edit does not
        /// clash with itself.
        /// </summary>
        public bool IsDuplicateRecord(long InvoiceNo, long ID, dbBillerEntities db, string Series, long? PrefixID, DateTime? InvoiceDate)
        {
            if (string.IsNullOrWhiteSpace(Series))
            {
                if (db.tblSales.FirstOrDefault(i => i.InvoiceNo == InvoiceNo && i.SaleID != ID) != null)
                {
                    return true ;
                }
            }
            else if (db.tblSales.Where(r => r.InvoiceNo == InvoiceNo && r.SaleID != ID && (!Series.Contains("Prefix") || r.InvoicePrefixID == PrefixID) && (!Series.Contains("Date") || (InvoiceDate != null && r.InvoiceDate == InvoiceDate)) && (!Series.Contains("Year") || (InvoiceDate != null && r.InvoiceDate.Year == InvoiceDate.Value.Year)) && (!Series.Contains("MonthYear") || (InvoiceDate != null && r.InvoiceDate.Month == InvoiceDate.Value.Month && r.InvoiceDate.Year == InvoiceDate.Value.Year))).FirstOrDefault() != null)
            {
                return true;
            }            
            return false;
        }
        /// <summary>
        /// Returns one more than the highest invoice number among the sales matching the series
        /// rules above, or 1 when none match. For example, if the highest matching number is 41,
        /// the result is 42.
        /// </summary>
        public long GenerateInvoiceNo(string Series , long? PrefixID, DateTime? InvoiceDate)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                long? LastNo = null;
                if (string.IsNullOrWhiteSpace(Series))
                {
                    // The cast to a nullable long makes Max return null on an empty table instead
                    // of throwing.
                    LastNo = db.tblSales.Max(r => (long?)r.InvoiceNo);
                }
                else
                {
                    // The same series filter as in the duplicate check, without the invoice-number
                    // and sale conditions. Each prefix, date, year or month keeps its own running
                    // number.
                    LastNo = db.tblSales.Where(r => (!Series.Contains("Prefix") || r.InvoicePrefixID == PrefixID) && (!Series.Contains("Date") || (InvoiceDate != null && r.InvoiceDate == InvoiceDate)) && (!Series.Contains("Year") || (InvoiceDate != null && r.InvoiceDate.Year == InvoiceDate.Value.Year)) && (!Series.Contains("MonthYear") || (InvoiceDate != null && r.InvoiceDate.Month == InvoiceDate.Value.Month && r.InvoiceDate.Year == InvoiceDate.Value.Year))).Max(r => (long?)r.InvoiceNo);
                }
                if (LastNo != null)
                {
                    return LastNo.Value + 1;
                }
                return 1;
            }
        }
    }
}
