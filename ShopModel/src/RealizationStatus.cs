/*
 * States numbered 0 to 7, so an unset value reads as Unknown.
 */
namespace ShopModel
{
    public enum RealizationStatus
    {
        Unknown = 0,
        ToApprove,
        NotPaid,
        ToSend,
        Finished,
        PaymentCanceled,
        Canceled,
        Returned
    }
}
