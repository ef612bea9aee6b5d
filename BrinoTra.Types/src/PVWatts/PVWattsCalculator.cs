/*
 * Runs a PVWatts-style photovoltaic simulation over a year of hourly climate records and reduces
 * it to a 12 × 24 month-by-hour table. CalculateHourly clamps the rating and derate inputs, then
 * looks up the per-site geometry result in a static cache. On a miss, CalculateHourlyStep1 walks
 * every day's 24 records, places the sun for each daylight hour, and computes plane-of-array
 * irradiance, cell temperature, DC power and AC power. It does this twice: once for total
 * radiation and once for the diffuse part alone. The per-day sums are cached, and each call then
 * scales them by its own rating and derate, so those two inputs never enter the cache key.
 */
using System;
using System.Linq;
using BrinoTra.Types.Serialization;
using BrinoTra.Types.WdfFile;
using BrinoTra.Plugin.Types;

namespace BrinoTra.Types.PVWatts
{
    /// <summary>
    /// Contains the results of a PVWatts simulation at a specific Month/Hour
    /// </summary>
    public class PVWattsResultHourly
    {
        private readonly Month _month;

        public Month Month
        {
            get { return _month; }
        }

        private readonly SampleHour _hour;

        /// <summary>
        /// Data hour
        /// </summary>
        public SampleHour Hour
        {
            get { return _hour; }
        }

        /// <summary>
        /// Data solar radiation in kW/m^2
        /// </summary>
        public double SolarRadiation { get; set; }
        /// <summary>
        /// Data diffuse solar radiation in kW/m^2
        /// </summary>
        public double DiffuseSolarRadiation { get; set; }
        /// <summary>
        /// Data AC power in kW
        /// </summary>
        public double ACEnergy { get; set; }
        /// <summary>
        /// Data diffuse AC power in kW
        /// </summary>
        public double DiffuseACEnergy { get; set; }

        /// <summary>
        /// Stores the arguments unchanged; the argument order (radiation, AC, diffuse radiation,
        /// diffuse AC) differs from the property declaration order, so callers must match it.
        /// </summary>
        public PVWattsResultHourly(Month month, SampleHour hour, double solarRadiation, double acEnergy, double diffuseSolarRadiation, double diffuseACEnergy)
        {
            _month = month;
            _hour = hour;
            SolarRadiation = solarRadiation;
            ACEnergy = acEnergy;
            DiffuseSolarRadiation = diffuseSolarRadiation;
            DiffuseACEnergy = diffuseACEnergy;
        }
    }

    /// <summary>
    /// Provides PVWatts simulation service
    /// </summary>
    public static class PVWattsCalculator
    {
        #region Interface

        /// <summary>
        /// Lower bounds and ranges used to clamp inputs rather than reject them; the tilt and
        /// azimuth limits sit a ten-thousandth outside their round values, so for example an
        /// azimuth of 400 becomes 360.0001.
        /// </summary>
        public const double DCRateMinimum = 0.00999;
        public const double DerateMinimum = 0.1;
        public const double DerateMaximum = 1.0;
        public const double TiltAngleMinimum = 0.0;
        public const double TiltAngleMaximum = 90.0001;
        public const double AzimuthMinimum = -0.0001;
        public const double AzimuthMaximum = 360.0001;
        public const double AzimuthDefault = 180.0;

        /// <summary>
        /// Clears the data cache to ensure that it is up to date
        /// </summary>
        public static void ClearDataCache()
        {
            DataCache.Clear();
        }

