/*
 * Handles mouse, menu, filter and keyboard events for the two order grids of the OrderBook
 * control, one for pending orders and one for completed orders. Double-clicks and the history menu
 * items read the selected row's order id, exchange and trading symbol, check with _ctlData that a
 * matching contract exists, and only then open the order history form. Filtering works in two
 * separate ways. A filter button inserts an editable blank row at index 0, the grid's editor is
 * captured in cntObject, and its TextChanged handler hides the rows that don't match.
 * Alternatively, cboFilter and txtFilter build a DataView prefix filter, where pending columns
 * carry a "P" prefix on the completed grid's column names. The cntObject field is shared by both
 * grids, and _columnVisibility and dataGrid carry a header click's state to the column chooser.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Text.RegularExpressions;
using M4.Forms;
using Nevron.UI.WinForm.Controls;

namespace M4.User_Controls
{
    public partial class OrderBook : UserControl
    {
        /// <summary>
        /// A left double-click on a pending row opens that order's history. The hit test rejects
        /// clicks on headers or empty space, where RowIndex is -1. The data is then read from
        /// SelectedRows[0], not from the hit row. Pending grid columns use the "P" prefix.
        /// </summary>
        private void dgvPending_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            var hit = dgvPending.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0)
                return;
            var selectedrows = dgvPending.SelectedRows;
            if (selectedrows == null || selectedrows.Count <= 0)
                return;
            var selectedRow = selectedrows[0];
            // A direct string cast gives null for an empty cell and throws for a non-string value.
            var omsorderid = (string)selectedRow.Cells["POmsOrderID"].Value;
            var trdsymbol = (string)selectedRow.Cells["PTradingSymbol"].Value;
            var exchange = (string)selectedRow.Cells["PExchange"].Value;
            var rejectionreason = (string)selectedRow.Cells["PRejectionReason"].Value;
            // The contract is used only as a gate: if no contract matches this exchange and symbol
            // pair, no form opens.
            var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);
            if (contract == null)
                return;
            // Show is modeless, so the order book stays usable while the history form is open.
            var frm = frmOrderHistoryForm.Instance(_main, omsorderid, UserProfile.LoginId);
            frm.Show();
        }

        /// <summary>
        /// This is the completed-grid twin of the pending double-click, reading the unprefixed
        /// column names.
        /// </summary>
        private void dgvCompleted_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            var hit = dgvCompleted.HitTest(e.X, e.Y);
            if (hit.RowIndex < 0)
                return;
            var selectedrows = dgvCompleted.SelectedRows;
            if (selectedrows == null || selectedrows.Count <= 0)
                return;
            var selectedRow = selectedrows[0];
            var omsorderid = (string)selectedRow.Cells["OmsOrderID"].Value;
            var trdsymbol = (string)selectedRow.Cells["TradingSymbol"].Value;
            var exchange = (string)selectedRow.Cells["Exchange"].Value;
            var rejectionreason = (string)selectedRow.Cells["RejectionReason"].Value;
            var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);
            if (contract == null)
                return;
            var frm = frmOrderHistoryForm.Instance(_main, omsorderid, UserProfile.LoginId);
            frm.Show();
        }

        /// <summary>
        /// Shared by both grids; sender decides which grid's columns are captured. The visibility
        /// of each column is stored under its header text, leaving out any column headed "UserId".
        /// The column chooser later receives this snapshot.
        /// </summary>
        private void dgvPending_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            var grid = sender as DataGridView;
            if (grid != null)
            {
                var colCount = grid.Columns.Count;

                // The dictionary is shared by both grids, so it is cleared first. Otherwise
                // columns from the other grid would linger in it. If two columns share a header
                // text, the later column's visibility overwrites the earlier one.
                _columnVisibility.Clear();
                for (var i = 0; i < colCount; i++)
                {
                    var colHeader = grid.Columns[i].HeaderText;
                    if (colHeader == "UserId")
                    {
                        continue; 
                    }
                    _columnVisibility[colHeader] = grid.Columns[i].Visible;
                }
            }

            // This records the grid that was clicked, so that chooseColumns_ItemClicked edits that
            // grid. The snapshot and grid are stored for any mouse button, but only a right click
            // opens the menu.
            dataGrid = grid;
            if (e.Button == MouseButtons.Right)
            {
                if ((dgvPending).HitTest(e.X, e.Y).Type == DataGridViewHitTestType.ColumnHeader)
                {
                    ctmChooseColumn.Show(Cursor.Position);
                }
            }
        }

        /// <summary>
        /// Delegates to the pending handler; sender, not the method name, selects the grid.
        /// </summary>
        private void dgvCompleted_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            dgvPending_ColumnHeaderMouseClick(sender, e);
        }

        /// <summary>
        /// Opens the column profile dialog for the grid and visibility snapshot that the last
        /// header click recorded. The dialog therefore depends on that click having happened first.
        /// ShowDialog blocks until the dialog closes, and the using block disposes the form
        /// afterwards.
        /// </summary>
        private void chooseColumns_ItemClicked(object sender, EventArgs e)
        {
            using (frmColumnProfile frmcolumn = new frmColumnProfile(dataGrid, _columnVisibility))
            {

                frmcolumn.TopMost = true;

                frmcolumn.ShowDialog();
            }
        }//End Choose Column Context Menu

        /// <summary>
        /// A right-click on a data row makes that row current and selected before showing the
        /// pending context menu. This matters because the menu's history and export handlers read
        /// SelectedRows[0]. A RowIndex of -1 means the header row, which is ignored.
        /// </summary>
        private void dgvPending_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && dgvPending.Rows.Count > 0 && e.RowIndex != -1)
            {
                dgvPending.CurrentCell = dgvPending.Rows[e.RowIndex].Cells[e.ColumnIndex];
                this.dgvPending.Rows[e.RowIndex].Selected = true;
                this.dgvPending.Focus();
                // This marks that the pending grid's menu was opened: it is false here and true in
                // the completed grid's handler.
                _bestFitAllSection = false;
                this.ctmOrderBookWriteToExcel.Enabled = true;
                this.ctmOrderBookHistoryDetail.Enabled = true;

                this.pendOrderCTMS.Show(dgvPending, Cursor.Position);
            }
        }

        /// <summary>
        /// This mirrors the pending handler for the completed grid. In addition it enables the
        /// best-fit menu item.
        /// </summary>
        private void dgvCompleted_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && dgvCompleted.Rows.Count > 0 && e.RowIndex != -1)
            {
                dgvCompleted.CurrentCell = dgvCompleted.Rows[e.RowIndex].Cells[e.ColumnIndex];
                this.dgvCompleted.Rows[e.RowIndex].Selected = true;
                this.dgvCompleted.Focus();
                _bestFitAllSection = true;
                this.bestFitAllToolStripMenuItem.Enabled = true;
                this.compOrderCtmWriteToExcel.Enabled = true;
                this.compOrderCtmHistoryDetail.Enabled = true;
                this.orderBookCompOrdersCTMS.Show(dgvCompleted, Cursor.Position);
            }
        }

        private void compOrderCtmWriteToExcel_Click(object sender, EventArgs e)
        {
            dgvCompleted.WriteToExcel();
        }

        private void ctmWriteToExcelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            dgvPending.WriteToExcel();
        }

        /// <summary>
        /// Works like the pending double-click, but without a hit test. It also returns before the
        /// contract lookup when the row's exchange is null or empty, which a blank filter row at
        /// index 0 would have.
        /// </summary>
        private void ctmOrderBookHistoryDetail_Click(object sender, EventArgs e)
        {
            var selectedrows = dgvPending.SelectedRows;
            if (selectedrows == null || selectedrows.Count <= 0)
                return;
            var selectedRow = selectedrows[0];
            var omsorderid = (string)selectedRow.Cells["POmsOrderId"].Value;
            var trdsymbol = (string)selectedRow.Cells["PTradingSymbol"].Value;
            var exchange = (string)selectedRow.Cells["PExchange"].Value;
            var rejectionreason = (string)selectedRow.Cells["PRejectionReason"].Value;
            if (String.IsNullOrEmpty(exchange))
                return;
            var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);
            if (contract == null)
                return;

            frmOrderHistoryForm frm = frmOrderHistoryForm.Instance(_main, omsorderid, UserProfile.LoginId);
            frm.Show();
        }

        /// <summary>
        /// This is the completed-grid version of the history menu action, using the unprefixed
        /// column names.
        /// </summary>
        private void compOrderCtmHistoryDetail_Click(object sender, EventArgs e)
        {
            var selectedrows = dgvCompleted.SelectedRows;
            if (selectedrows == null || selectedrows.Count <= 0)
                return;
            var selectedRow = selectedrows[0];
            var omsorderid = (string)selectedRow.Cells["OmsOrderID"].Value;
            var trdsymbol = (string)selectedRow.Cells["TradingSymbol"].Value;
            var exchange = (string)selectedRow.Cells["Exchange"].Value;
            var rejectionreason = (string)selectedRow.Cells["RejectionReason"].Value;
            if (String.IsNullOrEmpty(exchange))
                return;
            var contract = _ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, trdsymbol);
            if (contract == null)
                return;
            frmOrderHistoryForm frm = frmOrderHistoryForm.Instance(_main, omsorderid, UserProfile.LoginId);
            frm.Show();
        }

        /// <summary>
        /// Toggles the in-grid filter row for the completed grid, and does nothing when the grid
        /// has no rows. The first press inserts the filter row and switches the grid to editable.
        /// The next press removes row 0 and makes the grid read-only again.
        /// </summary>
        private void btnFilterComplete_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvCompleted.Rows.Count > 0)
                {
                    if (!FilterFlagComplete)
                    {
                        // If CompletePreviousControl already points at this grid, the press only
                        // clears that field and returns without adding a filter row. The next
                        // press then proceeds normally.
                        if (dgvCompleted == CompletePreviousControl)
                        {
                            CompletePreviousControl = null;
                            return;
                        }
                        DataGridViewRow dr = new DataGridViewRow();
                        dgvCompleted.Rows.Insert(0, dr);
                        // The light blue tint marks row 0 as the filter row.
                        dgvCompleted.Rows[0].DefaultCellStyle.BackColor = Color.LightBlue;
                        // Cleared so that an earlier editor can't drive filtering until
                        // EditingControlShowing captures the new one.
                        cntObject = null;
                        dgvCompleted.ReadOnly = false;
                        // EditOnEnter opens the editor as soon as a cell of the filter row is
                        // entered, so the user can type the filter text straight away.
                        dgvCompleted.EditMode = DataGridViewEditMode.EditOnEnter;
                        dgvCompleted.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                        FilterFlagComplete = true;

                        // Unhides every row left hidden by an earlier filter. It also makes only
                        // row 0 editable, so the data rows can't be changed while the grid itself
                        // is not read-only.
                        for (int i = 0; i < dgvCompleted.Rows.Count; i++)
                        {
                            dgvCompleted.Rows[i].Visible = true;
                            if (i == 0)
                                dgvCompleted.Rows[i].ReadOnly = false;
                            else
                                dgvCompleted.Rows[i].ReadOnly = true;
                        }

                    }
                    else if (FilterFlagComplete)
                    {
                        // This assumes row 0 is still the filter row inserted by the first press.
                        if (dgvCompleted.Rows.Count > 0)
                            dgvCompleted.Rows.RemoveAt(0);

                        FilterFlagComplete = false;
                        dgvCompleted.ReadOnly = true;
                        CompletePreviousControl = null;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// This mirrors the completed grid's toggle, using FilterFlagPending and
        /// PendingPReviousControl.
        /// </summary>
        private void btnFilterPending_Click(object sender, EventArgs e)
        {
            try
            {
                if (dgvPending.Rows.Count > 0)
                {
                    if (!FilterFlagPending)
                    {
                        if (dgvPending == PendingPReviousControl)
                        {
                            PendingPReviousControl = null;
                            return;
                        }
                        DataGridViewRow dr = new DataGridViewRow();
                        dgvPending.Rows.Insert(0, dr);
                        dgvPending.Rows[0].DefaultCellStyle.BackColor = Color.LightBlue;
                        cntObject = null;
                        dgvPending.ReadOnly = false;
                        dgvPending.EditMode = DataGridViewEditMode.EditOnEnter;
                        dgvPending.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
                        FilterFlagPending = true;

                        for (int i = 0; i < dgvPending.Rows.Count; i++)
                        {
                            dgvPending.Rows[i].Visible = true;
                            if (i == 0)
                                dgvPending.Rows[i].ReadOnly = false;
                            else
                                dgvPending.Rows[i].ReadOnly = true;
                        }

                    }
                    else if (FilterFlagPending)
                    {
                        if (dgvPending.Rows.Count > 0)
                            dgvPending.Rows.RemoveAt(0);

                        FilterFlagPending = false;
                        dgvPending.ReadOnly = true;
                        PendingPReviousControl = null;
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// In filter mode the cell editor is kept in cntObject. It is also renamed to the current
        /// column's Name, which the TextChanged handler uses as the key for each row's cell. The
        /// handler is attached each time an editor is shown.
        /// </summary>
        private void dgvPending_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (FilterFlagPending)
            {
                cntObject = e.Control;
                cntObject.Name = dgvPending.Columns[dgvPending.CurrentCell.ColumnIndex].Name;
                cntObject.TextChanged += new EventHandler(dgvPending_TextChanged);

            }
        }

        /// <summary>
        /// Filters the pending rows as the filter cell's text changes, and does nothing while
        /// _escapekey is set. With text, each data row stays visible only if its cell in the edited
        /// column contains the text, ignoring case. For example, "inf" keeps a row holding "INFY"
        /// and hides one holding "TCS". Empty text ends filter mode.
        /// </summary>
        private void dgvPending_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (cntObject != null)
                {
                    if (!_escapekey)
                    {
                        if (cntObject.Text != string.Empty)
                        {
                            int iCount = 0;
                            foreach (DataGridViewRow row in dgvPending.Rows)
                            {
                                // Every row is unhidden first, so a shorter or changed filter
                                // brings back rows an earlier filter hid. iCount only skips row 0,
                                // the filter row, because after its single increment it stays at
                                // 1.
                                row.Visible = true; ;
                                if (iCount == 0)
                                    iCount++;   //I have to check this to avoid the TextBox Header
                                else
                                {
                                    // Rows whose cell is null or empty are never hidden.
                                    if (row.Cells[cntObject.Name].Value != null && !string.IsNullOrEmpty(row.Cells[cntObject.Name].Value.ToString()))
                                    {
                                        if (row.Cells[cntObject.Name].Value.ToString().ToUpper().Contains(cntObject.Text.ToUpper()))
                                            row.Visible = true;
                                        else
                                            row.Visible = false;
                                    }
                                }
                            }//end foreach
                        }
                        else
                        {
                            // Clearing the text ends filter mode with the same steps as a second
                            // press of the filter button.
                            foreach (DataGridViewRow row in dgvPending.Rows)
                                row.Visible = true;
                            if (FilterFlagPending)
                            {
                                if (dgvPending.Rows.Count > 0)
                                    dgvPending.Rows.RemoveAt(0);

                                FilterFlagPending = false;
                                dgvPending.ReadOnly = true;
                                PendingPReviousControl = null;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

        }
        private void dgvCompleted_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            if (FilterFlagComplete)
            {
                cntObject = e.Control;
                cntObject.Name = dgvCompleted.Columns[dgvCompleted.CurrentCell.ColumnIndex].Name;
                cntObject.TextChanged += new EventHandler(dgvCompleted_TextChanged);

            }
        }

        /// <summary>
        /// Applies the same contains-text filter to the completed grid. Null and empty cells stay
        /// visible here too.
        /// </summary>
        private void dgvCompleted_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (cntObject != null)
                {
                    if (_escapekey == false)
                    {
                        if (cntObject.Text != string.Empty)
                        {
                            int iCount = 0;
                            foreach (DataGridViewRow row in dgvCompleted.Rows)
                            {
                                row.Visible = true; ;
                                if (iCount == 0)
                                    iCount++;   //I have to check this to avoid the TextBox Header
                                else
                                {
                                    if (row.Cells[cntObject.Name].Value != null)
                                    {
                                        if (!string.IsNullOrEmpty(row.Cells[cntObject.Name].Value.ToString()))
                                        {
                                            if (row.Cells[cntObject.Name].Value.ToString().ToUpper().Contains(cntObject.Text.ToUpper()))
                                                row.Visible = true;
                                            else
                                                row.Visible = false;
                                        }
                                    }
                                }
                            }//end foreach
                        }
                        else
                        {
                            // Empty text shows all rows, removes the filter row and makes the grid
                            // read-only again.
                            foreach (DataGridViewRow row in dgvCompleted.Rows)
                                row.Visible = true;
                            if (FilterFlagComplete)
                            {
                                if (dgvCompleted.Rows.Count > 0)
                                    dgvCompleted.Rows.RemoveAt(0);

                                FilterFlagComplete = false;
                                dgvCompleted.ReadOnly = true;
                                CompletePreviousControl = null;
                            }
                        }
                    }
                }
            }

            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Forwards combobox keystrokes to the type-ahead search.
        /// </summary>
        private void cboFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (sender is ComboBox)
                AutoSearch((ComboBox)sender, e, false);
        }

        /// <summary>
        /// Type-ahead for a combobox. The typed key is appended to the text before the selection,
        /// the first item starting with that text is found, and the item's unmatched tail is
        /// selected. For example, with items "All" and "Buy/Sell": typing 'b' into empty text gives
        /// "b" and selects "Buy/Sell" from position 1. Typing 'u' then gives
        /// Substring(0,1)+"u"="Bu", and the selection starts at 2.
        /// </summary>
        static void AutoSearch(ComboBox xcb, KeyPressEventArgs e, bool blnLimitToList)
        {
           
            // Backspace with the caret at 0 or 1 clears the whole text. Otherwise the default
            // backspace runs, because e.Handled stays false.
            if (e.KeyChar == (int)Keys.Back)
            {
                if (xcb.SelectionStart <= 1)
                {
                    xcb.Text = "";
                }
            }
            else
            {
                // The typed character is marked handled whether or not it matches. The combobox
                // never inserts it itself, so a key that matches no item is simply dropped.
                if (xcb.Text.Length >= xcb.SelectionStart && xcb.SelectionStart >= 0)
                {
                    string strTextToSearch;
                    if (xcb.SelectionLength == 0)
                        strTextToSearch = xcb.Text + e.KeyChar.ToString();
                    else
                        strTextToSearch = xcb.Text.Substring(0, xcb.SelectionStart) + e.KeyChar.ToString();
                    int intIndex = xcb.FindString(strTextToSearch);
                    if (intIndex != -1)  // if search text is found.
                    {
                        xcb.SelectedText = "";
                        xcb.SelectedIndex = intIndex;
                        xcb.SelectionStart = strTextToSearch.Length;
                        xcb.SelectionLength = xcb.Text.Length;
                        e.Handled = true;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }
        /// <summary>
        /// Choosing "All" rebinds each non-empty table to its grid, sorted by update time with the
        /// newest first. Every selection clears txtFilter.
        /// </summary>
        private void cboFilter_SelectedValueChanged(object sender, EventArgs e)
        {
            if (cboFilter.SelectedItem.ToString() == "All")
            {

                if (pendingDatatable.Rows.Count > 0)
                {
                    // The sort is set on DefaultView, which a grid bound to a DataTable displays.
                    // Binding after the sort shows the table already ordered.
                    pendingDatatable.DefaultView.Sort = "PUpdateTime" + " " + "DESC";
                    dgvPending.DataSource = pendingDatatable;
                }

                if (completedDatatable.Rows.Count > 0)
                {
                    completedDatatable.DefaultView.Sort = "UpdateTime" + " " + "DESC";
                    dgvCompleted.DataSource = completedDatatable;
                }
            }
            txtFilter.Text = string.Empty;
        }

        /// <summary>
        /// Lets only letters, digits and backspace into the filter box. Every other character is
        /// marked handled and dropped.
        /// </summary>
        private void txtFilter_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !Char.IsLetter(e.KeyChar) && e.KeyChar != '\b' && !char.IsNumber(e.KeyChar);
        }
        /// <summary>
        /// Refilters on every key release, including keys that leave the text unchanged.
        /// </summary>
        private void txtFilter_KeyUp(object sender, KeyEventArgs e)
        {
            orderbookFilter();
        }
        /// <summary>
        /// Turns the combobox choice into a column name. It lowercases the text and strips
        /// non-alphanumerics, so "Trading Symbol" becomes "tradingsymbol" and then "TradingSymbol",
        /// and "Buy/Sell" becomes "BuySell". "Segment" maps to the Exchange column. Any other
        /// choice stays in lowercase form.
        /// </summary>
        private void orderbookFilter()
        {
            if (cboFilter.SelectedItem != null)
            {
                var filterOnColumnType = Regex.Replace(cboFilter.SelectedItem.ToString().ToLower(), @"[^0-9a-zA-Z]+", string.Empty);
                if (filterOnColumnType == "tradingsymbol")
                {
                    filterOnColumnType = "TradingSymbol";
                }
                else if (filterOnColumnType == "buysell")
                {
                    filterOnColumnType = "BuySell";
                }
                else if (filterOnColumnType == "segment")
                {
                    filterOnColumnType = "Exchange";
                }
                var textToCompare = txtFilter.Text.ToString();

                if (pendingDatatable != null)
                {
                    // "all" or an empty filter text restores both full tables, sorted newest
                    // first, and clears both filtered flags. This reset is reached only when
                    // pendingDatatable is not null.
                    if (filterOnColumnType == "all"  || string.IsNullOrEmpty(textToCompare))
                    {
                        pendingDatatable.DefaultView.Sort = "PUpdateTime" + " " + "DESC";
                        dgvPending.DataSource = pendingDatatable;

                        completedDatatable.DefaultView.Sort = "UpdateTime" + " " + "DESC";
                        dgvCompleted.DataSource = completedDatatable;
                        pendingFlag = false;
                        completedFlag = false;
                        return;
                    }
                }
                // Quotes are doubled so the text stays inside the expression's string literal.
                // LIKE 'x%' is a prefix match, and it ignores case unless the table's
                // CaseSensitive is set. For example, "INF" on Trading Symbol gives "TradingSymbol
                // LIKE 'INF%'".
                var escapedText = textToCompare.Replace("'", "''");
                if (completedDatatable != null && completedDatatable.Rows.Count > 0)
                {
                    var dv = new DataView(completedDatatable);
                    dv.RowFilter = string.Format(filterOnColumnType + " " + "LIKE '{0}%'", escapedText);
                    // ToTable copies the matching rows into a new table, so the full table stays
                    // intact for the reset path to rebind. completedFlag marks that the grid is
                    // showing the filtered copy.
                    completedDt = dv.ToTable();
                    dgvCompleted.DataSource = completedDt;
                    completedFlag = true;
                }

                if (pendingDatatable != null && pendingDatatable.Rows.Count > 0)
                {
                    // The "P" is added only after the completed filter is built, because pending
                    // columns are the completed names with a P in front. Here "TradingSymbol"
                    // becomes "PTradingSymbol".
                    filterOnColumnType = "P" + filterOnColumnType;
                    var dv = new DataView(pendingDatatable);
                    dv.RowFilter = string.Format(filterOnColumnType + " " + "LIKE '{0}%'", escapedText);
                    pendingDt = dv.ToTable();
                    dgvPending.DataSource = pendingDt;
                    pendingFlag = true;
                }
            }
        }

        /// <summary>
        /// Leaving the completed grid with no filter text, or before any editor was captured, ends
        /// filter mode. It reveals all rows, removes the filter row and makes the grid read-only
        /// again.
        /// </summary>
        private void dgvCompleted_Leave(object sender, EventArgs e)
        {
            if (cntObject == null || cntObject.Text == string.Empty)
            {
                if (FilterFlagComplete)
                {
                    foreach (DataGridViewRow row in dgvCompleted.Rows)
                        row.Visible = true;
                    if (dgvCompleted.Rows.Count > 0)
                        dgvCompleted.Rows.RemoveAt(0);

                    FilterFlagComplete = false;
                    dgvCompleted.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// This is the pending-grid counterpart of the completed grid's leave handler.
        /// </summary>
        private void dgvPending_Leave(object sender, EventArgs e)
        {
            if (cntObject == null || cntObject.Text == string.Empty)
            {
                if (FilterFlagPending)
                {
                    foreach (DataGridViewRow row in dgvPending.Rows)
                        row.Visible = true;
                    if (dgvPending.Rows.Count > 0)
                        dgvPending.Rows.RemoveAt(0);

                    FilterFlagPending = false;
                    dgvPending.ReadOnly = true;
                }
            }
        }

        /// <summary>
        /// When disposing, this releases the components container and then lets the base class
        /// dispose the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
