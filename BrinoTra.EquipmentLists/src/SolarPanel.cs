/*
 * Holds a solar panel record whose values are fixed by the constructor, converts it implicitly
 * into a PanelCharacteristics with Description left out, and orders panels by manufacturer then
 * model without regard to case.
 */
using System;
using BrinoTra.Plugin.Types;

namespace BrinoTra.EquipmentLists
{
    public class SolarPanel: IComparable<SolarPanel>
    {
        public SolarPanel(string manufacturer, string model, string description, double stcRating, double area)
        {
            Manufacturer = manufacturer;
            Model = model;
            Description = description;
            STCRating = stcRating;
            Area = area;
        }

        public string Manufacturer { get; private set; }
        public string Model { get; private set; }
        public string Description { get; private set; }
        public double STCRating { get; private set; }
        public double Area { get; private set; }

        public static implicit operator PanelCharacteristics(SolarPanel solarPanel)
        {
            return new PanelCharacteristics
            {
                Manufacturer = solarPanel.Manufacturer,
                Model = solarPanel.Model,
                STCRating = solarPanel.STCRating,
                AreaSquareMeters = solarPanel.Area
            };
        }

        public int CompareTo(SolarPanel other)
        {
            // Manufacturer and Model are joined into one string before comparing, so the ordering
            // follows the combined text; OrdinalIgnoreCase compares character codes after case
            // folding rather than culture rules.
            return string.Compare(Manufacturer + Model, other.Manufacturer + other.Model, StringComparison.OrdinalIgnoreCase);
        }
    }
}
