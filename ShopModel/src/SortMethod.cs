/*
 * Four sort orders: PriceAscending is set to 1 and the rest follow as 2 to 4.
 */
namespace ShopModel
{
    public enum SortMethod
    {
        PriceAscending = 1,
        PriceDescending,
        NameAscending,
        NameDescending
    }
}
