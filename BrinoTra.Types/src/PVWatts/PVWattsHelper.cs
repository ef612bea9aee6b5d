using System;
using BrinoTra.Types.Serialization;

namespace BrinoTra.Types.PVWatts
{
    /// <summary>
    /// Solar position, irradiance and PV system models used by the PVWatts (version 1) simulation
    /// </summary>
    public static class PVWattsHelper
    {
        private const double DTOR = 0.01745329251994330;

        /// <summary>
        /// Days in each month of a non-leap year, January first
        /// </summary>
        private static readonly int[] Nday = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31};

        /// <summary>
        /// Perez 1990 sky diffuse coefficients, one entry per clearness (epsilon) bin
        /// </summary>
        private static readonly double[] F11 = {-0.0083117, 0.1299457, 0.3296958, 0.5682053, 0.8730280, 1.1326077, 1.0601591, 0.6777470};
        private static readonly double[] F12 = {0.5877285, 0.6825954, 0.4868735, 0.1874525, -0.3920403, -1.2367284, -1.5999137, -0.3272588};
        private static readonly double[] F13 = {-0.0620636, -0.1513752, -0.2210958, -0.2951290, -0.3616149, -0.4118494, -0.3589221, -0.2504286};
        private static readonly double[] F21 = {-0.0596012, -0.0189325, 0.0554140, 0.1088631, 0.2255647, 0.2877813, 0.2642124, 0.1561313};
        private static readonly double[] F22 = {0.0721249, 0.0659650, -0.0639588, -0.1519229, -0.4620442, -0.8230357, -1.1272340, -1.3765031};
        private static readonly double[] F23 = {-0.0220216, -0.0288748, -0.0260542, -0.0139754, 0.0012448, 0.0558651, 0.1310694, 0.2506212};
        private static readonly double[] EpsilonBins = {1.065, 1.23, 1.5, 1.95, 2.8, 4.5, 6.2};

        /// <summary>
        /// Computes the sun position (Michalsky 1988) for a local standard time
        /// </summary>
        /// <param name="year">Year</param>
        /// <param name="month">Month, 1 to 12</param>
        /// <param name="day">Day of month</param>
        /// <param name="hour">Hour of local standard time, 0 to 23</param>
        /// <param name="minute">Minute</param>
        /// <param name="lat">Latitude in degrees, north positive</param>
        /// <param name="lon">Longitude in degrees, east positive</param>
        /// <param name="timeZone">Time zone in hours from UTC, west negative</param>
        public static SunData DetermineSolarPosition(int year, int month, int day, int hour, double minute, double lat, double lon, double timeZone)
        {
            var jday = day;
            for (var i = 0; i < month - 1; i++)
                jday += Nday[i];
            if (month > 2 && year%4 == 0)
                jday++;

            // Universal time, moving the day when the time zone pushes it past midnight
            var zulu = hour + minute/60.0 - timeZone;
            if (zulu < 0.0)
            {
                zulu += 24.0;
                jday--;
            }
            else if (zulu > 24.0)
            {
                zulu -= 24.0;
                jday++;
            }

            // Julian date less 2400000, then days from noon of 1 January 2000
            var delta = year - 1949;
            var leap = Math.Floor(delta/4.0);
            var jd = 32916.5 + delta*365 + leap + jday + zulu/24.0;
            var time = jd - 51545.0;

            var mnlong = Mod(280.46 + 0.9856474*time, 360.0);
            var mnanom = Mod(357.528 + 0.9856003*time, 360.0)*DTOR;
            var eclong = Mod(mnlong + 1.915*Math.Sin(mnanom) + 0.020*Math.Sin(2.0*mnanom), 360.0)*DTOR;
            var oblqec = (23.439 - 0.0000004*time)*DTOR;

            var ra = Mod(Math.Atan2(Math.Cos(oblqec)*Math.Sin(eclong), Math.Cos(eclong)), 2.0*Math.PI);
            var dec = Math.Asin(Math.Sin(oblqec)*Math.Sin(eclong));

            // Local mean sidereal time gives the hour angle, held within -pi to pi
            var gmst = Mod(6.697375 + 0.0657098242*time + zulu, 24.0);
            var lmst = Mod(gmst + lon/15.0, 24.0)*15.0*DTOR;
            var ha = lmst - ra;
            if (ha < -Math.PI)
                ha += 2.0*Math.PI;
            else if (ha > Math.PI)
                ha -= 2.0*Math.PI;

            var latr = lat*DTOR;
            var elv = Math.Asin(Clamp(Math.Sin(dec)*Math.Sin(latr) + Math.Cos(dec)*Math.Cos(latr)*Math.Cos(ha)));
            var azm = Mod(Math.Atan2(-Math.Cos(dec)*Math.Sin(ha), Math.Sin(dec)*Math.Cos(latr) - Math.Cos(dec)*Math.Sin(latr)*Math.Cos(ha)), 2.0*Math.PI);

            // Atmospheric refraction, in degrees
            var elvDeg = elv/DTOR;
            double refrac;
            if (elvDeg > -0.56)
                refrac = 3.51561*(0.1594 + 0.0196*elvDeg + 0.00002*elvDeg*elvDeg)/(1.0 + 0.505*elvDeg + 0.0845*elvDeg*elvDeg);
            else
                refrac = 0.56;
            elv = Math.Min(elvDeg + refrac, 90.0)*DTOR;

            // Equation of time in hours, kept near zero when mnlong and ra straddle 0/360
            var eqTime = (mnlong - ra/DTOR)/15.0;
            if (eqTime < -0.33)
                eqTime += 24.0;
            else if (eqTime > 0.33)
                eqTime -= 24.0;

            // Sunrise hour angle: 0 for polar night, pi for midnight sun
            var ws = Math.Acos(Clamp(-Math.Tan(latr)*Math.Tan(dec)));
            var offset = lon/15.0 - timeZone;

            return new SunData
            {
                Azimuth = azm,
                Zenith = Math.PI/2.0 - elv,
                Elevation = elv,
                Sunrise = 12.0 - ws/DTOR/15.0 - offset - eqTime,
                Sunset = 12.0 + ws/DTOR/15.0 - offset - eqTime,
                TrueSolarTime = hour + minute/60.0 + offset + eqTime
            };
        }

