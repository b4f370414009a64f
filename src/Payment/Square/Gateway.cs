/*
 * Connects the payment engine to Square's hosted checkout. The constructor reads the shared Config
 * once, so later changes to Config.Default don't reach an existing gateway's client or location.
 * StartPayment builds an order with two example line items, asks Square for a checkout page and
 * hands its URL to the request's Forward callback. HandleCallback only traces the incoming body
 * and answers ok.
 */
using System;
using System.Collections.Generic;
using Square;
using Square.Apis;
using Square.Exceptions;
using Square.Models;
using ALBELOR.Net;

namespace Payment.Square
{

    public class Gateway : IGateway
    {

        private readonly SquareClient _Client;
        private readonly string _LocationId;

        public override string ToString()
            => Name;

        /// <summary>
        /// Read from Config.Default on every access, unlike the client settings captured in the
        /// constructor.
        /// </summary>
        public bool Active => Config.Default.Active;

        public PaymentMethod[] PaymentMethods => 
            new PaymentMethod[] { PaymentMethod.CreditCard };

        public string Name => "Square";

        public string ProviderCode => "square";

        public Action<TransactionInfo> OnTransaction { private get; set; }

        public Gateway()
        {
            // Sandbox selects Square's test environment; otherwise calls go to production.
            global::Square.Environment squareEnv = Config.Default.Sandbox
                ? global::Square.Environment.Sandbox
                : global::Square.Environment.Production;

            _Client = new SquareClient.Builder()
                .Environment(squareEnv)
                .AccessToken(Config.Default.AccessToken)
                .Build();
            _LocationId = Config.Default.LocationId;

        } // end constructor


        public void StartPayment(StartPaymentRequest request)
        {
            ICheckoutApi checkoutApi = _Client.CheckoutApi;

            try
            {
                // Amounts are in the currency's smallest unit, so 500 is 5.00 USD and the order
                // totals 15.00.
                var lineItems = new List<OrderLineItem>();
                // example 5.00 usd item
                var itemA = new Money.Builder()
                    .Amount(500)
                    .Currency("USD")
                    .Build();

                var lineItemA = new OrderLineItem.Builder("1")
                    .Name("Test Item A")
                    .BasePriceMoney(itemA)
                    .Build();
                lineItems.Add(lineItemA);

                // example 10.00 usd item
                var itemB = new Money.Builder()
                        .Amount(1000)
                        .Currency("USD")
                        .Build();
                var lineItemB = new OrderLineItem.Builder("3")
                    .Name("Test Item B")
                    .BasePriceMoney(itemB)
                    .Build();
                lineItems.Add(lineItemB);

                var order = new Order.Builder(_LocationId)
                    .LineItems(lineItems)
                    .Build();

                var createOrderRequest = new CreateOrderRequest.Builder()
                    .Order(order)
                    .Build();

                // A fresh GUID is the idempotency key, so each call creates a new checkout rather
                // than replaying one.
                var createCheckoutRequest = new CreateCheckoutRequest.Builder(
                    Guid.NewGuid().ToString(),
                    createOrderRequest
                    )
                    .Build();

                CreateCheckoutResponse response = checkoutApi.CreateCheckout(
                    _LocationId,
                    createCheckoutRequest);

                // call forward action func
                // they should redirect to response.Checkout.CheckoutPageUrl
                // to execute the checkout.
                request.Forward(response.Checkout.CheckoutPageUrl);


            } // end try
            catch (ApiException e)
            {
                // Square API failures are rethrown as a plain Exception that carries only the
                // message.
                throw new System.Exception("square error: " + e.Message);

            } // end catch
        } // end StartPayment


        public HttpResponse HandleCallback(HttpRequest request)
        {
            var body = request.ContentText;

            // The body is only traced; no transaction is parsed and OnTransaction is not invoked
            // here.
            System.Diagnostics.Trace.WriteLine(this + " => " + body);

            return new HttpResponse("ok");
        }
    } // end Gateway
} // end Payment.Square
