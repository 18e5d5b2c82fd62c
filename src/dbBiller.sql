-- Schema of the SQLite database behind dbBillerEntities (the storage model in Model.ssdl).
-- Foreign keys are checked at commit, so the deletes that a DAL stages in one save may go in any order;
-- a product's rates and a company's settings rows go with them.

CREATE TABLE tblCountry (
    CountryID INTEGER PRIMARY KEY AUTOINCREMENT,
    CountryName TEXT
);
CREATE TABLE tblState (
    StateID INTEGER PRIMARY KEY AUTOINCREMENT,
    StateName TEXT,
    StateShortName TEXT,
    CountryID INTEGER NOT NULL,
    FOREIGN KEY (CountryID) REFERENCES tblCountry (CountryID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblCity (
    CityID INTEGER PRIMARY KEY AUTOINCREMENT,
    CityName TEXT,
    StateID INTEGER,
    CountryID INTEGER NOT NULL,
    FOREIGN KEY (StateID) REFERENCES tblState (StateID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CountryID) REFERENCES tblCountry (CountryID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblCompany (
    CompanyID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyName TEXT,
    Address TEXT,
    CityID INTEGER NOT NULL,
    PIN TEXT,
    Phone1 TEXT,
    MobileNo1 TEXT,
    EMailID TEXT,
    Website TEXT,
    PAN TEXT,
    TIN TEXT,
    LicenseName TEXT,
    LicenseNo TEXT,
    Jurisdiction TEXT,
    BusinessStartedFrom DATETIME NOT NULL,
    DirectorName TEXT,
    ServiceTaxNo TEXT,
    BankName TEXT,
    BankCity TEXT,
    BankBranch TEXT,
    BankIFSC TEXT,
    BankAccountNo TEXT,
    BankAccountName TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FOREIGN KEY (CityID) REFERENCES tblCity (CityID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblFinPeriod (
    FinPeriodID INTEGER PRIMARY KEY AUTOINCREMENT,
    FinPeriodName TEXT,
    FinPeriodFrom DATETIME NOT NULL,
    FinPeriodTo DATETIME,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    CompanyID INTEGER NOT NULL,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblUnit (
    UnitID INTEGER PRIMARY KEY AUTOINCREMENT,
    UnitName TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME
);
CREATE TABLE tblAdditionalItemMaster (
    AdditionaItemID INTEGER PRIMARY KEY AUTOINCREMENT,
    ItemName TEXT,
    ItemType INT NOT NULL,
    Nature INT NOT NULL,
    Perc DECIMAL NOT NULL,
    SystemRecord INT NOT NULL,
    CompanyID INTEGER NOT NULL,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblPriceList (
    PriceListID INTEGER PRIMARY KEY AUTOINCREMENT,
    PriceListName TEXT,
    PriceListShortName TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    CompanyID INTEGER NOT NULL,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblCustomer (
    CustomerID INTEGER PRIMARY KEY AUTOINCREMENT,
    CustomerNo INTEGER NOT NULL,
    NameTitle TEXT,
    CustomerName TEXT,
    Address TEXT,
    CityID INTEGER NOT NULL,
    PostCode TEXT,
    MobileNo TEXT,
    PhoneNo TEXT,
    EMailID TEXT,
    Website TEXT,
    PAN TEXT,
    TIN TEXT,
    ServiceTaxNo TEXT,
    CreditLimit DECIMAL NOT NULL,
    CreditDays INTEGER NOT NULL,
    PriceListID INTEGER,
    rcdt DATETIME,
    redt DATETIME,
    CompanyID INTEGER NOT NULL,
    CustomerCompanyName TEXT,
    BalanceAmt DECIMAL NOT NULL,
    FOREIGN KEY (CityID) REFERENCES tblCity (CityID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (PriceListID) REFERENCES tblPriceList (PriceListID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblProduct (
    ProductID INTEGER PRIMARY KEY AUTOINCREMENT,
    PCode INTEGER NOT NULL,
    Barcode TEXT,
    ProductName TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    CompanyID INTEGER NOT NULL,
    ProdDescr TEXT,
    TaxID INTEGER,
    UnitID INTEGER NOT NULL,
    FOREIGN KEY (TaxID) REFERENCES tblAdditionalItemMaster (AdditionaItemID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (UnitID) REFERENCES tblUnit (UnitID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblRate (
    RateID INTEGER PRIMARY KEY AUTOINCREMENT,
    ProductID INTEGER NOT NULL,
    PriceListID INTEGER NOT NULL,
    Rate DECIMAL NOT NULL,
    DiscPerc DECIMAL NOT NULL,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    CompanyID INTEGER,
    FOREIGN KEY (PriceListID) REFERENCES tblPriceList (PriceListID) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (ProductID) REFERENCES tblProduct (ProductID) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblTransport (
    TransportID INTEGER PRIMARY KEY AUTOINCREMENT,
    TransportName TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME
);
CREATE TABLE tblSaleInvoicePrefix (
    SIPrefixID INTEGER PRIMARY KEY AUTOINCREMENT,
    PrefixName TEXT,
    CompanyID INTEGER NOT NULL,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblSale (
    SaleID INTEGER PRIMARY KEY AUTOINCREMENT,
    InvoiceNo INTEGER NOT NULL,
    InvoiceDate DATETIME NOT NULL,
    InvoicePrefixID INTEGER,
    CustomerID INTEGER NOT NULL,
    TransportID INTEGER,
    PriceListID INTEGER,
    MemoType TINYINT NOT NULL,
    NetAmt DECIMAL NOT NULL,
    CompanyID INTEGER NOT NULL,
    FinPeriodID INTEGER NOT NULL,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FOREIGN KEY (CustomerID) REFERENCES tblCustomer (CustomerID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (FinPeriodID) REFERENCES tblFinPeriod (FinPeriodID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (PriceListID) REFERENCES tblPriceList (PriceListID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (InvoicePrefixID) REFERENCES tblSaleInvoicePrefix (SIPrefixID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (TransportID) REFERENCES tblTransport (TransportID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblSaleProductDetail (
    SaleProductDetailID INTEGER PRIMARY KEY AUTOINCREMENT,
    SaleID INTEGER NOT NULL,
    ProductID INTEGER NOT NULL,
    CompanyID INTEGER NOT NULL,
    FinPeriodID INTEGER NOT NULL,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FOREIGN KEY (FinPeriodID) REFERENCES tblFinPeriod (FinPeriodID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (ProductID) REFERENCES tblProduct (ProductID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (SaleID) REFERENCES tblSale (SaleID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblSaleAdditional (
    SaleAdditionalID INTEGER PRIMARY KEY AUTOINCREMENT,
    SaleID INTEGER NOT NULL,
    AdditionaItemID INTEGER NOT NULL,
    CompanyID INTEGER NOT NULL,
    FinPeriodID INTEGER NOT NULL,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FOREIGN KEY (SaleID) REFERENCES tblSale (SaleID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (AdditionaItemID) REFERENCES tblAdditionalItemMaster (AdditionaItemID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (FinPeriodID) REFERENCES tblFinPeriod (FinPeriodID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblReceipt (
    ReceiptID INTEGER PRIMARY KEY AUTOINCREMENT,
    ReceiptDate DATETIME NOT NULL,
    ReceiptNo INTEGER NOT NULL,
    CustomerID INTEGER NOT NULL,
    PaymentType INT NOT NULL,
    Amount DECIMAL NOT NULL,
    Remarks TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    CompanyID INTEGER NOT NULL,
    FinPeriodID INTEGER NOT NULL,
    FOREIGN KEY (CustomerID) REFERENCES tblCustomer (CustomerID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (FinPeriodID) REFERENCES tblFinPeriod (FinPeriodID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblSettingsL0 (
    SettingsL0ID INTEGER PRIMARY KEY AUTOINCREMENT
);
CREATE TABLE tblSettingsL1 (
    SettingsL1ID INTEGER PRIMARY KEY AUTOINCREMENT,
    CompanyID INTEGER NOT NULL,
    CustomerID INTEGER,
    FOREIGN KEY (CustomerID) REFERENCES tblCustomer (CustomerID) DEFERRABLE INITIALLY DEFERRED,
    FOREIGN KEY (CompanyID) REFERENCES tblCompany (CompanyID) ON DELETE CASCADE DEFERRABLE INITIALLY DEFERRED
);
CREATE TABLE tblUser (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT
);
CREATE TABLE tblSoftwareRegistration (
    SoftwareRegistrationID INTEGER PRIMARY KEY AUTOINCREMENT,
    EMailID TEXT,
    Password TEXT,
    FullName TEXT,
    CompanyName TEXT,
    BusinessType TEXT,
    MobileNo TEXT,
    PhoneNo TEXT,
    CityName TEXT,
    StateName TEXT,
    CountryName TEXT,
    Address TEXT,
    RegistrationNo TEXT,
    rcdt DATETIME NOT NULL,
    redt DATETIME
);
CREATE TABLE tblInvoicePrintFormat (
    InvoicePrintFormat INTEGER PRIMARY KEY AUTOINCREMENT,
    Report BLOB,
    rcdt DATETIME NOT NULL,
    redt DATETIME,
    FormatName TEXT
);
CREATE TABLE SQLITEADMIN_QUERIES (
    ID INTEGER PRIMARY KEY AUTOINCREMENT
);

INSERT INTO tblCountry (CountryID, CountryName) VALUES (1, 'India');
INSERT INTO tblState (StateID, StateName, StateShortName, CountryID) VALUES
    (1, 'Maharashtra', 'MH', 1), (2, 'Gujarat', 'GJ', 1), (3, 'Delhi', 'DL', 1), (4, 'Karnataka', 'KA', 1);
INSERT INTO tblCity (CityID, CityName, StateID, CountryID) VALUES
    (1, 'Mumbai', 1, 1), (2, 'Pune', 1, 1), (3, 'Ahmedabad', 2, 1), (4, 'Surat', 2, 1), (5, 'New Delhi', 3, 1), (6, 'Bengaluru', 4, 1);
