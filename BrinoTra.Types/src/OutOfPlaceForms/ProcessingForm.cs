/*
 * Shows a fixed-size window, centered on the screen and without a control box, whose only control
 * is a docked label showing the text given through Message; the parameterless constructor passes
 * an empty string to the other one.
 */
using System.Drawing;
using System.Windows.Forms;

namespace BrinoTra.Types.OutOfPlaceForms
{
    /// <summary>
    /// A small borderless window that tells the user a long operation is running.
    /// </summary>
    public class ProcessingForm : Form
    {
        private readonly Label _message = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };

        public ProcessingForm()
            : this(string.Empty)
        {
        }

        public ProcessingForm(string message)
        {
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ControlBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Size = new Size(320, 90);
            Controls.Add(_message);
            Message = message;
        }

        public string Message
        {
            set
            {
                _message.Text = value;
                // Refresh repaints the label at once, so new text appears even while the UI thread
                // is busy and not processing paint messages.
                _message.Refresh();
            }
        }
    }
}
