/*
 * Checks the equipment lookups in two ways. Misspelt manufacturer and model names are matched to
 * stored entries, and an unknown name gives no match. A custom module is saved, saved again with a
 * changed rating, read back and deleted.
 */
using System.Linq;
using BrinoTra.EquipmentLists;
using BrinoTra.Plugin.Types;
using Xunit;

namespace SiteSurvey.Tests
{
    public class EquipmentTests
    {
        [Fact]
        public void ModuleAndInverterAreFoundByAMisspeltName()
        {
            // The lists are initialized before any match is made. Each match returns a tuple with
            // the stored manufacturer first and the stored model second.
            EquipmentLists.Initialize();

            var panel = EquipmentLists.MatchPanel("Halverson Solar", "HS-315M6");
            Assert.Equal("Halvorsen Solar", panel.Item1);
            Assert.Equal("HS-315M60", panel.Item2);
            var inverter = EquipmentLists.MatchInverter("Meridian Inverter", "MIC5000US");
            Assert.Equal("Meridian Inverter Co.", inverter.Item1);
            Assert.Equal("MIC-5000-US", inverter.Item2);
            // An unmatched manufacturer gives a null first item rather than an exception.
            Assert.Null(EquipmentLists.MatchPanel("Nobody Makes This", "XYZ").Item1);
        }

        [Fact]
        public void CustomModuleIsSavedAndReadBack()
        {
            var module = new PanelCharacteristics
            {
                Manufacturer = "Test Maker",
                Model = "TM-100",
                STCRating = 100,
                Voc = 22.5,
                Isc = 6,
                MPPVoltage = 18,
                MPPCurrent = 5.5,
            };
            EquipmentV2Custom.InsertOrUpdateModule(module);
            module.STCRating = 110;
            // The second save has the same manufacturer and model, so it updates the entry. The
            // 110 rating read back and the single module in the list both confirm that.
            EquipmentV2Custom.InsertOrUpdateModule(module);

            Assert.Contains("Test Maker", EquipmentV2Custom.ModuleManufacturers);
            var read = EquipmentV2Custom.GetModuleModel("Test Maker", "TM-100");
            Assert.Equal(110, read.STCRating, 3);
            Assert.Equal(22.5, read.Voc, 3);
            Assert.Single(EquipmentV2Custom.GetModules("Test Maker"));

            // After deletion, GetModuleModel returns null, and the custom store no longer holds
            // the test module.
            EquipmentV2Custom.DeleteModule("Test Maker", "TM-100");
            Assert.Null(EquipmentV2Custom.GetModuleModel("Test Maker", "TM-100"));
        }
    }
}
