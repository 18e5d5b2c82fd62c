/*
 * Handles software registration in two places: a remote admin service reached through
 * WebFunctions.CallBillerLiteAdminURL, and a local table whose first row is read as the saved
 * registration. Values are URL-encoded into query strings, and response bodies are read by
 * blocking on Result. AddRegistration registers with the server first and writes the local row
 * only when the server's SavingResult reports success.
 */
using BillerLite.Model;
using BillerLite.Model.AdminModel;
using System;
using System.Linq;
using System.Net.Http;

namespace BillerLite.DAL.Registration
{
    public class RegistrationDAL
    {
        /// <summary>
        /// Returns null when the service answers with a non-success status.
        /// </summary>
        public Model.Registration.SoftwareRegistrationViewModel GetRegistrationFromAdmin(string EmailID, string Password)
        {
            var Response = WebFunctions.CallBillerLiteAdminURL("/api/SoftwareRegistration/GetRegistration?EmailID=" + System.Web.HttpUtility.UrlEncode(EmailID)
                + "&password=" + System.Web.HttpUtility.UrlEncode(Password));
            Model.Registration.SoftwareRegistrationViewModel Result = null;
            if (Response.IsSuccessStatusCode)
            {
                Result = Response.Content.ReadAsAsync<Model.Registration.SoftwareRegistrationViewModel>().Result;
            }
            return Result;
        }

        /// <summary>
        /// Yields null when no registration row exists, because ConvertToViewModel passes null
        /// through.
        /// </summary>
        public Model.Registration.SoftwareRegistrationViewModel GetSavedRegistration()
        {
            return ConvertToViewModel(GetSavingObject()); ;
        }
        /// <summary>
        /// With no ordering, FirstOrDefault returns whichever row the database gives first, or null
        /// if the table is empty.
        /// </summary>
        public tblSoftwareRegistration GetSavingObject()
        {
            using (var db = new dbBillerEntities())
            {
                return db.tblSoftwareRegistrations.FirstOrDefault();
            }
        }

        /// <summary>
        /// Copies the descriptive fields and the registration number. The password is not copied
        /// into the view model.
        /// </summary>
        public Model.Registration.SoftwareRegistrationViewModel ConvertToViewModel(tblSoftwareRegistration RegInfo)
        {
            if (RegInfo == null) return null;

            return new Model.Registration.SoftwareRegistrationViewModel()
            {
                SoftwareRegistrationID = RegInfo.SoftwareRegistrationID,
                EMailID = RegInfo.EMailID,
                FullName = RegInfo.FullName,
                CompanyName = RegInfo.CompanyName,
                BusinessType = RegInfo.BusinessType,
                MobileNo = RegInfo.MobileNo,
                PhoneNo = RegInfo.PhoneNo,
                CityName = RegInfo.CityName,
                StateName = RegInfo.StateName,
                CountryName = RegInfo.CountryName,
                Address = RegInfo.Address,
                RegistrationNo = RegInfo.RegistrationNo,
            };
        }

        /// <summary>
        /// The server's reply decides the outcome. A non-success HTTP status becomes a validation
        /// error, and a server result other than Success is returned unchanged without touching the
        /// local table. On success, PrimeKeyValue is replaced with the local key once the row is
        /// saved.
        /// </summary>
        public SavingResult AddRegistration(tblSoftwareRegistration SaveModel, string Password)
        {
            var Response = WebFunctions.CallBillerLiteAdminURL("api/SoftwareRegistration/AddRegistration?SoftwareRegistrationID=" + SaveModel.SoftwareRegistrationID.ToString()
                + "&EMailID=" + Encode(SaveModel.EMailID) + "&Password=" + Encode(SaveModel.Password)
                + "&FullName=" + Encode(SaveModel.FullName) + "&CompanyName=" + Encode(SaveModel.CompanyName)
                + "&BusinessType=" + Encode(SaveModel.BusinessType) + "&MobileNo=" + Encode(SaveModel.MobileNo)
                + "&PhoneNo=" + Encode(SaveModel.PhoneNo) + "&CityName=" + Encode(SaveModel.CityName)
                + "&StateName=" + Encode(SaveModel.StateName) + "&CountryName=" + Encode(SaveModel.CountryName)
                + "&Address=" + Encode(SaveModel.Address) + "&RegistrationNo=" + Encode(SaveModel.RegistrationNo));

            SavingResult Result = null;
            if (!Response.IsSuccessStatusCode)
            {
                Result = new SavingResult();
                Result.ValidationError = "There is something wrong, server is not accepting the registration, please try again or contact your vendor.";
                Result.ExecutionResult = eExecutionResult.ValidationError;
                return Result;
            }

            Result = Response.Content.ReadAsAsync<SavingResult>().Result;

            if (Result.ExecutionResult != eExecutionResult.Success) return Result;

            using (var db = new dbBillerEntities())
            {
                // ID 0 adds a new local row with rcdt. Otherwise the given object is attached as
                // modified, so all its columns are written and redt is stamped.
                if (SaveModel.SoftwareRegistrationID == 0)
                {
                    SaveModel.rcdt = DateTime.Now;
                    db.tblSoftwareRegistrations.Add(SaveModel);
                }
                else
                {
                    SaveModel.redt = DateTime.Now;
                    db.tblSoftwareRegistrations.Attach(SaveModel);
                    db.Entry(SaveModel).State = System.Data.Entity.EntityState.Modified;
                }
                try
                {
                    db.SaveChanges();
                    Result.PrimeKeyValue = SaveModel.SoftwareRegistrationID;
                    Result.ExecutionResult = eExecutionResult.Success;
                }
                catch (Exception ex)
                {
                    Result.ExecutionResult = eExecutionResult.UnSuccess;
                    Result.Exception = ex;
                }
            }
            return Result;
        }

        /// <summary>
        /// Convert.ToString turns any value, including the numeric ID, into text before
        /// URL-encoding it for the query string.
        /// </summary>
        private static string Encode(object Value)
        {
            return System.Web.HttpUtility.UrlEncode(Convert.ToString(Value));
        }

        /// <summary>
        /// An unsuccessful response is treated as "not a duplicate" rather than raising an error.
        /// </summary>
        public bool IsDuplicateRecord(string EMailID, string RegistrationNo)
        {

            var Response = WebFunctions.CallBillerLiteAdminURL("api/SoftwareRegistration/IsDuplicateRecord?EMailID=" + System.Web.HttpUtility.UrlEncode(EMailID)
                                 + "&RegistrationNo=" + System.Web.HttpUtility.UrlEncode(RegistrationNo));

            if (!Response.IsSuccessStatusCode)
            {
                return false;
            }
            return Response.Content.ReadAsAsync<bool>().Result;
        }
    }
}
