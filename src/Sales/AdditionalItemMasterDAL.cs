/*
 * Stores, reads, deletes and lists the additional item master records of the logged-in company
 * through the Entity Framework context dbBillerEntities. Methods without a context argument open
 * and dispose their own, while the overloads that take db let a caller share one context and its
 * pending changes. Saving checks for a blank or duplicate name, then inserts when the ID is 0 and
 * otherwise attaches the model as modified. Deletion runs from the ID overload down to the entity
 * overload, which only marks the removal, and the outermost overload commits it with SaveChanges.
 */
using BillerLite.Model;
using BillerLite.Model.Sales;
using System;
using System.Collections.Generic;
using System.Linq;


namespace BillerLite.DAL.Sales
{
    public class AdditionalItemMasterDAL
    {
        /// <summary>
        /// Returns a SavingResult whose ExecutionResult is ValidationError, Success or Failed;
        /// database errors are caught and kept in Exception rather than thrown to the caller.
        /// </summary>
        public SavingResult SaveNewRecord(tblAdditionalItemMaster SaveModel)
        {
            SavingResult SResult = new SavingResult();

            using (dbBillerEntities db = new dbBillerEntities())
            {
                #region Validation
                if (SaveModel.ItemName == "")
                {
                    SResult.ValidationError = "Can not accept blank value. Please enter Additioanal Item Name.";
                    SResult.ExecutionResult = eExecutionResult.ValidationError;
                    return SResult;
                }
                // Passing the model's own ID excludes the record being edited, so saving record 5
                // under its current name passes, while a new record with ID 0 is compared against
                // every record of the company.
                if (IsDuplicateRecord(SaveModel.ItemName, SaveModel.AdditionaItemID, db))
                {
                    SResult.ValidationError = "Can not accept duplicate value. The Additioanal Item Name is already exists.";
                    SResult.ExecutionResult = eExecutionResult.ValidationError;
                    return SResult;
                } 
                #endregion


                if (SaveModel.AdditionaItemID == 0)
                {
                    // rcdt and CompanyID are set only for new records; on update they are written
                    // back from whatever the passed model already holds.
                    SaveModel.rcdt = DateTime.Now;
                    SaveModel.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                    db.tblAdditionalItemMasters.Add(SaveModel);
                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    db.tblAdditionalItemMasters.Attach(SaveModel);
                    // Setting the state to Modified makes SaveChanges update every mapped column
                    // of the row, not only the ones that changed.
                    db.Entry(SaveModel).State = System.Data.Entity.EntityState.Modified;
                }
                try
                {
                    db.SaveChanges();
                    SResult.PrimeKeyValue = SaveModel.AdditionaItemID;
                    SResult.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception e)
                {
                    SResult.ExecutionResult = eExecutionResult.Failed;
                    SResult.Exception = e;
                }
            }
            return SResult;
        }

        /// <summary>
        /// Returns null when no row has the ID; the entity comes from a context that is disposed on
        /// return, so it is no longer tracked.
        /// </summary>
        public tblAdditionalItemMaster FindSaveModelByPrimeKey(long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                tblAdditionalItemMaster SaveModel = db.tblAdditionalItemMasters.Find(ID);
                return SaveModel;
            }
        }

