/*
 * A country's ID and name, with the IsUE flag.
 */
namespace ShopModel
{
    public class CountryInfo
    {
        public int CountryID { get; set; }
        public string Name { get; set; }
        public bool IsUE { get; set; }
    }
}
