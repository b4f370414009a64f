namespace GarreMex.Payment
{
    public abstract class TransactionResult
    {
    }

    /// <summary>The customer was sent on to the provider, which finishes the payment.</summary>
    public class TransactionDelegated : TransactionResult
    {
    }

    public class TransactionFailed : TransactionResult
    {
        public string Message { get; }

        public TransactionFailed(string message)
        {
            Message = message;
        }
    }
}