        /// <summary>
        /// Computes the beam incidence angle on the array for a sun position and tracking mode
        /// </summary>
        /// <param name="tiltMode">Fixed, one-axis or two-axis tracking</param>
        /// <param name="tilt">Array tilt (fixed) or tracker axis tilt (one-axis) in degrees</param>
        /// <param name="surfaceAzimuth">Array or tracker axis azimuth in degrees east from north</param>
        /// <param name="rotationLimit">Largest one-axis rotation either way in degrees</param>
        /// <param name="zenith">Sun zenith in radians</param>
        /// <param name="sunAzimuth">Sun azimuth in radians east from north</param>
        /// <param name="angles">[0] incidence angle and [1] surface tilt, both in radians</param>
        public static void CalculateIncidentAngle(TiltMode tiltMode, double tilt, double surfaceAzimuth, double rotationLimit, double zenith, double sunAzimuth, out double[] angles)
        {
            double incidence;
            double surfaceTilt;
            switch (tiltMode)
            {
                case TiltMode.TwoAxis:
                    // The surface faces the sun
                    incidence = 0.0;
                    surfaceTilt = zenith;
                    break;
                case TiltMode.OneAxis:
                {
                    var axisTilt = tilt*DTOR;
                    var axisAzimuth = surfaceAzimuth*DTOR;
                    var limit = rotationLimit*DTOR;
                    // Sun components along the untracked surface normal and along the horizontal
                    // direction 90 degrees clockwise of the axis azimuth; the best rotation turns
                    // the normal between the two.
                    var normalPart = Math.Sin(zenith)*Math.Cos(sunAzimuth - axisAzimuth)*Math.Sin(axisTilt) + Math.Cos(zenith)*Math.Cos(axisTilt);
                    var sidePart = Math.Sin(zenith)*Math.Sin(sunAzimuth - axisAzimuth);
                    var rotation = Math.Max(-limit, Math.Min(limit, Math.Atan2(sidePart, normalPart)));
                    incidence = Math.Acos(Clamp(Math.Cos(rotation)*normalPart + Math.Sin(rotation)*sidePart));
                    surfaceTilt = Math.Acos(Clamp(Math.Cos(axisTilt)*Math.Cos(rotation)));
                    break;
                }
                default:
                {
                    var azimuth = surfaceAzimuth*DTOR;
                    surfaceTilt = tilt*DTOR;
                    incidence = Math.Acos(Clamp(Math.Sin(zenith)*Math.Cos(sunAzimuth - azimuth)*Math.Sin(surfaceTilt) + Math.Cos(zenith)*Math.Cos(surfaceTilt)));
                    break;
                }
            }
            angles = new[] {incidence, surfaceTilt};
        }

