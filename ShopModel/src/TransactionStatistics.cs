/*
 * Transaction count, amount and profit totals for one payment name.
 */
namespace ShopModel
{
    public class TransactionStatistics
    {
        public string PaymentName { get; set; }
        public int TransactionCount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalProfit { get; set; }
    }
}
