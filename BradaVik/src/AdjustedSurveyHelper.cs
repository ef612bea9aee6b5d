using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BrinoTra.Controls;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;

namespace BradaVik {
	/// <summary>
	/// Helps generating surveys that have been adjusted
	/// </summary>
	public static class AdjustedSurveyHelper {
		/// <summary>
		/// The tracer and adjustor are shared static instances reused for every call, so concurrent
		/// calls would overwrite each other's state.
		/// </summary>
		private static DiagramTracer _diagramTracer;
		private static DiagramTracerAdjustor _shadeDistance;

		/// <summary>
		/// Find closest survey to target <see cref="Point"/> and generate an adjusted survey from that location to a new survey
		/// If no survey is found, null is returned
		/// </summary>
		/// <param name="report">report</param>
		/// <param name="imageLocation">location to create new adjusted survey</param>
		/// <param name="calculationThreadData">calculation thread data</param>
		/// <returns>a new adjusted survey (or null on error)</returns>
		public static RoofImage CreateAdjustedSurvey(IProvideReportData report, PointF imageLocation, CalculationThreadDataTarget calculationThreadData) {
			// find the survey that is closest to the specified location
			string surveyKey = FindClosestSurvey(calculationThreadData.SurveyLocations, imageLocation);

			// A null key means the location map was empty, changed during the search, or held only
			// invalid distances.
			if (surveyKey == null) {
				Logger.LogMessage("CreateAdjustedSurvey: unable to find a closest survey");
				return null;
			}

			// The key can exist in SurveyLocations without a matching active survey, so check
			// before indexing.
			if (!calculationThreadData.ActiveSurveys.ContainsKey(surveyKey)) {
				Logger.LogMessage("CreateAdjustedSurvey: unable to find the surveyKey");
				return null;
			}

			// get closest survey to target location
			RoofImage closestSurvey = calculationThreadData.ActiveSurveys[surveyKey];

			// get the closest survey's location
			PointF adjSurveyLocation = calculationThreadData.SurveyLocations[surveyKey];

			// create new adjusted survey for new location
			return CreateAdjustedSurvey(report, closestSurvey, adjSurveyLocation, imageLocation);
		}

		/// <summary>
		/// Generate an adjusted survey from selected survey location to new survey target location
		/// </summary>
		/// <param name="report">report</param>
		/// <param name="actualSurvey">target survey image to base on</param>
		/// <param name="startLocation">selected survey location of target survey</param>
		/// <param name="targetLocation">target location relative to survey location</param>
		/// <returns>new RoofImage based on target survey image</returns>
		private static RoofImage CreateAdjustedSurvey(IProvideReportData report, RoofImage actualSurvey, PointF startLocation, PointF targetLocation) {
			// get Azimiuth and Tilt
			RoofReport roofReport = (RoofReport)report;
			// Hemisphere decides the sign of the movement applied to the shade trace below.
			Hemisphere hemisphere = report.TemplateInfo.Hemisphere;
			double azimuth = roofReport.CurrentRoofDesign.AnalysisSettings.Azimuth;
			double tilt = roofReport.CurrentRoofDesign.AnalysisSettings.Tilt;

			// Only a rectilinear trace can be moved, so a survey without rectilinear data gets no
			// adjusted copy.
			if (actualSurvey.RectilinearData == null) {
				return null;
			}

			// clone the source survey into a new survey (so we don't modify the original survey)
			RoofImage newSurvey = (RoofImage) actualSurvey.Clone();

			// init shade controls
			InitShadeDistanceControl(newSurvey);

			// apply corrects and calculate x,y,dist
			// x is true east-west
			// y is true north-south
			// normalizedDegToTrueNorth is how far to move toward target when not using correction
			double normalizedDegToTrueNorth, moveX, moveY;
			// Converts the roof-plane offset between the two locations into true east-west (moveX)
			// and north-south (moveY) movement.
			Utilities.TiltedPlaneMovement(startLocation, targetLocation, azimuth, tilt, out normalizedDegToTrueNorth, out moveX, out moveY);

			double horMove, verMove;
			// In the southern hemisphere both movement components are negated, so the same roof
			// offset shifts the trace the opposite way.
			if (hemisphere == Hemisphere.Northern) {
				horMove = moveX;
				verMove = moveY;
			}
			else {
				horMove = -moveX;
				verMove = -moveY;
			}

			// The adjustor works on the clone set up by InitShadeDistanceControl, so that call
			// must come first.
			MoveSurveyStatus moveSurveyStatus = _shadeDistance.MoveSurvey(normalizedDegToTrueNorth, horMove, verMove);
			switch (moveSurveyStatus) {
				// On failure the clone is disposed here because the caller receives null and could
				// not release it.
				case MoveSurveyStatus.ImageIsNotRectilinear:
					// problem! need to cancel
					newSurvey.Dispose();
					return null;
				// Every partial-move status forces maximum shade so any area that could not be
				// moved counts as shaded.
				case MoveSurveyStatus.CollisionForward:
					// just in case we ran into any stuck pixels
					_shadeDistance.SetMaxShade();
					break;
				case MoveSurveyStatus.CollisionRight:
					_shadeDistance.SetMaxShade();
					break;
				case MoveSurveyStatus.CollisionLeft:
					_shadeDistance.SetMaxShade();
					break;
			}

			// create reference data for new survey
			TemplateReference source = ((RoofReport) report).GetTemplateReference(ImageType.Rectilinear);
			// The reference data is disposed at the end of the using block, so the composite image
			// is copied into a new ImageInfo rather than shared.
			using (ReferenceImageData refData = _shadeDistance.GetReferenceImageData(source, report.AngleEstimationScheme, hemisphere, Color.Red, false)) {
				// copy CompositeImage from adjusted trace to the new survey
				if (newSurvey.CompositeImage != null) {
					// Dispose the cloned composite before replacing it; if refData has none, the
					// disposed image stays assigned.
					newSurvey.CompositeImage.Dispose();
				}

				if (refData.CompositeImage != null) {
					newSurvey.CompositeImage = new ImageInfo(refData.CompositeImage);
				}

				// Analysis must run inside the using block while refData is still alive.
				newSurvey.AnalyzeData(((RoofReport) report).CurrentRoofDesign, refData, source);
			}

			return newSurvey;
		}

