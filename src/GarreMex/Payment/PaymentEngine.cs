/*
 * Runs a bare HTTP loop around one IGateway for local trials. TestListen binds a localhost
 * listener, sends the gateway's transaction reports to Trace, prints a status line, then blocks
 * forever, handing each request to Handle one at a time. Handle maps GET /pay to StartPayment,
 * whose Forward callback sets a redirect on the same response. It maps POST to /callback/ plus the
 * provider code onto HandleCallback, with the body read as text, and answers 404 to anything else.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using ACL.Net;

namespace GarreMex.Payment
{
    public static class PaymentEngine
    {
        /// <summary>
        /// Serves one gateway on http://localhost:port/ until the process is stopped: GET /pay starts a
        /// payment and POST /callback/providercode hands the body to the gateway.
        /// </summary>
        public static void TestListen(string port, IGateway gateway)
        {
            string prefix = $"http://localhost:{port}/";
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();

            // Set before the loop starts, so transactions raised by the first request are already
            // traced.
            gateway.OnTransaction = info => Trace.WriteLine($"{gateway} transaction: {info}");
            Console.WriteLine($"{gateway} ({gateway.ProviderCode}), methods: {string.Join(", ", gateway.PaymentMethods)}, active: {gateway.Active}, listening on {prefix}");

            while (true)
                Handle(listener.GetContext(), gateway);
        }

        static void Handle(HttpListenerContext context, IGateway gateway)
        {
            HttpListenerRequest request = context.Request;
            HttpListenerResponse response = context.Response;
            string path = request.Url.AbsolutePath;
            string text = null;

            if (request.HttpMethod == "GET" && path == "/pay")
            {
                var result = gateway.StartPayment(new StartPaymentRequest
                {
                    Forward = url => response.Redirect(url)
                });
                // Only a failure writes a body; a delegated result leaves the response as Forward
                // set it, a 302 redirect.
                if (result is TransactionFailed failed)
                {
                    response.StatusCode = 500;
                    text = failed.Message;
                }
            }
            else if (request.HttpMethod == "POST" && path == "/callback/" + gateway.ProviderCode)
            {
                using var reader = new StreamReader(request.InputStream, request.ContentEncoding);
                text = gateway.HandleCallback(new HttpRequest { ContentText = reader.ReadToEnd() }).ContentText;
            }
            else
                response.StatusCode = 404;

            // Text stays null for a 404 and for a successful /pay, so those answers carry no body.
            if (text is not null)
            {
                response.ContentType = "text/plain; charset=utf-8";
                response.OutputStream.Write(Encoding.UTF8.GetBytes(text));
            }
            response.Close();
        }
    }
}
