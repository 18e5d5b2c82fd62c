/*
 * Entity row of a unit; Program reads a unit's key back by its name.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblUnit
    {
        public long UnitID { get; set; }
        public string UnitName { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    }
}
