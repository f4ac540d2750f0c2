/*
 * Four item states fixed at 1 to 4; a default value of 0 matches none of them.
 */
namespace ShopModel
{
    public enum OrderedProductStatus
    {
        Missing = 1,
        OK = 2,
        Canceled = 3,
        Returned = 4
    }
}
