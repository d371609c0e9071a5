/*
 * Keeps one window that lists market indices with their value, change and percent change as the
 * broker feed pushes them. Instance makes or reuses the window, and SubscribeIndex adds one grid
 * row per configured index and subscribes it. Each index's "exchange|name" key goes into MIndexL
 * in step with its row, so an update finds its row by list position. Updates arrive as JSON text
 * on the feed's event, are moved to the UI thread, and fill the matching row and _indices. A user
 * close hides the window, unsubscribes, and clears the rows and the static lists, so a later
 * SubscribeIndex starts afresh.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Newtonsoft.Json.Linq;
using Nevron.UI.WinForm.Controls;
using Obbetro;

namespace M4.Forms
{
    /// <summary>
    /// The market indices window: the indices of MIndex (exchange to index names, from the
    /// settings) with their values from the broker feed. One window serves the whole program.
    /// </summary>
    public class frmMarketIndices : Form
    {
        private static frmMarketIndices _instance;

        /// <summary>Indices to show: exchange to index names.</summary>
        public static Dictionary<string, List<string>> MIndex = new Dictionary<string, List<string>>();

        /// <summary>Subscribed indices as "exchange|name", in row order.</summary>
        public static List<string> MIndexL = new List<string>();

        /// <summary>Last value of each subscribed index by "exchange|name".</summary>
        public static Dictionary<string, double> _indices = new Dictionary<string, double>();

        private frmMain _main;
        private DDFDataManager _data;
        /// <summary>
        /// True while Feed_IndexUpdateEvent is attached, so SubscribeIndex attaches it only once
        /// and UnsubscribeIndex detaches it only if attached.
        /// </summary>
        private bool _listening;

        internal NDataGridView nDataGridView1;

        private frmMarketIndices(frmMain main)
        {
            _main = main;
            InitializeComponent();
            // kept above the main window, which takes the focus back when it shows this one
            Owner = main;
            if (File.Exists(Global.IconPath))
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
            // An empty saved location or size keeps the designer's defaults: centred on screen at
            // 430 x 140.
            if (!Properties.Settings.Default.LastLocationMarketIndices.IsEmpty)
            {
                StartPosition = FormStartPosition.Manual;
                Location = Properties.Settings.Default.LastLocationMarketIndices;
            }
            if (!Properties.Settings.Default.LastSizeMarketIndices.IsEmpty)
                Size = Properties.Settings.Default.LastSizeMarketIndices;
        }

        /// <summary>The one indices window; made again if it was disposed.</summary>
        public static frmMarketIndices Instance(frmMain main, DDFDataManager data)
        {
            if (_instance == null || _instance.IsDisposed)
                _instance = new frmMarketIndices(main);
            // A null data manager keeps the one set by an earlier call.
            if (data != null)
                _instance._data = data;
            return _instance;
        }

        private static MarketDataSource Feed
        {
            get
            {
                ObbetroApi api = ObbetroApi.Instance(Global.data_server, Global.feed_server);
                // Null when the API, its broadcaster or its feed is missing; both subscribe
                // methods then do nothing.
                return api == null || api.Broadcaster == null ? null : api.Broadcaster.MarketDataSource;
            }
        }

        /// <summary>Adds a row for each index of MIndex not yet shown and subscribes it at the feed.</summary>
        public void SubscribeIndex()
        {
            MarketDataSource feed = Feed;
            if (feed == null)
                return;
            if (!_listening)
            {
                feed.IndexUpdateEvent += Feed_IndexUpdateEvent;
                _listening = true;
            }
            foreach (KeyValuePair<string, List<string>> exchange in MIndex)
            {
                foreach (string index in exchange.Value)
                {
                    string name = index.Trim();
                    string key = exchange.Key + "|" + name;
                    // Blank names and indices already listed are skipped, so a repeat call adds
                    // only new ones; the key and the row are appended together, which keeps their
                    // positions aligned.
                    if (name.Length == 0 || MIndexL.Contains(key))
                        continue;
                    MIndexL.Add(key);
                    nDataGridView1.Rows.Add(exchange.Key, name, "", "", "");
                    feed.SubscribeIndex(exchange.Key, name);
                }
            }
        }

        /// <summary>Stops the feed of the subscribed indices; the caller clears the rows and lists.</summary>
        public void UnsubscribeIndex()
        {
            MarketDataSource feed = Feed;
            if (feed == null)
                return;
            foreach (string key in MIndexL)
            {
                string[] parts = key.Split('|');
                feed.UnsubscribeIndex(parts[0], parts[1]);
            }
            if (_listening)
            {
                feed.IndexUpdateEvent -= Feed_IndexUpdateEvent;
                _listening = false;
            }
        }

        private void Feed_IndexUpdateEvent(string data)
        {
            if (IsDisposed)
                return;
            if (InvokeRequired)
            {
                // The feed event can come on another thread and the grid may only be touched on
                // the UI thread, so the call is posted there without waiting.
                BeginInvoke(new MethodInvoker(() => Feed_IndexUpdateEvent(data)));
                return;
            }
            JObject index = JObject.Parse(data);
            // Built in the same shape as in SubscribeIndex; an update for an index that is not
            // listed finds no row and is dropped.
            string key = (string)index["exchange"] + "|" + ((string)index["index_name"] ?? "").Trim();
            int row = MIndexL.IndexOf(key);
            if (row < 0 || row >= nDataGridView1.Rows.Count)
                return;
            // A missing value or close reads as 0.
            double value = (double?)index["index_value"] ?? 0;
            double close = (double?)index["close"] ?? 0;
            _indices[key] = value;
            DataGridViewRow r = nDataGridView1.Rows[row];
            r.Cells["Value"].Value = value.ToString("0.00", CultureInfo.InvariantCulture);
            // Change and percent are only shown with a positive close, which avoids dividing by
            // zero. Example: value 22150 and close 22000 give 150.00 and 0.68, in the up colour.
            if (close > 0)
            {
                r.Cells["Change"].Value = (value - close).ToString("0.00", CultureInfo.InvariantCulture);
                r.Cells["PercentChange"].Value = ((value - close) / close * 100).ToString("0.00", CultureInfo.InvariantCulture);
                r.DefaultCellStyle.ForeColor = value >= close ? Global.MwupPrice : Global.MwdownPrice;
            }
        }

        /// <summary>Closing only hides the window and stops its feed, as the View menu does.</summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Closes for any other reason, such as the program exiting, go ahead normally.
            if (e.CloseReason != CloseReason.UserClosing)
                return;
            // Cancelling and hiding keeps the instance alive for Instance to reuse.
            e.Cancel = true;
            Hide();
            // Runs before MIndexL is cleared, since it walks that list to unsubscribe.
            UnsubscribeIndex();
            nDataGridView1.Rows.Clear();
            MIndexL.Clear();
            _indices.Clear();
            if (_main != null && _main.mnuViewIndices != null)
                _main.mnuViewIndices.Checked = false;
        }

        private void InitializeComponent()
        {
            nDataGridView1 = new NDataGridView();
            ((System.ComponentModel.ISupportInitialize)nDataGridView1).BeginInit();
            SuspendLayout();
            // 
            // nDataGridView1
            // 
            nDataGridView1.AllowUserToAddRows = false;
            nDataGridView1.AllowUserToDeleteRows = false;
            nDataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            nDataGridView1.Columns.Add("Exchange", "Exchange");
            nDataGridView1.Columns.Add("Index", "Index");
            nDataGridView1.Columns.Add("Value", "Value");
            nDataGridView1.Columns.Add("Change", "Change");
            nDataGridView1.Columns.Add("PercentChange", "% Change");
            nDataGridView1.Dock = DockStyle.Fill;
            nDataGridView1.Name = "nDataGridView1";
            nDataGridView1.ReadOnly = true;
            nDataGridView1.RowHeadersVisible = false;
            nDataGridView1.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // frmMarketIndices
            // 
            // not scaled when the settings' font is set after the size the user left it at
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(430, 140);
            Controls.Add(nDataGridView1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmMarketIndices";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Market Indices";
            ((System.ComponentModel.ISupportInitialize)nDataGridView1).EndInit();
            ResumeLayout(false);
        }
    }
}
