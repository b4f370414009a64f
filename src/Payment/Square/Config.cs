/*
 * Keeps the Square settings as one shared instance, loaded on first read of Default or replaced by
 * assigning it.
 */
using ALBELOR.Sys;

namespace Payment.Square
{

    // state/etc based config
    internal class Config
    {
        public string LocationId;
        public string AccessToken;
        public bool Sandbox;
        public bool Active;

        private static Config _Default;

        internal static Config Default
        {
            get
            {
                // Reads or creates the stored config only while nothing is cached, so an assigned
                // value skips the file.
                return _Default ??= EtcHandler<Config>.LoadOrCreate(
                    "PAYMENT_SQUARE_CONFIG",
                    Tools.GetFullEtcPath("Square"));
            }
            set
            {
                _Default = value;
            }
        }

    } // end Config
} // end Payment.Square
