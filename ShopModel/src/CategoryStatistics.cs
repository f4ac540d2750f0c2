/*
 * Amount, profit and product count totals for one category name, with no logic.
 */
namespace ShopModel
{
    public class CategoryStatistics
    {
        public string CategoryName { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalProfit { get; set; }
        public int ProductCount { get; set; }
    }
}
