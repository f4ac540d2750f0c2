namespace ShopModel
{
    /// <summary>Category of a price comparer (Ceneo, Nokaut, Radar) matched to a shop category.</summary>
    public class Comparer
    {
        public int CategoryID { get; set; }
        public string ComparerCategory { get; set; }
    }
}
