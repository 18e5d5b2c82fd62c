/*
 * Builds monthly sales totals by summing NetAmt per InvoiceDate in the database, then merging
 * those rows in memory into month labels.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BillerLite.Model;
using BillerLite.Model.Reports.Sales;

namespace BillerLite.DAL.Reports.Sales
{
    public class SaleSummaryPrintDAL
    {
        public List<SaleSummaryPrintModel> GenerateReportData(DateTime? DateFrom, DateTime? DateTo, long? CustomerID)
        {
            // The context is disposed when this block ends, so both queries are materialised with
            // ToList inside it.
            using (dbBillerEntities context = new dbBillerEntities())
            {

                // Null filters are skipped, so all nulls return every sale; one row per distinct
                // InvoiceDate, including its time part, in date order.
                var data = (from r in context.tblSales
                            where (DateFrom == null || r.InvoiceDate >= DateFrom) &&
                            (DateTo == null || r.InvoiceDate <= DateTo) &&
                            (CustomerID == null || r.CustomerID == CustomerID)
                            group r by r.InvoiceDate into gr
                            orderby gr.Key
                            select new
                            {
                                InvoiceDate = gr.Key,
                                SaleAmt = gr.Sum(grr => grr.NetAmt),
                            }).ToList();

                // Done after ToList, since the formatted ToString is evaluated in memory; GroupBy
                // keeps first-seen order, so months stay sorted, and sales on the 5th and 20th of
                // one month merge into one row whose month name follows the current culture.
                return data.GroupBy(r => r.InvoiceDate.ToString("MMM-yyyy")).Select(gr => new SaleSummaryPrintModel() { XAxisValue = gr.Key, SaleAmt = gr.Sum(grr => grr.SaleAmt) }).ToList();

            }
        }
    }
}