        /// <summary>
        /// Plane-of-array irradiance: beam, Perez 1990 sky diffuse and ground reflected. Beyond
        /// 87.5 degrees zenith the sky diffuse is taken as isotropic and the ground term is left out.
        /// </summary>
        /// <param name="dni">Direct normal irradiance (W/m^2)</param>
        /// <param name="diffuse">Diffuse horizontal irradiance (W/m^2)</param>
        /// <param name="albedo">Ground reflectance, 0 to 1</param>
        /// <param name="incidence">Beam incidence angle in radians</param>
        /// <param name="tilt">Surface tilt in radians</param>
        /// <param name="zenith">Sun zenith in radians</param>
        /// <returns>Plane-of-array irradiance (W/m^2)</returns>
        public static double Perez(double dni, double diffuse, double albedo, double incidence, double tilt, double zenith)
        {
            if (dni < 0.0)
                dni = 0.0;
            var cosInc = Math.Max(Math.Cos(incidence), 0.0);

            if (zenith < 0.0 || zenith > 87.5*DTOR)
            {
                if (diffuse < 0.0)
                    diffuse = 0.0;
                var isotropic = diffuse*(1.0 + Math.Cos(tilt))/2.0;
                return zenith < Math.PI/2.0 ? isotropic + dni*cosInc : isotropic;
            }

            if (diffuse <= 0.0)
                return dni*cosInc;

            var cosZen = Math.Cos(zenith);
            var zenithDeg = zenith/DTOR;
            var airMass = 1.0/(cosZen + 0.15*Math.Pow(93.9 - zenithDeg, -1.253));
            // Sky brightness and clearness
            var brightness = diffuse*airMass/1367.0;
            var z3 = Math.Pow(zenithDeg, 3.0)*0.000005534;
            var clearness = ((dni + diffuse)/diffuse + z3)/(1.0 + z3);
            var bin = 0;
            while (bin < EpsilonBins.Length && clearness > EpsilonBins[bin])
                bin++;

            var f1 = Math.Max(0.0, F11[bin] + F12[bin]*brightness + F13[bin]*zenith);
            var f2 = F21[bin] + F22[bin]*brightness + F23[bin]*zenith;

            var isotropicSky = diffuse*(1.0 + Math.Cos(tilt))/2.0;
            var circumsolar = cosInc/Math.Max(cosZen, Math.Cos(85.0*DTOR))*diffuse - isotropicSky;
            var horizon = diffuse*Math.Sin(tilt);
            var ground = albedo*(dni*cosZen + diffuse)*(1.0 - Math.Cos(tilt))/2.0;

            return isotropicSky + f1*circumsolar + f2*horizon + ground + dni*cosInc;
        }

        /// <summary>
        /// Removes the beam lost to reflection off the module cover at incidence angles from 50 to
        /// 90 degrees (King's air-glass polynomial)
        /// </summary>
        /// <param name="poa">Plane-of-array irradiance (W/m^2)</param>
        /// <param name="dni">Direct normal irradiance (W/m^2)</param>
        /// <param name="incidence">Beam incidence angle in radians</param>
        /// <returns>Irradiance transmitted through the cover (W/m^2)</returns>
        public static double CalculateTransmittedIrradiance(double poa, double dni, double incidence)
        {
            var inc = incidence/DTOR;
            if (inc > 50.0 && inc < 90.0)
            {
                var x = 1.0 + inc*(-2.438e-3 + inc*(3.103e-4 + inc*(-1.246e-5 + inc*(2.112e-7 + inc*-1.359e-9))));
                poa -= (1.0 - x)*dni*Math.Cos(incidence);
                if (poa < 0.0)
                    poa = 0.0;
            }
            return poa;
        }

