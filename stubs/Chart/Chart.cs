// Stand-in for System.Windows.Forms.DataVisualization.Charting under Mono, whose own assembly is an
// unimplemented stub. Only the types and members that the program's trace chart uses: area and
// line series drawn on two linear axes with grid lines, labels, titles and cursor lines.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum SeriesChartType { Line, Area }
    public enum ChartValueType { Double }
    public enum TextAntiAliasingQuality { Normal, High }

    public class Grid
    {
        public bool Enabled { get; set; }
        public Color LineColor { get; set; } = Color.Gray;
        public int LineWidth { get; set; } = 1;
    }

    public class TickMark
    {
        public bool Enabled { get; set; }
    }

    public class LabelStyle
    {
        /// <summary>
        /// The stub passes Format to string.Format with the value as argument 0, so a format must
        /// be written like "{0:0.0}". The library applies Format as a numeric format string such as
        /// "0.0", which this stub would print as that literal text.
        /// </summary>
        public string Format { get; set; } = "{0}";
        public Font Font { get; set; } = Control.DefaultFont;
        public Color ForeColor { get; set; } = Color.Black;
    }

    public class Cursor
    {
        public double Interval { get; set; }
        public bool IsUserEnabled { get; set; }
        public bool IsUserSelectionEnabled { get; set; }
        public int LineWidth { get; set; }
        public Color LineColor { get; set; } = Color.Red;
        public double Position { get; set; } = double.NaN;
    }

    public class Axis
    {
        internal bool vertical;
        internal Rectangle plot;

        public double Minimum { get; set; }
        /// <summary>
        /// Minimum, Maximum and Interval start at fixed values here and are never fitted to the
        /// data. The library scales an axis automatically until these are set.
        /// </summary>
        public double Maximum { get; set; } = 100;
        public double Interval { get; set; } = 10;
        public string Title { get; set; } = "";
        public Color TitleForeColor { get; set; } = Color.Black;
        public Font TitleFont { get; set; } = Control.DefaultFont;
        public Color LineColor { get; set; } = Color.Black;
        public Grid MajorGrid { get; } = new Grid { Enabled = true };
        public Grid MinorGrid { get; } = new Grid();
        public TickMark MajorTickMark { get; } = new TickMark { Enabled = true };
        public TickMark MinorTickMark { get; } = new TickMark();
        public LabelStyle LabelStyle { get; } = new LabelStyle();

        internal float ToPixel(double value)
        {
            double f = (value - Minimum) / (Maximum - Minimum);
            return vertical ? (float)(plot.Bottom - f * plot.Height) : (float)(plot.Left + f * plot.Width);
        }

        /// <summary>The axis value at a pixel position of the chart control.</summary>
        public double PixelPositionToValue(double position)
        {
            double f = vertical ? (plot.Bottom - position) / plot.Height : (position - plot.Left) / plot.Width;
            return Minimum + f * (Maximum - Minimum);
        }
    }

    public class ChartArea
    {
        public bool IsSameFontSizeForAllAxes { get; set; }
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis { vertical = true };
        public Cursor CursorX { get; } = new Cursor();
        public Cursor CursorY { get; } = new Cursor();
    }

    public class DataPoint
    {
        public double XValue { get; }
        public double YValue { get; }

        public DataPoint(double x, double y)
        {
            XValue = x;
            YValue = y;
        }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        public void AddXY(double x, double y)
        {
            Add(new DataPoint(x, y));
        }
    }

    public class Series
    {
        public int BorderWidth { get; set; } = 1;
        /// <summary>
        /// A new series here is a blue Line series. In the library, a new series is a column series
        /// whose colour comes from the chart palette.
        /// </summary>
        public SeriesChartType ChartType { get; set; }
        public Color Color { get; set; } = Color.Blue;
        public ChartValueType YValueType { get; set; }
        public DataPointCollection Points { get; } = new DataPointCollection();
    }

    public class Chart : Control
    {
        public TextAntiAliasingQuality TextAntiAliasingQuality { get; set; }
        public List<ChartArea> ChartAreas { get; } = new List<ChartArea>();
        public List<Series> Series { get; } = new List<Series>();

        public Chart()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
        }

        /// <summary>
        /// Moving the mouse only repaints. Unlike the library, the stub never moves a cursor or
        /// selects a range on user input, whatever IsUserEnabled and IsUserSelectionEnabled say.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (ChartAreas.Count == 0)
            {
                return;
            }
            // Only the first chart area is drawn. The library draws every area in the collection.
            ChartArea area = ChartAreas[0];
            Axis x = area.AxisX, y = area.AxisY;
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            int left = (int)(y.TitleFont.GetHeight(g) * 2 + g.MeasureString(Label(y, y.Maximum), y.LabelStyle.Font).Width) + 8;
            int bottom = (int)(x.TitleFont.GetHeight(g) + x.LabelStyle.Font.GetHeight(g)) + 12;
            Rectangle plot = new Rectangle(left, 10, Math.Max(1, Width - left - 20), Math.Max(1, Height - bottom - 10));
            x.plot = y.plot = plot;

            DrawAxis(g, x, plot);
            DrawAxis(g, y, plot);

            foreach (Series series in Series.Where(s => s.Points.Count > 0))
            {
                PointF[] line = series.Points.Select(p => new PointF(x.ToPixel(p.XValue), y.ToPixel(p.YValue))).ToArray();
                if (series.ChartType == SeriesChartType.Area)
                {
                    List<PointF> fill = new List<PointF>(line);
                    fill.Add(new PointF(line[line.Length - 1].X, plot.Bottom));
                    fill.Add(new PointF(line[0].X, plot.Bottom));
                    using (Brush brush = new SolidBrush(series.Color))
                    {
                        g.FillPolygon(brush, fill.ToArray());
                    }
                }
                if (line.Length > 1)
                {
                    using (Pen pen = new Pen(Color.FromArgb(255, series.Color), series.BorderWidth))
                    {
                        g.DrawLines(pen, line);
                    }
                }
            }

            DrawCursor(g, area.CursorX, x, plot);
            DrawCursor(g, area.CursorY, y, plot);
        }

        private static string Label(Axis axis, double value)
        {
            return string.Format(axis.LabelStyle.Format, value);
        }

        private static void DrawAxis(Graphics g, Axis axis, Rectangle plot)
        {
            if (axis.Interval <= 0 || axis.Maximum <= axis.Minimum)
            {
                return;
            }
            using (Pen minor = new Pen(axis.MinorGrid.LineColor, axis.MinorGrid.LineWidth))
            using (Pen major = new Pen(axis.MajorGrid.LineColor, axis.MajorGrid.LineWidth))
            using (Brush text = new SolidBrush(axis.LabelStyle.ForeColor))
            {
                for (double v = axis.Minimum; v <= axis.Maximum + axis.Interval / 1000; v += axis.Interval / 2)
                {
                    bool isMajor = Math.Abs((v - axis.Minimum) / axis.Interval - Math.Round((v - axis.Minimum) / axis.Interval)) < 1e-6;
                    if (!(isMajor ? axis.MajorGrid.Enabled : axis.MinorGrid.Enabled))
                    {
                        continue;
                    }
                    float p = axis.ToPixel(v);
                    Pen pen = isMajor ? major : minor;
                    if (axis.vertical)
                    {
                        g.DrawLine(pen, plot.Left, p, plot.Right, p);
                    }
                    else
                    {
                        g.DrawLine(pen, p, plot.Top, p, plot.Bottom);
                    }
                    if (isMajor)
                    {
                        string label = Label(axis, v);
                        SizeF size = g.MeasureString(label, axis.LabelStyle.Font);
                        PointF at = axis.vertical ? new PointF(plot.Left - size.Width - 2, p - size.Height / 2) : new PointF(p - size.Width / 2, plot.Bottom + 2);
                        g.DrawString(label, axis.LabelStyle.Font, text, at);
                    }
                }
            }
            using (Pen line = new Pen(axis.LineColor))
            using (Brush title = new SolidBrush(axis.TitleForeColor))
            {
                SizeF size = g.MeasureString(axis.Title, axis.TitleFont);
                if (axis.vertical)
                {
                    g.DrawLine(line, plot.Left, plot.Top, plot.Left, plot.Bottom);
                    GraphicsState state = g.Save();
                    g.TranslateTransform(2, plot.Top + (plot.Height + size.Width) / 2);
                    g.RotateTransform(-90);
                    g.DrawString(axis.Title, axis.TitleFont, title, 0, 0);
                    g.Restore(state);
                }
                else
                {
                    g.DrawLine(line, plot.Left, plot.Bottom, plot.Right, plot.Bottom);
                    g.DrawString(axis.Title, axis.TitleFont, title, plot.Left + (plot.Width - size.Width) / 2, plot.Bottom + axis.LabelStyle.Font.GetHeight(g) + 4);
                }
            }
        }

        private static void DrawCursor(Graphics g, Cursor cursor, Axis axis, Rectangle plot)
        {
            if (cursor.LineWidth <= 0 || double.IsNaN(cursor.Position))
            {
                return;
            }
            float p = axis.ToPixel(cursor.Position);
            using (Pen pen = new Pen(cursor.LineColor, cursor.LineWidth))
            {
                if (axis.vertical)
                {
                    g.DrawLine(pen, plot.Left, p, plot.Right, p);
                }
                else
                {
                    g.DrawLine(pen, p, plot.Top, p, plot.Bottom);
                }
            }
        }
    }
}
