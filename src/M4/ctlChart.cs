using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using M4.DataFeed;
using M4.Forms;
using Nevron.UI.WinForm.Controls;
using PiCHARTLib;
using StockChartX;

namespace M4
{
    /// <summary>
    /// A chart document: the bars of one contract in one periodicity, started from the feed's bars
    /// since start and kept up to date by the feed (IDataSubscriber), with price style, zoom,
    /// scroll, templates, drawings, day separators and pivots, expert advisors, pattern
    /// recognition and the consensus report.
    /// </summary>
    public class ctlChart : UserControl, IDataSubscriber, IExpertAdvisorClient
    {
        #region Members

        public frmMain m_frmMain;
        public DDFDataManager m_ctlData;
        public Contract _contract;
        public NUIDocument document;
        public string m_Symbol;
        public string exchange;
        public string m_Token;
        public DataManager.Periodicity m_Periodicity;
        public int m_BarSize;
        public int MfBarSize;
        public int m_Bars;
        public int ChartDays;
        public int localvardays;
        public int Localvarmonths;
        public string Title = "";

        public bool MultiframeFlag;
        public bool ChangeScripFlag;
        public bool ChartChange;
        public bool EnableDefTemp;
        public bool CAsync;
        public bool RealTimeUpdates;
        public bool PoppedOut;

        public int _changedchart = -1;
        /// <summary>
        /// -1 until RestoreDaySepnPivot works out the previous day's pivot.
        /// </summary>
        public double pivotCalculate = -1.0;
        public bool pivotdrawn;
        public bool Camarilladraw;
        public bool WoodiePivotdraw;
        public bool FibonacciPivotdraw;

        /// <summary>Indicators of the applied template: entry ("RSI 14") to name ("RSI").</summary>
        public readonly Dictionary<string, string> addedIndicatorMap = new Dictionary<string, string>();
        public readonly List<double> m_horzLines = new List<double>();
        public readonly List<DateTime> m_vertLines = new List<DateTime>();

        private readonly List<ExpertAdvisor> m_ExpertAdvisors = new List<ExpertAdvisor>();
        /// <summary>
        /// Handle is read once on the UI thread; GetHandle is then answered without touching
        /// Control.Handle, which is a cross-thread call from any other thread.
        /// </summary>
        private IntPtr m_Handle;
        private double m_LastPrice;
        private DateTime m_LastTradeTime;

        // keys of the objects the chart draws itself; everything else is a user drawing
        private const string DaySepKey = "DaySep:";
        private const string PivotKey = "Pivot:";
        private const string ExpertKey = "EA:";
        private const string PatternKey = "Pattern:";
        /// <summary>
        /// Files and labels use the invariant culture, so a saved chart reads back the same under
        /// any locale, for example one with a decimal comma.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        internal AxStockChartX StockChartX1;
        internal NDockingToolbar ToolbarChartMenu;
        internal NCommand cmdSearchScrip;
        internal NCommand mnuPriceStyleChart;
        private NCommand mnuCandlestick;
        private NCommand mnuBarChart;
        private NCommand mnuLineChart;
        internal NUIPanel QuickOrderNPanel;
        internal NButton btnQuickBuy;
        internal NButton btnQuickSell;
        internal Label lblLoading;

        #endregion

        /// <summary>
        /// Builds a chart of the symbol and loads its bars at once. The days (months for daily and
        /// longer bars) come from Settings.Default.Days; tempApply lets the default template apply.
        /// </summary>
        public ctlChart(frmMain main, DDFDataManager dataManager, string symbol, string exchange, DataManager.Periodicity periodicity,
            int barSize, int bars, bool async, bool tempApply)
        {
            m_frmMain = main;
            m_ctlData = dataManager;
            m_Symbol = symbol;
            this.exchange = exchange;
            m_Periodicity = periodicity;
            // Bar sizes below 1 become 1. BarUpdate takes only feed bars whose size equals this
            // value.
            m_BarSize = Math.Max(1, barSize);
            m_Bars = bars;
            CAsync = async;
            InitializeComponent();
            m_Handle = Handle;
            // Settings.Default.Days counts days for intraday charts and months for daily and
            // longer ones.
            if (IsIntraday)
                ChartDays = localvardays = Properties.Settings.Default.Days;
            else
                ChartDays = Localvarmonths = Properties.Settings.Default.Days;
            // InitChartForm must run first. It finds the contract that InitRTChart needs and
            // clears the chart before bars are appended.
            InitChartForm();
            InitRTChart();
            EnableDefTemp = tempApply && Global.DefaultTemplateFlag;
            if (EnableDefTemp)
                ApplyTemplate();
            ChartFeature();
            // Separators and pivots are built from the loaded bars, so they come last.
            RestoreDaySepnPivot();
        }

        private bool IsIntraday
        {
            get { return m_Periodicity == DataManager.Periodicity.Secondly || m_Periodicity == DataManager.Periodicity.Minutely || m_Periodicity == DataManager.Periodicity.Hourly; }
        }

        #region Loading

        /// <summary>
        /// Sets the chart up for the current exchange and symbol: contract, title, no bars and no
        /// drawings; the quick order panel is offered for tradable contracts only.
        /// </summary>
        public void InitChartForm()
        {
            _contract = m_ctlData.ReturnContractGivenExcgAndTrdSymbol(exchange, m_Symbol);
            if (_contract != null)
            {
                m_Token = _contract.Token;
                // From here on, titles and file names use the contract's exchange value, not the
                // one passed in.
                exchange = _contract.Exchange;
            }
            Title = m_ctlData.GetChartTitle(exchange, m_Symbol, m_Periodicity, m_BarSize);
            StockChartX1.Symbol = m_Symbol;
            StockChartX1.ClearValues();
            StockChartX1.RemoveAllObjects();
            // No quick order panel for a contract without a series, for INDEX or FUTIRT, or for
            // any series containing UND.
            QuickOrderNPanel.Visible = Global.QuickOrderPanelFlag && _contract != null && _contract.StrSeries != null
                && _contract.StrSeries != "INDEX" && _contract.StrSeries != "FUTIRT" && !_contract.StrSeries.Contains("UND");
            IndexPriceStyle();
        }

