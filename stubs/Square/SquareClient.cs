// Stands in for the Square SDK's client, with no network: only what the gateway calls.
using Square.Apis;

namespace Square
{
    /// <summary>
    /// Builder collects an environment and access token, and Build passes both to the checkout API.
    /// </summary>
    public enum Environment { Production, Sandbox }

    public class SquareClient
    {
        public ICheckoutApi CheckoutApi { get; }

        SquareClient(Environment environment, string accessToken)
        {
            CheckoutApi = new CheckoutApi(environment, accessToken);
        }

        public class Builder
        {
            Environment _Environment;
            string _AccessToken;

            public Builder Environment(Environment environment) { _Environment = environment; return this; }
            public Builder AccessToken(string accessToken) { _AccessToken = accessToken; return this; }
            public SquareClient Build() => new SquareClient(_Environment, _AccessToken);
        }
    }
}
