/*
 * Connects the payment engine to Square's hosted checkout. The constructor reads the shared
 * settings once, choosing sandbox or production and building a client for one location. Starting a
 * payment creates an order at that location, asks Square for a checkout page, and passes the
 * page's URL to the request's forward callback, so the payment is completed outside this process.
 * Callbacks from Square are only traced and acknowledged.
 */
using GarreMex.Payment;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using ACL;
using ACL.Logging;
using ACL.Net;
using Square;
using Square.Apis;
using Square.Exceptions;
using Square.Models;

namespace GarreMex.Payment.Square
{
    public class Gateway : IGateway
    {
        public override string ToString() => Name;

        SquareClient _Client;
        string _LocationId;

        /// <summary>
        /// This is read on every access, so replacing the shared settings changes it without
        /// rebuilding the gateway, while the client and location stay fixed from construction.
        /// </summary>
        public bool Active => Config.Default.Active;
        public PaymentMethod[] PaymentMethods => new[] { PaymentMethod.CreditCard };
        public string Name => "Square";
        public string ProviderCode => "square";

        public Action<TransactionInfo> OnTransaction { private get; set; }

        public Gateway()
        {
            global::Square.Environment environment = Config.Default.Sandbox ? global::Square.Environment.Sandbox : global::Square.Environment.Production;

            _Client = new SquareClient.Builder()
                .Environment(environment)
                .AccessToken(Config.Default.AccessToken)
                .Build();
            _LocationId = Config.Default.LocationId;
        }

        public TransactionResult StartPayment(StartPaymentRequest request)
        {
            ICheckoutApi checkoutApi = _Client.CheckoutApi;

            try
            {
                var lineItems = new List<OrderLineItem>();

                var money1 = new Money.Builder()
                    .Amount(500)
                    .Currency("USD")
                    .Build();
                var lineItem1 = new OrderLineItem.Builder("1")
                    .Name("Test Item A")
                    .BasePriceMoney(money1)
                    .Build();
                lineItems.Add(lineItem1);

                var money2 = new Money.Builder()
                    .Amount(1000)
                    .Currency("USD")
                    .Build();
                var lineItem2 = new OrderLineItem.Builder("3")
                    .Name("Test Item B")
                    .BasePriceMoney(money2)
                    .Build();
                lineItems.Add(lineItem2);

                var order = new Order.Builder(_LocationId)
                    .LineItems(lineItems)
                    .Build();
                var createOrderBody = new CreateOrderRequest.Builder()
                    .Order(order)
                    .Build();

                // A fresh GUID is the idempotency key, so each call creates a distinct checkout
                // rather than repeating an earlier one.
                var body = new CreateCheckoutRequest.Builder(Guid.NewGuid().ToString(), createOrderBody)
                    .Build();

                var result = checkoutApi.CreateCheckout(_LocationId, body);

                // Pass checkout URL back
                request.Forward.Invoke(result.Checkout.CheckoutPageUrl);

                return new TransactionDelegated();
            }
            catch (ApiException ex)
            {
                // Only ApiException is caught here; it is logged and turned into a failed result
                // carrying its message.
                Log.Error(ex);
                return new TransactionFailed(ex.Message);
            }
        }

        public HttpResponse HandleCallback(HttpRequest request)
        {
            var text = request.ContentText;

            // The gateway's name, taken from ToString, prefixes the raw body in the trace output.
            Trace.WriteLine($"{this} => {text}");

            return new HttpResponse("ok");
        }
    }
}
