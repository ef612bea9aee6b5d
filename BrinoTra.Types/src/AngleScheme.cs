using System;
using System.Collections.Generic;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types
{
    /// <summary>
    /// Base class for an azimuth angle system.
    /// </summary>
    public abstract class AngleScheme
    {
        /// <summary>
        /// To implements a hook function for getting azimuth angle which is mapped with compass direction in Southern Hemisphere.
        /// </summary>
        /// <returns cref="Dictionary<float,string>">Azimuth angle and compass direction names in Southern Hemisphere</returns>
        public abstract Dictionary<float, string> GetCompassMappings();

        /// <summary>
        /// To implements a hook function for getting azimuth angle which is mapped with compass direction in Northern Hemisphere.
        /// </summary>
        /// <returns cref="Dictionary<float,string>">Azimuth angle and compass direction names in Northern Hemisphere</returns>
        public abstract Dictionary<float, string> GetNorthCompassMappings();

        /// <summary>
        /// To get the degree text in Southern Hemisphere.
        /// </summary>
        /// <returns>North(180) or North(0) in south hemisphere</returns>
        public abstract string GetSouthernDegreeText();

        /// <summary>
        /// To get the degree text in Northern Hemisphere.
        /// </summary>
        /// <returns>South(180) or South(0) in northern hemisphere</returns>
        public abstract string GetNorthernDegreeText();

        /// <summary>
        /// Hook function to correct data by the country scheme thanks to current System azimuth values (scheme/culture).
        /// </summary>
        /// <param name="dataIn">The list of data from the reader</param>
        /// <param name="hemisphere"></param>
        /// <returns>The list of data corrected for the current azimuth culture</returns>
        public abstract List<AzimuthData> CorrectAzimuthDataCollection(List<AzimuthData> dataIn, Hemisphere hemisphere);

        /// <summary>
        /// Corrects the value in input by adding 180 degrees and checking that we didn't exceeded 360.
        /// </summary>
        /// <param name="azimuthIn">azimuth value</param>
        /// <returns>Azimuth value after correction</returns>
        protected static float GetCorrectedValue(float azimuthIn)
        {
            // Adding 180 turns a north-referenced azimuth into a south-referenced one and back.
            // The input is assumed to lie in [-180, 360). For example, 200 gives 380, which wraps
            // to 20, and -30 gives 150.
            float corrected = azimuthIn + 180.0f;
            // Only one wrap is applied, so an input of 540 or more stays at 360 or above. An input
            // of exactly 180 maps to 0, never to 360.
            if (corrected >= 360)
            {
                corrected -= 360;
            }
            return corrected;
        }
    }

    /// <summary>
    /// Angle Scheme implementation for where azimuth position has 0 degrees as north and 90 degrees as east.
    ///     N = 0
    ///     E = 90
    ///     S = 180
    ///     W = 270
    /// </summary>
    public class DefaultAngleScheme : AngleScheme
    {
        /// <summary>
        /// Dictionary associating angle Azimuth and respective compass direction names (in Southern hemis.).
        /// </summary>
        private static readonly Dictionary<float, string> AzimuthSpecialAngles = new Dictionary<float, string>();

        /// <summary>
        /// Dictionary associating angle Azimuth and respective compass direction names in Northern hemis..
        /// </summary>
        private static readonly Dictionary<float, string> NorthFacingSpecialAngles = new Dictionary<float, string>();

        /// <summary>
        /// The two dictionaries are filled once for the whole type. Keys must be unique, because a
        /// second Add of the same key throws and fails the type initializer.
        /// </summary>
        static DefaultAngleScheme()
        {
            // Keys in this table run from -120 to 120, with 0 taken as due south. The
            // single-letter labels use only the first character of the localized word, so those
            // resource strings must not be empty.
            AzimuthSpecialAngles.Add(0f, TextMessages.South.Substring(0, 1));
            AzimuthSpecialAngles.Add(-30f, TextMessages.SSE);
            AzimuthSpecialAngles.Add(-45f, TextMessages.SE);
            AzimuthSpecialAngles.Add(-60f, TextMessages.ESE);
            AzimuthSpecialAngles.Add(-90f, TextMessages.East.Substring(0, 1));
            AzimuthSpecialAngles.Add(-120f, TextMessages.ENE);

            AzimuthSpecialAngles.Add(30f, TextMessages.SSW);
            AzimuthSpecialAngles.Add(45f, TextMessages.SW);
            AzimuthSpecialAngles.Add(60f, TextMessages.WSW);
            AzimuthSpecialAngles.Add(90f, TextMessages.West.Substring(0, 1));
            AzimuthSpecialAngles.Add(120f, TextMessages.WNW);

            // North-facing keys are centred on 180 and run from 60 to 300. These are the same
            // directions as the southern table shifted by 180, with east and west mirrored.
            NorthFacingSpecialAngles.Add(180f, TextMessages.North.Substring(0, 1));
            NorthFacingSpecialAngles.Add(150f, TextMessages.NNW);
            NorthFacingSpecialAngles.Add(135f, TextMessages.NW);
            NorthFacingSpecialAngles.Add(120f, TextMessages.WNW);
            NorthFacingSpecialAngles.Add(90f, TextMessages.West.Substring(0, 1));
            NorthFacingSpecialAngles.Add(60f, TextMessages.WSW);

            NorthFacingSpecialAngles.Add(210f, TextMessages.NNE);
            NorthFacingSpecialAngles.Add(225f, TextMessages.NE);
            NorthFacingSpecialAngles.Add(240f, TextMessages.ENE);
            NorthFacingSpecialAngles.Add(270f, TextMessages.East.Substring(0, 1));
            NorthFacingSpecialAngles.Add(300f, TextMessages.ESE);
        }

        /// <summary>
        /// Getter for constant .
        /// Dictionary associating angle Azimuth and respective compass direction names (in Southern hemis.)
        /// </summary>
        /// <returns>azimuthSpecialAngles</returns>
        public override Dictionary<float, string> GetCompassMappings()
        {
            // The shared static dictionary is returned itself, so any caller that modifies it
            // changes the labels for every instance.
            return AzimuthSpecialAngles;
        }

        /// <summary>
        /// Getter for constant.
        /// Dictionary associating angle Azimuth and respective compass direction names (in Northern hemis.)
        /// </summary>
        /// <returns>Dictionary of NorthFacingSpecialAngles.</returns>
        public override Dictionary<float, string> GetNorthCompassMappings()
        {
            return NorthFacingSpecialAngles;
        }

        /// <summary>
        /// To get the degree text in Southern Hemisphere.
        /// </summary>
        /// <returns>North(180) in south hemisphere</returns>
        public override string GetSouthernDegreeText()
        {
            return TextMessages.North180Degrees;
        }

        /// <summary>
        /// To get the degree text in Northern Hemisphere.
        /// </summary>
        /// <returns>South(0) in northern hemisphere</returns>
        public override string GetNorthernDegreeText()
        {
            return TextMessages.South0Degrees;
        }

        /// <summary>
        /// Hook function to correct data by the country scheme thanks to current System azimuth values (scheme/culture).
        /// </summary>
        /// <param name="dataIn">The list of data from the reader</param>
        /// <param name="hemisphere"></param>
        /// <returns>The list of data corrected for the current azimuth culture</returns>
        public override List<AzimuthData> CorrectAzimuthDataCollection(List<AzimuthData> dataIn, Hemisphere hemisphere)
        {
            // Southern-hemisphere data is returned as the same list instance and stays in reader
            // order, unsorted.
            if (hemisphere == Hemisphere.Southern)
            {
                return dataIn; // Because we're in a Southern hemisphere, no correction have to be applied.
            }

            List<AzimuthData> dataOut = new List<AzimuthData>();

            foreach (AzimuthData element in dataIn)
            {
                // A new AzimuthData is built for each point, so the caller's list and its elements
                // are never modified. The altitude is carried over unchanged.
                AzimuthData data = new AzimuthData(GetCorrectedValue(element.AzimuthAngle), element.AltitudeAngle);
                dataOut.Add(data);
            }

            // The shift by 180 and the wrap change the order, for example 170 becomes 350 and 190
            // becomes 10. Sorting restores ascending azimuth. An empty input gives an empty list.
            dataOut.Sort((x, y) => x.AzimuthAngle.CompareTo(y.AzimuthAngle));

            return dataOut;
        }
    }

    /// <summary>
    /// Angle Scheme implementation for where azimuth position has 0 degrees as south and 90 degrees as east.
    ///     S = 0
    ///     E = 90
    ///     N = 180
    ///     W = 270
    /// </summary>
    public class ReverseAngleScheme : AngleScheme
    {
        private static readonly Dictionary<float, string> azimuthSpecialAngles = new Dictionary<float, string>();
        private static readonly Dictionary<float, string> northFacingSpecialAngles = new Dictionary<float, string>();

        /// <summary>
        /// These are the same directions as DefaultAngleScheme, with keys offset by 180 for a
        /// south-is-zero convention. Here the southern table is centred on 180 and the north-facing
        /// table is centred on 0.
        /// </summary>
        static ReverseAngleScheme()
        {
            azimuthSpecialAngles.Add(180f, TextMessages.South.Substring(0, 1));
            azimuthSpecialAngles.Add(150f, TextMessages.SSE);
            azimuthSpecialAngles.Add(135f, TextMessages.SE);
            azimuthSpecialAngles.Add(120f, TextMessages.ESE);
            azimuthSpecialAngles.Add(90f, TextMessages.East.Substring(0, 1));
            azimuthSpecialAngles.Add(60f, TextMessages.ENE);

            azimuthSpecialAngles.Add(210f, TextMessages.SSW);
            azimuthSpecialAngles.Add(225f, TextMessages.SW);
            azimuthSpecialAngles.Add(240f, TextMessages.WSW);
            azimuthSpecialAngles.Add(270f, TextMessages.West.Substring(0, 1));
            azimuthSpecialAngles.Add(300f, TextMessages.WNW);

            northFacingSpecialAngles.Add(0f, TextMessages.North.Substring(0, 1));
            northFacingSpecialAngles.Add(-30f, TextMessages.NNW);
            northFacingSpecialAngles.Add(-45f, TextMessages.NW);
            northFacingSpecialAngles.Add(-60f, TextMessages.WNW);
            northFacingSpecialAngles.Add(-90f, TextMessages.West.Substring(0, 1));
            northFacingSpecialAngles.Add(-120f, TextMessages.WSW);

            northFacingSpecialAngles.Add(30f, TextMessages.NNE);
            northFacingSpecialAngles.Add(45f, TextMessages.NE);
            northFacingSpecialAngles.Add(60f, TextMessages.ENE);
            northFacingSpecialAngles.Add(90f, TextMessages.East.Substring(0, 1));
            northFacingSpecialAngles.Add(120f, TextMessages.ESE);
        }

        public override Dictionary<float, string> GetCompassMappings()
        {
            return azimuthSpecialAngles;
        }

        public override Dictionary<float, string> GetNorthCompassMappings()
        {
            return northFacingSpecialAngles;
        }

        /// <summary>
        /// To get the degree text in Southern Hemisphere.
        /// </summary>
        /// <returns>North(0) in south hemisphere</returns>
        public override string GetSouthernDegreeText()
        {
            return TextMessages.North0Degrees;
        }

        /// <summary>
        /// To get the degree text in Northern Hemisphere.
        /// </summary>
        /// <returns>South(180) in northern hemisphere</returns>
        public override string GetNorthernDegreeText()
        {
            return TextMessages.South180Degrees;
        }

        /// <summary>
        /// Hook function to correct data by the country scheme thanks to current System azimuth values (scheme/culture).
        /// </summary>
        /// <param name="dataIn">The list of data from the reader</param>
        /// <param name="hemisphere"></param>
        /// <returns>The list of data corrected for the current azimuth culture</returns>
        public override List<AzimuthData> CorrectAzimuthDataCollection(List<AzimuthData> dataIn, Hemisphere hemisphere)
        {
            // The correction is identical to DefaultAngleScheme, so a change to one normally
            // applies to both.
            if (hemisphere == Hemisphere.Southern)
            {
                return dataIn; // Because we're in a Southern hemisphere, no correction have to be applied.
            }

            List<AzimuthData> dataOut = new List<AzimuthData>();

            foreach (AzimuthData element in dataIn)
            {
                AzimuthData data = new AzimuthData(GetCorrectedValue(element.AzimuthAngle), element.AltitudeAngle);
                dataOut.Add(data);
            }

            dataOut.Sort((x, y) => x.AzimuthAngle.CompareTo(y.AzimuthAngle));

            return dataOut;
        }
    }
}
