/*
 * Keeps up to two sets of PV Watts hourly results, each with the run parameters that produced
 * them, so a caller can reuse them instead of running again. Add wraps the parameters and arrays
 * in a PVWattsCacheData and appends it to the shared list. Lookup scans that list in insertion
 * order for matching parameters. The arrays are stored and handed back by reference, so later
 * changes a caller makes to them show in the cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types.PVWatts
{
    /// <summary>
    /// Cache the last 2 sets of results from PV Watts
    /// </summary>
    public class PVWattsCache
    {
        private readonly List<PVWattsCacheData> _cacheData = new List<PVWattsCacheData>();

        /// <summary>
        /// Add results to the cache
        /// </summary>
        public void Add(string wmoNumber, PVWattsResultHourly[][] representativeHoursForAllMonths, double[][] savedYearlyTemp, TiltMode tiltMode, double tiltAngle, double azimuth, ModuleType moduleType)
        {
            PVWattsCacheData data = new PVWattsCacheData(wmoNumber, representativeHoursForAllMonths, savedYearlyTemp, tiltMode, tiltAngle, azimuth, moduleType);

            // Once the list is full, both entries are dropped rather than only the oldest. For
            // example, adding A, B and then C leaves only C cached.
            if (_cacheData.Count == 2)
                _cacheData.Clear();

            _cacheData.Add(data);
        }

        /// <summary>
        /// Clear all cached results
        /// </summary>
        public void Clear()
        {
            _cacheData.Clear();
        }

        /// <summary>
        /// Look for some results in the cache
        /// </summary>
        internal bool Lookup(string wmoNumber, TiltMode tiltMode, double tiltAngle, double azimuth, ModuleType moduleType, out PVWattsResultHourly[][] representativeHoursForAllMonths, out double[][] yearlyTemperature)
        {
            // Both outputs stay null whenever Lookup returns false.
            representativeHoursForAllMonths = null;
            yearlyTemperature = null;

            foreach (PVWattsCacheData data in _cacheData)
            {
                // Angles match within 0.00001 so that tiny floating-point differences still hit;
                // for example, 30.000001 matches 30.
                if (data.TiltMode == tiltMode && Math.Abs(data.TiltAngle - tiltAngle) < 0.00001 && Math.Abs(data.Azimuth - azimuth) < 0.00001)
                {
                    // The first entry whose tilt mode and angles match decides the result. If its
                    // station number or module type differs, Lookup returns false, even when a
                    // later entry would match fully.
                    if (wmoNumber == null && data.WmoNumber != null)
                        return false;
                    if (wmoNumber != null && !wmoNumber.Equals(data.WmoNumber))
                        return false;
                    if (moduleType != data.ModuleType)
                        return false;
                    representativeHoursForAllMonths = data.RepresentativeHoursForAllMonths;
                    yearlyTemperature = data.YearlyTemperature;
                    return true;
                }
            }

            return false;
        }
    }

    /// <summary>
    /// Cached results from PV Watts plus the parameters of the run that got the result
    /// </summary>
    public class PVWattsCacheData
    {
        public PVWattsCacheData(string wmoNumber, PVWattsResultHourly[][] representativeHoursForAllMonths, double[][] yearlyTemperature, TiltMode tiltMode, double tiltAngle, double azimuth, ModuleType moduleType)
        {
            RepresentativeHoursForAllMonths = representativeHoursForAllMonths;
            YearlyTemperature = yearlyTemperature;
            TiltMode = tiltMode;
            TiltAngle = tiltAngle;
            Azimuth = azimuth;
            ModuleType = moduleType;
            WmoNumber = wmoNumber;
        }

        public PVWattsResultHourly[][] RepresentativeHoursForAllMonths { get; private set; }
        public TiltMode TiltMode { get; private set; }
        public double TiltAngle { get; private set; }
        public double[][] YearlyTemperature { get; private set; }
        public double Azimuth { get; private set; }
        public ModuleType ModuleType { get; private set; }
        public string WmoNumber { get; private set; }
    }
}
