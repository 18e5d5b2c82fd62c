/*
 * Reads and writes company records through the Entity Framework context dbBillerEntities,
 * reporting outcomes in SavingResult objects instead of throwing. Saving a new company also adds
 * its first financial period and, when asked, a copy of another company's tblSettingsL1 row, all
 * committed by one SaveChanges. Deleting a company passes each dependent row to its own DAL class
 * on a shared context, then removes the company row. The query methods each open and dispose their
 * own context; ConvertToDetailViewModel and the three-argument IsDuplicateRecord work on what the
 * caller hands them.
 */
using BillerLite.DAL.City;
using BillerLite.DAL.Customer;
using BillerLite.DAL.Product;
using BillerLite.DAL.Sales;
using BillerLite.Model;
using BillerLite.Model.Reports;
using BillerLite.Model.Settings;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.Validation;
using System.Linq;
using System.Linq.Expressions;


namespace BillerLite.DAL.Settings
{
    public class CompanyDAL
    {
        /// <summary>
        /// Inserts when CompanyID is 0 and updates otherwise. Validation failures return early with
        /// ExecutionResult set to Failure and nothing written. Errors from SaveChanges are caught
        /// and returned in the result, so callers must inspect ExecutionResult instead of relying
        /// on an exception.
        /// </summary>
        public BillerLite.Model.SavingResult SaveNewRecord(tblCompany SaveModel, long? CopySettingsFromCompanyID)
        {
            SavingResult SavingResult = new BillerLite.Model.SavingResult();

            using (dbBillerEntities db = new dbBillerEntities())
            {
                // Only an exact empty string is rejected here.
                if (SaveModel.CompanyName == "")
                {
                    SavingResult.ValidationError = "Can not accept blank value. Please enter Company Name.";
                    SavingResult.ExecutionResult = eExecutionResult.Failure;
                    return SavingResult;
                }
                // Runs on this method's context. The record's own CompanyID is excluded, so an
                // edit that keeps its current name is not reported as a duplicate.
                if (IsDuplicateRecord(SaveModel.CompanyName, SaveModel.CompanyID, db))
                {
                    SavingResult.ValidationError = "Can not accept duplicate value. The Company Name is already exists.";
                    SavingResult.ExecutionResult = eExecutionResult.Failure;
                    return SavingResult;
                }

                if (SaveModel.CompanyID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    db.tblCompanies.Add(SaveModel);
                    // The period is linked through the tblCompany navigation property rather than
                    // a CompanyID value, because the new company has no key until SaveChanges
                    // assigns one.
                    var FinYr = new tblFinPeriod();
                    // The period name is the start year followed by " - *", so a company started on
                    // 15 Aug 2015 gets a first period named "2015 - *" that begins on 15 Aug 2015.
                    // The time of day is dropped.
                    FinYr.FinPeriodName = SaveModel.BusinessStartedFrom.Date.Year.ToString() + " - *";
                    FinYr.FinPeriodFrom = SaveModel.BusinessStartedFrom.Date;
                    FinYr.tblCompany = SaveModel;
                    FinYr.rcdt = DateTime.Now;
                    db.tblFinPeriods.Add(FinYr);

                    if (CopySettingsFromCompanyID!=null && CopySettingsFromCompanyID.HasValue) 
                    {
                        // Takes the first tblSettingsL1 row of the source company; if that company
                        // has none, the new company is created without copied settings and no
                        // error is reported.
                        var SettingsCopyFrom = db.tblSettingsL1.FirstOrDefault(r => r.CompanyID == CopySettingsFromCompanyID);
                        if (SettingsCopyFrom != null)
                        {
                            tblSettingsL1 CopySettings = (tblSettingsL1)CommonFunctions.CloneObject(SettingsCopyFrom);
                            // Pointing the clone at the new company entity ties it to the company
                            // being inserted in this same SaveChanges.
                            CopySettings.tblCompany = SaveModel;
                            db.tblSettingsL1.Add(CopySettings);
                        }
                    }

                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    // Attaching and marking the entity Modified makes SaveChanges write every
                    // mapped column from SaveModel, so the caller must supply a fully populated
                    // entity, not just the changed fields.
                    db.tblCompanies.Attach(SaveModel);
                    db.Entry(SaveModel).State = EntityState.Modified;
                }
                try
                {
                    db.SaveChanges();
                    // Read after SaveChanges so that for an insert it holds the key the database
                    // just generated.
                    SavingResult.PrimeKeyValue = SaveModel.CompanyID;
                    SavingResult.ExecutionResult = eExecutionResult.Success;

                }
                catch (Exception ex)
                {
                    SavingResult.ExecutionResult = eExecutionResult.Exception;
                    SavingResult.Exception = ex;
                }
            }
            return SavingResult;
        }

