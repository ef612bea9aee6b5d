using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace BrinoTra.Types.Resources
{
    [GeneratedCode("xsd", "2.0.50727.42")]
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(Namespace = "http://schemas.brinotra.com/templateReference/1.0")]
    public class HourlyDataType
    {
        private double azimuthTiltFactorField;
        private HalfHourDataType unobstructedPercentAtHourField;
        private HalfHourDataType unobstructedPercentAtHalfPastField;
        private double solarRadiationField;
        private double aCEnergyField;
        private double energyValueField;
        private double idealSolarRadiationField;
        private double idealACEnergyField;
        private double idealEnergyValueField;

        public double AzimuthTiltFactor
        {
            get => azimuthTiltFactorField;
            set => azimuthTiltFactorField = value;
        }

        public HalfHourDataType UnobstructedPercentAtHour
        {
            get => unobstructedPercentAtHourField;
            set => unobstructedPercentAtHourField = value;
        }

        public HalfHourDataType UnobstructedPercentAtHalfPast
        {
            get => unobstructedPercentAtHalfPastField;
            set => unobstructedPercentAtHalfPastField = value;
        }

        public double SolarRadiation
        {
            get => solarRadiationField;
            set => solarRadiationField = value;
        }

        public double ACEnergy
        {
            get => aCEnergyField;
            set => aCEnergyField = value;
        }

        public double EnergyValue
        {
            get => energyValueField;
            set => energyValueField = value;
        }

        public double IdealSolarRadiation
        {
            get => idealSolarRadiationField;
            set => idealSolarRadiationField = value;
        }

        public double IdealACEnergy
        {
            get => idealACEnergyField;
            set => idealACEnergyField = value;
        }

        public double IdealEnergyValue
        {
            get => idealEnergyValueField;
            set => idealEnergyValueField = value;
        }
    }
}
