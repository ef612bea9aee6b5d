/*
 * Checks that a two-design report built around one traced wall survey saves and reopens intact and
 * shares and copies inverters. It also checks that the report combines monthly columns, shades the
 * right months, exports to PDF, CSV, shading CSV and obstruction XML, and raises health errors.
 * Every test starts from BuildReport, which hands Sites.TwoDesignReport a wall 35 degrees high
 * over azimuths -30 to 30. Tests that read monthly figures first rebuild each design's aggregate
 * columns with ProductionNonTarget, the same step Export takes before writing. Each test instance
 * works in its own temporary folder, created in the constructor and deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml.Linq;
using BradaVik;
using BradaVik.Report;
using BradaVik.ReportHealth;
using BrinoTra.Controls;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;
using Xunit;

namespace SiteSurvey.Tests
{
    public class ReportTests : IDisposable
    {
        /// <summary>
        /// These are the months checked for heavy shading. April to August are checked separately
        /// for almost none, and the remaining months only for positive energy.
        /// </summary>
        private static readonly Month[] Winter = { Month.November, Month.December, Month.January };

        /// <summary>
        /// xUnit makes a new instance for every test, so the GUID gives each test its own folder
        /// and parallel tests do not collide.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "ReportTests-" + Guid.NewGuid().ToString("N"));

        public ReportTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            // The folder is deleted recursively, taking every exported file with it.
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void SavedReportOpensWithBothDesignsAndTheSurvey()
        {
            var task = new DesignTask();
            RoofReport saved = BuildReport(task);
            string file = Path.Combine(_folder, "Harbor View.sprd");
            // SaveReport reports failure through its out error, which becomes the assert message.
            Assert.True(task.SaveReport(file, new Version(2, 1, 0), out string error), error);

            var reopened = new DesignTask();
            Assert.True(reopened.OpenReport(file, out error), error);

            RoofReport report = reopened.RoofReport;
            Assert.Equal("Harbor View Residence", report.Title);
            Assert.Equal("724940", report.WeatherStation.WmoNumber);
            Assert.Equal(new[] { "South Roof", "Garage" }, report.RoofDesigns.Select(d => d.DesignName));
            Assert.All(report.RoofDesigns, d => Assert.True(d.DisableModuleLayout));
            // The 16 and 8 modules and the 5000 and 3000 inverters tell the south roof from the
            // garage after the round trip.
            Assert.Equal(new[] { 16, 8 }, report.RoofDesigns.Select(d => d.EquipmentCollNoTarget.ModuleCount));
            Assert.Equal(new[] { 5000.0, 3000.0 }, report.RoofDesigns.Select(d => d.EquipmentCollNoTarget.InverterTemplate.Rating));
            Assert.Equal(315, report.RoofDesigns[1].EquipmentCollNoTarget.PanelTemplate.STCRating);
            Assert.All(report.RoofDesigns, d => Assert.Equal(new[] { "South wall" }, d.ActiveSurveys.Keys));
            RoofImage before = saved.Surveys["South wall"], after = report.Surveys["South wall"];
            Assert.Equal(before.ShadeDistanceInfo.ShadeDataPoints.Count, after.ShadeDistanceInfo.ShadeDataPoints.Count);
            WindowedAccess allYear = report.RoofDesigns[0].WindowedAccess;
            // December energy for both surveys, computed with the first design's windowed access,
            // must agree to 9 decimals. That shows the trace itself survives, not just its point
            // count.
            Assert.Equal(Energy(before, Month.December, allYear), Energy(after, Month.December, allYear), 9);
        }

        [Fact]
        public void SharedInverterIsKeptWhenAnOpenedReportIsSavedAgain()
        {
            var task = new DesignTask();
            RoofReport report = BuildReport(task);
            // As DesignPresenter.InverterAddMultiDesignEvent: the garage takes the south roof's inverter.
            report.ReclassifyAsMultiDesignInverter(report.RoofDesigns[0].EquipmentCollNoTarget.InverterTemplate);
            string file = Path.Combine(_folder, "Harbor View.sprd"), again = Path.Combine(_folder, "Harbor View again.sprd");
            Assert.True(task.SaveReport(file, new Version(2, 1, 0), out string error), error);

            var opened = new DesignTask();
            Assert.True(opened.OpenReport(file, out error), error);
            // Saving the opened report again and reopening it checks that the shared inverter
            // survives a second round trip, not only the first save.
            Assert.True(opened.SaveReport(again, new Version(2, 1, 0), out error), error);
            var reopened = new DesignTask();
            Assert.True(reopened.OpenReport(again, out error), error);

            Assert.Equal(report.MultiDesignInverters.Keys, reopened.RoofReport.MultiDesignInverters.Keys);
            Assert.All(reopened.RoofReport.MultiDesignInverters.Values, inverter => Assert.Equal(5000, inverter.Rating));
            // The garage's own 3000 inverter is gone, and its single inverter is the shared 5000
            // one.
            Assert.Equal(5000, Assert.Single(reopened.RoofReport.RoofDesigns[1].EquipmentCollNoTarget.AllInverters).Rating);
        }

        [Fact]
        public void CopiedDesignTakesASharedInverterWithoutItsSource()
        {
            RoofReport report = BuildReport(new DesignTask());
            // As DesignPresenter.CopyDesign: a new design becomes current and the garage is copied into it.
            report.SwitchOrCreateNewDesign(report.GetNextAvailableDesignIndex);
            Assert.NotNull(report.CopyDesign(1, 2));
            // As DesignPresenter.InverterAddMultiDesignEvent: the copy takes the south roof's inverter.
            report.ReclassifyAsMultiDesignInverter(report.RoofDesigns[0].EquipmentCollNoTarget.InverterTemplate);

            RoofDesign garage = report.RoofDesigns[1], copy = report.RoofDesigns[2];
            Assert.Equal("Garage copy", copy.DesignName);
            Assert.Equal(5000, Assert.Single(copy.EquipmentCollNoTarget.AllInverters).Rating);
            // Reclassifying after the copy gives the shared inverter to the copy alone. The garage
            // keeps no multi-design inverter and still has its own 3000 one.
            Assert.Empty(garage.EquipmentCollNoTarget.MultiDesignInverters);
            Assert.Equal(3000, Assert.Single(garage.EquipmentCollNoTarget.AllInverters).Rating);
        }

        [Fact]
        public void ReportTotalsCombineADesignSavedWithTextMonths()
        {
            RoofReport report = BuildReport(new DesignTask());
            foreach (RoofDesign design in report.RoofDesigns)
                ProductionNonTarget.BuildAggregateColumnsForNonTarget(design);
            RoofDesign south = report.RoofDesigns[0], garage = report.RoofDesigns[1];
            // The expected totals are the mean of both designs per month; for example, 100 and 80
            // give 90. They are read now because Monthly casts to the double entry type and would
            // throw once the south months become text.
            double[] expected = Enumerable.Range(0, 12).Select(m => (Month)m)
                .Select(m => (Monthly(south, ActualShadedSolarRadiationCalculation.ColumnId, m) + Monthly(garage, ActualShadedSolarRadiationCalculation.ColumnId, m)) / 2)
                .ToArray();
            // The south roof's months as an earlier version wrote them: text, not numbers.
            ColumnData southShaded = south.GetAggregateColumnDataById(ActualShadedSolarRadiationCalculation.ColumnId);
            // The "R" format with the invariant culture writes each value so that it parses back
            // to the same double, which keeps the 9-decimal comparison exact.
            southShaded.Data = southShaded.Data.Cast<ColumnSingleMonthDataDouble>()
                .Select(d => (ColumnSingleMonthData)new ColumnSingleMonthDataString(d.Month, d.Value.ToString("R", CultureInfo.InvariantCulture)))
                .ToList();

            // The report total must read the text months and still produce 12 double entries.
            ColumnData combined = report.AggregateColumnData.Single(c => c.ColumnId == ActualShadedSolarRadiationCalculation.ColumnId);
            Assert.Equal(12, combined.Data.Count);
            // The expected values are indexed by (int)month. This loop and the Range(0, 12) above
            // both rely on January being 0 and the months running in order.
            for (Month month = Month.January; month <= Month.December; month++)
                Assert.Equal(expected[(int)month], ((ColumnSingleMonthDataDouble)combined.GetMonthData(month)).Value, 9);
        }

        [Fact]
        public void TracedSurveyIsShadedOnlyInTheWinterMonths()
        {
            RoofReport report = BuildReport(new DesignTask());
            RoofDesign design = report.RoofDesigns[0];
            ProductionNonTarget.BuildAggregateColumnsForNonTarget(design);
            var trace = (ITrace)report.Surveys["South wall"];

            for (Month month = Month.January; month <= Month.December; month++)
            {
                double shaded = Monthly(design, ActualShadedSolarRadiationCalculation.ColumnId, month);
                double unshaded = Monthly(design, ActualUnshadedSolarRadiationCalculation.ColumnId, month);
                double energy = trace.ActualACEnergy(month, ShadeMitigationType.None, design.WindowedAccess);
                double unshadedEnergy = trace.ActualUnshadedACEnergy(month, design.WindowedAccess);
                Assert.True(energy > 0, $"{month} energy {energy}");
                // Winter months must lose over 30 percent in both radiation and energy, and April
                // to August at most half a percent. March, September and October are only required
                // to have positive energy.
                if (Winter.Contains(month))
                {
                    Assert.True(shaded < 0.7 * unshaded, $"{month}: shaded {shaded}, unshaded {unshaded}");
                    Assert.True(energy < 0.7 * unshadedEnergy, $"{month}: energy {energy}, unshaded {unshadedEnergy}");
                }
                else if (month >= Month.April && month <= Month.August)
                {
                    Assert.InRange(shaded / unshaded, 0.995, 1.0);
                }
            }
        }

        [Fact]
        public void PdfReportHoldsTheDesignFigures()
        {
            RoofReport report = BuildReport(new DesignTask());
            string text = PdfText(Export(report, ExportReportType.PDF, "Harbor View.pdf"));

            RoofDesign design = report.RoofDesigns[0];
            Assert.Contains("Harbor View Residence", text);
            Assert.Contains("Garage: Summary Results", text);
            Assert.Contains("1 inverter & 8 modules", text);
            Assert.Contains("1 inverter & 16 modules", text);
            // The percent uses p1 in the current culture and may be separated from its label by
            // any run of whitespace from the pdftotext layout.
            Assert.Matches(@"Unshaded Percent\s+" + Regex.Escape(design.UnshadedPercent(design.WindowedAccess).ToString("p1")), text);
            // The monthly table's December row is the first line starting with the month name.
            string december = text.Split('\n').First(line => line.StartsWith("December"));
            Assert.Contains(Monthly(design, ActualShadedSolarRadiationCalculation.ColumnId, Month.December).ToString("0.00"), december);
        }

        [Fact]
        public void CsvReportHoldsTheDesignFigures()
        {
            RoofReport report = BuildReport(new DesignTask());
            // Lines are split on "," between quotes, and the outer quotes are trimmed from the
            // first and last field. Every field must therefore be quoted, and none may contain
            // that sequence.
            string[][] rows = File.ReadAllLines(Export(report, ExportReportType.CSV, "Harbor View.csv"))
                .Select(line => line.Split(new[] { "\",\"" }, StringSplitOptions.None).Select(f => f.Trim('"')).ToArray())
                .ToArray();

            Assert.Contains(rows, r => r.SequenceEqual(new[] { "Equipment Count", "1 inverter & 16 modules" }));
            Assert.Contains(rows, r => r.SequenceEqual(new[] { "Equipment Count", "1 inverter & 8 modules" }));
            string[] header = rows.First(r => r[0] == "Month");
            // The shaded column is found by its header prefix, so any text after the name in the
            // header does not matter.
            int shadedColumn = Array.FindIndex(header, h => h.StartsWith("Actual Shaded Solar Radiation"));
            string[] december = rows.First(r => r[0] == "December");
            RoofDesign design = report.RoofDesigns[0];
            Assert.Equal(Monthly(design, ActualShadedSolarRadiationCalculation.ColumnId, Month.December).ToString("0.00"), december[shadedColumn]);
        }

        [Fact]
        public void ShadingCsvShowsTheWallAtWinterNoonOnly()
        {
            RoofReport report = BuildReport(new DesignTask());
            var shading = new CSVShadingReport();
            // Written where a comma is the decimal separator.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            // The culture is restored in finally, so a failing CreateReport cannot leave de-DE set
            // for later tests. Save runs after the restore.
            try
            {
                Assert.True(shading.CreateReport(report));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
            string file = Path.Combine(_folder, "shading.csv");
            Assert.True(shading.Save(file, out string error), error);

            // Per month: 48 half hours from midnight, unobstructed percent; then the same as daylight 0/1.
            string[][] rows = File.ReadAllLines(file).Select(line => line.Split(',')).ToArray();
            // Splitting on plain commas means a decimal comma would have split 37.77 into two
            // fields. The Latitude row therefore shows that the numbers were written invariantly.
            Assert.Equal(new[] { "Latitude", "37.77" }, rows.First(r => r[0] == "Latitude"));
            Assert.Equal(new[] { "Longitude", "-122.42" }, rows.First(r => r[0] == "Longitude"));
            // Column 0 holds the month name and columns 1 to 48 the half hours from midnight, so
            // column 25 is half hour 24, which is 12:00.
            const int noon = 1 + 24;
            string[][] december = rows.Where(r => r[0] == "December").ToArray();
            string[][] june = rows.Where(r => r[0] == "June").ToArray();
            Assert.Equal(2, december.Length);
            // In December the noon sun is 0 percent unobstructed while it is daylight (1). June is
            // fully clear at noon, and at midnight it shows 0 percent and no daylight.
            Assert.Equal(new[] { "0", "1" }, december.Select(r => r[noon]));
            Assert.Equal(new[] { "100", "1" }, june.Select(r => r[noon]));
            Assert.Equal(new[] { "0", "0" }, june.Select(r => r[1]));
        }

        [Fact]
        public void ObstructionXmlHoldsTheTracedWall()
        {
            string file = Path.Combine(_folder, "obstructions.xml");
            new SolarObstructionReport(BuildReport(new DesignTask())).Save(file);

            XNamespace ns = "http://www.clean-power.com/schemas/SolarObstructions.xsd";
            // ToDictionary keys on azimuth, so each azimuth must appear once; a repeated azimuth
            // would throw.
            Dictionary<double, double> elevations = XDocument.Load(file).Root.Elements(ns + "SolarObstruction")
                .ToDictionary(e => (double)e.Element(ns + "AzimuthAngle"), e => (double)e.Element(ns + "ElevationAngle"));
            Assert.Equal(261, elevations.Count);
            // The traced azimuths -30 to 30 show up around 180 in the XML, so 180 and 160 fall on
            // the 35-degree wall, allowed 30 to 36. Azimuths 100 and 260 lie outside the wall at
            // 0.
            Assert.InRange(elevations[180], 30, 36);
            Assert.InRange(elevations[160], 30, 36);
            Assert.Equal(0, elevations[100]);
            Assert.Equal(0, elevations[260]);
        }

        [Fact]
        public void HealthCheckFlagsADesignWithoutASurvey()
        {
            RoofReport report = BuildReport(new DesignTask());
            RoofDesign garage = report.RoofDesigns[1];
            // With its survey still laid out, the garage validates to false. Removing "South wall"
            // from its layout points leaves it without a survey.
            Assert.False(garage.Validate(report));

            garage.SystemPictureLayout.LayoutDataPoints.Remove("South wall");

            // Validate now returns true, with exactly one Error entry naming the missing survey.
            Assert.True(garage.Validate(report));
            HealthEntry error = Assert.Single(garage.HealthEntries, e => e.HealthEntryType == HealthEntryType.Error);
            Assert.Equal("A design requires at least 1 survey.", error.Description);
        }

        [Fact]
        public void HealthCheckAsksACsiReportForFourSurveys()
        {
            RoofReport report = BuildReport(new DesignTask());
            // UseCSI raises the survey minimum; the design's single survey is below the four
            // required, so it gets an Error entry.
            report.UseCSI = true;
            RoofDesign design = report.RoofDesigns[0];

            Assert.True(design.Validate(report));
            Assert.Contains(design.HealthEntries, e => e.HealthEntryType == HealthEntryType.Error && e.Description == "A CSI Report requires at least 4 surveys.");
        }

        private static double Monthly(RoofDesign design, Guid column, Month month)
        {
            // The cast requires a double entry, so a month stored as ColumnSingleMonthDataString
            // throws InvalidCastException here.
            return ((ColumnSingleMonthDataDouble)design.GetAggregateColumnDataById(column).GetMonthData(month)).Value;
        }

        private static double Energy(ITrace survey, Month month, WindowedAccess windowedAccess)
        {
            // Energy is taken with no shade mitigation, so results compared across saves or
            // against unshaded energy share the same basis.
            return survey.ActualACEnergy(month, ShadeMitigationType.None, windowedAccess);
        }

        // As DesignPresenter.ExportAndDisplayReport: every design's columns are rebuilt, then the
        // report is written.
        private string Export(RoofReport report, ExportReportType type, string name)
        {
            foreach (RoofDesign design in report.RoofDesigns)
                ProductionNonTarget.BuildAggregateColumnsForNonTarget(design);
            string file = Path.Combine(_folder, name);
            Assert.True(new ReportWriter().ExportReport(report, type, file, out string error, out _), error);
            // The path is returned so callers can read back the written report.
            return file;
        }

        private static string PdfText(string pdf)
        {
            // With -layout, pdftotext keeps table columns on one line, so rows such as December
            // stay together. The trailing "-" sends the text to standard output.
            var start = new ProcessStartInfo("pdftotext", $"-layout \"{pdf}\" -")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (Process process = Process.Start(start))
            {
                // Standard output is read to the end before WaitForExit, so a full pipe cannot
                // stall the process.
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                // A nonzero exit code fails the test before any text is checked.
                Assert.Equal(0, process.ExitCode);
                return text;
            }
        }

        // The shared two-design report (Sites.TwoDesignReport) placing the survey "South wall": a
        // wall due south, 35 degrees high from azimuth -30 to 30, that hides the low winter sun at
        // midday and none of the summer sun.
        private static RoofReport BuildReport(DesignTask task)
        {
            // Range(-6, 13) yields -6 to 6, and times 5 that gives the 13 azimuths -30, -25, ...,
            // 30, each traced at elevation 35.
            return Sites.TwoDesignReport(task, "South wall",
                report => Sites.TraceSurvey(report, "South wall", Enumerable.Range(-6, 13).Select(i => 5 * i), 35));
        }
    }
}
