using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;




namespace BradaVik
{
	/// <summary>
	/// Production estimate for a roof design built from survey measurements interpolated to each
	/// module and summed per inverter string into annual and monthly AC energy.
	/// </summary>
	public class ProductionTarget : ProductionTask
	{
		#region Constructors
		/// <summary>
		/// Construct a ProductionTarget object using the CalculationThreadData provided.
		/// If the CalculationThreadData has changed since this ProductionTarget object was
		/// created, this is the only way to change its values.
		/// </summary>
		/// <param name="calculationThreadData">The data used to calculate the values for
		/// this object.</param>
		public ProductionTarget(CalculationThreadDataTarget calculationThreadData)
		{
			DoCalculation(calculationThreadData);
		}

		public ProductionTarget(List<ColumnData> columnDatas) : base(columnDatas)
		{
		}

		#endregion Constructors


		private void DoCalculation(CalculationThreadDataTarget calculationThreadData)
		{
			// With no active survey there is nothing to interpolate from, so the totals are
			// cleared and both AnnualKWH and MonthlyKWH return null.
			if (calculationThreadData.ActiveSurveys.Count == 0)
			{
				Logger.LogError("[ProductionTarget::DoCalculation] Cannot calculate without a survey");
				Clear();
				return;
			}

			BrinoTra.Plugin.Types.PanelLocation[] solarModules = calculationThreadData.SolarModules;
			if (solarModules == null || solarModules.Length == 0)
			{
				// Returning here without Clear leaves the totals as they are, so AnnualKWH stays
				// null when no module is present.
				return;
			}

			int moduleCount = solarModules.Length;

			// Do the calculation only for the solar radiation column data
			List<Guid> columnList = new List<Guid>
			{
				ACEnergyGuid,
				ActualShadedSolarRadiationCalculation.ColumnId,
				ActualUnshadedSolarRadiationCalculation.ColumnId
			};

			foreach (KeyValuePair<string, RoofImage> kvp in calculationThreadData.ActiveSurveys)
			{
				// Only the AC energy and shaded and unshaded radiation columns are recomputed,
				// which keeps this pass cheaper than a full reanalysis of every column.
				kvp.Value.ReanalyzeData(calculationThreadData.RoofDesign, columnList);
			}
			foreach(AdjustedSurveyData asd in calculationThreadData.AutoAdjustedSurveys)
			{
				// Auto-adjusted surveys take part in the interpolation too, so their images must
				// be refreshed alongside the active ones.
				asd.RoofImage.ReanalyzeData(calculationThreadData.RoofDesign, columnList);
			}

			Dictionary<Guid, List<ColumnDataEnergyTotal>> inverterStringModuleData = new Dictionary<Guid, List<ColumnDataEnergyTotal>>();
			for (int idx = 0; idx < moduleCount; ++idx)
			{
				if (moduleCount != calculationThreadData.SolarModules.Length)
				{
					Logger.LogError("[ProductionTarget::DoCalculation] Module count mismatch in loop");
                }
				PanelLocation pl = calculationThreadData.SolarModules[idx];
				PointF center = GeneralHelpers.GetCenterOfRectangle(pl.Panel);
				List<ColumnData> columnDatas = InterpolateColumnDatas(center, calculationThreadData);

                //----------------
                //Aggregate Totals
                //----------------
                RoofDesign roofDesign = calculationThreadData.RoofDesign;
				Guid inverterStringId = roofDesign.EquipmentCollection.GetModule(pl.PanelGuid).InverterStringGuid;
				ColumnDataEnergyTotal totals = new ColumnDataEnergyTotal(roofDesign, columnDatas);
				if (inverterStringModuleData.ContainsKey(inverterStringId))
				{
					List<ColumnDataEnergyTotal> existing = inverterStringModuleData[inverterStringId];
					existing.Add(totals);
					// The list is sorted after every insert, so totals[0] is always the smallest
					// element by the ColumnDataEnergyTotal ordering once all modules are added.
					existing.Sort();
				}
				else
				{
					List<ColumnDataEnergyTotal> newList = new List<ColumnDataEnergyTotal>
					{
						totals
					};
					inverterStringModuleData.Add(inverterStringId, newList);
				}
			}

			bool usePVOptimizer = calculationThreadData.RoofDesign.EquipmentCollection.UsePVOptimizer;

			foreach (KeyValuePair<Guid, List<ColumnDataEnergyTotal>> kvp in inverterStringModuleData)
			{
				List<ColumnDataEnergyTotal> totals = kvp.Value;
				int totalCount = totals.Count;
				if (totalCount > 0)
				{
					List<ColumnData> columnData = null;
					// Without optimizers every module in a string is counted with the values of
					// totals[0], the first element after sorting. With a string of 3 modules whose
					// totals sort as 90, 100 and 110, the string adds 3 x 90. With optimizers each
					// module adds its own values, giving 300.
					if (!usePVOptimizer)
					{
						columnData = totals[0].ColumnDatas;
					}
					for (int idx = 0; idx < totalCount; ++idx)
					{
						if (usePVOptimizer)
						{
							columnData = totals[idx].ColumnDatas;
						}
						// Add returns false when the column list has no AC energy column. One such
						// string clears every total gathered so far, so a partial sum is never
						// reported.
						if (Add(columnData) == false)
						{
							Logger.LogMessage("[ProductionTarget::DoCalculation] Result from ProductionTask.Add: <invalid column>");
							if ((columnData != null) && (columnData.Count > 0))
							{
								foreach (ColumnData column in columnData)
								{
									Logger.LogMessage(" Column Data: {0}, {1}", column.Name, column.ColumnId);
								}
							}
							else
							{
								Logger.LogMessage("  No Column data was available in the image");
							}
							Clear();
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// This function is called from UI thread. For the Large PV, we need to update the
		/// aggregate roof design column data so that Aprod 1, 2, 3 calcs can use this data.
		/// </summary>
		public static void BuildAggregateColumnsForTarget(RoofDesign roofDesign)
		{
			// Stale aggregate data is dropped first, so a design with no active survey ends up
			// with no aggregate columns rather than old ones.
			roofDesign.AggregateColumnData = null;
			roofDesign.ImageAndDesignColumnData.Clear();
			if (roofDesign.ActiveSurveys.Count > 0)
			{
				EquipmentCollection equipmentCollection = roofDesign.EquipmentCollection;
				Dictionary<Guid, List<ColumnData>> columnDataPerlLocations = new Dictionary<Guid, List<ColumnData>>();
				if ((equipmentCollection.PanelCollection != null) && (equipmentCollection.PanelCollection.Count > 0))
				{
					// Regenerate the data for all image files that are part of the current job
					foreach (KeyValuePair<string, RoofImage> kvp in roofDesign.ActiveSurveys)
					{
						RoofImage image = kvp.Value;
						// A null column list means every column is reanalyzed, unlike the cheaper
						// pass in DoCalculation.
						image.ReanalyzeData(roofDesign, null);

						// Throws if two images share a Key, because Dictionary.Add rejects
						// duplicates and the dictionary was just cleared.
						roofDesign.ImageAndDesignColumnData.Add(image.Key, image.ImageAndDesignColumnData);
					}
					foreach (AdjustedSurveyData asd in roofDesign.AutoAdjustedSurveys)
					{
						asd.RoofImage.ReanalyzeData(roofDesign, null);
					}
					
					IDictionary<string, RoofImage> activeSurveys = roofDesign.ActiveSurveys;
                    IDictionary<string, PointF> surveyLocations = roofDesign.SolarTargetSaveData.SurveyLocations;
                    AdjustedSurveyData[] autoAdjustedSurveys = roofDesign.AutoAdjustedSurveys;

                    Dictionary<string, PointF> allSurveyLocations;
                    Dictionary<string, RoofImage> allSurveys;
                    PopulateSurveyAndLocationDicts(surveyLocations, activeSurveys, autoAdjustedSurveys, out allSurveyLocations, out allSurveys);

                    int panelCount = roofDesign.SolarTargetSaveData.PanelLocations.Count;
					Dictionary<Guid, List<ColumnDataEnergyTotal>> inverterStringPanelData = new Dictionary<Guid, List<ColumnDataEnergyTotal>>();
					// Do the interpolation with all data for each panel to get an accurate interpolation value
					for (int panelIdx = 0; panelIdx < panelCount; ++panelIdx)
					{
						PanelLocation pl = roofDesign.SolarTargetSaveData.PanelLocations[panelIdx];

                        //----------------
                        //Interpolation
                        //----------------
                        Guid inverterStringId = roofDesign.EquipmentCollection.GetModule(pl.PanelGuid).InverterStringGuid;

						List<ColumnData> panelColumnDatas = InterpolateColumnDatas(GeneralHelpers.GetCenterOfRectangle(pl.Panel), allSurveyLocations, allSurveys);

                        //----------------
                        //Aggregate Totals
                        //----------------
                        ColumnDataEnergyTotal totals = new ColumnDataEnergyTotal(roofDesign, panelColumnDatas);
						if (inverterStringPanelData.ContainsKey(inverterStringId))
						{
							List<ColumnDataEnergyTotal> existing = inverterStringPanelData[inverterStringId];
							existing.Add(totals);
							// Sorting keeps totals[0] the smallest element, which is the value the
							// non-optimizer branch below counts for every panel in the string.
							existing.Sort();
						}
						else
						{
							List<ColumnDataEnergyTotal> newList = new List<ColumnDataEnergyTotal>
							{
								totals
							};
							inverterStringPanelData.Add(inverterStringId, newList);
						}
					}

					bool usePVOptimizer = roofDesign.EquipmentCollection.UsePVOptimizer;

					foreach (KeyValuePair<Guid, List<ColumnDataEnergyTotal>> kvp in inverterStringPanelData)
					{
						List<ColumnDataEnergyTotal> totals = kvp.Value;
						int totalCount = totals.Count;
						if (totalCount > 0)
						{
							List<ColumnData> columnData = null;
							// This follows the same rule as DoCalculation: without optimizers,
							// every panel in a string repeats the values of the first sorted
							// element.
							if (!usePVOptimizer)
							{
								columnData = totals[0].ColumnDatas;
							}
							for (int idx = 0; idx < totalCount; ++idx)
							{
								if (usePVOptimizer)
								{
									columnData = totals[idx].ColumnDatas;
								}

								// Add the interpolated power values to the aggregate column data. Because this method is called
								// from UI thread, it would delay the UI update if I use #Add(...) method to update the Aproduction
								// column data. So I'll do the Aprod column following this "build" method.
								foreach (ColumnData column in columnData)
								{
									// Columns are grouped by ColumnId across all panels, so each
									// group can be merged into a single aggregate column.
									if (columnDataPerlLocations.ContainsKey(column.ColumnId))
									{
										columnDataPerlLocations[column.ColumnId].Add(column);
									}
									else
									{
										List<ColumnData> list = new List<ColumnData>();
										list.Add(column);
										columnDataPerlLocations.Add(column.ColumnId, list);
									}
								}
							}
						}
					}
				}

				// Adding all column data for each location to the roof design
				foreach (KeyValuePair<Guid, List<ColumnData>> columnKvp in columnDataPerlLocations)
				{
					// Runs outside the PanelCollection check, so an empty panel collection still
					// combines nothing and the summary line update below still happens.
					roofDesign.CombineAggregateColumnData(columnKvp.Value);
				}

				roofDesign.UpdateAggregateRadiationSummaryLine2Effect();
			}
		}

		/// <summary>
		/// Interpolate the ColumnData values for the given moduleCenter point
		/// </summary>
		/// <param name="moduleCenter">The point to interpolate Column values at</param>
		/// <param name="calculationThreadData">The data needed for interpolating</param>
		private static List<ColumnData> InterpolateColumnDatas(PointF moduleCenter, CalculationThreadDataTarget calculationThreadData)
		{
			IDictionary<string, RoofImage> activeSurveys = calculationThreadData.ActiveSurveys;
			IDictionary<string, PointF> surveyLocations = calculationThreadData.SurveyLocations;
            AdjustedSurveyData[] autoAdjustedSurveys = calculationThreadData.AutoAdjustedSurveys;

            Dictionary<string, PointF> allSurveyLocations;
            Dictionary<string, RoofImage> allSurveys;
            PopulateSurveyAndLocationDicts(surveyLocations, activeSurveys, autoAdjustedSurveys, out allSurveyLocations, out allSurveys);

            // The merged dictionaries are rebuilt on every call, that is once per module in
            // DoCalculation.
            return InterpolateColumnDatas(moduleCenter, allSurveyLocations, allSurveys);            
		}

        /// <summary>
        /// Builds two dictionaries that share the same keys: survey locations that also have an
        /// active image, followed by auto-adjusted surveys under generated keys. Location entries
        /// with no active image are dropped.
        /// </summary>
        private static void PopulateSurveyAndLocationDicts(IEnumerable<KeyValuePair<string, PointF>> surveyLocations, 
            IDictionary<string, RoofImage> activeSurveys, IEnumerable<AdjustedSurveyData> autoAdjustedSurveys, 
            out Dictionary<string, PointF> allSurveyLocations, out Dictionary<string, RoofImage> allSurveys)
        {
            allSurveyLocations = new Dictionary<string, PointF>();
            allSurveys = new Dictionary<string, RoofImage>();

            // Select only the survey locations and roof images that are part of the calculation
            foreach(KeyValuePair<string, PointF> kvp in surveyLocations)
            {
                string key = kvp.Key;
                if (activeSurveys.ContainsKey(key))
                {
                    allSurveyLocations.Add(key, kvp.Value);
                    allSurveys.Add(key, activeSurveys[key]);
                }
            }

            // The index is shared across all auto-adjusted surveys, so generated keys keep
            // counting up and do not restart at 1 for each one.
            int index = 1;
            foreach (AdjustedSurveyData asd in autoAdjustedSurveys)
            {
                string key = MakeUniqueKey(asd.BaseName, allSurveyLocations, ref index);
                allSurveyLocations.Add(key, asd.Location);
                allSurveys.Add(key, asd.RoofImage);
            }
        }

        private static string MakeUniqueKey(string baseName, IDictionary<string, PointF> surveyLocations, ref int index)
        {
            string result;
            do
            {
                // For base name "A" with "A1" already taken, this tries "A1" and then returns
                // "A2"; index is left at 3.
                result = string.Format("{0}{1}", baseName, index++);
            }
            while (surveyLocations.ContainsKey(result));
            return result;
        }

		/// <summary>
		/// Interpolate the ColumnData values for the given moduleCenter point
		/// </summary>
		/// <param name="moduleCenter">The point to interpolate Column values at</param>
		/// <param name="surveyLocations">Locations of surveys, where keys match those of activeSurveys</param>
		/// <param name="activeSurveys">All surveys with data</param>
		private static List<ColumnData> InterpolateColumnDatas(PointF moduleCenter, IDictionary<string, PointF> surveyLocations, IDictionary<string, RoofImage> activeSurveys)
		{
            // Assuming all surveys have the same number of columns and column types.
			List<ColumnData> columnData = null;
			// Only the first location's image supplies the column layout. An empty dictionary
			// leaves columnData null and the result empty.
			foreach (KeyValuePair<string, PointF> kvp in surveyLocations)
			{
				columnData = activeSurveys[kvp.Key].ImageAndDesignColumnData;
				break;
			}
			
			List<ColumnData> result = new List<ColumnData>();
			if (columnData != null)
			{
				foreach (ColumnData columnDataToUpdate in columnData)
				{
					// Create a copy of the column to do our calculation on so we don't modify
					// the original column.
					ColumnData column = (ColumnData)columnDataToUpdate.Clone();

					// Only interpolate numeric data
					if (column.DataType != ColumnValueDataType.StringValue)
					{
						// Skip the string and summary values. We just interpolate raw monthly numerator and
						// denominator values and calculate a new string and summary each time
						BaseCalculation calculation = CalculationManager.GetCalculationById(column.ColumnId);

						List<ColumnData> columnDatas = new List<ColumnData>();
						List<string> keys = new List<string>();
						// Every survey is read in the dictionary's enumeration order, and the keys
						// list keeps each survey index paired with its location.
						foreach (KeyValuePair<string, RoofImage> kvp in activeSurveys)
						{
							ColumnData data = kvp.Value.GetColumnDataById(column.ColumnId);
							columnDatas.Add(data);
							keys.Add(kvp.Key);
						}

						for (int month = 0; month < GeneralHelpers.MonthsInYear; ++month)
						{
							List<InterpolationPoint> numeratorPoints = new List<InterpolationPoint>();
							List<InterpolationPoint> denominatorPoints = new List<InterpolationPoint>();

							for (int idx = 0; idx < columnDatas.Count; ++idx)
							{
								PointF currLoc = surveyLocations[keys[idx]];
								if (column.DataType == ColumnValueDataType.PercentValue)
								{
									object temp = columnDatas[idx].Data[month];
									ColumnSingleMonthDataFraction fraction = temp as ColumnSingleMonthDataFraction;
									// Months whose data is not of the expected type are skipped,
									// so that survey simply adds no point for that month.
									if (fraction != null)
									{
										numeratorPoints.Add(new InterpolationPoint(currLoc, fraction.Numerator));
										denominatorPoints.Add(new InterpolationPoint(currLoc, fraction.Denominator));
									}
								}
								else
								{
									object temp = columnDatas[idx].Data[month];
									ColumnSingleMonthDataDouble dataDouble = temp as ColumnSingleMonthDataDouble;
									if (dataDouble != null)
									{
										numeratorPoints.Add(new InterpolationPoint(currLoc, dataDouble.Value));
									}
								}
							}

							if (column.DataType == ColumnValueDataType.PercentValue)
							{
								// Numerator and denominator are interpolated separately and the
								// ratio is formed later, rather than interpolating the ratio
								// itself.
								double interpNum = Interpolation.DoDistanceWeightedInterpolation(moduleCenter.X, moduleCenter.Y, numeratorPoints);
								double interpDen = Interpolation.DoDistanceWeightedInterpolation(moduleCenter.X, moduleCenter.Y, denominatorPoints);

								((ColumnSingleMonthDataFraction)column.Data[month]).Numerator = interpNum;
								((ColumnSingleMonthDataFraction)column.Data[month]).Denominator = interpDen;
							}
							else
							{
								double interp = Interpolation.DoDistanceWeightedInterpolation(moduleCenter.X, moduleCenter.Y, numeratorPoints);
								((ColumnSingleMonthDataDouble)column.Data[month]).Value = interp;
							}
						}

						// The summary is rebuilt from the interpolated monthly values; Add later
						// reads it as the annual kWh.
						column.SummaryLine1 = calculation.SummaryLine1(column);
					}

					result.Add(column);
				}
			}

			return result;
		}
	}
}
