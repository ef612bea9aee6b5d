using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlRoot("TraceReport", Namespace = "http://schemas.brinotra.com/templateReference/1.0", IsNullable = false)]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    [DebuggerStepThrough]
    [Serializable]
    [DesignerCategory("code")]
    public class TraceReportType
    {
        private string versionField;
        private double imageRotationAngleRadiansField;
        private RectangleType clippingRectangleField;
        private string originalFileNameField;
        private AnalysisSettingsType analysisSettingsField;
        private LocationInputType locationInputField;
        private bool locationInputFieldSpecified;
        private string titleField;
        private TemplateInfoType templateInfoField;
        private SiteDataType siteDataField;
        private string declinationField;
        private DateTime reportDateField;
        private string notesField;
        private MonthDataType[] monthDataCollectionField;
        private AzimuthDataType[] azimuthDataCollectionField;
        private AngleEstimationSchemeType angleEstimationSchemeField;
        private ImageInfoType originalImageField;
        private ImageInfoType compositeImageField;
        private ImageInfoType angleAnalysisImageField;
        private ImageInfoType tracedImageField;
        private UserDataPointsType userDataPointsField;

        public string Version
        {
            get => versionField;
            set => versionField = value;
        }

        public double ImageRotationAngleRadians
        {
            get => imageRotationAngleRadiansField;
            set => imageRotationAngleRadiansField = value;
        }

        public RectangleType ClippingRectangle
        {
            get => clippingRectangleField;
            set => clippingRectangleField = value;
        }

        public string OriginalFileName
        {
            get => originalFileNameField;
            set => originalFileNameField = value;
        }

        public AnalysisSettingsType AnalysisSettings
        {
            get => analysisSettingsField;
            set => analysisSettingsField = value;
        }

        public LocationInputType LocationInput
        {
            get => locationInputField;
            set => locationInputField = value;
        }

        [XmlIgnore]
        public bool LocationInputSpecified
        {
            get => locationInputFieldSpecified;
            set => locationInputFieldSpecified = value;
        }

        public string Title
        {
            get => titleField;
            set => titleField = value;
        }

        public TemplateInfoType TemplateInfo
        {
            get => templateInfoField;
            set => templateInfoField = value;
        }

        public SiteDataType SiteData
        {
            get => siteDataField;
            set => siteDataField = value;
        }

        public string Declination
        {
            get => declinationField;
            set => declinationField = value;
        }

        public DateTime ReportDate
        {
            get => reportDateField;
            set => reportDateField = value;
        }

        public string Notes
        {
            get => notesField;
            set => notesField = value;
        }

        [XmlArrayItem("MonthData", IsNullable = false)]
        public MonthDataType[] MonthDataCollection
        {
            get => monthDataCollectionField;
            set => monthDataCollectionField = value;
        }

        [XmlArrayItem("AzimuthData", IsNullable = false)]
        public AzimuthDataType[] AzimuthDataCollection
        {
            get => azimuthDataCollectionField;
            set => azimuthDataCollectionField = value;
        }

        public AngleEstimationSchemeType AngleEstimationScheme
        {
            get => angleEstimationSchemeField;
            set => angleEstimationSchemeField = value;
        }

        public ImageInfoType OriginalImage
        {
            get => originalImageField;
            set => originalImageField = value;
        }

        public ImageInfoType CompositeImage
        {
            get => compositeImageField;
            set => compositeImageField = value;
        }

        public ImageInfoType AngleAnalysisImage
        {
            get => angleAnalysisImageField;
            set => angleAnalysisImageField = value;
        }

        public ImageInfoType TracedImage
        {
            get => tracedImageField;
            set => tracedImageField = value;
        }

        public UserDataPointsType UserDataPoints
        {
            get => userDataPointsField;
            set => userDataPointsField = value;
        }
    }
}
