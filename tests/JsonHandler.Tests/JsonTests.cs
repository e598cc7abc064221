/*
 * Unit tests of the JSON helpers and the two combination producers, using only in-memory values.
 * ParseMessageForValue is checked with dotted paths into a nested object, JSONMessage as a keyed
 * store, and the subset and permutation producers on three items whose full results are listed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace JsonHandler.Tests
{
    public class JsonTests
    {
        [Fact]
        public void ParseMessageForValueFollowsADottedPath()
        {
            // Mixes a quoted value, a bare number and a single-quoted key. All three come back as
            // plain text.
            string message = "{\"success\":true,\"result\":{\"Bid\":\"0.5\",\"Ask\":0.6,'Last':0.55}}";
            Assert.Equal("0.5", JSON.ParseMessageForValue("result.Bid", message));
            Assert.Equal("0.6", JSON.ParseMessageForValue("result.Ask", message));
            Assert.Equal("0.55", JSON.ParseMessageForValue("result.Last", message));
            // A missing key throws a plain Exception with this message instead of returning null.
            Exception e = Assert.Throws<Exception>(() => JSON.ParseMessageForValue("result.Volume", message));
            Assert.Equal("value path not found", e.Message);
        }

        [Fact]
        public void JSONMessageSetsReplacesAndMisses()
        {
            JSONMessage m = new JSONMessage();
            // Setting a key twice keeps the last value, and a key that was never set reads as
            // null.
            m["bid"] = "1";
            m["bid"] = "2";
            Assert.Equal("2", m["bid"]);
            Assert.Null(m["ask"]);
        }

        [Fact]
        public void CombinationGeneratorGivesEverySubset()
        {
            List<string> coins = new List<string> { "BTC", "ETH", "LTC" };
            CombinationGenerator<string> g = new CombinationGenerator<string>();
            // Three coins give 2^3 = 8 subsets, with the empty subset joined as "".
            List<string> expected = new List<string> { "", "BTC", "ETH", "LTC", "BTC ETH", "BTC LTC", "ETH LTC", "BTC ETH LTC" };
            expected.Sort();
            List<string> with = g.ProduceWithRecursion(coins).Select(s => string.Join(" ", s)).ToList();
            List<string> without = g.ProduceWithoutRecursion(coins).Select(s => string.Join(" ", s)).ToList();
            // Both results are sorted, so only the set of subsets is checked, not the order they
            // are produced in.
            with.Sort();
            without.Sort();
            Assert.Equal(expected, with);
            Assert.Equal(expected, without);
        }

        [Fact]
        public void PermutationsGivesEveryOrder()
        {
            // Here the order is checked: 3! = 6 orders, in lexicographic order of the input.
            List<string> orders = EnumerableExtensions.Permutations(new[] { "A", "B", "C" }).Select(p => string.Join("", p)).ToList();
            Assert.Equal(new List<string> { "ABC", "ACB", "BAC", "BCA", "CAB", "CBA" }, orders);
        }
    }
}
