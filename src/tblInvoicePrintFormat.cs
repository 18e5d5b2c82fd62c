/*
 * Stores a named invoice print layout as a raw byte array, keyed by InvoicePrintFormat, with no
 * related collections.
 */
namespace BillerLite.DAL
{
    using System;
    
    public class tblInvoicePrintFormat
    {
        public long InvoicePrintFormat { get; set; }
        public byte[] Report { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        public string FormatName { get; set; }
    }
}
