/*
 * Save outcomes where Success is 0, so an unset value reads as Success.
 */
namespace ShopModel
{
    public enum SaveProductStatus
    {
        Success = 0,
        Error,
        NameExist
    }
}
