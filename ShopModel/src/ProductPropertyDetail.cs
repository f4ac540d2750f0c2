using System.Collections.Generic;

namespace ShopModel
{
    public class ProductPropertyDetail
    {
        public int PropertyID { get; set; }
        public string Name { get; set; }
        public PropertyType Type { get; set; }
        public string Unit { get; set; }
        /// <summary>Value of the property for a product (text or number).</summary>
        public string Value { get; set; }
        /// <summary>Dictionary values: the possible ones, or those a product has.</summary>
        public List<DictionaryValue> Values { get; set; }

        public ProductPropertyDetail()
        {
            // Values starts empty, never null.
            Values = new List<DictionaryValue>();
        }
    }
}
