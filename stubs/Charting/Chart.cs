// Stand-in for the .NET Framework's System.Windows.Forms.DataVisualization.Charting (Mono's copy
// only throws NotImplementedException). It holds just the members that MainWindow uses and draws
// them with System.Drawing: axes, grid, labels, titles and line series. Not the real library.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Linq;

namespace System.Windows.Forms.DataVisualization.Charting
{
    public enum ChartDashStyle { Solid, Dot }
    public enum ChartImageFormat { Png }
    public enum SeriesChartType { Line }
    public enum TextOrientation { Auto, Horizontal }

    public class Chart : Control, ISupportInitialize
    {
        public Chart()
        {
            ChartAreas = new ElementCollection<ChartArea>(this);
            Legends = new ElementCollection<Legend>(this);
            Series = new ElementCollection<Series>(this);
            BackColor = Color.White;
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        public ElementCollection<ChartArea> ChartAreas { get; }
        public ElementCollection<Legend> Legends { get; }
        public ElementCollection<Series> Series { get; }

        public void BeginInit() { }
        public void EndInit() { }

        public void SaveImage(string fileName, ChartImageFormat format)
        {
            using (var bitmap = new Bitmap(Width, Height))
            {
                using (var g = Graphics.FromImage(bitmap))
                {
                    g.Clear(BackColor);
                    Draw(g);
                }
                // The format argument is ignored and PNG is always written, whereas the real
                // SaveImage encodes the image in the requested format.
                bitmap.Save(fileName, ImageFormat.Png);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics);
        }

        void Draw(Graphics g)
        {
            var plot = new RectangleF(80, 15, Width - 100, Height - 75);
            if (plot.Width <= 0 || plot.Height <= 0 || ChartAreas.Count == 0)
                return;
            ChartArea area = ChartAreas[0];
            Axis ax = area.AxisX, ay = area.AxisY;
            Func<double, float> px = v => plot.Left + (float)((v - ax.Minimum) / (ax.Maximum - ax.Minimum)) * plot.Width;
            Func<double, float> py = v => plot.Bottom - (float)((v - ay.Minimum) / (ay.Maximum - ay.Minimum)) * plot.Height;

            using (var grid = new Pen(Color.Gray))
            {
                grid.DashStyle = Dash(ax);
                foreach (double v in Ticks(ax))
                {
                    g.DrawLine(grid, px(v), plot.Top, px(v), plot.Bottom);
                    DrawText(g, Label(v), Color.Black, px(v), plot.Bottom + 8);
                }
                grid.DashStyle = Dash(ay);
                foreach (double v in Ticks(ay))
                {
                    g.DrawLine(grid, plot.Left, py(v), plot.Right, py(v));
                    DrawText(g, Label(v), Color.Black, plot.Left - 20, py(v));
                }
            }
            // osy se kresli v miste Crossing, bez nej na okraji
            float crossX = px(double.IsNaN(ax.Crossing) ? ax.Minimum : ax.Crossing);
            float crossY = py(double.IsNaN(ay.Crossing) ? ay.Minimum : ay.Crossing);
            g.DrawLine(Pens.Black, crossX, plot.Top, crossX, plot.Bottom);
            g.DrawLine(Pens.Black, plot.Left, crossY, plot.Right, crossY);
            g.DrawRectangle(Pens.Black, plot.X, plot.Y, plot.Width, plot.Height);

            DrawText(g, ax.Title, ax.TitleForeColor, plot.Left + plot.Width / 2, plot.Bottom + 30);
            var state = g.Save();
            g.TranslateTransform(plot.Left - 58, plot.Top + plot.Height / 2);
            if (ay.TextOrientation != TextOrientation.Horizontal) g.RotateTransform(-90);
            DrawText(g, ay.Title, ay.TitleForeColor, 0, 0);
            g.Restore(state);

            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (Series series in Series)
                using (var pen = new Pen(series.Color, 2))
                {
                    PointF? last = null;
                    foreach (DataPoint point in series.Points)
                    {
                        if (point.IsEmpty) { last = null; continue; }
                        var p = new PointF(px(point.X), py(point.Y));
                        if (last.HasValue) g.DrawLine(pen, last.Value, p);
                        last = p;
                    }
                }
            g.ResetClip();
        }

        static DashStyle Dash(Axis axis)
        {
            return axis.MajorGrid.LineDashStyle == ChartDashStyle.Dot ? DashStyle.Dot : DashStyle.Solid;
        }

        static double[] Ticks(Axis axis)
        {
            int first = (int)Math.Ceiling(axis.Minimum / axis.Interval - 1e-9);
            int last = (int)Math.Floor(axis.Maximum / axis.Interval + 1e-9);
            return Enumerable.Range(first, Math.Max(0, last - first + 1)).Select(i => i * axis.Interval).ToArray();
        }

        static string Label(double value)
        {
            return Math.Round(value, 6).ToString(CultureInfo.CurrentCulture);
        }

        void DrawText(Graphics g, string text, Color color, float x, float y)
        {
            if (string.IsNullOrEmpty(text)) return;
            SizeF size = g.MeasureString(text, Font);
            using (var brush = new SolidBrush(color))
                g.DrawString(text, Font, brush, x - size.Width / 2, y - size.Height / 2);
        }
    }

