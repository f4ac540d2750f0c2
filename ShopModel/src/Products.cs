/*
 * A product with its prices, category, producer, VAT rate and flags, plus its properties,
 * pictures, documents and videos. The constructor makes all four lists empty, so callers can add
 * to them or loop over them at once. ProducerID may be null; CategoryID and VatRateID may not.
 */
using System.Collections.Generic;

namespace ShopModel
{
    public class Products
    {
        public int IDproduct { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal PriceNetto { get; set; }
        public decimal PriceBrutto { get; set; }
        public int CategoryID { get; set; }
        public int? ProducerID { get; set; }
        public int VatRateID { get; set; }
        public bool Visible { get; set; }
        public bool IsActive { get; set; }
        public bool Promoted { get; set; }
        /// <summary>Category of a price comparer's feed that the product is shown in.</summary>
        public string ComparerCategory { get; set; }
        public List<ProductPropertyDetail> PropertyList { get; set; }
        public List<PictureInfo> Pictures { get; set; }
        public List<DocumentInfo> Documents { get; set; }
        public List<VideoInfo> Videos { get; set; }

        public Products()
        {
            PropertyList = new List<ProductPropertyDetail>();
            Pictures = new List<PictureInfo>();
            Documents = new List<DocumentInfo>();
            Videos = new List<VideoInfo>();
        }
    }
}
