/*
 * Defines a report column holding the ideal, unshaded solar radiation summed over one month. The
 * constructor passes the base class a fixed column id, a heading built from resource strings, and
 * a description. GetColumnHeaders builds the header lines from the design data. It appends the
 * time window only when that window is not a full day. GetMonthData returns the text form of
 * GetMonthDataValue, which adds up a month's hourly ideal radiation inside the windowed access.
 */
namespace BrinoTra.Types.ColumnCalculations {
    public class IdealUnshadedSolarRadiationCalculation : BaseSolarRadiationCalculation {

        public IdealUnshadedSolarRadiationCalculation()
            : base(ColumnId,
                string.Format("{0} {1} ({2})", Resources.TextMessages.IdealUnshaded, Resources.TextMessages.SolarRadiation, Resources.TextMessages.kWhPerm2),
                Resources.TextMessages.IDUSRCTheTotalSolarRadiation) { }
        /// <summary>
        /// Fixed id handed to the base constructor. Because it is static readonly, it is set before
        /// any instance is constructed.
        /// </summary>
        public static readonly System.Guid ColumnId = new System.Guid("{225ad0d1-e488-4f3c-b65b-df58b9959c04}");

        public override bool ApplicableToPurpose(BrinoTra.Types.Serialization.Purpose purpose) {
            // The column is offered for every purpose except EcologicalStudies.
            return purpose != Serialization.Purpose.EcologicalStudies;
        }

        public override System.Collections.Generic.List<string> GetColumnHeaders(BrinoTra.Types.Interfaces.IProvideDesignData designData) {
            var list = new System.Collections.Generic.List<string> {
                Resources.TextMessages.IdealUnshaded,
                Resources.TextMessages.SolarRadiation,
                GetIdealAzimuthString(designData),
                GetIdealTiltString(designData),
                Resources.TextMessages.kWhPerm2 + Resources.TextMessages.PerDay
            };

            BrinoTra.Plugin.Types.WindowedAccess wa = designData.WindowedAccess;
            // A full-day window adds no header line; any other window adds its string form as the
            // last line.
            if ( !wa.IsFullDay ) {
                string c = wa.ToString();
                list.Add(c);
            }

            return list;
        }




        public override string GetMonthData(
            BrinoTra.Plugin.Types.Month month,
            BrinoTra.Types.Interfaces.IProvideImageData imageData,
            BrinoTra.Plugin.Types.ShadeMitigationType shadeMitigation,
            BrinoTra.Plugin.Types.WindowedAccess windowedAccess) {
            // Passes the "n2" format and the current culture to ColumnValueData's ToString, so the
            // text and numeric forms come from the same value.
            return GetMonthDataValue(month, imageData, shadeMitigation, windowedAccess).ToString("n2", System.Globalization.CultureInfo.CurrentCulture);
        }

        public override BrinoTra.Plugin.Types.ColumnValueData GetMonthDataValue(
            BrinoTra.Plugin.Types.Month month,
            BrinoTra.Types.Interfaces.IProvideImageData imageData,
            BrinoTra.Plugin.Types.ShadeMitigationType shadeMitigation,
            BrinoTra.Plugin.Types.WindowedAccess windowedAccess) {
            double solarRadiation = 0.0;


            // A month outside the window skips the loop and yields 0.
            if ( windowedAccess.IsInRange(month) ) {
                // The Month value is cast to int to index the month list, so that list must hold
                // the months in enum order.
                BrinoTra.Types.Serialization.HourlyData[] hda = imageData.MonthDataCollection[(int)month].HourData;
                int startHour = 0;
                int endHour = 23;
                // A full day sums hours 0 through 23. A partial window uses its start and end
                // hours converted to int, both inclusive; for example, start 9 and end 15 add
                // seven hourly values.
                if ( !windowedAccess.IsFullDay ) {
                    startHour = (int)windowedAccess.StartHour;
                    endHour = (int)windowedAccess.EndHour;
                }
                for ( int hour = startHour;
                    hour <= endHour;
                    hour++ ) {
                    solarRadiation += hda[hour].IdealSolarRadiation;
                }
            }

            // Wraps the sum as a double-valued column value.
            return new BrinoTra.Plugin.Types.ColumnValueData(BrinoTra.Plugin.Types.ColumnValueDataType.DoubleValue, solarRadiation, 1);
        }
    }
}
