// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy is not implemented):
// series, data points and the point collection. A series is drawn as a line through its points
// in their order, with markers where the series or a point sets one.

using System.Collections;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Series : ChartNamedElement
    {
        private bool enabled = true;

        public Series()
        {
            ChartArea = string.Empty;
            Legend = string.Empty;
            BorderWidth = 1;
            MarkerSize = 5;
            IsVisibleInLegend = true;
            Points = new DataPointCollection(this);
        }

        public SeriesChartType ChartType { get; set; }

        /// <summary>
        /// Name of the chart area the series is drawn in.
        /// </summary>
        public string ChartArea { get; set; }

        /// <summary>
        /// Name of the legend that lists the series.
        /// </summary>
        public string Legend { get; set; }

        public int BorderWidth { get; set; }

        public ChartDashStyle BorderDashStyle { get; set; }

        public Color Color { get; set; }

        public Color MarkerColor { get; set; }

        public int MarkerSize { get; set; }

        public MarkerStyle MarkerStyle { get; set; }

        public bool IsVisibleInLegend { get; set; }

        /// <summary>
        /// Never read in this stub; the library places the points at their index instead of their X
        /// value when this is set.
        /// </summary>
        public bool IsXValueIndexed { get; set; }

        public bool Enabled
        {
            get { return enabled; }
            set
            {
                enabled = value;
                Invalidate();
            }
        }

        public DataPointCollection Points { get; private set; }

        internal Pen CreatePen(Color color)
        {
            Pen pen = new Pen(color, Math.Max(1, BorderWidth));
            if (BorderDashStyle == ChartDashStyle.Dash)
            {
                pen.DashStyle = DashStyle.Dash;
            }
            return pen;
        }

        internal void PaintMarker(Graphics g, MarkerStyle style, PointF center, Color seriesColor)
        {
            Color color = MarkerColor.IsEmpty ? seriesColor : MarkerColor;
            float radius = MarkerSize / 2f;
            if (style == MarkerStyle.Circle)
            {
                using (Brush brush = new SolidBrush(color))
                {
                    g.FillEllipse(brush, center.X - radius, center.Y - radius, MarkerSize, MarkerSize);
                }
            }
            else if (style == MarkerStyle.Cross)
            {
                using (Pen pen = new Pen(color, Math.Max(1f, MarkerSize / 4f)))
                {
                    g.DrawLine(pen, center.X - radius, center.Y, center.X + radius, center.Y);
                    g.DrawLine(pen, center.X, center.Y - radius, center.X, center.Y + radius);
                }
            }
        }

        internal void Paint(Graphics g, Chart chart, ChartArea area, RectangleF plot)
        {
            if (Points.Count == 0)
            {
                return;
            }
            Color color = chart.ColorOf(this);
            PointF[] pixels = new PointF[Points.Count];
            for (int i = 0; i < Points.Count; i++)
            {
                pixels[i] = new PointF(area.ToPixel(AxisName.X, Points[i].XValue), area.ToPixel(AxisName.Y, Points[i].YValues[0]));
            }

            GraphicsState state = g.Save();
            g.SetClip(RectangleF.Inflate(plot, MarkerSize, MarkerSize));
            if (pixels.Length > 1)
            {
                using (Pen pen = CreatePen(color))
                {
                    g.DrawLines(pen, pixels);
                }
            }
            for (int i = 0; i < pixels.Length; i++)
            {
                PaintMarker(g, Points[i].MarkerStyle, pixels[i], color);
            }
            g.Restore(state);
        }
    }

    public class DataPoint
    {
        private readonly Series series;
        private MarkerStyle? markerStyle;

        internal DataPoint(Series series, double xValue, double yValue)
        {
            this.series = series;
            XValue = xValue;
            YValues = new[] { yValue };
        }

        public double XValue { get; set; }

        public double[] YValues { get; set; }

        /// <summary>
        /// The series' marker unless set for this point.
        /// </summary>
        public MarkerStyle MarkerStyle
        {
            get { return markerStyle ?? series.MarkerStyle; }
            set { markerStyle = value; }
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        private readonly Series series;

        internal DataPointCollection(Series series)
        {
            this.series = series;
        }

        /// <summary>
        /// Replaces the points with pairs of the X values and the (first) Y values.
        /// </summary>
        public void DataBindXY(IEnumerable xValue, params IEnumerable[] yValues)
        {
            Items.Clear();
            IEnumerator xs = xValue.GetEnumerator();
            // Only the first Y sequence is bound here; the library binds every Y sequence into
            // YValues.
            IEnumerator ys = yValues[0].GetEnumerator();
            while (xs.MoveNext() && ys.MoveNext())
            {
                Items.Add(new DataPoint(series, Convert.ToDouble(xs.Current, CultureInfo.InvariantCulture), Convert.ToDouble(ys.Current, CultureInfo.InvariantCulture)));
            }
            series.Invalidate();
        }

        /// <summary>
        /// The first point with the largest "X" value, or "Y" value for any other name; null when empty.
        /// </summary>
        public DataPoint FindMaxByValue(string valueName)
        {
            DataPoint found = null;
            foreach (DataPoint point in this)
            {
                // Any name but "X" reads the first Y value here; the library reads the Y value the
                // name picks, such as "Y2".
                double value = valueName == "X" ? point.XValue : point.YValues[0];
                if (found == null || value > (valueName == "X" ? found.XValue : found.YValues[0]))
                {
                    found = point;
                }
            }
            return found;
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            series.Invalidate();
        }
    }
}
