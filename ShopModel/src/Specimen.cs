namespace ShopModel
{
    /// <summary>One unit of a product in stock.</summary>
    public class Specimen
    {
        public int SpecimenID { get; set; }
        public int ProductID { get; set; }
        public int DeliveryID { get; set; }
        public decimal Cost { get; set; }
        public int? RealizationID { get; set; }
    }
}
