/*
 * Draws yearly sun-path charts for a location in three projections (fisheye, Lanlevio and
 * rectilinear) and turns each chart into a TemplateReference holding one data point per half-hour
 * sun position. GetTemplateReference drives the work. It first matches the colour scheme to the
 * user setting and returns a cached template when one fits. Otherwise it fills the shared
 * YearSunData table month by month, drops points below the horizon and gives each half-hour point
 * its share of the month's insolation from the weather data. It then draws the chart and converts
 * it in GenerateTemplate. All working state is kept in static fields: the month table, the colour
 * and brush pairs, line thickness, font size and _imageLatitude. The drawing and template steps
 * read whatever the earlier steps of the same call left there, so that order of calls must be
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Text;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.PVWatts;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using OffsetFactor = BrinoTra.Types.Serialization.OffsetFactor;
using BrinoTra.Types.WdfFile;
using Plugin = BrinoTra.Plugin.Types;

namespace BrinoTra.Types
{
    public static class SunPathGenerator
    {
        /// <summary>
        /// Latitude of the chart being built. Each template builder sets it before calling
        /// GenerateTemplate, which reads it to pick the hemisphere, so a builder that skipped this
        /// assignment would tag its template with the previous chart's hemisphere.
        /// </summary>
        private static double _imageLatitude;
        /// <summary>
        /// Colours and brushes come in matched pairs. Pens are built from the Color fields and text
        /// and label boxes use the Brush fields, so ReverseColors and the Lanlevio case change both
        /// members of a pair together to keep lines and text in the same colour.
        /// </summary>
        private static Color _foregroundColor = Color.White;
        private static Brush _foregroundBrush = Brushes.White;
        private static Color _backgroundColor = Color.Black;
        private static Brush _backgroundBrush = Brushes.Black;
        /// <summary>
        /// Line thickness and label font size for the current chart. GetTemplateReference sets both
        /// per image type before any drawing, and the hour, latitude and compass labels read
        /// _fontSize.
        /// </summary>
        private static float _lineThickness = 4f;
        private static int _fontSize = 24;
        private const string FontName = "Arial";
        /// <summary>
        /// Month table, indexed 0 to 11, with one array of sun positions per month sorted by Time.
        /// It is rebuilt on every cache miss by BuildYearSunDataPosition, filtered by
        /// RemoveBelowHorizonSunData and given solar values by BuildSunValueData. Every drawing
        /// method and GenerateTemplate reads it afterwards.
        /// </summary>
        public static readonly SunPositionData[][] YearSunData = new SunPositionData[12][];
        /// <summary>
        /// Day of the month sampled for each month, January first, used when the user configuration
        /// holds none. GetMonthSunData also writes this array back into the configuration in that
        /// case.
        /// </summary>
        public static readonly int[] DefaultMonthDay = new int[]{17, 16, 17, 15, 15, 15, 17, 21, 19, 18, 15, 16};

        /// <summary>
        /// One sample of the sun's position for the sampled day of a month, together with the solar
        /// share assigned to it.
        /// </summary>
        public class SunPositionData
        {
            public int Month;
            /// <summary>
            /// Clock label packed as hour * 100 + minute, so 6:15 is 615 and 12:30 is 1230. Many
            /// checks use Time % 100 being 0 or 30 to find the half-hour samples.
            /// </summary>
            public int Time;
            /// <summary>
            /// Azimuth in degrees, shifted by CreateSunPositionData so that 0 points to the equator
            /// side: south for latitude at or above zero, north below it. Elevation is in degrees
            /// above the horizon.
            /// </summary>
            public double Azimuth;
            public double Elevation;
            /// <summary>
            /// Unconverted zenith and azimuth as returned by the solar-position calculation.
            /// BuildSunValueData passes them to the incident-angle and Perez calculations.
            /// </summary>
            public double RawZenith;
            public double RawAzimuth;
            public double Insolation;
            /// <summary>
            /// Percentage of the month's total insolation assigned to this sample. Insolation holds
            /// the raw value, and only half-hour samples with positive insolation receive one.
            /// </summary>
            public double SolarValue;
        }

        /// <summary>
        /// Fills all twelve YearSunData slots. The loop index is zero-based, while GetMonthSunData
        /// expects months 1 to 12.
        /// </summary>
        private static void BuildYearSunDataPosition(ExactLocation location)
        {
            for (int i = 0; i < 12; i++)
            {
                SunPositionData[] sunpaths = GetMonthSunData(i + 1, location.Latitude, location.Longitude);
                YearSunData[i] = sunpaths;
            }
        }

        /// <summary>
        /// Removes samples with negative elevation from each month while keeping the remaining
        /// samples in time order. A month's array is replaced only when at least one sample was
        /// removed.
        /// </summary>
        private static void RemoveBelowHorizonSunData()
        {
            for (int i = 0; i < 12; i++)
            {
                SunPositionData[] spd = YearSunData[i];
                Queue<int> removed = new Queue<int>();
                // Indices are collected from the end, but the queue is only queried with Contains,
                // so the order of collection does not matter.
                for (int j = spd.Length - 1; j >= 0; j--)
                {
                    if (spd[j].Elevation < 0)
                        removed.Enqueue(j);
                }
                if (removed.Count > 0)
                {
                    List<SunPositionData> newspd = new List<SunPositionData>();
                    for (int j = 0; j < spd.Length; j++)
                    {
                        if (!removed.Contains(j))
                            newspd.Add(spd[j]);
                    }
                    YearSunData[i] = newspd.ToArray();
                }
            }
        }

        /// <summary>
        /// Returns the sun-path template and, when originalImage is given, a composite template
        /// drawn over that image. Results are cached by image type, location and tilt settings. On
        /// a cache miss this call overwrites all shared static state.
        /// </summary>
        public static ReferenceTemplates GetTemplateReference(ImageProcessing.ImageType imageType, ExactLocation location, WdfFile.WdfFile weatherData, TiltMode tiltMode, WellKnownTiltUse wellKnownTiltUse, double tiltAngle, double surfaceAzimuth, Image originalImage = null)
        {
            bool reverseSunpath = UserConfigDb.ReverseSunpath;

            // The user setting calls for a black foreground when the sun path is reversed and a
            // white one otherwise. Because ReverseColors swaps the two pairs, one swap moves
            // between white-on-black and black-on-white. The cache is cleared after a swap because
            // templates already stored were drawn in the other colours.
            if (((reverseSunpath) && (ForegroundColor != Color.Black)) || ((!reverseSunpath) && (ForegroundColor != Color.White)))
            {
                ReverseColors();
                TemplateCache.Clear();
            }
            // Returns early on a cache hit. In that case YearSunData and the drawing fields keep
            // whatever the last full build left.
            ReferenceTemplates template = TemplateCache.GetTemplate(imageType, location, tiltMode, wellKnownTiltUse, tiltAngle, surfaceAzimuth);
            if (template != null)
                return template;

            // Order matters here. Positions must exist before the below-horizon filter, and
            // BuildSunValueData assigns values to the filtered arrays, so values are attached only
            // to samples that survive and get drawn.
            BuildYearSunDataPosition(location);
            RemoveBelowHorizonSunData();
            BuildSunValueData(weatherData, tiltMode, tiltAngle, surfaceAzimuth);
            TemplateReference sunpathTemplate = null;
            TemplateReference compositeTemplate = null;
            switch (imageType)
            {
                // Each case sets the line thickness and font size before drawing, because the
                // drawing helpers read the static fields rather than parameters.
                case ImageType.Fisheye:
                    FisheyeImage fisheyeImage = new FisheyeImage();
                    _lineThickness = 4f;
                    _fontSize = 24;
                    // The plain template is drawn first with no background image. The composite is
                    // drawn separately over the original from the same month table.
                    sunpathTemplate = FisheyeTemplateReference(fisheyeImage, location, null);
                    if (originalImage != null)
                        compositeTemplate = FisheyeTemplateReference(fisheyeImage, location, originalImage);
                    break;
                case ImageType.Lanlevio:
                    LanlevioImage seImage = new LanlevioImage();
                    _lineThickness = 1f;
                    _fontSize = 24;
                    // The Lanlevio case switches the foreground to blue while drawing and restores
                    // the previous foreground afterwards.
                    Color savedForegroundColor = _foregroundColor;
                    Brush savedForegroundBrush = _foregroundBrush;
                    _foregroundColor = Color.Blue;
                    _foregroundBrush = Brushes.Blue;
                    sunpathTemplate = LanlevioTemplateReference(seImage, location, null);
                    if (originalImage != null)
                        compositeTemplate = LanlevioTemplateReference(seImage, location, originalImage);
                    _foregroundColor = savedForegroundColor;
                    _foregroundBrush = savedForegroundBrush;
                    break;
                default:
                    RectilinearImage rectilinear = new RectilinearImage();
                    _lineThickness = 1f;
                    _fontSize = 12;
                    sunpathTemplate = RectilinearTemplateReference(rectilinear, location, null);
                    if (originalImage != null)
                        compositeTemplate = RectilinearTemplateReference(rectilinear, location, originalImage);
                    break;
            }
            // A new result is stored in the cache under the same key used for the lookup, so the
            // next call with equal arguments returns it.
            template = new ReferenceTemplates();
            template.SunpathTemplate = sunpathTemplate;
            template.CompositeTemplate = compositeTemplate;
            TemplateCache.SaveTemplate(imageType, template, location, tiltMode, wellKnownTiltUse, tiltAngle, surfaceAzimuth);
            return template;
        }

        /// <summary>
        /// Draws the Lanlevio chart on a bitmap sized from the Lanlevio dimensions. When an
        /// original image is given, it is first stretched over the whole bitmap. The horizon
        /// outline, sun paths, labels and optional values are then drawn, and the result is handed
        /// to GenerateTemplate.
        /// </summary>
        private static TemplateReference LanlevioTemplateReference(LanlevioImage siteImage, ExactLocation location, Image originalImage)
        {
            Bitmap sunPathImage = new Bitmap((int)Lanlevio.Width, (int)Lanlevio.Height, PixelFormat.Format24bppRgb);

            // PointF takes azimuth then elevation, so (0, 90) is the zenith at the centre and (0,
            // 0) and (-90, 0) are horizon points. Doubling their offsets from the centre gives the
            // diameters of the horizon ellipse.
            PointF center = siteImage.PointF(0, 90);
            PointF top = siteImage.PointF(0, 0);
            PointF left = siteImage.PointF(-90, 0);
            float vertDiameter = 2f * (center.Y - top.Y);
            float horizDiameter = 2 * (center.X - left.X);

            // The original is stretched over the full bitmap without cropping after a white clear.
            // Any area it leaves uncovered stays white.
            if (originalImage != null)
                using (Graphics graphics = Graphics.FromImage(sunPathImage))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    graphics.Clear(Color.White);
                    RectangleF srcF = new RectangleF(0, 0, originalImage.Width, originalImage.Height);
                    RectangleF dstF = new RectangleF(0, 0, sunPathImage.Width, sunPathImage.Height);
                    graphics.DrawImage(originalImage, dstF, srcF, GraphicsUnit.Pixel);
                }

            using (Graphics graphics = Graphics.FromImage(sunPathImage))
            {
                using (Pen pen = new Pen(ForegroundColor, _lineThickness))
                {
                    graphics.DrawEllipse(pen, left.X, top.Y, horizDiameter, vertDiameter);
                }
                // Must be set before GenerateTemplate, which reads it for the hemisphere.
                _imageLatitude = location.Latitude;
                DrawFisheyeSunPaths(siteImage, graphics, location.Latitude);
                if (PutSunValuesOnTemplate)
                    DrawSunValues(siteImage, graphics, location.Latitude);
            }

            return GenerateTemplate(siteImage, sunPathImage);
        }

        /// <summary>
        /// Draws the fisheye chart on a fixed 1338 × 1098 bitmap. An original image is cropped and
        /// stretched to fill it. Without one, the bitmap is cleared to white with a ring or disc
        /// around the horizon. The horizon ellipse, sun paths, hour lines, compass letters, month
        /// names, latitude and optional values follow, and GenerateTemplate builds the template.
        /// </summary>
        private static TemplateReference FisheyeTemplateReference(FisheyeImage fisheyeImage, ExactLocation location, Image originalImage)
        {
            Bitmap sunPathImage = new Bitmap(1338, 1098, PixelFormat.Format24bppRgb);

            PointF center = fisheyeImage.PointF(0, 90);
            PointF top = fisheyeImage.PointF(0, 0);
            PointF left = fisheyeImage.PointF(-90, 0);
            float vertDiameter = 2f * (center.Y - top.Y);
            float horizDiameter = 2 * (center.X - left.X);

            if (originalImage != null)
                using (Graphics graphics = Graphics.FromImage(sunPathImage))
                {
                    graphics.SmoothingMode = SmoothingMode.AntiAlias;

                    graphics.Clear(Color.White);

                    // Crops 3% from the left and top of the original and keeps 94% of its width.
                    // The kept height is also scaled by the output's height-to-width ratio. For a
                    // 2000 × 2000 original: width 1880, offset (2000 − 1880) / 2 = 60, height 2000
                    // × 0.94 × 1098 / 1338 ≈ 1543. The 60, 60, 1880 × 1543 source is then
                    // stretched to 1338 × 1098.
                    float originalSizeFactor = 0.94f;
                    float originalWidth = (float)originalImage.Width * originalSizeFactor;
                    float originalHeight = (float)originalImage.Height * originalSizeFactor * ((float)sunPathImage.Height / (float)sunPathImage.Width);
                    float originalAdjustment = (float)((originalImage.Width - originalWidth) / 2);

                    RectangleF srcF = new RectangleF(originalAdjustment, originalAdjustment, originalWidth, originalHeight);
                    RectangleF dstF = new RectangleF(0, 0, sunPathImage.Width, sunPathImage.Height);

                    graphics.DrawImage(originalImage, dstF, srcF, GraphicsUnit.Pixel);
                }

            using (Graphics graphics = Graphics.FromImage(sunPathImage))
            {
                // With no original, a band 6% of the diameter wide is added around the horizon on
                // each side. For a 1000-pixel diameter the outer ellipse starts 60 pixels further
                // out and spans 1120 pixels.
                if (originalImage == null)
                {
                    graphics.Clear(Color.White);
                    // This compares brush references, not colours. Only the shared Brushes.White
                    // instance selects the outline branch, and any other brush fills the enlarged
                    // disc.
                    if (_backgroundBrush != Brushes.White)
                    {
                        graphics.FillEllipse(_backgroundBrush, left.X - 0.06f * horizDiameter, top.Y - 0.06f * vertDiameter, horizDiameter + horizDiameter * 0.06f * 2F, vertDiameter + vertDiameter * 0.06f * 2F);
                    }
                    else
                    {
                        using (Pen pen = new Pen(ForegroundColor, _lineThickness))
                        {
                            graphics.DrawEllipse(pen, left.X - 0.06f * horizDiameter, top.Y - 0.06f * vertDiameter, horizDiameter + horizDiameter * 0.06f * 2F, vertDiameter + vertDiameter * 0.06f * 2F);
                        }
                    }
                }

                using (Pen pen = new Pen(ForegroundColor, _lineThickness))
                {
                    // The horizon circle is drawn after the background so it stays visible over
                    // the filled disc or the original image.
                    graphics.DrawEllipse(pen, left.X, top.Y, horizDiameter, vertDiameter);
                }
                _imageLatitude = location.Latitude;
                DrawFisheyeSunPaths(fisheyeImage, graphics, location.Latitude);
                if (PutSunValuesOnTemplate)
                    DrawSunValues(fisheyeImage, graphics, location.Latitude);
            }

            return GenerateTemplate(fisheyeImage, sunPathImage);
        }

        /// <summary>
        /// Builds the rectilinear chart. It draws onto a new bitmap sized by the image object, or
        /// directly onto the caller's original image when one is given. GenerateTemplate then
        /// builds the template.
        /// </summary>
        private static TemplateReference RectilinearTemplateReference(RectilinearImage siteImage, ExactLocation location, Image originalImage)
        {
            _imageLatitude = location.Latitude;
            Bitmap sunPathImage;
            
            if (originalImage != null)
            {
                // The cast means the original must actually be a Bitmap, otherwise it throws. The
                // lines are drawn onto the caller's image itself, so that object is changed by
                // this call.
                sunPathImage = (Bitmap)originalImage;
            }
            else
            {
                sunPathImage = new Bitmap(siteImage.Width, siteImage.Height, PixelFormat.Format24bppRgb);
            }

            using (Graphics graphics = Graphics.FromImage(sunPathImage))
            {
                graphics.CompositingQuality = CompositingQuality.HighQuality;
                graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                graphics.SmoothingMode = SmoothingMode.HighQuality;
                graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
                // The background colour is applied only to a fresh bitmap, so an original image
                // keeps its own pixels under the drawing.
                if (originalImage == null)
                    graphics.Clear(BackgroundColor);
                DrawRectilinearSunPaths(siteImage, graphics, location.Latitude);
                if (PutSunValuesOnTemplate)
                    DrawSunValues(siteImage, graphics, location.Latitude);
            }

            return GenerateTemplate(siteImage, sunPathImage);
        }

        /// <summary>
        /// Swaps the foreground and background pairs, both Color and Brush, so a single call
        /// inverts every line and label colour used afterwards.
        /// </summary>
        public static void ReverseColors()
        {
            Color colorTemp = _foregroundColor;
            Brush brushTemp = _foregroundBrush;

            _foregroundColor = _backgroundColor;
            _foregroundBrush = _backgroundBrush;

            _backgroundColor = colorTemp;
            _backgroundBrush = brushTemp;
        }

        public static Color BackgroundColor
        {
            get { return _backgroundColor; }
            set { _backgroundColor = value; }
        }
        public static Color ForegroundColor
        {
            get { return _foregroundColor; }
            set { _foregroundColor = value; }
        }
        public static Brush BackgroundBrush
        {
            get { return _backgroundBrush; }
            set { _backgroundBrush = value; }
        }
        public static Brush ForegroundBrush
        {
            get { return _foregroundBrush; }
            set { _foregroundBrush = value; }
        }

        /// <summary>
        /// When set, each half-hour solar percentage is drawn on the chart. The flag is not part of
        /// the cache key used in GetTemplateReference.
        /// </summary>
        public static bool PutSunValuesOnTemplate { get; set; }

        /// <summary>
        ///     Function to retrieve a list of sun path to be drawn for the current month. Also does a minimal amount of data massaging for 
        ///      redundant sunpaths
        /// </summary>
        /// <param name="month">1 to 12</param>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <returns></returns>
        private static SunPositionData[] GetMonthSunData(int month, double latitude, double longitude)
        {
            // A configured year of 0 means the current year is used.
            UserConfiguration uc = UserConfiguration.GetSingleton();
            int year = uc.SunpathYear;
            if (year == 0)
                year = DateTime.Now.Year;

            int[] monthDay = uc.SunpathMonthDay;
            List<SunPositionData> spdList = new List<SunPositionData>();

            // A missing month-day table is replaced by the defaults and stored back into the
            // configuration, so later calls see the same days.
            if (monthDay == null)
            {
                monthDay = DefaultMonthDay;
                uc.SunpathMonthDay = monthDay;
            }

            // A call at 00:00 gives the day's sunrise, sunset and TrueSolarTime. TrueSolarTime in
            // hours times 60 becomes the minute offset that the minute grid below subtracts from
            // each clock label.
            SunData sd = PVWattsHelper.DetermineSolarPosition(year, month, monthDay[month - 1], 0, 0, latitude, longitude, longitude / 15);
            double eqOfTimeMinutes = sd.TrueSolarTime * 60f;

            // Horizon samples are searched only when the day is longer than 0.001 hours, so
            // polar-night days get only the minute grid, and the grid's points are later removed
            // as below the horizon.
            if (sd.Sunset - sd.Sunrise > 0.001)
            {
                double testSunrise = sd.Sunrise;
                double testSunset = sd.Sunset;
                // Sunrise and sunset are wrapped into 0 to 24 hours before being split into hour
                // and minute.
                if (testSunrise < 0)
                    testSunrise += 24;

                if (testSunset > 24)
                    testSunset -= 24;

                // The search starts at the reported sunrise and moves one minute at a time toward
                // the horizon crossing.
                int hourPart = (int)testSunrise;
                double minutePart = (testSunrise - hourPart) * 60;

                // sunrise
                while (true)
                {
                    if (hourPart < 0)
                        throw new Exception();
                    sd = PVWattsHelper.DetermineSolarPosition(year, month, monthDay[month - 1], hourPart, minutePart, latitude, longitude, longitude / 15);
                    // Elevation here is in radians, so the target band 0 to 0.008 is roughly 0 to
                    // 0.46 degrees above the horizon. The search stops at the first minute that
                    // lands inside it.
                    if ((sd.Elevation >= 0) && (sd.Elevation < 0.008))
                        break;
                    // At sunrise the sun is climbing, so a sample below the horizon steps forward
                    // a minute and one above steps back. The search also stops at the day's first
                    // or last minute rather than wrapping.
                    if (sd.Elevation < 0)
                    {
                        minutePart += 1;
                        if (minutePart >= 60)
                        {
                            if (hourPart == 23)
                                break;
                            hourPart += 1;
                            minutePart -= 60;
                        }
                    }
                    else
                    {
                        minutePart -= 1;
                        if (minutePart < 0)
                        {
                            if (hourPart == 0)
                                break;
                            hourPart -= 1;
                            minutePart += 60;
                        }
                    }
                }
                // The horizon sample is labelled by its true solar time, with the minute rounded
                // to nearest. For example, 6.2417 hours gives hour 6 and (0.2417 × 60) + 0.5 =
                // 15.0, so the label is 0615.
                if ((sd.TrueSolarTime >= 0) && (sd.TrueSolarTime < 24))
                {
                    int hourPart2 = (int)sd.TrueSolarTime;
                    int minutePart2 = (int)(((sd.TrueSolarTime - hourPart2) * 60) + 0.5);
                    // Labels landing exactly on :00 or :30 are skipped, which leaves those
                    // half-hour slots to the regular minute grid below.
                    switch (minutePart2)
                    {
                        case 0:
                        case 30:
                            break;
                        default:
                            SunPositionData spd = CreateSunPositionData(sd, month, latitude, hourPart2, minutePart2);
                            spdList.Add(spd);
                            break;
                    }
                }

                // sunset
                hourPart = (int)testSunset;
                // The sunset search mirrors the sunrise one. Because the sun is sinking, a sample
                // below the horizon steps back a minute and one above steps forward.
                minutePart = (testSunset - hourPart) * 60;
                while (true)
                {
                    sd = PVWattsHelper.DetermineSolarPosition(year, month, monthDay[month - 1], hourPart, minutePart, latitude, longitude, longitude / 15);
                    if ((sd.Elevation >= 0) && (sd.Elevation < 0.008))
                    {
                        break;
                    }

                    if (sd.Elevation < 0)
                    {
                        minutePart -= 1;
                        if (minutePart < 0)
                        {
                            if (hourPart == 0)
                                break;
                            hourPart -= 1;
                            minutePart += 60;
                        }
                    }
                    else
                    {
                        minutePart += 1;
                        if (minutePart >= 60)
                        {
                            if (hourPart == 23)
                                break;
                            hourPart += 1;
                            minutePart -= 60;
                        }
                    }
                }
                if ((sd.TrueSolarTime >= 0) && (sd.TrueSolarTime < 24))
                {
                    int hourPart2 = (int)sd.TrueSolarTime;
                    int minutePart2 = (int)(((sd.TrueSolarTime - hourPart2) * 60) + 0.5);

                    switch (minutePart2)
                    {
                        case 0:
                        case 30:
                            break;
                        default:
                            SunPositionData spd = CreateSunPositionData(sd, month, latitude, hourPart2, minutePart2);
                            spdList.Add(spd);
                            break;
                    }
                }
            }

            // Walks every clock label from 00:00 to 23:59 and adds one sample per minute unless a
            // horizon sample already holds that label. Each label's time is moved by the minute
            // offset before the position is computed.
            double eot = eqOfTimeMinutes;
            int hourPart3 = 0;
            int minutePart3 = 0;
            do
            {
                int hourPart = hourPart3;
                double minutePart = minutePart3;

                // The label minus the offset is the time passed to the position calculation. With
                // an offset of 7.5 minutes, label 12:00 becomes 11:52.5. At hour 0 the shift
                // happens only when the minute is at least the offset, so a positive offset never
                // moves an early label into the previous day.
                if (hourPart > 0 || minutePart >= eot)
                {
                    minutePart -= eot;
                    if (minutePart < 0)
                    {
                        hourPart--;
                        minutePart += 60;
                    }
                    else if (minutePart >= 60)
                    {
                        hourPart++;
                        minutePart -= 60;
                    }
                }
                // The sample keeps the unshifted label, so Time reads as a clock label even though
                // its position belongs to the shifted moment.
                int newTime = (hourPart3 * 100) + minutePart3;
                if (!TimeInSPDList(spdList, newTime))
                {
                    sd = PVWattsHelper.DetermineSolarPosition(year, month, monthDay[month - 1], hourPart, minutePart, latitude, longitude, longitude / 15);
                    SunPositionData spd = CreateSunPositionData(sd, month, latitude, hourPart3, minutePart3);
                    spdList.Add(spd);
                }
                minutePart3++;
                if (minutePart3 >= 60)
                {
                    hourPart3++;
                    minutePart3 -= 60;
                }

            } while (hourPart3 != 24);
            // Horizon samples were added before the grid, so sorting by Time puts them back in
            // order. Later code relies on this ordering to walk each path and find the next
            // half-hour.
            spdList.Sort(new SpdListTimeComparer());
            return spdList.ToArray();
        }

        /// <summary>
        /// Linear search for a sample with exactly this packed time, used to avoid a second sample
        /// under the same label.
        /// </summary>
        private static bool TimeInSPDList(IEnumerable<SunPositionData> spdList, int time)
        {
            foreach (SunPositionData spd in spdList)
            {
                if (spd.Time == time)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Orders samples by their packed Time, ascending.
        /// </summary>
        private class SpdListTimeComparer : IComparer<SunPositionData>
        {
            int IComparer<SunPositionData>.Compare(SunPositionData x, SunPositionData y)
            {
                return x.Time.CompareTo(y.Time);
            }
        }

        /// <summary>
        /// Converts one solar-position result into a SunPositionData with degree angles and the
        /// given clock label. Insolation and SolarValue start at zero.
        /// </summary>
        private static SunPositionData CreateSunPositionData(SunData sunData, int month, double latitude, int hourPart, int minutePart)
        {
            SunPositionData spd = new SunPositionData();
            spd.Time = (hourPart * 100) + minutePart;

            // Azimuth and elevation arrive in radians and are converted to degrees.
            double rawAzimuth = sunData.Azimuth / Math.PI * 180f;

            double rawElevation = sunData.Elevation / Math.PI * 180f;

            // Moves azimuth so that 0 faces the equator. In the north, 180 is subtracted, so a raw
            // 210° becomes 30°. In the south, values above 180 become negative, so a raw 210°
            // becomes −150° and 0 stays north.
            if (latitude >= 0)
            {
                rawAzimuth -= 180;
            }
            else
            {
                if (rawAzimuth > 180)
                    rawAzimuth -= 360;
            }
            spd.Azimuth = rawAzimuth;
            spd.Elevation = rawElevation;
            spd.Month = month;
            spd.RawAzimuth = sunData.Azimuth;
            spd.RawZenith = sunData.Zenith;

            return spd;
        }

        /// <summary>
        /// Draws each month's path and the whole-hour lines for fisheye-style images, including
        /// Lanlevio. It then adds compass letters (fisheye only), month names and the latitude
        /// label. All of these read the current YearSunData and foreground colour.
        /// </summary>
        private static void DrawFisheyeSunPaths(SiteImage siteImage, Graphics graphics, double latitude)
        {
            using (Pen curvePen = new Pen(ForegroundColor, _lineThickness))
            {
                // iterate through months
                for (int i = 0; i < 12; i++)
                {
                    SunPositionData[] sunpaths = YearSunData[i];

                    if (sunpaths.Length >= 2)
                    {
                        List<PointF> points = new List<PointF>();
                        // iterate through sunpath positions for current month
                        for (int j = 0; j < sunpaths.Length; j++)
                        {
                            SunPositionData spd = sunpaths[j];
                            bool drawit = false;
                            // Points more than 130° from the equator direction are kept only if
                            // they are at least 60° high. For example, azimuth 140 at elevation 20
                            // is dropped, while azimuth 140 at elevation 65 is kept.
                            if (spd.Azimuth < -130 || spd.Azimuth > 130)
                            {
                                if (spd.Elevation >= 60)
                                    drawit = true;
                            }
                            else
                                drawit = true;
                            if (drawit)
                            {
                                PointF pt = siteImage.PointF(spd.Azimuth, spd.Elevation);
                                points.Add(pt);
                            }
                        }
                        // A curve needs at least two points. A month reduced to one point by the
                        // filter is skipped.
                        if (points.Count > 1)
                            DrawCurve(graphics, curvePen, points.ToArray());
                    }
                }

                // Steps through whole hours in packed form: 0, 100, 200 up to 2300. GetHourLine
                // returns null for hours that cannot be drawn.
                for (int i = 0; i < (24 * 100); i += 100)
                {
                    PointF[] points = GetHourLine(siteImage, ImageType.Fisheye, latitude, i);
                    if (points != null)
                    {
                        DrawHourCurve(graphics, curvePen, points);
                        DrawFisheyeBottomHour(siteImage, graphics, i, points);
                    }
                }
            }
            // Compass letters are placed through the fisheye template geometry, so Lanlevio
            // images, which also use this method, get none.
            if (siteImage is FisheyeImage)
                DrawCompassPoints(graphics, latitude);
            DrawFisheyeMonthName(siteImage, graphics, latitude);
            DrawLatID(siteImage, graphics, latitude);
        }

        /// <summary>
        /// Draws month paths, hour lines, scale ticks, month names and the latitude label on the
        /// rectilinear image. A path that crosses the ±180° edge is split into two curves so no
        /// line runs across the whole width.
        /// </summary>
        private static void DrawRectilinearSunPaths(RectilinearImage siteImage, Graphics graphics, double latitude)
        {
            using (Pen curvePen = new Pen(ForegroundColor, _lineThickness))
            {
                // iterate through months
                for (int i = 0; i < 12; i++)
                {
                    SunPositionData[] sunpaths = YearSunData[i];

                    if (sunpaths.Length >= 2)
                    {
                        // Points before the crossing go to belowpoints and all points from the
                        // crossing on go to abovepoints. Once prior turns true it stays true for
                        // the rest of the month.
                        List<PointF> belowpoints = new List<PointF>();
                        List<PointF> abovepoints = new List<PointF>();
                        bool prior = false;
                        double priorAzimuth = sunpaths[0].Azimuth;
                        // iterate through sunpath positions for current month
                        for (int j = 0; j < sunpaths.Length; j++)
                        {
                            SunPositionData spd = sunpaths[j];
                            bool drawit = false;
                            // Only points inside the image's azimuth range are placed, but
                            // priorAzimuth below still follows every sample, so the crossing test
                            // compares neighbouring samples.
                            double maxAngle = siteImage.MaxAzimuth;
                            if (spd.Azimuth >= -maxAngle && spd.Azimuth <= maxAngle)
                                drawit = true;
                            if (drawit)
                            {
                                PointF pt = siteImage.PointF(spd.Azimuth, spd.Elevation);

                                if (!prior)
                                {
                                    // A crossing is taken as a change of azimuth sign between
                                    // neighbours while the sun is above 60° and more than 90° from
                                    // the equator direction, that is, a jump across ±180 rather
                                    // than across 0.
                                    bool laTropic = false;
                                    if ((spd.Elevation > 60) && (Math.Abs(spd.Azimuth) > 90))
                                        if (spd.Azimuth < 0)
                                        {
                                            if (priorAzimuth > 0)
                                                laTropic = true;
                                        }
                                        else if ((spd.Azimuth > 0) && (priorAzimuth < 0))
                                            laTropic = true;
                                    // An elevation above 90 also starts the second curve. The
                                    // previous sample is then drawn with the elevation mirrored
                                    // about 90, so 91 becomes 89.
                                    bool   poleReached = spd.Elevation > 90;
                                    prior = laTropic | poleReached;
                                    if (!prior)
                                        belowpoints.Add(pt);
                                    else if (poleReached)
                                    {
                                        SunPositionData spd2 = sunpaths[j - 1];
                                        double mEl = 90 - (spd.Elevation - 90);
                                        PointF pt2 = siteImage.PointF(spd2.Azimuth, mEl);
                                        belowpoints.Add(pt2);
                                        abovepoints.Add(pt);
                                    }
                                    else
                                    {
                                        SunPositionData spd2 = sunpaths[j - 1];
                                        // Interpolates the elevation where the path meets the ±180
                                        // edge. For a previous sample at 178° and 70° elevation
                                        // and a current one at −176° and 71°: mAz = 2 + 4 = 6, mEl
                                        // = 1 and el2 = 70 + 1 × 2 / 6 ≈ 70.33. The first curve
                                        // ends at (180, 70.33) and the second starts at (−180,
                                        // 70.33).
                                        double mAz = (180 - Math.Abs(spd.Azimuth)) + (180 - Math.Abs(spd2.Azimuth));
                                        double mEl = (spd.Elevation - spd2.Elevation);
                                        double az2 = spd2.Azimuth < 0 ? -180 : 180;
                                        double el2 = spd2.Elevation + (mEl * (180 - Math.Abs(spd2.Azimuth))) / mAz;
                                        PointF pt2 = siteImage.PointF(az2, el2);
                                        belowpoints.Add(pt2);
                                        az2 = spd.Azimuth < 0 ? -180 : 180;
                                        pt2 = siteImage.PointF(az2, el2);
                                        abovepoints.Add(pt2);
                                        abovepoints.Add(pt);
                                    }
                                }
                                else
                                {
                                    abovepoints.Add(pt);
                                }
                            }
                            priorAzimuth = spd.Azimuth;
                        }
                        if (belowpoints.Count > 1)
                            DrawCurve(graphics, curvePen, belowpoints.ToArray());
                        if (abovepoints.Count > 1)
                            DrawCurve(graphics, curvePen, abovepoints.ToArray());
                    }
                }

                for (int i = 0; i < (24 * 100); i += 100)
                {
                    PointF[] points = GetHourLine(siteImage, ImageType.Rectilinear, latitude, i);
                    if (points != null)
                    {
                        DrawHourCurve(graphics, curvePen, points);
                        DrawRectilinearHour(graphics, i, latitude, points);
                    }
                }
            }
            DrawRectilinearAzimuthElevation(siteImage, graphics, latitude);
            DrawRectilinearMonthName(siteImage, graphics, latitude);
            DrawLatID(siteImage, graphics, latitude);
        }

        /// <summary>
        /// Tension 0.1 keeps the month paths close to straight segments between samples. Hour lines
        /// use 0.5 for a smoother bend.
        /// </summary>
        private static void DrawCurve(Graphics g, Pen curvePen, PointF[] points)
        {
            g.DrawCurve(curvePen, points, 0.1F);
        }

        private static void DrawHourCurve(Graphics g, Pen curvePen, PointF[] points)
        {
            g.DrawCurve(curvePen, points, 0.5F);
        }

        /// <summary>
        /// Writes each month's name centred on its 12:00 sample over a background box. A month with
        /// no 12:00 sample above the horizon gets no label.
        /// </summary>
        private static void DrawFisheyeMonthName(SiteImage siteImage, Graphics g, double latitude)
        {
            using (Font font = new Font(new FontFamily(FontName), (float)10))
            {
                string[] localMonthNames = new string[12] { TextMessages.JAN, TextMessages.FEB, TextMessages.MAR, TextMessages.APR, TextMessages.MAYUC, TextMessages.JUN,
                                                     TextMessages.JUL, TextMessages.AUG, TextMessages.SEP, TextMessages.OCT, TextMessages.NOV, TextMessages.DEC}; ;
                int[] months;
                // Months are visited from June outward, alternating the months on either side, in
                // the north, and from December outward in the south. Labels drawn later cover
                // earlier ones where they overlap.
                if (latitude >= 0)
                    months = new int[12] { 6, 7, 5, 8, 4, 9, 3, 10, 2, 11, 1, 12 };
                else
                    months = new int[12] { 12, 1, 11, 2, 10, 3, 9, 4, 8, 5, 7, 6 };
                foreach (int i in months)
                {
                    foreach (SunPositionData spd in YearSunData[i - 1])
                    {
                        if (spd.Time == 1200)
                        {
                            PointF pt = siteImage.PointF(spd.Azimuth, spd.Elevation);
                            SizeF size = g.MeasureString(localMonthNames[i - 1], font);
                            pt.X -= (size.Width / 2);
                            pt.Y -= (size.Height / 2);

                            g.FillRectangle(_backgroundBrush, pt.X, pt.Y, size.Width, size.Height);
                            g.DrawString(localMonthNames[i - 1], font, _foregroundBrush, pt.X, pt.Y);

                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     DRAW month name on each curve near the 12 PM celestial point
        /// </summary>
        /// <param name="siteImage"></param>
        /// <param name="g"></param>
        /// <param name="latitude"></param>
        private static void DrawRectilinearMonthName(RectilinearImage siteImage, Graphics g, double latitude)
        {
            // Places each month's name at the first of its 11:30, 12:00 or 12:30 samples that
            // passes that slot's test, visiting samples in time order and months in the
            // solstice-outward order.
            using (Font font = new Font(new FontFamily(FontName), (float)10))
            {
                string[] localMonthNames = new string[12] { TextMessages.JAN, TextMessages.FEB, TextMessages.MAR, TextMessages.APR, TextMessages.MAYUC, TextMessages.JUN,
                                                     TextMessages.JUL, TextMessages.AUG, TextMessages.SEP, TextMessages.OCT, TextMessages.NOV, TextMessages.DEC};

                int[] months;
                if (latitude >= 0)
                    months = new int[12] { 6, 7, 5, 8, 4, 9, 3, 10, 2, 11, 1, 12 };
                else
                    months = new int[12] { 12, 1, 11, 2, 10, 3, 9, 4, 8, 5, 7, 6 };
                // Counts the names drawn so far. The 11:30 slot is usable only while the count is
                // even.
                int monthNameCount = 0;
                foreach (int i in months)
                {
                    foreach (SunPositionData spd in YearSunData[i - 1])
                    {
                        // The 11:30 slot is used only when that sample is more than 45° off centre
                        // and above 65°. Otherwise the scan moves on to later samples.
                        if (spd.Time == 1130)
                        {
                            if ((Math.Abs(spd.Azimuth) > 45) && (spd.Elevation > 65) && (monthNameCount % 2 == 0))
                            {
                                DrawRectilinearOneMonthName(siteImage, g, font, localMonthNames[i - 1], spd);
                                monthNameCount++;
                            }
                            else
                                continue;
                        }
                        else if (spd.Time == 1200)
                        {
                            // The 12:00 slot needs the sample within 10° of the centre line and
                            // below 88.5° of elevation.
                            if ((Math.Abs(spd.Azimuth) < 10) && (spd.Elevation < 88.5))
                            {
                                DrawRectilinearOneMonthName(siteImage, g, font, localMonthNames[i - 1], spd);
                                monthNameCount++;
                            }
                            else
                                continue;
                        }
                        else if (spd.Time == 1230)
                        {
                            // The 12:30 slot has no test, so a month reaching it without an
                            // earlier label is labelled there.
                            DrawRectilinearOneMonthName(siteImage, g, font, localMonthNames[i - 1], spd);
                            monthNameCount++;
                        }
                        else
                            continue;
                        // Reached only after a name was drawn, so each month gets at most one
                        // name.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Draws one month name centred on the sample's image point over a background box.
        /// </summary>
        private static void DrawRectilinearOneMonthName(RectilinearImage siteImage, Graphics g, Font font, string monthName, SunPositionData spd)
        {
            PointF pt = siteImage.PointF(spd.Azimuth, spd.Elevation);
            SizeF size = g.MeasureString(monthName, font);
            pt.X -= (size.Width / 2);
            pt.Y -= (size.Height / 2);
            g.FillRectangle(_backgroundBrush, pt.X, pt.Y, size.Width, size.Height);
            g.DrawString(monthName, font, _foregroundBrush, pt.X, pt.Y);
        }

        /// <summary>
        /// Prints each month's solar percentages, rounded to whole numbers, midway between a
        /// half-hour sample, or the month's first sample, and the next half-hour sample on the same
        /// path.
        /// </summary>
        private static void DrawSunValues(SiteImage siteImage, Graphics g, double latitude)
        {
            using (Font font = new Font(new FontFamily(FontName), (float)6))
            {
                // iterate through months
                foreach (SunPositionData[] sds in YearSunData)
                {
                    // The loop stops before the final sample, so the last sample of a month is
                    // never labelled.
                    for (int i = 0; i < sds.Length - 1; i++)
                    {
                        // Values under 0.5 are skipped because they would print as 0.
                        if ((i == 0) || (i == sds.Length - 1) || IsOnTopOrBottomHour(sds[i].Time))
                        {
                            if (sds[i].SolarValue >= 0.5)
                            {
                                string txt = sds[i].SolarValue.ToString("0", CultureInfo.CurrentCulture);
                                SizeF size = g.MeasureString(txt, font);
                                int nextIndex = StartOfNextHalfHour(sds, i);
                                if (nextIndex > 0)
                                {
                                    PointF ptLower = siteImage.PointF(sds[i].Azimuth, sds[i].Elevation);
                                    PointF ptUpper = siteImage.PointF(sds[nextIndex].Azimuth, sds[nextIndex].Elevation);
                                    // Both branches centre the text on the midpoint of the two
                                    // samples. For a lower point (100, 200), an upper point (140,
                                    // 180) and text 20 × 10, the box starts at (120 − 10, 190 − 5)
                                    // = (110, 185).
                                    if (latitude >= 0)
                                    {
                                        ptLower.X += ((ptUpper.X - ptLower.X) / 2) - (size.Width / 2);
                                        ptLower.Y -= ((ptLower.Y - ptUpper.Y) / 2) + (size.Height / 2);
                                    }
                                    else
                                    {
                                        ptLower.X -= ((ptLower.X - ptUpper.X) / 2) + (size.Width / 2);
                                        ptLower.Y -= ((ptLower.Y - ptUpper.Y) / 2) + (size.Height / 2);
                                    }
                                    g.FillRectangle(_backgroundBrush, ptLower.X, ptLower.Y, size.Width, size.Height);
                                    g.DrawString(txt, font, _foregroundBrush, ptLower.X, ptLower.Y);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True for packed times on the hour or half hour, such as 600 or 630.
        /// </summary>
        private static bool IsOnTopOrBottomHour(int time)
        {
            int minute = time % 100;
            if ((minute == 0) || (minute == 30))
                return true;
            return false;
        }

        /// <summary>
        /// Draws the latitude as an unsigned value with two decimals and a hemisphere word, or the
        /// equator text, centred at a position that depends on the image type.
        /// </summary>
        private static void DrawLatID(SiteImage siteImage, Graphics g, double latitude)
        {
            using (Font font = new Font(new FontFamily(FontName), (float)_fontSize))
            {
                // latitude label first
                StringBuilder sb = new StringBuilder();
                string val = Math.Abs(latitude).ToString("0.00", CultureInfo.CurrentCulture);
                // Positive values are checked first, so a latitude of 0.000005 prints as 0.00
                // north. Only non-positive values within 0.00001 of zero count as the equator.
                if (latitude > 0)
                {
                    sb.Append(val);
                    sb.Append(" " + TextMessages.NorthLatitude);
                }
                else if (Math.Abs(latitude - 0) < 0.00001)
                    sb.Append(TextMessages.OnTheEquator);
                else
                {
                    sb.Append(val);
                    sb.Append(" " + TextMessages.SouthLatitude);
                }
                SizeF size = g.MeasureString(sb.ToString(), font);
                PointF ptLat;
                // On fisheye and Lanlevio images the zenith point's Y is scaled rather than
                // offset. With the zenith at Y 500 the text goes at 650 for latitudes of 30° or
                // more and at 150 otherwise.
                if ((siteImage is FisheyeImage) || (siteImage is LanlevioImage))
                {
                    ptLat = siteImage.PointF(0, 90);
                    if (Math.Abs(latitude) >= 30)
                        ptLat.Y *= 1.3f;
                    else
                        ptLat.Y *= 0.3f;
                }
                else
                {
                    // On rectilinear images the label sits on the 0° azimuth line, at 80°
                    // elevation for latitudes of 45° or more and at 15° otherwise.
                    double elevation;
                    if (Math.Abs(latitude) >= 45)
                        elevation = 80;
                    else elevation = 15;
                    ptLat = siteImage.PointF(0, elevation);
                }
                ptLat.X -= (size.Width / 2);
                g.DrawString(sb.ToString(), font, _foregroundBrush, ptLat.X, ptLat.Y);
            }
        }

        /// <summary>
        /// Labels an hour line just beyond its first point, extending the line past that point, and
        /// skips the label when it would fall outside the radius of the 7°-elevation circle.
        /// </summary>
        private static void DrawFisheyeBottomHour(SiteImage siteImage, Graphics g, int hour, PointF[] points)
        {
            if (points.Length > 2)
            {
                using (Font font = new Font(new FontFamily(FontName), (float)_fontSize))
                {
                    PointF pt0 = points[0];
                    PointF pt1 = points[2];  // to find the slope of line
                    PointF ptA, ptE, ptU;
                    ptA = new PointF();
                    ptE = siteImage.PointF(0, 90);
                    // The distance from the zenith to the point at azimuth 90 and elevation 7 sets
                    // the largest radius a label may have.
                    ptU = siteImage.PointF(90, 7);
                    double maxRadius = GeneralHelpers.DistanceBetweenPoints(ptE, ptU);
                    int thour = hour;
                    thour /= 100;
                    // Hours are shown on a 12-hour dial: 1300 becomes 1, 1200 stays 12 and 0 shows
                    // as 0.
                    if (thour >= 13)
                        thour -= 12;
                    // Steps back along the line from the third point past the first. For a first
                    // point (400, 800), a third (420, 760) and hour 3: dw = −20 − 5 = −25, so the
                    // label goes at (375, 840). Two-digit hours multiply the sideways step by
                    // four, to −100.
                    float dw = (pt0.X - pt1.X) - 5;
                    if (thour >= 10) dw *= 4;
                    ptA.X = pt0.X + dw;
                    ptA.Y = pt0.Y + pt0.Y - pt1.Y;
                    if (GeneralHelpers.DistanceBetweenPoints(ptE, ptA) > maxRadius)
                        return;

                    g.DrawString(thour.ToString(CultureInfo.CurrentCulture), font, _foregroundBrush, ptA.X, ptA.Y);
                }
            }
        }

        /// <summary>
        /// Places an hour number next to its rectilinear hour line. The noon line, which
        /// GetHourLine makes vertical, is labelled at its ends, and the other lines at the side of
        /// their first point.
        /// </summary>
        private static void DrawRectilinearHour(Graphics g, int hour, double latitude, IList<PointF> points)
        {
            if (points.Count > 2)
            {
                using (Font font = new Font(new FontFamily(FontName), (float)_fontSize))
                {
                    int thour = hour;
                    thour /= 100;
                    if (thour >= 13)
                        thour -= 12;
                    SizeF size = g.MeasureString(thour.ToString(CultureInfo.CurrentCulture), font);

                    PointF pt0, pt1, ptA;
                    // At 12 the number is centred on the line's last point. It goes below that
                    // point for latitudes under 30° and 1.3 text heights above the first point
                    // otherwise.
                    if (thour == 12)
                    {
                        pt0 = points[0];  // to find the slope of line
                        pt1 = points[points.Count - 1];

                        ptA = new PointF();
                        ptA.X = (pt1.X - (size.Width / 2));
                        if (Math.Abs(latitude) < 30)
                            ptA.Y = pt1.Y + size.Height;
                        else
                            ptA.Y = pt0.Y - (1.3f * size.Height);
                    }
                    else
                    {
                        pt0 = points[0];  // to find the slope of line
                        pt1 = points[2];
                        ptA = new PointF();

                        // determine if line is vertical
                        float dx, dy;
                        dx = pt1.X - pt0.X;
                        // A horizontal change under 0.01 pixels counts as vertical. The number is
                        // then centred 1.3 text heights above the first point.
                        if (Math.Abs(dx) < 0.01)
                            dy = float.PositiveInfinity;
                        else
                            dy = (pt1.Y - pt0.Y) / dx;
                        if (float.IsInfinity(dy))
                        {
                            ptA.X = pt0.X - (size.Width / 2);
                            ptA.Y = pt0.Y - (1.3f * size.Height);
                        }
                        else
                        {
                            // The number goes 10 pixels beyond the first point on the side away
                            // from the third point, centred vertically on the first point.
                            if (pt0.X > pt1.X)
                                ptA.X = pt0.X + 10;
                            else
                                ptA.X = pt0.X - size.Width - 10;
                            ptA.Y = pt0.Y - size.Height / 2;
                        }
                    }

                    g.DrawString(thour.ToString(CultureInfo.CurrentCulture), font, _foregroundBrush, ptA.X, ptA.Y);
                }
            }
        }

        /***
         *  fish eye is a different beast since the bisection of the cardinal directions must be calc'd on the arc
         *   , which is NOT linear
        ***/
        private static void DrawCompassPoints(Graphics g, double latitude)
        {
            // Letters are placed with the fisheye template's own geometry, so they match that
            // layout rather than the passed image.
            using (Font font = new Font(new FontFamily(FontName), (float)_fontSize))
            {
                // Azimuth 0 on the horizon marks the equator-facing direction at the top of the
                // horizon circle.
                PointF pt = FisheyeTemplate.InterpolateAzimuthPointF(0, 0);
                PointF ptA = new PointF();

                string n, w, e;
                // In the south azimuth 0 faces north, so the letters read north, west at −90 and
                // east at 90. In the north they read south, east at −90 and west at 90. Only the
                // first character of each localised name is used.
                if (latitude < 0)
                {
                    n = TextMessages.North.Substring(0, 1);
                    w = TextMessages.West.Substring(0, 1);
                    e = TextMessages.East.Substring(0, 1);
                }
                else
                {
                    n = TextMessages.South.Substring(0, 1);
                    w = TextMessages.East.Substring(0, 1);
                    e = TextMessages.West.Substring(0, 1);
                }

                // N
                SizeF size = g.MeasureString(n, font);
                ptA.X = pt.X - (size.Width / 2);
                ptA.Y = pt.Y - (size.Height * 1.4f);
                g.DrawString(n, font, _foregroundBrush, ptA.X, ptA.Y);

                // West
                size = g.MeasureString(w, font);
                // The horizon point gives the horizontal position and the 10° elevation point on
                // the same azimuth gives the vertical centre of the letter.
                pt = FisheyeTemplate.InterpolateAzimuthPointF(-90, 0);
                PointF pt0 = FisheyeTemplate.InterpolateAzimuthPointF(-90, 10);
                ptA.X = pt.X - (size.Width * 1.4f);
                ptA.Y = pt0.Y - (size.Height / 2);

                g.DrawString(w, font, _foregroundBrush, ptA.X, ptA.Y);

                // East
                size = g.MeasureString(e, font);
                pt = FisheyeTemplate.InterpolateAzimuthPointF(90, 0);
                pt0 = FisheyeTemplate.InterpolateAzimuthPointF(90, 10);
                ptA.X = pt.X + (size.Width * 0.4f);
                ptA.Y = pt0.Y - (size.Height / 2);

                g.DrawString(e, font, _foregroundBrush, ptA.X, ptA.Y);
            }
        }

        /// <summary>
        /// Collects one point per month for the given packed whole hour to form an hour line. It
        /// returns null when fewer than two months have that hour or, on fisheye-style images, when
        /// any of those points lies more than 135° from the equator direction.
        /// </summary>
        private static PointF[] GetHourLine(SiteImage siteImage, ImageType imageType, double latitude, int hour)
        {
            List<PointF> pts = new List<PointF>();
            int[] months;
            // The solstice-outward month order puts months with similar paths next to each other,
            // so the points run from the June end to the December end instead of zigzagging
            // through the calendar.
            if (latitude >= 0)
                months = new int[12] { 6, 7, 5, 8, 4, 9, 3, 10, 2, 11, 1, 12 };
            else
                months = new int[12] { 12, 1, 11, 2, 10, 3, 9, 4, 8, 5, 7, 6 };

            // iterate through month points
            foreach (int i in months)
            {
                foreach (SunPositionData spd in YearSunData[i - 1])
                {
                    if (hour == spd.Time) // we've found the right hour
                    {
                        PointF pt;
                        if (imageType == ImageType.Fisheye)
                        {
                            // A single point outside ±135° drops the whole line rather than only
                            // that point.
                            if ((spd.Azimuth < -135) || (spd.Azimuth > 135))
                                return null;
                            pt = siteImage.PointF(spd.Azimuth, spd.Elevation);
                        }
                        else if (imageType == ImageType.Lanlevio)
                        {
                            if ((spd.Azimuth < -135) || (spd.Azimuth > 135))
                                return null;
                            pt = siteImage.PointF(spd.Azimuth, spd.Elevation);
                        }
                        else
                        {
                            double az = spd.Azimuth;
                            // The noon line is forced onto azimuth 0, which makes it a vertical
                            // line on rectilinear images.
                            if (hour == 1200)
                                az = 0;
                            pt = siteImage.PointF(az, spd.Elevation);
                        }
                        pts.Add(pt);
                        break;
                    }
                }
            }
            // A line needs at least two points. Null tells callers to skip both the line and its
            // label.
            if (pts.Count <= 1)
            {
                return null;
            }

            // copy over
            PointF[] pts2 = new PointF[pts.Count];
            pts.CopyTo(pts2);
            return pts2;
        }

        /// <summary>
        /// Draws light-grey elevation ticks on both side edges and azimuth ticks with labels along
        /// the top of the rectilinear image. The equator direction and ±90 are tagged with compass
        /// letters for the hemisphere.
        /// </summary>
        private static void DrawRectilinearAzimuthElevation(RectilinearImage siteImage, Graphics g, double latitude)
        {
            using (Font font = new Font(new FontFamily(FontName), (float)6))
            {
                int[] elevations = new int[7] { 10, 20, 30, 40, 50, 60, 70 };
                // draw elevation marks on the left and right edges
                int maxAngle = siteImage.MaxAzimuth;
                // Only the Y of the point at azimuth −(MaxAzimuth − 5) is used, so every elevation
                // tick is placed at the height that elevation has near the left edge.
                int l = maxAngle - 5;
                int r = siteImage.Width - 1;
                foreach (int key in elevations)
                {
                    // The 70° tick is left out when the latitude is within 9.9° of the equator.
                    // All other ticks are always drawn.
                    if ((!(Math.Abs(latitude) < 9.9)) || (key < 70))
                    {
                        SizeF size = g.MeasureString(key.ToString(CultureInfo.CurrentCulture), font);
                        PointF pt = siteImage.PointF(-l, key);
                        float ptY = pt.Y;
                        g.DrawLine(Pens.LightGray, 0, ptY, 30, ptY);
                        g.DrawString(key.ToString(CultureInfo.CurrentCulture), font, _foregroundBrush, 0, ptY - size.Height);
                        g.DrawLine(Pens.LightGray, r - 30, ptY, r, ptY);
                        g.DrawString(key.ToString(CultureInfo.CurrentCulture), font, _foregroundBrush, r - size.Width, ptY - size.Height);
                    }
                }

                int[] azLines120 = new int[] { -120, -90, -45, 0, 45, 90, 120 };
                int[] azLines130 = new int[] { -130, -90, -45, 0, 45, 90, 130 };
                int[] azLines180 = new int[] { -165, -130, -90, -45, 0, 45, 90, 130, 165 };
                int[] azimuthLines;
                // The set of azimuth ticks depends on the image range: ±165 from 180, ±130 from
                // 145, otherwise ±120.
                if (maxAngle >= 180)
                    azimuthLines = azLines180;
                else if (maxAngle >= 145)
                    azimuthLines = azLines130;
                else
                    azimuthLines = azLines120;
                foreach (int key in azimuthLines)
                {
                    PointF pt = siteImage.PointF(key, 87);
                    float ptX = pt.X;
                    g.DrawLine(Pens.LightGray, ptX, 0, ptX, 30);
                    string szKey;
                    // The equator-facing 0 and the ±90 ticks get a compass letter that flips with
                    // the hemisphere. Other ticks show only the number.
                    if (key == 0)
                    {
                        if (latitude >= 0)
                            szKey = String.Format("{0} ({1})", key, TextMessages.South.Substring(0, 1));
                        else
                            szKey = String.Format("{0} ({1})", key, TextMessages.North.Substring(0, 1));
                    }
                    else if (key == 90)
                    {
                        if (latitude >= 0)
                            szKey = String.Format("{0} ({1})", key, TextMessages.West.Substring(0, 1));
                        else
                            szKey = String.Format("{0} ({1})", key, TextMessages.East.Substring(0, 1));
                    }
                    else if (key == -90)
                    {
                        if (latitude >= 0)
                            szKey = String.Format("{0} ({1})", key, TextMessages.East.Substring(0, 1));
                        else
                            szKey = String.Format("{0} ({1})", key, TextMessages.West.Substring(0, 1));
                    }
                    else
                        szKey = key.ToString(CultureInfo.CurrentCulture);
                    ptX += 3;
                    g.DrawString(szKey, font, _foregroundBrush, ptX, 15);
                }
            }
        }

        #region False color values
        /// <summary>
        /// Assigns each half-hour sample in YearSunData its insolation and its percentage of the
        /// month's total, using hour-of-day averages of direct and diffuse radiation over the
        /// month. It reads weatherData.Data as consecutive hourly records starting in January. With
        /// no weather data it returns and leaves every value at zero.
        /// </summary>
        public static void BuildSunValueData(WdfFile.WdfFile weatherData, TiltMode tiltMode, double tiltAngle, double surfaceAzimuth)
        {
            if (weatherData == null)
                return;
            // February has 28 days, so the index below walks 365 × 24 = 8760 records in order.
            int[] daysPerMonth = new int[12] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

            int index = 0;
            double[] monthlyAvgDirectRadiation = new double[24];
            double[] monthlyAvgDiffuseRadiation = new double[24];
            double[] groundSnow = new double[24];
            double[][] directRadiation = new double[24][];
            double[][] diffuseRadiation = new double[24][];

            for (int month = 0; month < 12; month++)
            {
                // sum up for each month
                for (int j = 0; j < 24; j++)
                {
                    directRadiation[j] = new double[daysPerMonth[month]];
                    diffuseRadiation[j] = new double[daysPerMonth[month]];
                    monthlyAvgDiffuseRadiation[j] = 0;
                    monthlyAvgDirectRadiation[j] = 0;
                    groundSnow[j] = 0;
                }
                for (int k = 0; k < daysPerMonth[month]; k++)
                {
                    for (int j = 0; j < 24; j++)
                    {
                        // The shared index runs on across months, so records must be in calendar
                        // order and the arrays must hold enough entries for the full year.
                        WdfDSet wd = weatherData.Data[index++];
                        directRadiation[j][k] = wd.DirectRadiation;
                        diffuseRadiation[j][k] = wd.DiffuseRadiation;
                        // An albedo at or below 0 or above 150 adds 0.2, any other adds 0.6, once
                        // per day for each hour of the day.
                        if (wd.Albedo <= 0 || wd.Albedo > 150)
                            groundSnow[j] += 0.2f; // averaged
                        else
                            groundSnow[j] += 0.6f;   // averaged
                    }
                }
                for (int j = 0; j < 24; j++)
                {
                    double sumDirectRadiation = 0;
                    double sumDiffuseRadiation = 0;
                    for (int k = 0; k < directRadiation[j].Length; k++)
                    {
                        sumDirectRadiation += directRadiation[j][k];
                        sumDiffuseRadiation += diffuseRadiation[j][k];
                    }
                    sumDirectRadiation /= directRadiation[j].Length;
                    sumDiffuseRadiation /= directRadiation[j].Length;
                    monthlyAvgDirectRadiation[j] = sumDirectRadiation;
                    monthlyAvgDiffuseRadiation[j] = sumDiffuseRadiation;
                    // The sum is divided by 24, not by the number of days. A 31-day month with
                    // every albedo in range gives 31 × 0.6 / 24 = 0.775.
                    groundSnow[j] /= 24;
                }

                double totalInsolationForMonth = 0;
                foreach (SunPositionData spd in YearSunData[month])
                {
                    int minutes = spd.Time % 100;
                    double[] sunIncidentVals;
                    // Only half-hour samples are evaluated. Both the :00 and :30 samples of an
                    // hour use that hour's averages, through Time / 100.
                    if ((minutes == 0) || (minutes == 30))
                    {
                        int hour = spd.Time / 100;
                        PVWattsHelper.CalculateIncidentAngle(tiltMode, tiltAngle, surfaceAzimuth, 90d, spd.RawZenith, spd.RawAzimuth, out sunIncidentVals);

                        // calculate insolation for hour using all values
                        double insolation = PVWattsHelper.Perez(monthlyAvgDirectRadiation[hour], monthlyAvgDiffuseRadiation[hour], groundSnow[hour], sunIncidentVals[0], sunIncidentVals[1], spd.RawZenith);

                        // Only positive insolation is stored and added to the month total, so
                        // non-positive results leave the sample at zero.
                        if (insolation > 0)
                        {
                            spd.Insolation = insolation;
                            totalInsolationForMonth += insolation;
                        }
                    }
                }
                // convert insolation into relative solar indicators
                if (totalInsolationForMonth > 0)
                {
                    // Converts each positive insolation to a percentage of the month total. Three
                    // samples of 200, 300 and 500 become 20, 30 and 50.
                    foreach (SunPositionData spd in YearSunData[month])
                    {
                        if (spd.Insolation > 0)
                            spd.SolarValue = ((spd.Insolation / totalInsolationForMonth) * 100);
                    }
                }
                // Add the fraction shaded to the fraction above it to take care of PVWATTS times not 
                //  start/stop in alignment with the SF levels.
                SunPositionData[] sds = YearSunData[month];
                for (int i = 0; i < sds.Length; i++)
                {
                    SunPositionData sd = sds[i];
                    int nextIndex = StartOfNextHalfHour(sds, i);
                    // Only the month's first sample can be merged. Its value is added to the next
                    // half-hour sample when rounding its own time to the nearest half hour gives
                    // exactly that sample's time.
                    if ((nextIndex > 0) && (i == 0) && (RoundToNearestHalfHour(sd.Time) == sds[nextIndex].Time))
                    {
                        if (sd.SolarValue > 0)
                            sds[nextIndex].SolarValue += sd.SolarValue;
                    }
                }
                YearSunData[month] = sds;
            }
        }

        /// <summary>
        /// Returns the index of the first sample after i that falls on :00 or :30, or −1 when none
        /// follows, which callers treat as no target.
        /// </summary>
        private static int StartOfNextHalfHour(IList<SunPositionData> spdList, int i)
        {
            // RULE 1 of template--starting values must occur adjacent to a SF level, i.e. HH:00 and HH:30.
            for (int j = i + 1; j < spdList.Count; j++)
            {
                int minutes = spdList[j].Time % 100;
                if ((minutes == 0) || (minutes == 30))
                    return j;
            }
            return -1;
        }

        /// <summary>
        /// Rounds a packed time to the nearest half hour. Examples: 614 becomes 600, 615 becomes
        /// 630, 644 becomes 630, 645 becomes 700, and 2350 wraps to 0.
        /// </summary>
        private static int RoundToNearestHalfHour(int inTime)
        {
            int thour = inTime / 100;
            int tminute = inTime % 100;

            if ((tminute == 0) || (tminute == 30))
                return inTime;
            if (tminute < 15)
                tminute = 0;
            else if (tminute < 45)
                tminute = 30;
            else
            {
                thour++;
                if (thour == 24)
                    thour = 0;
                tminute = 0;
            }
            return (thour * 100) + tminute;
        }
        #endregion

        #region GenerateTemplate
        /// <summary>
        /// Builds the template from the drawn image. It creates one data point per half-hour sample
        /// of each month, with image position, zero-based month, hour and half-hour flag, and solar
        /// value. Values from samples off the half hour are pushed onto neighbouring data points.
        /// </summary>
        private static TemplateReference GenerateTemplate(SiteImage siteImage, Image sunPathImage)
        {
            Hemisphere hemisphere;
            // Depends on _imageLatitude having been set by the builder that drew this image.
            hemisphere = (_imageLatitude < 0) ? Hemisphere.Southern : Hemisphere.Northern;

            TemplateReference template = new TemplateReference(new TemplateInfo(TemplateIdentity.None, hemisphere, Purpose.SolarIndustry), sunPathImage);
            template.ReferenceDistance = 1430;
            // The level offset is measured from the fisheye template centre for every image type,
            // scaled by this image's height.
            template.LevelOffset = new OffsetFactor(GeneralHelpers.OriginF, FisheyeTemplate.GetCenterPointF(), sunPathImage.Height);

            List<DataOffset> dataPoints = new List<DataOffset>();
            // Positive values from samples off the half hour build up here and are added to the
            // next half-hour data point, then reset.
            double additiveShade = 0;
            foreach (SunPositionData[] spds in YearSunData)
            {
                for (int i = 0; i < spds.Length; i++)
                {
                    SunPositionData spd = spds[i];
                    int minute = spd.Time % 100;
                    int hour = spd.Time / 100;
                    switch (minute)
                    {
                        case 0:
                        case 30:
                            break;
                        default: // we're only interested on or about the hour/half-hour values
                            if (spds[i].SolarValue > 0)
                            {
                                // A positive value on a month's final sample goes onto the most
                                // recent data point. That needs at least one data point to exist
                                // already.
                                if (i == spds.Length - 1)
                                    dataPoints[dataPoints.Count - 1].SolarValue += spds[i].SolarValue;
                                else
                                    additiveShade += spds[i].SolarValue;
                            }
                            continue;
                    }
                    PointF pt = siteImage.PointF(spd.Azimuth, spd.Elevation);
                    DataOffset dataPoint = new DataOffset(new OffsetFactor(GeneralHelpers.OriginF, pt, sunPathImage.Height));
                    // Month is taken as zero-based while SunPositionData.Month is 1..12.
                    dataPoint.Month = (Month)(spd.Month - 1);
                    // The half-hour flag is true only for :30, so 1230 gives hour 12 with the flag
                    // set.
                    dataPoint.Time = new SampleHour(hour, (minute == 30));
                    dataPoint.SolarValue = spd.SolarValue + additiveShade;
                    additiveShade = 0;
                    dataPoints.Add(dataPoint);
                }
                // After each month the newest data point's value is moved onto the one before and
                // the newest is zeroed. For a month ending 1700 at 4.0 and 1730 at 1.0, 1700 ends
                // with 5.0 and 1730 with 0. The count covers all months so far.
                if (dataPoints.Count > 1)
                {
                    dataPoints[dataPoints.Count - 2].SolarValue += dataPoints[dataPoints.Count - 1].SolarValue;
                    dataPoints[dataPoints.Count - 1].SolarValue = 0;
                }
            }
            template.DataPoints = dataPoints.ToArray();

            return template;
        }
        #endregion
    }
}
