/*
 * An address kept with an order: name, street, city, country and phone. Country and CountryID are
 * separate fields and nothing here ties them.
 */
namespace ShopModel
{
    public class RealizationAddress
    {
        public int IDRealizationAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public int CountryID { get; set; }
        public string Phone { get; set; }
    }
}
