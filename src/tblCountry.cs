/*
 * Entity row of a country: only its key and name.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblCountry
    {
        public long CountryID { get; set; }
        public string CountryName { get; set; }
    }
}
