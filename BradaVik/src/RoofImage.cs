using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using BrinoTra.Plugin.Interfaces;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ColumnCalculations;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.WdfFile;

namespace BradaVik
{
	/// <summary>
	/// This class contains the information stored for each image.  Basic information about the
	/// image is stored as well as the Month data and hour data.  The image data is serialized
	/// when the Drawing.xml file is created.
	/// </summary>
	[Serializable]
	[XmlType(TypeName = "ReportImageType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class RoofImage : IProvideImageData, ITrace, ICloneable, IDisposable
	{
		private bool _alreadyDisposed;

		/// <summary>
		/// It is the amount to increase along the line for each step when walking along the half hour line.
		/// </summary>
		private const double HalfHourFactor = 0.1;
		/// <summary>
		/// Twenty steps of 0.05 cover one 10° segment, so each step is 0.5°.
		/// </summary>
		private const double AltitudeFactor = 0.05;		// Altitude increment to be along the line

		#region Properties

		/// <summary>
		/// Creates an instance of this class.
		/// </summary>
		public RoofImage()
		{
		}

		/// <summary>
		/// This builds a copy with cloned image, column, month and azimuth data. TraceToShow and
		/// EditingInProgress are not copied and keep their defaults.
		/// </summary>
		public RoofImage(IProvideReportData reportData, IProvideImageData reportImageData)
		{
			Report = reportData;

			ImageAndDesignColumnData = CloneList(reportImageData.ImageAndDesignColumnData);
			// ShadeDistanceInfo and ClippingRectangle are cloned without a null check, so the
			// source must provide both.
			ShadeDistanceInfo = (ShadeDistanceInfo)reportImageData.ShadeDistanceInfo.Clone();
			MonthDataCollection = CloneList(reportImageData.MonthDataCollection);

			// image info
			OriginalFileName = reportImageData.OriginalFileName;
			CompositeImage = CloneImageInfo(reportImageData.CompositeImage);
			OriginalImage = CloneImageInfo(reportImageData.OriginalImage);
			TracedImage = CloneImageInfo(reportImageData.TracedImage);
			OriginalCompositeImage = CloneImageInfo(reportImageData.OriginalCompositeImage);
			OriginalTracedImage = CloneImageInfo(reportImageData.OriginalTracedImage);

			RectilinearData = CloneRectilinearData(reportImageData.RectilinearData);
			DeciduousShadeArea = CloneDeciduousShadeArea(reportImageData.DeciduousShadeArea);

			AzimuthDataCollection = CloneList(reportImageData.AzimuthDataCollection);
			ClippingRectangle = (RectangleType)reportImageData.ClippingRectangle.Clone();

			// roof image-specific data (not included in the IProvideImageData interface)
			var roofImage = reportImageData as RoofImage;
			if (roofImage != null)
			{
				// OriginalClippingRectangle is shared, not cloned. It and Key are copied only from
				// another RoofImage.
				OriginalClippingRectangle = roofImage.OriginalClippingRectangle;
				Key = roofImage.Key;
			}

			//other data that we want copied
			Notes       = reportImageData.Notes;
		}

		private static DeciduousShadeAreas CloneDeciduousShadeArea(DeciduousShadeAreas deciduousShadeArea)
		{
			if(deciduousShadeArea == null)
			{
				return null;
			}

			return (DeciduousShadeAreas)deciduousShadeArea.Clone();
		}

		public static List<ColumnData> CloneList(IEnumerable<ColumnData> list)
		{
			if (list == null)
			{
				return null;
			}

			var newList = new List<ColumnData>();
			foreach (ColumnData columnData in list)
			{
				var newColumnData = (ColumnData)columnData.Clone();
				newList.Add(newColumnData);
			}
			return newList;
		}

		

		public static RectilinearData CloneRectilinearData(RectilinearData rectilinearData)
		{
			if (rectilinearData == null)
			{
				return null;
			}

			return (RectilinearData)rectilinearData.Clone();
		}

		public static ImageInfo CloneImageInfo(ImageInfo imageInfo)
		{
			if (imageInfo == null)
			{
				return null;
			}

			return (ImageInfo)imageInfo.Clone();
		}

		public static List<AzimuthData> CloneList(IEnumerable<AzimuthData> list)
		{
			if (list == null)
			{
				return null;
			}

			var newList = new List<AzimuthData>();
			foreach (var azimuthData in list)
			{
				// Only the two angle values are copied into a new AzimuthData.
				var newAzimuthData = new AzimuthData()
				{
					AltitudeAngle = azimuthData.AltitudeAngle,
					AzimuthAngle = azimuthData.AzimuthAngle
				};
				newList.Add(newAzimuthData);
			}
			return newList;
		}

		public static List<MonthData> CloneList(IEnumerable<MonthData> list)
		{
			if (list == null)
			{
				return null;
			}

			var newList = new List<MonthData>();
			foreach (var monthData in list)
			{
				newList.Add((MonthData)monthData.Clone());
			}

			return newList;
		}

		/// <summary>
		/// Access to the report to get information about the location latitude and longitude.
		/// This report is set in SolarReportData.  Since ImageData needs to be serialized,
		/// this report property cannot be serialized and is set in SolarReportData when imports
		/// an image data.
		/// </summary>
		[XmlIgnore]
		public IProvideReportData Report { get; set; }

		/// <summary>
		/// The filename for the original image, used as a human-readable key for this image
		/// </summary>
		public string OriginalFileName { get; set; }

		/// <summary>
		/// Data for the clipping rectangle represented as fractions of the larger dimension
		/// of the original image.<br />
		/// Serialized member for the XmlSerializer.
		/// </summary>
		public RectangleType ClippingRectangle { get; set; }

		/// <summary>
		/// Corners of the clipping rectangle in original image coordinates.<br />
		/// Serialized member for the XmlSerializer.
		/// </summary>
		public RectangleType OriginalClippingRectangle { get; set; }

		/// <summary>
		/// RectilinearData holds the rectangular coordinates for the shade data points collected using the full image screen.
		/// </summary>
		public RectilinearData RectilinearData { get; set; }

		/// <summary>
		/// The unprocessed fisheye image. 
		/// </summary>
		public ImageInfo OriginalImage { get; set; }

		/// <summary>
		/// The uncompressed fisheye image after the required level shifting, etc. has been completed.
		/// </summary>
		public ImageInfo CompositeImage { get; set; }

		/// <summary>
		/// The uncompressed, unprocessed original composite image.
		/// </summary>
		public ImageInfo OriginalCompositeImage { get; set; }

		/// <summary>
		/// The copy of the CompositeImage. This image is modified with the added trace content
		/// before it is sent to SP Analysis.
		/// </summary>
		public ImageInfo TracedImage { get; set; }

		/// <summary>
		/// The copy of the uncompressed original trace image. Used to restore the TraceImage.
		/// </summary>
		public ImageInfo OriginalTracedImage { get; set; }

		/// <summary>
		/// Data for the deciduous shade area
		/// Serialized member for the XmlSerializer.
		/// </summary>
		public DeciduousShadeAreas DeciduousShadeArea { get; set; }

		/// <summary>
		/// Data for the shade distance indicator.  This information is serialized for
		/// the Drawing.xml file.
		/// </summary>
		public ShadeDistanceInfo ShadeDistanceInfo { get; set; }

		/// <summary>
		/// User notes.
		/// </summary>
		public string Notes { get; set; }

		/// <summary>
		/// Data that includes monthly and hourly computations for the fisheye image coordinates (heliodon).
		/// </summary>
		private List<MonthData> _monthDataCollection;
		/// <summary>
		/// Serialized member for the XmlSerializer.
		/// </summary>
		[XmlArrayItem("MonthData", IsNullable = false)]
		public List<MonthData> MonthDataCollection { get { return _monthDataCollection; } set { _monthDataCollection = value; } }

		/// <summary>
		/// AzimuthData computes the altitude angle given an azimuth angle for the rectilinear coordinates,
		/// for example, -130, 0, 130.
		/// Serialized member for the XmlSerializer.
		/// </summary>
		[XmlArrayItem("AzimuthData", IsNullable = false)]
		public List<AzimuthData> AzimuthDataCollection { get; set; }

		/// <summary>
		/// This is not serialized. BuildColumnData rebuilds it after each analysis.
		/// </summary>
		[XmlIgnore]
		public List<ColumnData> ImageAndDesignColumnData { get; set; }

		public TraceSelectionType TraceToShow { get; set; }

		/// <summary>
		/// Gets the column data for the report.
		/// </summary>
		/// <param name="id">The column Id.</param>
		/// <returns>The column data.</returns>
		public ColumnData GetColumnDataById(Guid id)
		{
			return ImageAndDesignColumnData == null ?
						null :
						ImageAndDesignColumnData.FirstOrDefault(data => data.ColumnId == id);
		}

		#endregion

		/// <summary>
		/// Gets the ideal tilt based on the tilt selected on the general info dialog.
		/// </summary>
		/// <returns></returns>
		private double GetIdealTilt()
		{
			double idealTilt = Report.CustomerIdealTiltAngle;
			// -1 means no tilt was chosen. The tilt then equals the magnitude of the latitude, so
			// -33.9 gives 33.9.
			if (Math.Abs(idealTilt - -1) < 0.00001)
			{
				// set the ideal tilt to the latitude
				idealTilt = Math.Abs(Report.Location.Latitude);
			}

			return idealTilt;
		}

		private static double GetIdealAzimuth(IProvideReportData report, ExactLocation location)
		{
			// -1 means no azimuth was chosen. The array then faces the equator: 180 for latitudes
			// of 0 or above, and 0 below.
			if (Math.Abs(report.CustomerIdealAzimuth - -1) < 0.00001)
			{
				return location.Latitude < 0 ? 0 : 180;
			}

			return report.CustomerIdealAzimuth;
		}

		/// <summary>
		/// Returns the appropriate arrays of PVWatt data: one for the ideal scenario, and
		/// one for the actual (which may equal the ideal).
		/// </summary>
		/// <param name="wdfFile">The WDF file.</param>
		/// <param name="designData">The design data.</param>
		/// <param name="pvWattsIdeal">The ideal PV watts results.</param>
		/// <param name="pvWattsActual">The actual PV watts results.</param>
		private void GetPVWattData(WdfFile wdfFile, IProvideDesignData designData,
								   out PVWattsResultHourly[][] pvWattsIdeal, out PVWattsResultHourly[][] pvWattsActual)
		{
			double capacity = 0;
			// 0.77 is kept only when system losses are off and no derate settings exist.
			double derate = DerateDefaults.DerateDefault;
			var panelCharacteristics = designData.PanelCharacteristics;
			int moduleCount = ((RoofDesign) designData).BaseEquipment.ModuleCountForPVWattCalculation();
			// Capacity is in kilowatts: 20 modules rated 250 W give 5.0 kW. With no panel
			// characteristics it stays 0.
			if (panelCharacteristics != null)
			{
				// convert the STCRating from Watts to kiloWatts        	
				capacity = panelCharacteristics.STCRating/1000.0*moduleCount;
			}
			if (!UserConfiguration.GetSingleton().UseSystemLosses)
			{
				if (designData.DerateSettings != null)
				{
					derate = designData.DerateSettings.SelectedDerate;
				}
			}
			else
			{
				double systemLosses;
				if(designData.SystemLosses != null)
				{
					systemLosses = designData.SystemLosses.SystemLoss;
				}
				else
				{
					systemLosses = SystemLosses.DefaultSystemLosses;
				}
				double invEff = designData.CombinedInverterEfficiency;
				derate = SystemLosses.CalculateDerate(systemLosses, invEff);
			}
			double tilt = GetIdealTilt();
			double azimuth = GetIdealAzimuth(Report, Report.Location);
			var moduleType = designData.ModuleType;
			// calculate the monthly data
			double[][] pvWattTemperatures;
			pvWattsIdeal = PVWattsCalculator.CalculateHourly(wdfFile, capacity, derate,
				designData.AnalysisSettings.TiltMode, tilt, azimuth, moduleType, out pvWattTemperatures);

			// When the actual tilt and azimuth match the ideal within 0.00001, the ideal results
			// are reused. Array.Clone copies only the outer month array, so both results share the
			// same hourly arrays.
			if (Math.Abs(designData.AnalysisSettings.Tilt - tilt) < 0.00001 &&
				Math.Abs(designData.AnalysisSettings.Azimuth - azimuth) < 0.00001)
			{
				// Ideal and Actual are the same, so there's no need to calculate Actual:
				pvWattsActual = (PVWattsResultHourly[][]) pvWattsIdeal.Clone();
			}
			else
			{
				AnalysisSettings settings = designData.AnalysisSettings;
				pvWattsActual = PVWattsCalculator.CalculateHourly(wdfFile, capacity, derate,
					settings.TiltMode, settings.Tilt, settings.Azimuth, moduleType, out pvWattTemperatures);
			}

			// Add missing temperature data for this weather station (missing by WGen/DataIO):

			var report = (RoofReport)designData.Report;
			// The temperatures stored here come from the last calculation run: the actual one when
			// it differs from the ideal, otherwise the ideal one.
			if (report != null)
			{
				report.WeatherStation.YearlyTemperature = pvWattTemperatures;
			}
		}

		/// <summary>
		/// Analyzes data using directional shading
		/// </summary>
		/// <param name="designData">Design information pertaining to this image</param>
		/// <param name="referenceImageData">The image data.</param>
		/// <param name="templateReference">The template reference.</param>
		public void AnalyzeData(IProvideDesignData designData, ReferenceImageData referenceImageData, TemplateReference templateReference)
		{
			var reportData = (RoofReport) Report;

			// get all possible wdf files, compute solar values for each month
			WdfFile wdfFile = reportData.WeatherData(reportData);
			if (wdfFile == null)
			{
				// The weather-file error is logged once per instance. The method then returns and
				// leaves the month and column data unchanged.
				if (!_loggedWeatherStationError)
				{
					Logger.LogMessage("[RoofImage::AnalyzeData] could not find weather file for WMO #{0}", reportData.WeatherStation.WmoNumber);
					_loggedWeatherStationError = true;
				}

				// Let problem area in LayoutCheckup page get first chance to fix weather stations:
				return;
			}

			PVWattsResultHourly[][] idealPvWattData;
			PVWattsResultHourly[][] actualPvWattData;

			GetPVWattData(wdfFile, designData, out idealPvWattData, out actualPvWattData);

			// This builds the Month Data collection with
			// the data related to AC power and solar radiation  
			AnalyzeHourlyData(templateReference, idealPvWattData, actualPvWattData, referenceImageData);

            BuildColumnData(designData, null);
		}

		// Recomputes using existing images.
		// If columnsToCalculate is not null, recalculates the specified columns only
		public void ReanalyzeData(IProvideDesignData designData, List<Guid> columnsToCalculate)
		{
			var reportData = (RoofReport) Report;

			// get all possible wdf files, compute solar values for each month
			WdfFile wdfFile = reportData.WeatherData(reportData);
			if (wdfFile == null)
			{
				// Here the error is logged only when the weather data comes from the database.
				if (!_loggedWeatherStationError && reportData.WeatherDataSource == WeatherDataSource.EnergyPlusWeatherStation)
				{
					Logger.LogMessage("[RoofImage::AnalyzeData] could not find weather file for WMO #{0}", reportData.WeatherStation.WmoNumber);
					_loggedWeatherStationError = true;
				}

				// Let problem area in LayoutCheckup page get first chance to fix weather stations:
				return;
			}

			PVWattsResultHourly[/*month*/][/*hour*/] pvWattDataIdeal;
			PVWattsResultHourly[/*month*/][/*hour*/] pvWattDataActual;

			GetPVWattData(wdfFile, designData, out pvWattDataIdeal, out pvWattDataActual);

			ReanalyzeHourlyData(pvWattDataIdeal, pvWattDataActual);// this function reuses the existing month data structures so the columns can be recalculated 

            BuildColumnData(designData, columnsToCalculate);
		}

		private void BuildColumnData(IProvideDesignData designData, List<Guid> columnsToCalculate)
		{
			List<BaseCalculation> colData = CalculationManager.Calculations;
			colData = CalculationManager.OrderColumns(colData);

			// The list is replaced outright. When columnsToCalculate is given, only those columns
			// remain afterward.
			ImageAndDesignColumnData = new List<ColumnData>(colData.Count);
			double idealUnshadedSolarRadiation = -1;
			foreach (BaseCalculation calc in colData)
			{
				// ignore columns appropriate only for other report types
				var thisReportType = Report.ReportType.InvariantTypeName;
				var columnReportTypes = calc.InvariantReportTypes;
				// Report types match by substring. A column with no report types applies to every
				// report.
				if (columnReportTypes == null
					|| columnReportTypes.Length == 0
					|| columnReportTypes.Any(rt => rt.Contains(thisReportType)))
				{
					bool columnShouldBeCalculated = false;
					if (columnsToCalculate != null)
					{
						foreach (Guid column in columnsToCalculate)
						{
							if (column.Equals(calc.Id))
							{
								columnShouldBeCalculated = true;
								break;
							}
						}
					}
					else // if columnsToCalculate is null, calculate all columns
					{
						columnShouldBeCalculated = true;
					}

					if (columnShouldBeCalculated)
					{
						// Create new columns in report
						var data = new ColumnData
						{
							ColumnId = calc.Id,
							Name = calc.Title,
							Description = calc.Description,
							Enabled = CalculationManager.DefaultCalculations.Contains(calc),
							DataType = calc.GetDataType(),
							Data = new List<ColumnSingleMonthData>()
						};

						for (Month month = Month.January; month <= Month.December; ++month)
						{
							ColumnSingleMonthData monthData = null;
							switch (calc.GetDataType())
							{
								case ColumnValueDataType.DollarValue:
								case ColumnValueDataType.DoubleValue:
									var mitigationType = FindShadeMitigationType(designData, calc.Id);
									var valueData = calc.GetMonthDataValue(month, this, mitigationType, designData.WindowedAccess);
									monthData = new ColumnSingleMonthDataDouble(month, valueData.Value, calc.GetDataType(), calc.FormatString);
									break;
								case ColumnValueDataType.PercentValue:
									// Fraction and string columns always use no shade mitigation.
									valueData = calc.GetMonthDataValue(month, this, ShadeMitigationType.None, designData.WindowedAccess);
									monthData = new ColumnSingleMonthDataFraction(month, valueData.Numerator, valueData.Denominator);
									break;
								case ColumnValueDataType.StringValue:
									monthData = new ColumnSingleMonthDataString(month, calc.GetMonthData(month, this, ShadeMitigationType.None, designData.WindowedAccess));
									break;
							}
							data.Data.Add(monthData);
						}

						data.SummaryLine1 = calc.SummaryLine1(data);
						if (calc.Id.Equals(IdealUnshadedSolarRadiationCalculation.ColumnId))
						{
							idealUnshadedSolarRadiation = data.SummaryLine1.Value; ;
						}

						// The second summary line needs the ideal unshaded radiation total, which
						// may not be known until a later column runs. It is first built with -1
						// and redone below.
						data.SummaryLine2 = calc.SummaryLine2(data, -1);
						data.SummaryLine3 = calc.SummaryLine3(data);
						ImageAndDesignColumnData.Add(data);
					}
				}
			}

			// This is skipped when the ideal unshaded column was not calculated in this pass, so
			// the summaries built with -1 remain.
			if (idealUnshadedSolarRadiation > 0)
			{
				foreach (ColumnData data in ImageAndDesignColumnData)
				{
					BaseCalculation calc = CalculationManager.GetCalculationById(data.ColumnId);
					if (calc is BaseSolarRadiationCalculation)
					{
						data.SummaryLine2 = calc.SummaryLine2(data, idealUnshadedSolarRadiation);
					}
				}
			}
		}

		private static ShadeMitigationType FindShadeMitigationType(IProvideDesignData designData, Guid guid)
		{
			// Mitigation applies only to the actual AC energy and cost savings columns. An
			// optimizer takes precedence over a microinverter.
			if (guid.Equals(ColumnIds.ActualACEnergyColumnId) ||
				guid.Equals(ColumnIds.ActualPVCostSavingsColumnId))
			{
				var roofData = (RoofDesign)designData;
				if (roofData.UsePVOptimizer)
				{
					return ShadeMitigationType.PVOptimizer;
				}
				if (roofData.UseMicroinverter)
				{
					return ShadeMitigationType.Microinverter;
				}
			}
			return ShadeMitigationType.None;
		}

		/// <summary>
		/// This function only recalculates the solar data using the existing shading curves.
		/// </summary>
		/// <param name="idealPVWattsData"></param>
		/// <param name="pvWattsData"></param>
		private void ReanalyzeHourlyData(PVWattsResultHourly[][] idealPVWattsData, PVWattsResultHourly[][] pvWattsData)
		{
			var newMonthDataCollection = new List<MonthData>();

			// MonthDataCollection must already hold every month, built by AnalyzeHourlyData or
			// read from XML. The existing HourlyData objects are reused, so their PV values are
			// updated in place.
			for (Month month = Month.January; month <= Month.December; ++month)
			{
				List<HourlyData> existingHourData = GetExistingHourlyData(month);
				newMonthDataCollection.Add(ProcessSolarData(
					month, 
					existingHourData, 
					idealPVWattsData[(int)month],
					pvWattsData[(int)month]));
			}

			MonthDataCollection = newMonthDataCollection;
		}

		/// <summary>
		/// This function recalculates the solar data and the shading curves. The results
		/// are save in MonthDataCollection
		/// </summary>
		/// <param name="templateReference">Reference data for this template.</param>
		/// <param name="idealPVWattsData">PV Watt results for Ideal scenario.</param>
		/// <param name="pvWattsData">PV Watt results for Actual scenario.</param>
		/// <param name="referenceImageData">Relevant data from the image template.</param>
		public void AnalyzeHourlyData(TemplateReference templateReference, 
			PVWattsResultHourly[][] idealPVWattsData, PVWattsResultHourly[][] pvWattsData, ReferenceImageData referenceImageData)
		{
			DataOffset[/*month*/][] datasets = templateReference.GetOrderedDataPoints(referenceImageData.TraceImageLevelPoint, referenceImageData.TraceImageReferenceDistance);
			var monthData = new List<MonthData>();
			using (var hourPath = new GraphicsPath())
			{
				// A polygon joins the traced region points with straight segments. The region
				// is built once and shared by all months and azimuths.
				hourPath.AddPolygon(referenceImageData.RegionPoints);
				var region = hourPath;
				{
					// Initialize all solar values for each pixel, for each hour (24 hours).  Each hour
					// is marked with its Hour level (0-24) and whether its for the first half of the hour
					// Each month is then marked with its Month.

					// Essentially, this is where the majority of data is created, contained in the
					// "All Month Data Collection".

					for (Month month = Month.January; month <= Month.December; ++month)
					{
						// The datasets and both PV arrays are indexed by the month's integer
						// value, so each needs twelve entries in January-to-December order.
						MonthData data = ProcessMonthTraceData(month, templateReference, datasets[(int)month], idealPVWattsData[(int)month], 
																pvWattsData[(int)month], region,
																Report.DeciduousShadeAreaInfo, DeciduousShadeArea, 
																referenceImageData.TraceImageLevelPoint, referenceImageData.TraceImageReferenceDistance);
						monthData.Add(data);

					}

					var azimuthCollection = new List<AzimuthData>();
					foreach (int azimuthAngle in AzimuthAngles)
					{
						AzimuthData data = ProcessRectilinearAzimuthAngleData(azimuthAngle, region);
						azimuthCollection.Add(data);
					}

					// serialize
					MonthDataCollection = monthData;
					AzimuthDataCollection = azimuthCollection;
				}
			}
		}

		/// <summary>
		/// Stores all the azimuth angles needed to process azimuth data for the rectilinear 
		/// coordinates. These angles need to be increasing in increments of one degree.
		/// </summary>
		/// <value>The azimuth angles.</value>
		[XmlIgnore]
		public static int[] AzimuthAngles
		{
			get
			{
				// 261 is the count of whole degrees from -130 to 130 inclusive. Changing either
				// bound requires changing this size. A new array is built on every read.
				var angles = new int[261];

				int count = 0;
				for (int azimuthAngle = _azimuthAngleMin; azimuthAngle <= _azimuthAngleMax; ++azimuthAngle)
				{
					angles[count++] = azimuthAngle;
				}
				return angles;
			}
		}

		/// <summary>
		/// The azimuth angle min degrees
		/// </summary>
		private const int _azimuthAngleMin = -130;

		/// <summary>
		/// The azimuth angle max degrees
		/// </summary>
		private const int _azimuthAngleMax = 130;

		/// <summary>
		/// Determines the altitude angles for the rectilinear coordinate (RC) system.
		/// </summary>
		/// <param name="azimuthAngle">The azimuth angle.</param>
		/// <param name="region">The region.</param>
		/// <returns></returns>
		private static AzimuthData ProcessRectilinearAzimuthAngleData(int azimuthAngle, GraphicsPath region)
		{
			var data = new AzimuthData {AzimuthAngle = azimuthAngle};

			// Walk across the vertical altitude (remember, RC coordinates)
			// from 90 degrees down until it crosses the obstruction.

			int segmentIndex = -1;
			// Segments run from 90° down to 0° in 10° spans. Each is split into 20 micro steps of
			// AltitudeFactor, which gives 0.5° resolution. The lowest altitude sampled is 0.5°.
			for (int altitudeAngle = 90; altitudeAngle >= 10; altitudeAngle -= 10)
			{
				// Walk in segments of 20 micro steps
				int nextAltitudeAngle = altitudeAngle - 10;
				PointF point1 = Rectilinear.Point(azimuthAngle, altitudeAngle);
				PointF point2 = Rectilinear.Point(azimuthAngle, nextAltitudeAngle);
				// 20 = 1 / .05 (the fraction of the segment covered by each micro step)
				for (int jIndex = 0; jIndex < 20; jIndex++)
				{
					PointF pointAlongLine = point1.GetPointAlongLine(point2, (float)(jIndex * AltitudeFactor));
					if (region.IsVisible(pointAlongLine))
					{
						segmentIndex = jIndex;
						break;
					}
				}
				if (segmentIndex != -1)
				{
					// The hit altitude is the segment top less 0.5° per micro step. A hit at step
					// 7 below 60° gives 56.5°.
					data.AltitudeAngle = (float)(altitudeAngle - (10 * segmentIndex * AltitudeFactor));
					return data;
				}
			}
			// If we haven't set the altitude angle at this point, we didn't find an obstruction
			// along this azimuth.
			data.AltitudeAngle = 0;
			return data;
		}

		/// <summary>
		/// Processes the month obstructions, essentially sets the Solar values for each half
		/// hour of the day (for 24 hours).
		/// </summary>
		/// <param name="hemisphere">The hemisphere.</param>
		/// <param name="singleMonthDictionary">The single month dictionary holds the SINGLE month
		///						template coordinates</param>
		/// <param name="region">The Region created on the image.  This region holds the obstructions.</param>
		/// <param name="deciduousShadeAreaInfo">The deciduous shade area info.</param>
		/// <param name="deciduousShadeAreas">The deciduous shade areas.</param>
		/// <param name="userImageLevelPoint">A user set level point that remains constant when other
		/// locations on the image are changed.</param>
		/// <param name="userImageReferenceDistance">Reference distance to the users level point.</param>
		/// <returns>Collection of hours used to store solar values for each half hour.</returns>
		private static List<HourlyData> ProcessMonthObstructionData(Hemisphere hemisphere,
			DataOffset[] singleMonthDictionary, GraphicsPath region, DeciduousShadeAreaInfo deciduousShadeAreaInfo,
			DeciduousShadeAreas deciduousShadeAreas, PointF userImageLevelPoint, double userImageReferenceDistance)
		{
			var hourlyData = new List<HourlyData>();

			for (int hour = 0; hour < 24; ++hour)
			{
				// Get the sample hour.  The SampleHour contains information for the hour marker,
				// and a Boolean specifying the first half of the hour.  For each hour, we will do
				// 2 calculations: the first half hour, and the second half of the hour.
				var sampleHournStart = new SampleHour(hour, false);
				var sampleHournSecondHalf = new SampleHour(hour, true);

				// use the level point and reference distance chosen by the user
				HalfHourPercentage percentAtHour =
					ProcessHalfHourPeriod(singleMonthDictionary, sampleHournStart, userImageLevelPoint,
					                      userImageReferenceDistance, region,
					                      deciduousShadeAreaInfo, deciduousShadeAreas, hemisphere);

				HalfHourPercentage percentAtHalfPast =
					ProcessHalfHourPeriod(singleMonthDictionary, sampleHournSecondHalf, userImageLevelPoint,
					                      userImageReferenceDistance, region,
					                      deciduousShadeAreaInfo, deciduousShadeAreas, hemisphere);

				// There is one entry per hour from 0 to 23, each holding both half hours. Readers
				// index HourData by hour.
				var data = new HourlyData {UnobstructedPercentAtHour = percentAtHour, UnobstructedPercentAtHalfPast = percentAtHalfPast};
				hourlyData.Add(data);
			}

			return hourlyData;
		}


		/// <summary>
		/// Processes SOLAR values for a given month, and half hour period.
		/// </summary>
		/// <param name="month">The month to process SOLAR values.</param>
		/// <param name="obstructionData">Hourly data stored in this month's collection.  
		/// This will store the new calculated data.</param>
		/// <param name="idealMonthPVData">The ideal month PV watts results</param>
		/// <param name="monthPVData">The actual month PV watts results</param>
		/// <returns>The new MonthData.</returns>
		private static MonthData ProcessSolarData(Month month, List<HourlyData> obstructionData,
												  PVWattsResultHourly[] idealMonthPVData, PVWattsResultHourly[] monthPVData)
		{
			var newSolarData = new MonthData {Month = month};

			// iterate through the hours, this will give us the solar data for each hour
			foreach (HourlyData hourData in obstructionData)
			{
				SampleHour nextHour = hourData.UnobstructedPercentAtHour.SampleHour;

				// get the actual and ideal PVWatt data
				PVWattsResultHourly actualHourPV = monthPVData[nextHour.Hour];
				PVWattsResultHourly idealHourPV = idealMonthPVData[nextHour.Hour];

				// We just copy the PVWatt data into the hourData struct.
				hourData.ACEnergy = actualHourPV.ACEnergy;
				hourData.SolarRadiation = actualHourPV.SolarRadiation;
				hourData.DiffuseACEnergy = actualHourPV.DiffuseACEnergy;
				hourData.DiffuseSolarRadiation = actualHourPV.DiffuseSolarRadiation;
				hourData.IdealACEnergy = idealHourPV.ACEnergy;
				hourData.IdealSolarRadiation = idealHourPV.SolarRadiation;
			}

			newSolarData.HourData = obstructionData.ToArray();
			return newSolarData;
		}


		/// <summary>
		/// Processes the month-specific image data for the month and template reference
		/// supplied.
		/// </summary>
		/// <param name="month">The month the data pertains.</param>
		/// <param name="templateReference">The template reference used to locate points.</param>
		/// <param name="singleMonthDictionary">The single month dictionary holds the SINGLE month
		/// template coordinates.</param>
		/// <param name="idealMonthPVData">The ideal month PV watts results.</param>
		/// <param name="monthPVData">The actual month PV watts results.</param>
		/// <param name="region">The Region created on the image.  This region holds the obstructions.</param>
		/// <param name="deciduousShadeAreaInfo">The deciduous shade area info.</param>
		/// <param name="deciduousShadeAreas">The deciduous shade areas.</param>
		/// <param name="userImageLevelPoint">A user set level point that remains constant when other
		/// locations on the image are changed.</param>
		/// <param name="userImageReferenceDistance">Reference distance to the users level point.</param>
		/// <returns>The new MonthData.</returns>
		private static MonthData ProcessMonthTraceData(Month month, TemplateReference templateReference,
			DataOffset[] singleMonthDictionary, 
			PVWattsResultHourly[] idealMonthPVData, PVWattsResultHourly[] monthPVData,
			GraphicsPath region, DeciduousShadeAreaInfo deciduousShadeAreaInfo, 
			DeciduousShadeAreas deciduousShadeAreas,
			PointF userImageLevelPoint, double userImageReferenceDistance)
		{
			List<HourlyData> obstructionData = ProcessMonthObstructionData(templateReference.TemplateInfo.Hemisphere, 
																		   singleMonthDictionary, region, 
																		   deciduousShadeAreaInfo, deciduousShadeAreas, 
																		   userImageLevelPoint, userImageReferenceDistance);
			return ProcessSolarData(month, obstructionData, idealMonthPVData, monthPVData);
		}

		/// <summary>
		/// Gets the existing month data for a more recalculation.
		/// </summary>
		/// <param name="month">The month to get the existing hourly data.</param>
		/// <returns>The list of hourly data for that month requested, or null when the month is not defined.</returns>
		private List<HourlyData> GetExistingHourlyData(Month month)
		{
			foreach (MonthData data in MonthDataCollection)
			{
				if (data.Month == month)
				{
					// A new list is returned, but it holds the same HourlyData objects, and
					// ProcessSolarData overwrites their PV values.
					return new List<HourlyData>(data.HourData);
				}
			}
			return null;
		}

		/// <summary>
		/// Processes the half hour period.
		/// </summary>
		/// <param name="singleMonthDictionary">The single month dictionary.  This contains the SINGLE month
		/// month reference structure.</param>
		/// <param name="sampleHourStart">The sample hour start.</param>
		/// <param name="levelPoint">A user set level point that remains constant when other
		/// locations on the image are changed.</param>
		/// <param name="referenceDistance">Reference distance to the users level point.</param>
		/// <param name="obstructionRegion">The obstruction region.</param>
		/// <param name="deciduousShadeAreaInfo">The deciduous shade area info.</param>
		/// <param name="deciduousShadeAreas">The deciduous shade areas.</param>
		/// <param name="hemisphere">The hemisphere.</param>
		/// <returns>
		/// The half hour percentage class containing the information about percent occlusion
		/// throughout the hour.
		/// </returns>
		private static HalfHourPercentage ProcessHalfHourPeriod(DataOffset[] singleMonthDictionary,
			SampleHour sampleHourStart, PointF levelPoint, double referenceDistance,
			GraphicsPath obstructionRegion, DeciduousShadeAreaInfo deciduousShadeAreaInfo,
			DeciduousShadeAreas deciduousShadeAreas, Hemisphere hemisphere)
		{
			// Get the next hour, for the given hour.  This allows us to process the hour
			// as the half hour passed in, as well as the next half hour for one hour
			var percentData = new HalfHourPercentage(sampleHourStart, 0, 0);

			// The end of each half-hour walk is the next half-hour mark: 10:00 walks to 10:30, and
			// 10:30 walks to 11:00. For 23:30 the end is hour 24, so the month's data must be
			// indexable at that hour's TimeIndex.
			var sampleHourEnd = new SampleHour(sampleHourStart.HalfHour ? sampleHourStart.Hour + 1 : sampleHourStart.Hour, !sampleHourStart.HalfHour);

			DataOffset start = singleMonthDictionary[sampleHourStart.TimeIndex];
			DataOffset end = singleMonthDictionary[sampleHourEnd.TimeIndex];

			// When either mark has no offset, the percentage is returned with the values it was
			// constructed with, so that half hour gets no sun.
			if (start != null && end != null)
			{
				// Get the hemisphere start and end offsets
				DataOffset startHemOffset = (hemisphere == Hemisphere.Northern) ? start : end;
				DataOffset endHemOffset = (hemisphere == Hemisphere.Northern) ? end : start;

				PointF point1 = ((BaseDataOffset)startHemOffset).Offset.FisheyePoint(levelPoint, referenceDistance);
				PointF point2 = ((BaseDataOffset)endHemOffset).Offset.FisheyePoint(levelPoint, referenceDistance);

				// The maximum solar value is used to process the direct sunlight: shade shading solar values
				percentData.MaxSolarValue = start.SolarValue;

				// variable used to accumulate the solar energy radiation 
				double totalSolarValue = 0;
				double unfilteredDeciduousValue = 0;

				// Create paths for the deciduous shade areas
				var shadeAreas = new List<GraphicsPath>();
				double transparency = 0;
				int firstMonth = -1;
				int lastMonth = -1;
				try
				{
					// Extract deciduous shade areas
					if ((deciduousShadeAreas != null) && deciduousShadeAreas.Areas.Count > 0)
					{
						// Transparency is a percentage, so 40 becomes 0.4. A shaded step then adds
						// 0.4 × 0.1 of the half hour's sun.
						transparency = deciduousShadeAreaInfo.Transparency / 100.0;
						firstMonth = deciduousShadeAreaInfo.FirstMonth;
						lastMonth = deciduousShadeAreaInfo.LastMonth;

						// A last month above 11 reaches into the following year and is reduced by
						// 12, so 14 becomes 2.
						if(lastMonth > 11)
						{
							// handle case that the shade plan is for a deciduous overstory that is evergreen during part of the year:
							lastMonth -= 11;
							--lastMonth;
						}

						foreach (List<ShadeDataPoint> shadeArea in deciduousShadeAreas.Areas)
						{
							var areaPath = new GraphicsPath();
							areaPath.AddPolygon(GetPointFArray(shadeArea, levelPoint, referenceDistance));
							shadeAreas.Add(areaPath);
						}
					}
					// Walk from one point to another to calculate solar values walking towards the second point.
					for (int curStep = 0; curStep < 10; ++curStep)
					{
						PointF pointAlongLine = point1.GetPointAlongLine(point2, (float)(curStep * HalfHourFactor));

						// if the point we are walking along is outside the obstructed region, then
						// the sun is added for this step; otherwise check the deciduous shade areas
						if (!obstructionRegion.IsVisible(pointAlongLine))
						{
							totalSolarValue += start.SolarValue * HalfHourFactor;
						}
						else
						{
							if (shadeAreas.Count > 0)
							{
								bool isShadyMonth = false;

								if (hemisphere == Hemisphere.Northern)
								{
									//This will detect shading during fall & winter
									if ((int)start.Month >= firstMonth || (int)start.Month <= lastMonth)
									{
										isShadyMonth = true;
									}
								}
								else
								{
									//This will detect shading during the months between first and last month
									if ((int)start.Month >= firstMonth && (int)start.Month <= lastMonth)
									{
										isShadyMonth = true;
									}

								}

								if (isShadyMonth)
								{
									foreach (GraphicsPath shadeArea in shadeAreas)
									{
										if (shadeArea.IsVisible(pointAlongLine))
										{	
											unfilteredDeciduousValue += start.SolarValue * transparency * HalfHourFactor;
											// Overlapping shade areas count a step only once.
											break;
										}
									}
								}
							}
						}
					}
				}
				finally
				{
					// clean up the resources
					foreach (GraphicsPath area in shadeAreas)
					{
						area.Dispose();
					}
					shadeAreas.Clear();
				}
				// Avoid double-subtracting obstructed solar radiation
				if (unfilteredDeciduousValue > 0)
				{
					totalSolarValue += unfilteredDeciduousValue;
					percentData.DeciduousValue = unfilteredDeciduousValue;
				}
				// In case totalSolarRadiation got carried off or something odd happened, for example, the sun is above the region because it's too close that 
				// we are just processing the region above the inner top of the horizontal fence
				if (totalSolarValue > start.SolarValue)
				{
					totalSolarValue = start.SolarValue;
				}

				// Ten additions of 0.1 in double arithmetic need not sum to exactly 1.0, so a
				// fully clear half hour can land just under start.SolarValue. Values within
				// 0.00002 of it are snapped to the full value.
				if (Math.Abs(totalSolarValue - start.SolarValue) < 0.00002)
				{
					totalSolarValue = start.SolarValue;
				}

				// Never store a negative total solar value.
				percentData.SolarValue = Math.Abs(totalSolarValue);
			}

			return percentData;
		}

		/// <summary>
		/// Iterates through the given area, and creates PointF classes from the ShadeDataPoints
		/// when they are rectilinear, otherwise it creates PointF classes using the fisheye point.
		/// </summary>
		/// <param name="area">The area of ShadeDataPoints to create an array of PointF.</param>
		/// <param name="levelPoint">The level point is a point determined by the user.  This provides
		/// a way for a level ground to be set by the user, until the app allows manual adjustment of the
		/// image.</param>
		/// <param name="referenceDistance">The distance of the reference points without scaling.</param>
		/// <returns>An array of PointF.</returns>
		private static PointF[] GetPointFArray(IEnumerable<ShadeDataPoint> area, PointF levelPoint, double referenceDistance)
		{
			var shadeAreaPoints = new List<PointF>();
			foreach (ShadeDataPoint point in area)
			{
				if (point.ImageType == ImageType.Fisheye)
				{
					shadeAreaPoints.Add(point.FisheyePoint(levelPoint, referenceDistance));
				}
				else
				{
					shadeAreaPoints.Add(point.RectilinearPoint());
				}
			}
			return shadeAreaPoints.ToArray();
		}

		/// <summary>
		/// Gets the column data string for the given month.
		/// </summary>
		/// <param name="columnId">The column unique identifier.</param>
		/// <param name="month">The month.</param>
		/// <returns></returns>
		public string GetColumnDataString(Guid columnId, Month month)
		{
			// This throws when the column id is not present, because GetColumnDataById then
			// returns null.
			return GetColumnDataById(columnId).GetMonthData(month).ToString();
		}

		double ITrace.ActualACEnergy(Month month, ShadeMitigationType shadeMitigation, WindowedAccess windowedAccess)
		{
			double energy = 0.0;
			if (windowedAccess.IsInRange(month))
			{
				// Months are looked up by position, so MonthDataCollection must be in
				// January-to-December order, as the analysis methods build it. The hour range is
				// inclusive, and a full day is 0 to 23.
				HourlyData[] monthData = MonthDataCollection[(int)month].HourData;
				int start = 0;
				int end = 23;
				if (!windowedAccess.IsFullDay)
				{
					start = (int)windowedAccess.StartHour;
					end = (int)windowedAccess.EndHour;
				}
				for (int hour = start; hour <= end; ++hour)
				{
					HourlyData data = monthData[hour];
					energy += data.UnshadedACEnergy(shadeMitigation);
				}
			}
			return energy;
		}

		double ITrace.ActualUnshadedACEnergy(Month month, WindowedAccess windowedAccess)
		{
			double energy = 0.0;
			if (windowedAccess.IsInRange(month))
			{
				HourlyData[] monthData = MonthDataCollection[(int) month].HourData;
				int start = 0;
				int end = 23;
				if (!windowedAccess.IsFullDay)
				{
					start = (int)windowedAccess.StartHour;
					end = (int)windowedAccess.EndHour;
				}
				for (int hour = start; hour <= end; ++hour)
				{
					HourlyData data = monthData[hour];
					energy += data.ACEnergy;
				}
			}
			return energy;
		}

		double ITrace.IdealACEnergy(Month month, WindowedAccess windowedAccess)
		{
			double energy = 0.0;
			if (windowedAccess.IsInRange(month))
			{
				HourlyData[] monthData = MonthDataCollection[(int)month].HourData;
				int start = 0;
				int end = 23;
				if (!windowedAccess.IsFullDay)
				{
					start = (int)windowedAccess.StartHour;
					end = (int)windowedAccess.EndHour;
				}
				for (int hour = start; hour <= end; ++hour)
				{
					HourlyData data = monthData[hour];
					energy += data.IdealACEnergy;
				}
			}
			return energy;
		}

		/// <summary>
		/// Create a copy of this reference image instance.
		/// </summary>
		/// <returns>Clone of this image data.</returns>
		public object Clone()
		{
			// The copy shares the same Report reference.
			return new RoofImage(Report, this);
		}

		~RoofImage()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		protected void Dispose(bool isDisposing)
		{
			// Do not re-dispose of the this
			if (_alreadyDisposed)
			{
				return;
			}

			if (isDisposing)
			{
				// Release all *other* managed resources here
				if (RectilinearData != null)
				{
					// Each disposed member is set to null so later code sees it as absent.
					RectilinearData.Dispose();
					RectilinearData = null;
				}
				if (OriginalImage != null)
				{
					OriginalImage.Dispose();
					OriginalImage = null;
				}
				if (CompositeImage != null)
				{
					CompositeImage.Dispose();
					CompositeImage = null;
				}
				if (OriginalCompositeImage != null)
				{
					OriginalCompositeImage.Dispose();
					OriginalCompositeImage = null;
				}
				if (TracedImage != null)
				{
					TracedImage.Dispose();
					TracedImage = null;
				}
				if (OriginalTracedImage != null)
				{
					OriginalTracedImage.Dispose();
					OriginalTracedImage = null;
				}
				if (ShadeDistanceInfo != null)
				{
					ShadeDistanceInfo.Dispose();
					ShadeDistanceInfo = null;
				}
			}

			_alreadyDisposed = true;
		}

		string _key;
		/// <summary>
		/// Key used as human-readable identification of this image, and also to link image records together in the XML file
		/// </summary>
		public string Key
		{
			get
			{
				// The fallback key is computed once and then cached.
				if (_key == null)
				{
					// If the XML file is older than the feature that added support for the 'key', fallback to the 
					// original filename:
					string fileName = Path.GetFileName(OriginalFileName);
					if (!String.IsNullOrEmpty(fileName))
					{
						_key = fileName;
					}
					else
					{
						// If a specific filename is not known, use a random key:
						int randomNumber = new Random().Next(1000, 99999999);
						// Random.Next excludes its upper bound, so the key falls in 1000 to
						// 99999998. It is not checked against other keys.
						_key = randomNumber.ToString(CultureInfo.InvariantCulture);
					}
				}
				return _key;
			}
			set
			{
				string key = value;
				// Only keys that contain a backslash are reduced to their file name.
				if (key.Contains(@"\"))
				{
					// watch out for old versions of the XML data that (incorrectly) included
					// the full pathname as the key.  Just take the filename:
					string filename = Path.GetFileName(key);
					if (filename != null)
						key = filename;
				}
				_key = key;
			}
		}

		public double UnshadedPercent(WindowedAccess windowedAccess)
		{
			BaseCalculation calc = CalculationManager.GetCalculationById(IdealUnobstructedPercentCalculation.ColumnId);
			double numerator = 0;
			double denominator = 0;

			// Numerators and denominators are summed over the year before dividing, so each month
			// weighs by its denominator. 3/4 and 1/2 give 4/6 ≈ 0.667, not 0.625.
			for (int i = 0; i < 12; i++)
			{
				ColumnValueData valueData = calc.GetMonthDataValue((Month)i, this, ShadeMitigationType.None, windowedAccess);
				numerator += valueData.Numerator;
				denominator += valueData.Denominator;
			}

			double value;
			// A near-zero denominator yields 0 instead of dividing. The result is then clamped to
			// 0..1.
			if (denominator < 0.0001)
			{
				value = 0;
			} else
			{
				value = numerator / denominator;
			}
			if (value > 1.0)
			{
				value = 1.0;
			}
			else if (value < 0.0)
			{
				value = 0.0;
			}

			return value;
		}

		/// <summary>
		/// True while an image editing/adjustment form is being displayed.
		/// </summary>
		[XmlIgnore]
		public bool EditingInProgress { get; set; }

		#region Test support

		/// <summary>
		/// Set to true upon hitting a Weather Station error.
		/// </summary>
		private bool _loggedWeatherStationError;
		#endregion
	}
}
