using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;

namespace RM.NonPresenterForms.Options
{
	public partial class ColumnOptions : XtraUserControl, IOptionsControl
	{
		/// <summary>
		/// The calculations in list order; item i of the list box is the column _columns[i].
		/// </summary>
		private readonly List<BaseCalculation> _columns;

		/// <summary>
		/// Lists every registered report column, checked when it is among the selected columns.
		/// The month column is always printed and is not listed.
		/// </summary>
		public ColumnOptions()
		{
			InitializeComponent();

			List<string> selected = UserConfiguration.GetSingleton().DefaultMonthReportColumns ?? new List<string>();
			_columns = CalculationManager.Calculations;
			foreach (BaseCalculation column in _columns)
			{
				lstColumns.Items.Add(new CheckedListBoxItem
				{
					Description = column.Title,
					CheckState = selected.Contains(column.Id.ToString()) ? CheckState.Checked : CheckState.Unchecked
				});
			}
		}

		/// <summary>
		/// Stores the checked columns as the selection, with the month column first, and the
		/// unchecked ones as disabled, so a plug-in column the user turned off stays off.
		/// </summary>
		public OptionsSaveStatus Save()
		{
			var selected = new List<string>();
			var disabled = new List<string>();
			for (int i = 0; i < _columns.Count; i++)
			{
				if (lstColumns.Items[i].CheckState == CheckState.Checked)
					selected.Add(_columns[i].Id.ToString());
				else
					disabled.Add(_columns[i].Id.ToString());
			}

			UserConfiguration userConfig = UserConfiguration.GetSingleton();
			userConfig.DefaultMonthReportColumns = UserConfiguration.FixColumnSelections(selected);
			userConfig.DisabledMonthReportColumns = disabled;
			return OptionsSaveStatus.OK;
		}

		public BradaVik.RoofReport RoofReport { get; set; }
		public Options OptionForm { get; set; }
	}
}
