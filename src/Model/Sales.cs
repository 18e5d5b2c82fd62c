using System;

namespace BillerLite.Model.Sales
{
    /// <summary>
    /// The stored int code of an additional item's type.
    /// </summary>
    public enum eAdditionalItemType
    {
    }

    /// <summary>
    /// Whether an additional item is taken off or added to an invoice; a Nature other than Less
    /// adds.
    /// </summary>
    public enum eAdditionalItemNature
    {
        Less,
    }

    public class AdditionalItemMasterEditListModel
    {
        public long AdditionalItemID { get; set; }
        public string ItemName { get; set; }
        public string Nature { get; set; }
        public decimal Perc { get; set; }
    }

    public class AdditionalItemMasterLookupModel
    {
        public long AdditionalItemID { get; set; }
        public string AddnitionalItemName { get; set; }
        public decimal Perc { get; set; }
    }

    public class TransportEditListModel
    {
        public long TransportID { get; set; }
        public string TransportName { get; set; }
    }

    public class TransportLookUpListModel
    {
        public long TransportID { get; set; }
        public string TransportName { get; set; }
    }

    public class SaleInvoicePrefixEditListModel
    {
        public long SIPrefixID { get; set; }
        public string SIPrefixName { get; set; }
    }

    public class SaleInvoiceEditListModel
    {
        /// <summary>
        /// Stored in the byte column tblSale.MemoType; only taxable invoices move a customer's
        /// balance.
        /// </summary>
        public enum eMemoType : byte
        {
            TaxableInvoice = 1,
        }

        public long SaleID { get; set; }
        public eMemoType MemoTypeID { get; set; }
        public string MemoType { get; set; }
        public long InvoiceNo { get; set; }
        public DateTime InvoiceDate { get; set; }
        public long CustomerID { get; set; }
        public string CustomerName { get; set; }
        public decimal NetAmt { get; set; }
    }
}
