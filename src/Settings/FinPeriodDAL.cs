/*
 * Keeps a company's financial periods in the database through Entity Framework. It saves new or
 * edited periods and checks whether a period can be deleted. It also deletes a period together
 * with its receipts and sales, and finds neighbouring periods by start date. Public methods open
 * their own dbBillerEntities context, except the overloads that take one, so a caller can queue
 * several changes and commit them with one SaveChanges. Saving a new period closes an open-ended
 * earlier period on the day before the new start. Deleting first asks the receipt and sale DALs
 * whether each dependent record may go, then removes those records and the period, then runs the
 * customer balance recalculation.
 */
using BillerLite.DAL.Customer;
using BillerLite.DAL.Receipt;
using BillerLite.DAL.Sales;
using BillerLite.Model;
using BillerLite.Model.Settings;
using System;
using System.Collections.Generic;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;
using System.Data.Entity;

namespace BillerLite.DAL.Settings
{
    public class FinPeriodDAL
    {
        #region ====Save====
        /// <summary>
        /// Handles both insert and update: an ID of 0 means a new period, any other ID an edit.
        /// Validation failures come back as Failed with a message, database exceptions as Error
        /// with the exception, so nothing is thrown to the caller.
        /// </summary>
        public SavingResult SaveNewRecord(tblFinPeriod SaveModel, FinPeriodDetailModel PrevFinPeriod, FinPeriodDetailModel NextFinPeriod)
        {
            SavingResult r = new SavingResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // A blank name stops the save before any database change is queued.
                if (SaveModel.FinPeriodName == "")
                {
                    r.ValidationError = "Can not accept blank value. Please enter Financial Period Name.";
                    r.ExecutionResult = eExecutionResult.Failed;
                    return r;
                }
                // Names are looked up among the logged-in company's periods. The record's own ID is
                // excluded, so saving an edit without renaming passes.
                if (IsDuplicateRecord(SaveModel.FinPeriodName, SaveModel.FinPeriodID, db))
                {
                    r.ValidationError = "Can not accept duplicate value. The Financial Period Name is already exists.";
                    r.ExecutionResult = eExecutionResult.Failed;
                    return r;
                }

                // On insert the creation stamp rcdt is set; on edit the row is attached as
                // Modified, so every column of SaveModel is written, not just changed ones.
                if (SaveModel.FinPeriodID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    db.tblFinPeriods.Add(SaveModel);
                    // Only inserts touch the previous period; editing a period leaves its
                    // neighbours as they are.
                    if (PrevFinPeriod != null)
                    {
                        //recalculate prev fin period
                        tblFinPeriod _fp = db.tblFinPeriods.Find(PrevFinPeriod.FinPeriodID);
                        if (_fp != null)
                        {
                            // Only a period with no end date is closed. Its end becomes the day
                            // before the new period starts, with the time part dropped, so the two
                            // periods neither overlap nor leave a gap.
                            if (!_fp.FinPeriodTo.HasValue)
                            {
                                _fp.FinPeriodTo = SaveModel.FinPeriodFrom.Date.AddDays(-1);
                                // The name is rebuilt only while it still has the "Y - *" form for
                                // its own start year. A period starting in year Y whose new end
                                // falls in Y+1 becomes "Y - Y+1"; any other name is kept.
                                if (_fp.FinPeriodName == _fp.FinPeriodFrom.Year.ToString() + " - *")
                                {
                                    _fp.FinPeriodName = _fp.FinPeriodFrom.Year.ToString() + " - " + _fp.FinPeriodTo.Value.Year.ToString();
                                }
                                _fp.redt = DateTime.Now;

                                // Marking the row Modified puts this update in the same
                                // SaveChanges as the insert, so both are committed together.
                                db.tblFinPeriods.Attach(_fp);
                                db.Entry(_fp).State = EntityState.Modified;
                            }
                        }
                    }
                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    db.tblFinPeriods.Attach(SaveModel);
                    db.Entry(SaveModel).State = EntityState.Modified;
                }

                try
                {
                    db.SaveChanges();
                    // The key is read after the save, so a key set on insert is the one returned.
                    r.PrimeKeyValue = SaveModel.FinPeriodID;
                    r.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception e)
                {
                    r.ExecutionResult = eExecutionResult.Error;
                    r.Exception = e;
                }
            }

            return r;
        }

        #endregion

