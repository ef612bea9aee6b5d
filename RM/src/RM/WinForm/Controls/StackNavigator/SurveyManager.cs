using System;
using System.Drawing;
using System.Windows.Forms;
using BradaVik.SolarTarget;
using BrinoTra.Controls;
using DevExpress.XtraEditors;
using RM.Presentation;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Navigator panel listing the report's surveys that are not yet placed on the current
    /// design. Picking one raises SurveySelected so the host can get the target (or, with module
    /// layout off, the panel configuration control) ready to place it; placing it removes it from
    /// the list (the presenter calls DeleteSurvey). The buttons raise the add, edit, copy and
    /// delete events for the selected survey, and the check box the auto-adjust event; the host
    /// passes them to the presenter's SurveyManager… methods, which update this list through
    /// AddSurvey, DeleteSurvey and ClearAllSurveys.
    /// </summary>
    public class SurveyManager : XtraUserControl
    {
        public delegate void SurveyEventNameDelegate(string name);

        public delegate void SurveyEventDelegate();

        public delegate void SurveyAutoAdjustDelegate(bool adjust);

        public event SurveyEventNameDelegate SurveySelected;
        public event SurveyEventDelegate SurveyAddEvent;
        public event SurveyAutoAdjustDelegate SurveyAdjustEvent;
        public event SurveyEventNameDelegate SurveyCopyEvent;
        public event SurveyEventNameDelegate SurveyEditEvent;
        public event SurveyEventNameDelegate SurveyDeleteEvent;

        private readonly ListBoxControl _lstSurveys = new ListBoxControl { Name = "lstSurveys" };
        private readonly SimpleButton _btnAdd = new SimpleButton { Name = "btnAddSurvey", Text = "Add..." };
        private readonly SimpleButton _btnEdit = new SimpleButton { Name = "btnEditSurvey", Text = "Edit..." };
        private readonly SimpleButton _btnCopy = new SimpleButton { Name = "btnCopySurvey", Text = "Copy" };
        private readonly SimpleButton _btnDelete = new SimpleButton { Name = "btnDeleteSurvey", Text = "Delete" };
        private readonly CheckEdit _chkAutoAdjust = new CheckEdit { Name = "chkAutoAdjust", Text = "Auto-adjust images" };
        private readonly LabelControl _lblHint = new LabelControl();
        private PanelConfigurationControl _panelConfigControl;
        private ISolarTarget _singleSolarTarget;
        private DesignPresenter _presenter;
        // Set while the list or the check box is changed from outside, so no event is raised.
        private bool _updating;

        public SurveyManager()
        {
            BuildLayout();
            _chkAutoAdjust.Enabled = false;
            UpdateButtons();
        }

        #region Properties

        /// <summary>
        /// Shows whether the current design auto-adjusts its surveys, without raising
        /// SurveyAdjustEvent.
        /// </summary>
        public bool AutoAdjustableImagesCheckBox
        {
            set
            {
                bool old = _updating;
                _updating = true;
                try
                {
                    _chkAutoAdjust.Checked = value;
                }
                finally
                {
                    _updating = old;
                }
            }
        }

        /// <summary>
        /// Where surveys are placed when the design has no module layout.
        /// </summary>
        public PanelConfigurationControl PanelConfigControl
        {
            get { return _panelConfigControl; }
            set { _panelConfigControl = value; }
        }

        /// <summary>
        /// Where surveys are placed when the design has a module layout; may be null.
        /// </summary>
        public ISolarTarget SingleSolarTarget
        {
            get { return _singleSolarTarget; }
            set { _singleSolarTarget = value; }
        }

        public DesignPresenter Presenter
        {
            get { return _presenter; }
            set { _presenter = value; }
        }

        /// <summary>
        /// The survey picked in the list, or null.
        /// </summary>
        private string SelectedSurvey
        {
            get { return _lstSurveys.SelectedItem as string; }
        }

        #endregion

        #region List

        /// <summary>
        /// Adds a survey key to the list (kept sorted, no duplicates).
        /// </summary>
        public void AddSurvey(string key)
        {
            if (string.IsNullOrEmpty(key) || _lstSurveys.Items.Contains(key))
            {
                return;
            }
            RunQuietly(() =>
            {
                int index = 0;
                while (index < _lstSurveys.Items.Count &&
                       string.Compare((string)_lstSurveys.Items[index], key, StringComparison.CurrentCultureIgnoreCase) < 0)
                {
                    index++;
                }
                _lstSurveys.Items.Insert(index, key);
            });
            UpdateButtons();
        }

        public void DeleteSurvey(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return;
            }
            RunQuietly(() => _lstSurveys.Items.Remove(key));
            UpdateButtons();
        }

        public void ClearAllSurveys()
        {
            RunQuietly(() => _lstSurveys.Items.Clear());
            UpdateButtons();
        }

        /// <summary>
        /// Drops the selection and any placement it started, without raising SurveySelected.
        /// </summary>
        public void UnselectAll()
        {
            RunQuietly(() => _lstSurveys.SelectedIndex = -1);
            CancelPlacement();
            UpdateButtons();
        }

        /// <summary>
        /// Enables the auto-adjust check box when the report has a survey whose image can be
        /// adjusted (one with obstruction distances).
        /// </summary>
        public void EnableAdjustableImages(bool enableDisable)
        {
            _chkAutoAdjust.Enabled = enableDisable;
        }

        /// <summary>
        /// Called after a survey on the target was added, moved, deleted or selected: a pending
        /// pick is done with, so the list selection is cleared (a placed survey has already been
        /// taken off the list by the presenter).
        /// </summary>
        public void SurveyChanged()
        {
            RunQuietly(() => _lstSurveys.SelectedIndex = -1);
            UpdateButtons();
        }

        /// <summary>
        /// Reads the auto-adjust state of the current design and whether the report has an
        /// adjustable image.
        /// </summary>
        public void RefreshFromPresenter()
        {
            if (_presenter == null)
            {
                return;
            }
            AutoAdjustableImagesCheckBox = _presenter.CurrentDesign.AutoAdjustSurvey;
            EnableAdjustableImages(_presenter.RoofReport != null && _presenter.RoofReport.HasAdjustableImage);
            UpdateButtons();
        }

        #endregion

        #region Layout and handlers

        private void BuildLayout()
        {
            SuspendLayout();
            AutoScroll = true;
            Size = new Size(220, 360);

            var title = new LabelControl
            {
                Text = "Surveys not yet on this design:",
                Location = new Point(6, 6),
                AutoSize = false,
                Size = new Size(208, 18),
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            };
            Controls.Add(title);

            _lstSurveys.Location = new Point(6, 26);
            _lstSurveys.Size = new Size(208, 170);
            _lstSurveys.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
            Controls.Add(_lstSurveys);

            _lblHint.Text = "Pick a survey, then click on the solar target to place it.";
            _lblHint.AutoSizeMode = LabelAutoSizeMode.Vertical;
            _lblHint.Location = new Point(6, 200);
            _lblHint.Width = 208;
            _lblHint.ForeColor = SystemColors.GrayText;
            Controls.Add(_lblHint);

            int y = 200 + Math.Max(_lblHint.Height, 28) + 4;
            _btnAdd.Location = new Point(6, y);
            _btnAdd.Size = new Size(101, 24);
            _btnEdit.Location = new Point(113, y);
            _btnEdit.Size = new Size(101, 24);
            y += 28;
            _btnCopy.Location = new Point(6, y);
            _btnCopy.Size = new Size(101, 24);
            _btnDelete.Location = new Point(113, y);
            _btnDelete.Size = new Size(101, 24);
            y += 32;
            _chkAutoAdjust.Location = new Point(6, y);
            _chkAutoAdjust.Size = new Size(208, 20);
            Controls.AddRange(new Control[] { _btnAdd, _btnEdit, _btnCopy, _btnDelete, _chkAutoAdjust });

            _lstSurveys.SelectedIndexChanged += ListSelectionChanged;
            _lstSurveys.DoubleClick += (s, e) => RaiseNameEvent(SurveyEditEvent);
            _btnAdd.Click += (s, e) =>
            {
                UnselectAll();
                if (SurveyAddEvent != null)
                {
                    SurveyAddEvent();
                }
            };
            _btnEdit.Click += (s, e) => RaiseNameEvent(SurveyEditEvent);
            _btnCopy.Click += (s, e) => RaiseNameEvent(SurveyCopyEvent);
            _btnDelete.Click += DeleteClicked;
            _chkAutoAdjust.CheckedChanged += AutoAdjustChanged;
            ResumeLayout(false);
        }

        private void RunQuietly(Action action)
        {
            bool old = _updating;
            _updating = true;
            try
            {
                action();
            }
            finally
            {
                _updating = old;
            }
        }

        private void UpdateButtons()
        {
            bool selected = SelectedSurvey != null;
            _btnEdit.Enabled = selected;
            _btnCopy.Enabled = selected;
            _btnDelete.Enabled = selected;
        }

        private void CancelPlacement()
        {
            if (_singleSolarTarget != null)
            {
                _singleSolarTarget.PrepareForSurveyPlacement = null;
            }
            if (_panelConfigControl != null)
            {
                _panelConfigControl.PrepareForSurveyPlacement = null;
            }
        }

        private void ListSelectionChanged(object sender, EventArgs e)
        {
            UpdateButtons();
            if (_updating)
            {
                return;
            }
            if (SurveySelected != null)
            {
                SurveySelected(SelectedSurvey);
            }
        }

        /// <summary>
        /// Edit and copy act on the picked survey; the pick (and the placement it started) is
        /// dropped first, as the host does too.
        /// </summary>
        private void RaiseNameEvent(SurveyEventNameDelegate handler)
        {
            string name = SelectedSurvey;
            if (name == null)
            {
                return;
            }
            UnselectAll();
            if (handler != null)
            {
                handler(name);
            }
        }

        private void DeleteClicked(object sender, EventArgs e)
        {
            string name = SelectedSurvey;
            if (name == null)
            {
                return;
            }
            DialogResult answer = XtraMessageBox.Show(
                string.Format("Delete the survey \"{0}\" from the report?", name), "Delete Survey",
                MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes)
            {
                return;
            }
            UnselectAll();
            if (SurveyDeleteEvent != null)
            {
                SurveyDeleteEvent(name);
            }
        }

        private void AutoAdjustChanged(object sender, EventArgs e)
        {
            if (_updating)
            {
                return;
            }
            UnselectAll();
            if (SurveyAdjustEvent != null)
            {
                SurveyAdjustEvent(_chkAutoAdjust.Checked);
            }
        }

        #endregion
    }
}
