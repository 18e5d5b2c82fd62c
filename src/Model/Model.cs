using System;
using System.Data.Entity.Core.Objects;
using System.Linq;
using BillerLite.Model.Settings;

namespace BillerLite.Model
{
    /// <summary>
    /// Outcome of a save or delete. The zero value means no status has been set.
    /// </summary>
    public enum eExecutionResult
    {
        Success = 1,
        ValidationError = 2,
        UnSuccess = 3,
        Error = 4,
        Failure = 5,
        Failed = 6,
        Exception = 7,
    }

    public class SavingResult
    {
        public string ValidationError { get; set; }
        public string MessageAfterSave { get; set; }
        public eExecutionResult ExecutionResult { get; set; }
        public long PrimeKeyValue { get; set; }
        public Exception Exception { get; set; }
    }

    public class BeforeDeleteValidationResult
    {
        public bool IsValidForDelete { get; set; }
        public string ValidationMessage { get; set; }
    }

    public static class CommonProperties
    {
        /// <summary>
        /// Set by the calling program at log-in; the DALs read the company, period and settings
        /// from here.
        /// </summary>
        public static class LoginInfo
        {
            public static CompanyDetailViewModel LoggedInCompany { get; set; }
            public static FinPeriodDetailModel LoggedInFinPeriod { get; set; }
            public static SoftwareSettingsModel SoftwareSettings { get; set; }
        }

        public class SoftwareSettingsModel
        {
            /// <summary>
            /// Blank, or the words Prefix, Date, Year, MonthYear that make an invoice number
            /// unique within its series.
            /// </summary>
            public string SaleInvoiceSeries { get; set; }
            public bool SaleInvoicePrefix { get; set; }
        }
    }

    public static class CommonFunctions
    {
        /// <summary>
        /// A new, untracked object of the entity's own type (not its proxy) with the scalar values
        /// copied; navigation properties are left unset.
        /// </summary>
        public static object CloneObject(object Source)
        {
            Type type = ObjectContext.GetObjectType(Source.GetType());
            object clone = Activator.CreateInstance(type);
            foreach (var prop in type.GetProperties().Where(p => p.CanWrite && (p.PropertyType.IsValueType || p.PropertyType == typeof(string) || p.PropertyType == typeof(byte[]))))
            {
                prop.SetValue(clone, prop.GetValue(Source));
            }
            return clone;
        }
    }
}
