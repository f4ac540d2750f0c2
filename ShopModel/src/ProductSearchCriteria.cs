using System.Collections.Generic;

namespace ShopModel
{
    public class ProductSearchCriteria
    {
        public string Name { get; set; }
        public int? CategoryID { get; set; }
        public int? ProducerID { get; set; }
        public decimal? PriceFrom { get; set; }
        public decimal? PriceTo { get; set; }
        /// <summary>Wanted property values: for a text or numeric property Value, for a dictionary the value IDs.</summary>
        public List<ProductPropertyDetail> Properties { get; set; }

        public ProductSearchCriteria()
        {
            // Properties starts empty, never null.
            Properties = new List<ProductPropertyDetail>();
        }
    }
}