        /// <summary>
        /// Loads the bars since start (DataFeed minute bars merged to this periodicity, within the
        /// chart's days), or one bar from the last quote, then watches the feed for new ones.
        /// </summary>
        public void InitRTChart()
        {
            if (_contract != null)
            {
                // m_Bars of 0 or less asks for every bar.
                List<DataManager.BarData> history = m_ctlData.GetHistory(exchange, m_Symbol, m_Periodicity, m_BarSize, m_Bars > 0 ? m_Bars : int.MaxValue);
                if (history.Count > 0)
                {
                    DateTime last = history[history.Count - 1].TradeDate.Date;
                    // The window is counted back from the last bar's day, not from today. With 5
                    // days and a last bar on the 10th, bars from the 5th 00:00 are kept. Intraday
                    // with 0 days keeps only the last day; daily charts with 0 months keep
                    // everything.
                    DateTime from = IsIntraday ? last.AddDays(-ChartDays) : ChartDays > 0 ? last.AddMonths(-ChartDays) : DateTime.MinValue;
                    history = history.Where(b => b.TradeDate >= from).ToList();
                }
                else
                {
                    DDFDataManager.PriceUpdate quote = m_frmMain.DataApi.GetLatestMarketData(_contract.Exchange, _contract.Token);
                    // Quote prices are divided by the quote's Divisor, and a missing or
                    // non-positive divisor counts as 1. For example, 245050 with divisor 100 draws
                    // 2450.50.
                    double div = quote != null && quote.Divisor > 0 ? quote.Divisor : 1;
                    if (quote != null && quote.Price > 0)
                    {
                        double price = quote.Price / div;
                        // The day's open, high and low are used only on daily and longer charts
                        // with an open price. An intraday bar starts flat at the last price, and a
                        // low of 0 is ignored. Intraday bars start on the minute (10:15:42.3
                        // becomes 10:15:00); daily bars start on the date.
                        bool day = !IsIntraday && quote.OpenPrice > 0;
                        DateTime t = quote.TradeDateTime;
                        history.Add(new DataManager.BarData
                        {
                            TradeDate = IsIntraday ? t.AddSeconds(-t.Second).AddMilliseconds(-t.Millisecond) : t.Date,
                            OpenPrice = day ? quote.OpenPrice / div : price,
                            HighPrice = day ? Math.Max(price, quote.HighPrice / div) : price,
                            LowPrice = day && quote.LowPrice > 0 ? Math.Min(price, quote.LowPrice / div) : price,
                            ClosePrice = price
                        });
                    }
                }
                foreach (DataManager.BarData b in history)
                    StockChartX1.AppendBar(b.TradeDate, b.OpenPrice, b.HighPrice, b.LowPrice, b.ClosePrice, b.Volume);
                m_frmMain.DataApi.AddWatch(_contract.StrTrdSymbol, this, m_Periodicity, m_BarSize, history);
                m_ctlData.AddSymbol(_contract);
                RealTimeUpdates = true;
            }
            // the fetch is over: CreateNewChart may start the next one
            m_ctlData.chartInitiated = -1;
        }

        /// <summary>
        /// Takes a saved chart file's bars older than the feed's in front of them, and its price
        /// style.
        /// </summary>
        internal void LoadChart(string fileName)
        {
            var info = new Dictionary<string, string>();
            // Bars from the file go in front of the feed's bars. LoadFile also fills info with the
            // saved settings.
            StockChartX1.InsertOlderBars(AxStockChartX.LoadFile(fileName, info));
            string style;
            if (info.TryGetValue("PriceStyle", out style))
                ChangePriceStyle(style);
            RestoreDaySepnPivot();
        }

        /// <summary>The chart selection of a chart file written by SaveChart.</summary>
        internal static ChartSelection ReadChartSelection(string fileName)
        {
            var info = new Dictionary<string, string>();
            AxStockChartX.LoadFile(fileName, info);
            string value;
            var selection = new ChartSelection
            {
                Symbol = info.TryGetValue("Symbol", out value) ? value : "",
                Exchange = info.TryGetValue("Exchange", out value) ? value : ""
            };
            DataManager.Periodicity periodicity;
            // A setting that is missing or does not parse keeps ChartSelection's default.
            if (info.TryGetValue("Periodicity", out value) && Enum.TryParse(value, out periodicity))
                selection.Periodicity = periodicity;
            int number;
            if (info.TryGetValue("BarSize", out value) && int.TryParse(value, out number))
                selection.Interval = number;
            if (info.TryGetValue("Days", out value) && int.TryParse(value, out number))
                selection.Days = number;
            return selection;
        }

        #endregion

        #region IDataSubscriber

        public IntPtr GetHandle()
        {
            // Zero once the chart is closing or closed.
            return IsDisposed || Disposing ? IntPtr.Zero : m_Handle;
        }

