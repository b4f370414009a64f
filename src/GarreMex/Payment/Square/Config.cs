/*
 * Holds Square connection settings behind one lazily loaded shared instance that callers may
 * replace.
 */
using ACL.Sys;

namespace GarreMex.Payment.Square
{
    class Config
    {
        public string LocationId;
        public string AccessToken;
        public bool Sandbox;
        public bool Active;


        // Singleton instance
        private static Config _Default;
        internal static Config Default
        {
            // The first read loads or creates the stored settings, and later reads reuse them.
            get { return _Default ?? (_Default = EtcHandler<Config>.LoadOrCreate("PAYMENT_SQUARE_CONFIG", Tools.GetFullEtcPath("Square"))); }
            set { _Default = value; }
        }
    }
}
