/*
 * Shows and saves the level compass connector color and line width held in the UserConfiguration
 * singleton. An empty stored color falls back to the default angle connector color.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Types;

namespace RM.NonPresenterForms.Options
{
	public partial class InterfaceOptions : XtraUserControl, IOptionsControl
	{
		public InterfaceOptions()
		{
			InitializeComponent();

			UserConfiguration userConfig = UserConfiguration.GetSingleton();
			colorEditConnectorColor.Color = userConfig.LevelCompassConnectorColor == Color.Empty
			                                	? BrinoTra.Controls.BaseReferencePointControl.DefaultAngleConnectorColor
			                                	: userConfig.LevelCompassConnectorColor;
			int width = userConfig.LevelCompassConnectorWidth;
			// Widths 1 to 5 map to combo indices 0 to 4; for example, 3 selects index 2. Any other
			// width selects index 0, which Save writes back as 1.
			if (width > 0 && width < 6)
				cmbWidth.SelectedIndex = width - 1;
			else
				cmbWidth.SelectedIndex = 0;
		}

		public OptionsSaveStatus Save()
		{
			UserConfiguration userConfig = UserConfiguration.GetSingleton();
			userConfig.LevelCompassConnectorColor = colorEditConnectorColor.Color;
			userConfig.LevelCompassConnectorWidth = cmbWidth.SelectedIndex + 1;

			return OptionsSaveStatus.OK;
		}

		public BradaVik.RoofReport RoofReport { get; set; }
		public Options OptionForm { get; set; }
	}
}
