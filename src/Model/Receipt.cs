using System;

namespace BillerLite.Model.Receipt
{
    /// <summary>
    /// The stored int code of a receipt's payment type.
    /// </summary>
    public enum eReceiptPaymentType
    {
    }

    public class ReceiptEditListModel
    {
        public long ReceiptID { get; set; }
        public long ReceiptNo { get; set; }
        public DateTime ReceiptDate { get; set; }
        public string CustomerName { get; set; }
        public eReceiptPaymentType ReceiptPaymentType { get; set; }
        public decimal Amount { get; set; }
    }
}
