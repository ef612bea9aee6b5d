/*
 * Shows two spinners for the rectilinear trace image's maximum width and height, seeded from the
 * shared UserConfiguration singleton. Each change to either spinner raises
 * RectilinearAspectRatioChanged with both current values, so a listener always receives the full
 * size rather than only the dimension that moved. Save writes both values back through the same
 * singleton and does not raise the event.
 */
using System;
using System.Windows.Forms;
using BrinoTra.Types;

namespace BrinoTra.Forms
{
    /// <summary>
    /// Handlers receive both dimensions as whole numbers, cast from the spinners' decimal values.
    /// </summary>
    public delegate void RectilinearAspectRatioChangedEventHandler(object sender, int width, int height);

    /// <summary>
    /// Lets the user choose the maximum width and height of the rectilinear trace image. The values
    /// start from the user configuration and are written back by Save.
    /// </summary>
    public class RectilinearAspectRatio : UserControl
    {
        private readonly NumericUpDown _width = new NumericUpDown { Minimum = 100, Maximum = 5000, Increment = 10 };
        private readonly NumericUpDown _height = new NumericUpDown { Minimum = 100, Maximum = 5000, Increment = 10 };

        public event RectilinearAspectRatioChangedEventHandler RectilinearAspectRatioChanged;

        public RectilinearAspectRatio()
        {
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2 };
            layout.Controls.Add(new Label { Text = "Width", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(_width, 1, 0);
            layout.Controls.Add(new Label { Text = "Height", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 1);
            layout.Controls.Add(_height, 1, 1);
            Controls.Add(layout);

            var config = UserConfiguration.GetSingleton();
            // Setting NumericUpDown.Value outside Minimum to Maximum throws, so the stored value
            // is clamped first: a stored 6000 becomes 5000 and a stored 50 becomes 100.
            _width.Value = Math.Max(_width.Minimum, Math.Min(_width.Maximum, config.RectilinearMaxWidth));
            _height.Value = Math.Max(_height.Minimum, Math.Min(_height.Maximum, config.RectilinearMaxHeight));
            // Subscribing only after the initial values are set keeps the constructor from raising
            // the event while it loads them.
            _width.ValueChanged += OnSizeChanged;
            _height.ValueChanged += OnSizeChanged;
        }

        private void OnSizeChanged(object sender, EventArgs e)
        {
            RectilinearAspectRatioChanged?.Invoke(this, (int)_width.Value, (int)_height.Value);
        }

        /// <summary>
        /// Stores the chosen size in the user configuration.
        /// </summary>
        public void Save()
        {
            var config = UserConfiguration.GetSingleton();
            config.RectilinearMaxWidth = (int)_width.Value;
            config.RectilinearMaxHeight = (int)_height.Value;
            config.Save();
        }
    }
}
