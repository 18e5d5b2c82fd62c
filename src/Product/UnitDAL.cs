/*
 * Reads and writes units, each public method opening and disposing its own dbBillerEntities
 * context. Saving validates, then adds or attaches the unit and commits in the same call,
 * reporting the outcome in a SavingResult. Deleting looks the unit up by key, removes it and
 * commits. No unit query here filters by company, and saved units get no CompanyID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using BillerLite.Model.Product;
using BillerLite.Model;


namespace BillerLite.DAL.Product
{
    public class UnitDAL
    {
        /// <summary>
        /// Runs the blank-name and duplicate-name checks, returning at the first failure. It then
        /// inserts or updates and commits at once, setting Success or Error on res.
        /// </summary>
        public SavingResult SaveNewRecord(tblUnit SaveModel)
        {
            SavingResult res = new SavingResult();

            using (dbBillerEntities db = new dbBillerEntities())
            {
                #region Validations
                // Only an exactly empty name is rejected; null or all-space names go on to the
                // duplicate check.
                if (SaveModel.UnitName == "")
                {
                    res.ValidationError = "Can not accept blank value. Please enter Unit Name.";
                    res.ExecutionResult = eExecutionResult.ValidationError;
                    return res;
                }
                // Excluding the unit's own ID lets an edited unit keep its name.
                if (IsDuplicateRecord(SaveModel.UnitName, SaveModel.UnitID, db))
                {
                    res.ValidationError = "Can not accept duplicate value. The Unit Name is already exists.";
                    res.ExecutionResult = eExecutionResult.ValidationError;
                    return res;
                }
                #endregion

                if (SaveModel.UnitID == 0) // New Data
                {
                    SaveModel.rcdt = System.DateTime.Now;
                    db.tblUnits.Add(SaveModel);
                }
                else // Edited Data
                {
                    // Attaching and marking the entity Modified writes every column from
                    // SaveModel, so rcdt must already hold the original creation time.
                    SaveModel.redt = System.DateTime.Now;
                    db.tblUnits.Attach(SaveModel); // attach the basic Entity
                    db.Entry(SaveModel).State = EntityState.Modified; // mark the entity as modified
                }

                    try
                    {
                        db.SaveChanges();
                        // For a new unit, UnitID holds the key the database assigned once
                        // SaveChanges returns.
                        res.PrimeKeyValue = SaveModel.UnitID;
                        res.ExecutionResult = eExecutionResult.Success;
                    }
                    catch (System.Exception ex)
                    {
                        res.ExecutionResult = eExecutionResult.Error;
                        res.Exception = ex;
                    }
            }
            return res;
        }

        /// <summary>
        /// Returns null when no unit has this key; the returned entity outlives the disposed
        /// context.
        /// </summary>
        public tblUnit FindSaveModelByPrimeKey(Int64 ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return db.tblUnits.Find(ID);
            }
        }

        public BeforeDeleteValidationResult ValidateBeforeDelete(Int64 DeleteID)
        {
            // No usage checks are made before a unit is deleted; the message stays empty.
            BeforeDeleteValidationResult res = new BeforeDeleteValidationResult();
            res.IsValidForDelete = string.IsNullOrWhiteSpace(res.ValidationMessage);
            return res;
        }

        /// <summary>
        /// With DeleteID 0 nothing is looked up and res comes back without ValidationError or an
        /// ExecutionResult being set. A missing row gives a validation error, and a failure while
        /// committing gives Error with the exception kept.
        /// </summary>
        public SavingResult DeleteRecord(Int64 DeleteID)
        {
            SavingResult res = new SavingResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                if (DeleteID != 0)
                {
                    var FindData = db.tblUnits.Where(r => r.UnitID == DeleteID).FirstOrDefault();
                    if (FindData == null)
                    {
                        res.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                        res.ExecutionResult = eExecutionResult.ValidationError;
                        return res;
                    }

                    db.tblUnits.Remove(FindData);
                    try
                    {
                        db.SaveChanges();
                        res.ExecutionResult = eExecutionResult.Success;
                    }
                    catch (System.Exception ex)
                    {
                        res.ExecutionResult = eExecutionResult.Error;
                        res.Exception = ex;
                    }

                }
            }
            return res;
        }

        public IEnumerable<UnitEditListModel> GetEditList()
        {
            IEnumerable<UnitEditListModel> outList;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // Lists every unit by name; ToList runs the query before the context is disposed.
                outList = (from r in db.tblUnits
                               orderby r.UnitName
                               select new UnitEditListModel()
                               {
                                   UnitID = r.UnitID,
                                   UnitName = r.UnitName,
                               }).ToList();
            }
            return outList;
        }

        public bool IsDuplicateRecord(string UnitName, Int64 ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(UnitName, ID, db);
            }
        }
        /// <summary>
        /// True when another unit has exactly this name; ID excludes the unit being edited.
        /// </summary>
        public bool IsDuplicateRecord(string UnitName, Int64 ID, dbBillerEntities db)
        {
            var DuplicateRecord = db.tblUnits.Where(i => i.UnitName == UnitName && i.UnitID != ID)
                                                .FirstOrDefault();
            return DuplicateRecord != null;
        }

    }
}
