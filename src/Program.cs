/*
 * Loads plain-text settings from a Settings folder under the application base directory, builds
 * closed trading loops through coins, and pulls bid, ask and last prices out of JSON text fetched
 * over HTTP with a string-search lookup. LoadSettings reads Settings.txt first, loads each listed
 * exchange's mapping, URL and pair files through GetExchangeInfo, then reads MultiplePairs.txt.
 * GetPossiblePaths uses the Permutations extension to turn the coins in that file into loops, and
 * it depends on the starter coins, depth and active pairs already read from Settings.txt.
 * TraderProcesses holds one URL table and one mapping table and resolves tick requests against
 * them. Program starts the Windows Forms UI.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;

namespace JsonHandler
{
    public class GlobalSettings
    {
        public List<string> ActiveCurrencies = new List<string>();
        public List<string> MultiPairsActivePairs = new List<string>();
        public List<ExchangeInfo> Exchanges = new List<ExchangeInfo>();
        public List<string> MultiPairStarterCoins = new List<string>();
        /// <summary>
        /// Maximum number of distinct coins in a loop; left at 0, the depth loop in
        /// GetPossiblePaths starting at 3 never runs and no loops are produced.
        /// </summary>
        public int MultiPairMaxDepth;
        /// <summary>
        /// Each inner list repeats its first coin at the end, e.g. [BTC, ETH, LTC, BTC].
        /// </summary>
        public List<List<string>> MultiPairs = new List<List<string>>();
        /// <summary>
        /// Keyed by the first two fields of a MultiplePairs.txt line joined, e.g. "BTC" and "ETH"
        /// give "BTCETH"; the value holds the third and fourth fields lowercased, and a repeated
        /// key makes SortedList.Add throw.
        /// </summary>
        public SortedList<string, string[]> MultipairPurchaseAction = new SortedList<string, string[]>();
    }
    public static class JSON
    {
        /// <summary>
        /// Blocks on the async call through Result, so request failures surface as an
        /// AggregateException; a new HttpClient is created and disposed on every call.
        /// </summary>
        public static string GetJSONResponse(string URL)
        {
            using (System.Net.Http.HttpClient hc = new System.Net.Http.HttpClient())
            {                
                return hc.GetStringAsync(new Uri(URL)).Result;
            }
        }
        /// <summary>
        /// Matches text, not structure: each dot-separated segment is found as the first quoted
        /// occurrence (double quotes, then single) in the remaining text, and the value runs from
        /// the next ':' to the nearer of ',' or '}', with whitespace and quotes trimmed. Example:
        /// path "ticker.bid" on {"ticker":{"bid":"1.5","ask":"1.6"}} leaves :"1.5","ask"... after
        /// the last segment, the colon is at 0 and the comma at 6, giving "1.5".
        /// </summary>
        public static string ParseMessageForValue(string ValuePath, string ResponseText)
        {
            string[] values = ValuePath.Split(new string[] { "." }, StringSplitOptions.None);
            for (int i = 0; i < values.Length; i++)
            {
                int pathStart = ResponseText.IndexOf("\"" + values[i].Trim() + "\"");
                if (pathStart < 0)
                {
                    pathStart = ResponseText.IndexOf("'" + values[i].Trim() + "'");
                }
                if (pathStart < 0)
                {
                    throw new Exception("value path not found");
                }
                // Drops everything through the matched quoted name so the next segment, and
                // finally the value search, begins after it.
                ResponseText = ResponseText.Substring(pathStart + values[i].Length + 2, ResponseText.Length - (pathStart + values[i].Length + 2));
            }
            int startValue = ResponseText.IndexOf(":");
            int endValue = ResponseText.IndexOf(",");
            int endValue2 = ResponseText.IndexOf("}");

            // With no comma, or a brace before the comma (the last member of an object), the
            // closing brace ends the value.
            if (endValue > endValue2 || endValue < 0)
            { endValue = endValue2; }
            return ResponseText.Substring(startValue + 1, endValue - (startValue + 1)).Trim().Trim(new char[] { '"', '\''});
        }
    }

    /// <summary>
    /// String-keyed property bag: the getter returns null for a missing key instead of throwing,
    /// and the setter adds or overwrites.
    /// </summary>
    public class JSONMessage
    {
        public string this[string index]
        {
            get
            {
                if (slProperties.Keys.Contains(index))
                { return slProperties[index]; }
                else
                { return null; }
            }
            set
            {
                if(slProperties.Keys.Contains(index))
                { slProperties[index] = value; }
                else
                { slProperties.Add(index, value); }
            }
        }
        SortedList<string, string> slProperties = new SortedList<string, string>();
        public JSONMessage() { }
    }

    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Blocks until the main form closes; the two calls above must run before any window is
            // created.
            Application.Run(new Form1());
        }
    }

    public class TraderProcesses
    {
        SortedList<string, string> URLs = new SortedList<string, string>();
        SortedList<string, string> ResponseMappings = new SortedList<string, string>();
        public TraderProcesses(SortedList<string, string> TargetURLs, SortedList<string, string> Mappings)
        {
            // Keeps the caller's lists by reference, so later changes the caller makes to them are
            // seen here.
            URLs = TargetURLs;
            ResponseMappings = Mappings;
        }
        /// <summary>
        /// A "tick" URL takes priority: [TARGETPAIR] in the URL is replaced and the fixed tickbid,
        /// tickask and ticklast paths are read. Otherwise "tickFull" fetches one response and
        /// [PAIRNAME] is substituted into the tickfull* paths. Returns [bid, ask, last], or null
        /// when neither URL exists or any lookup or parse fails; network errors are outside the try
        /// and propagate.
        /// </summary>
        public decimal[] GetCurrentPrices(string PairName)
        {
            if (URLs.ContainsKey("tick"))
            {
                string Response = JSON.GetJSONResponse(URLs["tick"].Replace("[TARGETPAIR]", PairName));
                decimal[] rVals;
                try
                {
                    decimal bidPrice = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickbid"].Trim(), Response));
                    decimal askPrice = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickask"].Trim(), Response));
                    decimal lastTrade = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["ticklast"].Trim(), Response));
                    rVals = new decimal[] { bidPrice, askPrice, lastTrade };
                }
                catch { rVals = null; }
                return rVals;
            }
            else if (URLs.ContainsKey("tickFull"))
            {
                string Response = JSON.GetJSONResponse(URLs["tickFull"]);
                decimal[] rVals;
                try
                {
                    decimal bidPrice = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickfullbid"].Replace("[PAIRNAME]" , PairName).Trim(), Response));
                    decimal askPrice = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickfullask"].Replace("[PAIRNAME]", PairName).Trim(), Response));
                    decimal lastTrade = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickfulllast"].Replace("[PAIRNAME]", PairName).Trim(), Response));
                    rVals = new decimal[] { bidPrice, askPrice, lastTrade }; 
                }
                catch { rVals = null; }
                return rVals;
            }
            else { return null; }
        }

        /// <summary>
        /// Makes one tickFull request and reads every key of slMultiPairs from it, translating each
        /// key to the exchange's pair name through slPairs; a key absent from slPairs throws before
        /// the try. Failed lookups store null, the int values are ignored, and without a tickFull
        /// URL the result is empty.
        /// </summary>
        public SortedList<string, decimal[]> GetCurrentPricesAll(SortedList<string, string>slPairs, SortedList<string, int> slMultiPairs)
        {
            SortedList<string, decimal[]> rVals = new SortedList<string, decimal[]>();
            if (URLs.ContainsKey("tickFull"))
            {
                string Response = JSON.GetJSONResponse(URLs["tickFull"]);
                for(int i = 0; i < slMultiPairs.Count; i++)
                {
                    string pairName = slPairs[slMultiPairs.Keys[i]].Trim();
                    try
                    {
                        decimal bidPrice = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickfullbid"].Replace("[PAIRNAME]", pairName).Trim(), Response));
                        decimal askPrice = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickfullask"].Replace("[PAIRNAME]", pairName).Trim(), Response));
                        decimal lastTrade = decimal.Parse(JSON.ParseMessageForValue(ResponseMappings["tickfulllast"].Replace("[PAIRNAME]", pairName).Trim(), Response));
                        rVals.Add(slMultiPairs.Keys[i].Trim(), new decimal[] { bidPrice, askPrice, lastTrade });
                    }
                    catch {
                        rVals.Add(slMultiPairs.Keys[i].Trim(), null);
                    }
                }
            }
            return rVals;
        }
    }

    public static class Utils
    {
        /// <summary>
        /// Splits at every ':' and keeps only the first two pieces untrimmed, so text after a
        /// second colon is lost and a line without ':' (blank lines included) throws
        /// IndexOutOfRangeException.
        /// </summary>
        public static string[][] GetMappingsFromFile(string FileName)
        {
            string[] lines = File.ReadAllLines(FileName);
            string[][] outList = new string[lines.Length][];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] entries = lines[i].Split(new string[] { ":" }, StringSplitOptions.None);
                string[] pairList = new string[] { entries[0], entries[1] };
                outList[i] = pairList;
            }
            return outList;
        }

        public static string[][] GetURLsFromFile(string FileName)
        {
            string[] lines = File.ReadAllLines(FileName);
            string[][] outList = new string[lines.Length][];
            for (int i = 0; i < lines.Length; i++)
            {
                // Splits on "::" so the single colon after a URL scheme stays inside the value.
                string[] entries = lines[i].Split(new string[] { "::" }, StringSplitOptions.None);
                string[] pairList = new string[] { entries[0], entries[1] };
                outList[i] = pairList;
            }
            return outList;
        }

        /// <summary>
        /// Same "key:value" shape as mappings; GetExchangeInfo further splits the value on ';'.
        /// </summary>
        public static string[][] GetPairsFromFile(string FileName)
        {
            string[] lines = File.ReadAllLines(FileName);
            string[][] outList = new string[lines.Length][];
            for (int i = 0; i < lines.Length; i++)
            {
                string[] entries = lines[i].Split(new string[] { ":" }, StringSplitOptions.None);
                string[] pairList = new string[] { entries[0], entries[1] };
                outList[i] = pairList;
            }
            return outList;
        }

        /// <summary>
        /// Settings.txt lines are "key:item;item", with keys matched trimmed and lowercased; lines
        /// without ':' and unknown keys are skipped, and a repeated key appends to the same list.
        /// </summary>
        public static GlobalSettings LoadSettings()
        {
            GlobalSettings gs = new GlobalSettings();
            foreach (string entryLine in File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "/Settings/Settings.txt"))
            {
                string[] entry = entryLine.Split(new string[] { ":" }, StringSplitOptions.None);
                if (entry.Length >= 2)
                {
                    string[] entryItems = entry[1].Split(new string[] { ";" }, StringSplitOptions.None);
                    if (entry[0].Trim().ToLower() == "activecurrencies")
                    {
                        for (int i = 0; i < entryItems.Length; i++)
                        {
                            gs.ActiveCurrencies.Add(entryItems[i].Trim());
                        }
                    }
                    else if (entry[0].Trim().ToLower() == "exchanges")
                    {
                        for(int i = 0; i < entryItems.Length;i++)
                        {
                            ExchangeInfo ei = GetExchangeInfo(entryItems[i].Trim());
                            gs.Exchanges.Add(ei);
                        }
                    }
                    else if (entry[0].Trim().ToLower() == "multipairstartingcoins")
                    {
                        for (int i = 0; i < entryItems.Length; i++)
                        {
                            gs.MultiPairStarterCoins.Add(entryItems[i].Trim());
                        }
                    }
                    else if (entry[0].Trim().ToLower() == "mutlipairmaxdepth")
                    {
                        // int.Parse accepts surrounding whitespace but throws on any non-integer
                        // text.
                        gs.MultiPairMaxDepth = int.Parse(entryItems[0]);
                    }
                    else if (entry[0].Trim().ToLower() == "multipairsactivepairs")
                    {
                        // Later compared with concatenated uppercase coin names such as "ETHBTC",
                        // and only trimmed here, so entries must be written in uppercase to match.
                        string[] entryValues = entry[1].Trim().Split(new string[] { ";" }, StringSplitOptions.None);
                        for (int i = 0; i < entryValues.Length; i++)
                        {
                            gs.MultiPairsActivePairs.Add(entryValues[i].Trim());
                        }
                    }
                }
            }
            string[] LinesList = File.ReadAllLines(AppDomain.CurrentDomain.BaseDirectory + "/Settings/MultiplePairs.txt");
            // Must come after the Settings.txt loop, since GetPossiblePaths reads the starter
            // coins, depth and active pairs from gs.
            List<List<string>> outData = GetPossiblePaths(ref gs, LinesList);
            gs.MultiPairs = outData;
            // Starts at 1, skipping the first line as GetPossiblePaths does; each later line needs
            // at least four ';' fields.
            for(int i = 1; i < LinesList.Length;i++)
            {
                string[] values = LinesList[i].Split(new string[] { ";" }, StringSplitOptions.None);
                gs.MultipairPurchaseAction.Add(values[0].Trim() + values[1].Trim(), new string[] { values[2].Trim().ToLower(), values[3].Trim().ToLower() });
            }
            return gs;
        }

        /// <summary>
        /// For name X reads Settings/XJSONMappings.txt, XURLs.txt and XPairs.txt. Pair lines are
        /// "key:name;markets-y;multi-y": Pairs maps the trimmed key to the name, while the two
        /// flags add the untrimmed key with value 0 to MarketPairs or MultiPairs; fewer than three
        /// ';' fields throws.
        /// </summary>
        public static ExchangeInfo GetExchangeInfo(string ExchangeName)
        {
            ExchangeInfo ei = new ExchangeInfo(ExchangeName);
            string mappings = AppDomain.CurrentDomain.BaseDirectory + "/Settings/" + ExchangeName + "JSONMappings.txt";
            string urls = AppDomain.CurrentDomain.BaseDirectory + "/Settings/" + ExchangeName + "URLs.txt";
            string pairs = AppDomain.CurrentDomain.BaseDirectory + "/Settings/" + ExchangeName + "Pairs.txt";
            string[][] map = GetMappingsFromFile(mappings);
            for(int i = 0; i < map.Length; i++)
            {
                ei.Mappings.Add(map[i][0].Trim(), map[i][1].Trim());
            }
            string[][] URLs = Utils.GetURLsFromFile(urls);
            for (int i = 0; i < URLs.Length; i++)
            {
                ei.URLs.Add(URLs[i][0].Trim(), URLs[i][1].Trim());
            }
            string[][] ps = Utils.GetPairsFromFile(pairs);
            for (int i = 0; i < ps.Length; i++)
            {
                string[] pairSettings = ps[i][1].Split(new string[] { ";" }, StringSplitOptions.None);
                ei.Pairs.Add(ps[i][0].Trim(), pairSettings[0].Trim());
                if (pairSettings[1].Trim().ToLower() == "markets-y")
                { ei.MarketPairs.Add(ps[i][0], 0); }
                if(pairSettings[2].Trim().ToLower() == "multi-y")
                { ei.MultiPairs.Add(ps[i][0], 0); }
            }            
            return ei;
        }
        /// <summary>
        /// Collects distinct uppercase coins from the first two fields of each line after the
        /// first, permutes all of them (n! orders, 40320 for 8 coins), keeps those starting with a
        /// starter coin, cuts prefixes of length 3 to MultiPairMaxDepth, closes each into a loop
        /// and drops loops with any leg not active. MultiPairMaxDepth above the coin count indexes
        /// past a permutation and throws. Example: coins BTC, ETH, LTC, starter BTC, depth 3 yields
        /// [BTC,ETH,LTC,BTC] and [BTC,LTC,ETH,BTC].
        /// </summary>
        static List<List<string>> GetPossiblePaths(ref GlobalSettings g, string[] LinesList)
        {
            SortedList<string, int> slCoinTypes = new SortedList<string, int>();
            for (int i = 1; i < LinesList.Length; i++)
            {
                string[] Values = LinesList[i].Split(new string[] { ";" }, StringSplitOptions.None);
                if (!slCoinTypes.Keys.Contains(Values[0].Trim().ToUpper()))
                { slCoinTypes.Add(Values[0].Trim().ToUpper(), 0); }
                if (!slCoinTypes.Keys.Contains(Values[1].Trim().ToUpper()))
                { slCoinTypes.Add(Values[1].Trim().ToUpper(), 0); }
            }
            string[] strArray = new string[slCoinTypes.Count];
            for (int i = 0; i < slCoinTypes.Count; i++)
            {
                strArray[i] = slCoinTypes.Keys[i];
            }
            var permutations = EnumerableExtensions.Permutations(strArray).ToList();
            List<List<string>> PossiblePathsRaw = new List<List<string>>();
            for (int i = 0; i < permutations.Count; i++)
            {
                PossiblePathsRaw.Add(permutations[i].ToList());
            }
            for (int i = PossiblePathsRaw.Count - 1; i >= 0; i--)
            {
                // Coin names here are uppercase, so starter coins (only trimmed when loaded) must
                // be listed in uppercase.
                if (!g.MultiPairStarterCoins.Contains(PossiblePathsRaw[i][0]))
                {
                    PossiblePathsRaw.Remove(PossiblePathsRaw[i]);
                }           
            }
            SortedList<string, List<string>> listSorted = new SortedList<string, List<string>>();
            for (int j = 3; j <= g.MultiPairMaxDepth; j++)
            {
                for (int i = 0; i < PossiblePathsRaw.Count; i++)
                {
                    if (g.MultiPairStarterCoins.Contains(PossiblePathsRaw[i][0].Trim().ToUpper()))
                    {
                        string entry = "";
                        List<string> iList = new List<string>();
                        for (int x = 0; x < j; x++)
                        {
                            entry += PossiblePathsRaw[i][x].Trim().ToUpper();
                            iList.Add(PossiblePathsRaw[i][x].Trim().ToUpper());
                        }
                        // Permutations can share a prefix, e.g. [A,B,C,D,E] and [A,B,C,E,D] both
                        // give "ABC" at depth 3, so the joined name dedupes; the SortedList also
                        // orders the result by that name, not by depth.
                        if(!listSorted.Keys.Contains(entry))
                        { listSorted.Add(entry, iList); }
                        
                    }
                }
            }
            PossiblePathsRaw.Clear();
            for(int i = 0;i < listSorted.Count;i++)
            {
                PossiblePathsRaw.Add(listSorted[listSorted.Keys[i]]);
            }
            for (int i = 0; i < PossiblePathsRaw.Count; i++)
            {
                // These are the same list objects held in listSorted, now closed: [BTC,ETH,LTC]
                // becomes [BTC,ETH,LTC,BTC].
                PossiblePathsRaw[i].Add(PossiblePathsRaw[i][0]);
            }
            // Iterates backwards so a removal never shifts an unvisited index, and breaks after
            // removing because that loop is gone.
            for (int i = PossiblePathsRaw.Count - 1; i >= 0; i--)
            {
                for (int x = 1; x < PossiblePathsRaw[i].Count; x++)
                {
                    // A leg passes in either orientation: BTC then ETH is kept if "ETHBTC" or
                    // "BTCETH" is active.
                    string entry = PossiblePathsRaw[i][x] + PossiblePathsRaw[i][x - 1];
                    if (!g.MultiPairsActivePairs.Contains(entry))
                    {
                        entry = PossiblePathsRaw[i][x - 1] + PossiblePathsRaw[i][x];
                        if (!g.MultiPairsActivePairs.Contains(entry))
                        {
                            PossiblePathsRaw.Remove(PossiblePathsRaw[i]);
                            break;
                        }
                    }
                }
            }
            return PossiblePathsRaw;
        }
    }

    public class CombinationGenerator<T>
    {
        public IEnumerable<List<T>> ProduceWithRecursion(List<T> allValues)
        {
            // Each mask from 0 to 2^Count - 1 is one subset; for {a,b,c}, mask 5 (binary 101)
            // yields [a,c].
            int len = 1 << allValues.Count;

            for (int i = 0; i < len; i++)
            {
                yield return ConstructSetFromBits(i).Select(n => allValues[n]).ToList();
            }
        }

        /// <summary>
        /// Yields indices of set bits, lowest first, by halving i: 6 gives 1 then 2.
        /// </summary>
        IEnumerable<int> ConstructSetFromBits(int i)
        {
            for (int n = 0; i != 0; i /= 2, n++)
            {
                if ((i & 1) != 0)
                    yield return n;
            }
        }
        /// <summary>
        /// Builds every subset eagerly, taking element j when bit j is clear, so mask 0 gives the
        /// full list and the last mask the empty one; for {a,b} the order is [a,b], [b], [a], [].
        /// </summary>
        public List<List<T>> ProduceWithoutRecursion(List<T> allValues)
        {
            List<List<T>> powerSet=new List<List<T>>();
            var loopTill = 1 << allValues.Count;
            for (int i = 0; i < loopTill; i++)
            {
                var list = new List<T>();
                for (int j = 0; j < allValues.Count; j++)
                {
                    if ((i & (1 << j)) == 0)
                    {
                        list.Add(allValues[j]);
                    }
                }
                powerSet.Add(list);
            }

            return powerSet;
        }
    }

    public static class EnumerableExtensions
    {
        /// <summary>
        /// An iterator, so the null check runs only when enumeration begins; yields item, then
        /// source.
        /// </summary>
        static IEnumerable<TSource> Prepend<TSource>(this IEnumerable<TSource> source, TSource item)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            yield return item;
            foreach (var v in source)
                yield return v;
        }
        /// <summary>
        /// For each element s, permutes the list with s's position removed and prepends s; lists of
        /// 0 or 1 items return themselves as a single permutation. [A,B,C] gives ABC, ACB, BAC,
        /// BCA, CAB, CBA. IndexOf removes the first equal item, so repeated values yield repeated
        /// sequences, e.g. [A,A] gives AA twice.
        /// </summary>
        public static IEnumerable<IEnumerable<TSource>> Permutations<TSource>(this IEnumerable<TSource> source)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));

            var list = source.ToList();
            if (list.Count > 1)
                return from s in list
                       from p in Permutations(list.Take(list.IndexOf(s)).Concat(list.Skip(list.IndexOf(s) + 1)))
                       select p.Prepend(s);

            return new[] { list };
        }
    }
}
