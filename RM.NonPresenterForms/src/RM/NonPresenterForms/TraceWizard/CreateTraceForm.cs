/*
 * Runs a multi-page wizard that turns a chosen fisheye or rectilinear image, or an image already
 * in a report, into a traced RoofImage with shade analysis. Each page is a panel that waits in its
 * own tab page and is moved into panMain while it is shown. Fisheye sources get crop and calibrate
 * pages, and every source gets tracer, deciduous and distance pages. Image data moves forward from
 * the cropping control to the resizer, then to the tracer, then to the distance view, so moving a
 * crop mark or a reference point discards the rectilinear trace and rebuilds the later stages.
 * Next checks the current page and advances; on the last page UpdateReportImageFromUI writes every
 * control into RoofImage and sets DialogResult to OK.
 */
using DevExpress.XtraEditors;
using BradaVik;
using BrinoTra.Controls;
using BrinoTra.Forms;
using BrinoTra.Forms.Resources;
using BrinoTra.Types;
using BrinoTra.Types.ImageProcessing;
using BrinoTra.Types.Interfaces;
using BrinoTra.Types.Serialization;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ImageType = BrinoTra.Types.ImageProcessing.ImageType;

namespace RM.NonPresenterForms.TraceWizard
{
    public partial class CreateTraceForm : XtraForm
    {
        /// <summary>
        /// Latest up/down, forward/backward and right/left offsets reported by ucMoveDistance
        /// through Position_TextChanged. InitShadeDistance and BtnAdjustShadeClick treat each one
        /// as zero unless its absolute value exceeds MoveTolerance.
        /// </summary>
        private double _upDown;
        private double _forwardBackward;
        private double _rightLeft;
        /// <summary>
        /// Next-button label built once in InitializeCustomControls. The last page replaces it with
        /// _createSiteImageButtonText, and BtnPreviousClick and the crop and calibrate page hooks
        /// put it back.
        /// </summary>
        private string _nextButtonText;
        private string _createSiteImageButtonText;
        /// <summary>
        /// Ordered wizard pages built by BuildButtonsForPageMap. _currentPage indexes this list,
        /// and its order decides what Next and Previous visit.
        /// </summary>
        private readonly List<PageData> pageDataList = new List<PageData>();
        /// <summary>
        /// Calibration control for the level and compass reference points. It is created only when
        /// the image is not rectilinear input, so it is null when a rectilinear image was input.
        /// </summary>
        private ImageResizer _imageResizer;
        /// <summary>
        /// True for the chosen-image constructor and false when an existing image is edited. It is
        /// read only through ShouldMoveReferencePoints.
        /// </summary>
        private readonly bool _newReport;
        /// <summary>
        /// Tracing control shared by the tracer and deciduous pages. The page hooks move it between
        /// panTracerRight and panDeciduousRight by setting Parent.
        /// </summary>
        private DiagramTracer _diagramTracer;
        /// <summary>
        /// Distance adjustment view, initialized from _diagramTracer each time the distance page is
        /// entered going forward. Its ShadeDistanceInfo is the one UpdateReportImageFromUI copies
        /// into the image.
        /// </summary>
        private DiagramTracerAdjustor _shadeDistance;
        /// <summary>
        /// Null for rectilinear input. Otherwise it holds the loaded image and crop marks that feed
        /// _imageResizer.
        /// </summary>
        private CroppingControl _croppingControl;
        /// <summary>
        /// Set by HandleCroppingChanged. While it is false, leaving the crop page of a new report
        /// asks whether to continue without cropping.
        /// </summary>
        private bool _imageCropped;
        /// <summary>
        /// A drag sets the matching flag and a reset clears it. Both flags must be true for the
        /// calibrate page of a new report to pass without a prompt.
        /// </summary>
        private bool _levelMoved;
        private bool _compassMoved;


        /// <summary>
        /// Level placement error, in percent, above which BtnNextClick warns on the calibrate page.
        /// The warning does not stop the move: an error of -1.5 has absolute value 1.5 and warns,
        /// while 0.8 does not.
        /// </summary>
        private const double LevelErrorPercentLimit = 1;
        /// <summary>
        /// Offsets at or below this absolute value count as no movement. A value of exactly 1e-05
        /// is not greater than it, so it counts as zero.
        /// </summary>
        private const double MoveTolerance = 1e-05;

        /// <summary>
        /// Index into pageDataList of the page now in panMain. It starts at 0, and the Load handler
        /// shows that page.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Set only by ShowButtons when the Ok button is requested. While it is set, MoveToNextPage
        /// finishes the wizard instead of advancing.
        /// </summary>
        private bool _onLastPage;

        /// <summary>
        /// Report the image belongs to. It supplies the hemisphere, location, surveys, roof design
        /// and deciduous season used throughout the form.
        /// </summary>
        private RoofReport _report;
        /// <summary>
        /// Marks that the crop changed, or that a new fisheye image was loaded, so that
        /// OnCalibratePageShow rebuilds the resizer and tracer from the cropping control once.
        /// </summary>
        private bool _shouldUpdateImage;

        /// <summary>
        /// True when the image arrived as rectilinear without a fisheye source. It removes the crop
        /// and calibrate pages and makes txtImageName2 the active name box.
        /// </summary>
        private readonly bool _rectilinearImageWasInput;

        /// <summary>
        /// Makes the name-box change handlers skip their uniqueness check while code, not the user,
        /// writes the name.
        /// </summary>
        private bool _ignoreEvent;
        /// <summary>
        /// Used both as the error-provider text beside the name box and as the text of the message
        /// box.
        /// </summary>
        private const string ImageNameErrorMessage = "The image name is not unique. Please change the name to make it unique.";


        /// <summary>
        /// Starts a new image from the chosen image. A fisheye image is loaded into the cropping
        /// control and flagged for rebuild. Any other type skips cropping and calibration: its
        /// image and LanlevioImage become rectilinear data that is stored on RoofImage and handed
        /// to the tracer. The finally block clears _ignoreEvent so that user edits are checked from
        /// then on.
        /// </summary>
        public CreateTraceForm(RoofReport report, ChosenImage chosenImage)
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            FormHelpers.PassF1ToForm(this, OnHelpRequested);

            _ignoreEvent = true;
            try
            {
                if (chosenImage.ImageType == ImageType.Fisheye)
                {
                    _report = report;

                    // Key and original file name both start as the chosen image's name. The user
                    // can change the key later through the name box.
                    RoofImage = new RoofImage {Report = report};
                    RoofImage.Key = chosenImage.ImageName;
                    RoofImage.OriginalFileName = chosenImage.ImageName;

                    _newReport = true;

                    InitializeCustomControls();
                    _croppingControl.SetImage(chosenImage.Image, 1f, false);

                    _shouldUpdateImage = true;
                }
                else
                {
                    _report = report;

                    RoofImage = new RoofImage {Report = report};
                    RoofImage.Key = chosenImage.ImageName;
                    RoofImage.OriginalFileName = chosenImage.ImageName;

                    _newReport = true;
                    // Must be set before InitializeCustomControls, which reads it to decide
                    // whether to build the cropping and calibration controls and their pages.
                    _rectilinearImageWasInput = true;

                    InitializeCustomControls();
                    var rectilinearData = new BrinoTra.Types.Serialization.RectilinearData();
                    rectilinearData.SavedRectilinearImage = new ImageInfo(chosenImage.Image);
                    rectilinearData.SavedLanlevioImage = new ImageInfo(chosenImage.LanlevioImage);
                    RoofImage.RectilinearData = rectilinearData;
                    _diagramTracer.InitRectilinearData(rectilinearData);
                }
                // Fills whichever name box matches the input type.
                UIImageName = RoofImage.Key;
            }
            finally
            {
                _ignoreEvent = false;
            }
        }


