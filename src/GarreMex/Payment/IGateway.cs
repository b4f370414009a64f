/*
 * Contract a payment provider offers the engine: start payments, answer the provider's HTTP
 * callbacks, and report transactions through a write-only handler the engine sets.
 */
using System;
using ACL.Net;

namespace GarreMex.Payment
{
    /// <summary>
    /// A payment provider that the engine serves.
    /// </summary>
    public interface IGateway
    {
        bool Active { get; }
        PaymentMethod[] PaymentMethods { get; }
        string Name { get; }
        string ProviderCode { get; }
        Action<TransactionInfo> OnTransaction { set; }

        TransactionResult StartPayment(StartPaymentRequest request);
        HttpResponse HandleCallback(HttpRequest request);
    }
}
