// Stands in for the California Solar Initiative (CSI) calculator; a plain stand-in, not the CSI
// rules. From the design data it gets (BradaVik CSITool.Upload: ZIP code, utility, customer,
// incentive and mounting choices, latitude, array STC watts, inverter efficiency, tilt, azimuth,
// unshaded fraction) it computes:
//   optimal tilt 0.87|lat| facing the equator (azimuth 180 north, 0 south), the reference tilt too;
//   CEC-AC rating = STC watts x 0.89 (PTC/STC) x mounting factor x inverter efficiency;
//   design correction = 1 - 0.5((tilt - optimal tilt)/90)² - 0.3(1 - cos(azimuth off optimal))sin(tilt);
//   geographic correction 1 (no reference sites here);
//   design factor = design correction x geographic correction x unshaded fraction;
//   CSI rating = CEC-AC rating x design factor;
//   EPBB: incentive = rate ($/W: 0.20, government and non-profit 0.25) x CSI rating;
//   PBI: incentive = rate ($/kWh: 0.03, government and non-profit 0.04) x 1.6 kWh per W a year x 5 years.
// Answered as a WebResults XML document; a ZIP code that is not five digits is refused with
// "Invalid zip code" (400).
using System;
using System.Collections.Specialized;
using System.Globalization;
using System.Xml;
using System.Xml.Linq;

namespace ServiceStandIn
{
    public static class CsiCalculator
    {
        public static string Calculate(NameValueCollection query, out int status)
        {
            string zip = query["zip"] ?? string.Empty;
            int zipNumber;
            if (zip.Length != 5 || !int.TryParse(zip, NumberStyles.None, CultureInfo.InvariantCulture, out zipNumber))
            {
                status = 400;
                return "Invalid zip code";
            }

            double latitude = Number(query, "latitude");
            double tilt = Number(query, "tilt");
            double azimuth = Number(query, "azimuth");
            double access = Number(query, "access");
            bool government = query["customer"] == "Government_Non_Profit";

            double optimalTilt = Math.Round(0.87 * Math.Abs(latitude));
            double optimalAzimuth = latitude >= 0 ? 180 : 0;
            double cecRating = Number(query, "stc") * 0.89 * MountingFactor(query["mounting"]) * Number(query, "efficiency");
            double designCorrection = Math.Max(0, 1 - 0.5 * Math.Pow((tilt - optimalTilt) / 90, 2)
                - 0.3 * (1 - Math.Cos(Radians(azimuth - optimalAzimuth))) * Math.Sin(Radians(tilt)));
            const double geographicCorrection = 1;
            double designFactor = designCorrection * geographicCorrection * access;
            double csiRating = cecRating * designFactor;
            double incentiveRate, incentive;
            if (query["incentive"] == "PBI")
            {
                incentiveRate = government ? 0.04 : 0.03;
                incentive = incentiveRate * csiRating * 1.6 * 5;
            }
            else
            {
                incentiveRate = government ? 0.25 : 0.20;
                incentive = incentiveRate * csiRating;
            }

            status = 200;
            return "<?xml version=\"1.0\" encoding=\"utf-8\"?>" + new XElement("WebResults",
                new XElement("ReferenceZip", zip),
                Element("ReferenceTilt", optimalTilt),
                Element("DesignCorr", designCorrection),
                Element("GeographicCorr", geographicCorrection),
                Element("DesignFactor", designFactor),
                Element("CECRating", cecRating),
                Element("CSIRating", csiRating),
                Element("IncentiveRate", incentiveRate),
                Element("Incentive", incentive),
                Element("OptimalTilt", optimalTilt),
                Element("OptimalAzimuth", optimalAzimuth)).ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>
        /// Modules closer to the roof run hotter and give less.
        /// </summary>
        private static double MountingFactor(string mounting)
        {
            switch (mounting)
            {
                case "OverThreeToSixInchAverageStandoff": return 0.99;
                case "OverOneToThreeInchAverageStandoff": return 0.98;
                case "OverZeroToOneInchAverageStandoff": return 0.96;
                case "ZeroInchAverageStandoff": return 0.94;
                default: return 1;
            }
        }

        private static double Number(NameValueCollection query, string name) =>
            double.Parse(query[name], CultureInfo.InvariantCulture);

        private static XElement Element(string name, double value) => new XElement(name, XmlConvert.ToString(Math.Round(value, 4)));

        private static double Radians(double degrees) => degrees * Math.PI / 180;
    }
}
