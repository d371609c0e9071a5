using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using M4.Properties;
using Nevron.UI.WinForm.Controls;

namespace M4.Forms
{
    /// <summary>
    /// The settings window: one page per section of the user's settings. Save writes
    /// Res\userSettings.xml and applies the settings to the main window.
    /// </summary>
    public partial class frmSettings : NForm
    {
        private readonly frmMain _main;
        private readonly DDFDataManager _ctlData;
        private readonly ctlChart _chart;
        private readonly frmColor _color;
        private readonly AppSettings _settings;

        private TabControl tabSettings;
        private Panel pnlButtons;
        private NButton btnSave;
        private NButton btnCancel;
        private NButton btnColors;
        private NCheckBox chkShowMarketIndices;
        private NTextBox txtMarketIndices;

        public static frmSettings GetInstance(frmMain main, DDFDataManager ctlData, ctlChart chart, frmColor color)
        {
            // Callers get null when there is no main window and must check for it.
            return main == null ? null : new frmSettings(main, ctlData, chart, color);
        }

        private frmSettings(frmMain main, DDFDataManager ctlData, ctlChart chart, frmColor color)
        {
            _main = main;
            _ctlData = ctlData;
            _chart = chart;
            _color = color;
            // The dialog edits a copy, so Cancel leaves main.AppSettings untouched; the
            // PropertyGrids change the copy's sections directly.
            _settings = main.AppSettings.Copy();
            InitializeComponent();
            // These pages follow the Market Indices page, which InitializeComponent added first.
            AddPage("General", _settings.GeneralSettings);
            AddPage("Workspace", _settings.FontSettings);
            AddPage("Sound", _settings.SoundSettings);
            AddPage("Orders", _settings.OrderSettings);
            AddPage("PiBridge", _settings.PiBridgeSetting);
            AddPage("Chart", _settings.ChartColorSettings);
            chkShowMarketIndices.Checked = _settings.MarketIndicesSettings.ShowMarketIndices;
            // The map is flattened to one pair per index, e.g. NSE with NIFTY 50 and NIFTY BANK
            // gives "NSE:NIFTY 50,NSE:NIFTY BANK"; btnSave_Click parses it back.
            txtMarketIndices.Text = string.Join(",", _settings.MarketIndicesSettings.MarketIndicesMap.SelectMany(e => e.Value.Select(i => e.Key + ":" + i)));
        }

        private void AddPage(string title, object section)
        {
            var page = new TabPage(title);
            page.Controls.Add(new PropertyGrid { Dock = DockStyle.Fill, SelectedObject = section, ToolbarVisible = false });
            tabSettings.TabPages.Add(page);
        }

        /// <summary>
        /// Puts the market indices window back where it was left and applies the settings; with
        /// mainWindowLoading false the indices window follows the settings.
        /// </summary>
        public void Marketindicesrestore(bool mainWindowLoading)
        {
            var indices = frmMarketIndices.Instance(_main, _ctlData);
            // A saved location or size is applied only when one is set; otherwise the window keeps
            // its default placement.
            if (!Settings.Default.LastLocationMarketIndices.IsEmpty)
            {
                indices.StartPosition = FormStartPosition.Manual;
                indices.Location = Settings.Default.LastLocationMarketIndices;
            }
            if (!Settings.Default.LastSizeMarketIndices.IsEmpty)
                indices.Size = Settings.Default.LastSizeMarketIndices;
            _main.ApplyUserApplSettings(_main.AppSettings, mainWindowLoading);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // "EXCHANGE:INDEX" pairs, e.g. "NSE:NIFTY 50,BSE:SENSEX".
            var map = new Dictionary<string, List<string>>();
            // Entries without a colon are dropped, and anything after a second colon is ignored
            // ("NSE:A:B" gives NSE, A). Duplicate indices are kept.
            foreach (var pair in txtMarketIndices.Text.Split(',').Select(p => p.Split(':')).Where(p => p.Length >= 2))
            {
                var exchange = pair[0].Trim();
                if (!map.ContainsKey(exchange))
                    map[exchange] = new List<string>();
                map[exchange].Add(pair[1].Trim());
            }
            _settings.MarketIndicesSettings.ShowMarketIndices = chkShowMarketIndices.Checked;
            // The whole map is replaced, so an empty box saves no indices.
            _settings.MarketIndicesSettings.MarketIndicesMap = map;
            // The file is written before the copy becomes the live settings.
            _settings.Save(Application.StartupPath + @"\Res\userSettings.xml");
            // From here on both main window properties refer to this dialog's copy itself.
            _main.AppSettings = _settings;
            _main.UserApplicationSettings = _settings;
            _main.ApplyUserApplSettings(_settings, false);
            DialogResult = DialogResult.OK;
            Close();
        }

        private void btnColors_Click(object sender, EventArgs e)
        {
            // A shared frmColor is reused and left to its owner; one made here is disposed after
            // use.
            var colors = _color ?? new frmColor();
            colors.Edit(_settings);
            colors.ShowDialog(this);
            if (_color == null)
                colors.Dispose();
            // Repaints so that colour changes made in the dialog show.
            Refresh();
        }

        private void InitializeComponent()
        {
            tabSettings = new TabControl();
            pnlButtons = new Panel();
            btnSave = new NButton();
            btnCancel = new NButton();
            btnColors = new NButton();
            chkShowMarketIndices = new NCheckBox();
            txtMarketIndices = new NTextBox();
            var indicesPage = new TabPage("Market Indices");
            var lblIndices = new Label();
            SuspendLayout();
            tabSettings.Dock = DockStyle.Fill;
            tabSettings.Name = "tabSettings";
            chkShowMarketIndices.Location = new Point(12, 12);
            chkShowMarketIndices.Size = new Size(250, 22);
            chkShowMarketIndices.Name = "chkShowMarketIndices";
            chkShowMarketIndices.Text = "Show market indices";
            lblIndices.Location = new Point(12, 42);
            lblIndices.Size = new Size(400, 18);
            lblIndices.Text = "Indices (EXCHANGE:INDEX, comma separated)";
            txtMarketIndices.Location = new Point(12, 62);
            txtMarketIndices.Size = new Size(420, 22);
            txtMarketIndices.Name = "txtMarketIndices";
            indicesPage.Controls.Add(chkShowMarketIndices);
            indicesPage.Controls.Add(lblIndices);
            indicesPage.Controls.Add(txtMarketIndices);
            tabSettings.TabPages.Add(indicesPage);
            btnColors.Location = new Point(10, 8);
            btnColors.Name = "btnColors";
            btnColors.Size = new Size(90, 26);
            btnColors.Text = "Colors...";
            btnColors.Click += new EventHandler(btnColors_Click);
            btnSave.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnSave.Location = new Point(270, 8);
            btnSave.Name = "btnSave";
            btnSave.Size = new Size(80, 26);
            btnSave.Text = "Save";
            btnSave.Click += new EventHandler(btnSave_Click);
            btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(360, 8);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(80, 26);
            btnCancel.Text = "Cancel";
            // as wide as the window before the buttons anchored to its right go in
            pnlButtons.Dock = DockStyle.Bottom;
            pnlButtons.Size = new Size(450, 42);
            pnlButtons.Controls.Add(btnColors);
            pnlButtons.Controls.Add(btnSave);
            pnlButtons.Controls.Add(btnCancel);
            AcceptButton = btnSave;
            CancelButton = btnCancel;
            ClientSize = new Size(450, 460);
            Controls.Add(tabSettings);
            Controls.Add(pnlButtons);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmSettings";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Settings";
            ResumeLayout(false);
        }
    }
}
