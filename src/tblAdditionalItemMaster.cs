/*
 * Entity row of an additional item, kept per company. ItemType and Nature are stored as int codes,
 * which the DAL tests cast from eAdditionalItemType and eAdditionalItemNature.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblAdditionalItemMaster
    {
        public long AdditionaItemID { get; set; }
        public string ItemName { get; set; }
        public int ItemType { get; set; }
        public int Nature { get; set; }
        public decimal Perc { get; set; }
        public int SystemRecord { get; set; }
        public long CompanyID { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
    }
}
