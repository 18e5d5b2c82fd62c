/*
 * Reads, validates, saves and deletes price-list rows through the Entity Framework context. Most
 * public methods open their own short-lived context and dispose it before returning. The delete
 * overloads that take a context only queue a removal, and the caller commits it with SaveChanges.
 * Outcomes come back as SavingResult or BeforeDeleteValidationResult values rather than as thrown
 * exceptions, and a validation failure returns early so nothing is written.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BillerLite.Model;
using BillerLite.Model.Product;


namespace BillerLite.DAL.Product 
{
    public class PriceListDAL 
    {
        /// <summary>
        /// Inserts when PriceListID is 0 and updates otherwise, after rejecting an empty name or a
        /// name already used by a different row.
        /// </summary>
        public SavingResult SaveNewRecord(tblPriceList SaveModel)
        {
            SavingResult _Result = new SavingResult();
            using (dbBillerEntities db=new dbBillerEntities())
            {
                // Only the exact empty string is caught here, so a name of spaces passes this
                // check.
                if (SaveModel.PriceListName == "")
                {
                    _Result.ValidationError = "Can not accept blank value. Please enter Price List Name.";
                    _Result.ExecutionResult = eExecutionResult.ValidationError;
                    return _Result;
                }
                // Passing the record's own ID keeps an edited row from counting as a duplicate of
                // itself.
                if (IsDuplicateRecord(SaveModel.PriceListName,SaveModel.PriceListID,db))
                {
                    _Result.ValidationError = "Can not accept duplicate value. The Price List Name is already exists.";
                    _Result.ExecutionResult = eExecutionResult.ValidationError;
                    return _Result;
                }
                
                if (SaveModel.PriceListID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    // New rows take their CompanyID from the logged-in company, and updates leave
                    // CompanyID as the caller supplied it.
                    SaveModel.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                    db.tblPriceLists.Add(SaveModel);
                }

                else
                {
                    SaveModel.redt = DateTime.Now;
                    // The entity usually comes detached, for example from FindSaveModelByPrimeKey,
                    // so it is attached and marked Modified, which makes the update write every
                    // mapped column.
                    db.tblPriceLists.Attach(SaveModel);
                    db.Entry(SaveModel).State = System.Data.Entity.EntityState.Modified;
                }
                try
                {
                    db.SaveChanges();
                    // The key is read after SaveChanges so that an ID assigned on insert is
                    // returned.
                    _Result.PrimeKeyValue = SaveModel.PriceListID;
                    _Result.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception e)
                {
                    _Result.ExecutionResult = eExecutionResult.Failure;
                    _Result.Exception = e;
                    // Entity Framework wraps the store error in an exception with this generic
                    // message, so the loop walks InnerException until it reaches the one with the
                    // real cause.
                    while (_Result.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.")
                    {
                        _Result.Exception = _Result.Exception.InnerException;
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// The context is disposed before the caller uses the entity, so the entity comes back
        /// detached, or null if no row has that key.
        /// </summary>
        public tblPriceList FindSaveModelByPrimeKey(Int64 ID)
        {
            using (dbBillerEntities db=new dbBillerEntities())
            {
                return db.tblPriceLists.Find(ID);
            }
        }

        public BeforeDeleteValidationResult ValidateBeforeDelete(Int64 DeleteID)
        {
            BeforeDeleteValidationResult _Result = new BeforeDeleteValidationResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // The count covers every row in the table, whatever the DeleteID, so deleting is
                // refused while one or no price list exists.
                if (db.tblPriceLists.Count() <= 1)
                {
                    _Result.ValidationMessage = "At least one pricelist should exists.";
                }
            }
            // The result is valid exactly when no message was set.
            _Result.IsValidForDelete = string.IsNullOrWhiteSpace(_Result.ValidationMessage);
            return _Result;
        }

        /// <summary>
        /// Runs the context-taking overload to queue the removal, then commits it here with its own
        /// SaveChanges.
        /// </summary>
        public SavingResult DeleteRecord(Int64 DeleteID)
        {
            SavingResult _Result = null;
                        
            using (dbBillerEntities db = new dbBillerEntities())
            {
                _Result= DeleteRecord(DeleteID, db);
                // The overload returns a ValidationError result for an ID of 0 or a missing row,
                // and the method returns it without saving.
                if (_Result.ExecutionResult == eExecutionResult.ValidationError)
                {
                    return _Result;
                }


                try
                {
                    db.SaveChanges();
                    _Result.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception e)
                {
                    _Result.ExecutionResult = eExecutionResult.Failure;
                    _Result.Exception = e;
                    while (_Result.Exception != null && _Result.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.")
                    {
                        _Result.Exception = _Result.Exception.InnerException;
                    }
                }
            }
            return _Result;
        }

        /// <summary>
        /// Works inside the caller's context, so the removal stays pending until that caller calls
        /// SaveChanges and can be committed together with other changes. An ID of 0 becomes a
        /// validation error without querying.
        /// </summary>
        public SavingResult DeleteRecord(Int64 DeleteID,dbBillerEntities db)
        {
            SavingResult _Result;
            tblPriceList RecordToDelete;
            _Result = null;
            if (DeleteID != 0)
            {
                RecordToDelete = (from r in db.tblPriceLists where r.PriceListID == DeleteID select r).FirstOrDefault();
                _Result = DeleteRecord(RecordToDelete, db);
            }
            else
            {
                _Result = new SavingResult();
                _Result.ValidationError = "No record selected to delete.";
                _Result.ExecutionResult = eExecutionResult.ValidationError;
            }
            return _Result;
        }

        public SavingResult DeleteRecord(tblPriceList RecordToDelete,dbBillerEntities db)
        {
            SavingResult _Result = new SavingResult();
            if (RecordToDelete == null)
            {
                _Result.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                _Result.ExecutionResult = eExecutionResult.ValidationError;               
                return _Result;
            }

            // Only marks the entity for deletion, and the returned result keeps its default
            // ExecutionResult until a caller saves.
            db.tblPriceLists.Remove(RecordToDelete);
            
            return _Result;
        }

        public IEnumerable<PriceListEditListModel> GetEditList()
        {
            IEnumerable<PriceListEditListModel> _Result;
            using (dbBillerEntities db=new dbBillerEntities())
            {
                  // ToList runs the query while the context is still open, and the rows are sorted
                  // by name for the edit list.
                  _Result=db.tblPriceLists.OrderBy(r=>r.PriceListName).Select(r=>new PriceListEditListModel{ 
                    PriceListID=r.PriceListID,
                    PriceListName=r.PriceListName,
                    PriceListShortName=r.PriceListShortName
                }).ToList();
            }
            return _Result;
        }

        public bool IsDuplicateRecord(string PriceListName, Int64 ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(PriceListName, ID, db);
            }
        }

        /// <summary>
        /// Excludes the given ID, so a new record passes 0 and every match counts. Editing ID 5 to
        /// "Retail" while ID 7 is already "Retail" returns true.
        /// </summary>
        public bool IsDuplicateRecord(string PriceListName, Int64 ID, dbBillerEntities db)
        {
            var _Result = db.tblPriceLists.FirstOrDefault(i => i.PriceListName == PriceListName && i.PriceListID != ID);
            if (_Result != null)
                return true;
            else
                return false;
        }

        public bool IsDuplicateShortName(string PriceListShortName, Int64 ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateShortName(PriceListShortName, ID, db);
            }
        }

        /// <summary>
        /// Same rule as the name check, applied to the short name, which SaveNewRecord does not
        /// check.
        /// </summary>
        public bool IsDuplicateShortName(string PriceListShortName, Int64 ID, dbBillerEntities db)
        {
            var _Result = db.tblPriceLists.FirstOrDefault(i => i.PriceListShortName == PriceListShortName && i.PriceListID != ID);
            if (_Result != null)
                return true;
            else
                return false;
        }
    }
}
