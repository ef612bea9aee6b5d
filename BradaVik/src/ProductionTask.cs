using System;
using System.Collections.Generic;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;




namespace BradaVik
{
	public abstract class ProductionTask : Interfaces.IProductionTask
	{
		/// <summary>
		/// Identifies the AC energy column, the only column that Add sums into the kWh totals.
		/// </summary>
		protected static readonly Guid ACEnergyGuid = new Guid("{162c21c8-a648-40cf-a301-4c05c600c885}");


		#region Fields
		/// <summary>
		/// The annual kWh value calculated from the settings. This value is only valid
		/// after calling DoCalculation() for this object.
		/// </summary>
		private double? _annualKwh;

		/// <summary>
		/// Monthly kWh values calculated from the settings. This value is only valid after
		/// calling DoCalculation() for this object, and may be null if the calculation is
		/// not done on a monthly basis.
		/// </summary>
		private double[] _monthlyKwh;
		#endregion Fields


		#region Constructors
		protected ProductionTask()
		{

		}

		protected ProductionTask(List<ColumnData> columnDatas)
		{
			// A column list without the AC energy column, or one that leaves no annual value,
			// produces an empty result instead of a partial one.
			if (!((Add(columnDatas)) && (AnnualKWH.HasValue)))
			{
				Clear();
			}
		}
		#endregion Constructors

		protected void Clear()
		{
			_annualKwh = null;
			_monthlyKwh = null;
		}

		protected bool Add(List<ColumnData> columnDatas)
		{
			bool valid = false;
			// Every AC energy column in the list is summed, so duplicate columns are counted more
			// than once.
			foreach (ColumnData column in columnDatas)
			{
				if (column.ColumnId.Equals(ACEnergyGuid))
				{
					valid = true;
					if (_annualKwh == null)
					{
						_annualKwh = 0.0;
					}
					if (_monthlyKwh == null)
					{
						_monthlyKwh = new double[GeneralHelpers.MonthsInYear];
					}

					double? tempAnnual = GetAnnualKWH(column);
					if (tempAnnual != null)
					{
						// A missing summary adds nothing, yet the annual total still becomes 0.0
						// rather than null.
						_annualKwh += tempAnnual;
					}

					// Monthly values are only added for PositiveFloat columns; for any other type
					// the monthly array stays at zero.
					if (column.DataType == ColumnValueDataType.DoubleValue)
					{
						for (int month = 0; month < GeneralHelpers.MonthsInYear; ++month)
						{
							ColumnSingleMonthDataDouble temp = (ColumnSingleMonthDataDouble)column.Data[month];
							_monthlyKwh[month] = _monthlyKwh[month] + temp.Value;
						}
					}
				}
			}
			return valid;
		}

		private static double? GetAnnualKWH(ColumnData column)
		{
			double? result;
			try
			{
				// Any exception while reading the summary, such as an empty nullable, is treated
				// as no value.
				result = column.SummaryLine1.Value;
			}
			catch (Exception)
			{
				result = null;
			}
			return result;
		}

		#region Interface Methods and Properties
		public double? AnnualKWH
		{
			get
			{
				return _annualKwh;
			}
		}

		public double? MonthlyKWH(Month month)
		{
			// Month values are used directly as array indexes, so January must map to 0.
			if ((_monthlyKwh != null) && (month >= Month.January) && (month <= Month.December))
			{
				return _monthlyKwh[(int)month];
			}
			return null;
		}
		#endregion Interface Methods and Properties
	}
}
