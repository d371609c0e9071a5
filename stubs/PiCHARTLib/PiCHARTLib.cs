// Stand-in for the chart component's type library (PiCHARTLib): the kinds of drawing objects a
// chart holds, as the program and the chart stand-in (stubs/StockChartX) name them.
namespace PiCHARTLib
{
    /// <summary>Kind of a drawing object placed on a chart.</summary>
    public enum ObjectType
    {
        Trendline = 1,
        HorizontalLine = 2,
        VerticalLine = 3,
        Text = 4
    }
}
