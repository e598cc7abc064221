/*
 * Checks what Utils.LoadSettings returns, which the other test classes depend on. This covers the
 * active currencies, BTC as the only starter coin with depth 3, the two resulting paths, the
 * per-pair actions, and the URLs, mappings and pair lists of both exchanges.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace JsonHandler.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void LoadSettingsReadsTheShippedFiles()
        {
            GlobalSettings gs = Utils.LoadSettings();
            Assert.Equal(new[] { "BTC", "ETH", "LTC", "XRP" }, gs.ActiveCurrencies);
            Assert.Equal(new[] { "BTC" }, gs.MultiPairStarterCoins);
            Assert.Equal(3, gs.MultiPairMaxDepth);
            Assert.Equal(new[] { "BTC ETH LTC BTC", "BTC LTC ETH BTC" }, gs.MultiPairs.Select(p => string.Join(" ", p)));
            // LTCETH maps to sell and then buy. Four pairs have action entries in all.
            Assert.Equal(new[] { "sell", "buy" }, gs.MultipairPurchaseAction["LTCETH"]);
            Assert.Equal(4, gs.MultipairPurchaseAction.Count);

            Assert.Equal(new[] { "TickExchange", "FullExchange" }, gs.Exchanges.Select(e => e.Name));
            ExchangeInfo tick = gs.Exchanges[0];
            // The server reads the market name from this query, and the settings' Pairs give the
            // exchange's name, so LTCETH becomes LTC-ETH.
            Assert.Equal("http://localhost:8642/ticker?market=[TARGETPAIR]", tick.URLs["tick"]);
            Assert.Equal("result.bid", tick.Mappings["tickbid"]);
            Assert.Equal("LTC-ETH", tick.Pairs["LTCETH"]);
            // XRPBTC is an active pair but is in neither MultiPairs nor MarketPairs, and neither
            // path uses XRP.
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH", "XRPBTC" }, tick.Pairs.Keys);
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH" }, tick.MultiPairs.Keys);
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH" }, tick.MarketPairs.Keys);
            ExchangeInfo full = gs.Exchanges[1];
            Assert.Equal("http://localhost:8642/tickers", full.URLs["tickFull"]);
            // The mapping begins with [PAIRNAME], matching the per-pair keys of the object that
            // /tickers returns.
            Assert.Equal("[PAIRNAME].last", full.Mappings["tickfulllast"]);
            Assert.Equal(new[] { "ETHBTC", "LTCBTC", "LTCETH" }, full.MultiPairs.Keys);
        }
    }
}