		/// <summary>
		/// Find a closest survey
		/// </summary>
		/// <param name="surveyLocations">survey locations by survey key</param>
		/// <param name="referencePoint">point to measure the distance from</param>
		/// <returns>key to closest survey (or null on error)</returns>
		public static string FindClosestSurvey(IDictionary<string, PointF> surveyLocations, PointF referencePoint) {
			// Starting at MaxValue lets the first finite non-negative distance win; a NaN distance
			// fails the comparison and is skipped.
			double minDist = double.MaxValue;
			string closeKey = null;
			int cnt = surveyLocations.Count;
			// fix possible concurrency issue with item being deleted as we search
			string[] keys = surveyLocations.Keys.ToArray();

			// Counts differ if the dictionary changed between reading Count and copying the keys;
			// give up rather than return a stale key.
			if (cnt != keys.Length) {
				return null;
			}

			for (int i = 0; i < cnt; i++) {
				// Rechecked each pass so a removal during the scan returns null instead of reading
				// a missing key.
				if (cnt != surveyLocations.Count) {
					return null;
				}

				string surveyKey = keys[i];
				PointF imageLoc = surveyLocations[surveyKey];
				double dist = GeneralHelpers.DistanceBetweenPoints(referencePoint, imageLoc);

				// On equal distances the earlier key in enumeration order is kept.
				if (dist < 0 || !(dist < minDist)) {
					continue;
				}

				minDist = dist;
				closeKey = surveyKey;
			}

			return closeKey;
		}

		/// <summary>
		/// Init DistanceControl
		/// </summary>
		/// <param name="roofImage">the roof image</param>
		private static void InitShadeDistanceControl(RoofImage roofImage) {
			// Both controls are created once and reused; only the per-survey data below is
			// reassigned on every call.
			if (_diagramTracer == null) {
				_diagramTracer = new DiagramTracer {
					DrawCurve = true,
					DrawRegion = false,
					ReferencePointOptions = ReferencePointOptions.Disabled,
					ShowNoTraceZone = true
				};
			}

			if (_shadeDistance == null) {
				_shadeDistance = new DiagramTracerAdjustor {
					DistanceUnits = TextMessages.Feet,
					DrawCurve = true,
					DrawRegion = false,
					ReferencePointOptions = ReferencePointOptions.Disabled,
					ShowNoTraceZone = false
				};
			}

			// Without rectilinear data the tracer keeps whatever state a previous survey left in
			// it.
			if (roofImage.RectilinearData != null) {
				_diagramTracer.InitRectilinearData(roofImage.RectilinearData);
				_diagramTracer.CompassOffset = roofImage.ShadeDistanceInfo.CompassOffset;
				_diagramTracer.ShadeDataPoints = roofImage.ShadeDistanceInfo.ShadeDataPoints;
				_diagramTracer.ClippingRectangle = roofImage.ClippingRectangle.ToRectangleF();
			}

			// Must be set before Initializer, which reads the tracer and this info.
			_shadeDistance.ShadeDistanceInfo = roofImage.ShadeDistanceInfo;

			// must init AFTER everything
			_shadeDistance.Initializer(_diagramTracer);
		}
	}
}
