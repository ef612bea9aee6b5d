using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DockingStyle = DevExpress.XtraBars.Docking.DockingStyle;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Detail pane for the survey picked in the survey manager: its name, its composite image
    /// and its unshaded share. The host sets ImageName, then Image and UnshadedPercent from the
    /// presenter. In a pane docked left or right the text sits under the image; otherwise beside
    /// it.
    /// </summary>
    public class SurveyDetailControl : XtraUserControl
    {
        private readonly PictureBox _picture = new PictureBox
        {
            Name = "pictureSurvey",
            SizeMode = PictureBoxSizeMode.Zoom,
            BorderStyle = BorderStyle.FixedSingle
        };
        private readonly Panel _textPanel = new Panel { Name = "panelText" };
        private readonly LabelControl _lblName = new LabelControl { Name = "lblSurveyName" };
        private readonly LabelControl _lblUnshaded = new LabelControl { Name = "lblUnshaded" };
        private string _imageName;
        private bool _vertical;

        public SurveyDetailControl()
        {
            SuspendLayout();
            Size = new Size(300, 220);
            _lblName.AutoSize = false;
            _lblName.Dock = DockStyle.Top;
            _lblName.Height = 20;
            _lblName.Font = new Font(Font, FontStyle.Bold);
            _lblUnshaded.AutoSize = false;
            _lblUnshaded.Dock = DockStyle.Top;
            _lblUnshaded.Height = 20;
            _textPanel.Padding = new Padding(4);
            _textPanel.Controls.Add(_lblUnshaded);
            _textPanel.Controls.Add(_lblName);
            Controls.Add(_picture);
            Controls.Add(_textPanel);
            ResumeLayout(false);
            ArrangeParts();
            ShowText(0.0, false);
        }

        /// <summary>
        /// Key of the survey shown.
        /// </summary>
        public string ImageName
        {
            get { return _imageName; }
            set
            {
                _imageName = value;
                _lblName.Text = value ?? string.Empty;
            }
        }

        /// <summary>
        /// The survey's composite image. The control takes it over and disposes the one it
        /// replaces (the presenter hands out a copy each time).
        /// </summary>
        public Image Image
        {
            set
            {
                Image old = _picture.Image;
                _picture.Image = value;
                if (old != null && !ReferenceEquals(old, value))
                {
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// Unshaded share of the survey as the presenter gives it: a fraction from 0 to 1.
        /// </summary>
        public double UnshadedPercent
        {
            set { ShowText(value, true); }
        }

        /// <summary>
        /// Lays the parts out for the docking of the pane that holds the control.
        /// </summary>
        public void SetDockingStyle(DockingStyle dockingStyle)
        {
            _vertical = dockingStyle == DockingStyle.Left || dockingStyle == DockingStyle.Right;
            ArrangeParts();
        }

        private void ShowText(double unshadedFraction, bool known)
        {
            _lblUnshaded.Text = known
                ? string.Format(CultureInfo.CurrentCulture, "Unshaded: {0:P1}", unshadedFraction)
                : string.Empty;
        }

        private void ArrangeParts()
        {
            SuspendLayout();
            if (_vertical)
            {
                _textPanel.Dock = DockStyle.Bottom;
                _textPanel.Height = 52;
            }
            else
            {
                _textPanel.Dock = DockStyle.Right;
                _textPanel.Width = 160;
            }
            _picture.Dock = DockStyle.Fill;
            ResumeLayout(true);
            Invalidate();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && _picture.Image != null)
            {
                Image image = _picture.Image;
                _picture.Image = null;
                image.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
