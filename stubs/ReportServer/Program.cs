// Stand-in for the game's report server: listens on 127.0.0.1, prints each first-launch report
// that it receives and answers 200. Usage: dotnet run --project stubs/ReportServer [port]
using System;
using System.IO;
using System.Net;

namespace ReportServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefix = "http://127.0.0.1:" + (args.Length > 0 ? args[0] : "5050") + "/";
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            Console.WriteLine("report server listening on " + prefix);
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                using (StreamReader reader = new StreamReader(context.Request.InputStream))
                {
                    Console.WriteLine("report: " + WebUtility.UrlDecode(reader.ReadToEnd()));
                }
                context.Response.StatusCode = 200;
                context.Response.Close();
            }
        }
    }
}
