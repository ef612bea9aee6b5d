using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using BrinoTra.Types;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BradaVik.Report
{
    /// <summary>
    /// Convert the azimuth data into an xml that can be uploaded to the web service
    /// as a solar obstruction record to be used by the new roof design software.
    /// </summary>
    public class SolarObstructionReport
    {
        /// <summary>
        /// A list of SolarObstructionType objects that provides the data source for
        /// the xml.
        /// </summary>
        private readonly List<SolarObstructionType> solarObstruction;

        /// <summary>
        /// Main constructor that takes a RoofReport object and built the report from it.
        /// </summary>
        /// <param name="report">The highly structured RoofReport object</param>
        public SolarObstructionReport(RoofReport report)
        {
            // A negative latitude selects DefaultAngleScheme and zero or positive selects
            // ReverseAngleScheme, so a site exactly on the equator takes the reverse scheme.
            AngleScheme angleScheme = report.Location.Latitude < 0 ?
                (AngleScheme)new DefaultAngleScheme() : new ReverseAngleScheme();
            // The averaged collection is copied into a new list before correction, so the
            // corrector works on a copy rather than on the report's own collection.
            List<AzimuthData> ad = angleScheme.CorrectAzimuthDataCollection(
                                        new List<AzimuthData>(report.AverageAzimuthDataCollection),
                                        report.TemplateInfo.Hemisphere);

            // The list is filled once here and never changed afterwards, so Save always writes the
            // angles as they stood at construction.
            solarObstruction = new List<SolarObstructionType>();
            // The data in the solarObstruction is located at the bottom of the page report.
            foreach (AzimuthData item in ad)
            {
                // AltitudeAngle is written out as ElevationAngle; the two names refer to the same
                // value.
                var t = new SolarObstructionType
                    {
                        AzimuthAngle = item.AzimuthAngle,
                        ElevationAngle = item.AltitudeAngle
                    };
                solarObstruction.Add(t);
            }


        }

        /// <summary>
        /// Serialize the memorry in the structure and then transity it to the final
        /// xml into a disk file.
        /// </summary>
        /// <param name="fileName"></param>
        public void Save(string fileName)
        {
            // Wrap the main method around the solarObstruction since it gets serialized
            // by the XmlSerializer
            var solarObstructionWrapper = new SolarObstructionsType { SolarObstruction = solarObstruction.ToArray() };

            // The serializer needs a type to serialize
            var x = new XmlSerializer(typeof(SolarObstructionsType));


            // Serializing to memory first and then loading into an XmlDocument means the file is
            // written by XmlDocument.Save, not by the serializer directly.
            using (var s = new MemoryStream())
            {

                // Perform the serialization
                x.Serialize(s, solarObstructionWrapper);

                // And take the stream to a dom tree
                XmlDocument doc = new XmlDocument();
                // The stream has to be rewound after Serialize, or Load would begin reading at the
                // end of the written data.
                s.Position = 0;
                doc.Load(s);

                // Save in the final file.
                doc.Save(fileName);
            }
        }
    }
}
