// Stand-in for the StockChartX chart component (an ActiveX control that can't be had here): a plain
// WinForms control that draws the bars it is given as candles, OHLC bars or a line, with zoom and
// scroll of the visible range, drawing objects, general/object templates, chart files, images and
// printing to a PrintDocument.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using PiCHARTLib;

namespace StockChartX
{
    public enum PriceStyle
    {
        Candlestick,
        Bar,
        Line
    }

    /// <summary>One price bar.</summary>
    public class ChartBar
    {
        public DateTime Date;
        public double Open;
        public double High;
        public double Low;
        public double Close;
        public double Volume;
    }

    /// <summary>A drawing object anchored to bar dates and prices.</summary>
    public class ChartObject
    {
        public ObjectType Type;
        public string Key;
        public DateTime Date1;
        public double Value1;
        public DateTime Date2;
        public double Value2;
        public string Text;
        public Color Color = Color.DodgerBlue;
    }

    /// <summary>The chart control: bars, visible range, drawing objects and painting.</summary>
    public class AxStockChartX : Control
    {
        private const int MinVisible = 5;
        private const string DateFormat = "yyyyMMddHHmmss";
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        private readonly List<ChartBar> _bars = new List<ChartBar>();
        private readonly List<ChartObject> _objects = new List<ChartObject>();
        private int _visible = 120;
        private int _offset;
        private string _symbol = "";
        private PriceStyle _priceStyle = PriceStyle.Candlestick;

        public AxStockChartX()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
            BackColor = Color.Black;
            ForeColor = Color.Gainsboro;
        }

        public string Symbol
        {
            get { return _symbol; }
            set { _symbol = value ?? ""; Invalidate(); }
        }

        public PriceStyle PriceStyle
        {
            get { return _priceStyle; }
            set { _priceStyle = value; Invalidate(); }
        }

        public Color UpColor { get; set; } = Color.LimeGreen;
        public Color DownColor { get; set; } = Color.Red;
        public Color LineColor { get; set; } = Color.DodgerBlue;
        public Color GridColor { get; set; } = Color.FromArgb(48, 48, 48);
        public bool XGrid { get; set; } = true;
        public bool YGrid { get; set; } = true;
        public bool ShowVolume { get; set; } = true;

        public int RecordCount { get { return _bars.Count; } }
        public IList<ChartBar> Bars { get { return _bars.AsReadOnly(); } }
        public IList<ChartObject> Objects { get { return _objects.AsReadOnly(); } }

        /// <summary>Index of the newest bar in view; -1 without bars.</summary>
        public int LastVisibleRecord { get { return _bars.Count - 1 - _offset; } }

        /// <summary>Index of the oldest bar in view; -1 without bars.</summary>
        public int FirstVisibleRecord
        {
            get { return _bars.Count == 0 ? -1 : Math.Max(0, LastVisibleRecord - _visible + 1); }
        }

        public int VisibleRecordCount
        {
            get { return _bars.Count == 0 ? 0 : LastVisibleRecord - FirstVisibleRecord + 1; }
        }

        #region Bars

        public void AppendBar(DateTime date, double open, double high, double low, double close, double volume)
        {
            _bars.Add(new ChartBar { Date = date, Open = open, High = high, Low = low, Close = close, Volume = volume });
            // a view scrolled back stays on the same bars
            if (_offset > 0)
                _offset++;
            Invalidate();
        }

        /// <summary>Replaces the values of the newest bar.</summary>
        public void EditLastBar(DateTime date, double open, double high, double low, double close, double volume)
        {
            if (_bars.Count == 0)
            {
                AppendBar(date, open, high, low, close, volume);
                return;
            }
            ChartBar b = _bars[_bars.Count - 1];
            b.Date = date;
            b.Open = open;
            b.High = high;
            b.Low = low;
            b.Close = close;
            b.Volume = volume;
            Invalidate();
        }

        /// <summary>Puts bars older than the first one in front of them.</summary>
        public void InsertOlderBars(IEnumerable<ChartBar> bars)
        {
            DateTime first = _bars.Count > 0 ? _bars[0].Date : DateTime.MaxValue;
            _bars.InsertRange(0, bars.Where(b => b.Date < first).OrderBy(b => b.Date));
            Invalidate();
        }

