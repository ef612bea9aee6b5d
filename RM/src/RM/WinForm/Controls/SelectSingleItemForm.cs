/*
 * A dialog that lists strings as check items, keeps at most one checked, and reports the choice
 * through SelectedIndex. Its location and size are read from the user config store on load and
 * written back on closing. DialogResult starts as Cancel, and the designer maps the Ok and Cancel
 * buttons to OK and Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors.Controls;

namespace RM.WinForm.Controls
{
    public class SelectSingleItemForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// A null or empty array leaves the list empty; otherwise each string becomes the
        /// description of one unchecked item.
        /// </summary>
        public SelectSingleItemForm(string[] items)
        {
            InitializeComponent();
            Icon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            //options to select from
            if ((items != null) && (items.Length > 0))
            {
                foreach (var opt in items)
                {
                    var i = new CheckedListBoxItem();
                    i.Description = opt;
                    checkedListBoxControl1.Items.Add(i);
                }

                // Clears the selection so no item starts highlighted.
                checkedListBoxControl1.SelectedIndex = -1;
            }

            //default
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// Restores the saved placement; Point.Empty or Size.Empty means nothing was saved, so the
        /// designer defaults stay. Location takes effect because StartPosition is Manual.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //position
            var p = BrinoTra.Types.UserConfigDb.ReadPoint("SelectSingleItemFormLocation", Point.Empty);
            var s = BrinoTra.Types.UserConfigDb.ReadSize("SelectSingleItemFormSize", Size.Empty);

            if (p != Point.Empty)
            {
                Location = p;
            }

            //size
            if (s != Size.Empty)
            {
                Size = s;
            }
        }

        /// <summary>
        /// Saves the placement on every close, whatever the result.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            BrinoTra.Types.UserConfigDb.SavePoint("SelectSingleItemFormLocation", Location);
            BrinoTra.Types.UserConfigDb.SaveSize("SelectSingleItemFormSize", Size);

            base.OnFormClosing(e);
        }

        /// <summary>
        /// Returns the index of the last checked item, or -1 if none is checked.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                var items = checkedListBoxControl1.Items;

                var i = -1;
                for (var count = 0; count < items.Count; count++)
                {
                    if (items[count].CheckState == CheckState.Checked)
                    {
                        i = count;
                    }
                }
                return i;
            }
        }


        /// <summary>
        /// CheckOnClick makes a click both select and check an item, so unchecking every other
        /// checked item keeps at most one checked.
        /// </summary>
        private void checkedListBoxControl1_SelectedValueChanged(object sender, EventArgs e)
        {
            var items = checkedListBoxControl1.Items;

            for (var count = 0; count < items.Count; count++)
            {
                var opt = items[count];
                if ((count != checkedListBoxControl1.SelectedIndex) && (opt.CheckState == CheckState.Checked))
                {
                    opt.CheckState = CheckState.Unchecked;
                }
            }
        }


        #region form designer methods


        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectSingleItemForm));
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
            this.btnOk = new DevExpress.XtraEditors.SimpleButton();
            this.checkedListBoxControl1 = new DevExpress.XtraEditors.CheckedListBoxControl();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkedListBoxControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.btnCancel);
            this.panelControl1.Controls.Add(this.btnOk);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 233);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(566, 38);
            this.panelControl1.TabIndex = 1;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(481, 8);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            // 
            // btnOk
            // 
            this.btnOk.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(400, 8);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            // 
            // checkedListBoxControl1
            // 
            this.checkedListBoxControl1.CheckOnClick = true;
            this.checkedListBoxControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.checkedListBoxControl1.HorizontalScrollbar = true;
            this.checkedListBoxControl1.HotTrackItems = true;
            this.checkedListBoxControl1.HotTrackSelectMode = DevExpress.XtraEditors.HotTrackSelectMode.SelectItemOnClick;
            this.checkedListBoxControl1.Location = new System.Drawing.Point(0, 0);
            this.checkedListBoxControl1.Name = "checkedListBoxControl1";
            this.checkedListBoxControl1.Size = new System.Drawing.Size(566, 233);
            this.checkedListBoxControl1.TabIndex = 1;
            this.checkedListBoxControl1.SelectedValueChanged += new System.EventHandler(this.checkedListBoxControl1_SelectedValueChanged);
            // 
            // SelectSingleItemForm
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(566, 271);
            this.Controls.Add(this.checkedListBoxControl1);
            this.Controls.Add(this.panelControl1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectSingleItemForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Select Inverter";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkedListBoxControl1)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton btnOk;
        private DevExpress.XtraEditors.SimpleButton btnCancel;
        private DevExpress.XtraEditors.CheckedListBoxControl checkedListBoxControl1;



    }
}
