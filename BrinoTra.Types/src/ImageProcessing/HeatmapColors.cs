using System;
using System.Drawing;

namespace BrinoTra.Types.ImageProcessing
{
    /// <summary>
    /// One colour band of a heat map: the colour drawn for unshaded percents from MinPercent up
    /// to MaxPercent (e.g. 70 to 80). Heatmap.UsedColors lists the bands for the legend.
    /// </summary>
    public class HeatmapColors : ICloneable
    {
        public HeatmapColors(Color color, int minPercent, int maxPercent)
        {
            Color = color;
            MinPercent = minPercent;
            MaxPercent = maxPercent;
        }

        public Color Color { get; }

        public int MinPercent { get; }

        public int MaxPercent { get; }

        public object Clone()
        {
            return new HeatmapColors(Color, MinPercent, MaxPercent);
        }
    }
}
