/*
 * Groups string-keyed survey positions and roof images with an array of adjusted survey results,
 * holding no logic.
 */
using System.Collections.Generic;
using System.Drawing;

namespace BradaVik {
	public class HeatmapThreadData {
		public IDictionary<string, PointF> SurveyLocations;
		public IDictionary<string, RoofImage> ActiveSurveys;
		public AdjustedSurveyData[] AutoAdjustedSurveys;
	}
}