        /// <summary>
        /// Returns null when no company has this key. The entity comes from a context that is
        /// disposed on return.
        /// </summary>
        public tblCompany FindSaveModelByPrimeKey(long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return db.tblCompanies.Find(ID);
            }
        }

        /// <summary>
        /// The only rule checked is that the company being deleted is not the one currently logged
        /// in. The result is valid exactly when no message was set.
        /// </summary>
        public BeforeDeleteValidationResult ValidateBeforeDelete(long DeleteID)
        {
            BeforeDeleteValidationResult vr = new BeforeDeleteValidationResult();
            if(DeleteID==CommonProperties.LoginInfo.LoggedInCompany.CompanyID)
            {
                vr.ValidationMessage = "Can not delete current logged in company. Please log in different company and try to delete.";
            }

            vr.IsValidForDelete = string.IsNullOrWhiteSpace(vr.ValidationMessage);
            return vr;
        }
        
        /// <summary>
        /// A DeleteID of 0 skips all work and returns the new SavingResult with none of its fields
        /// set. A missing company returns Failure. Otherwise, a failed child delete returns that
        /// child's result, and nothing is committed.
        /// </summary>
        public SavingResult DeleteRecord(long DeleteID)
        {
            SavingResult SavingResult = new SavingResult();
            using (dbBillerEntities db = new dbBillerEntities())
            {
                if (DeleteID != 0)
                {
                    var model = db.tblCompanies.FirstOrDefault(r => r.CompanyID == DeleteID);
                    if (model == null)
                    {
                        SavingResult.ValidationError = "Selected record not found. May be it has been deleted by another user over network.";
                        SavingResult.ExecutionResult = eExecutionResult.Failure;
                        return SavingResult;
                    }


                    // Dependent records are removed through each DAL using this same context; the
                    // first child that reports a failure stops the delete with its result. Nothing
                    // reaches the database until the single SaveChanges below, so all deletes
                    // commit or fail together.
                    SavingResult subSavingResult = new SavingResult();
                    // A child counts as failed if it set any validation message or reported
                    // Failure or Exception. Its result is returned as is, so the caller sees the
                    // child's message, not a company-level one.
                    bool ChildFailed(SavingResult result) => !string.IsNullOrWhiteSpace(result.ValidationError) || result.ExecutionResult == eExecutionResult.Exception || result.ExecutionResult == eExecutionResult.Failure;
                    FinPeriodDAL FinPeriodDAL = new FinPeriodDAL();
                    // Each list is loaded with ToList before its loop so the child DAL can remove
                    // rows from the context while the loop runs.
                    var FinPeriodList = db.tblFinPeriods.Where(r => r.CompanyID == DeleteID).ToList();
                    foreach (var item in FinPeriodList)
                    {
                        subSavingResult = FinPeriodDAL.DeleteRecord(item, db);
                        if (ChildFailed(subSavingResult))
                            return subSavingResult;
                    }

                    AdditionalItemMasterDAL AdditionalItemMasterDAL = new AdditionalItemMasterDAL();
                    var AdditionalItemMasterList = db.tblAdditionalItemMasters.Where(r => r.CompanyID== DeleteID).ToList();
                    foreach (var item in AdditionalItemMasterList)
                    {
                        subSavingResult = AdditionalItemMasterDAL.DeleteRecord(item, db);
                        if (ChildFailed(subSavingResult))
                            return subSavingResult;
                    }

                    SaleInvoicePrefixDAL SaleInvoicePrefixDAL = new SaleInvoicePrefixDAL();
                    var SaleInvoicePrefixList = db.tblSaleInvoicePrefixes.Where(r => r.CompanyID == DeleteID).ToList();
                    foreach (var item in SaleInvoicePrefixList)
                    {
                        subSavingResult = SaleInvoicePrefixDAL.DeleteRecord(item, db);
                        if (ChildFailed(subSavingResult))
                            return subSavingResult;
                    }


                    CustomerDAL CustomerDAL = new CustomerDAL();
                    var CustomerList = db.tblCustomers.Where(r => r.CompanyID == DeleteID).ToList();
                    foreach (var item in CustomerList)
                    {
                        subSavingResult = CustomerDAL.DeleteRecord(item, db);
                        if (ChildFailed(subSavingResult))
                            return subSavingResult;
                    }

                    ProductDAL ProductDAL = new ProductDAL();
                    var ProductList = db.tblProducts.Where(r => r.CompanyID == DeleteID).ToList();
                    foreach (var item in ProductList)
                    {
                        subSavingResult = ProductDAL.DeleteRecord(item, db);
                        if (ChildFailed(subSavingResult))
                            return subSavingResult;
                    }

                    PriceListDAL PriceListDAL = new PriceListDAL();
                    var PriceListList = db.tblPriceLists.Where(r => r.CompanyID == DeleteID).ToList();
                    foreach (var item in PriceListList)
                    {
                        subSavingResult = PriceListDAL.DeleteRecord(item, db);
                        if (ChildFailed(subSavingResult))
                            return subSavingResult;
                    }


                    // Removed last, after all dependents are marked for deletion, so the single
                    // SaveChanges carries the whole set.
                    db.tblCompanies.Remove(model);

                    try
                    {
                        db.SaveChanges();
                        SavingResult.ExecutionResult = eExecutionResult.Success;
                    }
                    catch (System.Exception ex)
                    {
                        SavingResult.ExecutionResult = eExecutionResult.Exception;
                        SavingResult.Exception = ex;
                        // Entity Framework wraps database errors in an exception with this generic
                        // message. The loop follows InnerException until the message differs,
                        // leaving the more specific error in Exception. If the chain ends,
                        // Exception becomes null.
                        while (SavingResult.Exception != null && SavingResult.Exception.Message == "An error occurred while updating the entries. See the inner exception for details.")
                        {
                            SavingResult.Exception = SavingResult.Exception.InnerException;
                        }
                        // The type check uses the original ex, not the unwrapped one, and matches
                        // only this exact type.
                        if (ex.GetType() == typeof(System.Data.Entity.Validation.DbEntityValidationException))
                        {
                            // Builds one line per failed property, with a blank line after each
                            // entity. For example, an entity with a single error on CompanyName
                            // produces the header, then "CompanyName = <message>" and an empty
                            // line. The same text then replaces Exception.
                            SavingResult.ValidationError = "dbEntity Validation Errors : \r\n\r\n";
                            var validationException = (System.Data.Entity.Validation.DbEntityValidationException)ex;
                            foreach (System.Data.Entity.Validation.DbEntityValidationResult item in validationException.EntityValidationErrors)
                            {
                                foreach (System.Data.Entity.Validation.DbValidationError item2 in item.ValidationErrors)
                                {
                                    SavingResult.ValidationError += item2.PropertyName + " = " + item2.ErrorMessage + "\r\n";
                                }
                                SavingResult.ValidationError += "\r\n";
                            }
                            SavingResult.Exception = new System.Exception(SavingResult.ValidationError);
                        }
                    }
                }
            }
            return SavingResult;
        }

