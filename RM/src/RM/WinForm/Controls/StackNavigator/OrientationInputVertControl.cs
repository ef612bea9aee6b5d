/*
 * Shows and edits the current design's orientation: azimuth and tilt spin editors, two combo boxes
 * whose indexes map straight to enum values, and a compass checkbox. Values flow from the
 * presenter into the editors through RefreshFromPresenter, and user edits flow back through the
 * change handlers. The _updating flag separates the two directions, so writing an editor from code
 * never echoes a change back. In compass mode ShowAzimuth subtracts the declination for display,
 * and AzimuthChanged adds it back before storing. Nothing is shown or sent until Presenter is
 * assigned.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using BrinoTra.Types;
using BrinoTra.Types.Resources;
using BrinoTra.Types.Serialization;
using DevExpress.XtraEditors;
using RM.Presentation;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Navigator panel for the orientation of the current design: the azimuth the solar target
    /// faces, its tilt, the tilt use and the array type. Entered values go straight to the
    /// presenter (Azimuth, TiltAngle, WellKnownTiltUse, TiltMode), which turns the target and
    /// recalculates the production.
    ///
    /// With "Compass (magnetic) azimuth" on (the presenter's CompassAzimuth preference) the
    /// azimuth is shown and entered as a compass reading: true azimuth = compass reading + the
    /// report's magnetic declination (east positive).
    /// </summary>
    public class OrientationInputVertControl : XtraUserControl
    {
        private readonly SpinEdit _spinAzimuth = new SpinEdit { Name = "spinAzimuth" };
        private readonly SpinEdit _spinTilt = new SpinEdit { Name = "spinTilt" };
        private readonly ComboBoxEdit _cboTiltUse = new ComboBoxEdit { Name = "cboTiltUse" };
        private readonly ComboBoxEdit _cboArrayType = new ComboBoxEdit { Name = "cboArrayType" };
        private readonly CheckEdit _chkCompass = new CheckEdit { Name = "chkCompassAzimuth", Text = "Compass (magnetic) azimuth" };
        private readonly LabelControl _lblAzimuth = new LabelControl { Text = "Azimuth (\u00b0):" };
        private readonly LabelControl _lblDeclination = new LabelControl();
        /// <summary>
        /// May be null; every handler and the refresh check it before use.
        /// </summary>
        private DesignPresenter _presenter;
        // Set while values are written from the presenter, so the change handlers send nothing back.
        private bool _updating;

        public OrientationInputVertControl()
        {
            // Layout runs with the flag set, so any change event raised while editors get their
            // first values sends nothing.
            _updating = true;
            try
            {
                BuildLayout();
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// Plain setter that does not touch the editors; RefreshFromPresenter has to be called
        /// afterwards to show the design.
        /// </summary>
        public DesignPresenter Presenter
        {
            get { return _presenter; }
            set { _presenter = value; }
        }

        /// <summary>
        /// Shows the current design's azimuth, tilt, tilt use and array type and the compass setting.
        /// </summary>
        public void RefreshFromPresenter()
        {
            if (_presenter == null)
            {
                return;
            }

            // The previous flag is restored rather than cleared, so a refresh made while a caller
            // already holds the flag leaves it set for that caller.
            bool old = _updating;
            _updating = true;
            try
            {
                // The checkbox is set first because ShowAzimuth reads it to decide whether to
                // subtract the declination. Its CheckedChanged sees _updating and only updates the
                // labels.
                _chkCompass.Checked = _presenter.CompassAzimuth;
                ShowAzimuth();
                // Rounded to one decimal to match the "n1" edit mask.
                _spinTilt.EditValue = (decimal)Math.Round(_presenter.TiltAngle, 1);
                // The enum value is used directly as the index, which depends on the items being
                // added in enum order in BuildLayout.
                _cboTiltUse.SelectedIndex = (int)_presenter.WellKnownTiltUse;
                _cboArrayType.SelectedIndex = (int)_presenter.TiltMode;
            }
            finally
            {
                _updating = old;
            }
        }

        #region Layout

        private void BuildLayout()
        {
            SuspendLayout();
            AutoScroll = true;
            Size = new Size(220, 200);

            var group = new GroupControl
            {
                Text = "Solar Target Orientation",
                Location = new Point(6, 6),
                Width = 208,
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            };

            // 360 is allowed in the editor. ShowAzimuth shows a rounded 360.0 as 0, and
            // AzimuthChanged normalizes an entered 360 to 0.
            SetUpSpin(_spinAzimuth, 0m, 360m, 1m);
            SetUpSpin(_spinTilt, 0m, 90m, 1m);

            // y is the top of the next row inside the group. It starts below the group caption,
            // and each AddRow call moves it down 26 px.
            int y = 22;
            _chkCompass.Location = new Point(8, y);
            _chkCompass.Size = new Size(192, 20);
            group.Controls.Add(_chkCompass);
            y += 24;
            AddRow(group, _lblAzimuth, _spinAzimuth, ref y);
            AddRow(group, new LabelControl { Text = "Tilt (\u00b0):" }, _spinTilt, ref y);
            // Index = WellKnownTiltUse value.
            SetUpCombo(_cboTiltUse, "Normal", "Latitude", "Ecological");
            AddRow(group, new LabelControl { Text = "Tilt use:" }, _cboTiltUse, ref y);
            // Index = TiltMode value.
            SetUpCombo(_cboArrayType, EnumToString.Convert(TiltMode.Fixed), EnumToString.Convert(TiltMode.OneAxis),
                EnumToString.Convert(TiltMode.TwoAxis));
            AddRow(group, new LabelControl { Text = TextMessages.ArrayType + ":" }, _cboArrayType, ref y);
            _lblDeclination.AutoSize = false;
            _lblDeclination.Location = new Point(8, y);
            _lblDeclination.Size = new Size(192, 18);
            _lblDeclination.ForeColor = SystemColors.GrayText;
            group.Controls.Add(_lblDeclination);
            y += 20;
            var hint = new LabelControl
            {
                Text = "Azimuth: 0 = north, 90 = east, 180 = south, 270 = west. Tilt: 0 = flat.",
                AutoSizeMode = LabelAutoSizeMode.Vertical,
                Location = new Point(8, y),
                Width = 192,
                ForeColor = SystemColors.GrayText
            };
            group.Controls.Add(hint);
            // The hint's height after vertical autosizing decides how tall the group ends up.
            y += hint.Height + 6;
            group.Height = y;
            Controls.Add(group);

            // Handlers are attached only after every editor has its initial value.
            _spinAzimuth.EditValueChanged += AzimuthChanged;
            _spinTilt.EditValueChanged += TiltChanged;
            _cboTiltUse.SelectedIndexChanged += TiltUseChanged;
            _cboArrayType.SelectedIndexChanged += ArrayTypeChanged;
            _chkCompass.CheckedChanged += CompassChanged;
            // The checkbox starts unchecked, so this sets the plain azimuth caption and hides the
            // declination line.
            UpdateDeclinationLabel();
            ResumeLayout(false);
        }

        /// <summary>
        /// IsFloatValue allows fractional values; the "n1" mask shows one decimal.
        /// </summary>
        private static void SetUpSpin(SpinEdit spin, decimal min, decimal max, decimal increment)
        {
            spin.Properties.MinValue = min;
            spin.Properties.MaxValue = max;
            spin.Properties.Increment = increment;
            spin.Properties.IsFloatValue = true;
            spin.Properties.Mask.EditMask = "n1";
        }

        private static void SetUpCombo(ComboBoxEdit combo, params object[] items)
        {
            combo.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            combo.Properties.Items.AddRange(items);
            // Starting at index 0 keeps the combo from opening empty, although the handlers still
            // guard against -1.
            combo.SelectedIndex = 0;
        }

        /// <summary>
        /// The label column is a fixed 84 px. The editor starts at x = 92 and takes the rest of the
        /// 192 px inner width, which is 108 px.
        /// </summary>
        private static void AddRow(Control parent, LabelControl label, Control editor, ref int y)
        {
            const int labelWidth = 84;
            label.AutoSize = false;
            label.Location = new Point(8, y + 3);
            label.Size = new Size(labelWidth - 4, 18);
            editor.Location = new Point(8 + labelWidth, y);
            editor.Width = 192 - labelWidth;
            editor.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            parent.Controls.Add(label);
            parent.Controls.Add(editor);
            y += 26;
        }

        #endregion

        #region Azimuth and tilt

        /// <summary>
        /// The report's declination in degrees, east positive; 0 when there is no report yet.
        /// </summary>
        private double DeclinationDegrees
        {
            // With no presenter, a null declination, or any exception while reading it, the value
            // is 0. Compass mode then shows and stores the true azimuth unchanged.
            get
            {
                if (_presenter == null)
                {
                    return 0.0;
                }
                try
                {
                    DeclinationData declination = _presenter.DeclinationData;
                    return declination != null ? declination.InDegrees() : 0.0;
                }
                catch (Exception)
                {
                    // No report or location yet.
                    return 0.0;
                }
            }
        }

        /// <summary>
        /// C#'s % keeps the sign of the dividend, so negatives need +360: -10 gives -10, then 350;
        /// 725 gives 5. The result lies in [0, 360).
        /// </summary>
        private static double Normalize(double degrees)
        {
            degrees %= 360.0;
            if (degrees < 0.0)
            {
                degrees += 360.0;
            }
            return degrees;
        }

        private void ShowAzimuth()
        {
            double azimuth = _presenter.Azimuth;
            if (_chkCompass.Checked)
            {
                // The compass reading is the true azimuth minus the declination. For example, true
                // 5 with 12 east gives -7, which normalizes to 353.
                azimuth = Normalize(azimuth - DeclinationDegrees);
            }
            azimuth = Math.Round(azimuth, 1);
            // Rounding can turn 359.96 into 360.0, which is shown as 0 so the value stays in the
            // usual range.
            if (azimuth >= 360.0)
            {
                azimuth = 0.0;
            }
            _spinAzimuth.EditValue = (decimal)azimuth;
            UpdateDeclinationLabel();
        }

        private void UpdateDeclinationLabel()
        {
            _lblAzimuth.Text = _chkCompass.Checked ? "Compass (\u00b0):" : "Azimuth (\u00b0):";
            if (_chkCompass.Checked)
            {
                double declination = DeclinationDegrees;
                // Shows the magnitude with a letter: -3.4 gives "3.4° W". A declination of 0 shows
                // as E.
                _lblDeclination.Text = string.Format(CultureInfo.CurrentCulture, "Declination: {0:0.0}\u00b0 {1}",
                    Math.Abs(declination), declination < 0.0 ? "W" : "E");
                _lblDeclination.Visible = true;
            }
            else
            {
                _lblDeclination.Text = string.Empty;
                _lblDeclination.Visible = false;
            }
        }

        private void AzimuthChanged(object sender, EventArgs e)
        {
            if (_updating || _presenter == null)
            {
                return;
            }
            double entered = (double)_spinAzimuth.Value;
            // Converts back to true: a compass reading of 353 plus 12 east is 365, which Normalize
            // turns into 5.
            double trueAzimuth = _chkCompass.Checked ? entered + DeclinationDegrees : entered;
            trueAzimuth = Normalize(trueAzimuth);
            // Only a changed true azimuth is sent. A compass entry that maps back to the stored
            // value sets nothing.
            if (Math.Abs(trueAzimuth - _presenter.Azimuth) > 1e-9)
            {
                _presenter.Azimuth = trueAzimuth;
            }
        }

        private void TiltChanged(object sender, EventArgs e)
        {
            if (_updating || _presenter == null)
            {
                return;
            }
            // The presenter may keep another tilt (tilt = latitude mode) and refresh the view
            // itself; the refresh below shows whatever it kept.
            _updating = true;
            try
            {
                // The flag is held while the presenter applies the tilt, so any editor change it
                // triggers does not re-enter these handlers.
                _presenter.TiltAngle = (double)_spinTilt.Value;
            }
            finally
            {
                _updating = false;
            }
            // Runs after the flag is cleared and shows the tilt the presenter actually kept.
            RefreshFromPresenter();
        }

        private void TiltUseChanged(object sender, EventArgs e)
        {
            // An index of -1, meaning no item is selected, is ignored instead of being cast to an
            // enum.
            if (_updating || _presenter == null || _cboTiltUse.SelectedIndex < 0)
            {
                return;
            }
            // Switching to latitude makes the presenter store the latitude as the tilt.
            _updating = true;
            try
            {
                // The index is cast to the enum and relies on the item order set in BuildLayout.
                _presenter.WellKnownTiltUse = (WellKnownTiltUse)_cboTiltUse.SelectedIndex;
            }
            finally
            {
                _updating = false;
            }
            RefreshFromPresenter();
        }

        private void ArrayTypeChanged(object sender, EventArgs e)
        {
            if (_updating || _presenter == null || _cboArrayType.SelectedIndex < 0)
            {
                return;
            }
            // Unlike tilt and tilt use, no refresh follows, so the editors are not re-read after
            // the array type changes.
            _presenter.TiltMode = (TiltMode)_cboArrayType.SelectedIndex;
        }

        private void CompassChanged(object sender, EventArgs e)
        {
            // When the refresh sets the checkbox, only the labels change, because the refresh
            // calls ShowAzimuth itself.
            if (_updating)
            {
                UpdateDeclinationLabel();
                return;
            }
            if (_presenter != null)
            {
                // The preference is stored first, then the azimuth is re-shown in the new mode.
                // The flag stops the new EditValue from being read as an entry; after rounding to
                // one decimal it could differ slightly from the stored value.
                _presenter.CompassAzimuth = _chkCompass.Checked;
                bool old = _updating;
                _updating = true;
                try
                {
                    ShowAzimuth();
                }
                finally
                {
                    _updating = old;
                }
            }
            else
            {
                // Without a presenter there is no azimuth to convert, so only the captions switch.
                UpdateDeclinationLabel();
            }
        }

        #endregion
    }
}
