using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [GeneratedCode("xsd", "2.0.50727.42")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class AnalysisSettingsType
    {
        private WeatherStationType weatherStationField;
        private bool weatherStationOverriddenField;
        private double distanceFromSiteField;
        private double dCRateField;
        private double derateFactorField;
        private double costField;
        private TiltModeType tiltModeField;
        private double tiltAngleField;
        private double azimuthField;

        public WeatherStationType WeatherStation
        {
            get => weatherStationField;
            set => weatherStationField = value;
        }

        public bool WeatherStationOverridden
        {
            get => weatherStationOverriddenField;
            set => weatherStationOverriddenField = value;
        }

        public double DistanceFromSite
        {
            get => distanceFromSiteField;
            set => distanceFromSiteField = value;
        }

        public double DCRate
        {
            get => dCRateField;
            set => dCRateField = value;
        }

        public double DerateFactor
        {
            get => derateFactorField;
            set => derateFactorField = value;
        }

        public double Cost
        {
            get => costField;
            set => costField = value;
        }

        public TiltModeType TiltMode
        {
            get => tiltModeField;
            set => tiltModeField = value;
        }

        public double TiltAngle
        {
            get => tiltAngleField;
            set => tiltAngleField = value;
        }

        public double Azimuth
        {
            get => azimuthField;
            set => azimuthField = value;
        }
    }
}
