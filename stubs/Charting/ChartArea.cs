// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy is not implemented):
// chart area, axis and element position. An area draws a grid, its X and Y axes with labels and
// titles, and the enabled series bound to it.

using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class ChartArea : ChartNamedElement
    {
        private Axis axisX;
        private Axis axisY;

        // The inner plot rectangle in pixels, as laid out by the last paint.
        private RectangleF plot = new RectangleF(0f, 0f, 1f, 1f);

        public ChartArea()
        {
            AxisX = new Axis();
            AxisY = new Axis();
            AxisX2 = new Axis();
            AxisY2 = new Axis();
            Position = new ElementPosition();
            InnerPlotPosition = new ElementPosition();
        }

        public Axis AxisX
        {
            get { return axisX; }
            set
            {
                axisX = value;
                axisX.Area = this;
                Invalidate();
            }
        }

        public Axis AxisY
        {
            get { return axisY; }
            set
            {
                axisY = value;
                axisY.Area = this;
                Invalidate();
            }
        }

        public Axis AxisX2 { get; set; }

        public Axis AxisY2 { get; set; }

        public ElementPosition Position { get; private set; }

        public ElementPosition InnerPlotPosition { get; private set; }

        internal float ToPixel(AxisName axis, double value)
        {
            if (axis == AxisName.X)
            {
                return plot.Left + (float)((value - axisX.ViewMinimum) / (axisX.ViewMaximum - axisX.ViewMinimum) * plot.Width);
            }
            return plot.Bottom - (float)((value - axisY.ViewMinimum) / (axisY.ViewMaximum - axisY.ViewMinimum) * plot.Height);
        }

        internal void Paint(Graphics g, Chart chart, RectangleF bounds, ChartGraphics chartGraphics)
        {
            List<Series> drawn = new List<Series>();
            foreach (Series series in chart.Series)
            {
                if (series.Enabled && series.ChartArea == Name)
                {
                    drawn.Add(series);
                }
            }
            axisX.Scale(drawn, true, bounds.Width);
            axisY.Scale(drawn, false, bounds.Height);

            Font labelFont = Chart.PlainFont;
            float labelHeight = labelFont.GetHeight(g);
            float labelWidth = 0f;
            foreach (double value in axisY.Ticks())
            {
                labelWidth = Math.Max(labelWidth, g.MeasureString(Axis.Label(value), labelFont).Width);
            }
            if (InnerPlotPosition.Auto)
            {
                float left = labelWidth + 4f + axisY.TitleHeight(g);
                float bottom = labelHeight + 4f + axisX.TitleHeight(g);
                plot = RectangleF.FromLTRB(bounds.Left + left, bounds.Top + labelHeight, bounds.Right - 2f * labelHeight, bounds.Bottom - bottom);
            }
            else
            {
                plot = InnerPlotPosition.ToRectangle(bounds);
            }
            if (plot.Width <= 0f || plot.Height <= 0f)
            {
                return;
            }

            using (Pen grid = new Pen(Color.Gray))
            using (Brush text = new SolidBrush(Color.Black))
            {
                if (axisX.Enabled != AxisEnabled.False)
                {
                    foreach (double value in axisX.Ticks())
                    {
                        float x = ToPixel(AxisName.X, value);
                        string label = Axis.Label(value);
                        g.DrawLine(grid, x, plot.Top, x, plot.Bottom);
                        g.DrawString(label, labelFont, text, x - g.MeasureString(label, labelFont).Width / 2f, plot.Bottom + 2f);
                    }
                    g.DrawLine(Pens.Black, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                    if (!string.IsNullOrEmpty(axisX.Title))
                    {
                        SizeF size = g.MeasureString(axisX.Title, axisX.TitleFont);
                        using (Brush brush = new SolidBrush(axisX.TitleForeColor))
                        {
                            g.DrawString(axisX.Title, axisX.TitleFont, brush, plot.Left + (plot.Width - size.Width) / 2f, plot.Bottom + labelHeight + 4f);
                        }
                    }
                }
                if (axisY.Enabled != AxisEnabled.False)
                {
                    foreach (double value in axisY.Ticks())
                    {
                        float y = ToPixel(AxisName.Y, value);
                        string label = Axis.Label(value);
                        g.DrawLine(grid, plot.Left, y, plot.Right, y);
                        g.DrawString(label, labelFont, text, plot.Left - 2f - g.MeasureString(label, labelFont).Width, y - labelHeight / 2f);
                    }
                    g.DrawLine(Pens.Black, plot.Left, plot.Top, plot.Left, plot.Bottom);
                    if (!string.IsNullOrEmpty(axisY.Title))
                    {
                        SizeF size = g.MeasureString(axisY.Title, axisY.TitleFont);
                        GraphicsState state = g.Save();
                        g.TranslateTransform(plot.Left - labelWidth - 4f - size.Height, plot.Top + (plot.Height + size.Width) / 2f);
                        g.RotateTransform(-90f);
                        using (Brush brush = new SolidBrush(axisY.TitleForeColor))
                        {
                            g.DrawString(axisY.Title, axisY.TitleFont, brush, 0f, 0f);
                        }
                        g.Restore(state);
                    }
                }
            }

            foreach (Series series in drawn)
            {
                series.Paint(g, chart, this, plot);
                chart.RaisePostPaint(series, chartGraphics);
            }
            chart.RaisePostPaint(this, chartGraphics);
        }
    }

    public class Axis
    {
        private double minimum = double.NaN;
        private double maximum = double.NaN;
        private double interval;

        public Axis()
        {
            Title = string.Empty;
            TitleFont = Chart.PlainFont;
            TitleForeColor = Color.Black;
            ViewMaximum = 1.0;
            ViewInterval = 1.0;
        }

        /// <summary>
        /// NaN (the default) means automatic: from the data, including zero.
        /// </summary>
        public double Minimum
        {
            get { return minimum; }
            set
            {
                minimum = value;
                Invalidate();
            }
        }

        public double Maximum
        {
            get { return maximum; }
            set
            {
                maximum = value;
                Invalidate();
            }
        }

        /// <summary>
        /// 0 (the default) means automatic.
        /// </summary>
        public double Interval
        {
            get { return interval; }
            set
            {
                interval = value;
                Invalidate();
            }
        }

        public IntervalAutoMode IntervalAutoMode { get; set; }

        public AxisEnabled Enabled { get; set; }

        public string Title { get; set; }

        public Font TitleFont { get; set; }

        public Color TitleForeColor { get; set; }

        internal ChartArea Area { get; set; }

        // The range and interval in use, from the last paint.
        internal double ViewMinimum { get; private set; }

        internal double ViewMaximum { get; private set; }

        internal double ViewInterval { get; private set; }

        internal static string Label(double value)
        {
            return Math.Round(value, 10).ToString(CultureInfo.CurrentCulture);
        }

        internal float TitleHeight(Graphics g)
        {
            return string.IsNullOrEmpty(Title) ? 0f : TitleFont.GetHeight(g) + 2f;
        }

        /// <summary>
        /// Sets the range in use from Minimum/Maximum or, where they are NaN, from the points of
        /// the given series, rounded out to the interval.
        /// </summary>
        internal void Scale(List<Series> series, bool isX, float length)
        {
            double low = double.PositiveInfinity;
            double high = double.NegativeInfinity;
            foreach (Series s in series)
            {
                foreach (DataPoint point in s.Points)
                {
                    double value = isX ? point.XValue : point.YValues[0];
                    low = Math.Min(low, value);
                    high = Math.Max(high, value);
                }
            }
            if (low > high)
            {
                low = 0.0;
                high = 1.0;
            }
            double min = double.IsNaN(minimum) ? Math.Min(low, 0.0) : minimum;
            double max = double.IsNaN(maximum) ? Math.Max(high, 0.0) : maximum;
            double span = max - min;
            if (span <= 0.0)
            {
                span = 1.0;
            }
            int count = IntervalAutoMode == IntervalAutoMode.VariableCount ? Math.Max(2, (int)(length / 60f)) : 5;
            double step = interval > 0.0 ? interval : NiceStep(span / count);
            if (double.IsNaN(minimum))
            {
                min = Math.Floor(min / step) * step;
            }
            if (double.IsNaN(maximum))
            {
                max = Math.Ceiling(max / step) * step;
            }
            if (max <= min)
            {
                max = min + step;
            }
            ViewMinimum = min;
            ViewMaximum = max;
            ViewInterval = step;
        }

        internal IEnumerable<double> Ticks()
        {
            double first = Math.Ceiling(ViewMinimum / ViewInterval - 1e-9) * ViewInterval;
            for (int i = 0; first + i * ViewInterval <= ViewMaximum + ViewInterval * 1e-9; i++)
            {
                yield return first + i * ViewInterval;
            }
        }

        private static double NiceStep(double rough)
        {
            double power = Math.Pow(10.0, Math.Floor(Math.Log10(rough)));
            double fraction = rough / power;
            if (fraction <= 1.0)
            {
                return power;
            }
            if (fraction <= 2.0)
            {
                return 2.0 * power;
            }
            if (fraction <= 5.0)
            {
                return 5.0 * power;
            }
            return 10.0 * power;
        }

        private void Invalidate()
        {
            if (Area != null)
            {
                Area.Invalidate();
            }
        }
    }

    /// <summary>
    /// Position and size in percent of the parent (the chart, or for InnerPlotPosition the area).
    /// </summary>
    public class ElementPosition
    {
        public ElementPosition()
        {
            Auto = true;
        }

        public bool Auto { get; set; }

        public float X { get; set; }

        public float Y { get; set; }

        public float Width { get; set; }

        public float Height { get; set; }

        internal RectangleF ToRectangle(RectangleF parent)
        {
            return new RectangleF(parent.X + X * parent.Width / 100f, parent.Y + Y * parent.Height / 100f, Width * parent.Width / 100f, Height * parent.Height / 100f);
        }
    }
}
