// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy is not implemented):
// the enumerations the Ignition code uses, each with its default value first.

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum AxisEnabled
    {
        Auto,
        True,
        False
    }

    public enum AxisName
    {
        X,
        Y
    }

    public enum ChartDashStyle
    {
        Solid,
        Dash
    }

    public enum Docking
    {
        Right,
        Top,
        Bottom,
        Left
    }

    public enum GradientStyle
    {
        None,
        TopBottom,
        HorizontalCenter
    }

    public enum IntervalAutoMode
    {
        FixedCount,
        VariableCount
    }

    public enum LegendCellType
    {
        Text,
        SeriesSymbol,
        Image
    }

    public enum LegendImageStyle
    {
        Rectangle,
        Line
    }

    public enum LegendItemOrder
    {
        Auto,
        ReversedSeriesOrder,
        SameAsSeriesOrder
    }

    public enum LegendStyle
    {
        Table,
        Row
    }

    public enum LegendTableStyle
    {
        Auto,
        Wide
    }

    public enum MarkerStyle
    {
        None,
        Circle,
        Cross
    }

    public enum SeriesChartType
    {
        /// <summary>
        /// Only Line exists here; the library defines many more chart types.
        /// </summary>
        Line
    }
}
