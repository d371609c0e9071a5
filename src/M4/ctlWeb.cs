using System.Drawing;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// A web page in a document of the main window (chatbot and the help menu's web links).
    /// </summary>
    public class ctlWeb : UserControl
    {
        public string URL;
        public string Title;
        public WebBrowser WebBrowser1;

        public ctlWeb(string url, string title, frmMain main)
        {
            URL = url;
            Title = title;
            InitializeComponent();
            WebBrowser1.Navigate(URL);
        }

        private void InitializeComponent()
        {
            WebBrowser1 = new WebBrowser();
            SuspendLayout();
            WebBrowser1.Name = "WebBrowser1";
            WebBrowser1.Dock = DockStyle.Fill;
            Controls.Add(WebBrowser1);
            Name = "ctlWeb";
            Size = new Size(800, 600);
            ResumeLayout(false);
        }
    }
}
