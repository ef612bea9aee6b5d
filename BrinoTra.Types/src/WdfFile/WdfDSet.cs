/*
 * Holds one hourly weather record and reads or writes it as 13 bytes: a 64-bit word packing direct
 * and diffuse radiation, wind speed and albedo, then a 16-bit temperature, a 16-bit packed date
 * and a one-byte hour. WriteToStream and ReadFromStream use the same field order, and each must
 * keep matching the other for records to round-trip.
 */
using System;
using System.IO;

namespace BrinoTra.Types.WdfFile
{
	public class WdfDSet
	{
		private void DeserializeDValues(long serializedDValues)
		{
			// The masks take direct radiation from bits 0-12, diffuse from bits 14-27, wind speed
			// from bits 28-37 and albedo from bits 38-47.
			this.DirectRadiation = (short)(serializedDValues & 0x1FFF);
			this.DiffuseRadiation = (short)((serializedDValues & 0xFFFC000) >> 14);
			this.WindSpeed = (short)((serializedDValues & 0x3FF0000000) >> 28);
			this.Albedo = (short)((serializedDValues & 0xFFC000000000) >> 38);
		}

		private long SerializeDValues()
		{
			return this.DirectRadiation + ((long)this.DiffuseRadiation << 14) +
				((long)this.WindSpeed << 28) + ((long)this.Albedo << 38);
		}

		private static DateTime DeserializeDateTime(short date, byte hour)
		{
			// Year is in bits 0-6, day in bits 7-11 and month in bits 12-15. Months 8-12 set the
			// sign bit, but the masks still recover each field.
			int year = date & 0x7F;
			int day = (date & 0xF80) >> 7;
			int month = ((date & 0xF000) >> 12);

			// A two-digit year below 50 maps to the 2000s and any other to the 1900s, so 5 becomes
			// 2005 and 98 becomes 1998.
			return new DateTime(year + (year < 50 ? 2000 : 1900), month, day, hour, 0, 0);
		}

		private static void SerializeDateTime(DateTime dateTime, out short date, out byte hour)
		{
			byte year;
			if(dateTime.Year >= 2000)
				year = (byte)(dateTime.Year - 2000);
			else
				year = (byte)(dateTime.Year - 1900);
			// Example: 15 March 2005 gives 5 + (15 << 7) + (3 << 12) = 5 + 1920 + 12288 = 14213.
			// Minutes and seconds are dropped.
			date =(short) (year + (dateTime.Day << 7) + (dateTime.Month << 12));

			hour = (byte)dateTime.Hour;
		}

		public void WriteToStream(Stream stream)
		{
			BinaryWriter writer = new BinaryWriter(stream);
			long longValue = SerializeDValues();
			writer.Write(longValue);
			writer.Write(AmbientDryBulbTemp);
			short shortDate;
			byte byteHour;
			SerializeDateTime(Date, out shortDate, out byteHour);
			writer.Write(shortDate);
			writer.Write(byteHour);
			writer.Flush();
		}

		public static WdfDSet ReadFromStream(Stream stream)
		{
			BinaryReader reader = new BinaryReader(stream);
			WdfDSet result = new WdfDSet();
			long serializedDValues = reader.ReadInt64();
			result.DeserializeDValues(serializedDValues);
			result.AmbientDryBulbTemp = reader.ReadInt16();
			short date = reader.ReadInt16();
			byte hour = reader.ReadByte();
			result.Date = DeserializeDateTime(date, hour);
			return result;
		}

		public short DirectRadiation;
		public short DiffuseRadiation;
		public short AmbientDryBulbTemp;
		public short WindSpeed;
		public short Albedo;
		public System.DateTime Date;
	}
}
