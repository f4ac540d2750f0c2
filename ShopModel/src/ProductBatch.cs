/*
 * Plain properties, with no logic, for a batch's product, delivery, counts, unit Cost, prices and
 * StatusID.
 */
using System;

namespace ShopModel
{
    /// <summary>Units of one product: in a delivery, in stock or in an order.</summary>
    public class ProductBatch
    {
        /// <summary>
        /// Each member matches a property name of this class; PriceBrutto and StatusID have no
        /// member.
        /// </summary>
        public enum SortExpresion
        {
            Available,
            CategoryName,
            Cost,
            Count,
            DeliveryDate,
            DeliveryId,
            PriceNetto,
            ProductId,
            ProductName
        }

        public int ProductId { get; set; }
        public string ProductName { get; set; }
        public string CategoryName { get; set; }
        public int DeliveryId { get; set; }
        public DateTime DeliveryDate { get; set; }
        public int Count { get; set; }
        public int Available { get; set; }
        public decimal Cost { get; set; }
        public decimal PriceNetto { get; set; }
        public decimal PriceBrutto { get; set; }
        public int StatusID { get; set; }
    }
}
