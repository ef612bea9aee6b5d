using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BradaVik;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// Reports, designs and surveys set up the way the program's wizards leave them, shared by the
    /// tests.
    /// </summary>
    internal static class Sites
    {
        public static readonly CityStateLocation SanFrancisco =
            new CityStateLocation("San Francisco", "CA", "USA", 37.77, -122.42);

        // A report on the San Francisco station with two designs without module layout, both
        // placing the survey that `trace` adds as `surveyKey`: "South Roof", 16 modules of 315 W on
        // one 5000 W inverter, and "Garage", 8 modules on one 3000 W inverter.
        public static RoofReport TwoDesignReport(DesignTask task, string surveyKey, Action<RoofReport> trace)
        {
            task.InitializeReport();
            RoofReport report = task.RoofReport;
            report.Title = "Harbor View Residence";
            report.Location = SanFrancisco;
            report.WeatherDataSource = WeatherDataSource.EnergyPlusWeatherStation;
            report.WeatherStation = WbanManager.DetermineClosestStation(SanFrancisco);
            report.MilesFromSite = SanFrancisco.MilesFrom(report.WeatherStation);
            report.DeclinationData = Geomag70.GetDeclination(DateTime.Now, SanFrancisco.Latitude, SanFrancisco.Longitude);
            report.ExtremeTemperatures = report.ExtractExtremeTemperatures(report);

            AddDesign(report, "South Roof", 16, 5000);
            trace(report);
            report.SwitchOrCreateNewDesign(report.GetNextAvailableDesignIndex);
            AddDesign(report, "Garage", 8, 3000);
            foreach (RoofDesign design in report.RoofDesigns.Where(d => d != null))
                design.SystemPictureLayout.LayoutDataPoints.Add(surveyKey, new OffsetFactor(new PointF(275, 275), new PointF(300, 250), 550));
            return report;
        }

        private static void AddDesign(RoofReport report, string name, int modules, double inverterWatts)
        {
            RoofDesign design = report.CurrentRoofDesign;
            Equip(design, modules, inverterWatts, 180);
            design.DesignName = name;
            using (var picture = new Bitmap(550, 550))
            {
                design.BaseSaveData = new SystemPictureLayout { CompositeLayoutImage = new ImageInfo(picture) };
            }
        }

        // A design without module layout, tilted 20 degrees: modules of 315 W on one inverter.
        public static void Equip(RoofDesign design, int modules, double inverterWatts, double azimuth)
        {
            design.ConvertDesignToDisableModuleLayout();
            design.AnalysisSettings = new AnalysisSettings(TiltMode.Fixed, 20, WellKnownTiltUse.Normal, azimuth);
            EquipmentCollNoTarget equipment = design.EquipmentCollNoTarget;
            equipment.PanelTemplate = new PanelCharacteristics
            {
                Manufacturer = "Halvorsen Solar", Model = "HS-315M60", STCRating = 315,
                Voc = 40.1, Isc = 10.1, MPPVoltage = 33.2, MPPCurrent = 9.5,
            };
            equipment.InverterTemplate = new InverterCharacteristics
            {
                Manufacturer = "Meridian Inverter Co.", Model = "MIC-" + inverterWatts, Rating = inverterWatts, DeRate = 0.96,
            };
            equipment.ModuleCount = modules;
            equipment.InverterCount = 1;
        }

        // As the trace wizard: points traced on the fisheye along `elevation` at the given
        // azimuths, turned rectilinear, the site's sun-path template of the traced kind, the
        // tracer's reference data, and the survey analysed against them for the current design.
        public static void TraceSurvey(RoofReport report, string key, IEnumerable<int> azimuths, double elevation)
        {
            TemplateReference fisheye = Sunpath(report, ImageType.Fisheye);
            PointF level = FisheyeTemplate.GetCenterPointF();
            List<ShadeDataPoint> trace = azimuths
                .Select(azimuth => new ShadeDataPoint(new OffsetFactor(level, FisheyeTemplate.InterpolateAzimuthPointF(azimuth, elevation), fisheye.ReferenceDistance)))
                .ToList();

            using (var tracer = new DiagramTracer { ImageType = ImageType.Fisheye, ShadeDataPoints = trace })
            {
                tracer.SetImage(fisheye.ImageInfo.GetImage(), 1f, true);
                tracer.SetReferenceDistance(fisheye.ReferenceDistance);
                tracer.LevelOffset = fisheye.LevelOffset;
                tracer.ConvertFisheyeToRectilinear(report.Location.Latitude);
                TemplateReference sunpath = Sunpath(report, tracer.ImageType);
                using (ReferenceImageData data = tracer.GetReferenceImageData(sunpath, report.AngleEstimationScheme, report.TemplateInfo.Hemisphere, Color.Yellow))
                {
                    var survey = new RoofImage
                    {
                        Report = report,
                        Key = key,
                        ShadeDistanceInfo = new ShadeDistanceInfo { ShadeDataPoints = trace },
                        ClippingRectangle = new RectangleType(tracer.ClippingRectangle),
                        TracedImage = new ImageInfo(data.CompositeImage),
                        CompositeImage = new ImageInfo(data.CompositeImage),
                    };
                    survey.AnalyzeData(report.CurrentRoofDesign, data, sunpath);
                    report.SurveyManagerAdd(survey);
                }
                tracer.RectilinearData?.Dispose();
            }
        }

        // A horizon traced 2 degrees high all round: nothing shades the site.
        public static void TraceOpenSky(RoofReport report)
        {
            TraceSurvey(report, "Open sky", Enumerable.Range(-12, 25).Select(i => 10 * i), 2);
        }

        private static TemplateReference Sunpath(RoofReport report, ImageType type)
        {
            AnalysisSettings settings = report.CurrentRoofDesign.AnalysisSettings;
            return SunPathGenerator.GetTemplateReference(type, report.Location, report.WeatherData(report),
                settings.TiltMode, settings.WellKnownTiltUse, settings.Tilt, settings.Azimuth).SunpathTemplate;
        }
    }
}
