/*
 * Drives the Square gateway program over HTTP and reads its console output. Run owns one child
 * process: it gathers stdout lines under a lock, polls them for expected text, and waits for the
 * listening line before each request. It kills the process on dispose. The tests check redirect
 * targets, status codes, traced lines, the exit of a run without -listen, and the settings file
 * the program writes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace GarreMex.Payment.Square.Tests
{
    /// <summary>
    /// Runs the built program as its users start it, in a new folder and on a free port, one process
    /// a run, since Config.Default is set once per process.
    /// </summary>
    public class ProgramTests
    {
        sealed class Run : IDisposable
        {
            public readonly Process Process;
            public readonly string Folder = Directory.CreateTempSubdirectory().FullName;
            public readonly int Port;
            readonly List<string> _Lines = new List<string>();

            /// <param name="config">The file that PAYMENT_SQUARE_CONFIG names, or null for none.</param>
            public Run(string config, params string[] args)
            {
                // Port 0 lets the OS pick a free port. The listener is stopped at once so the
                // program can bind that port, though another process could take it in between.
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();

                // WorkingDirectory puts the program's relative etc folder under the temp folder,
                // where the tests look for etc/Square.json.
                var info = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = Folder };
                info.ArgumentList.Add(typeof(Gateway).Assembly.Location);
                foreach (string arg in args)
                    info.ArgumentList.Add(arg.Replace("PORT", Port.ToString()));
                info.Environment["PAYMENT_SQUARE_CONFIG"] = config;
                Process = Process.Start(info);
                // Lines arrive on another thread, hence the lock shared with Output; a null Data
                // marks the end of the stream. The handler is attached before BeginOutputReadLine
                // so no line is missed.
                Process.OutputDataReceived += (_, e) => { lock (_Lines) if (e.Data != null) _Lines.Add(e.Data); };
                Process.BeginOutputReadLine();
            }

            public string Output { get { lock (_Lines) return string.Join("\n", _Lines); } }

            public void WaitFor(string text)
            {
                // Polls every 50 ms for at most 200 tries, about 10 seconds, then asserts so a
                // timeout fails showing the output gathered so far.
                for (int i = 0; i < 200 && !Output.Contains(text); i++)
                    Thread.Sleep(50);
                Assert.Contains(text, Output);
            }

            public HttpResponseMessage Send(HttpMethod method, string path, string body = null)
            {
                WaitFor("listening on");
                // Redirects are not followed, so tests can read the 302 and its Location header.
                using var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
                var request = new HttpRequestMessage(method, $"http://localhost:{Port}{path}");
                if (body != null)
                    request.Content = new StringContent(body);
                return client.Send(request);
            }

            public void Dispose()
            {
                // A run that already exited, such as one without -listen, is only awaited.
                if (!Process.HasExited)
                    Process.Kill();
                Process.WaitForExit();
            }
        }

        [Fact]
        public void CommandLineSettingsWithoutSandboxUseProduction()
        {
            using var run = new Run(null, "-LocationId=L1", "-AccessToken=T1", "-listen=PORT");
            var response = run.Send(HttpMethod.Get, "/pay");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // Without -Sandbox the production host is used, and the URL ends with the location id.
            Assert.StartsWith("https://connect.squareup.com/", response.Headers.Location.ToString());
            Assert.EndsWith("&l=L1", response.Headers.Location.ToString());
        }

        [Fact]
        public void StoredFileIsCreatedWithDefaultsThenItsValuesAreUsed()
        {
            string config;
            // With no config variable and no stored file, the program writes etc/Square.json with
            // default values and reports itself inactive.
            using (var first = new Run(null, "-listen=PORT"))
            {
                first.WaitFor("active: False");
                config = Path.Combine(first.Folder, "etc", "Square.json");
            }
            Assert.Contains("\"AccessToken\": null", File.ReadAllText(config));

            // The second run points PAYMENT_SQUARE_CONFIG at the edited file; its Sandbox and
            // location values must show up in the redirect.
            File.WriteAllText(config, "{\"LocationId\":\"L2\",\"AccessToken\":\"T2\",\"Sandbox\":true,\"Active\":true}");
            using var run = new Run(config, "-listen=PORT");
            string location = run.Send(HttpMethod.Get, "/pay").Headers.Location.ToString();
            Assert.StartsWith("https://connect.squareupsandbox.com/", location);
            Assert.EndsWith("&l=L2", location);
            Assert.Contains("active: True", run.Output);
        }

        [Fact]
        public void ListenServesTheGatewayAndWithoutItTheProgramExits()
        {
            using (var run = new Run(null, "-LocationId=L1", "-AccessToken=T1", "-listen=PORT"))
                run.WaitFor($"Square (square), methods: CreditCard, active: True, listening on http://localhost:{run.Port}/");

            using var exits = new Run(null, "-LocationId=L1", "-AccessToken=T1");
            Assert.True(exits.Process.WaitForExit(20000));
            Assert.Equal(0, exits.Process.ExitCode);
        }

        [Fact]
        public void PayForwardsToTheSandboxCheckoutPage()
        {
            using var run = new Run(null, "-LocationId=L1", "-AccessToken=T1", "-Sandbox", "-listen=PORT");
            var response = run.Send(HttpMethod.Get, "/pay");
            Assert.Equal(HttpStatusCode.Found, response.StatusCode);
            // The c parameter must be 32 lowercase hex digits, a GUID in N format.
            Assert.Matches("^https://connect.squareupsandbox.com/v2/checkout\\?c=[0-9a-f]{32}&l=L1$", response.Headers.Location.ToString());
        }

        [Fact]
        public async Task PayWithoutAccessTokenAnswers500AndLogsTheError()
        {
            // With no -AccessToken the checkout call fails. The 500 body carries its message, and
            // the exception must also appear as a Trace error line.
            using var run = new Run(null, "-LocationId=L1", "-Sandbox", "-listen=PORT");
            var response = run.Send(HttpMethod.Get, "/pay");
            Assert.Equal(HttpStatusCode.InternalServerError, response.StatusCode);
            Assert.Contains("Unauthorized", await response.Content.ReadAsStringAsync());
            run.WaitFor("Error: 0 : Square.Exceptions.ApiException: Unauthorized");
        }

        [Fact]
        public async Task CallbackIsTracedAndAnsweredOk()
        {
            using var run = new Run(null, "-LocationId=L1", "-AccessToken=T1", "-Sandbox", "-listen=PORT");
            // The callback path ends with the provider code, square; the test expects ok back and
            // the body echoed in the output.
            var response = run.Send(HttpMethod.Post, "/callback/square", "{\"x\":1}");
            Assert.Equal("ok", await response.Content.ReadAsStringAsync());
            run.WaitFor("Square => {\"x\":1}");
        }
    }
}
