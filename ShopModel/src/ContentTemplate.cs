/*
 * A named piece of content with its Url, held as properties only.
 */
namespace ShopModel
{
    public class ContentTemplate
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public string Url { get; set; }
    }
}
