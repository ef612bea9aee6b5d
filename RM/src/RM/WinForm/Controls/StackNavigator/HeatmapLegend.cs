using System;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using BrinoTra.Types.ImageProcessing;
using DevExpress.XtraEditors;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Legend for the shading heat map on the solar target: one row per colour band, a swatch of
    /// the band's colour and its unshaded percent range, most sunny band first. With no bands it
    /// shows a short note instead.
    /// </summary>
    public class HeatmapLegend : XtraUserControl
    {
        private const int Margin0 = 8;
        private const int RowHeight = 22;
        private const int SwatchWidth = 36;
        private const int TitleHeight = 24;

        private HeatmapColors[] _bands = new HeatmapColors[0];

        public HeatmapLegend()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer |
                     ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            AutoScroll = true;
            BackColor = SystemColors.Window;
            Size = new Size(200, 260);
        }

        /// <summary>
        /// Shows the given bands; null (or none) clears the legend. The array is copied.
        /// </summary>
        public void SetLegend(HeatmapColors[] heatmapColors)
        {
            _bands = heatmapColors == null
                ? new HeatmapColors[0]
                : heatmapColors.Where(c => c != null)
                    .OrderByDescending(c => c.MaxPercent)
                    .ThenByDescending(c => c.MinPercent)
                    .ToArray();
            AutoScrollMinSize = new Size(0, Margin0 * 2 + TitleHeight + _bands.Length * RowHeight);
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);

            using (var titleFont = new Font(Font, FontStyle.Bold))
            using (var textBrush = new SolidBrush(ForeColor))
            {
                string title = _bands.Length == 0 ? "No heat map" : "Unshaded (%)";
                g.DrawString(title, titleFont, textBrush, Margin0, Margin0);

                int y = Margin0 + TitleHeight;
                foreach (HeatmapColors band in _bands)
                {
                    var swatch = new Rectangle(Margin0, y + 2, SwatchWidth, RowHeight - 6);
                    using (var brush = new SolidBrush(Color.FromArgb(255, band.Color)))
                    {
                        g.FillRectangle(brush, swatch);
                    }
                    g.DrawRectangle(SystemPens.ControlDark, swatch);

                    string text = string.Format(CultureInfo.CurrentCulture, "{0}% \u2013 {1}%",
                        Math.Min(band.MinPercent, band.MaxPercent), Math.Max(band.MinPercent, band.MaxPercent));
                    SizeF textSize = g.MeasureString(text, Font);
                    g.DrawString(text, Font, textBrush, swatch.Right + 8, y + (RowHeight - 4 - textSize.Height) / 2 + 2);
                    y += RowHeight;
                }
            }
        }
    }
}
