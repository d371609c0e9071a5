using System;
using System.Drawing;
using System.Windows.Forms;
using M4.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4
{
    /// <summary>
    /// Picks the colours of the settings: rising and falling prices of the market watch, up and
    /// down ticks and drawing tools of the charts, and the market watch font.
    /// </summary>
    public partial class frmColor : NForm
    {
        private AppSettings _settings;
        private readonly Button[] _swatches = new Button[6];
        /// <summary>
        /// The order must match the cases of Get and Set and the swatch buttons; index 5 is the
        /// market watch font.
        /// </summary>
        private static readonly string[] Names = { "Market watch up price", "Market watch down price", "Chart up tick", "Chart down tick", "Drawing tools", "Market watch font" };

        public frmColor()
        {
            InitializeComponent();
        }

        /// <summary>Shows the colours of these settings; a chosen colour is written to them at once.</summary>
        public void Edit(AppSettings settings)
        {
            // Must run before any swatch is clicked, because Get and Set read and write these
            // settings.
            _settings = settings;
            for (var i = 0; i < _swatches.Length; i++)
                _swatches[i].BackColor = Get(i);
        }

        private Color Get(int index)
        {
            switch (index)
            {
                case 0: return _settings.FontSettings.UpPriceColor;
                case 1: return _settings.FontSettings.DownPriceColor;
                case 2: return _settings.ChartColorSettings.UpTickColor;
                case 3: return _settings.ChartColorSettings.DownTickColor;
                case 4: return _settings.ChartColorSettings.ToolColor;
                // Index 5 and any unmatched index end up here.
                default: return _settings.GeneralSettings.Color;
            }
        }

        private void Set(int index, Color color)
        {
            switch (index)
            {
                case 0: _settings.FontSettings.UpPriceColor = color; break;
                case 1: _settings.FontSettings.DownPriceColor = color; break;
                case 2: _settings.ChartColorSettings.UpTickColor = color; break;
                case 3: _settings.ChartColorSettings.DownTickColor = color; break;
                case 4: _settings.ChartColorSettings.ToolColor = color; break;
                default: _settings.GeneralSettings.Color = color; break;
            }
        }

        private void swatch_Click(object sender, EventArgs e)
        {
            // Every swatch shares this handler, and its position in the array selects the setting.
            var index = Array.IndexOf(_swatches, sender);
            using (var dialog = new ColorDialog { Color = Get(index) })
            {
                // Cancelling leaves both the setting and the swatch unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                // Written straight into the settings object, and closing the form does not undo
                // it.
                Set(index, dialog.Color);
                _swatches[index].BackColor = dialog.Color;
            }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            for (var i = 0; i < _swatches.Length; i++)
            {
                Controls.Add(new Label { Location = new Point(12, 16 + i * 32), Size = new Size(170, 20), Text = Names[i] });
                _swatches[i] = new Button { Location = new Point(190, 12 + i * 32), Name = "btnColor" + i, Size = new Size(60, 24), FlatStyle = FlatStyle.Flat };
                _swatches[i].Click += new EventHandler(swatch_Click);
                Controls.Add(_swatches[i]);
            }
            var btnClose = new NButton { DialogResult = DialogResult.OK, Location = new Point(170, 212), Name = "btnClose", Size = new Size(80, 26), Text = "Close" };
            Controls.Add(btnClose);
            AcceptButton = btnClose;
            ClientSize = new Size(264, 250);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "frmColor";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Colors";
            ResumeLayout(false);
        }
    }
}
