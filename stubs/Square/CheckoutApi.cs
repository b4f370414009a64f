// Stands in for the Square SDK's checkout service, with no network: it checks the request as the
// service would and answers with a new checkout on the client's environment host.
using System;
using Square.Exceptions;
using Square.Models;

namespace Square.Exceptions
{
    public class ApiException : Exception
    {
        public ApiException(string message) : base(message) { }
    }
}

namespace Square.Apis
{
    public interface ICheckoutApi
    {
        CreateCheckoutResponse CreateCheckout(string locationId, CreateCheckoutRequest body);
    }

    class CheckoutApi : ICheckoutApi
    {
        readonly string _Host;
        readonly string _AccessToken;

        internal CheckoutApi(Environment environment, string accessToken)
        {
            _Host = environment == Environment.Sandbox ? "https://connect.squareupsandbox.com" : "https://connect.squareup.com";
            _AccessToken = accessToken;
        }

        public CreateCheckoutResponse CreateCheckout(string locationId, CreateCheckoutRequest body)
        {
            if (string.IsNullOrEmpty(_AccessToken))
                throw new ApiException("Unauthorized: no access token was given.");
            if (string.IsNullOrEmpty(locationId) || locationId != body.Order.Order.LocationId)
                throw new ApiException($"Location '{locationId}' is not the order's location.");
            foreach (OrderLineItem item in body.Order.Order.LineItems)
            {
                if (!int.TryParse(item.Quantity, out int quantity) || quantity <= 0)
                    throw new ApiException($"Line item '{item.Name}' has quantity '{item.Quantity}'; it must be a whole number above 0.");
                if (item.BasePriceMoney is null)
                    throw new ApiException($"Line item '{item.Name}' has no base price.");
            }

            // The idempotency key is ignored here, so every call makes a new checkout, whereas the
            // Square service answers a repeated key with its first result.
            string id = Guid.NewGuid().ToString("N");
            return new CreateCheckoutResponse
            {
                Checkout = new Checkout
                {
                    Id = id,
                    CheckoutPageUrl = $"{_Host}/v2/checkout?c={id}&l={Uri.EscapeDataString(locationId)}"
                }
            };
        }
    }
}
