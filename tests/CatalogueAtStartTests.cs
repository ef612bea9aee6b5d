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
            using (var standIn = new StandInFixture())
            using (Window.Open())
            {
                Assert.True(SpinWait.SpinUntil(() => EquipmentLists.GetPanelModel("Stand-in Solar", "SI-320M60")?.STCRating == 320
                    && EquipmentV2.ModuleManufacturers.Contains("Stand-in Solar")
                    && EquipmentV2.InverterManufacturers.Contains("Stand-in Inverters"), TimeSpan.FromMinutes(1)));
                Assert.True(File.Exists(Path.Combine(standIn.EquipmentFolder, "EquipmentLists.xml")));
                Assert.True(File.Exists(EquipmentV2.EquipmentFullPath));
            }
        }
    }
}
