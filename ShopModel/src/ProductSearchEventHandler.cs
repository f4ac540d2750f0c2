/*
 * Delegate signature for handlers that take one ProductSearchCriteria and return nothing.
 */
namespace ShopModel
{
    public delegate void ProductSearchEventHandler(ProductSearchCriteria criteria);
}
