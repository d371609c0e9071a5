/*
 * Extends the main form with handlers that open or refocus the Alert Manager document tab, fill
 * the Excel Trading menu from the ExcelTrading folder beside the executable, and launch a chosen
 * file from that folder. The menu and the launch handler build the same folder path independently.
 * Dispose releases components only when the exityesOrNo flag is set.
 */
#region

using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using M4.User_Controls;
using Nevron.UI.WinForm.Controls;
using Nevron.UI.WinForm.Docking;
using M4.Forms;
using Obbetro;

#endregion

namespace M4
{
    public partial class frmMain : NForm
    {
        private void mnuAlertManager_Click(object sender, CommandEventArgs e)
        {
            // The menu item stays disabled while the control is fetched and docked, and both
            // branches below enable it again.
            mnuAlertManager.Enabled = false;
            ctlAlertManager = ctlAlertManager.GetInstance(this, m_ctlData);
            ctlAlertManager.Dock = System.Windows.Forms.DockStyle.Fill;

            Boolean retVal = false;
            NUIDocument val = null;

            foreach (NUIDocument selectFDoc in m_DocMan.Documents.Where(doc => doc.Text == "Alert Manager"))
            {
                val = selectFDoc;
                retVal = true;
                break;
            }

            if (retVal)
            {
                m_DocMan.ActiveDocument = val;
                mnuAlertManager.Enabled = true;
            }
            else
            {
                NUIDocument NUIDocument1 = new NUIDocument("Alert Manager", -1, ctlAlertManager);
                m_DockManager.DocumentManager.AddDocument(NUIDocument1);
                mnuAlertManager.Enabled = true;
            }
        }

        private void nStatusBar1_DoubleClick(object sender, EventArgs e)
        {
        }


        /// <summary>Gives File > Excel Trading one command per workbook of the ExcelTrading folder, each opened by mnu_Click.</summary>
        private void LoadExcelTradingMenu()
        {
            string folder = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "ExcelTrading");
            // With no folder, the menu is left without any commands.
            if (!Directory.Exists(folder))
                return;
            // Every file is listed, whatever its extension.
            foreach (string file in Directory.GetFiles(folder))
            {
                NCommand command = new NCommand();
                command.Properties.Text = Path.GetFileName(file);
                command.Click += new CommandEventHandler(mnu_Click);
                mnuExcelTrading.Commands.Add(command);
            }
        }

        private void mnu_Click(object sender, CommandEventArgs e)
        {
            // The path is built from the sender's string form, appended to the ExcelTrading
            // folder.
            string FilePath = new DirectoryInfo(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\ExcelTrading") + "\\" + sender;
            if (new System.IO.FileInfo(FilePath).Exists)
            {
                // An excelVersion result of zero counts as no Excel installed, and nothing is
                // launched.
                if (Convert.ToInt16(m_ctlData.excelVersion()) == 0)
                {
                    MessageBox.Show("Excel application not found,please install Excel and try again!", Global.AppName, MessageBoxButtons.OK,
                               MessageBoxIcon.Information);
                    return;
                }   
                System.Diagnostics.Process.Start(FilePath);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // When the flag is false, or components is null, neither components nor the base form
            // is disposed here.
            if (exityesOrNo && components != null)
            {
                components.Dispose();
                base.Dispose(exityesOrNo);
            }
        }
    }
}
