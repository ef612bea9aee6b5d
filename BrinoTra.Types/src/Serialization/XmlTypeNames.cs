/*
 * Gathers the XML namespace and type names as compile-time constants, so serialization attributes
 * such as XmlType can take them as arguments.
 */
namespace BrinoTra.Types.Serialization
{
    /// <summary>
    /// The XML schema namespace and type names of the serialized template and report types.
    /// </summary>
    public static class XmlTypeNames
    {
        /// <summary>
        /// Taken from the plugin's constant so both assemblies write the same namespace; that
        /// constant must itself be a const for this line to compile.
        /// </summary>
        public const string SchemaUrl = BrinoTra.Plugin.Types.SerializationConstants.TemplateReferenceNamespace;
        /// <summary>
        /// Each string below equals its member name. XmlSerializer matches types by these strings,
        /// so renaming one means saved XML written with the old name no longer maps to that type.
        /// </summary>
        public const string AnalysisSettingsType = "AnalysisSettingsType";
        public const string AngleEstimatorDataPointType = "AngleEstimatorDataPointType";
        public const string AngleEstimatorTemplateReferenceType = "AngleEstimatorTemplateReferenceType";
        public const string AzimuthDataType = "AzimuthDataType";
        public const string BaseTemplateReferenceType = "BaseTemplateReferenceType";
        public const string ColumnDataType = "ColumnDataType";
        public const string ColumnSingleMonthData = "ColumnSingleMonthData";
        public const string ColumnSingleMonthDataDoubleType = "ColumnSingleMonthDataDoubleType";
        public const string ColumnSingleMonthDataStringType = "ColumnSingleMonthDataStringType";
        public const string CompanyType = "CompanyType";
        public const string DeciduousShadeAreas = "DeciduousShadeAreas";
        public const string HalfHourPercentageType = "HalfHourPercentageType";
        public const string HourDataType = "HourDataType";
        public const string MonthDataType = "MonthDataType";
        public const string PolarCoordinates = "PolarCoordinates";
        public const string SampleHourType = "SampleHourType";
    }
}
