/*
 * Entity row of a city. StateID is nullable, so a city may have no state, while CountryID is
 * required.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblCity
    {
        public long CityID { get; set; }
        public string CityName { get; set; }
        public Nullable<long> StateID { get; set; }
        public long CountryID { get; set; }
    
        public virtual tblState tblState { get; set; }
        public virtual tblCountry tblCountry { get; set; }
    }
}