        /// <summary>A bar of the feed: a new bar is appended, else the newest bar is updated.</summary>
        public void BarUpdate(string Symbol, DataManager.Periodicity BarType, int BarSize, DataManager.BarData Bar, bool IsNewBar)
        {
            // Only bars of this chart's symbol (in any case), periodicity and bar size are taken.
            if (Bar == null || BarType != m_Periodicity || BarSize != m_BarSize || !string.Equals(Symbol, m_Symbol, StringComparison.OrdinalIgnoreCase))
                return;
            // Copied before crossing threads, so the feed may reuse or change its bar object while
            // ApplyBar waits.
            var copy = new DataManager.BarData { TradeDate = Bar.TradeDate, OpenPrice = Bar.OpenPrice, HighPrice = Bar.HighPrice, LowPrice = Bar.LowPrice, ClosePrice = Bar.ClosePrice, Volume = Bar.Volume };
            if (InvokeRequired)
            {
                try
                {
                    // BeginInvoke does not wait, so the feed never blocks on the UI. It throws
                    // once the window handle is gone.
                    BeginInvoke(new MethodInvoker(() => ApplyBar(copy, IsNewBar)));
                }
                catch (Exception)
                {
                    // the chart was closed while the feed ran
                }
                return;
            }
            ApplyBar(copy, IsNewBar);
        }

        private void ApplyBar(DataManager.BarData bar, bool isNewBar)
        {
            // Dispose clears RealTimeUpdates, so a bar queued before the chart closed is dropped.
            if (!RealTimeUpdates || IsDisposed)
                return;
            // An empty chart takes the bar as new even when the feed sends it as an update.
            if (isNewBar || StockChartX1.RecordCount == 0)
            {
                StockChartX1.AppendBar(bar.TradeDate, bar.OpenPrice, bar.HighPrice, bar.LowPrice, bar.ClosePrice, bar.Volume);
                // Expert advisors run only when a bar is appended; edits of the forming bar do not
                // run them.
                RunExpertAdvisors();
            }
            else
            {
                StockChartX1.EditLastBar(bar.TradeDate, bar.OpenPrice, bar.HighPrice, bar.LowPrice, bar.ClosePrice, bar.Volume);
            }
        }

        public void PriceUpdate(string Symbol, DateTime TradeDate, double LastPrice, long Volume)
        {
            if (!string.Equals(Symbol, m_Symbol, StringComparison.OrdinalIgnoreCase))
                return;
            // Kept only for the consensus report; the chart's bars come from BarUpdate.
            m_LastPrice = LastPrice;
            m_LastTradeTime = TradeDate;
        }

        /// <summary>The chart takes its times from the bars; a server time stamp changes nothing.</summary>
        public void NewTimeStamp(DateTime TimeStamp)
        {
        }

        #endregion

        #region Chart commands

        private int Step
        {
            // A tenth of the visible bars, at least 1: with 85 bars visible, zoom and scroll move
            // by 8.
            get { return Math.Max(1, StockChartX1.VisibleRecordCount / 10); }
        }

        public void ZoomIn()
        {
            StockChartX1.ZoomIn(Step);
        }

        public void ZoomOut()
        {
            StockChartX1.ZoomOut(Step);
        }

        public void ScrollLeft()
        {
            StockChartX1.ScrollLeft(Step);
        }

        public void ScrollRight()
        {
            StockChartX1.ScrollRight(Step);
        }

        /// <summary>Draws the bars as candles, OHLC bars or a line, from the style's name.</summary>
        public void ChangePriceStyle(string style)
        {
            string name = (style ?? "").ToUpperInvariant();
            // A name containing LINE gives a line, BAR or OHLC gives bars, and anything else (null
            // or empty too) gives candles. LINE is tested first, so "Line Bar" draws a line.
            StockChartX1.PriceStyle = name.Contains("LINE") ? PriceStyle.Line
                : name.Contains("BAR") || name.Contains("OHLC") ? PriceStyle.Bar
                : PriceStyle.Candlestick;
            // An empty style changes the chart but keeps the menu's text.
            if (!string.IsNullOrEmpty(style))
                mnuPriceStyleChart.Properties.Text = style;
        }

        /// <summary>An index has no traded bars of its own, so it is drawn as a line; other contracts keep the chosen style.</summary>
        public void IndexPriceStyle()
        {
            if (_contract != null && _contract.StrSeries == "INDEX")
                StockChartX1.PriceStyle = PriceStyle.Line;
            else
                ChangePriceStyle(mnuPriceStyleChart.Properties.Text);
        }

        /// <summary>
        /// Removes the user's drawings (not the day separators, pivots or expert advisor signals);
        /// with lines, the horizontal and vertical lines go too.
        /// </summary>
        public void DeleteDrawings(bool lines)
        {
            // Walked over a copy, because removing objects changes the chart's collection.
            foreach (ChartObject o in StockChartX1.Objects.ToList())
            {
                // The chart's own objects always stay. Without lines, horizontal and vertical
                // lines stay too.
                if (IsUserDrawing(o) && (lines || (o.Type != ObjectType.HorizontalLine && o.Type != ObjectType.VerticalLine)))
                    StockChartX1.RemoveObject(o.Key);
            }
            if (lines)
            {
                m_horzLines.Clear();
                m_vertLines.Clear();
            }
            ChartChange = true;
        }

        private static bool IsUserDrawing(ChartObject o)
        {
            // An object without a key counts as the user's.
            return o.Key == null || !(o.Key.StartsWith(DaySepKey) || o.Key.StartsWith(PivotKey) || o.Key.StartsWith(ExpertKey));
        }

        /// <summary>Saves the chart as a picture; without a file name the user picks one.</summary>
        public void SaveChartImage(string fileName = null)
        {
            if (fileName == null)
            {
                using (var dialog = new SaveFileDialog { Filter = "PNG Image|*.png|JPEG Image|*.jpg|Bitmap Image|*.bmp|GIF Image|*.gif", FileName = Title, Title = "Save Image" })
                {
                    if (dialog.ShowDialog(this) != DialogResult.OK)
                        return;
                    fileName = dialog.FileName;
                }
            }
            StockChartX1.SaveImage(fileName);
        }