        public void ClearValues()
        {
            _bars.Clear();
            _offset = 0;
            Invalidate();
        }

        /// <summary>Index of the last bar dated on or before the date; -1 if none.</summary>
        public int RecordAt(DateTime date)
        {
            int i = _bars.Count - 1;
            while (i >= 0 && _bars[i].Date > date)
                i--;
            return i;
        }

        #endregion

        #region Zoom and scroll

        public void ZoomIn(int records)
        {
            _visible = Math.Max(MinVisible, VisibleRecordCount - records);
            Invalidate();
        }

        public void ZoomOut(int records)
        {
            _visible = Math.Min(Math.Max(_bars.Count, MinVisible), VisibleRecordCount + records);
            Invalidate();
        }

        public void ScrollLeft(int records)
        {
            _offset = Math.Min(_offset + records, Math.Max(0, _bars.Count - MinVisible));
            Invalidate();
        }

        public void ScrollRight(int records)
        {
            _offset = Math.Max(0, _offset - records);
            Invalidate();
        }

        #endregion

        #region Drawing objects

        /// <summary>Adds a drawing object; one with the same key is replaced.</summary>
        public void AddObject(ObjectType type, string key, DateTime date1, double value1, DateTime date2, double value2, string text = null)
        {
            RemoveObject(key);
            _objects.Add(new ChartObject { Type = type, Key = key, Date1 = date1, Value1 = value1, Date2 = date2, Value2 = value2, Text = text, Color = LineColor });
            Invalidate();
        }

        public void AddObject(ChartObject obj)
        {
            RemoveObject(obj.Key);
            _objects.Add(obj);
            Invalidate();
        }

        public bool RemoveObject(string key)
        {
            bool removed = _objects.RemoveAll(o => o.Key == key) > 0;
            if (removed)
                Invalidate();
            return removed;
        }

        /// <summary>Removes the objects whose key starts with the prefix.</summary>
        public int RemoveObjects(string keyPrefix)
        {
            int n = _objects.RemoveAll(o => o.Key != null && o.Key.StartsWith(keyPrefix, StringComparison.Ordinal));
            Invalidate();
            return n;
        }

        public void RemoveAllObjects()
        {
            _objects.Clear();
            Invalidate();
        }

        /// <summary>Record index at the end point of the object of that type and key; -1 if none.</summary>
        public int GetObjectEndRecord(ObjectType type, string key)
        {
            ChartObject o = _objects.FirstOrDefault(x => x.Type == type && x.Key == key);
            return o == null ? -1 : RecordAt(o.Date2);
        }

        #endregion

        #region Templates and files

        /// <summary>Writes the look of the chart as "name=value" lines.</summary>
        public void SaveGeneralTemplate(string fileName)
        {
            File.WriteAllLines(fileName, new[]
            {
                "PriceStyle=" + _priceStyle,
                "UpColor=" + ColorTranslator.ToHtml(UpColor),
                "DownColor=" + ColorTranslator.ToHtml(DownColor),
                "LineColor=" + ColorTranslator.ToHtml(LineColor),
                "BackColor=" + ColorTranslator.ToHtml(BackColor),
                "ForeColor=" + ColorTranslator.ToHtml(ForeColor),
                "GridColor=" + ColorTranslator.ToHtml(GridColor),
                "XGrid=" + XGrid,
                "YGrid=" + YGrid,
                "ShowVolume=" + ShowVolume
            });
        }