    public abstract class ChartElement
    {
        internal Chart Chart;
        public string Name { get; set; }
        internal void Changed() { Chart?.Invalidate(); }
    }

    public class ElementCollection<T> : Collection<T> where T : ChartElement
    {
        readonly Chart chart;
        internal ElementCollection(Chart chart) { this.chart = chart; }

        public T this[string name] { get { return this.First(e => e.Name == name); } }

        protected override void InsertItem(int index, T item)
        {
            item.Chart = chart;
            base.InsertItem(index, item);
            chart.Invalidate();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            chart.Invalidate();
        }
    }

    /// <summary>
    /// Legends are stored but never painted by this stub, whereas the real chart draws a legend box
    /// for its series.
    /// </summary>
    public class Legend : ChartElement { }

    public class ChartArea : ChartElement
    {
        public ChartArea()
        {
            AxisX = new Axis(this);
            AxisY = new Axis(this);
        }

        public Axis AxisX { get; }
        public Axis AxisY { get; }
    }

    public class Axis
    {
        readonly ChartArea area;
        /// <summary>
        /// Minimum and Maximum default to a fixed 0 and 1 here and are never computed from the
        /// data, whereas the real axis defaults to NaN and then scales itself to the points.
        /// </summary>
        double minimum = 0, maximum = 1;
        internal Axis(ChartArea area) { this.area = area; }

        public double Minimum { get { return minimum; } set { minimum = value; area.Changed(); } }
        public double Maximum { get { return maximum; } set { maximum = value; area.Changed(); } }
        public double Crossing { get; set; } = double.NaN;
        public double Interval { get; set; } = 0.1;
        public Grid MajorGrid { get; } = new Grid();
        public bool IsLabelAutoFit { get; set; }
        public string Title { get; set; }
        public Color TitleForeColor { get; set; } = Color.Black;
        public TextOrientation TextOrientation { get; set; }
    }

    public class Grid
    {
        public ChartDashStyle LineDashStyle { get; set; }
    }

    public class Series : ChartElement
    {
        public Series() { Points = new DataPointCollection(this); }

        public Color Color { get; set; }
        public bool IsVisibleInLegend { get; set; }
        /// <summary>
        /// IsXValueIndexed and ChartType are stored but Draw ignores them and always plots lines at
        /// the points' X values, whereas the real chart places indexed points by their position.
        /// </summary>
        public bool IsXValueIndexed { get; set; }
        public SeriesChartType ChartType { get; set; }
        public DataPointCollection Points { get; }
    }

    public class DataPoint
    {
        internal double X, Y;
        public bool IsEmpty { get; set; }
    }

    public class DataPointCollection : Collection<DataPoint>
    {
        readonly Series series;
        internal DataPointCollection(Series series) { this.series = series; }

        public void Add() { Add(new DataPoint()); }
        public void AddXY(double x, double y) { Add(new DataPoint { X = x, Y = y }); }

        protected override void InsertItem(int index, DataPoint item)
        {
            base.InsertItem(index, item);
            series.Changed();
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            series.Changed();
        }
    }
}