        /// <summary>
        /// A missing record passes this check; only a found record whose SystemRecord equals 1 is
        /// blocked.
        /// </summary>
        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            BeforeDeleteValidationResult RValidation = new BeforeDeleteValidationResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                tblAdditionalItemMaster SaveModel = db.tblAdditionalItemMasters.Find(DeleteID);
                if (SaveModel != null && SaveModel.SystemRecord == 1)
                {
                    RValidation.ValidationMessage = "Can not delete system record.";
                }
            }
            // Validity follows from the message alone, so a record is valid exactly when no
            // message was set.
            RValidation.IsValidForDelete = string.IsNullOrWhiteSpace(RValidation.ValidationMessage);

            return RValidation;
        }

        public SavingResult DeleteRecord(long DeleteID)
        {

            SavingResult SResult = null;

            using (dbBillerEntities db = new dbBillerEntities())
            {
                // The inner overloads always return a new result and never save, so the commit
                // happens only here.
                SResult = DeleteRecord(DeleteID, db);

                // A validation error returns before SaveChanges, so nothing pending in this
                // context is written.
                if (SResult.ExecutionResult == eExecutionResult.ValidationError)
                {
                    return SResult;
                }
                try
                {
                    db.SaveChanges();
                    SResult.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception e)
                {
                    SResult.ExecutionResult = eExecutionResult.Failed;
                    SResult.Exception = e;
                }
            }
            return SResult;
        }

        /// <summary>
        /// ID 0 is treated as no selection; otherwise the first row with the ID, or null, is handed
        /// to the entity overload. The removal stays pending in db until the caller saves.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID, dbBillerEntities db)
        {
            SavingResult SResult = null;
            if (DeleteID != 0)
            {
                tblAdditionalItemMaster RecordToDelete = db.tblAdditionalItemMasters.Where(r => r.AdditionaItemID == DeleteID).FirstOrDefault();
                SResult = DeleteRecord(RecordToDelete, db);
            }
            else
            {
                SResult = new SavingResult();
                SResult.ValidationError = "No record selected to delete.";
                SResult.ExecutionResult = eExecutionResult.ValidationError;
            }

            return SResult;

        }

        /// <summary>
        /// On success the result is returned with ExecutionResult left at its default; the
        /// context-owning overload sets Success only after committing.
        /// </summary>
        public SavingResult DeleteRecord(tblAdditionalItemMaster RecordToDelete, dbBillerEntities db)
        {
            SavingResult SResult = new SavingResult();

            if (RecordToDelete == null)
            {
                SResult.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                SResult.ExecutionResult = eExecutionResult.ValidationError;
                return SResult;
            }

            db.tblAdditionalItemMasters.Remove(RecordToDelete);

            return SResult;
        }


        public IEnumerable<AdditionalItemMasterEditListModel> GetEditList(eAdditionalItemType ItemType)
        {
            int ItemTypeID = (int)ItemType;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // ToList runs the query before the using block disposes the context; returning the
                // unexecuted query would fail when enumerated. Nature becomes "Less" only for the
                // Less value and "Add" for any other value.
                return db.tblAdditionalItemMasters.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID
                  && r.ItemType == ItemTypeID).OrderBy(r => r.ItemName).Select(r => new AdditionalItemMasterEditListModel
                  {
                      AdditionalItemID = r.AdditionaItemID,
                      ItemName = r.ItemName,
                      Nature = r.Nature == (int)eAdditionalItemNature.Less ? "Less" : "Add",
                      Perc = r.Perc

                  }).ToList();
            }
        }

        public bool IsDuplicateRecord(string ItemName, long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(ItemName, ID, db);

            }
        }

        /// <summary>
        /// Matches the exact name within the logged-in company, skipping the row whose ID was
        /// passed.
        /// </summary>
        public bool IsDuplicateRecord(string ItemName, long ID, dbBillerEntities db)
        {
            if (db.tblAdditionalItemMasters.Where(i => i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID
                       && i.ItemName == ItemName
                       && i.AdditionaItemID != ID
                       ).FirstOrDefault() != null)
                return true;
            else
                return false;
        }


        public IEnumerable<AdditionalItemMasterLookupModel> GetLookUpList(eAdditionalItemType ItemType)
        {
            int ItemTypeID = (int)ItemType;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // Same filter and ordering as GetEditList, projected to the lookup model and
                // materialised before the context closes.
                return db.tblAdditionalItemMasters.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID
                   && r.ItemType == ItemTypeID).OrderBy(r => r.ItemName).Select(r => new AdditionalItemMasterLookupModel
                    {
                        AdditionalItemID = r.AdditionaItemID,
                        AddnitionalItemName = r.ItemName,
                        Perc=r.Perc
                    }).ToList();
            }
        }
    }
}
