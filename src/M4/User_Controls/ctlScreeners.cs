using System.Drawing;
using System.Windows.Forms;

namespace M4.User_Controls
{
    /// <summary>
    /// The screeners window held by the main window; the program gives it no contents of its own.
    /// </summary>
    public class ctlScreeners : UserControl
    {
        public ctlScreeners()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            Name = "ctlScreeners";
            Size = new Size(600, 400);
            ResumeLayout(false);
        }
    }
}
