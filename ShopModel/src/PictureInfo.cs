/*
 * A product picture with its folder and IsMain flag. Miniature is another PictureInfo, null unless
 * set.
 */
namespace ShopModel
{
    public class PictureInfo
    {
        public int PictureId { get; set; }
        public int ProductId { get; set; }
        public string Name { get; set; }
        public string Directory { get; set; }
        public bool IsMain { get; set; }
        public PictureInfo Miniature { get; set; }
    }
}
