using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace M4
{
    /// <summary>
    /// A price column whose cells show a rise and a fall in the up and down price colours of the
    /// settings.
    /// </summary>
    public class DataGridViewTextBoxColorColumn : DataGridViewColumn
    {
        public DataGridViewTextBoxColorColumn() : base(new DataGridViewTextBoxColorCell())
        {
        }
    }

    /// <summary>
    /// A text cell that compares each new numeric value with the previous one when it is drawn
    /// and colours the text by the direction of the last change.
    /// </summary>
    public class DataGridViewTextBoxColorCell : DataGridViewTextBoxCell
    {
        private double? _lastValue;
        private int _direction;

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates cellState, object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            double current;
            if (value != null && double.TryParse(Convert.ToString(value, CultureInfo.CurrentCulture), out current))
            {
                if (_lastValue.HasValue && current != _lastValue.Value)
                    _direction = current > _lastValue.Value ? 1 : -1;
                _lastValue = current;
            }
            if (_direction != 0)
            {
                cellStyle = new DataGridViewCellStyle(cellStyle);
                cellStyle.ForeColor = cellStyle.SelectionForeColor = _direction > 0 ? Global.MwupPrice : Global.MwdownPrice;
            }
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);
        }
    }
}
