/*
 * Shows the configured multi-pair paths when the window loads and, on each click of the button,
 * asks every configured exchange for prices and lists them below those paths. Form1_Load fills gs
 * and pathsText once, and btnGetPrices_Click reuses both, so each click rebuilds the whole output
 * from the paths text rather than adding to the last result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace JsonHandler
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// Null until Form1_Load runs; the click handler reads its exchanges.
        /// </summary>
        GlobalSettings gs;
        string pathsText = "";

        public Form1()
        {
            InitializeComponent();
        }

        private void Form1_Load(object sender, EventArgs e)
        {
            gs = Utils.LoadSettings();
            pathsText = "Multi-pair paths:" + Environment.NewLine;
            for (int i = 0; i < gs.MultiPairs.Count; i++)
            {
                // Each path is a sequence of coins joined with " > ", so BTC, ETH, LTC, BTC gives
                // the line "BTC > ETH > LTC > BTC".
                pathsText += string.Join(" > ", gs.MultiPairs[i]) + Environment.NewLine;
            }
            txtOutput.Text = pathsText;
        }

        private void btnGetPrices_Click(object sender, EventArgs e)
        {
            // Starting from pathsText keeps the paths at the top and replaces any earlier price
            // list instead of adding to it.
            string text = pathsText;
            for (int i = 0; i < gs.Exchanges.Count; i++)
            {
                text += Environment.NewLine + gs.Exchanges[i].Name + Environment.NewLine;
                text += PricesText("Active pairs", gs.Exchanges[i].GetActivePairsPrices());
                text += PricesText("Multi pairs", gs.Exchanges[i].GetMultipairsPrices());
            }
            txtOutput.Text = text;
        }

        string PricesText(string Title, SortedList<string, decimal[]> Prices)
        {
            string text = "  " + Title + ":" + Environment.NewLine;
            for (int i = 0; i < Prices.Count; i++)
            {
                // Keys are read by index, so pairs are printed in the list's sorted key order.
                decimal[] p = Prices[Prices.Keys[i]];
                // A null array means the exchange gave no price for that pair. Otherwise indexes
                // 0, 1 and 2 hold bid, ask and last, so ETHBTC with {0.05, 0.06, 0.055} prints
                // "ETHBTC: bid 0.05, ask 0.06, last 0.055".
                if (p == null)
                { text += "    " + Prices.Keys[i] + ": no price" + Environment.NewLine; }
                else
                { text += "    " + Prices.Keys[i] + ": bid " + p[0] + ", ask " + p[1] + ", last " + p[2] + Environment.NewLine; }
            }
            return text;
        }
    }
}
