using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using TextMessages = BrinoTra.Types.Resources.TextMessages;

namespace RM.NonPresenterForms.Settings {
    /// <summary>
    /// The HTTP proxy dialog. The proxy chosen here is set as WebRequest.DefaultWebProxy, which
    /// every later WebRequest and the license web service client use, so it applies to the whole
    /// process until it ends; it is not saved. Leaving "Use a proxy server" unchecked goes back to
    /// the system proxy settings.
    /// </summary>
    public static class HttpProxyStatic {
        const int DefaultPort = 8080;

        /// <summary>
        /// Shows the dialog filled in from the current proxy; OK applies the new proxy and Cancel
        /// leaves the current one in place.
        /// </summary>
        public static DialogResult ShowDialog() {
            using (var form = new HttpProxyForm(WebRequest.DefaultWebProxy as WebProxy)) {
                var dialogResult = form.ShowDialog();
                if (dialogResult == DialogResult.OK) {
                    WebRequest.DefaultWebProxy = form.CreateProxy();
                }
                return dialogResult;
            }
        }

        /// <summary>
        /// Builds the proxy address from the host text, which may be a bare host name or a full
        /// http URL; a port in the text is replaced by the port field. Returns null for anything
        /// that is not a usable http address.
        /// </summary>
        static Uri ProxyAddress(string host, int port) {
            host = host.Trim();
            if (host.Length == 0) {
                return null;
            }
            if (host.IndexOf("://", StringComparison.Ordinal) < 0) {
                host = Uri.UriSchemeHttp + "://" + host;
            }
            Uri uri;
            if (!Uri.TryCreate(host, UriKind.Absolute, out uri) || uri.Scheme != Uri.UriSchemeHttp || uri.Host.Length == 0) {
                return null;
            }
            return new UriBuilder(uri.Scheme, uri.Host, port).Uri;
        }

        class HttpProxyForm : XtraForm {
            readonly CheckEdit _useProxy = new CheckEdit { AutoSize = true };
            readonly TextEdit _host = new TextEdit { Dock = DockStyle.Fill };
            readonly SpinEdit _port = new SpinEdit { Width = 80 };
            readonly TextEdit _userName = new TextEdit { Dock = DockStyle.Fill };
            // A plain password box: the text editor here has no password character of its own.
            readonly TextBox _password = new TextBox { Dock = DockStyle.Fill, UseSystemPasswordChar = true };

            public HttpProxyForm(WebProxy current) {
                Text = "Proxy Settings";
                FormBorderStyle = FormBorderStyle.FixedDialog;
                MaximizeBox = false;
                MinimizeBox = false;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.CenterScreen;
                ClientSize = new Size(380, 210);

                _useProxy.Properties.Caption = "Use a proxy server";
                _port.Properties.IsFloatValue = false;
                _port.Properties.MinValue = 1;
                _port.Properties.MaxValue = 65535;
                _port.EditValue = DefaultPort;

                var layout = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 7, Padding = new Padding(10) };
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
                layout.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
                for (var row = 0; row < 6; row++) {
                    layout.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                }
                layout.RowStyles.Add(new RowStyle(SizeType.Percent, 100));

                var intro = new LabelControl { Text = TextMessages.ClickOKToSelectAProxyAnd, Margin = new Padding(3, 0, 3, 8) };
                layout.Controls.Add(intro, 0, 0);
                layout.SetColumnSpan(intro, 2);
                layout.Controls.Add(_useProxy, 0, 1);
                layout.SetColumnSpan(_useProxy, 2);
                AddRow(layout, 2, "Address:", _host);
                AddRow(layout, 3, "Port:", _port);
                AddRow(layout, 4, "User name:", _userName);
                AddRow(layout, 5, "Password:", _password);

                var ok = new SimpleButton { Text = "OK" };
                var cancel = new SimpleButton { Text = "Cancel", DialogResult = DialogResult.Cancel };
                ok.Click += OnOkClick;
                AcceptButton = ok;
                CancelButton = cancel;
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.RightToLeft };
                buttons.Controls.Add(cancel);
                buttons.Controls.Add(ok);
                layout.Controls.Add(buttons, 0, 6);
                layout.SetColumnSpan(buttons, 2);
                Controls.Add(layout);

                // Only a proxy set by this dialog (a WebProxy with an address) fills the fields; the
                // password is never shown again.
                if (current != null && current.Address != null) {
                    _useProxy.Checked = true;
                    _host.Text = current.Address.Host;
                    _port.EditValue = current.Address.Port;
                    var credential = current.Credentials as NetworkCredential;
                    if (credential != null) {
                        _userName.Text = credential.UserName;
                    }
                }
                _useProxy.CheckedChanged += (sender, e) => UpdateEnabled();
                UpdateEnabled();
            }

            static void AddRow(TableLayoutPanel layout, int row, string caption, Control editor) {
                layout.Controls.Add(new LabelControl { Text = caption, Anchor = AnchorStyles.Left }, 0, row);
                layout.Controls.Add(editor, 1, row);
            }

            void UpdateEnabled() {
                _host.Enabled = _port.Enabled = _userName.Enabled = _password.Enabled = _useProxy.Checked;
            }

            int Port {
                get { return Convert.ToInt32(_port.EditValue); }
            }

            void OnOkClick(object sender, EventArgs e) {
                if (_useProxy.Checked && ProxyAddress(_host.Text, Port) == null) {
                    XtraMessageBox.Show(TextMessages.ProxyNotConfiguredCorrec, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    _host.Focus();
                    return;
                }
                DialogResult = DialogResult.OK;
            }

            /// <summary>
            /// The proxy bypasses local addresses. With no user name the logged-on user's
            /// credentials are offered to the proxy.
            /// </summary>
            public IWebProxy CreateProxy() {
                if (!_useProxy.Checked) {
                    return WebRequest.GetSystemWebProxy();
                }
                var proxy = new WebProxy(ProxyAddress(_host.Text, Port), true);
                var userName = _userName.Text.Trim();
                if (userName.Length == 0) {
                    proxy.UseDefaultCredentials = true;
                } else {
                    proxy.Credentials = new NetworkCredential(userName, _password.Text);
                }
                return proxy;
            }
        }
    }
}
