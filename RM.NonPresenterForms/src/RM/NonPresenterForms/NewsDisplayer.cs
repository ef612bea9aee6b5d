/*
 * Shows news items in a read-only text box: for each item, its date in the current culture's long
 * format, then its text with tags removed, then a blank line.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using BrinoTra.Types;

namespace RM.NonPresenterForms
{
    /// <summary>
    /// A window with the product news, in the order of the feed (newest first), each item under
    /// its date. The feed's markup is dropped; the text is shown as it reads.
    /// </summary>
    public class NewsDisplayer : XtraForm
    {
        private static readonly Regex Markup = new Regex("<[^>]*>");
        private static readonly Regex Spaces = new Regex(" {2,}");

        public NewsDisplayer(List<NewsInfo> newsList)
        {
            InitializeComponent();

            var text = new StringBuilder();
            foreach (var news in newsList)
            {
                text.AppendLine(news.Date.ToString("D", CultureInfo.CurrentCulture));
                // Tags are removed before entities are decoded, so an encoded "&lt;b&gt;" stays
                // visible as "<b>". A null item gives an empty line. Example: "<p>Hi</p>  there"
                // becomes " Hi   there", then " Hi there", then "Hi there".
                text.AppendLine(WebUtility.HtmlDecode(Spaces.Replace(Markup.Replace(news.News ?? string.Empty, " "), " ")).Trim());
                text.AppendLine();
            }
            txtNews.Text = text.ToString();
            // Puts the caret at the start with no text selected.
            txtNews.Select(0, 0);
        }

        #region form designer methods

        private void InitializeComponent()
        {
            this.txtNews = new System.Windows.Forms.TextBox();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtNews
            // 
            this.txtNews.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtNews.Multiline = true;
            this.txtNews.Name = "txtNews";
            this.txtNews.ReadOnly = true;
            this.txtNews.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNews.TabIndex = 1;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnClose);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(480, 38);
            // 
            // btnClose
            // 
            this.btnClose.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnClose.Location = new System.Drawing.Point(395, 8);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "Close";
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // NewsDisplayer
            // 
            this.CancelButton = this.btnClose;
            this.ClientSize = new System.Drawing.Size(480, 320);
            this.Controls.Add(this.txtNews);
            this.Controls.Add(this.panelControl1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NewsDisplayer";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "News";
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private void btnClose_Click(object sender, EventArgs e)
        {
            Close();
        }

        private System.Windows.Forms.TextBox txtNews;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnClose;
    }
}