        /// <summary>
        /// Computes module temperatures hour by hour with the Fuentes (1987) transient thermal
        /// model, starting from 20 C with no sun before the first hour
        /// </summary>
        /// <param name="inoct">Installed nominal operating cell temperature (K)</param>
        /// <param name="height">Array height above ground (m)</param>
        /// <param name="poa">Plane-of-array irradiance for each hour (W/m^2)</param>
        /// <param name="ambient">Ambient temperature for each hour (C)</param>
        /// <param name="wind">Wind speed for each hour, measured at 9.144 m (m/s)</param>
        /// <param name="cellTemp">Cell temperature for each hour (C)</param>
        public static void GetCellTemperature(double inoct, double height, double[] poa, double[] ambient, double[] wind, out double[] cellTemp)
        {
            const double absorb = 0.83;
            const double boltz = 5.669e-8;
            const double emmis = 0.84;
            const double xlen = 0.5;
            const double dtime = 1.0;

            // Top surface convection at NOCT conditions: 800 W/m^2, 20 C ambient, 1 m/s wind
            var hconvNoct = Convection(inoct, 293.15, 1.0, xlen, false);

            // Ground temperature ratio and the ratio of total to top surface convection
            var hground = emmis*boltz*(inoct*inoct + 293.15*293.15)*(inoct + 293.15);
            var backRatio = (absorb*800.0 - emmis*boltz*(Math.Pow(inoct, 4.0) - Math.Pow(282.21, 4.0)) - hconvNoct*(inoct - 293.15))/((hground + hconvNoct)*(inoct - 293.15));
            var tground = Math.Pow(Math.Pow(inoct, 4.0) - backRatio*(Math.Pow(inoct, 4.0) - Math.Pow(293.15, 4.0)), 0.25);
            tground = Math.Max(293.15, Math.Min(inoct, tground));
            var groundRatio = (tground - 293.15)/(inoct - 293.15);
            var convRatio = (absorb*800.0 - emmis*boltz*(2.0*Math.Pow(inoct, 4.0) - Math.Pow(282.21, 4.0) - Math.Pow(tground, 4.0)))/(hconvNoct*(inoct - 293.15));

            // Heat capacity grows with INOCT, which reflects coupling to the mounting
            var cap = 11000.0;
            if (inoct > 321.15)
                cap *= 1.0 + (inoct - 321.15)/12.0;

            cellTemp = new double[poa.Length];
            var sun0 = 0.0;
            var tmod0 = 293.15;
            for (var i = 0; i < poa.Length; i++)
            {
                var tamb = ambient[i] + 273.15;
                var sun = poa[i]*absorb;
                var windMod = wind[i]*Math.Pow(height/9.144, 0.2) + 0.0001;
                var tsky = 0.68*(0.0552*Math.Pow(tamb, 1.5)) + 0.32*tamb;

                var tmod = tmod0;
                for (var j = 0; j < 10; j++)
                {
                    var hconv = convRatio*Convection(tmod, tamb, windMod, xlen, true);
                    var hsky = emmis*boltz*(tmod*tmod + tsky*tsky)*(tmod + tsky);
                    var tgnd = tamb + groundRatio*(tmod - tamb);
                    var hgnd = emmis*boltz*(tmod*tmod + tgnd*tgnd)*(tmod + tgnd);
                    var eigen = -(hconv + hsky + hgnd)/cap*dtime*3600.0;
                    var ex = eigen > -10.0 ? Math.Exp(eigen) : 0.0;
                    tmod = tmod0*ex + ((1.0 - ex)*(hconv*tamb + hsky*tsky + hgnd*tgnd + sun0 + (sun - sun0)/eigen) + sun - sun0)/(hconv + hsky + hgnd);
                }
                tmod0 = tmod;
                sun0 = sun;
                cellTemp[i] = tmod - 273.15;
            }
        }

