/*
 * A shipment method with three prices: country, EU and world.
 */
namespace ShopModel
{
    public class ShipmentType
    {
        public int ShipmentID { get; set; }
        public string Name { get; set; }
        public decimal CountryShipmentPrice { get; set; }
        public decimal EUShipmentPrice { get; set; }
        public decimal WorldShipmentPrice { get; set; }
    }
}
