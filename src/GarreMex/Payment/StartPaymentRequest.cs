using System;

namespace GarreMex.Payment
{
    public class StartPaymentRequest
    {
        /// <summary>Sends the customer to the given URL.</summary>
        public Action<string> Forward { get; set; }
    }
}
