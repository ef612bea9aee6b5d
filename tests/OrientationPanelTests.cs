/*
 * Drives the main window's orientation page through its combo boxes and tilt spin box, then checks
 * the current design's tilt and its monthly and yearly energy. Each test opens a window on a saved
 * report, moves to the page with its button, sets a control and calls Settle before it reads any
 * result. Results are compared with a snapshot taken before the change, so each snapshot has to be
 * copied out first.
 */
using System.Linq;
using BradaVik;
using DevExpress.XtraEditors;
using RM.WinForm.Controls.StackNavigator;
using Xunit;

namespace SiteSurvey.Tests
{
    /// <summary>
    /// The tilt use and array type of the Solar Target Orientation panel.
    /// </summary>
    public partial class MainWindowTests
    {
        [Fact]
        public void TiltTypedWithTiltUseNormalIsKeptAndChangesTheEnergy()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                RoofDesign design = window.Presenter.CurrentDesign;
                window.Navigate<OrientationInputVertControl>("btnPlaneOrientation");
                ComboBoxEdit tiltUse = window.Find<ComboBoxEdit>("cboTiltUse");
                tiltUse.SelectedItem = "Latitude";
                window.Settle();
                // ToArray takes a copy of the values, so the later NotEqual compares against the
                // Latitude state and not against whatever MonthlyEnergy holds after the change.
                double[] atLatitude = design.MonthlyEnergy.ToArray();

                tiltUse.SelectedItem = "Normal";
                window.Find<SpinEdit>("spinTilt").Value = 60;
                window.Settle();

                // In Normal mode the typed 60 reaches both the design and the box. The last check
                // ties the window's energy for the current design index to the design's own
                // monthly values.
                Assert.Equal(60, design.AnalysisSettings.Tilt);
                Assert.Equal(60m, window.Find<SpinEdit>("spinTilt").Value);
                Assert.NotEqual(atLatitude, design.MonthlyEnergy);
                Assert.Equal(design.MonthlyEnergy, window.Energy(window.Presenter.CurrentDesignIndex));
            }
        }

        [Fact]
        public void SwitchingTiltUseToLatitudeShowsTheLatitudeAsTheTilt()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                window.Navigate<OrientationInputVertControl>("btnPlaneOrientation");
                window.Find<ComboBoxEdit>("cboTiltUse").SelectedItem = "Latitude";
                window.Settle();
                RoofDesign design = window.Presenter.CurrentDesign;
                double[] atLatitude = design.MonthlyEnergy.ToArray();

                // A tilt typed in latitude mode is not taken, for the design nor its energy.
                window.Find<SpinEdit>("spinTilt").Value = 60;
                window.Settle();

                // The design keeps the site latitude, 37.77. The box shows it to one decimal,
                // 37.8, and the 60 typed over it is ignored.
                Assert.Equal(37.77, design.AnalysisSettings.Tilt);
                Assert.Equal(37.8m, window.Find<SpinEdit>("spinTilt").Value);
                Assert.Equal(atLatitude, design.MonthlyEnergy);
            }
        }

        [Fact]
        public void OneAxisArrayGivesMoreYearlyEnergyThanAFixedOne()
        {
            using (Window window = Window.Open(SavedReport()))
            {
                RoofDesign design = window.Presenter.CurrentDesign;
                window.Navigate<OrientationInputVertControl>("btnPlaneOrientation");
                ComboBoxEdit arrayType = window.Find<ComboBoxEdit>("cboArrayType");
                arrayType.SelectedItem = "One Axis Tracking";
                window.Settle();
                double oneAxis = design.AnnualKWH;

                arrayType.SelectedItem = "Fixed Angle";
                window.Settle();

                // One-axis tracking must beat the fixed array by more than 10 percent. For
                // example, a fixed total of 1000 kWh means the one-axis total must be over 1100
                // kWh. The message gives both totals if the check fails.
                Assert.True(oneAxis > 1.1 * design.AnnualKWH, $"one-axis {oneAxis} kWh, fixed {design.AnnualKWH} kWh");
            }
        }
    }
}
