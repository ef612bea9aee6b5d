/*
 * Builds a per-thread snapshot of a roof design's target layout: cloned panel locations, a cloned
 * module description for each, copied survey locations and cloned auto-adjusted surveys. Valid is
 * set true only when every panel's module Guid resolves in the equipment collection. Dispose
 * releases the cloned adjusted surveys once.
 */
using System.Collections.Generic;
using System.Drawing;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;

namespace BradaVik {
	public class CalculationThreadDataTarget : CalculationThreadData {
		private bool _disposed;

		public CalculationThreadDataTarget(int roofDesignIndex, RoofDesign roofDesign) : base(roofDesignIndex, roofDesign) {
			List<PanelLocation> storedSolarModules = roofDesign.SolarTargetSaveData.PanelLocations;
			if (storedSolarModules != null) {
				SolarModules = new PanelLocation[storedSolarModules.Count];
				for (int i = 0; i < storedSolarModules.Count; i++) {
					SolarModules[i] = (PanelLocation)storedSolarModules[i].Clone();
				}
				PanelCharacteristics = new PanelCharacteristics[storedSolarModules.Count];
				for (int i = 0; i < storedSolarModules.Count; i++) {
					PanelCharacteristics pc = roofDesign.EquipmentCollection.GetModule(SolarModules[i].PanelGuid);
					// An unknown module Guid stops construction here with Valid false, leaving
					// later entries null and SurveyLocations and AutoAdjustedSurveys unset.
					if (pc == null) {
						Valid = false;
						return;
					}
					PanelCharacteristics[i] = (PanelCharacteristics)pc.Clone();
				}
			}
			else {
				// No saved layout yields empty arrays rather than null.
				SolarModules = new PanelLocation[0];
				PanelCharacteristics = new PanelCharacteristics[0];
			}
			// copy survey locations
			SurveyLocations = new Dictionary<string, PointF>();
			// Entries go into a new dictionary, so later edits to the design's dictionary do not
			// reach this snapshot.
			foreach (KeyValuePair<string, PointF> pair in roofDesign.SolarTargetSaveData.SurveyLocations) {
				SurveyLocations.Add(pair.Key, pair.Value);
			}

			// create an array of adjusted survey data
			List<AdjustedSurveyData> allSurveys = new List<AdjustedSurveyData>();
			foreach (AdjustedSurveyData adjSurveyData in roofDesign.AutoAdjustedSurveys) {
				AdjustedSurveyData newSurveyData = (AdjustedSurveyData)adjSurveyData.Clone();
				allSurveys.Add(newSurveyData);
			}
			AutoAdjustedSurveys = allSurveys.ToArray();

			Valid = true;
		}

		protected override void Dispose(bool disposing) {
			if (!_disposed) {
				// make sure the adjusted surveys are only disposed once
				_disposed = true;
				if (AutoAdjustedSurveys != null) {
					foreach (AdjustedSurveyData adjSurveyData in AutoAdjustedSurveys) {
						adjSurveyData.Dispose();
					}
					AutoAdjustedSurveys = null;
				}
			}
			// Runs on every call, including repeated ones after the surveys were disposed.
			base.Dispose(disposing);
		}

		public bool Valid { get; set; }
		public PanelLocation[] SolarModules { get; set; }
		public PanelCharacteristics[] PanelCharacteristics { get; set; }
		public IDictionary<string, PointF> SurveyLocations { get; set; }
		public AdjustedSurveyData[] AutoAdjustedSurveys { get; set; }
	}
}
