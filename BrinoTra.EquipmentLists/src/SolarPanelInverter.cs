/*
 * Holds an inverter record and converts it implicitly into InverterCharacteristics, mapping
 * PowerInWatts to Rating and WeightedEfficiency to DeRate and leaving Description out.
 * Manufacturer and Model stay publicly settable while the other values are fixed by the
 * constructor, and inverters sort by manufacturer then model without regard to case.
 */
using System;
using BrinoTra.Plugin.Types;

namespace BrinoTra.EquipmentLists
{
    public class SolarPanelInverter: IComparable<SolarPanelInverter>
    {
        public SolarPanelInverter(string manufacturer, string model, string description, double powerInWatts, double weightedEfficiency, bool hasMeter)
        {
            Manufacturer = manufacturer;
            Model = model;
            Description = description;
            PowerInWatts = powerInWatts;
            WeightedEfficiency = weightedEfficiency;
            HasMeter = hasMeter;
        }

        /// <summary>
        /// These two feed CompareTo, so changing them after an inverter sits in a sorted collection
        /// changes its ordering without the collection re-sorting.
        /// </summary>
        public string Manufacturer { get; set; }
        public string Model { get; set; }
        public string Description { get; private set; }
        public double PowerInWatts { get; private set; }
        public double WeightedEfficiency { get; private set; }
        public bool HasMeter { get; private set; }

        public static implicit operator InverterCharacteristics(SolarPanelInverter solarPanelInverter)
        {
            return new InverterCharacteristics
            {
                Manufacturer = solarPanelInverter.Manufacturer,
                Model = solarPanelInverter.Model,
                Rating = solarPanelInverter.PowerInWatts,
                DeRate = solarPanelInverter.WeightedEfficiency,
                HasMeter = solarPanelInverter.HasMeter
            };
        }

        public int CompareTo(SolarPanelInverter other)
        {
            // Same joined-string, case-folded ordinal comparison as for panels.
            return string.Compare(Manufacturer + Model, other.Manufacturer + other.Model, StringComparison.OrdinalIgnoreCase);
        }
    }
}