        /// <summary>Shows the chart title on its document (or pop-out window).</summary>
        public void ChangeChartName()
        {
            Title = m_ctlData.GetChartTitle(exchange, m_Symbol, m_Periodicity, m_BarSize);
            if (document != null)
                document.Text = Title;
            if (Parent is frmPopoutChart)
                Parent.Text = Title;
        }

        /// <summary>Shows the floating chart toolbar, kept inside the chart, above the bars.</summary>
        public void ToolbarMenuLocation()
        {
            ToolbarChartMenu.Visible = Global.ToolbarFloating;
            // Clamped so the toolbar stays inside the chart; if it is wider than the chart, Left
            // becomes 0.
            ToolbarChartMenu.Left = Math.Max(0, Math.Min(ToolbarChartMenu.Left, Width - ToolbarChartMenu.Width));
            ToolbarChartMenu.Top = Math.Max(0, Math.Min(ToolbarChartMenu.Top, Height - ToolbarChartMenu.Height));
            ToolbarChartMenu.BringToFront();
        }

        /// <summary>Grid lines and the volume panel as the chart settings say.</summary>
        public void ChartFeature()
        {
            StockChartX1.XGrid = Global.XGridFlag;
            StockChartX1.YGrid = Global.YGridFlag;
            StockChartX1.ShowVolume = Global.VolumePanelFlag;
            StockChartX1.Invalidate();
        }

        /// <summary>Opens the symbol picker that changes the scrip of this chart.</summary>
        public void SearchScrip()
        {
            using (var frm = new frmSymbolSelectionAlertsBacktest(this, m_frmMain))
                frm.ShowDialog(this);
        }

        private void QuickOrder(string side)
        {
            // Nothing happens for spread contracts or a chart without a contract.
            if (_contract == null || _contract.MarketType == "SPREAD")
                return;
            frmOrder order = frmOrder.GetInstance(m_ctlData, m_frmMain);
            if (order == null)
                return;
            // A popped-out chart is its own window, so the order form is put on top to show over
            // it.
            if (PoppedOut)
                order.TopMost = true;
            // The order form opens pre-filled with this contract, the side and a quantity of 1.
            order.FrmNewOrder(_contract, side, 1, "CNC", false);
            order.Activate();
        }

        /// <summary>False when the user cancels closing a changed chart; Yes saves it in the Charts folder.</summary>
        public bool QuerySaveChanges()
        {
            // No question is asked when nothing changed or when SaveChartsFlag is set.
            if (!ChartChange || Global.SaveChartsFlag)
                return true;
            DialogResult answer = MessageBox.Show("Save changes to the chart " + Title + "?", Global.AppName, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (answer == DialogResult.Cancel)
                return false;
            if (answer == DialogResult.Yes)
            {
                string folder = Application.StartupPath + "\\" + "Charts";
                Directory.CreateDirectory(folder);
                // The name holds the selection, for example EX_SYM_Minutely_5_10.chart, so saving
                // the same chart again overwrites the file.
                SaveChart(folder + "\\" + exchange + "_" + m_Symbol + "_" + m_Periodicity + "_" + m_BarSize + "_" + ChartDays + ".chart");
            }
            return true;
        }

        #endregion

        #region Templates, drawings and chart files

        /// <summary>Points frmMain.Pathdrawing at this user's folder of templates and drawings.</summary>
        public void TemplatePath()
        {
            m_frmMain.Pathdrawing = Application.StartupPath + @"\Res\Data\Draw\" + Environment.UserName;
        }

        /// <summary>Applies the default template (Chart Template\Default.sct) when there is one.</summary>
        public void ApplyTemplate()
        {
            string fileName = Application.StartupPath + @"\Chart Template\Default.sct";
            if (!File.Exists(fileName))
                return;
            StockChartX1.LoadGeneralTemplate(fileName);
            // The indicator list is rebuilt from the file, not merged with the old one.
            addedIndicatorMap.Clear();
            bool indicators = false;
            foreach (string line in File.ReadAllLines(fileName))
            {
                string entry = line.Trim();
                // Each non-empty line after the marker is one indicator entry, and a repeated
                // entry is kept once. Trailing digits are dropped for the name, so "RSI 14" maps
                // to "RSI".
                if (entry == "AddedIndicatorInTemplate")
                    indicators = true;
                else if (indicators && entry.Length > 0 && !addedIndicatorMap.ContainsKey(entry))
                    addedIndicatorMap.Add(entry, entry.TrimEnd("0123456789".ToCharArray()).Trim());
            }
            // Brings the menu text in line with the style the template set.
            ChangePriceStyle(StockChartX1.PriceStyle.ToString());
        }

        /// <summary>
        /// Writes the template (look and, after "AddedIndicatorInTemplate", the indicators), the
        /// user's drawings and the horizontal/vertical lines; a null name skips that file.
        /// </summary>
        internal void SaveTemplate(string templateFile, string drawingFile, string linesFile)
        {
            if (templateFile != null)
            {
                StockChartX1.SaveGeneralTemplate(templateFile);
                // The marker and entries are appended after the chart library's own template,
                // which is where ApplyTemplate looks for them.
                File.AppendAllLines(templateFile, new[] { "AddedIndicatorInTemplate" }.Concat(addedIndicatorMap.Keys));
            }
            if (drawingFile != null)
                StockChartX1.SaveObjectTemplate(drawingFile, IsUserDrawing);
            if (linesFile != null)
                HorzvertlinesWrite(linesFile);
        }

        /// <summary>Reads horizontal ("H|price") and vertical ("V|time") lines and draws them.</summary>
        public void HorzvertlinesRead(string fileName)
        {
            if (!File.Exists(fileName))
                return;
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] f = line.Split('|');
                double price;
                DateTime time;
                if (f.Length < 2)
                    continue;
                if (f[0] == "H" && double.TryParse(f[1], NumberStyles.Float, Inv, out price))
                {
                    // A price or time already listed is not listed twice.
                    if (!m_horzLines.Contains(price))
                        m_horzLines.Add(price);
                    StockChartX1.AddObject(ObjectType.HorizontalLine, "H:" + f[1], DateTime.MinValue, price, DateTime.MinValue, price, price.ToString("0.00##", Inv));
                }
                else if (f[0] == "V" && DateTime.TryParseExact(f[1], "yyyyMMddHHmmss", Inv, DateTimeStyles.None, out time))
                {
                    if (!m_vertLines.Contains(time))
                        m_vertLines.Add(time);
                    StockChartX1.AddObject(ObjectType.VerticalLine, "V:" + f[1], time, 0, time, 0);
                }
            }
        }

