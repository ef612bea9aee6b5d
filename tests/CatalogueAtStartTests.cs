using System;
using System.IO;
using System.Linq;
using System.Threading;
using BrinoTra.EquipmentLists;
using Xunit;

namespace SiteSurvey.Tests
{
    public partial class MainWindowTests
    {
        [Fact]
        public void ANewUsersDataFolderGetsBothCataloguesFromTheServiceAtStart()
        {
            string listsPath = EquipmentLists.EquipmentPath;
            string v2Path = EquipmentV2.EquipmentPath;
            EquipmentLists.EquipmentPath = _folder;
            EquipmentV2.EquipmentPath = _folder;
            try
            {
                using (new StandInFixture())
                using (Window.Open())
                {
                    Assert.True(SpinWait.SpinUntil(() => EquipmentLists.InverterManufacturers.Contains("Stand-in Inverters")
                        && EquipmentV2.ModuleManufacturers.Contains("Stand-in Solar"), TimeSpan.FromMinutes(1)));
                    Assert.True(File.Exists(Path.Combine(_folder, "EquipmentLists.xml")));
                    Assert.True(File.Exists(Path.Combine(_folder, "EquipmentV2.dat")));
                }
            }
            finally
            {
                EquipmentLists.EquipmentPath = listsPath;
                EquipmentLists.Initialize();
                EquipmentV2.EquipmentPath = v2Path;
                EquipmentV2.InitializeAll();
            }
        }
    }
}
