/*
 * Payment methods a gateway can offer; credit card is the only one.
 */
namespace GarreMex.Payment
{
    public enum PaymentMethod
    {
        CreditCard
    }
}
