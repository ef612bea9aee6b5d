/*
 * Declares three read-side interfaces that carry a report's data. IProvideReportData holds
 * customer, location and settings, plus a dictionary of IProvideImageData keyed by string. Each
 * image exposes its pictures, month and azimuth data, and column data. IProvideDesignData points
 * back to a report and adds module, panel, loss and windowed-access settings. Each of the three
 * offers GetColumnDataString, which looks up a column's text by column id and month.
 */
using System;
using System.Collections.Generic;

namespace BrinoTra.Types.Interfaces {
    public interface IProvideDesignData {
        IProvideReportData Report { get; }

        Plugin.Types.ModuleType ModuleType { get; }

        List<Serialization.ColumnData> AggregateColumnData { get; }

        Serialization.AnalysisSettings AnalysisSettings { get; }

        Plugin.Types.PanelCharacteristics PanelCharacteristics { get; }

        Plugin.Types.DerateSettings DerateSettings { get; }

        Plugin.Types.SystemLosses SystemLosses { get; }

        string GetColumnDataString(Guid columnId, Plugin.Types.Month month);

        /// <summary>
        /// IdealUnshadedSolarRadiationCalculation reads this when building headers and adds a
        /// window line whenever it is not a full day.
        /// </summary>
        Plugin.Types.WindowedAccess WindowedAccess { get; }

        double CombinedInverterEfficiency { get; }

        Plugin.Types.ExactLocation Location { get; }
        List<Serialization.ColumnData> GetImageAndDesignColumnData(string key);
    }

}

namespace BrinoTra.Types.Interfaces {
    public interface IProvideImageData {
        string GetColumnDataString(Guid columnId, Plugin.Types.Month month);
        Serialization.DeciduousShadeAreas DeciduousShadeArea { get; }
        Serialization.ShadeDistanceInfo ShadeDistanceInfo { get; }
        string OriginalFileName { get; }
        Serialization.ImageInfo OriginalImage { get; }
        Serialization.ImageInfo CompositeImage { get; }
        Serialization.ImageInfo TracedImage { get; }
        Serialization.ImageInfo OriginalCompositeImage { get; }
        Serialization.ImageInfo OriginalTracedImage { get; }
        string Key { get; }
        List<Serialization.ColumnData> ImageAndDesignColumnData { get; }
        List<Serialization.AzimuthData> AzimuthDataCollection { get; }
        string Notes { get; }
        /// <summary>
        /// IdealUnshadedSolarRadiationCalculation indexes this list by casting a Month to int and
        /// reads each entry's HourData by hour from 0 to 23. The list is therefore expected to hold
        /// one entry per month in enum order.
        /// </summary>
        List<Serialization.MonthData> MonthDataCollection { get; }
        Serialization.RectilinearData RectilinearData { get; }
        Serialization.RectangleType ClippingRectangle { get; }
    }

}

namespace BrinoTra.Types.Interfaces {

    public interface IProvideReportData {
        Plugin.Types.ExtremeTemperatures ExtractExtremeTemperatures(IWeatherData iWeatherData);

        Plugin.Types.MeasurementUnits MeasurementUnits { get; }

        Serialization.CustomerInfo CustomerInfo { get; set; }

        string GetColumnDataString(Guid columnId, Plugin.Types.Month month);

        List<Serialization.ColumnData> AggregateColumnData { get; }

        Dictionary<string, IProvideImageData> Images { get; }

        Serialization.AngleEstimationScheme AngleEstimationScheme { get; }

        Serialization.TemplateInfo TemplateInfo { get; }

        Serialization.ReportType ReportType { get; }

        string Title { get; }

        DateTime ReportDate { get; }

        string InvariantDeclination { get; }

        Plugin.Types.ExactLocation Location { get; }

        string Notes { get; }

        /// <summary>
        /// Settable, unlike most members here; CustomerInfo, CustomerIdealAzimuth and IsDirty are
        /// the other settable ones.
        /// </summary>
        double CustomerIdealTiltAngle { get; set; }

        double CustomerIdealAzimuth { get; set; }


        Plugin.Types.DerateSettings DerateSettings { get; }

        Serialization.DeciduousShadeAreaInfo DeciduousShadeAreaInfo { get; }

        bool IsDirty { get; set; }

        Plugin.Types.GridFrequencyMask GridFrequency { get; }

        int AcOutputVoltage { get; }

        double ElectricCost { get; }
    }
}