        /// <summary>
        /// Reads and writes the image name through txtImageName, or through txtImageName2 when a
        /// rectilinear image was input. The setter raises _ignoreEvent around the write so the
        /// EditValueChanged handlers skip their uniqueness check, and then sets the flag to false.
        /// </summary>
        private string UIImageName
        {
            get
            {
                if (_rectilinearImageWasInput)
                {
                    return txtImageName2.Text;
                }
                return txtImageName.Text;
            }

            set
            {
                _ignoreEvent = true;
                if (_rectilinearImageWasInput)
                {
                    txtImageName2.Text = value;
                }
                else
                {
                    txtImageName.Text = value;
                }
                _ignoreEvent = false;
            }
        }

        /// <summary>
        /// Reopens an existing image for editing. An image counts as rectilinear input when it has
        /// rectilinear data but no saved fisheye image, and only then are the second name label and
        /// box shown. The flag must be decided before InitializeCustomControls builds the pages;
        /// UpdateFromExistingReportImage then loads the saved state into the controls.
        /// </summary>
        public CreateTraceForm(RoofImage existingReportImage)
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            FormHelpers.PassF1ToForm(this, OnHelpRequested);
            _report = (RoofReport)existingReportImage.Report;

            _newReport = false;

            if (existingReportImage.RectilinearData != null && existingReportImage.RectilinearData.SavedFisheyeImage == null)
            {
                _rectilinearImageWasInput = true;
            }

            if (_rectilinearImageWasInput)
            {
                lblImageName2.Visible = true;
                txtImageName2.Visible = true;
            }
            else
            {
                lblImageName2.Visible = false;
                txtImageName2.Visible = false;
            }

