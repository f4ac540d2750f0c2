/*
 * A VAT rate's ID, name and Value, as VatRatesDAO reads them.
 */
namespace ShopModel
{
    public class VatRate
    {
        public int VatRateID { get; set; }
        public string Name { get; set; }
        public decimal Value { get; set; }
    }
}
