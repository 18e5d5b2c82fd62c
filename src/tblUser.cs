/*
 * Entity class whose only property is its long key, UserID.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblUser
    {
        public long UserID { get; set; }
    }
}
