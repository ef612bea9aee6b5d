/*
 * The calculator's XML answer, deserialized in CSITool.Upload. Upload copies the ratings, design
 * factor, incentive figures and optimal angles into CSIDesignData, but not the reference or
 * correction fields.
 */
using System;

namespace BradaVik.CSITool
{
    public class WebResults
    {
        public String ReferenceZip { get; set; }
        public Double ReferenceTilt { get; set; }
        public Double DesignCorr { get; set; }
        public Double GeographicCorr { get; set; }
        public Double DesignFactor { get; set; }
        public Double CECRating { get; set; }
        public Double CSIRating { get; set; }
        public Double IncentiveRate { get; set; }
        public Double Incentive { get; set; }
        public Double OptimalTilt { get; set; }
        public Double OptimalAzimuth { get; set; }
    }
}
