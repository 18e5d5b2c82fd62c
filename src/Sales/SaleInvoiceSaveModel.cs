/*
 * Carries what is needed to save one sale invoice: the tblSale header, its product detail rows,
 * its additional rows, customer fields for entering a customer with the sale, and a list of
 * dynamic product rows. It has no logic of its own; every member is a plain get/set over a backing
 * field, so the lists stay null until a caller assigns them.
 */
using BillerLite.Model;
using BillerLite.Model.Sales;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq.Expressions;

namespace BillerLite.DAL.Sales
{
    public class SaleInvoiceSaveModel
    {

        /// <summary>
        /// Header entity of the invoice; the Products and SaleAdditionals lists hold its child
        /// rows.
        /// </summary>
        tblSale _Sale;
        public tblSale Sale
        {
            get { return _Sale; }
            set { _Sale = value; }
        }
        List<tblSaleProductDetail> _Products;
        public List<tblSaleProductDetail> Products
        {
            get { return _Products; }
            set { _Products = value; }
        }
        /// <summary>
        /// Child rows of type tblSaleAdditional for this sale; null until assigned.
        /// </summary>
        List<tblSaleAdditional> _SaleAdditionals;
        public List<tblSaleAdditional> SaleAdditionals
        {
            get { return _SaleAdditionals; }
            set { _SaleAdditionals = value; }
        }


        //Data used for customer entry
        string _PrefixName;
        public string PrefixName
        {
            get { return _PrefixName; }
            set { _PrefixName = value; }
        }
        string _CustomerName;
        public string CustomerName
        {
            get { return _CustomerName; }
            set { _CustomerName = value; }
        }
        string _CompanyName;
        public string CompanyName
        {
            get { return _CompanyName; }
            set { _CompanyName = value; }
        }
        /// <summary>
        /// Starts at 0 rather than null, so an unset city reads as 0.
        /// </summary>
        long _CityID=0;
        public long CityID
        {
            get { return _CityID; }
            set { _CityID = value; }
        }
        string _MobileNo;
        public string MobileNo
        {
            get { return _MobileNo; }
            set { _MobileNo = value; }
        }

        string _TIN;
        public string TIN
        {
            get { return _TIN; }
            set { _TIN = value; }
        }
        /// <summary>
        /// Nullable, so a sale can carry no price list at all.
        /// </summary>
        long? _PriceListID;
        public long? PriceListID
        {
            get { return _PriceListID; }
            set { _PriceListID = value; }
        }
        string _TransportName;
        public string TransportName
        {
            get { return _TransportName; }
            set { _TransportName = value; }
        }

        /// <summary>
        /// Rows kept alongside Products; each may point to its detail entity through
        /// ProductDetailRecord.
        /// </summary>
        List<DynamicProductDetails> _DynamicProducts;
        public List<DynamicProductDetails> DynamicProducts
        {
            get { return _DynamicProducts; }
            set { _DynamicProducts = value; }
        }

        /// <summary>
        /// One product line as entered, holding code, barcode, name, rate, unit, tax and discount
        /// next to the detail entity it maps to.
        /// </summary>
        public class DynamicProductDetails
        {
            int _SNo;
            public int SNo
            {
                get { return _SNo; }
                set { _SNo = value; }
            }
            long _ProductCode;
            public long ProductCode
            {
                get { return _ProductCode; }
                set { _ProductCode = value; }
            }
            string _Barcode;
            public string Barcode
            {
                get { return _Barcode; }
                set { _Barcode = value; }
            }
            string _ProductName;
            public string ProductName
            {
                get { return _ProductName; }
                set { _ProductName = value; }
            }
            string _Description;
            public string Description
            {
                get { return _Description; }
                set { _Description = value; }
            }
            decimal _Rate;
            public decimal Rate
            {
                get { return _Rate; }
                set { _Rate = value; }
            }
            long _UnitID;
            public long UnitID
            {
                get { return _UnitID; }
                set { _UnitID = value; }
            }
            /// <summary>
            /// Nullable so a line can have no tax; UnitID, by contrast, is a plain long that
            /// defaults to 0.
            /// </summary>
            long? _TaxID;
            public long? TaxID
            {
                get { return _TaxID; }
                set { _TaxID = value; }
            }
            /// <summary>
            /// Holds a percentage as a decimal; no range is enforced here.
            /// </summary>
            decimal _DiscountPerc;
            public decimal DiscountPerc
            {
                get { return _DiscountPerc; }
                set { _DiscountPerc = value; }
            }
            /// <summary>
            /// Link from the entered line to its tblSaleProductDetail entity; null until assigned.
            /// </summary>
            tblSaleProductDetail _ProductDetailRecord;
            public tblSaleProductDetail ProductDetailRecord
            {
                get { return _ProductDetailRecord; }
                set { _ProductDetailRecord = value; }
            }
        }
    }
}
