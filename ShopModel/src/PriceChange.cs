/*
 * A product's new Price, with OldPrice and ChangeDate both nullable.
 */
using System;

namespace ShopModel
{
    public class PriceChange
    {
        public int ProductID { get; set; }
        public decimal? OldPrice { get; set; }
        public decimal Price { get; set; }
        public DateTime? ChangeDate { get; set; }
    }
}
