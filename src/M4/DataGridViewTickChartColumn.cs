using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// A market watch column that draws each row's recent ticks as a small line chart.
    /// </summary>
    public class DataGridViewTickChartColumn : DataGridViewColumn
    {
        public DataGridViewTickChartColumn() : base(new DataGridViewTickChartCell())
        {
            ReadOnly = true;
        }
    }

    /// <summary>
    /// Keeps the last MaxRecordsOnChart prices of one symbol and draws them across the cell,
    /// green while the last price is at or above the first one shown, red below it.
    /// </summary>
    public class DataGridViewTickChartCell : DataGridViewTextBoxCell
    {
        public enum DisplayStyles
        {
            DarkTheme,
            Silver
        }

        /// <summary>
        /// Holds at most MaxRecordsOnChart prices after each update, oldest at index 0.
        /// </summary>
        private readonly List<double> _ticks = new List<double>();
        private DisplayStyles _style;

        public string Symbol { get; private set; }

        /// <summary>
        /// Must be at least 2, because Paint divides by MaxRecordsOnChart - 1. A lower limit trims
        /// the list only at the next UpdateTickChart.
        /// </summary>
        public int MaxRecordsOnChart { get; set; } = 50;

        public DisplayStyles DisplayStyle
        {
            get { return _style; }
            set
            {
                _style = value;
                DataGridView?.InvalidateCell(this);
            }
        }

        public DataGridViewTickChartCell()
        {
        }

        public DataGridViewTickChartCell(DisplayStyles style, string symbol)
        {
            _style = style;
            Symbol = symbol;
        }

        /// <summary>
        /// Adds a price (zero is no trade and is skipped) and redraws the cell.
        /// </summary>
        public void UpdateTickChart(double price)
        {
            if (price == 0)
                return;
            _ticks.Add(price);
            // Example: limit 50 and 51 ticks removes one from the front.
            if (_ticks.Count > MaxRecordsOnChart)
                _ticks.RemoveRange(0, _ticks.Count - MaxRecordsOnChart);
            // RowIndex is -1 for a shared cell, which has no on-screen row to redraw.
            if (DataGridView != null && RowIndex >= 0)
                DataGridView.InvalidateCell(this);
        }

        public override object Clone()
        {
            var cell = (DataGridViewTickChartCell)base.Clone();
            cell._style = _style;
            cell.Symbol = Symbol;
            cell.MaxRecordsOnChart = MaxRecordsOnChart;
            // Copies the tick list so the clone and this cell never share one.
            cell._ticks.AddRange(_ticks);
            return cell;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // Null value and no ContentForeground: only background and border paint, never the
            // cell's text.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, null, null, errorText, cellStyle,
                advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);
            if (_ticks.Count < 2)
                return;
            var area = Rectangle.Inflate(cellBounds, -3, -3);
            double min = _ticks.Min(), max = _ticks.Max();
            // A flat series would divide by zero. A range of 1 draws it along the bottom edge.
            double range = max - min > 0 ? max - min : 1;
            // Spacing uses MaxRecordsOnChart, not the tick count, so a short history fills from
            // the left. Example: a 104 px cell gives a 98 px area and 2 px steps, so 10 ticks end
            // at x = 18.
            var points = _ticks.Select((p, i) => new PointF(
                area.Left + i * area.Width / (float)(MaxRecordsOnChart - 1),
                (float)(area.Bottom - (p - min) / range * area.Height))).ToArray();
            // Compares against the oldest tick shown, not the previous one.
            bool up = _ticks[_ticks.Count - 1] >= _ticks[0];
            Color color = _style == DisplayStyles.DarkTheme
                ? (up ? Color.LimeGreen : Color.OrangeRed)
                : (up ? Color.DarkGreen : Color.Firebrick);
            using (var pen = new Pen(color, 1.5f))
                graphics.DrawLines(pen, points);
        }
    }
}
