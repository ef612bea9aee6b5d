/*
 * Pairs a group of column data with the annual kWh its production task yields, so groups can be
 * sorted by energy; a null annual value leaves zero.
 */
using System;
using System.Collections.Generic;
using BradaVik.Interfaces;
using BrinoTra.Types.Serialization;

namespace BradaVik {
	public class ColumnDataEnergyTotal : IComparable {
		public ColumnDataEnergyTotal(RoofDesign roofDesign, List<ColumnData> columnDatas) {
			ColumnDatas = columnDatas;

			IProductionTask productionTask = roofDesign.ProductionTask(columnDatas);
			if (productionTask.AnnualKWH != null) {
				AnnualKWH = (double)productionTask.AnnualKWH.Value;
			}
		}

		public List<ColumnData> ColumnDatas { get; private set; }

		double AnnualKWH { get; set; }

		public int CompareTo(object obj) {
			// Orders ascending by AnnualKWH; obj must be this type or the cast throws.
			ColumnDataEnergyTotal ec = (ColumnDataEnergyTotal)obj;
			return AnnualKWH.CompareTo(ec.AnnualKWH);
		}
	}
}
