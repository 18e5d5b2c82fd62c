/*
 * Describes a product with its codes, name, description, unit and optional tax. It holds reference
 * properties for its company, unit and tblAdditionalItemMaster, plus collections of its
 * per-price-list rates and sale detail lines, both created empty in the constructor.
 */
namespace BillerLite.DAL
{
    using System;
    using System.Collections.Generic;
    
    public class tblProduct
    {
        public tblProduct()
        {
            this.tblRates = new HashSet<tblRate>();
            this.tblSaleProductDetails = new HashSet<tblSaleProductDetail>();
        }
    
        public long ProductID { get; set; }
        public long PCode { get; set; }
        public string Barcode { get; set; }
        public string ProductName { get; set; }
        public System.DateTime rcdt { get; set; }
        public Nullable<System.DateTime> redt { get; set; }
        public long CompanyID { get; set; }
        public string ProdDescr { get; set; }
        /// <summary>
        /// Nullable, so a product may carry no tax entry. UnitID is a plain long and always has a
        /// value.
        /// </summary>
        public Nullable<long> TaxID { get; set; }
        public long UnitID { get; set; }
    
        public virtual tblAdditionalItemMaster tblAdditionalItemMaster { get; set; }
        public virtual tblCompany tblCompany { get; set; }
        public virtual tblUnit tblUnit { get; set; }
        public virtual ICollection<tblRate> tblRates { get; set; }
        public virtual ICollection<tblSaleProductDetail> tblSaleProductDetails { get; set; }
    }
}
