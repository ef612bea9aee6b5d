/*
 * Defines XML-serializable data types for template references, user points and weather stations.
 * ImageInfo stores a picture either as a base64 PNG string or as a decoded Image and fills in the
 * missing form on demand. OffsetFactor stores a point as polar coordinates around a reference
 * point, together with the distance they were measured against, and can map it back to a fisheye
 * or rectilinear position. TemplateReference re-expresses its DataOffset points relative to a
 * level position and can group them by month and time slot. WeatherStation converts elevation
 * between metres and feet and reads extreme temperatures from an embedded text resource.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization.Obsolete;


namespace BrinoTra.Types.Serialization
{
	#region Image With Base64

	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "ImageInfoType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class ImageInfo : IDisposable, ICloneable
	{
		/// <summary>
		/// Either field may be null; the ImageData getter and GetImage each build the missing form
		/// from the other when it is first needed.
		/// </summary>
		private string _imageData;
		private Image _image;

		public ImageInfo()
		{
		}

		public ImageInfo(string imageData)
		{
			// Nothing is decoded here; GetImage decodes the string on first use.
			_imageData = imageData;
			_image?.Dispose();
			_image = null;
		}

		public ImageInfo(Image image)
		{
			// A null image makes the Clone call throw NullReferenceException.
			_image = (Image)image.Clone();// Clone so we own it, and don't dispose user's
		}

		public object Clone()
		{
			// Going through GetImage decodes a string-only instance first, and the
			// ImageInfo(Image) constructor clones that image again, so the copy never shares the
			// Image this instance disposes; with nothing stored, or undecodable data, the copy is
			// empty.
			var image = GetImage();
			return image != null ? new ImageInfo(image) : new ImageInfo();
		}
		

		[System.Xml.Serialization.XmlElement]
		public string ImageData
		{
			get
			{
				// Encoding happens only when no string is held yet, and the result is cached for
				// later reads.
				if (_imageData == null && _image != null)
				{
					_imageData = ConvertImageToBase64String(_image);
				}
				return _imageData;
			}
			set
			{
				_imageData = value;
				// Replacing the string disposes the old decoded image, so GetImage decodes the new
				// value instead of returning a stale picture.
				if (_image != null && !_alreadyDisposed)
				{
					_image.Dispose();
				}
				_image = null;
			}
		}

		private static string ConvertImageToBase64String(Image image)
		{
			using (var memoryStream = new MemoryStream())
			{
				// After Save the stream Position equals the number of bytes written, so the array
				// is sized from it before rewinding; if Save writes 1,024 bytes, the array holds
				// those 1,024 bytes.
				image.Save(memoryStream, ImageFormat.Png);
				var byteArray = new byte[memoryStream.Position];
				memoryStream.Position = 0;
				memoryStream.Read(byteArray, 0, byteArray.Length);
				return Convert.ToBase64String(byteArray);
			}
		}

		private void ConvertBase64StringToImage()
		{
			try
			{
				// The stream is left open because Image.FromStream needs its stream for the
				// image's lifetime; bad base64 or non-image bytes land in the catch, which clears
				// both fields so GetImage and ImageData then return null.
				var bytes = Convert.FromBase64String(_imageData);
				var memoryStream = new MemoryStream();
				memoryStream.Write(bytes, 0, bytes.Length);
				memoryStream.Position = 0;
				_image = Image.FromStream(memoryStream);
			}
			catch
			{
				_imageData = null;
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
			}
		}

		public Image GetImage()
		{
			// The returned Image is the same instance that Dispose on this object disposes, so it
			// is shared rather than handed over.
			if (_image != null)
			{
				return _image;
			}
			if (_imageData != null)
			{
				ConvertBase64StringToImage();
			}
			return _image;
		}


		~ImageInfo()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private bool _alreadyDisposed;
		/// <summary>
		/// The flag makes repeated Dispose calls no-ops; when called from the finalizer the Image
		/// is not touched.
		/// </summary>
		private void Dispose(bool isDisposing)
		{
			if (_alreadyDisposed)
			{
				return;
			}

			if (isDisposing)
			{
				if (_image != null)
				{
					_image.Dispose();
					_image = null;
				}
			}

			_alreadyDisposed = true;
		}
	}
	#endregion Image With Base64

	#region DataOffset

	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "OffsetFactor", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class OffsetFactor : ICloneable
	{
		public OffsetFactor()
		{
			// Coordinates starts non-null so Clone, ToString and SameLocation can read it.
			Coordinates = new PolarCoordinates();
		}

		public OffsetFactor(PointF referencePoint, PointF pointOfInterest, double sizingReferenceDistance)
		{
			// Only a reference point exactly equal to GeneralHelpers.OriginF gives an Origin
			// offset; every other point gives Level.
			Update(referencePoint == GeneralHelpers.OriginF ? OffsetReference.Origin : OffsetReference.Level, referencePoint, pointOfInterest, sizingReferenceDistance);
		}
		
		protected OffsetFactor(OffsetFactor source)
		{
			Update(source);
		}

		protected void Update(OffsetFactor source)
		{
			OffsetReference = source.OffsetReference;
			ReferencePoint = source.ReferencePoint;
			SizingReferenceDistance = source.SizingReferenceDistance;
			ImageType = source.ImageType;
			Azimuth = source.Azimuth;
			Elevation = source.Elevation;
			Coordinates = new PolarCoordinates(source.Coordinates.AngleInRadians, source.Coordinates.Distance); // Deep copy
		}

		public virtual void Update(OffsetReference offsetReference, PointF referencePoint, PointF pointOfInterest, double sizingReferenceDistance)
		{
			ReferencePoint = referencePoint;
			// Y is taken as reference minus point because image Y grows downward, giving
			// counterclockwise angles: reference (100,100) to (110,90) gives dx 10, dy 10, angle
			// π/4; to (90,90) gives atan(-1)+π = 3π/4; to (110,110) gives -π/4, not 7π/4.
			var xDistanceToPoint = pointOfInterest.X - referencePoint.X;
			var yDistanceToPoint = referencePoint.Y - pointOfInterest.Y;
			var distanceToReference = GeneralHelpers.DistanceBetweenPoints(pointOfInterest, referencePoint);
			double referenceAngleWRTZero;
			// A near-vertical offset (|dx| under 0.00001) avoids dividing by zero and maps to π/2
			// above or 3π/2 below; a point equal to the reference gets π/2 with distance zero.
			if (Math.Abs(xDistanceToPoint) < 0.00001)
			{
				referenceAngleWRTZero = yDistanceToPoint >= 0 ? Math.PI / 2 : 3 * Math.PI / 2;
			}
			else
			{
				var quadrantAdjust3TO4 = 0.0;
				if (xDistanceToPoint < 0)
				{
					quadrantAdjust3TO4 = Math.PI;
				}
				referenceAngleWRTZero = Math.Atan(yDistanceToPoint / (double)xDistanceToPoint) + quadrantAdjust3TO4;
			}

			Update(offsetReference, distanceToReference, sizingReferenceDistance, referenceAngleWRTZero);
		}

		public OffsetFactor(OffsetReference offsetReference, double distanceToReference, double sizingReferenceDistance, double referenceAngleWRTZero)
		{
			Update(offsetReference, distanceToReference, sizingReferenceDistance, referenceAngleWRTZero);
		}

		/// <summary>
		/// Only the reference kind, polar coordinates and sizing distance change; ReferencePoint,
		/// ImageType, Azimuth and Elevation keep their current values.
		/// </summary>
		private void Update(OffsetReference offsetReference, double distanceToReference, double sizingReferenceDistance, double referenceAngleWRTZero)
		{
			OffsetReference = offsetReference;
			Coordinates = new PolarCoordinates(referenceAngleWRTZero, distanceToReference);
			SizingReferenceDistance = sizingReferenceDistance;
		}

		public bool SameLocation(OffsetFactor offsetToCompare)
		{
			bool returnBool;
			// Only this instance's ImageType picks the test, so a.SameLocation(b) and
			// b.SameLocation(a) can differ when the two image types differ; the non-rectilinear
			// path also relies on PolarCoordinates.Equals.
			if (ImageType == ImageType.Rectilinear)
			{ // Do some compare in azi/elev with tolerance on them
				returnBool = GeneralHelpers.WithinTolerance(Azimuth, offsetToCompare.Azimuth, 0.01) &&
				             GeneralHelpers.WithinTolerance(Elevation, offsetToCompare.Elevation, 0.01);
			}
			else
			{
				returnBool = (offsetToCompare.OffsetReference == OffsetReference &&
				        Math.Abs(offsetToCompare.SizingReferenceDistance - SizingReferenceDistance) < 0.00001 &&
				        offsetToCompare.Coordinates.Equals(Coordinates));
			}
			return returnBool;
		}

		[System.Xml.Serialization.XmlElement]
		public OffsetReference OffsetReference { get; set; }

		[System.Xml.Serialization.XmlElement]
		public double SizingReferenceDistance { get; set; } //Height of fisheye or width of rectilinear.

		[System.Xml.Serialization.XmlElement]
		public PointF ReferencePoint { get; set; } //Bottom of fisheye or level for rectilinear

		[System.Xml.Serialization.XmlElement]
		public PolarCoordinates Coordinates { get; set; }

		private ImageType _imageType;
		public ImageType ImageType
		{
			get
			{
				return _imageType;
			}
			set
			{
				_imageType = value;
			}
		}

		public double Elevation { get; set; }

		public double Azimuth { get; set; }
		
		/// <summary>
		/// Does a deep copy of this instance.
		/// </summary>
		public virtual object Clone()
		{
			// Copies the same fields as the protected Update(OffsetFactor), with a new
			// PolarCoordinates so the copy and original never share one.
			return new OffsetFactor
			{
				Coordinates = new PolarCoordinates(Coordinates.AngleInRadians, Coordinates.Distance),
				OffsetReference = OffsetReference,
				ReferencePoint = ReferencePoint,
				SizingReferenceDistance = SizingReferenceDistance,
				ImageType = ImageType,
				Azimuth = Azimuth,
				Elevation = Elevation
			};
		}

		public PointF FisheyePoint(PointF referencePoint, double currentReferenceDistance)
		{
			// The stored distance is scaled by the ratio of current to sizing distance: stored 50
			// at sizing 200, drawn with 400, lands 100 away; Y is negated back into image
			// coordinates. A zero SizingReferenceDistance gives infinite or NaN coordinates, not
			// an exception.
			var ratioToSizingReference = currentReferenceDistance / SizingReferenceDistance;
			var distance = Coordinates.Distance * ratioToSizingReference;
			var x = (float)(distance * Math.Cos(Coordinates.AngleInRadians) + referencePoint.X);
			var y = (float)(-distance * Math.Sin(Coordinates.AngleInRadians) + referencePoint.Y);
			return new PointF(x, y);
		}

		public PointF RectilinearPoint(RectangleF bounds)
		{
			// Scales the point from Rectilinear's own size to the bounds size; a bounds twice
			// Rectilinear.Width doubles X. The bounds location is not added, so the result is
			// relative to its top-left corner.
			var xFactor = bounds.Width / Rectilinear.Width;
			var yFactor = bounds.Height / Rectilinear.Height;
			var point = Rectilinear.Point(Azimuth, Elevation);
			point.X *= xFactor;
			point.Y *= yFactor;
			return point;
		}

		public PointF RectilinearPoint()
		{
			return Rectilinear.Point(Azimuth, Elevation);
		}

		public override string ToString()
		{
			return string.Format(CultureInfo.CurrentCulture, "{0:0.00}@{1:0.00} Radians", Coordinates.Distance, Coordinates.AngleInRadians);
		}
	}


	/// <summary>
	/// This structure is used when building a template image from an existing template. It references the pixel location originally from the template image.
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "DataPointType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class DataOffset : BaseDataOffset
	{
		public DataOffset()
		{
		}

		/// <summary>
		/// A position-only point gets Month.Undefined, SampleHour.Undefined and a value of zero.
		/// </summary>
		public DataOffset(OffsetFactor pointOffset)
			: this(Month.Undefined, SampleHour.Undefined, 0, pointOffset)
		{
		}

		public DataOffset(Month month, SampleHour sampleHour, double value, OffsetFactor pointOffset)
			: base(pointOffset)
		{
			Month = month;
			Time = sampleHour;
			SolarValue = value;
		}

		public Month Month { get; set; }
		public SampleHour Time { get; set; }
		[System.Xml.Serialization.XmlElement("Value")]
		public double SolarValue { get; set; }
	}
	#endregion DataOffset

	#region TemplateInfo
	/// <summary>
	/// So classes can determine when a new template is needed
	/// </summary>
	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "TemplateInfoType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class TemplateInfo : ICloneable, IEquatable<TemplateInfo>
	{
		public TemplateInfo()
		{
		}

		public TemplateInfo(TemplateIdentity latitude, Hemisphere hemisphere, Purpose purpose)
		{
			TemplateIdentity = latitude;
			Hemisphere = hemisphere;
			Purpose = purpose;
		}

		[System.Xml.Serialization.XmlElement("Latitude")]
		public TemplateIdentity TemplateIdentity { get; set; }

		public Hemisphere Hemisphere { get; set; }

		public Purpose Purpose { get; set; }

		public override string ToString()
		{
			// Any hemisphere other than Northern is shown as South.
			var hemisphere = Hemisphere == Hemisphere.Northern
				? TextMessages.North
				: TextMessages.South;

			var purpose = EnumToString.Convert(Purpose);

			return string.Format(CultureInfo.CurrentCulture, "{0} {1}, " + TextMessages.PurposeWC + " {2}", EnumToString.Convert(TemplateIdentity), hemisphere, purpose);
		}

		public object Clone()
		{
			return MemberwiseClone(); // This should be everything
		}

		public bool Equals(TemplateInfo other)
		{
			// A null other throws NullReferenceException; all three fields must match.
			if (TemplateIdentity == other.TemplateIdentity)
			{
				if (Hemisphere == other.Hemisphere)
				{
					if (Purpose == other.Purpose)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	#endregion TemplateInfo

	#region TemplateInformationAndPoints
	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "TemplateReferenceType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	[System.Xml.Serialization.XmlRoot(ElementName = "TemplateReference", Namespace = "http://schemas.brinotra.com/templateReference/1.2", IsNullable = false)]
	public class TemplateReference : BaseTemplateReference
	{
		public TemplateReference()
		{
		}

		public TemplateReference(TemplateInfo info, Image image)
		{
			// ImageInfo clones the given image, so the caller keeps ownership of its own image.
			TemplateInfo = info;
			_imageInfo = new ImageInfo(image);
		}

		public TemplateInfo TemplateInfo
		{
			get;
			set;
		}

		[System.Xml.Serialization.XmlArrayItem("DataPoint", IsNullable = false)]
		public DataOffset[] DataPoints { get; set; }

		public DataOffset[][] GetOrderedDataPoints(PointF levelPosition, double referenceDistance)
		{
			// The result is indexed [month][time slot], 12 by 48; a Month casting outside 0–11 or
			// a TimeIndex outside 0–47 throws, a later point with the same month and slot
			// overwrites an earlier one, and unfilled slots stay null.
			var orderedDataOffsets = new DataOffset[12][];
			FillMonthDictionary(orderedDataOffsets);
			foreach (var dataOffset in DataPoints)
			{
				var offsetForLevel = ConvertDataOffset(dataOffset, levelPosition, referenceDistance);
				orderedDataOffsets[(int)dataOffset.Month][dataOffset.Time.TimeIndex] = offsetForLevel;
			}

			return orderedDataOffsets;
		}

		private DataOffset ConvertDataOffset(DataOffset dataOffset, PointF levelPosition, double referenceDistance)
		{
			// Level-referenced points come back as the same instance, not a copy.
			if (dataOffset.Offset.OffsetReference == OffsetReference.Level)
			{
				return dataOffset;
			}

			// An Origin point is first rebuilt as an absolute position with the template image
			// height as the current reference distance, then measured again from levelPosition
			// against referenceDistance; this needs the template image to decode, otherwise
			// GetImage returns null and Height throws.
			var referencePoint = GeneralHelpers.OriginF;
			var pointFisheyeSize = dataOffset.Offset.FisheyePoint(referencePoint, ImageInfo.GetImage().Height);

			// The new offset is Level-referenced unless levelPosition is exactly the origin.
			var pointOffset = new OffsetFactor(levelPosition, pointFisheyeSize, referenceDistance);

			return new DataOffset(dataOffset.Month, dataOffset.Time, dataOffset.SolarValue, pointOffset);
		}

		public override System.Collections.Generic.List<OffsetFactor> ConvertDataOffsets(PointF levelPosition, double referenceDistance)
		{
			var offsets = new System.Collections.Generic.List<OffsetFactor>();
			foreach (var dataOffset in DataPoints)
			{
				// The list keeps the order of DataPoints and uses the same per-point conversion as
				// GetOrderedDataPoints.
				offsets.Add(ConvertDataOffset(dataOffset, levelPosition, referenceDistance).Offset);
			}
			return offsets;
		}

		private static void FillMonthDictionary(DataOffset[][] dataOffsets)
		{
			for (var i = 0; i < 12; i++)
			{
				// Each month gets 48 slots, matching the TimeIndex range that GetOrderedDataPoints
				// writes into.
				dataOffsets[i] = new DataOffset[48];
			}
		}
	}
	#endregion TemplateInformationAndPoints

	#region UserStructures

	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "UserDataPointType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class UserDataPoints
	{
		public UserDataPoints()
		{
		}

		/// <summary>
		/// The given offsets and list are stored as references, not copies.
		/// </summary>
		public UserDataPoints(OffsetFactor levelOffset, OffsetFactor compassOffset, System.Collections.Generic.List<OffsetFactor> dataPointOffsets)
		{
			LevelOffset = levelOffset;
			CompassOffset = compassOffset;
			DataPointOffsets = dataPointOffsets;
		}

		public OffsetFactor LevelOffset { get; set; }

		public OffsetFactor CompassOffset { get; set; }

		[System.Xml.Serialization.XmlElement("DataPointOffset")]
		public System.Collections.Generic.List<OffsetFactor> DataPointOffsets { get; set; }
	}
	#endregion UserStructures

	#region WeatherStation

	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "WeatherStationType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class WeatherStation : CityStateLocation
	{
		public WeatherStation()
		{
		}

		public WeatherStation(string city, string state, string country, double latitude, double longitude, string wmoNumber, double elevation,
			string source)
			: base(city, state, country, latitude, longitude)
		{
			WmoNumber = wmoNumber;
			ElevationMetric = elevation;
			Source = source;
		}

		public string WmoNumber { get; set; }

		public bool Override { get; set; }

		[System.Xml.Serialization.XmlElement("Elevation")]
		public double ElevationMetric { get; set; }

		[System.Xml.Serialization.XmlIgnore]
		public double ElevationEnglish
		{
			get
			{
				// The factor is feet per metre: 100 m reads as about 328.08 ft, and the setter
				// divides by the same factor so values round-trip.
				return ElevationMetric * 3.2808399200439453;
			}
			set
			{
				ElevationMetric = value / 3.2808399200439453;
			}
		}

		public string Source { get; set; }

		public static ExtremeTemperatures GetExtremeTemperatures(string wmo)
		{
			// Returns null when the WMO number is not found or the resource is missing.
			if (GetExtremeMinMax(wmo, out var min, out var max))
			{
				return new ExtremeTemperatures
				{
					MinTemperatureInC = min,
					MaxTemperatureInC = max,
					Override = false
				};
			}

			return null;
		}

		private static bool GetExtremeMinMax(string wmoNumber, out double min, out double max)
		{
			min = 0;
			max = 0;
			// The resource is read and scanned in full on every call. Lines split on CR and LF
			// with empty ones dropped, fields on single spaces; the first field is compared
			// exactly with the WMO number, and the fourth and fifth are parsed as min and max. The
			// first matching line wins; a matching line with fewer than five fields or non-numeric
			// values throws.
			using (var stream = System.Reflection.Assembly.GetAssembly(typeof(WeatherStation)).GetManifestResourceStream("BrinoTra.Types.Resources.ExtremeMinMaxTemperatures.txt"))
			{
				if (stream != null)
				{
					using (var reader = new StreamReader(stream))
					{
						var allLines = reader.ReadToEnd();
						foreach (var line in allLines.Split(new[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries))
						{
							var split = line.Split(' ');
							if (split[0].Equals(wmoNumber))
							{
								min = double.Parse(split[3], CultureInfo.InvariantCulture);
								max = double.Parse(split[4], CultureInfo.InvariantCulture);
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		public double[][] YearlyTemperature { get; set; }

		public override string ToString()
		{
			var displayString = string.Empty;
			// Joins the non-empty parts with " - ": Country "USA", State "" and City "Denver" give
			// "USA - Denver"; a null part throws because Length is read.
			if (Country.Length > 0)
			{
				displayString = Country;
			}
			if (State.Length > 0)
			{
				if (displayString.Length > 0)
				{
					displayString += " - ";
				}
				displayString += State;
			}
			if (City.Length > 0)
			{
				if (displayString.Length > 0)
				{
					displayString += " - ";
				}
				displayString += City;
			}
			return displayString;
		}

		/// <summary>
		/// This is a really fast way to nearly take care of the cloning if adding items on new version of API(moved from Serialization).
		/// </summary>
		/// <returns></returns>
		public WeatherStation DeepCopy()
		{
			WeatherStation copy;
			// The copy holds only what XmlSerializer writes, so XmlIgnore members such as
			// ElevationEnglish come back only through ElevationMetric.
			var serializer = new System.Xml.Serialization.XmlSerializer(typeof(WeatherStation));
			using (var stream = new MemoryStream())
			{
				serializer.Serialize(stream, this);
				stream.Position = 0;
				copy = (WeatherStation)serializer.Deserialize(stream);
			}
			return copy;
		}
	}
	#endregion WeatherStation
}

namespace BrinoTra.Types.Serialization.Obsolete
{
	[Serializable]
	[System.Xml.Serialization.XmlType(TypeName = "ZipCodeLocationType", Namespace = "http://schemas.brinotra.com/templateReference/1.2")]
	public class ZipCodeLocation : CityStateLocation
	{
		public ZipCodeLocation()
		{
		}

		/// <summary>
		/// The country is fixed to TextMessages.USA.
		/// </summary>
		public ZipCodeLocation(string zipCode, string city, string state, double latitude, double longitude)
			: base(city, state, TextMessages.USA, latitude, longitude)
		{
			ZipCode = zipCode;
		}

		public string ZipCode { get; set; }
	}
}