        /// <summary>Reads a general template; lines after "AddedIndicatorInTemplate" belong to the caller.</summary>
        public void LoadGeneralTemplate(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (line == "AddedIndicatorInTemplate")
                    break;
                int eq = line.IndexOf('=');
                if (eq <= 0)
                    continue;
                string name = line.Substring(0, eq).Trim();
                string value = line.Substring(eq + 1).Trim();
                try
                {
                    switch (name)
                    {
                        case "PriceStyle": _priceStyle = (PriceStyle)Enum.Parse(typeof(PriceStyle), value); break;
                        case "UpColor": UpColor = ColorTranslator.FromHtml(value); break;
                        case "DownColor": DownColor = ColorTranslator.FromHtml(value); break;
                        case "LineColor": LineColor = ColorTranslator.FromHtml(value); break;
                        case "BackColor": BackColor = ColorTranslator.FromHtml(value); break;
                        case "ForeColor": ForeColor = ColorTranslator.FromHtml(value); break;
                        case "GridColor": GridColor = ColorTranslator.FromHtml(value); break;
                        case "XGrid": XGrid = bool.Parse(value); break;
                        case "YGrid": YGrid = bool.Parse(value); break;
                        case "ShowVolume": ShowVolume = bool.Parse(value); break;
                    }
                }
                catch (Exception)
                {
                    // a value that does not parse keeps the current setting
                }
            }
            Invalidate();
        }

        /// <summary>Writes the drawing objects (those the filter keeps), one per line.</summary>
        public void SaveObjectTemplate(string fileName, Func<ChartObject, bool> filter = null)
        {
            File.WriteAllLines(fileName, _objects.Where(o => filter == null || filter(o)).Select(o => string.Join("|", o.Type, o.Key,
                o.Date1.ToString(DateFormat, Inv), o.Value1.ToString("R", Inv),
                o.Date2.ToString(DateFormat, Inv), o.Value2.ToString("R", Inv),
                ColorTranslator.ToHtml(o.Color), (o.Text ?? "").Replace("|", "/"))));
        }

        /// <summary>Adds the drawing objects of a file; objects with the same keys are replaced.</summary>
        public void LoadObjectTemplate(string fileName)
        {
            foreach (string line in File.ReadAllLines(fileName))
            {
                string[] f = line.Split('|');
                ObjectType type;
                if (f.Length < 8 || !Enum.TryParse(f[0], out type))
                    continue;
                AddObject(new ChartObject
                {
                    Type = type,
                    Key = f[1],
                    Date1 = DateTime.ParseExact(f[2], DateFormat, Inv),
                    Value1 = double.Parse(f[3], Inv),
                    Date2 = DateTime.ParseExact(f[4], DateFormat, Inv),
                    Value2 = double.Parse(f[5], Inv),
                    Color = ColorTranslator.FromHtml(f[6]),
                    Text = f[7]
                });
            }
        }

        /// <summary>Writes a chart file: "name=value" lines of the caller, then the bars.</summary>
        public void SaveFile(string fileName, IDictionary<string, string> info)
        {
            using (var w = new StreamWriter(fileName))
            {
                w.WriteLine("Symbol=" + _symbol);
                if (info != null)
                {
                    foreach (var kv in info)
                        w.WriteLine(kv.Key + "=" + kv.Value);
                }
                w.WriteLine("Bars");
                foreach (ChartBar b in _bars)
                {
                    w.WriteLine(string.Join(",", b.Date.ToString(DateFormat, Inv), b.Open.ToString("R", Inv), b.High.ToString("R", Inv),
                        b.Low.ToString("R", Inv), b.Close.ToString("R", Inv), b.Volume.ToString("R", Inv)));
                }
            }
        }

        /// <summary>Reads a chart file written by SaveFile: fills info and returns the bars.</summary>
        public static List<ChartBar> LoadFile(string fileName, IDictionary<string, string> info)
        {
            var bars = new List<ChartBar>();
            bool inBars = false;
            foreach (string line in File.ReadAllLines(fileName))
            {
                if (!inBars)
                {
                    int eq = line.IndexOf('=');
                    if (line == "Bars")
                        inBars = true;
                    else if (eq > 0 && info != null)
                        info[line.Substring(0, eq)] = line.Substring(eq + 1);
                    continue;
                }
                string[] f = line.Split(',');
                if (f.Length < 6)
                    continue;
                bars.Add(new ChartBar
                {
                    Date = DateTime.ParseExact(f[0], DateFormat, Inv),
                    Open = double.Parse(f[1], Inv),
                    High = double.Parse(f[2], Inv),
                    Low = double.Parse(f[3], Inv),
                    Close = double.Parse(f[4], Inv),
                    Volume = double.Parse(f[5], Inv)
                });
            }
            return bars;
        }

        /// <summary>Saves the chart as a picture; the extension picks the format (png by default).</summary>
        public void SaveImage(string fileName)
        {
            ImageFormat format = ImageFormat.Png;
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg": format = ImageFormat.Jpeg; break;
                case ".bmp": format = ImageFormat.Bmp; break;
                case ".gif": format = ImageFormat.Gif; break;
            }
            using (var bmp = new Bitmap(Math.Max(Width, 640), Math.Max(Height, 400)))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    DrawChart(g, new Rectangle(0, 0, bmp.Width, bmp.Height));
                bmp.Save(fileName, format);
            }
        }

        /// <summary>Prints the chart on one page; with no printer installed the page is printed into a bitmap.</summary>
        public void PrintChart()
        {
            using (var doc = new ChartPrintDocument(this))
            {
                if (doc.PrinterSettings.IsValid)
                {
                    doc.DefaultPageSettings.Landscape = true;
                    doc.Print();
                }
                else
                {
                    doc.PrintToBitmap();
                }
            }
        }

        /// <summary>The print document of a chart: one page with the chart in the margins.</summary>
        private class ChartPrintDocument : PrintDocument
        {
            private readonly AxStockChartX _chart;

            public ChartPrintDocument(AxStockChartX chart)
            {
                _chart = chart;
                DocumentName = string.IsNullOrEmpty(chart.Symbol) ? "Chart" : chart.Symbol;
            }

            protected override void OnPrintPage(PrintPageEventArgs e)
            {
                base.OnPrintPage(e);
                _chart.DrawChart(e.Graphics, e.MarginBounds);
                e.HasMorePages = false;
            }

            /// <summary>Prints the page into an A4 landscape bitmap (100 dpi), for a machine without a printer.</summary>
            public void PrintToBitmap()
            {
                var page = new Rectangle(0, 0, 1169, 827);
                using (var bmp = new Bitmap(page.Width, page.Height))
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    OnBeginPrint(new PrintEventArgs());
                    OnPrintPage(new PrintPageEventArgs(g, Rectangle.Inflate(page, -50, -50), page, null));
                    OnEndPrint(new PrintEventArgs());
                }
            }
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            DrawChart(e.Graphics, ClientRectangle);
        }

        /// <summary>Draws title, grid, bars, volume and drawing objects into the rectangle.</summary>
        public void DrawChart(Graphics g, Rectangle r)
        {
            using (var back = new SolidBrush(BackColor))
                g.FillRectangle(back, r);
            using (var fore = new SolidBrush(ForeColor))
            using (var gridPen = new Pen(GridColor))
            using (Font font = new Font(FontFamily.GenericSansSerif, 8f))
            {
                int first = FirstVisibleRecord, last = LastVisibleRecord;
                string title = _symbol + (last >= 0 ? "  " + _bars[last].Close.ToString("0.00##", Inv) : "");
                g.DrawString(title, font, fore, r.Left + 4, r.Top + 2);
                if (last < 0 || r.Width < 80 || r.Height < 60)
                    return;

                var plot = new Rectangle(r.Left + 4, r.Top + 18, r.Width - 70, r.Height - 38);
                int volHeight = ShowVolume ? plot.Height / 5 : 0;
                var price = new Rectangle(plot.Left, plot.Top, plot.Width, plot.Height - volHeight);
                double max = double.MinValue, min = double.MaxValue, maxVol = 0;
                for (int i = first; i <= last; i++)
                {
                    max = Math.Max(max, _bars[i].High);
                    min = Math.Min(min, _bars[i].Low);
                    maxVol = Math.Max(maxVol, _bars[i].Volume);
                }
                double pad = (max - min) * 0.05;
                if (pad <= 0)
                    pad = Math.Max(Math.Abs(max) * 0.01, 0.01);
                max += pad;
                min -= pad;
                float step = (float)price.Width / (last - first + 1);
                Func<int, float> x = i => price.Left + (i - first + 0.5f) * step;
                Func<double, float> y = v => (float)(price.Top + (max - v) / (max - min) * price.Height);

                for (int k = 0; k <= 4; k++)
                {
                    double v = min + (max - min) * k / 4;
                    if (YGrid)
                        g.DrawLine(gridPen, price.Left, y(v), price.Right, y(v));
                    g.DrawString(v.ToString(max - min < 1 ? "0.0000" : "0.00", Inv), font, fore, price.Right + 2, y(v) - 6);
                }
                int labelEvery = Math.Max(1, (int)(80 / Math.Max(step, 1)));
                for (int i = first; i <= last; i += labelEvery)
                {
                    if (XGrid)
                        g.DrawLine(gridPen, x(i), plot.Top, x(i), plot.Bottom);
                    string d = _bars[i].Date.TimeOfDay == TimeSpan.Zero ? _bars[i].Date.ToString("dd-MMM-yy", Inv) : _bars[i].Date.ToString("dd HH:mm", Inv);
                    g.DrawString(d, font, fore, x(i) - 20, plot.Bottom + 2);
                }

                float bodyWidth = Math.Max(1f, step * 0.6f);
                PointF prev = PointF.Empty;
                using (var upPen = new Pen(UpColor))
                using (var downPen = new Pen(DownColor))
                using (var linePen = new Pen(LineColor, 1.5f))
                using (var upBrush = new SolidBrush(UpColor))
                using (var downBrush = new SolidBrush(DownColor))
                {
                    for (int i = first; i <= last; i++)
                    {
                        ChartBar b = _bars[i];
                        bool up = b.Close >= b.Open;
                        Pen pen = up ? upPen : downPen;
                        float cx = x(i);
                        switch (_priceStyle)
                        {
                            case PriceStyle.Line:
                                var p = new PointF(cx, y(b.Close));
                                if (i > first)
                                    g.DrawLine(linePen, prev, p);
                                prev = p;
                                break;
                            case PriceStyle.Bar:
                                g.DrawLine(pen, cx, y(b.High), cx, y(b.Low));
                                g.DrawLine(pen, cx - bodyWidth / 2, y(b.Open), cx, y(b.Open));
                                g.DrawLine(pen, cx, y(b.Close), cx + bodyWidth / 2, y(b.Close));
                                break;
                            default:
                                g.DrawLine(pen, cx, y(b.High), cx, y(b.Low));
                                float top = y(Math.Max(b.Open, b.Close));
                                g.FillRectangle(up ? upBrush : downBrush, cx - bodyWidth / 2, top, bodyWidth, Math.Max(1f, y(Math.Min(b.Open, b.Close)) - top));
                                break;
                        }
                        if (volHeight > 0 && maxVol > 0)
                        {
                            float h = (float)(b.Volume / maxVol * (volHeight - 2));
                            g.FillRectangle(up ? upBrush : downBrush, cx - bodyWidth / 2, plot.Bottom - h, bodyWidth, h);
                        }
                    }
                }

                g.SetClip(price);
                foreach (ChartObject o in _objects)
                {
                    using (var pen = new Pen(o.Color, 1.5f))
                    using (var brush = new SolidBrush(o.Color))
                    {
                        int i1 = RecordAt(o.Date1), i2 = RecordAt(o.Date2);
                        switch (o.Type)
                        {
                            case ObjectType.Trendline:
                                g.DrawLine(pen, x(Math.Max(i1, 0)), y(o.Value1), x(Math.Max(i2, 0)), y(o.Value2));
                                break;
                            case ObjectType.HorizontalLine:
                                g.DrawLine(pen, price.Left, y(o.Value1), price.Right, y(o.Value1));
                                if (!string.IsNullOrEmpty(o.Text))
                                    g.DrawString(o.Text, font, brush, price.Left + 2, y(o.Value1) - 12);
                                break;
                            case ObjectType.VerticalLine:
                                if (i1 >= first && i1 <= last)
                                    g.DrawLine(pen, x(i1), price.Top, x(i1), price.Bottom);
                                break;
                            case ObjectType.Text:
                                if (i1 >= first && i1 <= last)
                                    g.DrawString(o.Text ?? "", font, brush, x(i1) - 4, y(o.Value1));
                                break;
                        }
                    }
                }
                g.ResetClip();
            }
        }

        #endregion
    }
}
