/*
 * Lets the user load, replace and remove a site image and an overlay image for the current design,
 * working through a SiteImageAndOverlay control that the host assigns. The two load actions ask
 * for a file through AskForImage and assign the resulting bitmap to that control; every action
 * that changes something then calls Changed, which marks the presenter's report dirty and runs
 * UpdateState. UpdateState is the only place that enables the buttons and writes the status text,
 * and it reads the images from the control's save data. It runs after construction, after each
 * change, when the control is assigned and on RefreshFromPresenter. The host should set both
 * Presenter and SiteImageAndOverlay, because RefreshFromPresenter leaves the images alone unless
 * both are set.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using BrinoTra.Controls;
using DevExpress.XtraEditors;
using RM.Presentation;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Navigator panel for the current design's site image (an aerial or site photo) and the
    /// overlay drawn on it (usually an image of the solar target, placed and skewed by dragging
    /// its corners in the editor). The images are loaded from files into the SiteImageAndOverlay
    /// control of the editor, which works on the design's own SiteImageSaveData; RefreshFromPresenter
    /// hands that save data to the control.
    /// </summary>
    public class SiteImageControl : XtraUserControl
    {
        /// <summary>
        /// Used as the OpenFileDialog filter: the first pair lists the common bitmap formats, the
        /// second allows any file, and unreadable files are caught in AskForImage.
        /// </summary>
        private const string ImageFilter =
            "Image Files (*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff)|*.bmp;*.jpg;*.jpeg;*.png;*.gif;*.tif;*.tiff|All Files (*.*)|*.*";

        private readonly SimpleButton _btnLoadSiteImage = new SimpleButton { Name = "btnLoadSiteImage", Text = "Load Site Image..." };
        private readonly SimpleButton _btnLoadOverlay = new SimpleButton { Name = "btnLoadOverlay", Text = "Load Overlay Image..." };
        private readonly SimpleButton _btnRemoveOverlay = new SimpleButton { Name = "btnRemoveOverlay", Text = "Remove Overlay" };
        private readonly SimpleButton _btnClear = new SimpleButton { Name = "btnClearImages", Text = "Remove Both Images" };
        private readonly LabelControl _lblStatus = new LabelControl { Name = "lblStatus" };
        /// <summary>
        /// Stays null until the host assigns it; until then every action returns at once and
        /// UpdateState disables every button.
        /// </summary>
        private SiteImageAndOverlay _siteImageAndOverlay;
        private DesignPresenter _presenter;

        public SiteImageControl()
        {
            BuildLayout();
            // No control is assigned yet at this point, so every button starts disabled and the
            // status reads "none" for both images.
            UpdateState();
        }

        public DesignPresenter Presenter
        {
            get { return _presenter; }
            set { _presenter = value; }
        }

        /// <summary>
        /// The editor's site image control that the buttons act on.
        /// </summary>
        public SiteImageAndOverlay SiteImageAndOverlay
        {
            get { return _siteImageAndOverlay; }
            set
            {
                _siteImageAndOverlay = value;
                UpdateState();
            }
        }

        /// <summary>
        /// Gives the current design's site image data to the editor's control (the design keeps
        /// one per design), then updates the buttons.
        /// </summary>
        public void RefreshFromPresenter()
        {
            if (_presenter != null && _siteImageAndOverlay != null)
            {
                var saveData = _presenter.CurrentDesign.SiteImageSaveData;
                // The setter only runs when the design hands out a different save data object, so
                // refreshing with the same design does not assign it again.
                if (!ReferenceEquals(_siteImageAndOverlay.SiteImageSaveData, saveData))
                {
                    _siteImageAndOverlay.SiteImageSaveData = saveData;
                }
            }
            UpdateState();
        }

        #region Layout

        private void BuildLayout()
        {
            SuspendLayout();
            AutoScroll = true;
            Size = new Size(220, 240);

            var group = new GroupControl
            {
                Text = "Site Image",
                Location = new Point(6, 6),
                Width = 208,
                Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right
            };
            // Buttons are stacked 28 px apart from y = 22, so they sit at 22, 50, 78 and 106, and
            // y ends at 134.
            int y = 22;
            foreach (SimpleButton button in new[] { _btnLoadSiteImage, _btnLoadOverlay, _btnRemoveOverlay, _btnClear })
            {
                button.Location = new Point(8, y);
                button.Size = new Size(192, 24);
                button.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
                group.Controls.Add(button);
                y += 28;
            }
            _lblStatus.AutoSizeMode = LabelAutoSizeMode.Vertical;
            // The status text always has two lines, so the label grows downward and the hint below
            // it starts 42 px lower to leave room for both.
            _lblStatus.Location = new Point(8, y + 2);
            _lblStatus.Width = 192;
            group.Controls.Add(_lblStatus);
            var hint = new LabelControl
            {
                Text = "Drag the overlay to move it; drag its corners to fit it to the site image.",
                AutoSizeMode = LabelAutoSizeMode.Vertical,
                Location = new Point(8, y + 44),
                Width = 192,
                ForeColor = SystemColors.GrayText
            };
            group.Controls.Add(hint);
            // The group is sized to end 8 px below the hint, whose height is known only after its
            // vertical auto-size.
            group.Height = hint.Bottom + 8;
            Controls.Add(group);

            _btnLoadSiteImage.Click += (s, e) => LoadSiteImage();
            _btnLoadOverlay.Click += (s, e) => LoadOverlay();
            _btnRemoveOverlay.Click += (s, e) => RemoveOverlay();
            _btnClear.Click += (s, e) => ClearImages();
            ResumeLayout(false);
        }

        #endregion

        #region Actions

        private void LoadSiteImage()
        {
            if (_siteImageAndOverlay == null)
            {
                return;
            }
            Bitmap image = AskForImage("Select the Site Image");
            if (image == null)
            {
                return;
            }
            // A new site image starts without an overlay, whose position was in the old image.
            _siteImageAndOverlay.SiteImage = image;
            Changed();
        }

        private void LoadOverlay()
        {
            if (_siteImageAndOverlay == null)
            {
                return;
            }
            // Loading an overlay needs a site image to place it on, so this case is refused even
            // though UpdateState already disables the button.
            if (_siteImageAndOverlay.SiteImage == null)
            {
                XtraMessageBox.Show("Load a site image before the overlay.", "Site Image",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            Bitmap image = AskForImage("Select the Overlay Image");
            if (image == null)
            {
                return;
            }
            _siteImageAndOverlay.OverlayImage = image;
            Changed();
        }

        private void RemoveOverlay()
        {
            if (_siteImageAndOverlay == null || _siteImageAndOverlay.OverlayImage == null)
            {
                return;
            }
            _siteImageAndOverlay.OverlayImage = null;
            Changed();
        }

        private void ClearImages()
        {
            if (_siteImageAndOverlay == null)
            {
                return;
            }
            // Button2 ("No") is the default, so pressing Enter keeps both images.
            DialogResult answer = XtraMessageBox.Show("Remove the site image and the overlay from this design?",
                "Site Image", MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
            if (answer != DialogResult.Yes)
            {
                return;
            }
            _siteImageAndOverlay.ClearImages();
            Changed();
        }

        private void Changed()
        {
            // Without a presenter the change is not reported as dirty, but the buttons and the
            // status text are still updated.
            if (_presenter != null)
            {
                _presenter.ReportIsDirty = true;
            }
            UpdateState();
        }

        /// <summary>
        /// Opens an image file and returns a copy that holds no lock on the file; null when
        /// cancelled or unreadable.
        /// </summary>
        private Bitmap AskForImage(string title)
        {
            using (var dialog = new OpenFileDialog { Title = title, Filter = ImageFilter, CheckFileExists = true })
            {
                // Cancelling the dialog returns null, and callers treat that exactly like an
                // unreadable file: nothing changes.
                if (dialog.ShowDialog(FindForm()) != DialogResult.OK)
                {
                    return null;
                }
                try
                {
                    // The file is read fully into memory and closed before decoding; an image made
                    // by Image.FromStream needs its stream for its whole life, so a separate
                    // Bitmap copy is returned and both the stream and the decoded image are
                    // disposed.
                    using (var stream = new MemoryStream(File.ReadAllBytes(dialog.FileName)))
                    using (Image loaded = Image.FromStream(stream))
                    {
                        return new Bitmap(loaded);
                    }
                }
                catch (Exception exception)
                {
                    // Any failure while reading or decoding is shown to the user and turned into a
                    // null result instead of being thrown to the click handler.
                    XtraMessageBox.Show(string.Format("The image could not be opened:\n{0}", exception.Message),
                        "Site Image", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }
            }
        }

        private void UpdateState()
        {
            bool hasControl = _siteImageAndOverlay != null;
            // Presence is read from the save data, not from the control's image properties, so the
            // buttons match what is stored with the design.
            bool hasSite = hasControl && _siteImageAndOverlay.SiteImageSaveData.SiteImage != null;
            bool hasOverlay = hasControl && _siteImageAndOverlay.SiteImageSaveData.OverlayImage != null;
            _btnLoadSiteImage.Enabled = hasControl;
            _btnLoadOverlay.Enabled = hasSite;
            _btnRemoveOverlay.Enabled = hasOverlay;
            // Removing both is offered when either image exists; for example, a site image with no
            // overlay enables Load Overlay and Remove Both but not Remove Overlay.
            _btnClear.Enabled = hasSite || hasOverlay;
            _lblStatus.Text = string.Format("Site image: {0}\nOverlay: {1}",
                hasSite ? "loaded" : "none", hasOverlay ? "loaded" : "none");
        }

        #endregion
    }
}
