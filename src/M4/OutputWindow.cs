using System;
using System.Drawing;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// The message pane under the default market watch: one list each for orders and alerts,
    /// exchange messages, order status and connection status, newest first. Safe to call from
    /// feed threads.
    /// </summary>
    public class OutputWindow : UserControl
    {
        /// <summary>
        /// Each value is used as an index into imgIcons, so this order must match the icon array in
        /// the constructor.
        /// </summary>
        public enum OutputIcon
        {
            Info,
            CheckMark,
            Report,
            Warning,
            Chart
        }

        private readonly TabControl tabOutput = new TabControl();
        private readonly ListView lvOrdersAndAlerts;
        private readonly ListView lvExchangeMessages;
        private readonly ListView lvOrderStatus;
        private readonly ListView lvConnection;
        private readonly ImageList imgIcons = new ImageList();

        public OutputWindow()
        {
            // Added in OutputIcon order: Info gets index 0, Chart index 4. Reordering either list
            // shows the wrong icons.
            foreach (Icon icon in new[] { SystemIcons.Information, SystemIcons.Shield, SystemIcons.Asterisk, SystemIcons.Warning, SystemIcons.Application })
                imgIcons.Images.Add(icon.ToBitmap());
            lvOrdersAndAlerts = AddList("Orders and Alerts");
            lvExchangeMessages = AddList("Exchange Messages");
            lvOrderStatus = AddList("Order Status");
            lvConnection = AddList("Connection");
            tabOutput.Dock = DockStyle.Fill;
            Controls.Add(tabOutput);
            Name = "OutputWindow";
            Size = new Size(600, 120);
            // the handle at once: the lists are filled from the broker's threads through it
            CreateHandle();
        }

        private ListView AddList(string title)
        {
            var list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true, SmallImageList = imgIcons, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            list.Columns.Add("Time", 140);
            list.Columns.Add("Message", 900);
            list.Columns.Add("Detail", 150);
            var page = new TabPage(title);
            page.Controls.Add(list);
            tabOutput.TabPages.Add(page);
            return list;
        }

        public void DisplayOrdersAndAlerts(string message, OutputIcon icon)
        {
            // The time is taken at the call, in the current culture's format. The two status lists
            // take the caller's own time string instead.
            Add(lvOrdersAndAlerts, message, icon, "", DateTime.Now.ToString(), SystemColors.WindowText);
        }

        public void DisplayExchangeMessage(string message, OutputIcon icon)
        {
            Add(lvExchangeMessages, message, icon, "", DateTime.Now.ToString(), SystemColors.WindowText);
        }

        public void DisplayOrdStsMessage(string message, OutputIcon icon, string detail, string time, Color color)
        {
            Add(lvOrderStatus, message, icon, detail, time, color);
        }

        public void DisplayConnectionStatus(string message, OutputIcon icon, string detail, string time, Color color)
        {
            Add(lvConnection, message, icon, detail, time, color);
        }

        private void Add(ListView list, string message, OutputIcon icon, string detail, string time, Color color)
        {
            // This works only because the constructor creates the handle. Without a handle,
            // InvokeRequired is false and a feed thread would touch the list directly.
            if (InvokeRequired)
            {
                // BeginInvoke does not wait, so the feed thread never blocks on the UI.
                BeginInvoke(new MethodInvoker(() => Add(list, message, icon, detail, time, color)));
                return;
            }
            var item = new ListViewItem(new[] { time, message, detail }, (int)icon) { ForeColor = color };
            // Inserting at 0 keeps the newest message on top.
            list.Items.Insert(0, item);
        }
    }
}
