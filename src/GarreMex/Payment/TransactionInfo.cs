namespace GarreMex.Payment
{
    /// <summary>
    /// The transaction that a payment belongs to.
    /// </summary>
    public class TransactionInfo
    {
    }
}
