/*
 * Holds one basket line: a product with its name, PriceBrutto, count and VAT rate value. The only
 * constructor needs all five values.
 */
namespace ShopModel
{
    public class BasketItem
    {
        public int ProductId { get; set; }
        public string Name { get; set; }
        public decimal PriceBrutto { get; set; }
        public int Count { get; set; }
        public decimal VatRateValue { get; set; }

        public BasketItem(int productId, string name, decimal priceBrutto, int count, decimal vatRateValue)
        {
            ProductId = productId;
            Name = name;
            PriceBrutto = priceBrutto;
            Count = count;
            VatRateValue = vatRateValue;
        }
    }
}
