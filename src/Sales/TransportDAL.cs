/*
 * Data access for two name tables, transports and sale invoice prefixes, through an Entity
 * Framework context. Saving runs in two stages: an overload taking a context validates the name,
 * checks for duplicates and stages an insert or update, while the overload without one opens its
 * own context, stops on a validation error, then calls SaveChanges. That second overload reports
 * the saved key or the caught exception in a SavingResult. Prefix records are tied to the
 * logged-in company for inserts, duplicate checks and listing, while transport queries cover every
 * row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillerLite.Model;
using BillerLite.Model.Sales;

namespace BillerLite.DAL.Sales
{
    public class TransportDAL
    {
        /// <summary>
        /// Stages the change on the caller's context without calling SaveChanges, so a caller can
        /// batch it with other work; on success it returns res unchanged, leaving ExecutionResult
        /// for the caller to set.
        /// </summary>
        public SavingResult SaveNewRecord(tblTransport SaveModel, dbBillerEntities db, SavingResult res)
        {
            // Only an exactly empty name is caught here; the duplicate check runs only after this
            // passes.
            if (SaveModel.TransportName == "")
            {
                res.ValidationError = "Can not accept blank value. Please enter Transport Name.";
                res.ExecutionResult = eExecutionResult.Error;
                return res;
            }
            else if (IsDuplicateRecord(SaveModel.TransportName, SaveModel.TransportID, db))
            {
                res.ValidationError = "Can not accept duplicate value. The Transport Name is already exists.";
                res.ExecutionResult = eExecutionResult.Error;
                return res;
            }
            else
            {
                // A TransportID of 0 marks a new row and sets rcdt; any other value is treated as
                // an edit of an existing row and sets redt instead.
                if (SaveModel.TransportID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    db.tblTransports.Add(SaveModel);
                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    db.tblTransports.Attach(SaveModel);
                    // Marking the attached entity Modified makes SaveChanges write every mapped
                    // column from SaveModel, so fields the caller did not fill are written as they
                    // stand on the model.
                    db.Entry(SaveModel).State = System.Data.Entity.EntityState.Modified;

                }
                return res;
            }
        }

        public SavingResult SaveNewRecord(tblTransport SaveModel)
        {
            SavingResult res = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                // The returned res is the same object passed in, so the checks below read what the
                // staging overload wrote into it.
                res = SaveNewRecord(SaveModel, db, res);

                // Returning before SaveChanges discards the staged change along with the context.
                if (!string.IsNullOrWhiteSpace(res.ValidationError))
                    return res;
                try
                {
                    db.SaveChanges();
                    // Read after SaveChanges so that a new row's key, once the context writes it
                    // back onto the entity, is what the caller gets.
                    res.PrimeKeyValue = SaveModel.TransportID;

                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Exception;
                    res.Exception = ex;
                }
            }
            return res;
        }

        public tblTransport FindSaveModelByPrimeKey(long ID)
        {
            using (var db = new dbBillerEntities())
            {
                // Find returns null when no row has this key; the entity comes from a context that
                // is disposed on return.
                return db.tblTransports.Find(ID);
            }
        }

        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            BeforeDeleteValidationResult res = new BeforeDeleteValidationResult();

            // The result is built here and its flag is derived from ValidationMessage on that same
            // new object.
            res.IsValidForDelete = string.IsNullOrWhiteSpace(res.ValidationMessage);
            return res;
        }

        public SavingResult DeleteRecord(long DeleteID)
        {
            SavingResult deletRes = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                // With an ID of 0 no lookup or delete happens and the fresh SavingResult is
                // returned with nothing set.
                if (DeleteID != 0)
                {
                    // Loading the row first lets a missing row be reported as a validation error
                    // rather than failing inside SaveChanges.
                    tblTransport RecordToDelete = db.tblTransports.FirstOrDefault(r => r.TransportID == DeleteID);
                    if (RecordToDelete == null)
                    {
                        deletRes.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                        deletRes.ExecutionResult = eExecutionResult.Error;
                        return deletRes;
                    }
                    db.tblTransports.Remove(RecordToDelete);

                    try
                    {
                        db.SaveChanges();
                        deletRes.ExecutionResult = eExecutionResult.Success;
                    }
                    catch (Exception ex)
                    {
                        deletRes.ExecutionResult = eExecutionResult.Exception;
                        deletRes.Exception = ex;
                    }
                }
            }
            return deletRes;
        }

        

        public IEnumerable<TransportEditListModel> GetEditList()
        {
            using (var db = new dbBillerEntities())
            {
                // ToList runs the query inside the using block; a deferred query would instead run
                // after the context is disposed.
                IEnumerable<TransportEditListModel> data = db.tblTransports.OrderBy(r => r.TransportName).Select(r => new TransportEditListModel
                {
                    TransportID = r.TransportID,
                    TransportName = r.TransportName
                }).ToList();

                return data;
            }
        }

        public IEnumerable<TransportLookUpListModel> GetLookUpList()
        {
            using (var db = new dbBillerEntities())
            {
                IEnumerable<TransportLookUpListModel> data = db.tblTransports.OrderBy(r => r.TransportName).Select(r => new TransportLookUpListModel
                {
                    TransportID = r.TransportID,
                    TransportName = r.TransportName
                }).ToList();

                return data;
            }
        }

        public bool IsDuplicateRecord(string TransportName, long ID)
        {
            using (var db = new dbBillerEntities())
            {
                return IsDuplicateRecord(TransportName, ID, db);
            }
        }
        /// <summary>
        /// Excluding ID lets an edited record keep its own name: editing row 5 named "Road" only
        /// matches other rows named "Road" whose ID is not 5, while a new record with ID 0 is
        /// compared against all rows with an ID other than 0.
        /// </summary>
        public bool IsDuplicateRecord(string TransportName, long ID, dbBillerEntities db)
        {


            if (db.tblTransports.FirstOrDefault(i => i.TransportName == TransportName && i.TransportID != ID) != null)
            {
                return true;
            }
            return false;
        }


    }

    public class SaleInvoicePrefixDAL
    {
        /// <summary>
        /// Same two-stage save as for transports: stage on a new context, stop on a validation
        /// error, then save and report the key or exception.
        /// </summary>
        public SavingResult SaveNewRecord(tblSaleInvoicePrefix SaveModel)
        {
            SavingResult res = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                res = SaveNewRecord(SaveModel, db, res);

                if (!string.IsNullOrWhiteSpace(res.ValidationError))
                    return res;
                try
                {
                    db.SaveChanges();
                    res.PrimeKeyValue = SaveModel.SIPrefixID;

                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Exception;
                    res.Exception = ex;
                }
            }
            return res;
        }

        public SavingResult SaveNewRecord(tblSaleInvoicePrefix SaveModel, dbBillerEntities db, SavingResult res)
        {
            // As with transports, only an exactly empty name is caught before the duplicate check.
            if (SaveModel.PrefixName == "")
            {
                res.ValidationError = "Can not accept blank value. Please enter Prefix Name.";
                res.ExecutionResult = eExecutionResult.Error;
                return res;
            }
            else if (IsDuplicateRecord(SaveModel.PrefixName, SaveModel.SIPrefixID, db))
            {
                res.ValidationError = "Can not accept duplicate value. The Prefix Name is already exists.";
                res.ExecutionResult = eExecutionResult.Error;
                return res;
            }
            else
            {
                if (SaveModel.SIPrefixID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    // New prefixes take the company of the current login; edits keep whatever
                    // CompanyID the model already carries.
                    SaveModel.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                    db.tblSaleInvoicePrefixes.Add(SaveModel);
                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    db.tblSaleInvoicePrefixes.Attach(SaveModel);
                    db.Entry(SaveModel).State = System.Data.Entity.EntityState.Modified;

                }
                return res;
            }
        }

        

        public tblSaleInvoicePrefix FindSaveModelByPrimeKey(long ID)
        {
            using (var db = new dbBillerEntities())
            {
                return db.tblSaleInvoicePrefixes.Find(ID);
            }
        }

        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            BeforeDeleteValidationResult res = new BeforeDeleteValidationResult();

            res.IsValidForDelete = string.IsNullOrWhiteSpace(res.ValidationMessage);
            return res;
        }


        /// <summary>
        /// Stops only on an Error result; otherwise it saves and overwrites the result with Success
        /// or Exception.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID)
        {
            SavingResult res = new SavingResult();
            using (var db = new dbBillerEntities())
            {
                res = DeleteRecord(DeleteID, db);

                // Both the zero-ID case and the record-not-found case come back as Error, so
                // neither reaches SaveChanges.
                if (res.ExecutionResult == eExecutionResult.Error)
                    return res;
                try
                {
                    db.SaveChanges();
                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Exception;
                    res.Exception = ex;
                }
            }
            return res;
        }

        public SavingResult DeleteRecord(long DeleteID, dbBillerEntities db)
        {
            SavingResult res = null;
            // Unlike the transport delete, an ID of 0 is reported as an error instead of returning
            // an empty result.
            if (DeleteID != 0)
            {
                tblSaleInvoicePrefix RecordToDelete = db.tblSaleInvoicePrefixes.FirstOrDefault(r => r.SIPrefixID == DeleteID);
                res = DeleteRecord(RecordToDelete, db);
            }
            else
            {
                res = new SavingResult();
                res.ValidationError = "No record selected to delete.";
                res.ExecutionResult = eExecutionResult.Error;
            }

            return res;
        }

        /// <summary>
        /// Only marks the entity for removal on the given context; nothing is written until that
        /// context's SaveChanges runs.
        /// </summary>
        public SavingResult DeleteRecord(tblSaleInvoicePrefix RecordToDelete, dbBillerEntities db)
        {
            SavingResult res = new SavingResult();
            if (RecordToDelete == null)
            {
                res.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                res.ExecutionResult = eExecutionResult.Error;
                return res;
            }
            db.tblSaleInvoicePrefixes.Remove(RecordToDelete);
            return res;
        }

        public IEnumerable<SaleInvoicePrefixEditListModel> GetEditList()
        {
            using (var db = new dbBillerEntities())
            {
                // The Where filter limits the list to prefixes of the logged-in company, sorted by
                // name; ToList materializes it before the context is disposed.
                IEnumerable<SaleInvoicePrefixEditListModel> data = db.tblSaleInvoicePrefixes.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).OrderBy(r => r.PrefixName).Select(r => new SaleInvoicePrefixEditListModel
                {
                    SIPrefixID = r.SIPrefixID,
                    SIPrefixName = r.PrefixName
                }).ToList();

                return data;
            }
        }

        public bool IsDuplicateRecord(string PrefixName, long ID)
        {
            using (var db = new dbBillerEntities())
            {
                return IsDuplicateRecord(PrefixName, ID, db);
            }
        }

        public bool IsDuplicateRecord(string PrefixName, long ID, dbBillerEntities db)
        {


            // Duplicates are judged within the logged-in company only, so two companies may use
            // the same prefix name; the record's own ID is excluded so an edit can keep its name.
            if (db.tblSaleInvoicePrefixes.FirstOrDefault(i => i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID && i.PrefixName == PrefixName && i.SIPrefixID != ID) != null)
            {
                return true;
            }
            return false;
        }
    }

}