        #region ====Delete====

        /// <summary>
        /// Looks the row up in a context that is disposed before the caller gets it; null when no
        /// row has that ID.
        /// </summary>
        public tblFinPeriod FindSaveModelByPrimeKey(long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return db.tblFinPeriods.Find(ID);
            }
        }

        /// <summary>
        /// Checks run in order and the first two stop at once: the logged-in period is refused,
        /// then any period that is neither the oldest nor the newest. Only then are receipts and
        /// sales checked, and all their messages are gathered.
        /// </summary>
        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            BeforeDeleteValidationResult r = new BeforeDeleteValidationResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                if (DeleteID == CommonProperties.LoginInfo.LoggedInFinPeriod.FinPeriodID)
                {
                    r.ValidationMessage="Can not delete current logged in financial period. Please login other financial period to delete this.";
                    return r;
                }
                // Oldest and newest are both found by start date within the logged-in company.
                // With periods A, B and C in start order, only A or C get past this check, so the
                // remaining periods stay one unbroken run.
                tblFinPeriod _fpmin = db.tblFinPeriods.Where(i => i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).OrderBy(i => i.FinPeriodFrom).FirstOrDefault();
                tblFinPeriod _fpmax = db.tblFinPeriods.Where(i => i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).OrderByDescending(i => i.FinPeriodFrom).FirstOrDefault();
                if (DeleteID != _fpmin.FinPeriodID && DeleteID!=_fpmax.FinPeriodID )
                {
                    r.ValidationMessage = "Can not delete. Oldest or newest finacial period can be deleted.";
                    return r;
                }

                tblFinPeriod _SaveModel = db.tblFinPeriods.FirstOrDefault(r1 => r1.FinPeriodID == DeleteID);
                if (_SaveModel != null)
                {
                    //validate refrences
                    long CompanyID = _SaveModel.CompanyID;
                    long FinPeriodID = _SaveModel.FinPeriodID;
                    var  r_Receipt = db.tblReceipts.Where(r1 => r1.CompanyID == CompanyID
                                                        && r1.FinPeriodID == FinPeriodID
                   ).ToList();
                    ReceiptDAL _ReceiptDAL = new ReceiptDAL();
                    // Each receipt of the period is asked through ReceiptDAL whether it may be
                    // deleted; each refusal adds a new line starting with "Receipt :", so the user
                    // sees every blocking record at once.
                    foreach (tblReceipt _Receipt in r_Receipt)
                    {
                        BeforeDeleteValidationResult _DeleteValidation = _ReceiptDAL.ValidateBeforeDelete(_Receipt.ReceiptID);
                        if (!_DeleteValidation.IsValidForDelete)
                        {
                            r.IsValidForDelete = false;
                            r.ValidationMessage += "\r\nReceipt : " + _DeleteValidation.ValidationMessage;
                        }
                    }

                    SaleInvoiceDAL _SaleInvoiceDAL = new SaleInvoiceDAL();
                    var r_Sale = db.tblSales.Where(r1 => r1.CompanyID == CompanyID
                        && r1.FinPeriodID == FinPeriodID
                    ).ToList();
                    // Sales are checked the same way through SaleInvoiceDAL, and their lines start
                    // with "Sale :".
                    foreach (tblSale _sale in r_Sale)
			        {
                        BeforeDeleteValidationResult _DeleteValidation = _SaleInvoiceDAL.ValidateBeforeDelete(_sale.SaleID);
                        if (!_DeleteValidation.IsValidForDelete)
                        {
                            r.IsValidForDelete = false;
                            r.ValidationMessage += "\r\nSale : " + _DeleteValidation.ValidationMessage;
                        }
			        }

                   }
            }
            // The final answer depends only on whether any message was collected, which also
            // covers the early returns above, since each of them set a message.
            r.IsValidForDelete = string.IsNullOrWhiteSpace(r.ValidationMessage);
            return r;
        }

        /// <summary>
        /// Queues the period and its dependents for removal in one context, then commits everything
        /// with a single SaveChanges.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID)
        {
            SavingResult r = null;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                r = DeleteRecord(DeleteID, db);
                // A Failed result, such as a missing record, returns before anything is saved and
                // before balances are recalculated.
                if (r.ExecutionResult == eExecutionResult.Failed)
                {
                    return r;
                }

                try
                {
                    db.SaveChanges();
                    r.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception e)
                {
                    r.ExecutionResult = eExecutionResult.Error;
                    r.Exception = e;
                    // Generic update-wrapper messages are unwrapped down to the first inner
                    // exception that carries a different message, or to null if the chain ends.
                    while (r.Exception != null && r.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.")
                    {
                        r.Exception = r.Exception.InnerException;
                    }
                    // Entity validation errors are turned into one text of "Property = message"
                    // lines, grouped per entity, and that text also replaces the stored exception.
                    if (e.GetType() == typeof(DbEntityValidationException))
                    {
                        r.ValidationError = "dbEntity Validation Errors : " + "\r\n\r\n";

                        DbEntityValidationException dbEx = (DbEntityValidationException)e;
                        foreach (var validationErrors in dbEx.EntityValidationErrors)
                        {
                            foreach (var validationError in validationErrors.ValidationErrors)
                            {
                                r.ValidationError += validationError.PropertyName + " = " + validationError.ErrorMessage + "\r\n";
                            }
                            r.ValidationError += "\r\n";
                        }
                        r.Exception = new Exception(r.ValidationError);
                    }
                }
                // Balance recalculation runs after the save attempt whether it succeeded or raised
                // an error.
                CustomerDAL _CustomerDAL = new CustomerDAL();
                _CustomerDAL.ReCalculateBalance();
            }

            return r;
        }

        /// <summary>
        /// With an ID of 0 nothing is looked up or removed, and a fresh SavingResult is returned as
        /// it is.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID, dbBillerEntities db)
        {
            SavingResult r = null;
            if (DeleteID != 0)
            {
                tblFinPeriod _SaveModel = db.tblFinPeriods.FirstOrDefault(r1 => r1.FinPeriodID == DeleteID);
                r = DeleteRecord(_SaveModel, db);
            }
            else
            {
                r = new SavingResult();
            }

            return r;
        }

        /// <summary>
        /// Marks the period's receipts and sales and then the period itself for removal in the
        /// given context, and saves nothing, so the caller must call SaveChanges. Each child delete
        /// replaces r, so the returned result is the last child's, or a fresh one when the period
        /// has no receipts or sales.
        /// </summary>
        public SavingResult DeleteRecord(tblFinPeriod RecordToDelete, dbBillerEntities db)
        {
            SavingResult r = new SavingResult();
            if (RecordToDelete == null)
            {
                r.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                r.ExecutionResult = eExecutionResult.Failed;
                return r;
            }
            //delete references
            long CompanyID = RecordToDelete.CompanyID;
            long FinPeriodID = RecordToDelete.FinPeriodID;
            var receipts = db.tblReceipts.Where(r1 => r1.CompanyID == CompanyID
                                                && r1.FinPeriodID == FinPeriodID
           ).ToList();
            ReceiptDAL _ReceiptDAL = new ReceiptDAL();
            foreach (var receipt in receipts)
            {
                r = _ReceiptDAL.DeleteRecord(receipt, db);
            }

            SaleInvoiceDAL _SaleInvoiceDAL = new SaleInvoiceDAL();
            var sales = db.tblSales.Where(r1 => r1.CompanyID == CompanyID
                && r1.FinPeriodID == FinPeriodID
            ).ToList();
            foreach (var sale in sales)
            {
                r = _SaleInvoiceDAL.DeleteRecord(sale, db);
            }

            // The period is removed after its dependents are marked, and all of them are committed
            // by the caller's single save.
            db.tblFinPeriods.Remove(RecordToDelete);
            return r;
        }
        #endregion

        #region ====Get Data====
        /// <summary>
        /// Newest first by start date, projected straight in the query so only the listed columns
        /// are read.
        /// </summary>
        public List<FinPeriodEditListModel> GetEditList(long CompanyID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return db.tblFinPeriods.Where(r => r.CompanyID == CompanyID).OrderByDescending(r=>r.FinPeriodFrom)
                                .Select(r => new FinPeriodEditListModel()
                                {
                                    FinPeriodID = r.FinPeriodID,
                                    FinPeriodName = r.FinPeriodName,
                                    FinPeriodFrom = r.FinPeriodFrom,
                                    FinPeriodTo = r.FinPeriodTo,
                                }).ToList();
            }
        }

        public FinPeriodDetailModel GetDetailModel(long FinPeriodID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                tblFinPeriod _tblFinPeriod = db.tblFinPeriods.FirstOrDefault(r => r.FinPeriodID == FinPeriodID);
                if (_tblFinPeriod == null)
                {
                    return null;
                }
                return ConvertToDetailModel(_tblFinPeriod);
            }
        }
        public static FinPeriodDetailModel GetFirstFinPeriod(long CompanyID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // First by start date, so the earliest period of the company.
                tblFinPeriod _tblFinPeriod = db.tblFinPeriods.Where(r => r.CompanyID == CompanyID).OrderBy(r => r.FinPeriodFrom).FirstOrDefault();
                if (_tblFinPeriod == null)
                {
                    return null;
                }
                return ConvertToDetailModel(_tblFinPeriod);
            }
        }
        /// <summary>
        /// Convenience overload that opens its own context for the check.
        /// </summary>
        public bool IsDuplicateRecord(string FinPeriodName, long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(FinPeriodName, ID, db);
            }
        }
        /// <summary>
        /// The company filter comes from the logged-in company, not from the record being checked.
        /// Excluding the given ID lets a record keep its own name.
        /// </summary>
        public bool IsDuplicateRecord(string FinPeriodName, long ID, dbBillerEntities db)
        {
            if (db.tblFinPeriods.FirstOrDefault(i => i.FinPeriodName == FinPeriodName && i.FinPeriodID != ID && i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID) != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The period with the latest start date is returned, even if it has no end date yet.
        /// </summary>
        public FinPeriodDetailModel GetLatestFinPeriod(long CompanyID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                tblFinPeriod _tblFinPeriod = db.tblFinPeriods.Where(r => r.CompanyID == CompanyID).OrderByDescending(r=>r.FinPeriodFrom).FirstOrDefault();
                if (_tblFinPeriod == null)
                {
                    return null;
                }
                return ConvertToDetailModel(_tblFinPeriod);
            }
        }
        /// <summary>
        /// The time part is dropped first, then the period with the latest start among those ending
        /// strictly before that date is returned. A period with no end date never matches this
        /// comparison in the database query.
        /// </summary>
        public FinPeriodDetailModel GetPreviousFinPeriod(long CompanyID,DateTime FinPerFrom)
        {
            FinPerFrom=FinPerFrom.Date;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                tblFinPeriod _tblFinPeriod = db.tblFinPeriods.Where(r => r.CompanyID == CompanyID && r.FinPeriodTo < FinPerFrom).OrderByDescending(r => r.FinPeriodFrom).FirstOrDefault();
                if (_tblFinPeriod == null)
                {
                    return null;
                }
                return ConvertToDetailModel(_tblFinPeriod);
            }
        }
        /// <summary>
        /// Returns the earliest period starting strictly after the given date, with the time part
        /// dropped; a period starting on that same day does not count.
        /// </summary>
        public FinPeriodDetailModel GetNextFinPeriod(long CompanyID, DateTime FinPerTo)
        {
            FinPerTo=FinPerTo.Date;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                tblFinPeriod _tblFinPeriod = db.tblFinPeriods.Where(r => r.CompanyID == CompanyID && r.FinPeriodFrom > FinPerTo).OrderBy(r => r.FinPeriodFrom).FirstOrDefault();
                if (_tblFinPeriod == null)
                {
                    return null;
                }
                return ConvertToDetailModel(_tblFinPeriod);
            }
        }
        #endregion

        #region ====Value Convert Operations====
        /// <summary>
        /// FinPeriod must not be null. Callers check for null before calling.
        /// </summary>
        public static FinPeriodDetailModel ConvertToDetailModel(tblFinPeriod FinPeriod)
        {
            return new FinPeriodDetailModel()
            {
                FinPeriodID = FinPeriod.FinPeriodID,
                FinPeriodName = FinPeriod.FinPeriodName,
                FinPeriodFrom = FinPeriod.FinPeriodFrom,
                FinPeriodTo = FinPeriod.FinPeriodTo,
                CompanyID= FinPeriod.CompanyID,
            };
        }
        #endregion

        #region ====Support/Utility Functions====
        /// <summary>
        /// Counts every stored period of the company, open-ended ones included.
        /// </summary>
        public static int FinPeriodsCount(long CompanyID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return db.tblFinPeriods.Count(r => r.CompanyID == CompanyID);
            }
        }
        #endregion
    }
}
