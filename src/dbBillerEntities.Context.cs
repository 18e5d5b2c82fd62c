/*
 * Entity Framework context for the billing database, built from the connection string entry named
 * dbBillerEntities. Each DbSet exposes one mapped table, such as tblPriceLists used by
 * PriceListDAL, which creates one context per operation and disposes it afterwards. Model building
 * is blocked, so the mapping has to come from an existing database-first model.
 */
namespace BillerLite.DAL
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class dbBillerEntities : DbContext
    {
        /// <summary>
        /// The "name=" form makes Entity Framework look up the connection string in the application
        /// configuration and fail if it is absent, instead of treating the text as a database name.
        /// </summary>
        public dbBillerEntities()
            : base("name=dbBillerEntities")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Throwing here stops Entity Framework from building the model by Code First
            // conventions, so the database-first model named in the connection string must be
            // used.
            throw new UnintentionalCodeFirstException();
        }
    
        public virtual DbSet<SQLITEADMIN_QUERIES> SQLITEADMIN_QUERIES { get; set; }
        public virtual DbSet<tblAdditionalItemMaster> tblAdditionalItemMasters { get; set; }
        public virtual DbSet<tblCity> tblCities { get; set; }
        public virtual DbSet<tblCompany> tblCompanies { get; set; }
        public virtual DbSet<tblCountry> tblCountries { get; set; }
        public virtual DbSet<tblCustomer> tblCustomers { get; set; }
        public virtual DbSet<tblFinPeriod> tblFinPeriods { get; set; }
        public virtual DbSet<tblInvoicePrintFormat> tblInvoicePrintFormats { get; set; }
        /// <summary>
        /// PriceListDAL reads, adds and removes price lists through this set.
        /// </summary>
        public virtual DbSet<tblPriceList> tblPriceLists { get; set; }
        public virtual DbSet<tblProduct> tblProducts { get; set; }
        public virtual DbSet<tblRate> tblRates { get; set; }
        public virtual DbSet<tblReceipt> tblReceipts { get; set; }
        public virtual DbSet<tblSaleAdditional> tblSaleAdditionals { get; set; }
        public virtual DbSet<tblSaleInvoicePrefix> tblSaleInvoicePrefixes { get; set; }
        public virtual DbSet<tblSaleProductDetail> tblSaleProductDetails { get; set; }
        public virtual DbSet<tblSettingsL0> tblSettingsL0 { get; set; }
        public virtual DbSet<tblState> tblStates { get; set; }
        public virtual DbSet<tblTransport> tblTransports { get; set; }
        public virtual DbSet<tblUnit> tblUnits { get; set; }
        public virtual DbSet<tblUser> tblUsers { get; set; }
        public virtual DbSet<tblSoftwareRegistration> tblSoftwareRegistrations { get; set; }
        public virtual DbSet<tblSettingsL1> tblSettingsL1 { get; set; }
        public virtual DbSet<tblSale> tblSales { get; set; }
    }
}