        /// <summary>
        /// Converts transmitted irradiance and cell temperature to array DC output (PVFORM)
        /// </summary>
        /// <param name="refTemp">Reference module temperature (C)</param>
        /// <param name="refPower">Array power at 1000 W/m^2 and the reference temperature (W)</param>
        /// <param name="tempCoeff">Power temperature coefficient (1/C), e.g. -0.0047</param>
        /// <param name="mismatch">Mismatch loss fraction</param>
        /// <param name="transmitted">Transmitted irradiance for each hour (W/m^2)</param>
        /// <param name="cellTemp">Cell temperature for each hour (C)</param>
        /// <param name="dc">DC output for each hour (W)</param>
        public static void DetermineDCPower(double refTemp, double refPower, double tempCoeff, double mismatch, double[] transmitted, double[] cellTemp, out double[] dc)
        {
            dc = new double[transmitted.Length];
            for (var i = 0; i < transmitted.Length; i++)
            {
                var irradiance = transmitted[i];
                var power = refPower*(1.0 + tempCoeff*(cellTemp[i] - refTemp));
                // Output falls off with the square of irradiance below 125 W/m^2
                if (irradiance > 125.0)
                    dc[i] = power*irradiance/1000.0;
                else if (irradiance > 0.1)
                    dc[i] = power*0.008*irradiance*irradiance/1000.0;
                else
                    dc[i] = 0.0;
                dc[i] *= 1.0 - mismatch;
            }
        }

        /// <summary>
        /// Converts DC to AC output with the PVFORM part-load inverter efficiency curve
        /// </summary>
        /// <param name="inverterOutput">Rated AC output of the inverter (W)</param>
        /// <param name="efficiency">Peak inverter efficiency</param>
        /// <param name="dc">DC input for each hour (W)</param>
        /// <param name="ac">AC output for each hour (W), limited to the rated output</param>
        public static void ConvertDCToAC(double inverterOutput, double efficiency, double[] dc, out double[] ac)
        {
            var dcRated = inverterOutput/efficiency;
            ac = new double[dc.Length];
            for (var i = 0; i < dc.Length; i++)
            {
                if (dc[i] <= 0.0)
                    continue;
                var load = dc[i]/dcRated;
                var eff = Math.Min(efficiency, 0.774 + 0.663*load - 0.952*load*load + 0.426*load*load*load);
                ac[i] = Math.Min(inverterOutput, Math.Max(0.0, dc[i]*eff));
            }
        }

        /// <summary>
        /// Convection coefficient (W/m^2 K) of a module at tmod in air at tamb: free convection
        /// combined with laminar or, when allowed, turbulent forced convection
        /// </summary>
        private static double Convection(double tmod, double tamb, double wind, double xlen, bool allowTurbulent)
        {
            var tave = (tmod + tamb)/2.0;
            var density = 0.003484*101325.0/tave;
            var viscosity = 0.24237e-6*Math.Pow(tave, 0.76)/density;
            var conductivity = 2.1695e-4*Math.Pow(tave, 0.84);
            var reynolds = wind*xlen/viscosity;
            double hforce;
            if (allowTurbulent && reynolds > 1.2e5)
                hforce = 0.0282/Math.Pow(reynolds, 0.2)*density*wind*1007.0/Math.Pow(0.71, 0.4);
            else
                hforce = 0.8600/Math.Pow(reynolds, 0.5)*density*wind*1007.0/Math.Pow(0.71, 0.67);
            // Grashof number for a module tilted 30 degrees (sin = 0.5)
            var grashof = 9.8/tave*Math.Abs(tmod - tamb)*Math.Pow(xlen, 3.0)/Math.Pow(viscosity, 2.0)*0.5;
            var hfree = 0.21*Math.Pow(grashof*0.71, 0.32)*conductivity/xlen;
            return Math.Pow(Math.Pow(hfree, 3.0) + Math.Pow(hforce, 3.0), 1.0/3.0);
        }

        private static double Clamp(double value)
        {
            return Math.Max(-1.0, Math.Min(1.0, value));
        }

        private static double Mod(double value, double range)
        {
            value %= range;
            return value < 0.0 ? value + range : value;
        }
    }
}
