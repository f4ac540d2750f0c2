/*
 * With no set values, the members count up from 0 for Instalments to 5 for PayPal.
 */
namespace ShopModel
{
    public enum PaymentGroups
    {
        Instalments,
        Delivery,
        Online,
        Transfer,
        Delayed,
        PayPal
    }
}