            InitializeCustomControls();
            UpdateFromExistingReportImage(existingReportImage);
        }

        /// <summary>
        /// Runs the wizard without user input. Each MoveToNextPage shows the following page with
        /// its Next hook; on the last page the image is rebuilt from the controls and DialogResult
        /// becomes OK, which ends the loop. The page checks in BtnNextClick are not run on this
        /// path.
        /// </summary>
        public void UpdateRoofImage()
        {
            do
            {
                MoveToNextPage();
            } while (DialogResult != DialogResult.OK);
        }

        /// <summary>
        /// Only new reports get the crop and calibration prompts in ValidateMovedReferencePoints.
        /// </summary>
        private bool ShouldMoveReferencePoints
        {
            get { return _newReport; }
        }

        /// <summary>
        /// Builds the runtime controls and restores user settings. The crop and calibration
        /// controls are skipped for rectilinear input. The page list is built only after the
        /// controls exist. The deciduous combos receive their saved indexes before
        /// UpdateDeciduousHemisphereString fills any that still have no selection.
        /// </summary>
        private void InitializeCustomControls()
        {
            _nextButtonText = TextMessages.Next + ">>";
            _createSiteImageButtonText = "Create Site Image";

            if (!_rectilinearImageWasInput)
            {
                _imageResizer = new ImageResizer {Parent = panCalibrationRight, Dock = DockStyle.Fill};
                _imageResizer.ReferencePointOptions = ReferencePointOptions.Enabled;
                _imageResizer.ShowNoTraceZone = false;
                _imageResizer.ResetReferencePoints();
                // An empty colour keeps the resizer's own connector colour, and a width of -1
                // keeps its own width.
                if (BrinoTra.Types.UserConfiguration.GetSingleton().LevelCompassConnectorColor != Color.Empty)
                {
                    _imageResizer.ConnectingLineColor = BrinoTra.Types.UserConfiguration.GetSingleton().LevelCompassConnectorColor;
                }

                if (BrinoTra.Types.UserConfiguration.GetSingleton().LevelCompassConnectorWidth != -1)
                {
                    _imageResizer.ConnectingLineWidth = BrinoTra.Types.UserConfiguration.GetSingleton().LevelCompassConnectorWidth;
                }

                // Subscribed after the ResetReferencePoints call above, so that initial reset does
                // not run the handler.
                _imageResizer.ReferencePointMoved += ImageResizerReferencePointMoved;
            }

            _diagramTracer = new DiagramTracer {Parent = panTracerRight, DrawCurve = true, DrawRegion = false, Dock = DockStyle.Fill};
            _diagramTracer.ReferencePointOptions = ReferencePointOptions.Disabled;
            _diagramTracer.ShowNoTraceZone = true;

            // The label's back colour doubles as the current trace colour; UpdateReportImageFromUI
            // passes it when it builds the reference images.
            lblTraceColor.BackColor = BrinoTra.Types.UserConfiguration.GetSingleton().TraceColor;
            _diagramTracer.TraceColor = lblTraceColor.BackColor;

            // Distance units are meters or feet, following the metric setting.
            _shadeDistance = new DiagramTracerAdjustor
            {
                DistanceUnits = BrinoTra.Types.UserConfigDb.UseMetricUnits ? TextMessages.Meters : TextMessages.Feet,
                Parent = panDistanceRight,
                DrawCurve = true,
                DrawRegion = false,
                Dock = DockStyle.Fill
            };
            _shadeDistance.ReferencePointOptions = ReferencePointOptions.Disabled;
            _shadeDistance.ShowNoTraceZone = false;

            if (!_rectilinearImageWasInput)
            {
                _croppingControl = new CroppingControl {Parent = panCropRight, Dock = DockStyle.Fill};
                _croppingControl.OnCropChanged += HandleCroppingChanged;
            }

            BuildButtonsForPageMap();

            // Size and location are restored only when the form was not last closed maximized.
            // CreateTraceForm_FormClosing saves all three values.
            if (BrinoTra.Types.UserConfiguration.GetSingleton().TraceFormMaximized)
            {
                WindowState = FormWindowState.Maximized;
            }
            else
            {
                Location = BrinoTra.Types.UserConfiguration.GetSingleton().TraceFormLocation;
                Size = BrinoTra.Types.UserConfiguration.GetSingleton().TraceFormSize;
            }
            // ucMoveDistance reports edits through Position_TextChanged. Both shade buttons stay
            // disabled until the distance page sets their state.
            ucMoveDistance.Init(_report.TemplateInfo.Hemisphere);
            ucMoveDistance.PositionChanged += Position_TextChanged;
            btnResetShade.Enabled = false;
            btnAdjustShade.Enabled = false;

            var hemisphere = _report.TemplateInfo.Hemisphere;
            // Saved indexes are applied first; UpdateDeciduousHemisphereString changes only combos
            // still at -1.
            cmbDeciduousFirstMonth.SelectedIndex = BrinoTra.Types.UserConfiguration.GetSingleton().DeciduousFirstMonth;
            cmbDeciduousLastMonth.SelectedIndex = BrinoTra.Types.UserConfiguration.GetSingleton().DeciduousLastMonth;
            udDeciduousTransparency.Value = BrinoTra.Types.UserConfiguration.GetSingleton().DeciduousTransparency;

            UpdateDeciduousHemisphereString(hemisphere);
            rectilinearAspectRatio1.RectilinearAspectRatioChanged += rectilinearAspectRatio1_RectilinearAspectRatioChanged;
        }

        /// <summary>
        /// Saves the new aspect ratio through the control and resizes the tracer's rectilinear
        /// image at the report's latitude, with a wait cursor shown in the meantime.
        /// </summary>
        private void rectilinearAspectRatio1_RectilinearAspectRatioChanged(object sender, int width, int height)
        {
            if (_report != null)
            {
                Cursor = Cursors.WaitCursor;
                try
                {
                    rectilinearAspectRatio1.Save();
                    _diagramTracer.ResizeRectilinear(_report.Location.Latitude);
                }
                finally
                {
                    Cursor = Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Shows the hemisphere name and supplies default season indexes only for combos that have
        /// no selection. Northern defaults are first index 9 and last index 3; the southern
        /// defaults swap them to 3 and 9.
        /// </summary>
        private void UpdateDeciduousHemisphereString(Hemisphere hemisphere)
        {
            if (hemisphere == Hemisphere.Northern)
            {
                lblHemisphere.Text = EnumToString.Convert(hemisphere);
                if (cmbDeciduousFirstMonth.SelectedIndex == -1)
                {
                    cmbDeciduousFirstMonth.SelectedIndex = 9;
                }

                if (cmbDeciduousLastMonth.SelectedIndex == -1)
                {
                    cmbDeciduousLastMonth.SelectedIndex = 3;
                }
            }
            else
            {
                lblHemisphere.Text = EnumToString.Convert(hemisphere);
                if (cmbDeciduousFirstMonth.SelectedIndex == -1)
                {
                    cmbDeciduousFirstMonth.SelectedIndex = 3;
                }

                if (cmbDeciduousLastMonth.SelectedIndex == -1)
                {
                    cmbDeciduousLastMonth.SelectedIndex = 9;
                }
            }
        }

        /// <summary>
        /// This method handles the situation where the user moves a reference point.  If you change the reference point
        /// you must reset all of the shade distance data.
        /// The user is only warned about this situation if trace data already exists.
        /// </summary>
        void ImageResizerReferencePointMoved(object sender, EventArgs eventArgs, ReferencePointEnum referencePoint, bool wasReset)
        {
            // With no rectilinear trace data yet, result stays OK and the move goes ahead without
            // a question. The question's default button is Cancel.
            var result = DialogResult.OK;
            if (_diagramTracer != null && _diagramTracer.RectilinearData != null)
            {
                result = XtraMessageBox.Show(
                    "Moving the reference point will  destroy your current trace data.  Do you want to continue?",
                    "Reference Point Move Question",
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.OK)
                {
                    ClearRectilinearData();
                }
            }

            // Cancel sets Cancel on the event args when they are MoveEventArgs, so the sender can
            // refuse the move. Either way the method returns here without changing the moved
            // flags.
            if (result == DialogResult.Cancel)
            {
                var moveEventArgs = eventArgs as MoveEventArgs;
                if (moveEventArgs != null)
                {
                    moveEventArgs.Cancel = true;
                }
                return;
            }

            // A drag sets the flag and a reset clears it, so ValidateMovedReferencePoints sees
            // whether each point was last dragged rather than reset.
            switch (referencePoint)
            {
                case ReferencePointEnum.Level:
                    _levelMoved = !wasReset;
                    break;
                case ReferencePointEnum.Compass:
                    _compassMoved = !wasReset;
                    break;
            }
        }

        /// <summary>
        /// Loads a saved image into the controls. For fisheye sources the crop and calibration
        /// controls are restored first, because the else branch below reads the image, offsets and
        /// clipping from the resizer. That branch runs only for fisheye sources: rectilinear input
        /// always has RectilinearData and takes the first branch.
        /// </summary>
        private void UpdateFromExistingReportImage(RoofImage existingReportImage)
        {
            _report = (RoofReport)existingReportImage.Report;
            RoofImage = existingReportImage;
            memoEdit1.Text = RoofImage.Notes;

            UIImageName = RoofImage.Key;

            if (!_rectilinearImageWasInput)
            {
                InitControlFromOriginalImage();
            }

            // Saved rectilinear data restores the tracer directly, together with the stored
            // compass offset, data points and clipping rectangle.
            if (RoofImage.RectilinearData != null)
            {
                _diagramTracer.InitRectilinearData(RoofImage.RectilinearData);
                _diagramTracer.CompassOffset = RoofImage.ShadeDistanceInfo.CompassOffset;
                _diagramTracer.ShadeDataPoints = RoofImage.ShadeDistanceInfo.ShadeDataPoints;
                _diagramTracer.ClippingRectangle = RoofImage.ClippingRectangle.ToRectangleF();
            }
            else
            {
                // Without rectilinear data the tracer starts from the calibrated fisheye image;
                // OnTracerPageShow converts it when the user moves forward.
                _diagramTracer.SetImage(_imageResizer.Image, 1f, true);
                _diagramTracer.CompassOffset = _imageResizer.CompassOffset;
                _diagramTracer.LevelOffset = _imageResizer.LevelOffset;
                _diagramTracer.ShadeDataPoints = RoofImage.ShadeDistanceInfo.ShadeDataPoints;
                var size = _imageResizer.GetReferenceDistance();
                _diagramTracer.SetReferenceDistance((float) size);
                _diagramTracer.Invalidate();
                _diagramTracer.ClippingRectangle = _imageResizer.ClippingRectangle;
            }

            _shadeDistance.ShadeDistanceInfo = RoofImage.ShadeDistanceInfo;

            // Cleared so that OnCalibratePageShow keeps the restored crop and reference points
            // instead of rebuilding them.
            _shouldUpdateImage = false;

            if (!MayUseDeciduous())
            {
                return;
            }

            // Deciduous settings are restored only when both the report's season and this image's
            // areas exist.
            if (_report.DeciduousShadeAreaInfo == null ||
                RoofImage.DeciduousShadeArea == null)
            {
                return;
            }

            _diagramTracer.DeciduousAreas = RoofImage.DeciduousShadeArea;
            // Any exception while restoring the spin and combo values is swallowed, leaving
            // whatever values were already set.
            try
            {
                udDeciduousTransparency.Value = _report.DeciduousShadeAreaInfo.Transparency;
                cmbDeciduousFirstMonth.SelectedIndex = _report.DeciduousShadeAreaInfo.FirstMonth;
                cmbDeciduousLastMonth.SelectedIndex = _report.DeciduousShadeAreaInfo.LastMonth;
                UpdateDeciduousHemisphereString(_report.TemplateInfo.Hemisphere);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Order matters here. The cropping control must hold the image and crop marks before the
        /// resizer reads its image, skew-adjusted crop rectangle and level centre. The saved level
        /// and compass offsets then replace the positions that SetImage gave the resizer.
        /// </summary>
        private void InitControlFromOriginalImage()
        {
            _croppingControl.SetImage(RoofImage.OriginalImage.GetImage(), 1f, true);
            if (RoofImage.OriginalClippingRectangle != null)
            {
                _croppingControl.SetCropMarkRectangle(RoofImage.OriginalClippingRectangle.ToRectangleF());
            }

            _imageResizer.SetImage(_croppingControl.Image, _croppingControl.GetSkewAdjustedCropMarkRectangle(), _croppingControl.LevelCenter);
            if (RoofImage.ShadeDistanceInfo.LevelOffset != null)
            {
                _imageResizer.LevelOffset = RoofImage.ShadeDistanceInfo.LevelOffset;
            }
            if (RoofImage.ShadeDistanceInfo.CompassOffset != null)
            {
                _imageResizer.CompassOffset = RoofImage.ShadeDistanceInfo.CompassOffset;
            }
        }

        /// <summary>
        /// Rebuilds pageDataList. Fisheye work gets five pages: Crop, Calibrate, Tracer, Deciduous
        /// and Distance. Rectilinear input gets three: Tracer, Deciduous and Distance. Each entry
        /// pairs the page's panel and tab page with the hook that ShowPage calls.
        /// </summary>
        private void BuildButtonsForPageMap()
        {
            pageDataList.Clear();

            if (!_rectilinearImageWasInput)
            {
                PageData crop = new PageData(CreateTracePage.Crop, panCrop, tabCrop, OnCropPageShow);
                pageDataList.Add(crop);
                PageData calibration = new PageData(CreateTracePage.Calibrate, panCalibrate, tabCalibrate, OnCalibratePageShow);
                pageDataList.Add(calibration);
            }

            PageData tracerTab = new PageData(CreateTracePage.Tracer, panTracer, tabTracer, OnTracerPageShow);
            pageDataList.Add(tracerTab);

            if (MayUseDeciduous())
            {
                PageData deciduous = new PageData(CreateTracePage.Deciduous, panDeciduous, tabDeciduous, OnDeciduousPageShow);
                pageDataList.Add(deciduous);
            }
            PageData distanceAdjustor = new PageData(CreateTracePage.Distance, panDistance, tabDistance, OnDistancePageShow);
            pageDataList.Add(distanceAdjustor);
        }

        /// <summary>
        /// Image being created or edited. UpdateReportImageFromUI writes into it before the form
        /// sets DialogResult to OK.
        /// </summary>
        public RoofImage RoofImage { get; private set; }

        /// <summary>
        /// Shows page 0 once the form loads. ShowPage first parks page 0's panel in its tab page
        /// and then moves it back into panMain.
        /// </summary>
        private void SunTraceWizardMainForm_Load(object sender, EventArgs e)
        {
            ShowPage(_currentPage, PageDirection.Next);
        }

        /// <summary>
        /// Runs the page's own checks, then, for new reports, the crop or calibration prompt, and
        /// only then advances. Failures on the crop and tracer pages stop here; the calibrate level
        /// warning is only informational.
        /// </summary>
        private void BtnNextClick(object sender, EventArgs e)
        {
            switch (pageDataList[_currentPage].CreateTracePage)
            {
                case CreateTracePage.Crop:
                    if (!ValidateCroppingPage())
                    {
                        return;
                    }
                    break;
                case CreateTracePage.Tracer:
                    if (!ValidateTracerPage())
                    {
                        return;
                    }
                    break;
                case CreateTracePage.Calibrate:
                    // Example: against the limit of 1, an error of 2.34 shows a warning containing
                    // "2.3", and the move still continues.
                    var levelErrorPercent = _imageResizer.GetLevelLocationErrorPercent();
                    if (Math.Abs(levelErrorPercent) > LevelErrorPercentLimit)
                    {
                        XtraMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture, TextMessages.YourLevelLocationIndicat,
                            levelErrorPercent.ToString("0.0", System.Globalization.CultureInfo.CurrentCulture)), TextMessages.LevelLocationConcerns,
                            MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1);
                    }
                    break;
            }

            bool shouldMoveToNextPage = true;

            // Existing images skip this step, so their crop and reference points are accepted as
            // they are.
            if (ShouldMoveReferencePoints)
            {
                shouldMoveToNextPage = ValidateMovedReferencePoints();
            }

            if (shouldMoveToNextPage)
            {
                MoveToNextPage();
            }
        }

        /// <summary>
        /// Needs at least two traced data points and a unique name; each failure shows its own
        /// message and keeps the page.
        /// </summary>
        private bool ValidateTracerPage()
        {
            if (_diagramTracer.DataPointCount < 2)
            {
                XtraMessageBox.Show(TextMessages.YouMustDefineAtLeastTwoD,
                    TextMessages.NotEnoughDataPoints,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Exclamation,
                    MessageBoxDefaultButton.Button1);
                return false;
            }

            if (!CheckIfImageNameIsUnique())
            {
                MsgBoxNotUniqueName();
                return false;
            }

            return true;
        }

        /// <summary>
        /// The crop page only checks that the name is unique.
        /// </summary>
        private bool ValidateCroppingPage()
        {
            if (!CheckIfImageNameIsUnique())
            {
                MsgBoxNotUniqueName();
                return false;
            }
            return true;
        }

        private static void MsgBoxNotUniqueName()
        {
            XtraMessageBox.Show(ImageNameErrorMessage,
                "Image Name Is Not Unique",
                MessageBoxButtons.OK,
                MessageBoxIcon.Exclamation,
                MessageBoxDefaultButton.Button1);
        }

        /// <summary>
        /// Returns false when the non-blank name equals the key of a survey not flagged
        /// EditingInProgress. string.Equals here is ordinal and case-sensitive, so "Roof" and
        /// "roof" differ. A blank or whitespace name passes. Errors are cleared first, so a passing
        /// check also removes the marker left by an earlier failure.
        /// </summary>
        private bool CheckIfImageNameIsUnique()
        {
            dxErrorProvider1.ClearErrors();

            string uiImageName = UIImageName;
            if (!string.IsNullOrWhiteSpace(uiImageName))
            {
                foreach (var survey in _report.Surveys)
                {
                    // Surveys flagged EditingInProgress are skipped and never count as a clash.
                    if (survey.Value.EditingInProgress)
                    {
                        continue;
                    }
                    if (uiImageName.Equals(survey.Key))
                    {
                        // The marker goes on whichever name box is active for this input type.
                        Control controlToReportProblem = _rectilinearImageWasInput ? txtImageName2 : txtImageName;
                        // ReSharper disable once LocalizableElement
                        dxErrorProvider1.SetError(controlToReportProblem, ImageNameErrorMessage);
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// On the crop page it asks when no crop change was seen. On the calibrate page it asks
        /// unless both the level and the compass points were dragged. Yes continues and No stays;
        /// other pages always pass.
        /// </summary>
        private bool ValidateMovedReferencePoints()
        {
            switch (pageDataList[_currentPage].CreateTracePage)
            {
                case CreateTracePage.Crop:
                    if (!_imageCropped)
                    {
                        var result = XtraMessageBox.Show(TextMessages.ImagesNeedToBeProperlyCr,
                            TextMessages.CroppingSuggested,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1);
                        return (result == DialogResult.Yes);
                    }
                    break;
                case CreateTracePage.Calibrate:
                    if (!_levelMoved || !_compassMoved)
                    {
                        var result = XtraMessageBox.Show(TextMessages.InOrderToProperlyAnalyze,
                            TextMessages.ReferencePointConfigurat,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Exclamation,
                            MessageBoxDefaultButton.Button1);
                        return (result == DialogResult.Yes);
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Restores the normal Next label, which the last page had replaced.
        /// </summary>
        private void BtnPreviousClick(object sender, EventArgs e)
        {
            btnNext.Text = _nextButtonText;
            MoveToPreviousPage();
        }

        /// <summary>
        /// Swaps the visible page: the old panel goes back into its tab page and the new one into
        /// panMain, then the buttons are set and the page's hook runs with the direction. Page 0
        /// gets Next and Cancel, the last index gets Previous, Ok and Cancel, and every other page
        /// gets Previous, Next and Cancel. With five pages, index 4 is the last.
        /// </summary>
        private void ShowPage(int pageToShow, PageDirection pageDirection)
        {
            WizardButton[] firstPageButtons = { WizardButton.Next, WizardButton.Cancel };
            WizardButton[] normalPageButtons = { WizardButton.Previous, WizardButton.Next, WizardButton.Cancel };
            WizardButton[] lastPageButtons = { WizardButton.Previous, WizardButton.Ok, WizardButton.Cancel };

            // Must run before _currentPage changes, because it uses the old index to find the
            // panel to park.
            pageDataList[_currentPage].Panel.Parent = pageDataList[_currentPage].TabPage;
            _currentPage = pageToShow;
            WizardButton[] buttonsToShow;
            PageData pageData = pageDataList[_currentPage];

            if (_currentPage == 0)
            {
                buttonsToShow = firstPageButtons;
            }
            else 
            {
                buttonsToShow = _currentPage == pageDataList.Count - 1 ? lastPageButtons : normalPageButtons;
            }
            pageData.Panel.Parent = panMain;
            ShowButtons(buttonsToShow);
            if (pageData.OnPageShow != null)
            {
                pageData.OnPageShow(pageDirection);
            }
        }

        /// <summary>
        /// Starts with every button disabled and _onLastPage cleared, then enables only the buttons
        /// listed. Ok reuses btnNext with the create label and marks the last page.
        /// </summary>
        private void ShowButtons(params WizardButton[] buttonsToShow)
        {
            btnNext.Enabled = false;
            btnPrevious.Enabled = false;
            btnCancel.Enabled = false;
            _onLastPage = false;
            foreach (WizardButton button in buttonsToShow)
            {
                switch (button)
                {
                    case WizardButton.Previous:
                        btnPrevious.Enabled = true;
                        break;
                    case WizardButton.Next:
                        btnNext.Text = string.Format("{0}>>", TextMessages.Next);
                        btnNext.Enabled = true;
                        break;
                    case WizardButton.Ok:
                        btnNext.Text = _createSiteImageButtonText;
                        btnNext.Enabled = true;
                        _onLastPage = true;
                        break;
                    case WizardButton.Cancel:
                        btnCancel.Enabled = true;
                        break;
                }
            }
        }

        /// <summary>
        /// On the last page it writes the controls into RoofImage and sets DialogResult to OK,
        /// which closes the form when it is shown as a dialog; otherwise it shows the next page.
        /// The finally block restores the default cursor even if either step throws.
        /// </summary>
        private void MoveToNextPage()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                if (_onLastPage)
                {
                    UpdateReportImageFromUI();
                    DialogResult = DialogResult.OK;
                }
                else
                {
                    int pageToShow = GetNextPage;
                    ShowPage(pageToShow, PageDirection.Next);
                }
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void MoveToPreviousPage()
        {
            int pageToShow = GetPreviousPage;
            ShowPage(pageToShow, PageDirection.Previous);
        }

        /// <summary>
        /// Next index, clamped to the last page: with five pages, index 4 returns 4.
        /// </summary>
        private int GetNextPage
        {
            get
            {
                int result = _currentPage + 1;
                if (result >= pageDataList.Count)
                {
                    result = _currentPage;
                }
                return result;
            }
        }

        /// <summary>
        /// Previous index, clamped at 0.
        /// </summary>
        private int GetPreviousPage
        {
            get
            {
                int result = _currentPage - 1;
                if (result < 0)
                {
                    result = 0;
                }
                return result;
            }
        }

        /// <summary>
        /// Resets the Next label and focuses the cropping control.
        /// </summary>
        private void OnCropPageShow(PageDirection pageDirection)
        {
            btnNext.Text = _nextButtonText;
            _croppingControl.Select();
        }
      
        /// <summary>
        /// Runs when the crop changes. If a rectilinear trace exists the user must confirm, because
        /// continuing discards it, and Cancel asks the control to undo the change through
        /// MoveEventArgs. Otherwise the image is flagged for rebuild on the calibrate page and the
        /// crop counts as done.
        /// </summary>
        private void HandleCroppingChanged(object sender, EventArgs eventArgs)
        {
            var result = DialogResult.OK;
            if (_diagramTracer != null && _diagramTracer.RectilinearData != null)
            {
                result = XtraMessageBox.Show("Moving the crop mark will  destroy your current trace data.  Do you want to continue?",
                    "Crop Move Question",
                    MessageBoxButtons.OKCancel,
                    MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2);
                if (result == DialogResult.OK)
                {
                    ClearRectilinearData();
                }
            }

            if (result == DialogResult.Cancel)
            {
                var moveEventArgs = eventArgs as MoveEventArgs;
                if (moveEventArgs != null)
                {
                    moveEventArgs.Cancel = true;
                }
                return;
            }
            _shouldUpdateImage = true;
            _imageCropped = true;
        }

        /// <summary>
        /// Disposes and drops the rectilinear trace and data points in both views, then rebuilds
        /// the fisheye tracer state from the current crop and calibration. Because RectilinearData
        /// is now null, entering the tracer page going forward converts the image again.
        /// </summary>
        private void ClearRectilinearData()
        {
            _diagramTracer.RectilinearData.Dispose();
            _diagramTracer.RectilinearData = null;
            _diagramTracer.ClearDataPoints();
            if (_shadeDistance != null)
            {
                _shadeDistance.ClearDataPoints();
                if (_shadeDistance.RectilinearData != null)
                {
                    _shadeDistance.RectilinearData.Dispose();
                    _shadeDistance.RectilinearData = null;
                }
            }


            UpdateTracerFromResizer();
        }

        /// <summary>
        /// Rebuilds from the crop only when it changed since the last rebuild, then clears the
        /// flag.
        /// </summary>
        private void OnCalibratePageShow(PageDirection pageDirection)
        {
            btnNext.Text = _nextButtonText;
            if (_shouldUpdateImage)
            {
                UpdateTracerFromResizer();
                _shouldUpdateImage = false;
            }
            _imageResizer.Select();
        }

        /// <summary>
        /// Pushes the cropped image into the resizer and from there into the tracer as a fisheye
        /// image, copying the offsets, reference distance and clipping rectangle. The cropping
        /// control must already hold an image.
        /// </summary>
        private void UpdateTracerFromResizer()
        {
            _imageResizer.SetImage(_croppingControl.Image, _croppingControl.GetSkewAdjustedCropMarkRectangle(), _croppingControl.LevelCenter);
            _diagramTracer.ImageType = ImageType.Fisheye;
            _diagramTracer.SetImage(_imageResizer.Image, 1f, true);
            _diagramTracer.LevelOffset = _imageResizer.LevelOffset;
            _diagramTracer.CompassOffset = _imageResizer.CompassOffset;
            _diagramTracer.SetReferenceDistance((float) _imageResizer.GetReferenceDistance());
            _diagramTracer.ClippingRectangle = _imageResizer.ClippingRectangle;
        }

        /// <summary>
        /// Writes every page's state into RoofImage: notes, name, shade distances, source image and
        /// offsets, and deciduous areas. It then renders the traced and composite images and runs
        /// the analysis. A moved survey renders from the distance view and records a text summary
        /// of the move; otherwise rendering uses the tracer. Finally the image takes the distance
        /// view's rectilinear data.
        /// </summary>
        private void UpdateReportImageFromUI()
        {
            RoofImage.Notes = memoEdit1.Text;
            var uiImageName = UIImageName;
            // A blank name keeps the previous key.
            if (!string.IsNullOrWhiteSpace(uiImageName))
            {
                RoofImage.Key = uiImageName;
            }

            // Both views turn off the no-trace zone and turn on deciduous areas before the images
            // below are painted.
            _diagramTracer.ShowNoTraceZone = false;
            _shadeDistance.ShowNoTraceZone = false;

            // A clone is stored rather than the view's own object.
            RoofImage.ShadeDistanceInfo = (ShadeDistanceInfo) (_shadeDistance.ShadeDistanceInfo.Clone());

            // Only fisheye sources have a resizer image; its clipping rectangle and offsets
            // overwrite those in the cloned info.
            if (!_rectilinearImageWasInput && _imageResizer.Image != null)
            {
                RoofImage.OriginalImage = new ImageInfo(_imageResizer.Image);
                RoofImage.OriginalClippingRectangle = new RectangleType(_imageResizer.ClippingRectangle);
                RoofImage.ShadeDistanceInfo.CompassOffset = _imageResizer.CompassOffset;
                RoofImage.ShadeDistanceInfo.LevelOffset = _imageResizer.LevelOffset;
            }

            _diagramTracer.DisplayDeciduousAreas = true;
            _diagramTracer.UnHighlightDeciduousArea();
            _shadeDistance.DisplayDeciduousAreas = true;

            RoofImage.TraceToShow = TraceSelectionType.Sunpath;
            RoofImage.ClippingRectangle = new RectangleType(_diagramTracer.ClippingRectangle);

            if (MayUseDeciduous())
            {
                // With no areas drawn, the deciduous areas are removed from the image, and the
                // report's season too unless another survey of the report still has areas. With
                // areas, the season and transparency are also saved as user defaults.
                if (_diagramTracer.DeciduousAreas.Areas.Count > 0)
                {
                    RoofImage.DeciduousShadeArea = _diagramTracer.DeciduousAreas;

                    _report.DeciduousShadeAreaInfo = new DeciduousShadeAreaInfo();
                    _report.DeciduousShadeAreaInfo.FirstMonth = cmbDeciduousFirstMonth.SelectedIndex;
                    _report.DeciduousShadeAreaInfo.LastMonth = cmbDeciduousLastMonth.SelectedIndex;
                    _report.DeciduousShadeAreaInfo.Transparency = (int) udDeciduousTransparency.Value;
                    BrinoTra.Types.UserConfiguration.GetSingleton().DeciduousFirstMonth = cmbDeciduousFirstMonth.SelectedIndex;
                    BrinoTra.Types.UserConfiguration.GetSingleton().DeciduousLastMonth = cmbDeciduousLastMonth.SelectedIndex;
                    BrinoTra.Types.UserConfiguration.GetSingleton().DeciduousTransparency = (int) udDeciduousTransparency.Value;

                    BrinoTra.Types.UserConfiguration.GetSingleton().Save();
                }
                else
                {
                    RoofImage.DeciduousShadeArea = null;
                    // Example: if this image's areas are removed while another survey not under
                    // edit still has areas, the report's season info is kept.
                    if (!_report.Surveys.Values.Any(survey => !survey.EditingInProgress && survey.DeciduousShadeArea != null))
                    {
                        _report.DeciduousShadeAreaInfo = null;
                    }
                }
            }

            // The template follows the tracer's current image type and the roof design's tilt and
            // azimuth.
            var templateReference = GetTemplateReference(_diagramTracer.ImageType);
            // Example in the northern hemisphere: UpDown -2.34, RightLeft -1.5 and ForwardBackward
            // 3 give 2.3 with Down, 1.5 with East and 3 with South, each number formatted with
            // "0.#", followed by the unit text and joined by commas.
            if (RoofImage.ShadeDistanceInfo.MovedDataPoints)
            {
                // The traced and composite images from before the move are kept as the originals
                // before they are replaced.
                RoofImage.OriginalTracedImage = RoofImage.TracedImage;
                RoofImage.OriginalCompositeImage = RoofImage.CompositeImage;

                var unitValue = UserConfigDb.UseMetricUnits ? TextMessages.Meters : TextMessages.Feet;
                var shadeDistanceInfo = RoofImage.ShadeDistanceInfo;
                var distanceValue = shadeDistanceInfo.UpDown;

                var outputResult = Math.Abs(distanceValue).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture);
                outputResult = outputResult + " " + unitValue + " " + (distanceValue >= 0 ? TextMessages.Up : TextMessages.Down);
                var hemisphere = _report.TemplateInfo.Hemisphere;
                string[] topBottom = new string[2];
                string[] leftRight = new string[2];


                // The direction words swap with the hemisphere. The northern arrays map
                // non-negative right/left to West and non-negative forward/backward to South; the
                // southern arrays map them to East and North.
                if (hemisphere == Hemisphere.Northern)
                {
                    topBottom[0] = TextMessages.South;
                    topBottom[1] = TextMessages.North;
                    leftRight[0] = TextMessages.West;
                    leftRight[1] = TextMessages.East;
                }
                else
                {
                    topBottom[0] = TextMessages.North;
                    topBottom[1] = TextMessages.South;
                    leftRight[0] = TextMessages.East;
                    leftRight[1] = TextMessages.West;
                }

                distanceValue = shadeDistanceInfo.RightLeft;
                outputResult = outputResult + "," + " " +
                               Math.Abs(distanceValue).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture);
                outputResult = outputResult + " " + unitValue + " " + (distanceValue >= 0 ? leftRight[0] : leftRight[1]);

                distanceValue = shadeDistanceInfo.ForwardBackward;
                outputResult = outputResult + "," + " " +
                               Math.Abs(distanceValue).ToString("0.#", System.Globalization.CultureInfo.CurrentCulture);
                outputResult = outputResult + " " + unitValue + " " + (distanceValue >= 0 ? topBottom[0] : topBottom[1]);

                shadeDistanceInfo.AdjustedDistance = outputResult;

                // Painted from the distance view; the image is disposed once the ImageInfo has
                // been built from it.
                using (Image img = _shadeDistance.PaintToGraphicsCompositeImage())
                {
                    RoofImage.TracedImage = new ImageInfo(img);
                }

                // The reference data supplies the composite image and is passed to AnalyzeData
                // with the sunpath template; the using block disposes it afterwards.
                using (ReferenceImageData referenceImageData = _shadeDistance.GetReferenceImageData(templateReference.SunpathTemplate, _report.AngleEstimationScheme, hemisphere, lblTraceColor.BackColor, false))
                {
                    if (RoofImage.TraceToShow == TraceSelectionType.Sunpath)
                    {
                        RoofImage.CompositeImage = new ImageInfo(referenceImageData.CompositeImage);
                    }

                    RoofImage.AnalyzeData(_report.CurrentRoofDesign, referenceImageData, templateReference.SunpathTemplate);
                }

                if (RoofImage.TraceToShow == TraceSelectionType.Angle)
                {
                    using (ReferenceImageData referenceImageData = _shadeDistance.GetReferenceImageData(
                            TemplateDataManager.GetAngleEstimatorTemplateReference(_report.TemplateInfo.Hemisphere), _report.AngleEstimationScheme, _report.TemplateInfo.Hemisphere,
                            lblTraceColor.BackColor, false))
                    {
                        RoofImage.CompositeImage = new ImageInfo(referenceImageData.CompositeImage);
                    }
                }
            }
            else
            {
                // An unmoved survey renders and analyses from the tracer itself.
                using (Image img = _diagramTracer.PaintToGraphicsCompositeImage())
                {
                    RoofImage.TracedImage = new ImageInfo(img);
                }

                Hemisphere hemisphere = _report.TemplateInfo.Hemisphere;
                using (ReferenceImageData referenceImageData = _diagramTracer.GetReferenceImageData(templateReference.SunpathTemplate, _report.AngleEstimationScheme, hemisphere, lblTraceColor.BackColor))
                {
                    if (RoofImage.TraceToShow == TraceSelectionType.Sunpath)
                    {
                        RoofImage.CompositeImage = new ImageInfo(referenceImageData.CompositeImage);
                    }

                    RoofImage.AnalyzeData(_report.CurrentRoofDesign, referenceImageData, templateReference.SunpathTemplate);
                }

                if (RoofImage.TraceToShow == TraceSelectionType.Angle)
                {
                    using (ReferenceImageData referenceImageData = _diagramTracer.GetReferenceImageData(
                            TemplateDataManager.GetAngleEstimatorTemplateReference(_report.TemplateInfo.Hemisphere), _report.AngleEstimationScheme, _report.TemplateInfo.Hemisphere,
                            lblTraceColor.BackColor))
                    {
                        RoofImage.CompositeImage = new ImageInfo(referenceImageData.CompositeImage);
                    }
                }
            }

            // Any rectilinear data already on the image is disposed and cleared. The distance
            // view's data, when its image is rectilinear, replaces it together with a fresh
            // cropped image.
            if (RoofImage.RectilinearData != null)
            {
                RoofImage.RectilinearData.Dispose();
                RoofImage.RectilinearData = null;
            }

            if (_shadeDistance.ImageType == ImageType.Rectilinear && _shadeDistance.RectilinearData != null)
            {
                RoofImage.RectilinearData = _shadeDistance.RectilinearData;
                RoofImage.RectilinearData.SavedRectilinearImage = new ImageInfo(_shadeDistance.CreateCroppedImage);
            }
        }

        /// <summary>
        /// Always true, so the deciduous page is always in the list and the deciduous branches
        /// always run.
        /// </summary>
        private static bool MayUseDeciduous()
        {
            return true;
        }

        /// <summary>
        /// Builds the sunpath template for the given view mode from the report's location and
        /// weather data and from the current roof design's tilt mode, well-known tilt use, tilt and
        /// azimuth.
        /// </summary>
        private BrinoTra.Types.ReferenceTemplates GetTemplateReference(BrinoTra.Types.ImageProcessing.ImageType viewMode)
        {
            double tilt = _report.CurrentRoofDesign.AnalysisSettings.Tilt;
            WellKnownTiltUse wellKnownTiltUse = _report.CurrentRoofDesign.AnalysisSettings.WellKnownTiltUse;
            TiltMode tiltMode = _report.CurrentRoofDesign.AnalysisSettings.TiltMode;
            double azimuth = _report.CurrentRoofDesign.AnalysisSettings.Azimuth;
            var templateReference = SunPathGenerator.GetTemplateReference(viewMode, _report.Location, _report.WeatherData(_report), tiltMode, wellKnownTiltUse, tilt, azimuth);

            return templateReference;
        }

        /// <summary>
        /// Parses the report's invariant declination. A bad format is logged, reported with the log
        /// file path and then thrown as InvalidReportException, so callers such as
        /// InitDiagramTracer never receive a default value.
        /// </summary>
        private BrinoTra.Types.DeclinationData GetDeclinationData()
        {
            BrinoTra.Types.DeclinationData declinationData;
            bool success = BrinoTra.Types.DeclinationData.TryParse(_report.InvariantDeclination, out declinationData);
            if (!success)
            {
                BrinoTra.Types.Logger.LogError("[CreateTraceForm::GetDeclinationData] Bad declination format: " + _report.InvariantDeclination);
                XtraMessageBox.Show(string.Format(System.Globalization.CultureInfo.CurrentCulture,
                    TextMessages.EncounteredErrorWhileTry, BrinoTra.Types.Logger.LogFileFullPath),
                    TextMessages.DeclinationFormatError,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error,
                    MessageBoxDefaultButton.Button1);
                throw new BrinoTra.Types.InvalidReportException();
            }
            return declinationData;
        }

        /// <summary>
        /// Going forward, a fisheye tracer is first set up from the calibration, then converted to
        /// rectilinear when it is still fisheye or has no rectilinear data. Coming back with
        /// Previous after a survey move resets that move. Either way the shared tracer is put back
        /// on this page with deciduous areas hidden.
        /// </summary>
        private void OnTracerPageShow(PageDirection pageDirection)
        {
            if (pageDirection == PageDirection.Next)
            {
                InitDiagramTracer();
                if (_diagramTracer.ImageType == BrinoTra.Types.ImageProcessing.ImageType.Fisheye || (_diagramTracer.RectilinearData == null))
                {
                    _diagramTracer.ConvertFisheyeToRectilinear(_report.Location.Latitude);
                }
            }
            else if (pageDirection == PageDirection.Previous && _shadeDistance.ShadeDistanceInfo != null && _shadeDistance.ShadeDistanceInfo.MovedDataPoints)
            {
                ResetShadeDistance();
            }

            _diagramTracer.Parent = panTracerRight;
            _diagramTracer.DisplayDeciduousAreas = false;
            _diagramTracer.DeciduousRegionState(false);

            // The aspect ratio group is shown only for rectilinear images.
            if (_diagramTracer.ImageType == BrinoTra.Types.ImageProcessing.ImageType.Fisheye)
            {
                gbRectilinearSize.Visible = false;
            }
            else
            {
                gbRectilinearSize.Visible = true;
            }
            
            _diagramTracer.Select();
        }

        /// <summary>
        /// Coming back with Previous after a survey move undoes the move first. The shared tracer
        /// is then moved here with deciduous display and region state turned on.
        /// </summary>
        private void OnDeciduousPageShow(PageDirection pageDirection)
        {
            if (pageDirection == PageDirection.Previous && _shadeDistance.ShadeDistanceInfo != null && _shadeDistance.ShadeDistanceInfo.MovedDataPoints)
            {
                ResetShadeDistance();
            }


            _diagramTracer.Parent = panDeciduousRight;
            _diagramTracer.DisplayDeciduousAreas = true;
            _diagramTracer.DeciduousRegionState(true);
        }

        /// <summary>
        /// Sets up only fisheye tracers. The image angle is the negated declination minus the angle
        /// of the level-to-compass line against the negative Y axis: a declination of 0.1 rad and a
        /// line angle of 0.2 rad give -0.3 rad. The reference distance and clipping come from the
        /// skew-adjusted crop rectangle, and the template's no-trace region is applied with a
        /// circular mask.
        /// </summary>
        private void InitDiagramTracer()
        {
            if (_diagramTracer.ImageType == BrinoTra.Types.ImageProcessing.ImageType.Fisheye)
            {
                OffsetFactor levelOffset, compassOffset;
                // Offsets corrected for the clipping rectangle are used instead of the resizer's
                // own offsets.
                _imageResizer.GetCorrectedReferencesBasedOnClippingRectangle(out levelOffset, out compassOffset);
                var correctedLineAngle = GeneralHelpers.AngleForLine(_imageResizer.GetLevelPoint(), _imageResizer.GetCompassPoint(), Axis.NegativeY);
                _diagramTracer.ImageAngleInRadians = -GetDeclinationData().InRadians() - correctedLineAngle;


                _diagramTracer.SetImage(_imageResizer.Image, 1f, true);
                _diagramTracer.LevelOffset = levelOffset;
                _diagramTracer.CompassOffset = compassOffset;
                _diagramTracer.SetReferenceDistance(_croppingControl.GetSkewAdjustedCropMarkRectangle().Height);
                _diagramTracer.ClippingRectangle = _croppingControl.GetSkewAdjustedCropMarkRectangle();

                _diagramTracer.LevelOffset = levelOffset;
                _diagramTracer.CompassOffset = compassOffset;

                _diagramTracer.ApplyCircularMask = true;
                _diagramTracer.SetNoTraceRegionFromTemplate(GetTemplateReference(BrinoTra.Types.ImageProcessing.ImageType.Fisheye).SunpathTemplate);
            }
        }

        /// <summary>
        /// Clears data points in the tracer and the distance view together.
        /// </summary>
        private void LinkClearDataPointsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _diagramTracer.ClearDataPoints();
            _shadeDistance.ClearDataPoints();
        }

        /// <summary>
        /// Puts the resizer's reference points back at their reset positions.
        /// </summary>
        private void LinkResetReferencePointsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _imageResizer.ResetReferencePoints();
        }

        /// <summary>
        /// Puts the crop marks back at their reset positions.
        /// </summary>
        private void LlResetCroppingLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            _croppingControl.ResetCropMarks();
        }

        /// <summary>
        /// Passes 20 to the cropping control's PadImage, with a wait cursor shown in the meantime.
        /// </summary>
        private void LlPadImageLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                _croppingControl.PadImage(20);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Saves the maximized state, size and location. Size and location are written even when
        /// the form is maximized, but InitializeCustomControls reads them only when it is not.
        /// </summary>
        private void CreateTraceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            BrinoTra.Types.UserConfiguration.GetSingleton().TraceFormMaximized = (WindowState == FormWindowState.Maximized);
            BrinoTra.Types.UserConfiguration.GetSingleton().TraceFormSize = Size;
            BrinoTra.Types.UserConfiguration.GetSingleton().TraceFormLocation = Location;
            BrinoTra.Types.UserConfiguration.GetSingleton().Save();
        }

        /// <summary>
        /// The new colour goes to the label, both views and the user configuration. The
        /// configuration is not saved here; the Save call in CreateTraceForm_FormClosing writes it
        /// out.
        /// </summary>
        private void LlChangeTraceColorLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            if (colorDialog.ShowDialog() == DialogResult.OK)
            {
                lblTraceColor.BackColor = colorDialog.Color;
                BrinoTra.Types.UserConfiguration.GetSingleton().TraceColor = colorDialog.Color;
                _diagramTracer.TraceColor = colorDialog.Color;
                _shadeDistance.TraceColor = colorDialog.Color;
            }
        }

        /// <summary>
        /// Only a forward entry rebuilds the distance view from the tracer; the view is then
        /// focused.
        /// </summary>
        private void OnDistancePageShow(PageDirection pageDirection)
        {
            if (pageDirection == PageDirection.Next)
            {
                InitShadeDistance();
            }
            
            _shadeDistance.Select();
        }

        /// <summary>
        /// Sets the button state for a fresh or an already moved survey. After Initializer, a
        /// survey whose points were already moved locks the inputs with reset enabled. If adjust is
        /// still disabled, it is enabled when any stored offset exceeds MoveTolerance. When reset
        /// is enabled, the stored up/down, forward/backward and right/left values are shown in
        /// ucMoveDistance.
        /// </summary>
        private void InitShadeDistance()
        {
            btnAdjustShade.Enabled = false;
            btnResetShade.Enabled = false;

            _shadeDistance.Initializer(_diagramTracer);

            if (_shadeDistance.ShadeDistanceInfo != null && _shadeDistance.ShadeDistanceInfo.MovedDataPoints)
            {
                ResetEnabledDistanceControls();
            }

            if (!btnAdjustShade.Enabled)
            {
                if (Math.Abs(_upDown) > MoveTolerance ||
                    Math.Abs(_rightLeft) > MoveTolerance ||
                    Math.Abs(_forwardBackward) > MoveTolerance)
                {
                    btnAdjustShade.Enabled = true;
                }
            }
            if (btnResetShade.Enabled && _shadeDistance.ShadeDistanceInfo != null)
            {
                var upDown = _shadeDistance.ShadeDistanceInfo.UpDown;
                var forwardBackward = _shadeDistance.ShadeDistanceInfo.ForwardBackward;
                var rightLeft = _shadeDistance.ShadeDistanceInfo.RightLeft;
                ucMoveDistance.SetValues(upDown, forwardBackward, rightLeft);
            }
        }

        /// <summary>
        /// Needs at least one obstruction region farther than 0.001 and a passing adjustment check
        /// from ucMoveDistance. Only then does it move the survey by the stored offsets.
        /// </summary>
        private void BtnAdjustShadeClick(object sender, EventArgs e)
        {
            if (!HaveShadeDistanceRegions(_shadeDistance.ShadeDistanceInfo))
            {
                XtraMessageBox.Show(TextMessages.Step1NeedsToBeCompletedF,
                                    TextMessages.Step1IsIncomplete,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
                return;
            }

            var somethingToAdjust = ucMoveDistance.ValidateSurveyLocationAdjustment();
            if(somethingToAdjust)
            {
              
                // Anything to move?
                if (Math.Abs(_upDown) > MoveTolerance ||
                    Math.Abs(_forwardBackward) > MoveTolerance ||
                    Math.Abs(_rightLeft) > MoveTolerance)
                {
                    // Any out-of-range status resets the survey and reports the direction. OK
                    // locks the inputs until the user resets.
                    MoveSurveyStatus status = _shadeDistance.MoveSurvey(_upDown, _forwardBackward, _rightLeft);
                    // Each collision undoes the move before showing its message, which unlocks the
                    // inputs again. OK and any other status lock the inputs with reset enabled.
                    switch (status)
                    {
                        case MoveSurveyStatus.CollisionForward:
                            ResetShadeDistance();
                            XtraMessageBox.Show(TextMessages.YouWentTooFarForward,
                                                TextMessages.MovementError,
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error,
                                                MessageBoxDefaultButton.Button1);
                            break;
                        case MoveSurveyStatus.CollisionRight:
                            ResetShadeDistance();
                            XtraMessageBox.Show(TextMessages.YouWentTooFarToTheRight,
                                                TextMessages.MovementError,
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error,
                                                MessageBoxDefaultButton.Button1);
                            break;
                        case MoveSurveyStatus.CollisionLeft:
                            ResetShadeDistance();
                            XtraMessageBox.Show(TextMessages.YouWentTooFarToTheLeft,
                                                TextMessages.MovementError,
                                                MessageBoxButtons.OK,
                                                MessageBoxIcon.Error,
                                                MessageBoxDefaultButton.Button1);
                            break;
                        case MoveSurveyStatus.OK:
                            ResetEnabledDistanceControls();
                            break;
                        default:
                            ResetEnabledDistanceControls();
                            break;
                    }
                    // Returns here, so the step-two message below appears only when every offset
                    // is within MoveTolerance.
                    return;
                }

                XtraMessageBox.Show(TextMessages.AtLeastOneOfTheDirection,
                                    TextMessages.Step2IsNotComplete,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);
            }
            else
            {
                XtraMessageBox.Show(TextMessages.ThereIsNoTraceToAdjust,
                                    TextMessages.InvalidTrace,
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error,
                                    MessageBoxDefaultButton.Button1);

            }
        }

        /// <summary>
        /// Example: regions at distances 0 and 0.0005 fail, while one at 0.002 passes. A null info
        /// or a null region list also fails.
        /// </summary>
        private static bool HaveShadeDistanceRegions(ShadeDistanceInfo shadeDistanceInfo)
        {
            return shadeDistanceInfo != null && shadeDistanceInfo.DistanceObstructionRegions != null && shadeDistanceInfo.DistanceObstructionRegions.Any(distanceObstructionRegion => distanceObstructionRegion.Distance > 0.001);
        }

        private void BtnResetShadeClick(object sender, EventArgs e)
        {
            ResetShadeDistance();
        }

        /// <summary>
        /// Undoes the survey move, refocuses the distance view and unlocks the inputs, with adjust
        /// enabled and reset disabled.
        /// </summary>
        private void ResetShadeDistance()
        {
            _shadeDistance.ResetSurvey();
            _shadeDistance.Select();
            ResetDisabledDistanceControls();
        }

        /// <summary>
        /// State after a move: inputs locked, adjust disabled, reset enabled.
        /// </summary>
        private void ResetEnabledDistanceControls()
        {
            btnAdjustShade.Enabled = false;
            btnResetShade.Enabled = true;
            ucMoveDistance.Enabled = false;
        }

        /// <summary>
        /// State before a move: inputs unlocked, adjust enabled, reset disabled.
        /// </summary>
        private void ResetDisabledDistanceControls()
        {
            btnAdjustShade.Enabled = true;
            btnResetShade.Enabled = false;
            ucMoveDistance.Enabled = true;
        }

        private void SurveyPositionAdjusterHelp_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            FormHelpers.OpenHelpFilePage("Adjust_Survey_Position");
        }
 
        /// <summary>
        /// Stores the latest offsets from ucMoveDistance. Only while its inputs are enabled does it
        /// toggle adjust: offsets 0, 0, 0.5 enable it and 0, 0, 0 disable it.
        /// </summary>
        private void Position_TextChanged(double upDownPar, double forwardBackwardPar, double rightLeftPar)
        {
            _upDown = upDownPar;
            _forwardBackward = forwardBackwardPar;
            _rightLeft = rightLeftPar;

            if (ucMoveDistance.Enabled)
            {
                if (Math.Abs(_upDown - 0.0) > MoveTolerance ||
                    Math.Abs(_forwardBackward - 0) > MoveTolerance ||
                    Math.Abs(_rightLeft - 0.0) > MoveTolerance)
                {
                    btnAdjustShade.Enabled = true;
                }
                else
                {
                    btnAdjustShade.Enabled = false;
                }
            }
        }

        private void CreateTraceForm_HelpRequested(object sender, HelpEventArgs hlpevent)
        {
            CreateTraceHelp();
        }

        private void BtnHelpClick(object sender, EventArgs e)
        {
            CreateTraceHelp();
        }

        /// <summary>
        /// Opens the help topic for the current page. The deciduous page has no case of its own and
        /// opens help with an empty topic.
        /// </summary>
        private void CreateTraceHelp()
        {
            switch (pageDataList[_currentPage].CreateTracePage)
            {
                case CreateTracePage.Calibrate:
                    FormHelpers.OpenHelpFilePage("Calibrating_The_Image");
                    break;

            case CreateTracePage.Crop:
                    FormHelpers.OpenHelpFilePage("Cropping_The_Image");
                    break;

            case CreateTracePage.Tracer:
                    FormHelpers.OpenHelpFilePage("Image_Obstruction_Tracing");
                    break;

            case CreateTracePage.Distance:
                    FormHelpers.OpenHelpFilePage("Adjust_Survey_Position");
                    break;
            default:
                FormHelpers.OpenHelpFilePage(string.Empty);
                break;
            }
        }

        /// <summary>
        /// Checks uniqueness as the user types, skipping writes made through UIImageName or during
        /// construction.
        /// </summary>
        private void txtImageName_EditValueChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent)
            {
                return;
            }
            CheckIfImageNameIsUnique();
        }

        /// <summary>
        /// Same check for the name box used with rectilinear input.
        /// </summary>
        private void txtImageName2_EditValueChanged(object sender, EventArgs e)
        {
            if (_ignoreEvent)
            {
                return;
            }
            CheckIfImageNameIsUnique();
        }
    }
}
