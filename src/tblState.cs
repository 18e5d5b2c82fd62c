/*
 * Entity row of a state, with a short name beside its full name and a required country.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblState
    {
        public long StateID { get; set; }
        public string StateName { get; set; }
        public string StateShortName { get; set; }
        public long CountryID { get; set; }
    
        public virtual tblCountry tblCountry { get; set; }
    }
}
