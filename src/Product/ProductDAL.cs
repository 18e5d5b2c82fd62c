/*
 * Reads and writes products through a dbBillerEntities Entity Framework context. Saving and
 * deleting each have two levels: an overload that takes a context only validates and stages the
 * change, and the overload without one opens a context, calls it, and commits with SaveChanges,
 * turning exceptions into a SavingResult. Name, code, list and code-generation queries are limited
 * to CommonProperties.LoginInfo.LoggedInCompany.CompanyID, while barcode checks and lookups by
 * key, code or barcode are not. The finders read navigation properties before their short-lived
 * context is disposed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using BillerLite.Model.Product;
using BillerLite.Model;
using BillerLite.Model.Settings;

namespace BillerLite.DAL.Product
{
    public class ProductDAL
    {
        /// <summary>
        /// Runs checks in a fixed order (name, name duplicate, code, barcode, unit) and returns res
        /// at the first failure with ValidationError set. On success it only stages the insert or
        /// update and the rate rows on db, so the caller must call SaveChanges; ExecutionResult is
        /// not set on this path.
        /// </summary>
        public SavingResult SaveNewRecord(tblProduct SaveModel, dbBillerEntities db, SavingResult res, List<ProductRateEditModel> ProductRates)
        {
            #region Validations
            // Only an exactly empty name is rejected here; a null or all-space name passes on to
            // the duplicate check.
            if (SaveModel.ProductName == "")
            {
                res.ValidationError = "Can not accept blank value. Please enter Product Name.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            // Passing the record's own ProductID keeps an edited product from matching itself; a
            // new product has ID 0 and is checked against every row of the company.
            if (IsDuplicateRecord(SaveModel.ProductName, SaveModel.ProductID, db))
            {
                res.ValidationError = "Can not accept duplicate value. The Product Name is already exists.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            // A PCode of 0 asks for an automatic code. GeneratePCode opens its own context and
            // reads committed rows, so with a highest company code of 41 the product gets 42.
            if (SaveModel.PCode == 0)
            {
                SaveModel.PCode = GeneratePCode();
            }
            else
            {
                if (db.tblProducts.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID && r.PCode == SaveModel.PCode && r.ProductID != SaveModel.ProductID).Count() > 0)
                {
                    res.ValidationError = "Can not accept duplicate value. The Product Code is already exists.";
                    res.ExecutionResult = eExecutionResult.ValidationError;
                    return res;
                }
            }
            // A blank barcode is derived from the code, padded to ten digits: PCode 42 becomes
            // "0000000042". Codes longer than ten digits are printed in full.
            if (string.IsNullOrWhiteSpace(SaveModel.Barcode))
            {
                SaveModel.Barcode = SaveModel.PCode.ToString("000000000#");
            }
            else
            {
                // This uniqueness check spans every company, unlike the name and code checks.
                if (db.tblProducts.Where(r => r.Barcode == SaveModel.Barcode && r.ProductID != SaveModel.ProductID).Count() > 0)
                {
                    res.ValidationError = "Can not accept duplicate value. The Barcode is already exists.";
                    res.ExecutionResult = eExecutionResult.ValidationError;
                    return res;
                }
            }
            if (SaveModel.UnitID == 0)
            {
                res.ValidationError = "Unit is required.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            #endregion

            // ProductID 0 marks a new row; the creation time is stamped and the company is forced
            // to the logged-in one, whatever the model held.
            if (SaveModel.ProductID == 0) // New Data
            {
                SaveModel.rcdt = System.DateTime.Now;
                SaveModel.CompanyID = CommonProperties.LoginInfo.LoggedInCompany.CompanyID;
                db.tblProducts.Add(SaveModel);
            }
            else // Edited Data
            {
                // On edit the rates are replaced wholesale: every stored rate of the product is
                // removed and only ProductRates entries with a nonzero Rate or DiscountPerc are
                // added again. An entry with both values 0 therefore drops that price list's rate.
                // New rate rows copy rcdt, redt and CompanyID from the product as it stands.
                SaveModel.redt = System.DateTime.Now;
                // Because the entity is attached and marked Modified rather than loaded, every
                // column is written, so CompanyID and rcdt must already be filled in on SaveModel.
                db.tblProducts.Attach(SaveModel); // attach the basic Entity
                db.Entry(SaveModel).State = EntityState.Modified; // mark the entity as modified
                //Remove all existing Rates of the product.
                db.tblRates.RemoveRange(db.tblRates.Where(r => r.ProductID == SaveModel.ProductID));
            }
            // Rates will contains the saving information for Prices List
            if (ProductRates != null)
                db.tblRates.AddRange(ProductRates.Where(r => r.Rate != 0 || r.DiscountPerc != 0).Select(r => new tblRate() { PriceListID = r.PriceListID, Rate = r.Rate, DiscPerc = r.DiscountPerc, tblProduct = SaveModel, rcdt = SaveModel.rcdt, redt = SaveModel.redt, CompanyID = SaveModel.CompanyID }));

            // Nothing is written yet; the staged changes are committed only if the caller saves
            // the same context.
            return res;
        }
        /// <summary>
        /// Validation failure is detected by a non-blank ValidationError and returns before
        /// SaveChanges, so the staged work is dropped with the disposed context. After a successful
        /// commit, PrimeKeyValue holds the key the database gave a new product.
        /// </summary>
        public SavingResult SaveNewRecord(tblProduct SaveModel, List<ProductRateEditModel> ProductRates)
        {
            SavingResult res = new SavingResult();

            using (dbBillerEntities db = new dbBillerEntities())
            {
                res = SaveNewRecord(SaveModel, db, res, ProductRates);
                if (!string.IsNullOrWhiteSpace(res.ValidationError))
                    return res;

                try
                {
                    db.SaveChanges();
                    res.PrimeKeyValue = SaveModel.ProductID;
                    res.ExecutionResult = eExecutionResult.Success;
                }
                catch (System.Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Error;
                    res.Exception = ex;
                    // Walks down past Entity Framework's generic update wrapper so the stored
                    // exception carries the database's own message.
                    while (res.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.")
                    {
                        res.Exception = res.Exception.InnerException;
                    }
                }
            }
            return res;
        }

        /// <summary>
        /// Returns null when no row has this key. The lookup is not limited to the logged-in
        /// company.
        /// </summary>
        public tblProduct FindSaveModelByPrimeKey(Int64 ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                var res = db.tblProducts.Find(ID);
                return ConvertTotblProduct(res);
            }
        }

        /// <summary>
        /// Codes are unique only within a company, and this query has no company filter, so
        /// FirstOrDefault returns whichever matching row comes first, or null.
        /// </summary>
        public tblProduct FindSaveModelByPCode(Int64 PCode)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                var res = db.tblProducts.Where(r => r.PCode == PCode).FirstOrDefault();
                return ConvertTotblProduct(res);
            }
        }
        /// <summary>
        /// Barcodes are kept unique across all companies by the save check, so at most one saved
        /// row matches; null when none does.
        /// </summary>
        public tblProduct FindSaveModelByBarcode(string Barcode)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                var res = db.tblProducts.Where(r => r.Barcode == Barcode).FirstOrDefault();
                return ConvertTotblProduct(res);
            }
        }

        /// <summary>
        /// Reads the rates, additional item and unit while the caller's context is still open;
        /// where lazy loading is on, this is what fills them before disposal. The self-assignments
        /// exist only to trigger those reads.
        /// </summary>
        private tblProduct ConvertTotblProduct(tblProduct Product)
        {
            if (Product == null) return null;
            Product.tblRates = Product.tblRates.ToList();
            Product.tblAdditionalItemMaster = Product.tblAdditionalItemMaster;
            Product.tblUnit = Product.tblUnit;
            return Product;
        }

        /// <summary>
        /// No checks are made; the result reflects only the message on a newly created
        /// BeforeDeleteValidationResult.
        /// </summary>
        public BeforeDeleteValidationResult ValidateBeforeDelete(Int64 DeleteID)
        {
            BeforeDeleteValidationResult res = new BeforeDeleteValidationResult(); ;
            res.IsValidForDelete = string.IsNullOrWhiteSpace(res.ValidationMessage);
            return res;
        }

        /// <summary>
        /// Returns early on a validation error without saving; otherwise commits the removal, and
        /// any database failure is reported as Error with the exception kept.
        /// </summary>
        public SavingResult DeleteRecord(Int64 DeleteID)
        {
            SavingResult res = new SavingResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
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
                catch (System.Exception ex)
                {
                    res.ExecutionResult = eExecutionResult.Error;
                    res.Exception = ex;
                }
            }
            return res;
        }

        /// <summary>
        /// ID 0 is refused. Otherwise the row is loaded by key alone, without a company filter, and
        /// the entity overload reports a missing row.
        /// </summary>
        public SavingResult DeleteRecord(Int64 DeleteID, dbBillerEntities db)
        {
            SavingResult res = null;
            if (DeleteID != 0)
            {
                var FindData = db.tblProducts.Where(r => r.ProductID == DeleteID).FirstOrDefault();
                res = DeleteRecord(FindData, db);
            }
            else
            {
                res = new SavingResult();
                res.ValidationError = "No record selected to delete.";
                res.ExecutionResult = eExecutionResult.ValidationError;
            }
            return res;
        }

        /// <summary>
        /// Only marks the entity for removal; the caller's SaveChanges performs the delete.
        /// </summary>
        public SavingResult DeleteRecord(tblProduct RecordToDelete, dbBillerEntities db)
        {
            SavingResult res = new SavingResult();
            if (RecordToDelete == null)
            {
                res.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                res.ExecutionResult = eExecutionResult.ValidationError;
                return res;
            }
            db.tblProducts.Remove(RecordToDelete);
            return res;
        }

        /// <summary>
        /// Lists the logged-in company's products by name. ToList runs the query, including the
        /// unit-name join, before the context is disposed, so the returned list can be enumerated
        /// afterwards.
        /// </summary>
        public IEnumerable<ProductEditListModel> GetEditList()
        {
            IEnumerable<ProductEditListModel> outList;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                outList = (from r in db.tblProducts
                           where r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID
                           orderby r.ProductName
                           select new ProductEditListModel()
                           {
                               ProductID = r.ProductID,
                               PCode = r.PCode,
                               Barcode = r.Barcode,
                               ProductName = r.ProductName,
                               UnitName = r.tblUnit.UnitName,
                           }).ToList();
            }
            return outList;
        }

        public bool IsDuplicateRecord(string ProductName, Int64 ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(ProductName, ID, db);
            }
        }
        /// <summary>
        /// True when another product of the logged-in company has exactly this name; ID excludes
        /// the record being edited.
        /// </summary>
        public bool IsDuplicateRecord(string ProductName, Int64 ID, dbBillerEntities db)
        {
            var DuplicateRecord = db.tblProducts.Where(i => i.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID && i.ProductName == ProductName && i.ProductID != ID)
                                                .FirstOrDefault();
            return DuplicateRecord != null;
        }

        /// <summary>
        /// The nullable cast makes Max yield null for a company with no products, so the first code
        /// issued is 1.
        /// </summary>
        public Int64 GeneratePCode()
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                var LastCode = db.tblProducts.Where(r => r.CompanyID == CommonProperties.LoginInfo.LoggedInCompany.CompanyID).Max(r => (Int64?)r.PCode) ?? 0;
                return LastCode + 1;
            }
        }
    }
}
