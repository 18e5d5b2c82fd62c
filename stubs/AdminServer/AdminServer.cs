// Stand-in for the vendor's admin server, the licence server that takes software registrations; it
// cannot be had here. This is not that server: it listens at the address of the BillerLiteAdminURL
// setting in src/App.config and refuses every request with 403 Forbidden, so no registration can
// succeed through it. Start: dotnet run --project stubs/AdminServer (Ctrl+C stops it).
using System;
using System.Configuration;
using System.Net;
using System.Threading;

namespace AdminServerStandIn
{
    public static class AdminServer
    {
        public static HttpListener Start()
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(ConfigurationManager.AppSettings["BillerLiteAdminURL"]);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        var context = listener.GetContext();
                        context.Response.StatusCode = (int)HttpStatusCode.Forbidden;
                        context.Response.Close();
                    }
                    // Closing the listener ends GetContext with an exception, at times while
                    // IsListening still reads true; the loop then ends on its next test.
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        static void Main()
        {
            Start();
            Console.WriteLine("Refusing every request at " + ConfigurationManager.AppSettings["BillerLiteAdminURL"]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
