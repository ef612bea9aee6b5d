/*
 * Holds a layout's survey points, panel rectangles, corner points, no-module zones, spacing,
 * bounds and a rendered heatmap, and keeps all of it both XML-serializable and deep-copyable.
 * Survey locations exist in two forms, a dictionary for code and a flat object list for XML, and a
 * flag records which form is current, so the other form is rebuilt lazily on its next read. The
 * collection setters clone incoming items, and Clone relies on that to produce independent copies.
 * Assigning a heatmap renders an image at once, and the dispose pattern releases that image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml.Serialization;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Serialization;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// Public read/write properties without XmlIgnore make up the XML form; the survey dictionary
    /// reaches XML only through SerializeableSurveyLocations, because XmlSerializer cannot write
    /// dictionaries, while AutoAdjustedSurveys is not serialized at all.
    /// </summary>
    [Serializable]
    public class SolarTargetSaveData : BaseSaveData, ICloneable, IDisposable
    {
        //Heatmap
        [XmlIgnore]
        public bool InitHeatmap { get; set; }

        private Image _heatmapImage;
        private HeatmapColors[] _heatmapColors;

        /// <summary>
        /// Write-only: assigning keeps the heatmap for RegenerateHeatmap and renders it immediately
        /// with the current HeatmapTransparency, so a later transparency change only shows after
        /// RegenerateHeatmap.
        /// </summary>
        [XmlIgnore]
        public Heatmap Heatmap
        {
            set
            {
                _heatmap = value;
                GenerateHeatmap(_heatmap);
            }
        }

        private void GenerateHeatmap(Heatmap heatmap)
        {
            _heatmapImage = null;   //Purposefully not disposed. Disposing seems to cause some crashes? Don't dispose it to be safe.
            _heatmapColors = null;
            // Image and colors are cleared first, so a null heatmap, or one whose GenerateBitmap
            // returns null, leaves both null instead of keeping the previous ones.
            if (heatmap != null)
            {
                Bitmap newImage = heatmap.GenerateBitmap(HeatmapTransparency);
                if (newImage != null)
                {
                    if (_heatmapImage != null)
                    {
                        _heatmapImage.Dispose();
                    }
                    _heatmapImage = newImage;
                    _heatmapColors = heatmap.UsedColors;
                }
            }
        }

        /// <summary>
        /// Re-renders from the last assigned heatmap, for example after HeatmapTransparency
        /// changed; with no heatmap assigned it clears the image and colors.
        /// </summary>
        public void RegenerateHeatmap()
        {
            GenerateHeatmap(_heatmap);
        }
        
        [XmlIgnore]
        public HeatmapColors[] HeatmapColors => _heatmapColors;

        [XmlIgnore]
        public Image HeatmapImage => _heatmapImage;

        /// <summary>
        /// False means the flat list is current and the dictionary must be rebuilt from it; true
        /// means the dictionary is current and the flat list is rebuilt from it.
        /// </summary>
        private bool _isDeserialized;
        private Heatmap _heatmap;

        //Survey Locations
        private readonly Dictionary<string, PointF> _surveyLocations = new Dictionary<string, PointF>();

        [XmlIgnore]
        public Dictionary<string, PointF> SurveyLocations
        {
            get
            {
                // The flat list alternates key and point, so index i holds a string and i+1 a
                // PointF; an odd count throws when reading past the end, a wrong type fails the
                // cast, and a repeated key makes Add throw. Example: ["A", (1,2), "B", (3,4)]
                // yields two entries.
                if (!_isDeserialized)
                {
                    _surveyLocations.Clear();
                    for (int i = 0; i < _serializeableSurveyLocations.Count; i += 2)
                    {
                        string key = (string)_serializeableSurveyLocations[i];
                        PointF value = (PointF)_serializeableSurveyLocations[i + 1];
                        _surveyLocations.Add(key, value);
                    }
                    _isDeserialized = true;
                }
                return _surveyLocations;
            }
            // Copies the pairs into the existing dictionary rather than keeping the caller's
            // instance, then marks the dictionary as current so the flat list is rebuilt from it
            // on its next read.
            set
            {
                _surveyLocations.Clear();
                if (value != null)
                {
                    foreach (KeyValuePair<string, PointF> pair in value)
                    {
                        _surveyLocations.Add(pair.Key, pair.Value);
                    }
                }
                _isDeserialized = true;
            }
        }

        //Heatmap transparency
        private int _heatmapTransparency;
        public int HeatmapTransparency
        {
            get => _heatmapTransparency;
            set
            {
                _heatmapTransparency = value;
                // Clamped to the range 0 to 100: assigning -5 stores 0 and assigning 130 stores
                // 100.
                if (_heatmapTransparency < 0)
                {
                    _heatmapTransparency = 0;
                }
                else if (_heatmapTransparency > 100)
                {
                    _heatmapTransparency = 100;
                }
            }
        }

        //Serialization
        private List<object> _serializeableSurveyLocations = new List<object>();
        
        public List<object> SerializeableSurveyLocations
        {
            // Once the dictionary is in use, each read rebuilds the flat list from it as key, point,
            // key, point, and so on. Two entries give four items.
            get
            {
                if (!_isDeserialized)
                {
                    return _serializeableSurveyLocations;
                }
                _serializeableSurveyLocations.Clear();
                foreach (KeyValuePair<string, PointF> pair in _surveyLocations)
                {
                    _serializeableSurveyLocations.Add(pair.Key);
                    _serializeableSurveyLocations.Add(pair.Value);
                }
                return _serializeableSurveyLocations;
            }
            // Keeps the caller's list object itself, not a copy, and marks it as current, so the
            // dictionary is rebuilt from it on the next SurveyLocations read; a null value leaves
            // the old list, now emptied, in place.
            set
            {
                _serializeableSurveyLocations.Clear();
                if (value != null)
                {
                    _serializeableSurveyLocations = value;
                }
                _isDeserialized = false;
            }
        }

        public override bool IsSurveyUsed(string key)
        {
            // Reads through SurveyLocations, so this may first rebuild the dictionary from the
            // flat list; keys match by ordinal, case-sensitive string equality.
            foreach (KeyValuePair<string, PointF> pair in SurveyLocations)
            {
                if (pair.Key.Equals(key))
                {
                    return true;
                }
            }
            return false;
        }
        #region Auto-adjusted survey locations
        // The new survey points given to survey sites
        private readonly Dictionary<string, PointF> _autoAdjustedSurveys = new Dictionary<string, PointF>();

        /// <summary>
        /// Not serialized; Clone copies its entries one by one into the new instance.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, PointF> AutoAdjustedSurveys => _autoAdjustedSurveys;
        #endregion

        //Panel locations
        private readonly List<PanelLocation> _panelLocations = new List<PanelLocation>();
        public List<PanelLocation> PanelLocations
        {
            get => _panelLocations;
            // The getter hands out the live list, so callers can change it directly; the setter
            // keeps the same list object and fills it with clones, so the source items stay
            // independent of this instance.
            set
            {
                _panelLocations.Clear();
                if (value != null)
                {
                    foreach (PanelLocation loc in value)
                    {
                        _panelLocations.Add((PanelLocation)loc.Clone());
                    }
                }
            }
        }

        [XmlIgnore]
        public PanelLocation[] ClonedPanelLocations
        {
            // Every read clones each panel, so changes made to the returned array never reach this
            // object.
            get
            {
                List<PanelLocation> panelLocations = new List<PanelLocation>();
                foreach (PanelLocation loc in _panelLocations)
                {
                    PanelLocation cloned = (PanelLocation)loc.Clone();
                    panelLocations.Add(cloned);
                }
                return panelLocations.ToArray();
            }
        }

        [XmlIgnore]
        public PanelLocation[] ClonedSelectedPanelLocations
        {
            get
            {
                List<PanelLocation> panelLocations = new List<PanelLocation>();
                foreach (PanelLocation loc in _panelLocations)
                {
                    if (loc.Selected)
                    {
                        PanelLocation cloned = (PanelLocation)loc.Clone();
                        panelLocations.Add(cloned);
                    }
                }
                // Returns null, not an empty array, when no panel is selected.
                if (panelLocations.Count > 0)
                {
                    return panelLocations.ToArray();
                }
                return null;
            }
        }

        //Corner points
        private List<CornerPoint> _cornerPoints = new List<CornerPoint>();
        public List<CornerPoint> CornerPoints
        {
            get => _cornerPoints;
            // Unlike PanelLocations, this replaces the list object, so a list taken from the
            // getter earlier is no longer attached to this instance.
            set
            {
                _cornerPoints = new List<CornerPoint>();
                if (value != null)
                {
                    foreach (CornerPoint cp in value)
                    {
                        _cornerPoints.Add((CornerPoint)cp.Clone());
                    }
                }
            }
        }

        //No module zones
        private List<NoModuleZone> _noModuleZones = new List<NoModuleZone>();
        public List<NoModuleZone> NoModuleZones
        {
            get => _noModuleZones;
            // Same pattern as CornerPoints: a new list of cloned zones, and null gives an empty
            // list.
            set
            {
                _noModuleZones = new List<NoModuleZone>();
                if (value != null)
                {
                    foreach (NoModuleZone zone in value)
                    {
                        _noModuleZones.Add((NoModuleZone)zone.Clone());
                    }
                }
            }
        }

        public RoofSetbacks RoofSetbacks { get; set; }

        private ModuleSpacing _moduleSpacing;
        public ModuleSpacing ModuleSpacing
        {
            get
            {
                // Created with default settings on first read, so the getter never returns null,
                // even after null was assigned.
                if (_moduleSpacing == null)
                {
                    _moduleSpacing = ModuleSpacing.DefaultInit();
                }
                return _moduleSpacing;
            }
            set => _moduleSpacing = value;
        }

        public RectangleF WorkspaceBoundsInCmUnits { get; set; }

        private MeasurementUnits _measurementUnits;
        public MeasurementUnits MeasurementUnits
        {
            // Setting this only relabels the data without touching any coordinates; ConvertToUnits
            // is the path that also rescales them.
            get => _measurementUnits;
            set => _measurementUnits = value;
        }

        public void ConvertToUnits(MeasurementUnits measurementUnits)
        {
            // Does nothing when the unit already matches; otherwise it stores the new unit and
            // then scales, multiplying by 3.28084 (feet per meter) for feet and by 0.3048 (meters
            // per foot) for meters. Any other unit is stored without scaling.
            if (_measurementUnits != measurementUnits)
            {
                _measurementUnits = measurementUnits;
                switch (_measurementUnits)
                {
                    case MeasurementUnits.Feet:
                        ConvertUnits(3.28084f);
                        break;
                    case MeasurementUnits.Meters:
                        ConvertUnits(0.3048f);
                        break;
                }
            }
        }

        public RectangleF PanelSizeInCmUnits { get; set; }

        [XmlIgnore]
        public RectangleF TotalLayoutBoundsInCmUnits
        {
            // Starts from the workspace bounds and stretches them to take in every corner point,
            // all four corners of each panel rectangle and every survey point.
            get
            {
                RectangleF bounds = WorkspaceBoundsInCmUnits;
                foreach (CornerPoint cp in CornerPoints)
                {
                    bounds = UpdateBounds(bounds, cp.Point.X, cp.Point.Y);
                }
                foreach (PanelLocation loc in PanelLocations)
                {
                    bounds = UpdateBounds(bounds, loc.Panel.Left, loc.Panel.Top);
                    bounds = UpdateBounds(bounds, loc.Panel.Right, loc.Panel.Top);
                    bounds = UpdateBounds(bounds, loc.Panel.Right, loc.Panel.Bottom);
                    bounds = UpdateBounds(bounds, loc.Panel.Left, loc.Panel.Bottom);
                }
                foreach (string key in SurveyLocations.Select((pair) => pair.Key).ToList())
                {
                    PointF location = SurveyLocations[key];
                    bounds = UpdateBounds(bounds, location.X, location.Y);
                }
                return bounds;
            }
        }
        
        /// <summary>
        /// Moves only the right and bottom edges outward while X and Y stay fixed, so a point left
        /// of or above the rectangle changes nothing. Example: bounds (0,0,10,10) and point (15,4)
        /// give (0,0,15,10).
        /// </summary>
        private static RectangleF UpdateBounds(RectangleF bounds, float x, float y)
        {
            if (x > bounds.Right)
            {
                bounds = new RectangleF(bounds.X, bounds.Y, x - bounds.X, bounds.Height);
            }
            if (y > bounds.Bottom)
            {
                bounds = new RectangleF(bounds.X, bounds.Y, bounds.Width, y - bounds.Y);
            }
            return bounds;
        }

        #region Dispose
        /// <summary>
        /// The finalizer passes false, so the image, a managed object, is not touched on that path.
        /// </summary>
        ~SolarTargetSaveData()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool _alreadyDisposed;

        private void Dispose(bool isDisposing)
        {
            // already been called
            if (_alreadyDisposed)
            {
                return;
            }
            // Only an explicit Dispose releases the heatmap image, and the flag set below turns
            // repeated calls into no-ops.
            if (isDisposing && _heatmapImage != null)
            {
                _heatmapImage.Dispose();
                _heatmapImage = null;
            }
            _alreadyDisposed = true;
        }
        #endregion

        public object Clone()
        {
            // The setters used below clone corner points, panels and zones and copy survey pairs
            // into the new instance's own dictionary; ModuleSpacing and RoofSetbacks go through
            // plain assignment without Clone.
            SolarTargetSaveData data = new SolarTargetSaveData();
            data.ModuleSpacing = ModuleSpacing; //Tasks probably shouldn't contain this, but doesn't hurt to clone it.
            data.WorkspaceBoundsInCmUnits = WorkspaceBoundsInCmUnits;
            data.PanelSizeInCmUnits = PanelSizeInCmUnits;

            data.RoofSetbacks = RoofSetbacks;
            // Writing the field carries the unit label over without rescaling, since the copied
            // coordinates are already in that unit.
            data._measurementUnits = _measurementUnits;
            data.NoModuleZones = NoModuleZones;
            // Only the rendered image and colors carry over below, not the source heatmap, so
            // calling RegenerateHeatmap on the copy clears them.
            data.InitHeatmap = InitHeatmap;

            //Images and colors are fully cloned
            data._heatmapImage = CloneImage(_heatmapImage);
            data._heatmapColors = CloneHeatmapColors(_heatmapColors);
            
            //Clone-able from serializeble:
            data.CornerPoints = CornerPoints;
            data.PanelLocations = PanelLocations;
            // Reading SurveyLocations may first rebuild this instance's dictionary from its flat
            // list; the copy's setter then marks its own dictionary as current.
            data.SurveyLocations = SurveyLocations;

            //Basic values
            data.HeatmapTransparency = HeatmapTransparency;

            foreach (KeyValuePair<string, PointF> pair in _autoAdjustedSurveys)
            {
                data.AutoAdjustedSurveys.Add(pair.Key, pair.Value);
            }
            return data;
        }

        private static Image CloneImage(Image image)
        {
            if (image == null)
            {
                return null;
            }
            return (Image) image.Clone();
        }

        /// <summary>
        /// Null stays null and an empty array gives a new empty array; otherwise each entry is
        /// cloned, so the copy shares no color objects with the source.
        /// </summary>
        private static HeatmapColors[] CloneHeatmapColors(HeatmapColors[] heatmapColors)
        {
            if (heatmapColors == null)
            {
                return null;
            }
            if (heatmapColors.Length == 0)
            {
                return new HeatmapColors[0];
            }
            List<HeatmapColors> colors = new List<HeatmapColors>();
            foreach (HeatmapColors color in heatmapColors)
            {
                colors.Add((HeatmapColors) color.Clone());
            }
            return colors.ToArray();
        }
        
        /// <summary>
        /// Scales everything in place on the live objects, so position and size change alike.
        /// Example: a corner at (10, 5) with factor 0.3048 becomes (3.048, 1.524).
        /// </summary>
        private void ConvertUnits(float factor)
        {
            ConvertWorkspace(factor);

            //Convert everything
            foreach (CornerPoint cp in CornerPoints)
            {
                cp.Point = new PointF(cp.Point.X * factor, cp.Point.Y * factor);
            }

            foreach (PanelLocation location in PanelLocations)
            {
                RectangleF r = location.Panel;
                location.Panel = new RectangleF(r.X * factor, r.Y * factor, r.Width * factor, r.Height * factor);
            }

            // The keys are copied to a list first, because assigning dictionary entries while
            // enumerating that same dictionary throws InvalidOperationException.
            foreach (string key in SurveyLocations.Select((pair) => pair.Key).ToList())
            {
                PointF location = SurveyLocations[key];
                SurveyLocations[key] = new PointF(location.X * factor, location.Y * factor);
            }

            PanelSizeInCmUnits = new RectangleF(PanelSizeInCmUnits.X * factor, PanelSizeInCmUnits.Y * factor, PanelSizeInCmUnits.Width * factor, PanelSizeInCmUnits.Height * factor);
        }

        /// <summary>
        /// Scales the origin as well as the size, so the workspace keeps its position relative to
        /// the scaled points.
        /// </summary>
        private void ConvertWorkspace(float factor)
        {
            RectangleF wb = WorkspaceBoundsInCmUnits;
            WorkspaceBoundsInCmUnits = new RectangleF(wb.X * factor, wb.Y * factor, wb.Width * factor, wb.Height * factor);
        }
    }
}
