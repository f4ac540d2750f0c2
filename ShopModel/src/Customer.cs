/*
 * Plain holder of a customer's personal and company details, language, newsletter choice and an
 * order's address. It has no logic, so nothing keeps Country in step with CountryID, or the
 * company fields in step with IsCompany and SameAddress.
 */
namespace ShopModel
{
    public class Customer
    {
        public int IDCustomer { get; set; }
        public string FirstName { get; set; }
        public string Surname { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string ZipCode { get; set; }
        public string Country { get; set; }
        public int CountryID { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        /// <summary>
        /// Nullable, so a customer may have no language set.
        /// </summary>
        public int? PreferedLanguageID { get; set; }
        public bool IsCompany { get; set; }
        public bool SameAddress { get; set; }
        public string CompanyName { get; set; }
        public string CompanyNIP { get; set; }
        public string CompanyStreet { get; set; }
        public string CompanyCity { get; set; }
        public string CompanyZipCode { get; set; }
        public bool NewsSubscription { get; set; }
        public int RealizationID { get; set; }
        public RealizationAddress RealizationAddress { get; set; }
    }
}
