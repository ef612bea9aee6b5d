/*
 * Checks that a fisheye sun-path template for a northern location, with a fixed 37-degree tilt at
 * azimuth 180, spans every month and has more data points in June than in December.
 */
using System.Linq;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.WdfFile;
using Xunit;

namespace SiteSurvey.Tests
{
    public class SunPathTests
    {
        [Fact]
        public void FisheyeTemplateForALatitudeFollowsTheSeasons()
        {
            var location = new CityStateLocation("San Francisco", "CA", "USA", 37.77, -122.42);
            WdfFile weather = WdfFile.Load("724940");

            ReferenceTemplates templates = SunPathGenerator.GetTemplateReference(ImageType.Fisheye, location, weather,
                TiltMode.Fixed, WellKnownTiltUse.Normal, 37, 180, null);

            TemplateReference sunpath = templates.SunpathTemplate;
            Assert.Equal(Hemisphere.Northern, sunpath.TemplateInfo.Hemisphere);
            Assert.NotNull(sunpath.ImageInfo);
            // Counting points per month turns day length into a number, since each month's count
            // rises with its daylight; the first assertion then checks that all twelve months
            // appear.
            var months = sunpath.DataPoints.GroupBy(p => p.Month).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(12, months.Count);
            Assert.True(months[Month.June] > months[Month.December], "longer days in June than in December");
            Assert.Null(templates.CompositeTemplate);
        }
    }
}
