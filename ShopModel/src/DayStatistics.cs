/*
 * Transaction and product counts with amount and profit totals; it holds numbers only.
 */
namespace ShopModel
{
    public class DayStatistics
    {
        public int TransactionCount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalProfit { get; set; }
        public int ProductCount { get; set; }
    }
}