        /// <summary>
        /// Computes the hourly CASE-2 simulation using PVWatts
        /// </summary>
        /// <param name="wdfFile">Climate data</param>
        /// <param name="dcRate">Module power rating</param>
        /// <param name="derate">Module derating factor</param>
        /// <param name="tiltMode">Array tilt mode</param>
        /// <param name="tiltAngle">Array tilt angle</param>
        /// <param name="azimuth">Array azimuth</param>
        /// <param name="moduleType">Type of module used</param>
        /// <param name="yearlyTemperature">Average ambient temperature for each month and hour of the year</param>
        /// <returns>A calculator result containing a row for each month and column for each hour</returns>
        public static PVWattsResultHourly[][] CalculateHourly(WdfFile.WdfFile wdfFile, double dcRate, double derate, TiltMode tiltMode, double tiltAngle, double azimuth, ModuleType moduleType, out double[][] yearlyTemperature)
        {
            // Out-of-range inputs are clamped, not rejected: a dcRate of 0 becomes 0.00999, a
            // derate of 0.05 becomes 0.1, and a derate of 1.2 becomes 1.0.
            if (dcRate < DCRateMinimum)
                dcRate = DCRateMinimum;
            if (derate < DerateMinimum)
                derate = DerateMinimum;
            else if (derate > DerateMaximum)
                derate = DerateMaximum;
            // Rating and derate only scale the output linearly, so they are applied after the
            // cached stage; one cached run serves any rating and derate for the same site and
            // geometry.
            var derate_factor = dcRate*derate;

            PVWattsResultHourly[][] result;
            // The cache key is the station WMO plus tilt mode, tilt angle, azimuth and module
            // type; the out parameters are filled from the cache on a hit or from the computation
            // on a miss.
            if (!DataCache.Lookup(wdfFile.Header.WMO, tiltMode, tiltAngle, azimuth, moduleType, out result, out yearlyTemperature))
            {
                result = CalculateHourlyStep1(wdfFile, tiltMode, tiltAngle, azimuth, moduleType, out yearlyTemperature);
                DataCache.Add(wdfFile.Header.WMO, result, yearlyTemperature, tiltMode, tiltAngle, azimuth, moduleType);
            }

            // Copies each cached cell into a new object, so scaling here never changes the cached
            // sums.
            var final_result = new PVWattsResultHourly[12][];
            for (Month m = Month.January; m <= Month.December; m++)
            {
                // Indexes arrays with (int)m, so the Month values must run 0 through 11 in
                // calendar order.
                var step1_data = result[(int) m];
                var step2_data = new PVWattsResultHourly[24];
                foreach (var step1_row in step1_data)
                {
                    var hour = new SampleHour(step1_row.Hour.Hour, step1_row.Hour.HalfHour);
                    // Radiation is divided by 1000 and by the days in the month, giving a per-day
                    // average; for example, a monthly sum of 62000 in January gives 62000/1000/31
                    // = 2.0.
                    var solarRadiation = step1_row.SolarRadiation/1000.0/Nday[(int) m];
                    // AC energy is not divided by the day count, so it stays a monthly total; for
                    // example, a sum of 40000 with dcRate 4 and derate 0.77 gives 40000 × 3.08 / 4
                    // / 1000 = 30.8.
                    var acEnergy = step1_row.ACEnergy*derate_factor/4.0/1000.0;
                    var diffuseSolarRadiation = step1_row.DiffuseSolarRadiation/1000.0/Nday[(int) m];
                    var diffuseAcEnergy = step1_row.DiffuseACEnergy*derate_factor/4.0/1000.0;
                    // Each row is placed by its hour number; because the first stage fills all 24
                    // hours, every slot of step2_data is set.
                    step2_data[hour.Hour] = new PVWattsResultHourly(m, hour, solarRadiation, acEnergy, diffuseSolarRadiation, diffuseAcEnergy);
                }
                final_result[(int) m] = step2_data;
            }

            return final_result;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Days per month with a 28-day February; the total of 365 sets how many hourly climate
        /// records the first stage reads.
        /// </summary>
        private static readonly int[] Nday = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};
        private const double installedNormTemperature = 318.15;
        private const double arrayHeight = 5.0;
        private const double referenceModuleTemperature = 25.0;
        private const double referenceModulePower = 4503.9;
        private const double mismatchLoss = 0.035;
        private const double inverterOutput = 4500.0;
        private const double inverterEfficiency = 0.920;
        private const double DTOR = 0.01745329251994330;
        /// <summary>
        /// Shared across all calls and threads of the process with no locking in this class.
        /// </summary>
        private static readonly PVWattsCache DataCache = new PVWattsCache();

