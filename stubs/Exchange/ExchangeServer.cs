// Stand-in for an exchange's ticker API, so that JsonHandler's price jobs run where no exchange can be reached.
// It serves on localhost the prices of a file of "PAIR;bid;ask;last" lines, read again on each request:
//   GET /ticker?market=PAIR  {"success":true,"result":{"bid":..,"ask":..,"last":..}}, or success false and result null
//   GET /tickers             {"PAIR":{"bid":..,"ask":..,"last":..},...} with every pair of the file
using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace JsonHandler.Stubs
{
    public static class ExchangeServer
    {
        static void Main(string[] args)
        {
            string pricesFile = args.Length > 0 ? args[0] : "prices.txt";
            int port = args.Length > 1 ? int.Parse(args[1]) : 8642;
            Start(pricesFile, port);
            Console.WriteLine("Stand-in exchange on http://localhost:" + port + "/ with the prices of " + pricesFile);
            Thread.Sleep(Timeout.Infinite);
        }

        public static HttpListener Start(string PricesFile, int Port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://localhost:" + Port + "/");
            listener.Start();
            Thread serve = new Thread(() => Serve(listener, Path.GetFullPath(PricesFile)));
            serve.IsBackground = true;
            serve.Start();
            return listener;
        }

        static void Serve(HttpListener Listener, string PricesFile)
        {
            while (Listener.IsListening)
            {
                HttpListenerContext context;
                try { context = Listener.GetContext(); }
                catch (Exception) { return; }
                string body = Answer(context.Request.Url.AbsolutePath, context.Request.QueryString["market"], File.ReadAllLines(PricesFile));
                if (body == null)
                {
                    context.Response.StatusCode = 404;
                    body = "{\"success\":false,\"message\":\"unknown path\"}";
                }
                byte[] bytes = Encoding.UTF8.GetBytes(body);
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                context.Response.Close();
            }
        }

        static string Answer(string UrlPath, string Market, string[] Lines)
        {
            string all = "";
            for (int i = 0; i < Lines.Length; i++)
            {
                string[] values = Lines[i].Split(';');
                if (values.Length < 4)
                { continue; }
                string prices = "{\"bid\":" + Plain(values[1]) + ",\"ask\":" + Plain(values[2]) + ",\"last\":" + Plain(values[3]) + "}";
                if (UrlPath == "/ticker" && values[0].Trim() == Market)
                { return "{\"success\":true,\"message\":\"\",\"result\":" + prices + "}"; }
                all += (all.Length > 0 ? "," : "") + "\"" + values[0].Trim() + "\":" + prices;
            }
            if (UrlPath == "/ticker")
            { return "{\"success\":false,\"message\":\"INVALID_MARKET\",\"result\":null}"; }
            if (UrlPath == "/tickers")
            { return "{" + all + "}"; }
            return null;
        }

        static string Plain(string Price)
        {
            return decimal.Parse(Price.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
        }
    }
}
