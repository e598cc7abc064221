/*
 * Holds one exchange's settings tables and fetches current prices for its pairs through
 * TraderProcesses. Both price methods build a TraderProcesses from URLs and Mappings. If URLs has
 * a "tick" key they request each pair separately; otherwise, if it has "tickFull", they make one
 * bulk call. With neither key they return an empty list. Results are keyed by the trimmed pair
 * name.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Linq;
namespace JsonHandler
{
    public class ExchangeInfo
    {
       

        public string Name
        {
            get { return _ExchangeName; }
            set { _ExchangeName = value; }
        }
        private string _ExchangeName = "";

        /// <summary>
        /// Pairs maps a pair key to the value sent to TraderProcesses; every MultiPairs key, once
        /// trimmed, must also be a Pairs key.
        /// </summary>
        public SortedList<string, string> Pairs = new SortedList<string, string>();
        public SortedList<string, string> URLs = new SortedList<string, string>();
        public SortedList<string, string> Mappings = new SortedList<string, string>();
        public SortedList<string, int> MarketPairs = new SortedList<string, int>();
        public SortedList<string, int> MultiPairs = new SortedList<string, int>();



        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="ExchangeName">The exchange's name, as Settings.txt lists it.</param>
        public ExchangeInfo(string ExchangeName)
        {
            _ExchangeName = ExchangeName;
        }

        /// <summary>
        /// Gets prices of selected pairs of an exchange
        /// </summary>
        public SortedList<string, decimal[]> GetMultipairsPrices()
        {
            SortedList<string, decimal[]> o = new SortedList<string, decimal[]>();
            TraderProcesses t = new TraderProcesses(this.URLs, this.Mappings);
            // "tick" is tested first, so when both keys exist the per-pair path is used.
            if (URLs.Keys.Contains("tick")) {
                for (int i = 0; i < MultiPairs.Count; i++)
                {
                    // A MultiPairs key missing from Pairs makes the indexer throw
                    // KeyNotFoundException, and two keys that trim to the same text make o.Add
                    // throw.
                    decimal[] prices = t.GetCurrentPrices(Pairs[MultiPairs.Keys[i].Trim()].Trim());

                    o.Add(MultiPairs.Keys[i].Trim(), prices);
                } }
            else if (URLs.Keys.Contains("tickFull")) {
                o = t.GetCurrentPricesAll(this.Pairs, this.MultiPairs);
            }
            return o;
        }
        /// <summary>
        /// Get a list of prices for all pairs
        /// </summary>
        public SortedList<string, decimal[]> GetActivePairsPrices()
        {
            SortedList<string, decimal[]> o = new SortedList<string, decimal[]>();
            TraderProcesses t = new TraderProcesses(this.URLs, this.Mappings);
            if (URLs.Keys.Contains("tick")) {
                for (int i = 0; i < Pairs.Count; i++)
                {
                    // The key is trimmed before lookup, so a Pairs key stored with surrounding
                    // spaces is not found and the indexer throws.
                    decimal[] prices = t.GetCurrentPrices(Pairs[Pairs.Keys[i].Trim()].Trim());

                    o.Add(Pairs.Keys[i].Trim(), prices);
                } }
            else if (URLs.Keys.Contains("tickFull")) {
                // Copies every Pairs key with a dummy value of 0, so GetCurrentPricesAll receives
                // all pairs in the same form as MultiPairs.
                SortedList<string, int> allPairs = new SortedList<string, int>();
                for (int i = 0; i < Pairs.Count; i++)
                {
                    allPairs.Add(Pairs.Keys[i], 0);
                }
                o = t.GetCurrentPricesAll(this.Pairs, allPairs);
            }
            return o;
        }




    }
}
