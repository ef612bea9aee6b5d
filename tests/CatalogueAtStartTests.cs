using System;
using System.IO;
using System.Linq;
using System.Threading;
using BrinoTra.EquipmentLists;
using DevExpress.XtraEditors;
using RM.WinForm.Controls.StackNavigator;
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

        [Fact]
        public void ACsiReportOffersTheInverterOfTheServicesLists()
        {
            using (new StandInFixture())
            using (Window window = Window.Open(wizard: w =>
            {
                TypeZipCode(w, "94102");
                Find<CheckEdit>(w, "cbUseCsi").Checked = true;
                Find<SimpleButton>(w, "btnNext").PerformClick();
                Find<ComboBoxEdit>(w, "cmbUtilityType").SelectedIndex = 1;
                Find<ComboBoxEdit>(w, "cmbCustomerType").SelectedIndex = 1;
                Finish(w);
            }))
            {
                Assert.True(SpinWait.SpinUntil(() => EquipmentLists.InverterManufacturers.Contains("Stand-in Inverters")
                    && EquipmentV2.InverterManufacturers.Contains("Stand-in Inverters"), TimeSpan.FromMinutes(1)));
                InverterButtonControl inverters = window.Navigate<InverterButtonControl>("btnInverters");
                window.Answering(() => Button(inverters, "Add Inverter...").PerformClick(), dialog =>
                {
                    Descendants(dialog).OfType<ListBoxControl>().Single().SelectedIndex = 0;
                    Button(dialog, "Ok").PerformClick();
                });

                Assert.Equal("Stand-in Inverters", Assert.Single(window.Presenter.CurrentDesign.AllInverters).Manufacturer);
            }
        }
    }
}
