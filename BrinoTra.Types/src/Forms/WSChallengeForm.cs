using System;
using System.Drawing;
using System.Windows.Forms;
using TextMessages = BrinoTra.Types.Resources.TextMessages;

namespace BrinoTra.Types.Forms
{
    /// <summary>
    /// Asks for the serial number that registers this copy over the Internet. OK returns
    /// DialogResult.OK and is enabled only while a serial number is entered; Cancel returns
    /// DialogResult.Cancel. The form can be shown again after a failed round and keeps the text.
    /// </summary>
    public class WSChallengeForm : Form
    {
        private readonly TextBox _serialNumber = new TextBox { Dock = DockStyle.Fill };
        private readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Enabled = false };
        private readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        public WSChallengeForm()
        {
            Text = TextMessages.ValidateOverTheInternet;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 80);
            AcceptButton = _ok;
            CancelButton = _cancel;

            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 2, Padding = new Padding(10) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));
            layout.Controls.Add(new Label { Text = "Serial number:", AutoSize = true, Anchor = AnchorStyles.Left }, 0, 0);
            layout.Controls.Add(_serialNumber, 1, 0);

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(_cancel);
            buttons.Controls.Add(_ok);
            layout.Controls.Add(buttons, 0, 1);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);

            _serialNumber.TextChanged += (sender, e) => _ok.Enabled = !String.IsNullOrWhiteSpace(_serialNumber.Text);
        }

        /// <summary>
        /// The serial number as entered, without surrounding white space.
        /// </summary>
        public string GetSerialNumber()
        {
            return _serialNumber.Text.Trim();
        }
    }
}
