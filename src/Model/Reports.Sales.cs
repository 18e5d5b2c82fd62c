namespace BillerLite.Model.Reports.Sales
{
    /// <summary>
    /// One bar of the sale summary: a month ("MMM-yyyy") and its sales.
    /// </summary>
    public class SaleSummaryPrintModel
    {
        public string XAxisValue { get; set; }
        public decimal SaleAmt { get; set; }
    }
}
