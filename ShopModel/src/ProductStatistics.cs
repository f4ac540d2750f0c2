/*
 * Name, price, cost, profit and count of one product, with no logic.
 */
namespace ShopModel
{
    public class ProductStatistics
    {
        public string Name { get; set; }
        public decimal Price { get; set; }
        public decimal Cost { get; set; }
        public decimal Profit { get; set; }
        public int Count { get; set; }
    }
}
