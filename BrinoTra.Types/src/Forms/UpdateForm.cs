/*
 * Builds a fixed-size dialog whose grid holds an introductory label, five caption and text box
 * rows, and a button row. Cancel closes the dialog through its own DialogResult. OK has none and
 * closes the dialog only through OnOkClick, once the e-mail address passes IsValidEmail. The five
 * properties read and trim the text boxes on demand, so callers read them after ShowDialog
 * returns.
 */
using System;
using System.Drawing;
using System.Net.Mail;
using System.Windows.Forms;
using TextMessages = BrinoTra.Types.Resources.TextMessages;

namespace BrinoTra.Types.Forms
{
    /// <summary>
    /// Collects the customer's name, e-mail address, company and web order number when a
    /// reseller's serial number is registered. OK is accepted only with a well-formed e-mail
    /// address; every value is returned without surrounding white space.
    /// </summary>
    public class UpdateForm : Form
    {
        private readonly TextBox _fname = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _lname = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _email = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _company = new TextBox { Dock = DockStyle.Fill };
        private readonly TextBox _webord = new TextBox { Dock = DockStyle.Fill };

        public UpdateForm()
        {
            Text = "Customer Information";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(400, 215);

            // Rows 0 to 5 (the intro and the five fields) size to their content, and row 6, the
            // buttons, takes the remaining height. Column 0 fits the captions and column 1 takes
            // the rest of the width.
            var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 7, Padding = new Padding(10) };
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            for (var row = 0; row < 6; row++)
            {
                layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

            var intro = new Label { Text = TextMessages.ThisInformationWillAllow, AutoSize = true, Margin = new Padding(3, 0, 3, 8) };
            layout.Controls.Add(intro, 0, 0);
            layout.SetColumnSpan(intro, 2);
            AddRow(layout, 1, "First name:", _fname);
            AddRow(layout, 2, "Last name:", _lname);
            AddRow(layout, 3, "E-mail:", _email);
            AddRow(layout, 4, TextMessages.Company + ":", _company);
            AddRow(layout, 5, "Web order number:", _webord);

            var ok = new Button { Text = "OK" };
            // Only Cancel carries a DialogResult. OK must not carry one, or it would close the
            // dialog before the e-mail check in OnOkClick could stop it.
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            ok.Click += OnOkClick;
            // With OK as AcceptButton, pressing Enter also goes through OnOkClick and its check;
            // Escape acts as Cancel.
            AcceptButton = ok;
            CancelButton = cancel;

            // Right-to-left flow puts the first control added, Cancel, at the right edge, with OK
            // to its left.
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            layout.Controls.Add(buttons, 0, 6);
            layout.SetColumnSpan(buttons, 2);
            Controls.Add(layout);
        }

        /// <summary>
        /// Trimmed on every read, so a field holding only spaces comes back empty.
        /// </summary>
        public string Fname { get { return _fname.Text.Trim(); } }

        public string Lname { get { return _lname.Text.Trim(); } }

        public string Email { get { return _email.Text.Trim(); } }

        public string Company { get { return _company.Text.Trim(); } }

        public string Webord { get { return _webord.Text.Trim(); } }

        private static void AddRow(TableLayoutPanel layout, int row, string caption, Control editor)
        {
            layout.Controls.Add(new Label { Text = caption, AutoSize = true, Anchor = AnchorStyles.Left }, 0, row);
            layout.Controls.Add(editor, 1, row);
        }

        /// <summary>
        /// The dialog closes with OK only when the e-mail address parses as a single address;
        /// otherwise the user is told and the address field gets the focus.
        /// </summary>
        private void OnOkClick(object sender, EventArgs e)
        {
            if (!IsValidEmail(Email))
            {
                MessageBox.Show(this, TextMessages.PleaseEnterAValidEmailAd, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                _email.Focus();
                return;
            }

            // On a form shown with ShowDialog, setting DialogResult closes it, and ShowDialog
            // returns this value.
            DialogResult = DialogResult.OK;
        }

        private static bool IsValidEmail(string email)
        {
            // An empty string is rejected here because the MailAddress constructor throws
            // ArgumentException for it, which the catch below does not handle.
            if (String.IsNullOrEmpty(email))
            {
                return false;
            }

            try
            {
                // A display name followed by an address in angle brackets also parses, but its
                // Address is only the bracketed part, so this comparison rejects anything but a
                // bare address.
                return new MailAddress(email).Address == email;
            }
            catch (FormatException)
            {
                return false;
            }
        }
    }
}