        internal void HorzvertlinesWrite(string fileName)
        {
            // "R" keeps every digit of the price so it reads back equal, which the Contains check
            // on reading depends on.
            File.WriteAllLines(fileName, m_horzLines.Select(p => "H|" + p.ToString("R", Inv))
                .Concat(m_vertLines.Select(t => "V|" + t.ToString("yyyyMMddHHmmss", Inv))));
        }

        /// <summary>
        /// Saves the chart file (selection and bars) and, beside it, LD_exchange_token_barsize.sct,
        /// LD_exchange_token (drawings) and LD_exchange_token.hrz, which loading it applies.
        /// </summary>
        public void SaveChart(string fileName)
        {
            var info = new Dictionary<string, string>
            {
                { "Exchange", exchange },
                { "Periodicity", m_Periodicity.ToString() },
                { "BarSize", m_BarSize.ToString(Inv) },
                { "Days", ChartDays.ToString(Inv) },
                { "PriceStyle", mnuPriceStyleChart.Properties.Text }
            };
            StockChartX1.SaveFile(fileName, info);
            if (_contract != null)
            {
                // The side files go in the chart file's folder; a bare file name uses the current
                // folder.
                int cut = fileName.LastIndexOfAny(new[] { '\\', '/' });
                string baseName = (cut >= 0 ? fileName.Substring(0, cut) : ".") + "\\" + "LD_" + _contract.Exchange + "_" + _contract.Token;
                // Named by exchange and token, so every chart of a contract shares the drawings
                // and lines files, while the template is kept per bar size.
                SaveTemplate(baseName + "_" + m_BarSize + ".sct", baseName, baseName + ".hrz");
            }
            ChartChange = false;
        }

        #endregion

        #region Day separators and pivots

        /// <summary>Takes the day separators and pivot lines off the chart.</summary>
        public void CheckDaySepnPivot()
        {
            StockChartX1.RemoveObjects(DaySepKey);
            StockChartX1.RemoveObjects(PivotKey);
            pivotdrawn = Camarilladraw = WoodiePivotdraw = FibonacciPivotdraw = false;
        }

        /// <summary>
        /// Draws day separators and the pivot levels chosen in the settings (basic, Camarilla,
        /// Woodie, Fibonacci) from the previous day's high, low and close of an intraday chart.
        /// </summary>
        public void RestoreDaySepnPivot()
        {
            CheckDaySepnPivot();
            IList<ChartBar> bars = StockChartX1.Bars;
            // Only intraday charts with two or more bars get separators or pivots; other charts
            // just lose theirs.
            if (!IsIntraday || bars.Count < 2)
                return;
            if (Global.DaySeparatorFlag)
            {
                for (int i = 1; i < bars.Count; i++)
                {
                    // A separator on the first bar of each new day. The bar index in the key keeps
                    // the separators apart.
                    if (bars[i].Date.Date != bars[i - 1].Date.Date)
                        StockChartX1.AddObject(ObjectType.VerticalLine, DaySepKey + i, bars[i].Date, 0, bars[i].Date, 0);
                }
            }
            DateTime lastDay = bars[bars.Count - 1].Date.Date;
            // Pivots come from the last day before the newest bar's day. A chart holding a single
            // day gets none.
            List<ChartBar> before = bars.Where(b => b.Date.Date < lastDay).ToList();
            if (!Global.PivotLinesFlag || before.Count == 0)
                return;
            DateTime prevDay = before[before.Count - 1].Date.Date;
            List<ChartBar> day = before.Where(b => b.Date.Date == prevDay).ToList();
            // Example: high 110, low 90, close 100 gives r 20 and P 100, R1 110, S1 90, R2 120 and
            // S2 80. Camarilla R3 is 105.5, Woodie P is 100, and Fibonacci R1 is 107.64.
            double h = day.Max(b => b.High), l = day.Min(b => b.Low), c = day[day.Count - 1].Close, r = h - l;
            double p = (h + l + c) / 3;
            pivotCalculate = p;
            if (Global.BasicPivot)
                pivotdrawn = DrawLevels(Color.Gold, ("P", p), ("R1", 2 * p - l), ("S1", 2 * p - h), ("R2", p + r), ("S2", p - r));
            if (Global.CamarillaPivot)
                Camarilladraw = DrawLevels(Color.Orchid, ("C R3", c + r * 1.1 / 4), ("C S3", c - r * 1.1 / 4), ("C R4", c + r * 1.1 / 2), ("C S4", c - r * 1.1 / 2));
            if (Global.WoodiesPivot)
            {
                double w = (h + l + 2 * c) / 4;
                WoodiePivotdraw = DrawLevels(Color.Turquoise, ("W P", w), ("W R1", 2 * w - l), ("W S1", 2 * w - h));
            }
            if (Global.FibonacciPivot)
                FibonacciPivotdraw = DrawLevels(Color.Orange, ("F R1", p + 0.382 * r), ("F S1", p - 0.382 * r), ("F R2", p + 0.618 * r), ("F S2", p - 0.618 * r));
        }