        public List<CompanyEditListModel> GetEditList()
        {
            List<CompanyEditListModel> model;
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // The projection runs in the query, so only the ID and name columns are fetched,
                // sorted by company name.
                model = db.tblCompanies
                    .OrderBy(r => r.CompanyName)
                    .Select(r => new CompanyEditListModel
                    {
                        CompanyID = r.CompanyID,
                        CompanyName = r.CompanyName
                    }).ToList();
            }
            return model;
        }

        /// <summary>
        /// Returns null when no company has this ID. The conversion happens inside the using block
        /// because it reads the tblCity navigation property, which needs the context still open.
        /// </summary>
        public CompanyDetailViewModel GetCompanyDetail(long CompanyID)
        {
            CompanyDetailViewModel CompanyDetailViewModel = null;

            using (dbBillerEntities dbBillerEntities = new dbBillerEntities())
            {
                var tblCompany = dbBillerEntities.tblCompanies.FirstOrDefault(r1 => r1.CompanyID == CompanyID);
                if (tblCompany == null)
                {
                    return CompanyDetailViewModel;
                }
                return ConvertToDetailViewModel(tblCompany);
            }
        }
        public static CompanyDetailViewModel GetFirstCompany()
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                // No ordering is applied, so which company comes back is whatever row the database
                // returns first. Null means the table is empty.
                var tblCompany = db.tblCompanies.FirstOrDefault();
                if (tblCompany == null)
                {
                    return null;
                }
                return ConvertToDetailViewModel(tblCompany);
            }
        }

        /// <summary>
        /// Copies the scalar columns one for one and converts tblCompany.tblCity through CityDAL.
        /// The caller must pass an entity whose context is still usable so that tblCity can be
        /// reached.
        /// </summary>
        public static CompanyDetailViewModel ConvertToDetailViewModel(tblCompany tblCompany)
        {
            CompanyDetailViewModel CompanyDetailViewModel = new CompanyDetailViewModel
            {
                CompanyID = tblCompany.CompanyID,
                CompanyName = tblCompany.CompanyName,
                Address = tblCompany.Address,
                CityID = tblCompany.CityID,
                PIN = tblCompany.PIN,
                Phone1 = tblCompany.Phone1,
                MobileNo1 = tblCompany.MobileNo1,
                EMailID = tblCompany.EMailID,
                Website = tblCompany.Website,
                PAN = tblCompany.PAN,
                TIN = tblCompany.TIN,
                LicenseName = tblCompany.LicenseName,
                LicenseNo = tblCompany.LicenseNo,
                Jurisdiction = tblCompany.Jurisdiction,
                BusinessStartedFrom = tblCompany.BusinessStartedFrom,
                DirectorName = tblCompany.DirectorName,
                ServiceTaxNo = tblCompany.ServiceTaxNo,
                BankName = tblCompany.BankName,
                BankCity = tblCompany.BankCity,
                BankBranch = tblCompany.BankBranch,
                BankIFSC = tblCompany.BankIFSC,
                BankAccountNo = tblCompany.BankAccountNo,
                BankAccountName = tblCompany.BankAccountName,
                City = CityDAL.ConvertToDetailViewModel(tblCompany.tblCity)
            };
            return CompanyDetailViewModel;
        }


        /// <summary>
        /// Returns null when the company is not found. Otherwise it follows tblCity, then tblState,
        /// then tblCountry while the context is open, flattening the city, state and country names
        /// into the report model.
        /// </summary>
        public static CompanyDetailReportModel GetCompanyDetailReportModel(long CompanyID)
        {
            CompanyDetailReportModel CompanyDetailReportModel = null;

            using (dbBillerEntities dbBillerEntities = new dbBillerEntities())
            {
                var tblCompany = dbBillerEntities.tblCompanies.FirstOrDefault(r1 => r1.CompanyID == CompanyID);
                if (tblCompany == null)
                {
                    return CompanyDetailReportModel;
                }
                // StateNameShort falls back to the full state name only when StateShortName is
                // null; an empty short name is kept as is.
                CompanyDetailReportModel = new CompanyDetailReportModel
                {
                    CompanyID = tblCompany.CompanyID,
                    CompanyName = tblCompany.CompanyName,
                    Address = tblCompany.Address,
                    CityID = tblCompany.CityID,
                    PIN = tblCompany.PIN,
                    Phone1 = tblCompany.Phone1,
                    MobileNo1 = tblCompany.MobileNo1,
                    EMailID = tblCompany.EMailID,
                    Website = tblCompany.Website,
                    PAN = tblCompany.PAN,
                    TIN = tblCompany.TIN,
                    LicenseName = tblCompany.LicenseName,
                    LicenseNo = tblCompany.LicenseNo,
                    Jurisdiction = tblCompany.Jurisdiction,
                    BusinessStartedFrom = tblCompany.BusinessStartedFrom,
                    DirectorName = tblCompany.DirectorName,
                    ServiceTaxNo = tblCompany.ServiceTaxNo,
                    BankName = tblCompany.BankName,
                    BankCity = tblCompany.BankCity,
                    BankBranch = tblCompany.BankBranch,
                    BankIFSC = tblCompany.BankIFSC,
                    BankAccountNo = tblCompany.BankAccountNo,
                    BankAccountName = tblCompany.BankAccountName,
                    CityName = tblCompany.tblCity.CityName,
                    StateName = tblCompany.tblCity.tblState.StateName,
                    StateNameShort = tblCompany.tblCity.tblState.StateShortName ?? tblCompany.tblCity.tblState.StateName,
                    CountryName = tblCompany.tblCity.tblState.tblCountry.CountryName,
                };
            }
            return CompanyDetailReportModel;
        }


        /// <summary>
        /// Opens a context just for the check, for callers that hold none.
        /// </summary>
        public bool IsDuplicateRecord(string CompanyName, long ID)
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return IsDuplicateRecord(CompanyName, ID, db);
            }
        }
        /// <summary>
        /// True when any other company, meaning one whose CompanyID differs from ID, already uses
        /// this exact name. Passing ID 0 for a record not yet saved makes every existing company
        /// with that name count as a duplicate.
        /// </summary>
        public bool IsDuplicateRecord(string CompanyName, long ID, dbBillerEntities db)
        {
            var CurrentRecord = db.tblCompanies.FirstOrDefault(i => i.CompanyName == CompanyName && i.CompanyID != ID);
            if (CurrentRecord != null)
                return true;
            return false;
        }

        /// <summary>
        /// Counts all companies in the table, with no filter applied.
        /// </summary>
        public static int CompanyCount()
        {
            using (dbBillerEntities db = new dbBillerEntities())
            {
                return db.tblCompanies.Count();
            }
        }
    }
}
