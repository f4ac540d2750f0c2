/*
 * A category node whose Children list the constructor makes empty, so subcategories can be added
 * at once; ParentID may be null.
 */
using System.Collections.Generic;

namespace ShopModel
{
    public class Category
    {
        public int IDcategory { get; set; }
        public int? ParentID { get; set; }
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public List<Category> Children { get; set; }

        public Category()
        {
            Children = new List<Category>();
        }
    }
}
