/*
 * A half-hour sample time made of an hour, a half-past flag and an undefined flag. The
 * parameterless constructor sets the undefined flag, and either property setter clears it.
 * TimeIndex orders samples, ToString and Parse convert to and from a clock-time string, and Equals
 * compares all three fields. The static Undefined instance serves as a shared marker for no time.
 */
using System;
using System.Xml.Serialization;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using BrinoTra.Types.Resources;

namespace BrinoTra.Types.Serialization
{
    [Serializable]
    [XmlType(TypeName = XmlTypeNames.SampleHourType, Namespace = XmlTypeNames.SchemaUrl)]
    [SuppressMessage("Microsoft.Serialization", "CA2238:ImplementSerializationMethodsCorrectly")]
    [SuppressMessage("Microsoft.Serialization", "CA2240:ImplementISerializableCorrectly")]
    [SuppressMessage("Microsoft.Serialization", "CA2229:ImplementSerializationConstructors")]

    public class SampleHour : ICloneable
    {
        private bool undefined;
        private int hourField;
        private bool halfHourField;

        /// <summary>
        /// The flag is set through the field rather than the properties, whose setters would clear
        /// it.
        /// </summary>
        public static readonly SampleHour Undefined = new SampleHour{undefined = true};

        public SampleHour()
        {
            undefined = true;
        }

        public SampleHour(int hour, bool halfHour)
        {
            Hour = hour;
            HalfHour = halfHour;
            undefined = false;
        }

        #region Properties

        [XmlAttribute]
        public int Hour
        {
            get { return hourField; }
            set
            {
                undefined = false;
                // Hour 24 is stored as 0, so the end of a day is the same as its start.
                hourField = (value == 24) ? 0 : value;
            }
        }

        [XmlAttribute]
        public bool HalfHour
        {
            get { return halfHourField; }
            set
            {
                undefined = false;
                halfHourField = value;
            }
        }

        /// <summary>
        /// A unique ordered time index
        /// </summary>
        /// <value>
        /// The time index
        /// </value>
        [XmlIgnore]
        public int TimeIndex => (hourField *2) + (halfHourField ? 1 : 0);
        #endregion

        #region Overridden Methods

        public override string ToString()
        {
            var today = DateTime.Today;
            // Example: hour 13 with HalfHour prints "1:30 PM". A stored hour outside 0 to 23 makes
            // the DateTime constructor throw.
            var actual = new DateTime(today.Year, today.Month, today.Day,
                hourField, halfHourField ? 30 : 0, 0);
            return actual.ToString(@"h:mm tt", CultureInfo.InvariantCulture);
        }

        public static SampleHour Parse(string stringRepresentation)
        {
            if (DateTime.TryParse(stringRepresentation, out var parsed))
            {
                // Any minute other than 30 counts as on the hour, so "9:15" becomes 9:00. The
                // string is read with the current culture, and any date part is ignored.
                return new SampleHour(parsed.Hour, parsed.Minute == 30);
            }

            throw new FormatException("Could not parse SampleHour string representation");
        }

        [SuppressMessage("Design", "CA1062")]
        public override bool Equals(object obj)
        {
            var other = obj as SampleHour;
            if (other == null)
            {
                return false;
            }

            // The undefined flag is compared as well. A parameterless instance and one set to hour
            // 0 therefore differ, even though both print 12:00 AM.
            return
                Hour == other.Hour &&
                HalfHour == other.HalfHour &&
                undefined == other.undefined;
        }

        public override int GetHashCode()
        {
            // The hash comes from the clock text, so undefined and hour-0 instances share a hash,
            // and Equals then tells them apart.
            return ToString().GetHashCode();
        }
        #endregion

        public object Clone()
        {
            // The undefined flag is copied after construction, because the constructor always
            // clears it.
            return new SampleHour(hourField, halfHourField) {undefined = this.undefined};
        }

    }
}
