/*
 * Entity class with a single property, its long key SettingsL0ID.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblSettingsL0
    {
        public long SettingsL0ID { get; set; }
    }
}