        /// <summary>
        /// Always returns true, so each flag records that its levels were drawn.
        /// </summary>
        private bool DrawLevels(Color color, params (string Name, double Value)[] levels)
        {
            foreach (var level in levels)
            {
                StockChartX1.AddObject(new ChartObject
                {
                    Type = ObjectType.HorizontalLine,
                    Key = PivotKey + level.Name,
                    Value1 = level.Value,
                    Value2 = level.Value,
                    Text = level.Name + " " + level.Value.ToString("0.00", Inv),
                    Color = color
                });
            }
            return true;
        }

        #endregion

        #region Expert advisors

        /// <summary>Runs an expert advisor on the chart: its signals are marked on the bars and new ones reported.</summary>
        public void AddExpertAdvisor(ExpertAdvisor ea)
        {
            // An advisor whose name is already on the chart is not added again.
            if (ea == null || FindExpertAdvisor(ea.Name))
                return;
            try
            {
                // Scripts are loaded only for an advisor that has none.
                if (!ea.Loaded && ea.BuyScript == null && ea.SellScript == null)
                    new ExpertAdvisorIO().LoadExpertAdvisor(ea);
                // a script that does not parse is refused here
                var probe = new List<DataManager.BarData> { new DataManager.BarData() };
                ea.IsSignal(ExpertAdvisor.BuyOrSell.Buy, probe, 0);
                ea.IsSignal(ExpertAdvisor.BuyOrSell.Sell, probe, 0);
            }
            catch (Exception ex)
            {
                MessageBox.Show("The '" + ea.Name + "' expert advisor could not be applied: " + ex.Message, Global.AppName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            m_ExpertAdvisors.Add(ea);
            // Past signals are marked without reports, so old signals are not announced in the
            // output window.
            List<DataManager.BarData> bars = BarList();
            // the newest bar is still forming: RunExpertAdvisors checks it when it completes
            for (int i = 0; i < bars.Count - 1; i++)
                MarkSignals(ea, bars, i, false);
            ChartChange = true;
        }

        public void RemoveExpertAdvisor(ExpertAdvisor ea)
        {
            if (ea == null)
                return;
            // The trailing colon keeps removing advisor "A" from also removing the marks of "AB".
            m_ExpertAdvisors.RemoveAll(x => x.Name == ea.Name);
            StockChartX1.RemoveObjects(ExpertKey + ea.Name + ":");
            ChartChange = true;
        }

        public void ClearExpertAdvisors()
        {
            m_ExpertAdvisors.Clear();
            StockChartX1.RemoveObjects(ExpertKey);
        }

        public bool FindExpertAdvisor(string name)
        {
            return m_ExpertAdvisors.Any(x => x.Name == name);
        }

        /// <summary>Checks the expert advisors on the bar just completed.</summary>
        private void RunExpertAdvisors()
        {
            if (m_ExpertAdvisors.Count == 0)
                return;
            // A bar was just appended, so the last completed bar is the one before it, at Count -
            // 2.
            List<DataManager.BarData> bars = BarList();
            // A copy is walked, so the advisor list may change during the run.
            foreach (ExpertAdvisor ea in m_ExpertAdvisors.ToList())
                MarkSignals(ea, bars, bars.Count - 2, true);
        }

        /// <summary>Marks a buy or sell signal that starts at bar i; a live one is also reported.</summary>
        private void MarkSignals(ExpertAdvisor ea, List<DataManager.BarData> bars, int i, bool report)
        {
            // With fewer than two bars there is no completed bar to check.
            if (i < 0)
                return;
            foreach (ExpertAdvisor.BuyOrSell side in new[] { ExpertAdvisor.BuyOrSell.Buy, ExpertAdvisor.BuyOrSell.Sell })
            {
                bool signal;
                try
                {
                    // Only the first bar of a run of signals is marked: true at i and false at i -
                    // 1. An exception from the script counts as no signal.
                    signal = ea.IsSignal(side, bars, i) && !ea.IsSignal(side, bars, i - 1);
                }
                catch (Exception)
                {
                    signal = false;
                }
                if (!signal)
                    continue;
                bool buy = side == ExpertAdvisor.BuyOrSell.Buy;
                // The key holds advisor, side and bar index, so RemoveExpertAdvisor finds the
                // marks by prefix.
                StockChartX1.AddObject(new ChartObject
                {
                    Type = ObjectType.Text,
                    Key = ExpertKey + ea.Name + ":" + side + ":" + i,
                    Date1 = bars[i].TradeDate,
                    Date2 = bars[i].TradeDate,
                    Value1 = buy ? bars[i].LowPrice : bars[i].HighPrice,
                    Text = buy ? "Buy" : "Sell",
                    Color = buy ? Color.Lime : Color.Red
                });
                if (report)
                    m_ctlData.OutputWindow1.DisplayOrdersAndAlerts(m_Symbol + ": " + ea.ParseMessage(side), OutputWindow.OutputIcon.Report);
            }
        }

        private List<DataManager.BarData> BarList()
        {
            // A fresh copy of the chart's bars in the feed's bar type for the scripts; volume is
            // cut to a whole number.
            return StockChartX1.Bars.Select(b => new DataManager.BarData
            {
                TradeDate = b.Date,
                OpenPrice = b.Open,
                HighPrice = b.High,
                LowPrice = b.Low,
                ClosePrice = b.Close,
                Volume = (long)b.Volume
            }).ToList();
        }

        #endregion

        #region Pattern recognition and consensus report

        /// <summary>
        /// Finds candle patterns (engulfing, doji, hammer, shooting star) on the bars, marks them
        /// on the chart, reports them in the output window and returns them.
        /// </summary>
        public List<string> RunPatternRecognition()
        {
            StockChartX1.RemoveObjects(PatternKey);
            var found = new List<string>();
            IList<ChartBar> bars = StockChartX1.Bars;
            for (int i = 1; i < bars.Count; i++)
            {
                string name = CandlePattern(bars[i - 1], bars[i]);
                if (name == null)
                    continue;
                // Hammer counts as bullish and is marked under the bar. Doji is yellow, and the
                // other patterns are red above the bar.
                bool bullish = name.StartsWith("Bullish") || name == "Hammer";
                found.Add(bars[i].Date.ToString("dd-MMM-yy HH:mm", Inv) + " " + name);
                StockChartX1.AddObject(new ChartObject
                {
                    Type = ObjectType.Text,
                    Key = PatternKey + i,
                    Date1 = bars[i].Date,
                    Date2 = bars[i].Date,
                    Value1 = bullish ? bars[i].Low : bars[i].High,
                    Text = name,
                    Color = bullish ? Color.Lime : name == "Doji" ? Color.Yellow : Color.Red
                });
            }
            // The date part is 15 characters in the invariant culture plus a space, so
            // Substring(16) leaves the pattern name, for example "Doji x3, Hammer x1".
            string summary = found.Count == 0 ? "no candle patterns found"
                : string.Join(", ", found.GroupBy(f => f.Substring(16)).Select(g => g.Key + " x" + g.Count()));
            m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Pattern recognition " + Title + ": " + summary, OutputWindow.OutputIcon.Chart);
            return found;
        }

        private static string CandlePattern(ChartBar prev, ChartBar bar)
        {
            double range = bar.High - bar.Low;
            // A flat bar (high equal to low) gives no pattern.
            if (range <= 0)
                return null;
            double body = Math.Abs(bar.Close - bar.Open);
            double upper = bar.High - Math.Max(bar.Open, bar.Close);
            double lower = Math.Min(bar.Open, bar.Close) - bar.Low;
            // Engulfing is tested first, so an engulfing bar with a tiny body is never called a
            // doji. Bullish means a down bar followed by an up bar whose body covers it.
            if (prev.Close < prev.Open && bar.Close > bar.Open && bar.Open <= prev.Close && bar.Close >= prev.Open)
                return "Bullish Engulfing";
            if (prev.Close > prev.Open && bar.Close < bar.Open && bar.Open >= prev.Close && bar.Close <= prev.Open)
                return "Bearish Engulfing";
            // The body is at most a tenth of the range. For example, open 100, close 100.5, high
            // 103 and low 98 is a doji.
            if (body <= range * 0.1)
                return "Doji";
            // The candle's colour is not checked for a hammer or a shooting star.
            if (lower >= 2 * body && upper <= range * 0.1)
                return "Hammer";
            if (upper >= 2 * body && lower <= range * 0.1)
                return "Shooting Star";
            return null;
        }

        /// <summary>Indicator rules of the consensus: name, buy rule, sell rule (expert advisor scripts).</summary>
        private static readonly string[,] ConsensusRules =
        {
            { "Price vs SMA(20)", "CLOSE > SMA(CLOSE,20)", "CLOSE < SMA(CLOSE,20)" },
            { "MACD(12,26,9)", "EMA(CLOSE,12) - EMA(CLOSE,26) > EMA(EMA(CLOSE,12) - EMA(CLOSE,26),9)", "EMA(CLOSE,12) - EMA(CLOSE,26) < EMA(EMA(CLOSE,12) - EMA(CLOSE,26),9)" },
            { "RSI(14)", "RSI(CLOSE,14) < 30", "RSI(CLOSE,14) > 70" },
            { "Momentum(10)", "CLOSE > REF(CLOSE,10)", "CLOSE < REF(CLOSE,10)" }
        };

        /// <summary>
        /// Buy/sell votes of a few plain indicators and of the expert advisors on the chart at the
        /// last bar; the majority is the consensus. Shown in a report window and returned.
        /// </summary>
        public string RunConsensusReport()
        {
            List<DataManager.BarData> bars = BarList();
            // With no bars, last is -1; an exception from IsSignal then counts as Neutral.
            int last = bars.Count - 1;
            var votes = new List<KeyValuePair<string, ExpertAdvisor>>();
            for (int r = 0; r < ConsensusRules.GetLength(0); r++)
                votes.Add(new KeyValuePair<string, ExpertAdvisor>(ConsensusRules[r, 0], new ExpertAdvisor { BuyScript = ConsensusRules[r, 1], SellScript = ConsensusRules[r, 2] }));
            votes.AddRange(m_ExpertAdvisors.Select(ea => new KeyValuePair<string, ExpertAdvisor>("Expert advisor " + ea.Name, ea)));

            var report = new List<string> { "Consensus report: " + Title };
            if (last >= 0)
                report.Add("Last bar " + bars[last].TradeDate.ToString("dd-MMM-yy HH:mm", Inv) + "  close " + bars[last].ClosePrice.ToString("0.00##", Inv));
            if (m_LastPrice > 0)
                report.Add("Last trade " + m_LastPrice.ToString("0.00##", Inv) + " at " + m_LastTradeTime.ToString("HH:mm:ss", Inv));
            report.Add("");
            int buy = 0, sell = 0;
            foreach (var vote in votes)
            {
                string verdict;
                try
                {
                    // Buy is asked first, so a rule that is true both ways votes Buy.
                    verdict = vote.Value.IsSignal(ExpertAdvisor.BuyOrSell.Buy, bars, last) ? "Buy"
                        : vote.Value.IsSignal(ExpertAdvisor.BuyOrSell.Sell, bars, last) ? "Sell" : "Neutral";
                }
                catch (Exception)
                {
                    verdict = "Neutral";
                }
                if (verdict == "Buy") buy++;
                if (verdict == "Sell") sell++;
                report.Add(vote.Key.PadRight(32) + verdict);
            }
            // A tie, including no votes either way, is Neutral.
            string consensus = buy > sell ? "Buy" : sell > buy ? "Sell" : "Neutral";
            report.Add("");
            report.Add("Buy " + buy + ", Sell " + sell + ", Neutral " + (votes.Count - buy - sell) + "  =>  Consensus: " + consensus);
            string text = string.Join(Environment.NewLine, report);

            // The report opens modeless, owned by the chart's form.
            var frm = new Form { Text = "Consensus Report - " + Title, Size = new Size(460, 320), StartPosition = FormStartPosition.CenterParent, ShowInTaskbar = false };
            frm.Controls.Add(new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical, Font = new Font(FontFamily.GenericMonospace, 9f), Text = text });
            frm.Show(FindForm());
            m_ctlData.OutputWindow1.DisplayOrdersAndAlerts("Consensus " + Title + ": " + consensus, OutputWindow.OutputIcon.Report);
            return text;
        }

        #endregion

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Moving the chart into or out of a pop-out window updates the TopMost choice in
            // QuickOrder.
            PoppedOut = Parent is frmPopoutChart;
        }

