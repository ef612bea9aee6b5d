// Stand-in for DevExpress (no registry here serves it): XtraCharts' ChartControl, drawing the bar
// and stacked-bar series it is given, with axes and legend, on a Windows Forms Control.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace DevExpress.XtraCharts
{
    public enum ViewType { Bar, StackedBar }
    public enum ScaleType { Qualitative, Numerical }
    public enum FillMode { Solid }
    public enum LegendAlignmentHorizontal { Left }
    public enum LegendAlignmentVertical { BottomOutside }
    public enum LegendDirection { LeftToRight }

    public class FillStyle { public FillMode FillMode { get; set; } }

    public abstract class SeriesViewBase { }

    public class BarSeriesView : SeriesViewBase
    {
        /// <summary>The bars' colour; Color.Empty takes one by the series' position.</summary>
        public Color Color { get; set; }
        public FillStyle FillStyle { get; } = new FillStyle();
    }

    public class SideBySideBarSeriesView : BarSeriesView { }
    public class StackedBarSeriesView : BarSeriesView { }

    public class SeriesLabelBase
    {
        /// <summary>Value labels on the bars; the stand-in draws none.</summary>
        public bool Visible { get; set; } = true;
        public bool LineVisible { get; set; }
    }

    public class SideBySideBarSeriesLabel : SeriesLabelBase, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class DataMemberCollection
    {
        private readonly List<string> _members = new List<string>();

        public string this[int index]
        {
            get => index < _members.Count ? _members[index] : "";
            set
            {
                while (_members.Count <= index) _members.Add("");
                _members[index] = value;
            }
        }
    }

    /// <summary>
    /// A series whose points are read from DataSource: one point per item, its argument from the
    /// ArgumentDataMember property and its value from ValueDataMembers[0].
    /// </summary>
    public class Series : ISupportInitialize, IDisposable
    {
        public Series() : this("", ViewType.Bar) { }

        public Series(string name, ViewType viewType)
        {
            Name = name;
            View = viewType == ViewType.StackedBar ? new StackedBarSeriesView() : (SeriesViewBase)new SideBySideBarSeriesView();
        }

        public string Name { get; set; }
        public object DataSource { get; set; }
        public string ArgumentDataMember { get; set; } = "";
        public DataMemberCollection ValueDataMembers { get; } = new DataMemberCollection();
        /// <summary>
        /// Neither scale type is read: Points turns every argument into a string and the chart lays
        /// arguments out as categories, unlike DevExpress, where a Numerical argument scale places
        /// points by their value.
        /// </summary>
        public ScaleType ArgumentScaleType { get; set; }
        public ScaleType ValueScaleType { get; set; } = ScaleType.Numerical;
        public SeriesLabelBase Label { get; set; } = new SideBySideBarSeriesLabel();
        public SeriesViewBase View { get; set; }

        internal List<KeyValuePair<string, double>> Points()
        {
            var points = new List<KeyValuePair<string, double>>();
            // Only a DataSource that is itself IEnumerable gives points here, so a DataTable (an
            // IListSource) yields none, whereas DevExpress also binds through IListSource.
            if (!(DataSource is IEnumerable items)) return points;
            int index = 0;
            foreach (object item in items)
            {
                PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(item);
                object argument = string.IsNullOrEmpty(ArgumentDataMember) ? index : properties[ArgumentDataMember]?.GetValue(item);
                object value = properties[ValueDataMembers[0]]?.GetValue(item);
                points.Add(new KeyValuePair<string, double>(Convert.ToString(argument, CultureInfo.CurrentCulture),
                    value == null ? 0 : Convert.ToDouble(value, CultureInfo.InvariantCulture)));
                index++;
            }
            return points;
        }

        /// <summary>Lets go of the data source.</summary>
        public void Dispose() => DataSource = null;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class SeriesCollection : Collection<Series>
    {
        private readonly ChartControl _owner;
        internal SeriesCollection(ChartControl owner) { _owner = owner; }

        protected override void InsertItem(int index, Series item) { base.InsertItem(index, item); _owner.Invalidate(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _owner.Invalidate(); }
        protected override void ClearItems() { base.ClearItems(); _owner.Invalidate(); }
    }

    public class ScrollingRange { public bool SideMarginsEnabled { get; set; } }

    public class AxisRange
    {
        public bool SideMarginsEnabled { get; set; }
        public ScrollingRange ScrollingRange { get; } = new ScrollingRange();
    }

    public class AxisTitle
    {
        public string Text { get; set; } = "";
        public bool Visible { get; set; }
    }

    public class Axis
    {
        public AxisRange Range { get; } = new AxisRange();
        public AxisTitle Title { get; } = new AxisTitle();
        public string VisibleInPanesSerializable { get; set; }
    }

    public abstract class Diagram { }

    public class XYDiagram : Diagram, ISupportInitialize
    {
        /// <summary>
        /// Only AxisY's title is drawn by this stub's ChartControl; an AxisX title never appears,
        /// whereas DevExpress draws either axis title when it is visible.
        /// </summary>
        public Axis AxisX { get; } = new Axis();
        public Axis AxisY { get; } = new Axis();
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>The legend: series names with their colours, below the chart, from the left.</summary>
    public class Legend
    {
        /// <summary>
        /// Alignment and direction are stored but never read; the stub always places the legend the
        /// same way, whereas DevExpress positions and orients the legend by these settings.
        /// </summary>
        public LegendAlignmentHorizontal AlignmentHorizontal { get; set; }
        public LegendAlignmentVertical AlignmentVertical { get; set; }
        public LegendDirection Direction { get; set; }
        public bool Antialiasing { get; set; }

        /// <summary>True: every item takes the width of the widest.</summary>
        public bool EquallySpacedItems { get; set; } = true;
    }

    public class BorderOptions
    {
        public Color Color { get; set; } = Color.Gray;
        public bool Visible { get; set; } = true;
    }

    /// <summary>
    /// Draws its series over one qualitative argument axis: each Bar series gets its own bar in
    /// every argument's slot and all StackedBar series share one stacked bar there. The Y axis
    /// runs from 0 (or the lowest value) to a rounded maximum, with the AxisY title.
    /// </summary>
    public class ChartControl : Control, ISupportInitialize
    {
        private static readonly Color[] Palette = { Color.SteelBlue, Color.OliveDrab, Color.Goldenrod, Color.IndianRed, Color.SlateGray, Color.Teal };

        public ChartControl()
        {
            Series = new SeriesCollection(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
            BackColor = Color.White;
        }

        public SeriesCollection Series { get; }
        /// <summary>
        /// Draw never reads SeriesTemplate; only series in Series are drawn, whereas DevExpress
        /// applies the template to series it generates from the chart's own data binding.
        /// </summary>
        public Series SeriesTemplate { get; } = new Series();
        public Diagram Diagram { get; set; } = new XYDiagram();
        public Legend Legend { get; } = new Legend();
        public BorderOptions BorderOptions { get; } = new BorderOptions();
        public string AppearanceNameSerializable { get; set; }
        /// <summary>
        /// These three are not read; bars with no colour of their own take one from the fixed
        /// six-colour Palette by series position, whereas DevExpress takes them from the named
        /// palette and appearance.
        /// </summary>
        public string PaletteName { get; set; }
        public int PaletteBaseColorNumber { get; set; }

        public Series[] SeriesSerializable
        {
            get => Series.ToArray();
            set
            {
                Series.Clear();
                foreach (Series series in value) Series.Add(series);
            }
        }

        /// <summary>Reads the series' data sources again and redraws.</summary>
        public void RefreshData() => Invalidate();

        public void ExportToImage(Stream stream, ImageFormat format)
        {
            using (var bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height)))
            {
                using (Graphics g = Graphics.FromImage(bitmap)) Draw(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
                bitmap.Save(stream, format);
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Draw(e.Graphics, ClientRectangle);
        }

        private Color ColorOf(Series series, int index)
        {
            Color color = (series.View as BarSeriesView)?.Color ?? Color.Empty;
            return color.IsEmpty ? Palette[index % Palette.Length] : color;
        }

        private static double NiceStep(double range)
        {
            double raw = range / 5, magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double fraction = raw / magnitude;
            return (fraction <= 1 ? 1 : fraction <= 2 ? 2 : fraction <= 5 ? 5 : 10) * magnitude;
        }

        private void Draw(Graphics g, Rectangle bounds)
        {
            g.Clear(BackColor);
            g.SmoothingMode = SmoothingMode.None;
            var series = Series.ToList();
            var points = series.Select(s => s.Points()).ToList();
            var arguments = points.SelectMany(p => p.Select(pt => pt.Key)).Distinct().ToList();
            var stacked = series.Select(s => s.View is StackedBarSeriesView).ToList();

            // Columns inside a slot: one per Bar series, and one for all StackedBar series together.
            var columnOf = new int[series.Count];
            int columns = 0, stackColumn = -1;
            for (int i = 0; i < series.Count; i++)
            {
                if (!stacked[i]) columnOf[i] = columns++;
                else columnOf[i] = stackColumn >= 0 ? stackColumn : (stackColumn = columns++);
            }

            // Value range, with stacks summed per argument (positive and negative parts apart).
            double min = 0, max = 0;
            var up = new Dictionary<string, double>();
            var down = new Dictionary<string, double>();
            for (int i = 0; i < series.Count; i++)
            {
                foreach (var point in points[i])
                {
                    double top = point.Value, bottom = point.Value;
                    if (stacked[i])
                    {
                        Dictionary<string, double> stack = point.Value >= 0 ? up : down;
                        stack.TryGetValue(point.Key, out double sum);
                        stack[point.Key] = sum + point.Value;
                        top = bottom = sum + point.Value;
                    }
                    max = Math.Max(max, top);
                    min = Math.Min(min, bottom);
                }
            }
            if (max - min <= 0) max = min + 1;
            double step = NiceStep(max - min);
            max = Math.Ceiling(max / step) * step;
            min = Math.Floor(min / step) * step;

            Font font = Font;
            using (var axisPen = new Pen(Color.DimGray))
            using (var gridPen = new Pen(Color.Gainsboro))
            using (var textBrush = new SolidBrush(ForeColor))
            using (var right = new StringFormat { Alignment = StringAlignment.Far, LineAlignment = StringAlignment.Center })
            using (var center = new StringFormat { Alignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter })
            {
                int lineHeight = (int)Math.Ceiling(g.MeasureString("Ag", font).Height);

                // Legend rows, laid out left to right and wrapped.
                var legendSizes = series.Select(s => g.MeasureString(s.Name ?? "", font).ToSize()).ToList();
                int itemWidth = legendSizes.Count == 0 ? 0 : legendSizes.Max(s => s.Width);
                var legendPlaces = new List<Point>();
                int x = bounds.Left + 8, row = 0;
                foreach (Size size in legendSizes)
                {
                    int width = 16 + (Legend.EquallySpacedItems ? itemWidth : size.Width) + 10;
                    if (x + width > bounds.Right - 8 && x > bounds.Left + 8) { x = bounds.Left + 8; row++; }
                    legendPlaces.Add(new Point(x, row));
                    x += width;
                }
                int legendHeight = series.Count == 0 ? 0 : (row + 1) * lineHeight + 8;

                var yTitle = (Diagram as XYDiagram)?.AxisY.Title;
                bool showTitle = yTitle != null && yTitle.Visible && !string.IsNullOrEmpty(yTitle.Text);
                int labelWidth = 0;
                for (double v = min; v <= max + step / 2; v += step)
                    labelWidth = Math.Max(labelWidth, (int)g.MeasureString(v.ToString("N0", CultureInfo.CurrentCulture), font).Width);
                var plot = Rectangle.FromLTRB(bounds.Left + 8 + (showTitle ? lineHeight + 4 : 0) + labelWidth + 4, bounds.Top + lineHeight,
                    bounds.Right - 12, bounds.Bottom - legendHeight - lineHeight - 8);
                if (plot.Width <= 0 || plot.Height <= 0) return;
                Func<double, float> yOf = v => (float)(plot.Bottom - (v - min) / (max - min) * plot.Height);

                // Grid, Y labels and axis title.
                for (double v = min; v <= max + step / 2; v += step)
                {
                    float y = yOf(v);
                    g.DrawLine(gridPen, plot.Left, y, plot.Right, y);
                    g.DrawString(v.ToString("N0", CultureInfo.CurrentCulture), font, textBrush, new RectangleF(plot.Left - labelWidth - 8, y - lineHeight, labelWidth + 4, 2 * lineHeight), right);
                }
                if (showTitle)
                {
                    var state = g.Save();
                    g.TranslateTransform(bounds.Left + 6, plot.Top + plot.Height / 2f);
                    g.RotateTransform(-90);
                    g.DrawString(yTitle.Text, font, textBrush, new RectangleF(-plot.Height / 2f, 0, plot.Height, lineHeight), center);
                    g.Restore(state);
                }

                // Bars.
                float slot = arguments.Count == 0 ? 0 : (float)plot.Width / arguments.Count;
                float columnWidth = columns == 0 ? 0 : slot * 0.8f / columns;
                var baseUp = new Dictionary<string, double>();
                var baseDown = new Dictionary<string, double>();
                for (int i = 0; i < series.Count; i++)
                {
                    using (var brush = new SolidBrush(ColorOf(series[i], i)))
                    {
                        foreach (var point in points[i])
                        {
                            int a = arguments.IndexOf(point.Key);
                            float left = plot.Left + a * slot + slot * 0.1f + columnOf[i] * columnWidth;
                            double from = 0, to = point.Value;
                            if (stacked[i])
                            {
                                Dictionary<string, double> stack = point.Value >= 0 ? baseUp : baseDown;
                                stack.TryGetValue(point.Key, out from);
                                to = from + point.Value;
                                stack[point.Key] = to;
                            }
                            float y1 = yOf(Math.Max(from, to)), y2 = yOf(Math.Min(from, to));
                            g.FillRectangle(brush, left, y1, Math.Max(1, columnWidth - 1), Math.Max(0, y2 - y1));
                        }
                    }
                }

                // Axes and argument labels.
                g.DrawLine(axisPen, plot.Left, plot.Top, plot.Left, plot.Bottom);
                g.DrawLine(axisPen, plot.Left, yOf(0), plot.Right, yOf(0));
                for (int a = 0; a < arguments.Count; a++)
                    g.DrawString(arguments[a], font, textBrush, new RectangleF(plot.Left + a * slot, plot.Bottom + 3, slot, lineHeight), center);

                // Legend.
                g.TextRenderingHint = Legend.Antialiasing ? TextRenderingHint.AntiAlias : TextRenderingHint.SystemDefault;
                int legendTop = bounds.Bottom - legendHeight;
                for (int i = 0; i < series.Count; i++)
                {
                    int lx = legendPlaces[i].X, ly = legendTop + legendPlaces[i].Y * lineHeight;
                    using (var brush = new SolidBrush(ColorOf(series[i], i)))
                        g.FillRectangle(brush, lx, ly + (lineHeight - 10) / 2, 10, 10);
                    g.DrawString(series[i].Name ?? "", font, textBrush, lx + 16, ly);
                }
            }

            if (BorderOptions.Visible)
                using (var pen = new Pen(BorderOptions.Color))
                    g.DrawRectangle(pen, bounds.Left, bounds.Top, bounds.Width - 1, bounds.Height - 1);
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
