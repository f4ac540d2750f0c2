/*
 * A file attached to a product: its ID, product, file name, description and directory.
 */
namespace ShopModel
{
    public class DocumentInfo
    {
        public int DocumentID { get; set; }
        public int ProductID { get; set; }
        public string FileName { get; set; }
        public string Description { get; set; }
        public string Directory { get; set; }
    }
}
