// Stand-in for DevExpress (no registry here serves it): shared enums, appearance, editor buttons,
// formats, base forms, XtraMessageBox, DXErrorProvider, look-and-feel and skins, built on Windows Forms.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean { Default, True, False }

    public enum FormatType { None, Numeric }

    public enum Locations { Default, Top }

    /// <summary>Display or edit format of an editor: a .NET format string for numbers.</summary>
    public class FormatInfo
    {
        public string FormatString { get; set; } = "";
        public FormatType FormatType { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseFont { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseBackColor { get; set; }
    }

    /// <summary>Font and colours of a control; setting one applies it to the owning control.</summary>
    public class AppearanceObject
    {
        private readonly Control _owner;
        private Font _font;
        private Color _foreColor, _backColor;

        public AppearanceObject(Control owner = null) { _owner = owner; }

        public AppearanceOptions Options { get; } = new AppearanceOptions();

        public Font Font
        {
            get => _font ?? _owner?.Font;
            set { _font = value; Options.UseFont = true; if (_owner != null && value != null) _owner.Font = value; }
        }

        public Color ForeColor
        {
            get => _foreColor;
            set { _foreColor = value; Options.UseForeColor = true; if (_owner != null) _owner.ForeColor = value; }
        }

        public Color BackColor
        {
            get => _backColor;
            set { _backColor = value; Options.UseBackColor = true; if (_owner != null) _owner.BackColor = value; }
        }
    }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>The application-wide skin name; the stand-in draws every skin as standard Windows Forms.</summary>
    public class UserLookAndFeel
    {
        public static UserLookAndFeel Default { get; } = new UserLookAndFeel();
        public string SkinName { get; set; } = "Sharp";
    }
}

namespace DevExpress.Skins
{
    public class SkinContainer
    {
        public SkinContainer(string skinName) { SkinName = skinName; }
        public string SkinName { get; }
    }

    public class SkinManager
    {
        public static SkinManager Default { get; } = new SkinManager();
        /// <summary>
        /// Only two skins are listed here, whereas the DevExpress SkinManager registers many more.
        /// </summary>
        public IList<SkinContainer> Skins { get; } = new[] { new SkinContainer("Sharp"), new SkinContainer("Classic") };
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder }
    public enum ButtonPredefines { Combo }
    public enum CheckStyles { Standard, Radio }
    public enum TextEditStyles { Standard, DisableTextEditor, HideTextEditor }

    /// <summary>An editor button; the stand-in's editors draw their own drop-down and spin buttons.</summary>
    public class EditorButton
    {
        public EditorButton() { }
        public EditorButton(ButtonPredefines kind) { Kind = kind; }
        public ButtonPredefines Kind { get; set; }
    }

    public class EditorButtonCollection : List<EditorButton>
    {
        public void AddRange(EditorButton[] buttons) { base.AddRange(buttons); }
    }
}

namespace DevExpress.XtraEditors
{
    using DevExpress.XtraEditors.Controls;

    public enum LabelAutoSizeMode { Default, None, Horizontal, Vertical }
    public enum HotTrackSelectMode { SelectItemOnHotTrack, SelectItemOnClick }

    /// <summary>What supplies editors with a common style; LayoutControl is one.</summary>
    public interface IStyleController { }

    /// <summary>
    /// A plain Form with no skinned title bar or border, unlike the DevExpress XtraForm, which
    /// paints them with the current skin.
    /// </summary>
    public class XtraForm : Form { }

    public class XtraUserControl : UserControl { }

    public class XtraScrollableControl : ScrollableControl { }

    public static class XtraMessageBox
    {
        /// <summary>
        /// Every overload shows the standard Windows Forms MessageBox, not the skinned dialog
        /// DevExpress draws.
        /// </summary>
        public static DialogResult Show(string text) => MessageBox.Show(text);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(text, caption, buttons, icon);

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon,
            MessageBoxDefaultButton defaultButton) => MessageBox.Show(text, caption, buttons, icon, defaultButton);
    }

    namespace Repository
    {
        public enum ScrollThumbStyle { Default, Bar }

        /// <summary>Base of each editor's Properties object.</summary>
        public class RepositoryItem : ISupportInitialize
        {
            public EditorButtonCollection Buttons { get; } = new EditorButtonCollection();
            public void BeginInit() { }
            public void EndInit() { }
        }
    }

    namespace DXErrorProvider
    {
        public class DXErrorProvider : ErrorProvider, ISupportInitialize
        {
            public DXErrorProvider() { }
            public DXErrorProvider(IContainer container) : base(container) { }
            public void ClearErrors() => Clear();
            void ISupportInitialize.BeginInit() { }
            void ISupportInitialize.EndInit() { }
        }
    }
}