        /// <summary>Stops the feed's updates of this chart before it goes.</summary>
        protected override void Dispose(bool disposing)
        {
            // Only a chart that started watching unsubscribes. The flag is cleared first so
            // ApplyBar drops bars still queued.
            if (disposing && _contract != null && RealTimeUpdates)
            {
                RealTimeUpdates = false;
                string key = _contract.Exchange + "_" + _contract.Token;
                m_ctlData.RemoveSymbolWatch(key, this);
                m_ctlData.RemoveAllsubscriptionsChart(key);
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The style commands set ChartChange, so a style picked from the menu prompts a save on
        /// close.
        /// </summary>
        private void InitializeComponent()
        {
            StockChartX1 = new AxStockChartX();
            ToolbarChartMenu = new NDockingToolbar();
            cmdSearchScrip = new NCommand();
            mnuPriceStyleChart = new NCommand();
            mnuCandlestick = new NCommand();
            mnuBarChart = new NCommand();
            mnuLineChart = new NCommand();
            QuickOrderNPanel = new NUIPanel();
            btnQuickBuy = new NButton();
            btnQuickSell = new NButton();
            lblLoading = new Label();
            SuspendLayout();
            // 
            // StockChartX1
            // 
            StockChartX1.Dock = DockStyle.Fill;
            StockChartX1.Name = "StockChartX1";
            // 
            // ToolbarChartMenu
            // 
            cmdSearchScrip.Properties.Text = "Symbol";
            cmdSearchScrip.Click += (s, e) => SearchScrip();
            mnuCandlestick.Properties.Text = "Candlestick";
            mnuBarChart.Properties.Text = "Bar Chart";
            mnuLineChart.Properties.Text = "Line Chart";
            foreach (NCommand style in new[] { mnuCandlestick, mnuBarChart, mnuLineChart })
            {
                style.Click += (s, e) =>
                {
                    ChangePriceStyle(e.Command.Properties.Text);
                    ChartChange = true;
                };
            }
            mnuPriceStyleChart.Properties.Text = "Candlestick";
            mnuPriceStyleChart.Commands.AddRange(new[] { mnuCandlestick, mnuBarChart, mnuLineChart });
            ToolbarChartMenu.Commands.AddRange(new[] { cmdSearchScrip, mnuPriceStyleChart });
            ToolbarChartMenu.Dock = DockStyle.None;
            ToolbarChartMenu.Location = new Point(5, 20);
            ToolbarChartMenu.Name = "ToolbarChartMenu";
            ToolbarChartMenu.Visible = Global.ToolbarFloating;
            // 
            // QuickOrderNPanel
            // 
            btnQuickBuy.Text = "Buy";
            btnQuickBuy.Location = new Point(3, 3);
            btnQuickBuy.Size = new Size(55, 23);
            btnQuickBuy.BackColor = Color.RoyalBlue;
            btnQuickBuy.Click += (s, e) => QuickOrder("BUY");
            btnQuickSell.Text = "Sell";
            btnQuickSell.Location = new Point(62, 3);
            btnQuickSell.Size = new Size(55, 23);
            btnQuickSell.BackColor = Color.Firebrick;
            btnQuickSell.Click += (s, e) => QuickOrder("SELL");
            QuickOrderNPanel.Controls.Add(btnQuickBuy);
            QuickOrderNPanel.Controls.Add(btnQuickSell);
            QuickOrderNPanel.Location = new Point(5, 48);
            QuickOrderNPanel.Name = "QuickOrderNPanel";
            QuickOrderNPanel.Size = new Size(120, 29);
            // 
            // lblLoading
            // 
            lblLoading.AutoSize = true;
            lblLoading.BackColor = Color.Transparent;
            lblLoading.ForeColor = Color.White;
            lblLoading.Name = "lblLoading";
            lblLoading.Visible = false;
            // 
            // ctlChart
            // 
            Controls.Add(lblLoading);
            Controls.Add(QuickOrderNPanel);
            Controls.Add(ToolbarChartMenu);
            Controls.Add(StockChartX1);
            Name = "ctlChart";
            Size = new Size(800, 450);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
