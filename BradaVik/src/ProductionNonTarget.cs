using System;
using System.Collections.Generic;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.Serialization;

namespace BradaVik {
	public class ProductionNonTarget : ProductionTask {
		public ProductionNonTarget(CalculationThreadDataNonTarget calculationThreadData) {
			DoCalculation(calculationThreadData);
		}

		public ProductionNonTarget(List<ColumnData> columnDatas) : base(columnDatas) { }

        void DoCalculation(CalculationThreadDataNonTarget calculationThreadData) {
			// With no surveys the results are cleared instead of left from an earlier run.
			if (calculationThreadData.ActiveSurveys.Count == 0) {
				Logger.LogError("[ProductionNonTarget::DoCalculation] Cannot calculate without a survey");
				Clear();
				return;
			}

			// With zero modules nothing is added, and the cleared state is not applied.
			if (calculationThreadData.ModuleCount > 0) {
				List<Guid> columnsToCalculate = new List<Guid> {
					ACEnergyGuid,
					ActualShadedSolarRadiationCalculation.ColumnId,
					ActualUnshadedSolarRadiationCalculation.ColumnId
				};

				// aggregate across all surveys
				RoofDesign roofDesign = calculationThreadData.RoofDesign;
				IDictionary<string, RoofImage> activeSurveys = calculationThreadData.ActiveSurveys;
				List<ColumnData> columnDatas = AggregateColumns(new List<RoofImage>(), activeSurveys, roofDesign, columnsToCalculate);

				if (!Add(columnDatas)) {
					Logger.LogError("[ProductionNonTarget::DoCalculation] Invalid calculation columns.");
				}
			}
		}

		/// <summary>
		/// Build columns used for aggregation
		/// </summary>
		/// <param name="roofDesign">roof design</param>
		public static void BuildAggregateColumnsForNonTarget(RoofDesign roofDesign) {
			if (roofDesign.ActiveSurveys.Count > 0) {
				if (roofDesign.EquipmentCollNoTarget.ModuleCount > 0) {
					List<RoofImage> images = new List<RoofImage>();
					IDictionary<string, RoofImage> activeSurveys = roofDesign.ActiveSurveys;
					List<ColumnData> columnDatas = AggregateColumns(images, activeSurveys, roofDesign, null);
					roofDesign.AggregateColumnData = columnDatas;
				}
				roofDesign.UpdateAggregateRadiationSummaryLine2Effect();
			}
		}

		/// <summary>
		/// Aggregate the column data of all active surveys
		/// </summary>
		/// <param name="images">images</param>
		/// <param name="activeSurveys">active surveys to aggregate</param>
		/// <param name="roofDesign">roof design</param>
		/// <param name="columnsToCalculate">array of column GUIDs</param>
		/// <returns>aggregated total column data across all surveys</returns>
		static List<ColumnData> AggregateColumns(List<RoofImage> images, IDictionary<string, RoofImage> activeSurveys, RoofDesign roofDesign, List<Guid> columnsToCalculate) {
			// Resets stored aggregate and per-image results before rebuilding them from the
			// current surveys.
			roofDesign.AggregateColumnData = null;

			roofDesign.ImageAndDesignColumnData.Clear();
			foreach (KeyValuePair<string, RoofImage> surveyPair in activeSurveys) {
				RoofImage img = surveyPair.Value;

				// create specific column data from each existing image
				// that includes generic roof design settings (same for each image)
				img.ReanalyzeData(roofDesign, columnsToCalculate);
				// Add throws if two surveys share the same image key.
				roofDesign.ImageAndDesignColumnData.Add(img.Key, img.ImageAndDesignColumnData);

				images.Add(img);
			}

			List<ColumnData> colDatasNew = new List<ColumnData>();
			// Assumes at least one survey and that every image has the same columns in the same
			// order as the first; an empty set throws here.
			for (int i = 0; i < images[0].ImageAndDesignColumnData.Count; i++) {
				List<ColumnData> columnDatas = new List<ColumnData>();
				foreach (RoofImage img in images) {
					columnDatas.Add(img.ImageAndDesignColumnData[i]);
				}

				// The first image's column at each index picks the calculation used to combine
				// that column across all surveys. Each survey sees the whole array, so summed
				// columns are averaged.
				ColumnData newColumnData = CalculationManager.GetCalculationById(images[0].ImageAndDesignColumnData[i].ColumnId)
					.CombineColumnData(roofDesign.WindowedAccess, columnDatas.ToArray(), ColumnCombineType.OverrideSumWithAverage);

				colDatasNew.Add(newColumnData);
			}

			return colDatasNew;
		}
	}
}
