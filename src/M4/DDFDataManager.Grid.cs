/*
 * Runs the market-watch grid dgvPrices. It adds rows from live price updates or saved contracts,
 * applies theme colours, and handles double-clicks, right-click menus, drag-and-drop row moves and
 * order-window launches. Row insertion shares workspace-loading state with the main form:
 * m_frmMain.DefaultWorkspace, DefaultworkIndex and Wrkspaceloadsymbolslist. While that state is
 * active, rows are appended in arrival order. Drag-and-drop depends on call order: MouseDown
 * stores the source row and a threshold box, MouseMove starts the drag from them, and DragDrop
 * moves that same source row. Menu handlers read the chosen symbol through the Symbol setting or
 * through helpers that read the grid selection.
 */
using M4.Forms;
using Nevron.UI.WinForm.Controls;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security.Principal;
using System.Windows.Forms.VisualStyles;
using System.Collections;
using System.Net.Sockets;
using M4.DataFeed;

namespace M4
{
	public partial class DDFDataManager : M4.DataManager
	{
		#region "Misc Functions - DataManager to UI"

		/// <summary>
		/// Builds one grid row from a price update, or a blank spacer row when pu is null. It picks
		/// an insert position first, inserts an empty row there and then fills its cells. If no
		/// contract matches the update's exchange and trading symbol, it returns with the inserted
		/// row left without values.
		/// </summary>
		private void AddGridRecord(DDFDataManager.PriceUpdate pu)
		{
			// BeginInvoke queues the same call on the UI thread and returns at once, so a feed
			// thread calling this never waits for the row to appear.
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					AddGridRecord(pu);
				}));
				return;
			}
			DataGridViewTickChartCell dataGridViewTickChartCell;
			// An empty Style setting is treated as DarkTheme; any other value except DarkTheme
			// gets the Silver chart style below.
			string style = M4.Properties.Settings.Default.Style;
			if (string.IsNullOrEmpty(style))
			{
				style = "DarkTheme";
			}
			// Grid writes are serialized with any other code that locks _objectDatagridWrite, so
			// two inserts cannot pick the same position at once.
			lock (_objectDatagridWrite)
			{
				int count = 0;
				try
				{
					// In workspace-loading mode, count ends as the index of the last row (0 for an
					// empty grid) plus DefaultworkIndex. With 3 rows and DefaultworkIndex 1 the
					// row goes in at 3, which appends it. On the first call into an empty grid, 0
					// + 0 inserts at the top, and DefaultworkIndex then becomes 1 so later rows
					// follow the last one.
					if (this.m_frmMain.DefaultWorkspace && this.Wrkspaceloadsymbolslist.Count > 0)
					{
						foreach (DataGridViewRow dataGridViewRow in this.dgvPrices.Rows)
						{
							count = dataGridViewRow.Index;
						}
						count = count + this.DefaultworkIndex;
						if (this.DefaultworkIndex == 0)
						{
							this.DefaultworkIndex = 1;
						}
						// The check runs before the insert. With a list of 5 symbols it is true
						// when the grid holds 4 rows, so the fifth row ends loading mode and
						// clears the pending list.
						if (this.dgvPrices.Rows.Count == this.Wrkspaceloadsymbolslist.Count - 1)
						{
							this.m_frmMain.DefaultWorkspace = false;
							this.DefaultworkIndex = 0;
							this.Wrkspaceloadsymbolslist.Clear();
						}
					}
					else
					{
						// Outside loading mode the row goes in at the index of the last row in the
						// SelectedRows enumeration; with no selection count stays 0 and the row
						// lands at the top.
						foreach (DataGridViewRow dataGridViewRow1 in (IEnumerable)this.dgvPrices.SelectedRows)
						{
							count = dataGridViewRow1.Index;
						}
					}
					// Insert shifts the row already at count, and every row after it, down by one.
					this.dgvPrices.Rows.Insert(count, new DataGridViewRow());
					if (pu == null)
					{
						// The placeholder token is "space" plus the index, for example "space4";
						// the other AddGridRecord overload recognises such tokens by the "space"
						// substring.
						this.dgvPrices.Rows[count].Cells["Token"].Value = string.Concat("space",count);
						this.dgvPrices.Rows[count].Cells["TradingSymbol"].Value = "";

					}
					else
					{
						DataFeed.Contract contract = this.ReturnContractGivenExcgAndTrdSymbol(pu.Exchange, pu.TradingSymbol);
						if (contract != null)
						{
							if (style == "DarkTheme")
							{
								dataGridViewTickChartCell = new DataGridViewTickChartCell(DataGridViewTickChartCell.DisplayStyles.DarkTheme, pu.TradingSymbol);
							}
							else
							{
								dataGridViewTickChartCell = new DataGridViewTickChartCell(DataGridViewTickChartCell.DisplayStyles.Silver, pu.TradingSymbol);
							}
							// The tick chart in the row keeps at most 50 points.
							dataGridViewTickChartCell.MaxRecordsOnChart = 50;
							this.dgvPrices.Rows[count].Cells["TradingSymbol"].Value = pu.TradingSymbol;
							SetCell(this.dgvPrices.Rows[count], "Chart", dataGridViewTickChartCell);
							// Raw prices are divided by pu.Divisor, rounded to pu.Precision and
							// formatted with pu.DivFormat. Price 123450 with Divisor 100 and
							// Precision 2 gives 1234.5, shown as "1234.50" under a format such as
							// {0:0.00}.
							SetCell(this.dgvPrices.Rows[count], "Last", new DataGridViewTextBoxColorCell()
							{
								Value = string.Format(pu.DivFormat, Math.Round(pu.Price / pu.Divisor, pu.Precision))
							});
							SetCell(this.dgvPrices.Rows[count], "Bid", new DataGridViewTextBoxColorCell()
							{
								Value = string.Format(pu.DivFormat, Math.Round(pu.Bid / pu.Divisor, pu.Precision))
							});
							SetCell(this.dgvPrices.Rows[count], "Ask", new DataGridViewTextBoxColorCell()
							{
								Value = string.Format(pu.DivFormat, Math.Round(pu.Ask / pu.Divisor, pu.Precision))
							});
							// The casts drop any fractional part of the sizes and volume.
							this.dgvPrices.Rows[count].Cells["BidSize"].Value = (int)pu.BidSize;
							this.dgvPrices.Rows[count].Cells["AskSize"].Value = (int)pu.AskSize;
							this.dgvPrices.Rows[count].Cells["Volume"].Value = (int)pu.Volume;
							this.dgvPrices.Rows[count].Cells["Open"].Value = string.Format(pu.DivFormat, Math.Round(pu.OpenPrice / pu.Divisor, pu.Precision));
							this.dgvPrices.Rows[count].Cells["High"].Value = string.Format(pu.DivFormat, Math.Round(pu.HighPrice / pu.Divisor, pu.Precision));
							this.dgvPrices.Rows[count].Cells["Low"].Value = string.Format(pu.DivFormat, Math.Round(pu.LowPrice / pu.Divisor, pu.Precision));
							this.dgvPrices.Rows[count].Cells["PrevClose"].Value = string.Format(pu.DivFormat, Math.Round(pu.PrevClose / pu.Divisor, pu.Precision));
							this.dgvPrices.Rows[count].Cells["LTQ"].Value = pu.LastTradeQty;
							// Unlike the other prices, the average price is divided but not
							// rounded before formatting.
							this.dgvPrices.Rows[count].Cells["AverageTradePrice"].Value = string.Format(pu.DivFormat, pu.AvgPrice / pu.Divisor);
							this.dgvPrices.Rows[count].Cells["OpenInterest"].Value = pu.CurrentOpenInterest;
							this.dgvPrices.Rows[count].Cells["TotalBidQty"].Value = pu.TotBuyQuan;
							this.dgvPrices.Rows[count].Cells["TotalAskQty"].Value = pu.TotSellQuan;
							this.dgvPrices.Rows[count].Cells["LotQuantity"].Value = pu.LotQuantity;
							this.dgvPrices.Rows[count].Cells["OptionType"].Value = contract.StrOptionType;
							this.dgvPrices.Rows[count].Cells["SeriesExpiry"].Value = pu.SeriesExpiry;
							DataGridViewCell item = this.dgvPrices.Rows[count].Cells["StrikePrice"];
							// A zero or null strike in the update leaves the cell blank; otherwise
							// the value shown is the contract's strike, formatted with the
							// update's format.
							item.Value = pu.StrikePrice == 0 || pu.StrikePrice == null ? "" : string.Format(pu.DivFormat, contract.StrikePrice);
							this.dgvPrices.Rows[count].Cells["InstrumentName"].Value = pu.InstrumentName;
							// The exchange code is shown as its mapped name from
							// Global.ExchangeMap; a code with no mapping leaves the cell empty.
							if (pu.Exchange != null && Global.ExchangeMap.ContainsKey(pu.Exchange))
							{
								this.dgvPrices.Rows[count].Cells["Exchange"].Value = Global.ExchangeMap[pu.Exchange];
							}
							this.dgvPrices.Rows[count].Cells["Token"].Value = pu.Token;
							// Expiry is blank for series EQ or exchange BSE, and otherwise comes
							// from the contract.
							this.dgvPrices.Rows[count].Cells["ExpiryDate"].Value = (pu.SeriesExpiry == "EQ" || pu.Exchange == "BSE" ? "" : contract.DtExpiryData);
							this.dgvPrices.Rows[count].Cells["Market"].Value = pu.MarketType;
							this.dgvPrices.Rows[count].Cells["UpperCktPrice"].Value = contract.Hpr;
							this.dgvPrices.Rows[count].Cells["LowerCktPrice"].Value = contract.Lpr;
							this.dgvPrices.Rows[count].Cells["Symbol"].Value = pu.Symbol;
							// Change is (Price − PrevClose) / PrevClose × 100 on raw values, so
							// the divisor cancels out. Price 105 and PrevClose 100 give "5.00". A
							// PrevClose within 0.0001 of zero shows "N.A" instead of dividing.
							this.dgvPrices.Rows[count].Cells["ChangePercentage"].Value = (Math.Abs(pu.PrevClose - (double)0) > 0.0001 ? string.Format("{0:0.00}", Math.Round((pu.Price - pu.PrevClose) / pu.PrevClose * 100, pu.Precision))   : "N.A");            
							this.dgvPrices.Rows[count].Cells["Symbol"].Value = pu.Symbol;
							// A default DateTime has zero ticks and hashes to 0, so this test
							// skips timestamps that were never set.
							if (pu.TradeDateTime.GetHashCode() != 0)
							{
								this.dgvPrices.Rows[count].Cells["lastUpdateTime"].Value = string.Format("{0:dd/MM/yyyy HH:mm:ss}", pu.TradeDateTime);
							}
							// show lastTradeTime and lastTradeQty only if they are set (not set for some contracts for some exchanges)
							if (pu.ExchangeTradeTime.GetHashCode() != 0)
							{
								this.dgvPrices.Rows[count].Cells["lastTradeDate"].Value = string.Format("{0:dd/MM/yyyy}", pu.ExchangeTradeTime);
								this.dgvPrices.Rows[count].Cells["lastTradeTime"].Value = string.Format("{0:HH:mm:ss }", pu.ExchangeTradeTime);
							}

						}
						else
						{
							return;
						}
					}
				}
				catch (Exception exception)
				{
					// Any failure while building a row ends workspace-loading mode and drops the
					// pending list, so later inserts fall back to selection-based placement.
					this.m_frmMain.DefaultWorkspace = false;
					this.DefaultworkIndex = 0;
					this.Wrkspaceloadsymbolslist.Clear();
				}
			}
		}



		/// <summary>
		/// Inserts a row at a caller-given index without marshalling or locking. The symbol is
		/// recorded in _addedContractsToDataGrid before any check, so spacer symbols and symbols
		/// whose contract is null are recorded too. A real contract gets only Token, TradingSymbol
		/// and Exchange; its Last, Bid and Ask colour cells are created without values.
		/// </summary>
		private void AddGridRecord(string Symbol, DataFeed.Contract contract, int index)
		{
			try
			{
				DataGridViewRow dataGridViewRow = new DataGridViewRow();
				this.dgvPrices.Rows.Insert(index, dataGridViewRow);
				this._addedContractsToDataGrid.Add(Symbol);
				
				// Symbols containing "space" are spacer tokens like those written by the
				// price-update overload, and they are stored back into the Token cell unchanged.
				if (Symbol.Contains("space"))
				{
					
						this.dgvPrices.Rows[index].Cells["Token"].Value = Symbol;
						this.dgvPrices.Rows[index].Cells["TradingSymbol"].Value = "";
				}
				else
				{
					if (contract == null)
					{
						return;
					}
					dataGridViewRow.Cells["Token"].Value = contract.Token;
					dataGridViewRow.Cells["TradingSymbol"].Value = contract.StrTrdSymbol;
					if (contract.Exchange != null && Global.ExchangeMap.ContainsKey(contract.Exchange))
					{
						dataGridViewRow.Cells["Exchange"].Value = Global.ExchangeMap[contract.Exchange];
					}
					SetCell(this.dgvPrices.Rows[index], "Last", new DataGridViewTextBoxColorCell());
					SetCell(this.dgvPrices.Rows[index], "Bid", new DataGridViewTextBoxColorCell());
					SetCell(this.dgvPrices.Rows[index], "Ask", new DataGridViewTextBoxColorCell());
					
				}
			}
			catch (Exception exception)
			{
				// The same reset as in the price-update overload: any failure ends
				// workspace-loading mode.
				this.m_frmMain.DefaultWorkspace = false;
				this.DefaultworkIndex = 0;
				this.Wrkspaceloadsymbolslist.Clear();
			}
		}

		/// <summary>
		/// A double-click on the column at index 2 of a data row sets the main form's
		/// ColumnClickChart flag and triggers the chart menu item. A double-click elsewhere selects
		/// the row and opens a snap quote for its contract. Rows with no exchange, no symbol, no
		/// known contract or an INDEX series are ignored, and all exceptions are swallowed.
		/// </summary>
		private void dgvPrices_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			try
			{
				if (dgvPrices.CurrentCell.ColumnIndex.Equals(2) && e.RowIndex != -1)
				{
					if (dgvPrices.CurrentCell != null && dgvPrices.CurrentCell.Value != null)
					{
						m_frmMain.ColumnClickChart = true;
						this.ctmCharts.PerformClick();
					}
				}
				else if (this.dgvPrices.Rows.Count >e.RowIndex)
				{					
					this.dgvPrices.Rows[e.RowIndex].Selected = true;
					string exchange = (string)this.dgvPrices.SelectedRows[0].Cells["Exchange"].Value;
					if (string.IsNullOrEmpty(exchange))
					{
						return;
					}
					string trdSymbol = ((string)this.dgvPrices.SelectedRows[0].Cells["TradingSymbol"].Value);
					if (string.IsNullOrEmpty(trdSymbol))
					{
						return;
					}
					DataFeed.Contract contract = this.ReturnContractGivenExcgAndTrdSymbol(exchange, trdSymbol);
					if (contract == null)
					{
						return;
					}
                 
					if (contract.StrSeries == "INDEX")
					{
						return;
					}
					// The Symbol setting carries the chosen symbol to the snap-quote handler, so
					// it must be written before PerformClick.
					M4.Properties.Settings.Default.Symbol = trdSymbol;
					this.ctmSnapQuote.PerformClick();
				}
			}
			catch (Exception exception)
			{
			}
		}
		/// <summary>
		/// The base grid colours are the same for every style. The grid flag switches cell borders
		/// and keeps the main form's grid-lines menu check in step. The style name picks the
		/// toolbar image list and form background, and an unknown style leaves both unchanged. The
		/// loop casts each row's Chart cell to a tick-chart cell and sets its dark or silver look.
		/// </summary>
		public void UpdateGridColorsAndIcons(string style, bool grid = false)
		{
			this.dgvPrices.ColumnHeadersDefaultCellStyle.ForeColor = Color.Black;
			this.dgvPrices.DefaultCellStyle.BackColor = Color.White;
			this.dgvPrices.DefaultCellStyle.SelectionBackColor= Color.WhiteSmoke;
			this.dgvPrices.DefaultCellStyle.SelectionForeColor = Color.Black;
			this.dgvPrices.GridColor = Color.FromArgb(65, 65, 65);
			if (grid)
			{
				this.dgvPrices.AdvancedCellBorderStyle.Right = DataGridViewAdvancedCellBorderStyle.Single;
				this.dgvPrices.AdvancedCellBorderStyle.Left = DataGridViewAdvancedCellBorderStyle.None;
				this.dgvPrices.AdvancedCellBorderStyle.Top = DataGridViewAdvancedCellBorderStyle.None;
				this.dgvPrices.AdvancedCellBorderStyle.Bottom = DataGridViewAdvancedCellBorderStyle.Single;
				m_frmMain.mnuMWGridLines.Checked = true;
			}
			else
			{
				this.dgvPrices.CellBorderStyle = DataGridViewCellBorderStyle.None;
				m_frmMain.mnuMWGridLines.Checked = false;
			}
			
			if (style == "Office2007Blue")
			{
				this.m_MenuToolbar.ImageList = this.blueImageList;
				base.BackColor = Color.FromArgb(183, 215, 255);
			}
			else if (style == "Office2007Silver")
			{
				this.m_MenuToolbar.ImageList = this.silverImageList;
				base.BackColor = Color.FromArgb(149, 147, 177);
			}
			else if (style == "WindowsDefault")
			{
				this.m_MenuToolbar.ImageList = this.defaultImageList;
				base.BackColor = Color.FromArgb(208, 208, 208);
			}
			else if (style == "WindowsVista")
			{
				this.m_MenuToolbar.ImageList = this.velviviaThemeImageList;
				base.BackColor = Color.FromArgb(158, 158, 158);
			}
			else if (style == "DarkTheme")
			{
				this.m_MenuToolbar.ImageList = this.velviviaThemeImageList;
				base.BackColor = Color.FromArgb(34, 34, 34);
			}
			for (int i = 0; i <= this.dgvPrices.RowCount - 1; i++)
			{
				((DataGridViewTickChartCell)this.dgvPrices.Rows[i].Cells["Chart"]).DisplayStyle = (style == "DarkTheme" ? DataGridViewTickChartCell.DisplayStyles.DarkTheme : DataGridViewTickChartCell.DisplayStyles.Silver);
			}
		}

		/// <summary>
		/// When this is not the default market watch, the output panel is collapsed and the output
		/// window removed from it, and the toolbar, grid and symbol panel are enabled.
		/// </summary>
		private void DDFDataManager_Load(object sender, EventArgs e)
		{
			if (!this.isdefaultmw)
			{
				SplitContainer1.Panel2.Size = new Size(0, 0);
				OutputWindow1.Size = new Size(0, 0);
				SplitContainer1.Panel2.Controls.Remove(OutputWindow1);
				SplitContainer1.Panel2Collapsed = true;

				foreach (var exch in UserProfile.Exchanges)
				{
					if (!this.cboExng.Items.Contains(exch))
					{
						this.cboExng.Items.Add(exch);
					}
				}

				this.m_MenuToolbar.Enabled = true;
				this.dgvPrices.Enabled = true;
				this.symPanel.Enabled = true;

			}
			// The Contains check stops duplicate entries when this loop runs after the one above.
			foreach (var exch in UserProfile.Exchanges)
			{
				if (!this.cboExng.Items.Contains(exch))
				{
					this.cboExng.Items.Add(exch);
				}
			}
			// Contracts are read from the cache, or downloaded, only when the splash screen did
			// not already load them.
			if (!this.m_frmMain.SplashscreenLoad)
			{		
					Initialize();
			}
		}

		/// <summary>
		/// Writes the main form's contract list for one exchange to exchange + "_contract.bin" in
		/// the current directory, marshalled to the UI thread. An absent or empty list shows a
		/// message and writes nothing. FileInfo caches file attributes when LastWriteTime is first
		/// read, so the Exists test below reflects the state before this write. The saved file is
		/// reloaded into the UI and dictionaries only when it did not exist before.
		/// </summary>
		private void DownloadingContractExchangeWise(string exchange)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(() =>
				{
					DownloadingContractExchangeWise(exchange);
				}));
				return;
			}
			string fileName = exchange + "_contract.bin";
			FileInfo fileInfo = new FileInfo(fileName);
			DateTime lastWriteTime = fileInfo.LastWriteTime;
			string path = Path.Combine(Directory.GetCurrentDirectory(), fileName);

			if (!m_frmMain.ContractDictionary.ContainsKey(exchange) || m_frmMain.ContractDictionary[exchange].Count==0) //can be a null value
			{
				MessageBox.Show("Seems there is some issue with the downloaded contract of " + exchange);
				return;
			}
			else
			{

				// FileMode.Create truncates an existing file before writing; serialization errors
				// are swallowed, which can leave a truncated file behind.
				using (Stream stream = File.Open(path, FileMode.Create))
				{
					BinaryFormatter binaryFormatter = new BinaryFormatter();
					try
					{
                        binaryFormatter.Serialize(stream, m_frmMain.ContractDictionary[exchange]);
					}
					catch (Exception ex)
					{
					}
				}
			}

			if (!fileInfo.Exists)
			{
				this.ReadSavedContractAndUpdateUi(fileName, exchange, false);
				this.PopulateDictionariesForExchange(exchange);
			}
		}

		/// <summary>
		/// On the first resize only, the splitter is placed so the output window's height plus a
		/// 15-pixel margin fits below it. This is skipped when the form is too short for that.
		/// </summary>
		private void DDFDataManager_Resize(object sender, EventArgs e)
		{
			this.ResizeMe();
			if (!init)
			{
				init = true;
				if (base.Height - this.OutputWindow1.Height - 15 > 0)
				{
					this.SplitContainer1.SplitterDistance = base.Height - this.OutputWindow1.Height - 15;
				}
			}
		}

		private void SplitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
		{
			this.ResizeMe();
		}
		/// <summary>
		/// Stacks the grid directly under the toolbar so together they fill Panel1. The output
		/// window is pinned to the top-left of its panel and made 120 pixels narrower than the
		/// form.
		/// </summary>
		internal void ResizeMe()
		{
			this.m_MenuToolbar.Top = 0;
			this.dgvPrices.Top = this.m_MenuToolbar.Height;
			this.dgvPrices.Width = base.Width;
			this.dgvPrices.Height = this.SplitContainer1.Panel1.Height - this.m_MenuToolbar.Height;
			this.OutputWindow1.Left = 0;
			this.OutputWindow1.Width = base.Width - 120;
			this.OutputWindow1.Top = 0;
		}

		private void cmdSave_Click(object sender, CommandEventArgs e)
		{
			this.m_frmMain.SaveWorkspace();
		}

		private void cmdOpen_Click(object sender, CommandEventArgs e)
		{
			// The flag is set before loading so the AddGridRecord calls that follow append rows in
			// workspace order instead of inserting at the selection.
			this.m_frmMain.DefaultWorkspace = true;
			this.m_frmMain.LoadWorkspace();
		}

		#endregion

		#region "Drag Drop support in market watch grid"

		/// <summary>
		/// The drag box is centred on the press point and sized to the system drag threshold. A
		/// press outside any row clears the box, so MouseMove never starts a drag.
		/// </summary>
		private void dgvPrices_MouseDown(object sender, MouseEventArgs e)
		{
			// Get the index of the item the mouse is below.
			this._rowIndexFromMouseDown = this.dgvPrices.HitTest(e.X, e.Y).RowIndex;
			if (this._rowIndexFromMouseDown != -1)
			{
				Size dragSize = SystemInformation.DragSize;
				this._dragBoxFromMouseDown = new Rectangle(new Point(e.X - dragSize.Width / 2, e.Y - dragSize.Height / 2), dragSize);
			}
			else
			{
				this._dragBoxFromMouseDown = Rectangle.Empty;
			}
		}

		private void dgvPrices_MouseMove(object sender, MouseEventArgs e)
		{
			// A drag starts only while the left button is held and the pointer has left the
			// threshold box; the row object itself is the drag payload.
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left && this._dragBoxFromMouseDown != Rectangle.Empty && !this._dragBoxFromMouseDown.Contains(e.X, e.Y))
			{
				try
				{
					this.dgvPrices.DoDragDrop(this.dgvPrices.Rows[this._rowIndexFromMouseDown], DragDropEffects.Move);
				}
				catch (Exception ex)
				{
				}
			}
		}

		private void dgvPrices_DragOver(object sender, DragEventArgs e)
		{
			e.Effect = DragDropEffects.Move;
		}

		private void dgvPrices_DragDrop(object sender, DragEventArgs e)
		{
			// The mouse locations are relative to the screen, so they must be converted to client coordinates.
			System.Drawing.Point clientPoint = this.dgvPrices.PointToClient(new System.Drawing.Point(e.X, e.Y));
			// Get the row index of the item the mouse is below.
			this._rowIndexOfItemUnderMouseToDrop = this.dgvPrices.HitTest(clientPoint.X, clientPoint.Y).RowIndex;
			// If the drag operation was a move then remove and insert the row.
			if (e.Effect == DragDropEffects.Move)
			{
				// The source row is removed before the insert, but the drop index was taken from
				// positions before that removal. Dragging row 1 onto row 4 therefore places it
				// after what was row 4.
				DataGridViewRow rowToMove = e.Data.GetData(typeof(DataGridViewRow)) as DataGridViewRow;
				if (_rowIndexOfItemUnderMouseToDrop != -1)
				{
					this.dgvPrices.Rows.RemoveAt(this._rowIndexFromMouseDown);
					if (rowToMove != null)
						this.dgvPrices.Rows.Insert(this._rowIndexOfItemUnderMouseToDrop, rowToMove);
				}
				else
				{
					// A drop below the last row (hit-test index −1) moves the row to the end.
					this.dgvPrices.Rows.RemoveAt(this._rowIndexFromMouseDown);
					if (rowToMove != null)
                        this.dgvPrices.Rows.Insert(this.dgvPrices.Rows.Count, rowToMove);
                }
			}
		}

		/// <summary>
		/// On right-click over a row with a trading symbol, every order item is enabled first, then
		/// some are turned off according to the contract. NSE contracts lose spread orders and
		/// SPREAD markets lose plain order types. Futures with a multi-part token allow two-leg
		/// spreads, options allow three-leg spreads, and INDEX, FUTIRT or UND series lose trading
		/// and snap quote. An unknown contract disables most items.
		/// </summary>
		private void dgvPrices_MouseUp(object sender, MouseEventArgs e)
		{
			_mouseMovement = true;

			if (e.Button == MouseButtons.Right && dgvPrices.RowCount > 0)
			{
				string symbolToTrade;
				string exchange = "";
				DataGridView.HitTestInfo hti = dgvPrices.HitTest(e.X, e.Y);
				if (hti.RowIndex < 0 || Convert.ToString(dgvPrices.Rows[hti.RowIndex].Cells["TradingSymbol"].Value) == "")
				{
					return;
				}
				this.ctmBuy.Enabled = true;
				this.ctmSell.Enabled = true;
				this.ctmOrderBook.Enabled = true;
				this.ctmTradeBook.Enabled = true;
				this.ctmCoverOrder.Enabled = true;
				this.ctmBracketOrder.Enabled = true;
				this.ctmSpreadOrder.Enabled = true;
				this.ctmSnapQuote.Enabled = true;
				this.ctmScripProperty.Enabled = true;
				this.ctmPosition.Enabled = true;
				this.ctmAfterMarketOrder.Enabled = true;
				if (hti.Type == DataGridViewHitTestType.Cell)
				{

					symbolToTrade = Convert.ToString(dgvPrices.Rows[hti.RowIndex].Cells["TradingSymbol"].Value);
					exchange = Convert.ToString(dgvPrices.Rows[hti.RowIndex].Cells["Exchange"].Value);
					m_RowIndex = hti.RowIndex;
					dgvPrices.Rows[m_RowIndex].Selected = true;
				}
				else
				{
					// A right-click off a cell, such as on a row header, takes the symbol from the
					// first selected row and leaves exchange as "".
					symbolToTrade = dgvPrices.SelectedRows[0].Cells["TradingSymbol"].Value.ToString();
				}
				var cont = symbolToTrade.Trim() != "" ? ReturnContractGivenExcgAndTrdSymbol(exchange, symbolToTrade) : null;
				if (cont != null)
				{
					if(cont.Exchange.Contains("NSE"))
                    {
                        ctmSpreadOrder.Enabled=false;
                    }
					if (cont.MarketType == "SPREAD")
					{
						this.ctmBuy.Enabled = false;
						this.ctmSell.Enabled = false;
						this.ctmCoverOrder.Enabled = false;
						this.ctmBracketOrder.Enabled = false;
                        this.ctmSpreadOrder.Enabled = false;
                        this.ctmAfterMarketOrder.Enabled = false;
                    }
					if (cont.StrSeries.StartsWith("FUT"))
					{
						// Split() with no arguments splits on whitespace, so a token like "123
						// 456" has two parts and counts as a multi-leg contract.
						if (cont.Token.Split().Count() > 1)
						{
                            ctmSpreadOrder.Enabled = true;
							ctmSpread3LegOrder.Enabled = false;
							ctmSpread2LegOrder.Enabled = true;
                        }
						else
							this.ctmSpreadOrder.Enabled = false;
                    }
					if (cont.StrSeries.StartsWith("OPT"))
					{
                        this.ctmSpreadOrder.Enabled = true;
                        ctmSpread2LegOrder.Enabled = false;
                        ctmSpread3LegOrder.Enabled = true;
                    }
					if (cont.StrSeries.Contains("INDEX") || cont.StrSeries == "FUTIRT" || cont.StrSeries.Contains("UND"))
					{
						this.ctmBuy.Enabled = false;
						this.ctmSell.Enabled = false;
						this.ctmCoverOrder.Enabled = false;
						this.ctmBracketOrder.Enabled = false;
						this.ctmSpreadOrder.Enabled = false;
						this.ctmSnapQuote.Enabled = false;
						this.ctmAfterMarketOrder.Enabled = false;
						this.ctmCharts.Enabled = true;
					}
				}
				else
				{
					this.ctmBuy.Enabled = false;
					this.ctmSell.Enabled = false;
					this.ctmCoverOrder.Enabled = false;
					this.ctmBracketOrder.Enabled = false;
					this.ctmSpreadOrder.Enabled = false;
					this.ctmSnapQuote.Enabled = false;
					this.ctmAfterMarketOrder.Enabled = false;
					this.ctmCharts.Enabled = false;
					this.ctmScripProperty.Enabled = false;
				}
			    
				// ctmRemove and ctmCharts are set after the menu is shown. ctmCharts then depends
				// only on whether a symbol was found, overriding its earlier state in this method.
				m_ContextMenuStrip.Show(Cursor.Position);

				this.ctmRemove.Enabled = true;
				if (!string.IsNullOrEmpty(symbolToTrade))
				{
					this.ctmCharts.Enabled = true;
				}
				else
				{
					this.ctmCharts.Enabled = false;
				}
				// The menu handlers that follow read the selected symbol from this setting.
				M4.Properties.Settings.Default.Symbol = symbolToTrade;
			}
		}
		/// <summary>
		/// Opens a buy order window for the selected symbol and brings it forward when one is
		/// returned.
		/// </summary>
		private void ctmBuy_Click(object sender, EventArgs e)
		{
			frmOrder frmOrder = this.CreateOrderWindow("BUY");
			if ((object)frmOrder != null)
			{
				frmOrder.Activate();
			}
		}

		private void ctmSell_Click(object sender, EventArgs e)
		{
			frmOrder frmOrder = this.CreateOrderWindow("SELL");
			if ((object)frmOrder != null)
			{
				frmOrder.Activate();
			}
		}

		private void ctmOrderBook_Click(object sender, EventArgs e)
		{
			if ((object)this.m_frmMain != null)
			{
				this.m_frmMain.mnuOrderbook.PerformClick();
			}
		}

		private void ctmTradeBook_Click(object sender, EventArgs e)
		{
			if ((object)this.m_frmMain != null)
			{
				this.m_frmMain.mnuTradebook.PerformClick();
			}
		}

		/// <summary>
		/// Opens a buy window, switches it to a cover order for its contract with the value 1, then
		/// activates it.
		/// </summary>
		private void ctmCoverOrderBuy_Click(object sender, EventArgs e)
		{
			frmOrder frmOrder = this.CreateOrderWindow("BUY");
			if ((object)frmOrder != null)
			{
				frmOrder.FrmCoverOrder(frmOrder.ContractObj, "BUY", 1);
				frmOrder.Activate();
			}
		}

		private void ctmCoverOrderSell_Click(object sender, EventArgs e)
		{
			frmOrder frmOrder = this.CreateOrderWindow("SELL");
			if ((object)frmOrder != null)
			{
				frmOrder.FrmCoverOrder(frmOrder.ContractObj, "SELL", 1);
				frmOrder.Activate();
			}
		}

		/// <summary>
		/// Bracket orders are refused with a message for BFO and BSE. When no exchange is selected,
		/// the window still opens.
		/// </summary>
		private void ctmBracketOrderBuy_Click(object sender, EventArgs e)
		{
			string symbolExchange = this.GetSelectedExchangeFromGrid();
			if (symbolExchange != null)
			{
				if (symbolExchange == "BFO")
				{
					MessageBox.Show("Bracket Order not enabled for BFO", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				if (symbolExchange == "BSE")
				{
					MessageBox.Show("Bracket Order not enabled for BSE", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
			}
			frmOrder frmOrder = this.CreateOrderWindow("BUY");
			if ((object)frmOrder != null)
			{
				frmOrder.FrmBracketOrder(frmOrder.ContractObj, "BUY", 1);
				frmOrder.Activate();
			}
		}

		/// <summary>
		/// Same flow as the buy bracket order, with the SELL side passed to the bracket setup.
		/// </summary>
		private void ctmBracketOrderSell_Click(object sender, EventArgs e)
		{
			string symbolExchange = this.GetSelectedExchangeFromGrid();
			if (symbolExchange != null)
			{
				if (symbolExchange == "BFO")
				{
					MessageBox.Show("Bracket Order not enabled for BFO", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
				if (symbolExchange == "BSE")
				{
					MessageBox.Show("Bracket Order not enabled for BSE", Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
					return;
				}
			}
			frmOrder frmOrder = this.CreateOrderWindow("Sell");
			if ((object)frmOrder != null)
			{
				frmOrder.FrmBracketOrder(frmOrder.ContractObj, "SELL", 1);
				frmOrder.Activate();
			}
		}



        #endregion



    }
}
