// Stand-in for System.Windows.Forms.DataVisualization.Charting (Mono's copy is not implemented):
// legend, legend item and legend cell. A legend lists the enabled series that name it (symbol and
// name), then its custom items cell by cell, in a row (LegendStyle.Row) or a column.

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public class Legend : ChartNamedElement
    {
        private const float Pad = 4f;
        private const float CellGap = 4f;
        private const float ItemGap = 10f;

        private static readonly Dictionary<string, Image> Images = new Dictionary<string, Image>();

        // The items of the last layout.
        private List<LegendItem> shown = new List<LegendItem>();

        public Legend()
        {
            DockedToChartArea = string.Empty;
            Font = Chart.PlainFont;
            IsTextAutoFit = true;
            Position = new ElementPosition();
            Title = string.Empty;
            TitleFont = Chart.PlainFont;
            TitleForeColor = Color.Black;
            CustomItems = new Collection<LegendItem>();
        }

        public Color BackColor { get; set; }

        public GradientStyle BackGradientStyle { get; set; }

        public Color BackSecondaryColor { get; set; }

        public Color BorderColor { get; set; }

        public string DockedToChartArea { get; set; }

        public Docking Docking { get; set; }

        public Font Font { get; set; }

        /// <summary>
        /// Never read in this stub; the library shrinks the legend text to fit when this is set.
        /// </summary>
        public bool IsTextAutoFit { get; set; }

        public LegendItemOrder LegendItemOrder { get; set; }

        public LegendStyle LegendStyle { get; set; }

        public ElementPosition Position { get; private set; }

        public Color ShadowColor { get; set; }

        /// <summary>
        /// Never read in this stub. A Table legend here is always a single column, while the
        /// library arranges table items into columns by this style.
        /// </summary>
        public LegendTableStyle TableStyle { get; set; }

        public string Title { get; set; }

        public Font TitleFont { get; set; }

        public Color TitleForeColor { get; set; }

        public Collection<LegendItem> CustomItems { get; private set; }

        /// <summary>
        /// Collects the items and returns the legend's bounds; an automatic position takes its
        /// space from the docking side of free.
        /// </summary>
        internal RectangleF Layout(Graphics g, Chart chart, RectangleF whole, ref RectangleF free)
        {
            shown = new List<LegendItem>();
            foreach (Series series in chart.Series)
            {
                if (series.Enabled && series.IsVisibleInLegend && series.Legend == Name)
                {
                    shown.Add(new LegendItem(series, chart.ColorOf(series)));
                }
            }
            if (LegendItemOrder == LegendItemOrder.ReversedSeriesOrder)
            {
                shown.Reverse();
            }
            shown.AddRange(CustomItems);
            if (shown.Count == 0)
            {
                return RectangleF.Empty;
            }
            if (!Position.Auto)
            {
                return Position.ToRectangle(whole);
            }

            SizeF size = ContentSize(g);
            size.Width = Math.Max(size.Width, TitleSize(g).Width) + 2f * Pad;
            size.Height += TitleSize(g).Height + 2f * Pad;
            RectangleF bounds;
            switch (Docking)
            {
                case Docking.Top:
                    bounds = new RectangleF(free.X + (free.Width - size.Width) / 2f, free.Y, size.Width, size.Height);
                    free.Y += size.Height;
                    free.Height -= size.Height;
                    break;
                case Docking.Bottom:
                    bounds = new RectangleF(free.X + (free.Width - size.Width) / 2f, free.Bottom - size.Height, size.Width, size.Height);
                    free.Height -= size.Height;
                    break;
                case Docking.Left:
                    bounds = new RectangleF(free.X, free.Y, size.Width, size.Height);
                    free.X += size.Width;
                    free.Width -= size.Width;
                    break;
                default:
                    bounds = new RectangleF(free.Right - size.Width, free.Y, size.Width, size.Height);
                    free.Width -= size.Width;
                    break;
            }
            return bounds;
        }

        internal void Paint(Graphics g, Chart chart, RectangleF bounds)
        {
            if (shown.Count == 0)
            {
                return;
            }
            Chart.FillBack(g, bounds, BackColor, BackGradientStyle, BackSecondaryColor);
            if (BorderColor.A > 0)
            {
                using (Pen pen = new Pen(BorderColor))
                {
                    g.DrawRectangle(pen, bounds.X, bounds.Y, bounds.Width, bounds.Height);
                }
            }

            float y = bounds.Y + Pad;
            SizeF titleSize = TitleSize(g);
            if (titleSize.Height > 0f)
            {
                using (Brush brush = new SolidBrush(TitleForeColor))
                {
                    g.DrawString(Title, TitleFont, brush, bounds.X + (bounds.Width - titleSize.Width) / 2f, y);
                }
                y += titleSize.Height;
            }

            float x = bounds.X + Math.Max(Pad, (bounds.Width - ContentSize(g).Width) / 2f);
            foreach (LegendItem item in shown)
            {
                SizeF size = ItemSize(g, item);
                RectangleF itemBounds = new RectangleF(x, y, size.Width, size.Height);
                PaintItem(g, item, itemBounds);
                chart.AddLegendHit(itemBounds, item);
                if (LegendStyle == LegendStyle.Row)
                {
                    x += size.Width + ItemGap;
                }
                else
                {
                    y += size.Height + 2f;
                }
            }
        }

        private SizeF TitleSize(Graphics g)
        {
            return string.IsNullOrEmpty(Title) ? SizeF.Empty : g.MeasureString(Title, TitleFont);
        }

        private SizeF ContentSize(Graphics g)
        {
            float width = 0f;
            float height = 0f;
            foreach (LegendItem item in shown)
            {
                SizeF size = ItemSize(g, item);
                if (LegendStyle == LegendStyle.Row)
                {
                    width += size.Width + ItemGap;
                    height = Math.Max(height, size.Height);
                }
                else
                {
                    width = Math.Max(width, size.Width);
                    height += size.Height + 2f;
                }
            }
            return new SizeF(width, height);
        }

        private SizeF ItemSize(Graphics g, LegendItem item)
        {
            float width = 0f;
            float height = 0f;
            foreach (LegendCell cell in item.CellsToPaint())
            {
                SizeF size = CellSize(g, cell);
                width += size.Width + CellGap;
                height = Math.Max(height, size.Height);
            }
            return new SizeF(width - CellGap, height);
        }

        /// <summary>
        /// An image cell's ImageSize is in percent of the font height.
        /// </summary>
        private SizeF CellSize(Graphics g, LegendCell cell)
        {
            float fontHeight = Font.GetHeight(g);
            switch (cell.CellType)
            {
                case LegendCellType.Image:
                    return cell.ImageSize.IsEmpty ? new SizeF(fontHeight, fontHeight) : new SizeF(cell.ImageSize.Width * fontHeight / 100f, cell.ImageSize.Height * fontHeight / 100f);
                case LegendCellType.SeriesSymbol:
                    return new SizeF(2f * fontHeight, fontHeight);
                default:
                    return g.MeasureString(cell.Text, Font);
            }
        }

        private void PaintItem(Graphics g, LegendItem item, RectangleF bounds)
        {
            float x = bounds.X;
            foreach (LegendCell cell in item.CellsToPaint())
            {
                SizeF size = CellSize(g, cell);
                RectangleF cellBounds = new RectangleF(x, bounds.Y + (bounds.Height - size.Height) / 2f, size.Width, size.Height);
                switch (cell.CellType)
                {
                    case LegendCellType.Image:
                        PaintImage(g, cell, cellBounds);
                        break;
                    case LegendCellType.SeriesSymbol:
                        item.PaintSymbol(g, cellBounds);
                        break;
                    default:
                        // Text is always black in this stub; the library colours it by the
                        // legend's or the cell's ForeColor.
                        g.DrawString(cell.Text, Font, Brushes.Black, cellBounds.X, cellBounds.Y);
                        break;
                }
                x += size.Width + CellGap;
            }
        }

        /// <summary>
        /// Draws the image file the cell names, or an empty box when there is no such file.
        /// </summary>
        private static void PaintImage(Graphics g, LegendCell cell, RectangleF bounds)
        {
            Image image = null;
            if (!string.IsNullOrEmpty(cell.Image) && !Images.TryGetValue(cell.Image, out image))
            {
                // The program names the files with Windows separators.
                string file = cell.Image.Replace('\\', Path.DirectorySeparatorChar);
                image = File.Exists(file) ? Image.FromFile(file) : null;
                Images[cell.Image] = image;
            }
            if (image == null)
            {
                g.DrawRectangle(Pens.Black, bounds.X, bounds.Y, bounds.Width - 1f, bounds.Height - 1f);
                return;
            }
            using (ImageAttributes attributes = new ImageAttributes())
            {
                if (!cell.ImageTransparentColor.IsEmpty)
                {
                    attributes.SetColorKey(cell.ImageTransparentColor, cell.ImageTransparentColor);
                }
                g.DrawImage(image, Rectangle.Round(bounds), 0, 0, image.Width, image.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }

    public class LegendItem
    {
        // The series of an item the legend makes for a series; null for custom items.
        private readonly Series series;

        public LegendItem()
        {
            Name = string.Empty;
            BorderWidth = 1;
            Cells = new Collection<LegendCell>();
        }

        internal LegendItem(Series series, Color color)
            : this()
        {
            this.series = series;
            Name = series.Name;
            Color = color;
        }

        public string Name { get; set; }

        public Color Color { get; set; }

        public int BorderWidth { get; set; }

        public LegendImageStyle ImageStyle { get; set; }

        public object Tag { get; set; }

        public Collection<LegendCell> Cells { get; private set; }

        /// <summary>
        /// The cells, or a symbol and the name when the item has none.
        /// </summary>
        internal IList<LegendCell> CellsToPaint()
        {
            if (Cells.Count > 0)
            {
                return Cells;
            }
            return new[] { new LegendCell { CellType = LegendCellType.SeriesSymbol }, new LegendCell { Text = Name } };
        }

        internal void PaintSymbol(Graphics g, RectangleF bounds)
        {
            float middle = bounds.Y + bounds.Height / 2f;
            if (series != null)
            {
                using (Pen pen = series.CreatePen(Color))
                {
                    g.DrawLine(pen, bounds.Left, middle, bounds.Right, middle);
                }
                series.PaintMarker(g, series.MarkerStyle, new PointF(bounds.X + bounds.Width / 2f, middle), Color);
            }
            else if (ImageStyle == LegendImageStyle.Line)
            {
                using (Pen pen = new Pen(Color, Math.Max(1, BorderWidth)))
                {
                    g.DrawLine(pen, bounds.Left, middle, bounds.Right, middle);
                }
            }
            else
            {
                using (Brush brush = new SolidBrush(Color))
                {
                    g.FillRectangle(brush, bounds);
                }
            }
        }
    }

    public class LegendCell
    {
        public LegendCell()
        {
            Text = string.Empty;
            Alignment = ContentAlignment.MiddleCenter;
        }

        public LegendCellType CellType { get; set; }

        public Size ImageSize { get; set; }

        public Color ImageTransparentColor { get; set; }

        /// <summary>
        /// Path of the image file.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Never read in this stub; the library aligns the cell content within the cell by it.
        /// </summary>
        public ContentAlignment Alignment { get; set; }

        public string Text { get; set; }
    }
}
