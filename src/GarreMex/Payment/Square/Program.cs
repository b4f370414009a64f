/*
 * Runs the gateway standalone, optionally overriding the stored settings from arguments and
 * starting the engine's test listener.
 */
using System.Diagnostics;
using GarreMex.Payment;
using ACL;
using ACL.Sys;

namespace GarreMex.Payment.Square
{
    class Program
    {
        static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());

            var cmd_args = new AppArguments(args);

            //--- Square:

            string locationId = cmd_args["LocationId"];
            // With a LocationId, the stored settings are replaced and forced active, and Sandbox
            // is on whenever that flag is present.
            if (locationId is not null)
                Config.Default = new Config
                {
                    LocationId = locationId,
                    AccessToken = cmd_args["AccessToken"],
                    Sandbox = cmd_args.Exists("Sandbox"),
                    Active = true
                };

            //---

            string listenPort = cmd_args["listen"];
            // This comes after the override because the gateway's constructor reads the settings
            // only once.
            if (listenPort is not null)
                PaymentEngine.TestListen(listenPort, new Gateway());
        }
    }
}
