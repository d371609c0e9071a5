using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// A free window holding a document's control (a chart, or the Default market watch) taken out
    /// of the main window; closing it puts the control back into its former parent.
    /// </summary>
    public class frmPopoutChart : Form
    {
        /// <summary>The parent the control came from.</summary>
        public Control _myParent;

        /// <summary>The control shown; when not set, the control placed in the window is taken.</summary>
        public Control _client;

        public frmPopoutChart()
        {
            InitializeComponent();
            if (File.Exists(Global.IconPath))
                Icon = Icon.ExtractAssociatedIcon(Global.IconPath);
        }

        private Control Client
        {
            get { return _client ?? (Controls.Count > 0 ? Controls[0] : null); }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            var data = Client as DDFDataManager;
            if (data != null)
            {
                data.PoppedOut = true;
                data.PopoutForm = this;
            }
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel)
                return;
            Control client = Client;
            if (client == null || _myParent == null || _myParent.IsDisposed)
                return;
            client.Parent = _myParent;
            var data = client as DDFDataManager;
            if (data != null)
            {
                data.PoppedOut = false;
                data.PopoutForm = null;
                Global.DefaultMwPopout = false;
            }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(900, 520);
            Name = "frmPopoutChart";
            ShowInTaskbar = true;
            StartPosition = FormStartPosition.CenterScreen;
            ResumeLayout(false);
        }
    }
}
