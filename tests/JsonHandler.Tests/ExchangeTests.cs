/*
 * Runs the price code against a local HTTP listener on port 8642 that serves the prices in a
 * temporary file, then checks the two exchanges and the window's text. xUnit builds a new instance
 * for each test, so every test starts with a fresh three-pair file and its own listener. Dispose
 * closes the listener and deletes the file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows.Forms;
using JsonHandler.Stubs;
using Xunit;

namespace JsonHandler.Tests
{
    public class ExchangeTests : IDisposable
    {
        string pricesFile = Path.GetTempFileName();
        HttpListener exchange;
        GlobalSettings gs = Utils.LoadSettings();

        public ExchangeTests()
        {
            // Lines use the "PAIR;bid;ask;last" form. XRP-BTC is left out, so one configured pair
            // has no price.
            File.WriteAllLines(pricesFile, new[] { "ETH-BTC;0.05;0.06;0.055", "LTC-BTC;0.002;0.003;0.0025", "LTC-ETH;0.04;0.041;0.0405" });
            exchange = ExchangeServer.Start(pricesFile, 8642);
        }

        public void Dispose()
        {
            exchange.Close();
            File.Delete(pricesFile);
        }

        [Fact]
        public void TickExchangeGivesEachPairAndNullForAnUnlistedOne()
        {
            // Exchange 0 asks the server once per pair. The keys are the settings' pair names, not
            // the server's dashed names.
            SortedList<string, decimal[]> multi = gs.Exchanges[0].GetMultipairsPrices();
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH" }, multi.Keys);
            Assert.Equal(new[] { 0.05m, 0.06m, 0.055m }, multi["ETHBTC"]);
            Assert.Equal(new[] { 0.04m, 0.041m, 0.0405m }, multi["LTCETH"]);
            SortedList<string, decimal[]> all = gs.Exchanges[0].GetActivePairsPrices();
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH", "XRPBTC" }, all.Keys);
            Assert.Equal(new[] { 0.002m, 0.003m, 0.0025m }, all["LTCBTC"]);
            // XRPBTC is an active pair but is missing from the file, so its entry is present with
            // a null value.
            Assert.Null(all["XRPBTC"]);
        }

        [Fact]
        public void TickFullExchangeGivesEveryPairFromOneRequest()
        {
            // The file is extended after the listener has started. This works because the server
            // reads the file again on each request.
            File.AppendAllLines(pricesFile, new[] { "XRP-BTC;0.0000081;0.0000082;0.00000815" });
            SortedList<string, decimal[]> multi = gs.Exchanges[1].GetMultipairsPrices();
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH" }, multi.Keys);
            Assert.Equal(new[] { 0.05m, 0.06m, 0.055m }, multi["ETHBTC"]);
            SortedList<string, decimal[]> all = gs.Exchanges[1].GetActivePairsPrices();
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH", "XRPBTC" }, all.Keys);
            Assert.Equal(new[] { 0.04m, 0.041m, 0.0405m }, all["LTCETH"]);
            // The server's small prices come back as exact decimals.
            Assert.Equal(new[] { 0.0000081m, 0.0000082m, 0.00000815m }, all["XRPBTC"]);
        }

        [Fact]
        public void WindowListsThePathsAndThePrices()
        {
            // Show raises Load, which fills the paths text before the click.
            using (Form1 form = new Form1())
            {
                form.Show();
                Control output = form.Controls["txtOutput"];
                // Both BTC paths appear on consecutive lines, in settings order.
                Assert.Contains("BTC > ETH > LTC > BTC" + Environment.NewLine + "BTC > LTC > ETH > BTC", output.Text);
                ((Button)form.Controls["btnGetPrices"]).PerformClick();
                Assert.Contains("TickExchange", output.Text);
                // The TickExchange section has no price for XRPBTC.
                Assert.Contains("XRPBTC: no price", output.Text);
                Assert.Contains("ETHBTC: bid 0.05, ask 0.06, last 0.055", output.Text);
            }
        }
    }
}
