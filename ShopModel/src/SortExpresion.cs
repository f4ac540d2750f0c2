/*
 * Sort keys numbered implicitly from CategoryName at 0 to Count at 14, so inserting or reordering
 * members shifts their numeric values.
 */
namespace ShopModel
{
    public enum SortExpresion
    {
        CategoryName,
        TotalAmount,
        TotalProfit,
        ProductCount,
        PaymentName,
        TransactionCount,
        ProducerName,
        ProducerPrice,
        ProducerProfit,
        ProducerCount,
        Name,
        Price,
        Cost,
        Profit,
        Count
    }
}
