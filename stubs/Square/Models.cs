// Stands in for the Square SDK's models: only what the gateway and the checkout stand-in use.
using System.Collections.Generic;

namespace Square.Models
{
    public class Money
    {
        public long? Amount { get; private set; }
        public string Currency { get; private set; }

        public class Builder
        {
            readonly Money _Money = new Money();

            public Builder Amount(long? amount) { _Money.Amount = amount; return this; }
            public Builder Currency(string currency) { _Money.Currency = currency; return this; }
            /// <summary>
            /// Build returns the builder's own instance, so later builder calls still change it;
            /// the SDK's builders construct a new object on each Build.
            /// </summary>
            public Money Build() => _Money;
        }
    }

    public class OrderLineItem
    {
        public string Quantity { get; private set; }
        public string Name { get; private set; }
        public Money BasePriceMoney { get; private set; }

        public class Builder
        {
            readonly OrderLineItem _Item = new OrderLineItem();

            public Builder(string quantity) { _Item.Quantity = quantity; }
            public Builder Name(string name) { _Item.Name = name; return this; }
            public Builder BasePriceMoney(Money money) { _Item.BasePriceMoney = money; return this; }
            public OrderLineItem Build() => _Item;
        }
    }

    public class Order
    {
        public string LocationId { get; private set; }
        public IList<OrderLineItem> LineItems { get; private set; } = new List<OrderLineItem>();

        public class Builder
        {
            readonly Order _Order = new Order();

            public Builder(string locationId) { _Order.LocationId = locationId; }
            public Builder LineItems(IList<OrderLineItem> lineItems) { _Order.LineItems = lineItems; return this; }
            public Order Build() => _Order;
        }
    }

    public class CreateOrderRequest
    {
        public Order Order { get; private set; }

        public class Builder
        {
            readonly CreateOrderRequest _Request = new CreateOrderRequest();

            public Builder Order(Order order) { _Request.Order = order; return this; }
            public CreateOrderRequest Build() => _Request;
        }
    }

    public class CreateCheckoutRequest
    {
        public string IdempotencyKey { get; private set; }
        public CreateOrderRequest Order { get; private set; }

        public class Builder
        {
            readonly CreateCheckoutRequest _Request = new CreateCheckoutRequest();

            public Builder(string idempotencyKey, CreateOrderRequest order) { _Request.IdempotencyKey = idempotencyKey; _Request.Order = order; }
            public CreateCheckoutRequest Build() => _Request;
        }
    }

    public class CreateCheckoutResponse
    {
        /// <summary>
        /// Settable here so CreateCheckout can fill it; in the SDK these response models are
        /// read-only.
        /// </summary>
        public Checkout Checkout { get; set; }
    }

    public class Checkout
    {
        public string Id { get; set; }
        public string CheckoutPageUrl { get; set; }
    }
}
