/*
 * Entity class whose only property is a long ID.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class SQLITEADMIN_QUERIES
    {
        public long ID { get; set; }
    }
}
