/*
 * Runs the gateway on its own: command-line arguments can replace the stored Square config before
 * any gateway is built, and an optional listen argument starts a test listener.
 */
using ALBELOR.Sys;
using Square;
using System.Diagnostics;

namespace Payment.Square
{
    class Program
    {
        static void Main(string[] args)
        {
            Trace.Listeners.Add(new ConsoleTraceListener());

            var appArgs = new AppArguments(args);

            var locId = appArgs["LocationId"];

            // Config is overridden only when LocationId is given; Active is forced true and
            // Sandbox depends on the flag's presence.
            if (locId != null)
            {
                Config.Default = new Config
                {
                    LocationId = locId,
                    AccessToken = appArgs["AccessToken"],
                    Sandbox = appArgs.Exists("Sandbox"),
                    Active = true
                };

            } // end if

            string listen = appArgs["listen"];
            if (listen != null)
            {
                var gateway = new Gateway();
                Engine.TestListen(listen, gateway);

            } // end if


        }
    }
}
