/*
 * Price, profit and count totals for one producer name, as plain properties.
 */
namespace ShopModel
{
    public class ProducerStatistics
    {
        public string ProducerName { get; set; }
        public decimal ProducerPrice { get; set; }
        public decimal ProducerProfit { get; set; }
        public int ProducerCount { get; set; }
    }
}
