using System;

using System.Collections.Generic;

namespace ShopModel
{
    public class Delivery
    {
        public int DeliveryId { get; set; }
        public DateTime Date { get; set; }
        public string Supplier { get; set; }
        public string Info { get; set; }
        public bool IsReturn { get; set; }
        /// <summary>The products of the delivery: ProductId, Count and the unit Cost of each.</summary>
        public List<ProductBatch> Products { get; set; }

        public Delivery()
        {
            // Products starts empty, never null.
            Products = new List<ProductBatch>();
        }
    }
}
