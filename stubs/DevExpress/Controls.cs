// Stand-in for DevExpress (no registry here serves it): PanelControl, GroupControl, LabelControl,
// SimpleButton and SplitContainerControl, built on the Windows Forms Panel, GroupBox, Label, Button
// and SplitContainer.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles _border;

        public PanelControl() { base.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle; }

        /// <summary>Default: a thin frame; NoBorder: none.</summary>
        public new BorderStyles BorderStyle
        {
            get => _border;
            set
            {
                _border = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    /// <summary>A panel with a caption (Text) above its contents.</summary>
    public class GroupControl : GroupBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class LabelControl : Label
    {
        private LabelAutoSizeMode _autoSizeMode;

        public LabelControl()
        {
            AutoSize = true;
            Appearance = new AppearanceObject(this);
        }

        public AppearanceObject Appearance { get; }
        public IStyleController StyleController { get; set; }
        public new BorderStyles BorderStyle { get; set; }

        /// <summary>Vertical: the width stays and the height follows the wrapped text.</summary>
        public LabelAutoSizeMode AutoSizeMode
        {
            get => _autoSizeMode;
            set
            {
                _autoSizeMode = value;
                AutoSize = value == LabelAutoSizeMode.Default || value == LabelAutoSizeMode.Horizontal;
                FitHeight();
            }
        }

        private void FitHeight()
        {
            if (_autoSizeMode != LabelAutoSizeMode.Vertical || Width <= 0) return;
            Size text = TextRenderer.MeasureText(Text, Font, new Size(Width - Padding.Horizontal, int.MaxValue), TextFormatFlags.WordBreak);
            int height = text.Height + Padding.Vertical;
            if (height != Height) Height = height;
        }

        protected override void OnTextChanged(EventArgs e) { base.OnTextChanged(e); FitHeight(); }
        protected override void OnFontChanged(EventArgs e) { base.OnFontChanged(e); FitHeight(); }
        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); FitHeight(); }
    }

    public class SimpleButton : Button
    {
        public SimpleButton() { Appearance = new AppearanceObject(this); }

        public AppearanceObject Appearance { get; }
        public IStyleController StyleController { get; set; }

        /// <summary>Inside a LayoutControl item the button is only as wide as its text needs.</summary>
        public bool AutoWidthInLayoutControl { get; set; }
    }

    /// <summary>Panel1 keeps its width when the control is resized.</summary>
    public class SplitContainerControl : SplitContainer, ISupportInitialize
    {
        private int _wanted = -1;

        public SplitContainerControl() { FixedPanel = FixedPanel.Panel1; }

        /// <summary>Width of Panel1; a width the current size cannot take yet is applied once it can.</summary>
        public int SplitterPosition
        {
            get => _wanted >= 0 ? _wanted : SplitterDistance;
            set { _wanted = value; ApplyPosition(); }
        }

        private void ApplyPosition()
        {
            if (_wanted < Panel1MinSize || _wanted > Width - SplitterWidth - Panel2MinSize) return;
            SplitterDistance = _wanted;
            _wanted = -1;
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            ApplyPosition();
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
