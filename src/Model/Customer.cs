/*
 * Two flat row shapes for customers. The edit row gives city, state and country as text, beside
 * the phone numbers, PAN and TIN. The lookup row is shorter: it drops state, country, phone and
 * PAN, and keeps the city's key with its name. Program finds a customer's ID by name through
 * GetLookUpList.
 */
namespace BillerLite.Model.Customer
{
    public class CustomerEditListModel
    {
        public long CustomerID { get; set; }
        public long CustomerNo { get; set; }
        public string CustomerNameTitle { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string MobileNo { get; set; }
        public string PhoneNo { get; set; }
        public string EMailID { get; set; }
        public string PAN { get; set; }
        public string TIN { get; set; }
    }

    public class CustomerLookUpListModel
    {
        public long CustomerID { get; set; }
        public long CustomerNo { get; set; }
        public string CustomerNameTitle { get; set; }
        public string CustomerName { get; set; }
        public string CompanyName { get; set; }
        public long CityID { get; set; }
        public string City { get; set; }
        public string MobileNo { get; set; }
        public string EMailID { get; set; }
        public string TIN { get; set; }
    }
}
