/*
 * A producer with its product count. The constructor starts Categories empty, so it is never null
 * on a new instance.
 */
using System.Collections.Generic;

namespace ShopModel
{
    public class Producer
    {
        public int IDproducer { get; set; }
        public string Name { get; set; }
        public int ProductsCount { get; set; }
        public List<Category> Categories { get; set; }

        public Producer()
        {
            Categories = new List<Category>();
        }
    }
}
