using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;

namespace M4.User_Controls
{
    /// <summary>
    /// Reads the RSS news feeds listed in Global.ActiveNewsFeeds; a double click on a story opens
    /// its link in a web document.
    /// </summary>
    public class NewsReader : UserControl
    {
        private ComboBox cboFeeds;
        private Button btnRefresh;
        private Label lblStatus;
        private DataGridView dgvNews;
        private TextBox txtDescription;

        public NewsReader()
        {
            InitializeComponent();
            // One URL per line, with CRLF or LF, trimmed and without duplicates. A line of only
            // spaces becomes an empty entry, which ReadFeed skips.
            cboFeeds.Items.AddRange(Global.ActiveNewsFeeds.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries)
                .Select(f => f.Trim()).Distinct().ToArray<object>());
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Setting the index raises SelectedIndexChanged, which reads the first feed.
            if (cboFeeds.Items.Count > 0)
                cboFeeds.SelectedIndex = 0;
        }

        private void cboFeeds_SelectedIndexChanged(object sender, EventArgs e)
        {
            ReadFeed(cboFeeds.Text);
        }

        private void btnRefresh_Click(object sender, EventArgs e)
        {
            ReadFeed(cboFeeds.Text);
        }

        /// <summary>Downloads the feed off the UI thread and lists its items.</summary>
        private void ReadFeed(string url)
        {
            // Guards against an empty or blank entry.
            if (url == "")
                return;
            dgvNews.Rows.Clear();
            txtDescription.Text = "";
            lblStatus.Text = "Reading " + url + " ...";
            // Must be called on the UI thread: the continuation runs on the context captured here
            // and touches the grid and label directly.
            Task.Run(() =>
            {
                XmlDocument doc = new XmlDocument();
                using (WebClient client = new WebClient())
                    doc.LoadXml(client.DownloadString(url));
                return doc;
            }).ContinueWith(t =>
            {
                // A failed download or malformed XML ends here, and the list stays empty.
                if (t.IsFaulted)
                {
                    lblStatus.Text = "Unable to read " + url + ": " + t.Exception.GetBaseException().Message;
                    return;
                }
                // Only item elements without a namespace match, as in RSS 2.0. A feed with none
                // lists 0 stories.
                foreach (XmlNode item in t.Result.SelectNodes("//item"))
                {
                    // the row carries its story before it is added: adding selects it
                    DataGridViewRow row = new DataGridViewRow { Tag = new[] { item["link"]?.InnerText, item["description"]?.InnerText } };
                    row.CreateCells(dgvNews, item["title"]?.InnerText, item["pubDate"]?.InnerText);
                    dgvNews.Rows.Add(row);
                }
                lblStatus.Text = dgvNews.Rows.Count + " stories";
            }, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void dgvNews_SelectionChanged(object sender, EventArgs e)
        {
            if (dgvNews.CurrentRow != null)
                txtDescription.Text = ((string[])dgvNews.CurrentRow.Tag)[1];
        }

        private void dgvNews_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // A double click on the header gives row -1. Without a main window there is nothing to
            // open the link in.
            if (e.RowIndex < 0 || frmMain.GInstance == null)
                return;
            string link = ((string[])dgvNews.Rows[e.RowIndex].Tag)[0];
            if (!string.IsNullOrEmpty(link))
                frmMain.GInstance.OpenURL(link.Trim(), Convert.ToString(dgvNews.Rows[e.RowIndex].Cells[0].Value));
        }

        private void InitializeComponent()
        {
            cboFeeds = new ComboBox();
            btnRefresh = new Button();
            lblStatus = new Label();
            dgvNews = new DataGridView();
            txtDescription = new TextBox();
            Panel pnlTop = new Panel();
            ((System.ComponentModel.ISupportInitialize)dgvNews).BeginInit();
            SuspendLayout();
            pnlTop.Dock = DockStyle.Top;
            pnlTop.Height = 32;
            cboFeeds.Name = "cboFeeds";
            cboFeeds.DropDownStyle = ComboBoxStyle.DropDownList;
            cboFeeds.SetBounds(4, 5, 360, 23);
            cboFeeds.SelectedIndexChanged += cboFeeds_SelectedIndexChanged;
            btnRefresh.Name = "btnRefresh";
            btnRefresh.Text = "Refresh";
            btnRefresh.SetBounds(370, 4, 75, 24);
            btnRefresh.Click += btnRefresh_Click;
            lblStatus.Name = "lblStatus";
            lblStatus.SetBounds(452, 8, 400, 20);
            pnlTop.Controls.AddRange(new Control[] { cboFeeds, btnRefresh, lblStatus });
            dgvNews.Name = "dgvNews";
            dgvNews.Dock = DockStyle.Fill;
            dgvNews.AllowUserToAddRows = false;
            dgvNews.ReadOnly = true;
            dgvNews.RowHeadersVisible = false;
            dgvNews.MultiSelect = false;
            dgvNews.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            dgvNews.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            dgvNews.Columns.Add("Title", "Title");
            dgvNews.Columns.Add("Date", "Date");
            dgvNews.SelectionChanged += dgvNews_SelectionChanged;
            dgvNews.CellDoubleClick += dgvNews_CellDoubleClick;
            txtDescription.Name = "txtDescription";
            txtDescription.Dock = DockStyle.Bottom;
            txtDescription.Multiline = true;
            txtDescription.ReadOnly = true;
            txtDescription.ScrollBars = ScrollBars.Vertical;
            txtDescription.Height = 100;
            Controls.Add(dgvNews);
            Controls.Add(txtDescription);
            Controls.Add(pnlTop);
            Name = "NewsReader";
            Size = new Size(700, 450);
            ((System.ComponentModel.ISupportInitialize)dgvNews).EndInit();
            ResumeLayout(false);
        }
    }
}
