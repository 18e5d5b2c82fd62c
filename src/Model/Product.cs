/*
 * Row shapes for the price list, product and unit edit lists; a product row names its unit rather
 * than giving its key. ProductRateEditModel entries go beside a new product into
 * ProductDAL.SaveNewRecord, one per price list, matched by PriceListID.
 */
namespace BillerLite.Model.Product
{
    public class PriceListEditListModel
    {
        public long PriceListID { get; set; }
        public string PriceListName { get; set; }
        public string PriceListShortName { get; set; }
    }

    public class ProductEditListModel
    {
        public long ProductID { get; set; }
        public long PCode { get; set; }
        public string Barcode { get; set; }
        public string ProductName { get; set; }
        public string UnitName { get; set; }
    }

    public class UnitEditListModel
    {
        public long UnitID { get; set; }
        public string UnitName { get; set; }
    }

    /// <summary>
    /// The rate and discount of a product on one price list.
    /// </summary>
    public class ProductRateEditModel
    {
        public long PriceListID { get; set; }
        public decimal Rate { get; set; }
        public decimal DiscountPerc { get; set; }
    }
}
