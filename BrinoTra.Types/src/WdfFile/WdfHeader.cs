/*
 * Station metadata written at the start of a weather data file. It contains a zero byte, then
 * version, WMO, city, state, country, time zone, latitude, longitude, elevation and source, in
 * BinaryWriter encoding. ReadFromStream skips the leading byte and reads the remaining fields in
 * the same order. It reads the source string only when the version is not "2.0", so a 2.0 header
 * ends after the elevation. The properties expose each field without checks, so a header must be
 * filled in before it is written.
 */
using System;
using System.IO;

namespace BrinoTra.Types.WdfFile
{
	public class WdfHeader
	{
		/// <summary>
		/// New headers default to "2.1". Any version other than "2.0" tells the reader that a
		/// source string follows the elevation.
		/// </summary>
		private string version = "2.1";

		public WdfHeader()
		{

		}

		/// <summary>
		/// This is the constant leading byte that WriteToStream emits and ReadFromStream discards.
		/// </summary>
		private const byte zero = 0;

		private string wmoField;

		private string cityField;

		private string stateField;

		private string countryField;

		private double timeZoneField;

		private LatitudeType latitudeField;

		private LongitudeType longitudeField;

		private int elevationField;

		private string source;

		/// <summary>
		/// BinaryWriter length-prefixes each string and throws on a null one. Every string field,
		/// and both coordinates, must therefore be set before writing.
		/// </summary>
		public void WriteToStream(Stream stream)
		{
			BinaryWriter binaryWriter = new BinaryWriter(stream);
			binaryWriter.Write((byte)0);
			binaryWriter.Write(this.version);
			binaryWriter.Write(this.wmoField);
			binaryWriter.Write(this.cityField);
			binaryWriter.Write(this.stateField);
			binaryWriter.Write(this.countryField);
			// The time zone is an 8-byte double. Each coordinate is written as three 4-byte ints,
			// with the direction stored as the enum's integer value.
			binaryWriter.Write(this.timeZoneField);
			binaryWriter.Write(this.latitudeField.Degrees);
			binaryWriter.Write(this.latitudeField.Minutes);
			binaryWriter.Write((int)this.latitudeField.Direction);
			binaryWriter.Write(this.longitudeField.Degrees);
			binaryWriter.Write(this.longitudeField.Minutes);
			binaryWriter.Write((int)this.longitudeField.Direction);
			binaryWriter.Write(this.elevationField);
			binaryWriter.Write(this.source);
			binaryWriter.Flush();
		}

		public static WdfHeader ReadFromStream(Stream stream)
		{
			BinaryReader binaryReader = new BinaryReader(stream);
			// The leading byte is read and discarded without checking its value.
			binaryReader.ReadByte();
			return WdfHeader.ReadFromStreamV2(binaryReader);
		}

		private static WdfHeader ReadFromStreamV2(BinaryReader reader)
		{
			WdfHeader wdfHeader = new WdfHeader();
			// The version is read first because it decides whether a source string is present at
			// the end.
			wdfHeader.version = reader.ReadString();
			wdfHeader.wmoField = reader.ReadString();
			wdfHeader.cityField = reader.ReadString();
			wdfHeader.stateField = reader.ReadString();
			wdfHeader.countryField = reader.ReadString();
			wdfHeader.timeZoneField = reader.ReadDouble();
			wdfHeader.latitudeField = new LatitudeType();
			wdfHeader.latitudeField.Degrees = reader.ReadInt32();
			wdfHeader.latitudeField.Minutes = reader.ReadInt32();
			wdfHeader.latitudeField.Direction = (LatitudeDirection)reader.ReadInt32();
			wdfHeader.longitudeField = new LongitudeType();
			wdfHeader.longitudeField.Degrees = reader.ReadInt32();
			wdfHeader.longitudeField.Minutes = reader.ReadInt32();
			wdfHeader.longitudeField.Direction = (LongitudeDirection)reader.ReadInt32();
			wdfHeader.elevationField = reader.ReadInt32();
			if (!wdfHeader.version.Equals("2.0"))
			{
				wdfHeader.source = reader.ReadString();
			}
			return wdfHeader;
		}

		public byte Zero => WdfHeader.zero;

		public string Version
		{
			get
			{
				return this.version;
			}
			set
			{
				this.version = value;
			}
		}

		public string WMO
		{
			get
			{
				return this.wmoField;
			}
			set
			{
				this.wmoField = value;
			}
		}

		public string City
		{
			get
			{
				return this.cityField;
			}
			set
			{
				this.cityField = value;
			}
		}

		public string State
		{
			get
			{
				return this.stateField;
			}
			set
			{
				this.stateField = value;
			}
		}

		public string Country
		{
			get
			{
				return this.countryField;
			}
			set
			{
				this.countryField = value;
			}
		}

		public double TimeZone
		{
			get
			{
				return this.timeZoneField;
			}
			set
			{
				this.timeZoneField = value;
			}
		}

		public LatitudeType Latitude
		{
			get
			{
				return this.latitudeField;
			}
			set
			{
				this.latitudeField = value;
			}
		}

		public LongitudeType Longitude
		{
			get
			{
				return this.longitudeField;
			}
			set
			{
				this.longitudeField = value;
			}
		}

		public int Elevation
		{
			get
			{
				return this.elevationField;
			}
			set
			{
				this.elevationField = value;
			}
		}

		public string Source
		{
			get
			{
				return this.source;
			}
			set
			{
				this.source = value;
			}
		}

		public override string ToString()
		{
			// Coordinates are shown as signed decimal degrees to three places, for example
			// -33.500/-97.250. The method throws if Latitude or Longitude is null.
			return $"{WMO} - {City}, {State}, {Country}, ({Latitude.ToDouble().ToString("n3")}/{Longitude.ToDouble().ToString("n3")})";
		}
	}
}