        /// <summary>
        /// Computes the PVWatts results summed over the days of each month: a row for each month
        /// and a column for each hour of the day, containing solar radiation, AC energy,
        /// diffuse solar radiation and diffuse AC energy
        /// </summary>
        private static PVWattsResultHourly[][] CalculateHourlyStep1(WdfFile.WdfFile wdfFile, TiltMode tiltMode, double tiltAngle, double azimuth, ModuleType moduleType, out double[][] yearlyTemperature)
        {
            // Each monthly row has 24 hours; values are summed per day and divided by the month's
            // day count at the end to give an average ambient temperature per hour.
            yearlyTemperature = new double[12][];

            for (int i = 0; i < yearlyTemperature.Length; i++)
                yearlyTemperature[i] = new double[24];

            // Tilt and azimuth are clamped here, after the cache lookup, which used the values as
            // passed.
            if (tiltAngle < TiltAngleMinimum)
                tiltAngle = TiltAngleMinimum;
            else if (tiltAngle > TiltAngleMaximum)
                tiltAngle = TiltAngleMaximum;
            if (azimuth < AzimuthMinimum)
                azimuth = AzimuthMinimum;
            else if (azimuth > AzimuthMaximum)
                azimuth = AzimuthMaximum;

            // Per-day scratch arrays indexed by hour 0–23; they are reset for each day, so hours
            // the sun never visits keep zero irradiance.
            var visits = new bool[24];
            var poa = new double[24];
            var diffuse_poa = new double[24];
            var ambientTemperature = new double[24];
            var dcNormal = new double[24];
            var dcDiffuse = new double[24];
            var diffuse_tirr = new double[24];
            var transmitted_irradiance = new double[24];
            var windSpeed = new double[24];
            var latitude = wdfFile.Header.Latitude.ToDouble();
            var longitude = wdfFile.Header.Longitude.ToDouble();
            // Runs across the whole year without resetting, so wdfFile.Data must hold at least
            // 8760 records ordered by day and hour starting at January 1.
            var currentData = 0;

            var fullResults = new PVWattsResultHourly[12][];

            // Module type only changes the temperature coefficient passed to the DC power step;
            // any unlisted value falls back to the Standard coefficient.
            double tempCoefficient;
            switch (moduleType)
            {
                case ModuleType.Premium:
                    tempCoefficient = -0.0035; //Typical mono-x Si
                    break;
                case ModuleType.ThinFilm:
                    tempCoefficient = -0.0020; //Typical premium CdTe, CIS, HIT, or other TF
                    break;
                case ModuleType.Standard:
                default:
                    tempCoefficient = -0.0047; //Typical Upper-end standard poly-Si
                    break;
            }

            // Sums day by day into resultsForMonth, so each cell ends up as a monthly total for
            // that hour.
            for (var m = 0; m < 12; m++)
            {
                var resultsForMonth = new PVWattsResultHourly[24];

                for (var iDay = 1; iDay <= Nday[m]; iDay++)
                {
                    WdfDSet dataLast = null;

                    //Determine conditions
                    for (var hour = 0; hour < 24; hour++)
                    {
                        // Temperature and wind speed are stored in tenths and divided by 10; both
                        // radiation values are used as read.
                        var data = wdfFile.Data[currentData++];
                        dataLast = data;
                        dcNormal[hour] = (double) data.DirectRadiation;
                        dcDiffuse[hour] = (double) data.DiffuseRadiation;
                        ambientTemperature[hour] = (double) data.AmbientDryBulbTemp/10.0;
                        windSpeed[hour] = (double) data.WindSpeed/10.0;
                        poa[hour] = 0.0;
                        diffuse_poa[hour] = 0.0;
                        transmitted_irradiance[hour] = 0.0;
                        diffuse_tirr[hour] = 0.0;
                        visits[hour] = false;
                    }

                    // Albedo and the date come from the day's last record; every record of a day
                    // is assumed to share its date.
                    var albedo = dataLast.Albedo;
                    var year = dataLast.Date.Year;
                    var month = dataLast.Date.Month;
                    var day = dataLast.Date.Day;

                    double groundReflectance;
                    // Albedo values at or below 0 or above 150 select 0.2, and values in between
                    // select 0.6.
                    if (albedo <= 0 || albedo > 150)
                        groundReflectance = 0.2f;
                    else
                        groundReflectance = 0.6f;

                    //Create solar position
                    var pos = PVWattsHelper.DetermineSolarPosition(year, month, day, 12, 0, latitude, longitude,wdfFile.Header.TimeZone);
                    // Adding 24 keeps the hour range positive so the modulo below wraps correctly;
                    // for example, sunrise 6.3 and sunset 18.7 give 30..42, which marks hours 6
                    // through 18, while sunrise −1.5 gives 23.
                    var detaillo = (int) pos.Sunrise + 24;
                    var detailhi = (int) (pos.Sunset - 0.01) + 24;
                    // Days whose sunset is 0.01 hours or less after sunrise get no marked hours
                    // and produce zero output.
                    if (pos.Sunset - pos.Sunrise > 0.01)
                    {
                        for (var hour = detaillo; hour <= detailhi; hour++)
                        {
                            visits[hour%24] = true;
                        }
                    }
                    detaillo %= 24;
                    detailhi %= 24;

                    //Calculate hourly insolation
                    if (pos.Sunrise < 0)
                        pos.Sunrise += 24;
                    if (pos.Sunset > 24)
                        pos.Sunset -= 24;

                    for (var hour = 0; hour < 24; hour++)
                    {
                        if (!visits[hour])
                            continue;
                        //minute is 30 but in some cases will be different
                        double minute = 30;

                        // When sunrise and sunset fall in different hours, the sun is placed at
                        // the midpoint of the lit part of the first and last hours and at half
                        // past for the others.
                        if (detaillo != detailhi) //Sunrise and sunset in different hours; calculate shorter visit
                        {
                            if (hour == detaillo) //First visit, correct
                            {
                                // For sunrise 6.3 in hour 6, this gives 60 × (1 − 0.5 × 0.7) = 39
                                // minutes, which is midway between 6:18 and 7:00.
                                minute = 60.0*(1.0 - 0.5*(hour + 1 - pos.Sunrise));
                            }
                            else if (hour == detailhi) //Last visit, correct
                            {
                                // For sunset 18.7 in hour 18, this gives 30 × 0.7 = 21 minutes,
                                // which is midway between 18:00 and 18:42.
                                minute = 30.0*(pos.Sunset - hour);
                            }
                            pos = PVWattsHelper.DetermineSolarPosition(year, month, day, hour, minute, latitude, longitude,wdfFile.Header.TimeZone);
                        }
                        else if (hour == detailhi && Math.Abs(pos.Sunset - pos.Sunrise) > 0.01) //Sunrise and sunset in same hour; calculate single visit
                        {
                            if (pos.Sunset > pos.Sunrise) //Regular day; average visit across sunset and sunrise
                            {
                                // Takes the zenith at one quarter of the lit span but the azimuth
                                // from the midpoint call; for sunrise 12.2 and sunset 12.6, that
                                // is 18 and then 24 minutes past 12.
                                minute = 60.0*(pos.Sunrise + 0.25*(pos.Sunset - pos.Sunrise) - hour);
                                pos = PVWattsHelper.DetermineSolarPosition(year, month, day, hour, minute, latitude,longitude, wdfFile.Header.TimeZone);
                                var zenith = pos.Zenith;
                                
                                minute = 60.0*(pos.Sunrise + 0.5*(pos.Sunset - pos.Sunrise) - hour);
                                pos = PVWattsHelper.DetermineSolarPosition(year, month, day, hour, minute, latitude,longitude, wdfFile.Header.TimeZone);
                                pos.Zenith = zenith;
                            }
                            else //Weird day where sunrise time is after sunset time; visit split at midnight
                            {
                                // When sunrise comes after sunset in the same hour, the lit period
                                // spans midnight; zenith and azimuth are averaged from two
                                // samples, and the azimuth is shifted by 2π before averaging so
                                // values near north don't cancel out.
                                double zenith = 0;
                                double azimuthTotal = 0;

                                minute = 60.0*(1.0 - 0.5*(hour + 1 - pos.Sunrise));
                                pos = PVWattsHelper.DetermineSolarPosition(year, month, day, hour, minute, latitude,longitude, wdfFile.Header.TimeZone);
                                zenith += pos.Zenith;
                                //azimuth changes here from a cardinal to a Southern reference system
                                if (pos.Azimuth/DTOR < AzimuthDefault)
                                    pos.Azimuth += 2.0*Math.PI;
                                azimuthTotal += pos.Azimuth;
                            
                                minute = 30.0*(pos.Sunset - hour);
                                pos = PVWattsHelper.DetermineSolarPosition(year, month, day, hour, minute, latitude,longitude, wdfFile.Header.TimeZone);
                                zenith += pos.Zenith;
                                azimuthTotal += pos.Azimuth;

                                pos.Zenith = zenith/2.0;
                                pos.Azimuth = azimuthTotal/2.0;
                                //azimuth changes back here from a southern to cardinal reference system
                                if (pos.Azimuth/DTOR > 360.0)
                                    pos.Azimuth -= 2.0*Math.PI;
                            }
                        }

                        else //All other times; average visits
                        {
                            pos = PVWattsHelper.DetermineSolarPosition(year, month, day, hour, minute, latitude,longitude, wdfFile.Header.TimeZone);
                        }
                        double[] solarAngles;
                        // Both Perez calls use the same solar angles; the diffuse-only pass sets
                        // the direct term to zero, so it isolates the diffuse share of
                        // plane-of-array and transmitted irradiance.
                        PVWattsHelper.CalculateIncidentAngle(tiltMode, tiltAngle, azimuth, 90.0, pos.Zenith, pos.Azimuth, out solarAngles);
                        poa[hour] = PVWattsHelper.Perez(dcNormal[hour], dcDiffuse[hour], groundReflectance, solarAngles[0], solarAngles[1], pos.Zenith);
                        diffuse_poa[hour] = PVWattsHelper.Perez(0, dcDiffuse[hour], groundReflectance, solarAngles[0], solarAngles[1], pos.Zenith);
                        transmitted_irradiance[hour] = PVWattsHelper.CalculateTransmittedIrradiance(poa[hour], dcNormal[hour], solarAngles[0]);
                        diffuse_tirr[hour] = PVWattsHelper.CalculateTransmittedIrradiance(diffuse_poa[hour], 0, solarAngles[0]);
                    }

                    //Given POA for each hour, found cell temps.  Use final. 
                    double[] cellTemp;
                    // Runs only after the hour loop, because cell temperature is derived from the
                    // full 24-hour irradiance, temperature and wind arrays of the day.
                    PVWattsHelper.GetCellTemperature(installedNormTemperature, arrayHeight, poa, ambientTemperature, windSpeed, out cellTemp);
                    double[] diffuse_cellTemp;
                    PVWattsHelper.GetCellTemperature(installedNormTemperature, arrayHeight, diffuse_poa, ambientTemperature, windSpeed, out diffuse_cellTemp);

                    //Convert cell temps and insolation to DC output
                    double[] dcPower;
                    double[] diffuse_dc;
                    // The same reference constants are applied to both passes, so the total and
                    // diffuse DC results differ only in their irradiance and cell temperature
                    // inputs.
                    PVWattsHelper.DetermineDCPower(referenceModuleTemperature, referenceModulePower, tempCoefficient, mismatchLoss, transmitted_irradiance, cellTemp, out dcPower);
                    PVWattsHelper.DetermineDCPower(referenceModuleTemperature, referenceModulePower, tempCoefficient, mismatchLoss, diffuse_tirr, diffuse_cellTemp, out diffuse_dc);

                    //Convert DC output to AC
                    double[] acHour;
                    double[] acDiffuseHour;
                    // AC conversion uses fixed inverter rating and efficiency constants; the
                    // per-call rating and derate are applied later in CalculateHourly.
                    PVWattsHelper.ConvertDCToAC(inverterOutput, inverterEfficiency, dcPower, out acHour);
                    PVWattsHelper.ConvertDCToAC(inverterOutput, inverterEfficiency, diffuse_dc, out acDiffuseHour);

                    for (var hour = 0; hour < 24; hour++)
                    {
                        // Cells are created on the first day of the month with zero values and
                        // then added to on each following day.
                        if (resultsForMonth[hour] == null)
                        {
                            var samplehour = new SampleHour(hour, false);
                            resultsForMonth[hour] = new PVWattsResultHourly((Month)m, samplehour, 0, 0, 0, 0);
                        }

                        var cur = resultsForMonth[hour];
                        cur.SolarRadiation += poa[hour];
                        cur.DiffuseSolarRadiation += diffuse_poa[hour];
                        cur.ACEnergy += acHour[hour];
                        cur.DiffuseACEnergy += acDiffuseHour[hour];
                        // Ambient temperature is added for all 24 hours, lit or not, so the later
                        // average covers the whole day.
                        yearlyTemperature[m][hour] += ambientTemperature[hour];
                    }
                }

                // Copies the month's row into a fresh array before storing it; the cells
                // themselves are the same instances that were accumulated.
                var finalMonth = new PVWattsResultHourly[24];
                for (var hour = 0; hour < 24; hour++)
                    finalMonth[hour] = resultsForMonth[hour];
                fullResults[m] = finalMonth;
            }

            // Turns the daily temperature sums into averages, for example 310 summed over 31
            // January days gives 10.0.
            for (Month m = Month.January; m <= Month.December; m++)
            {
                for (var hour = 0; hour < 24; hour++)
                    yearlyTemperature[(int) m][hour] /= Nday[(int) m];
            }
            return fullResults;
        }
        #endregion
    }
}
