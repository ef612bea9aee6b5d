// Stand-in for DevExpress (no registry here serves it): the XtraEditors editors and their Properties
// objects, each built on the nearest Windows Forms control.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextEdit _owner;
        private string _prompt;
        internal RepositoryItemTextEdit(TextEdit owner) { _owner = owner; }

        public int MaxLength { get => _owner.MaxLength; set => _owner.MaxLength = value; }

        /// <summary>
        /// Grey text shown while the editor is empty and not focused. The text of the stand-in is
        /// never null, so the prompt shows for empty text whatever NullValuePromptShowForEmptyValue says.
        /// </summary>
        public string NullValuePrompt { get => _prompt; set { _prompt = value; _owner.UpdatePrompt(); } }

        public bool NullValuePromptShowForEmptyValue { get; set; }
    }

    public class MaskProperties
    {
        /// <summary>A numeric mask such as "n3": at most that many decimals are kept.</summary>
        public string EditMask { get; set; } = "";
    }

    public class RepositoryItemSpinEdit : RepositoryItem
    {
        private readonly SpinEdit _owner;
        private decimal _min, _max;
        private bool _isFloat = true;
        internal RepositoryItemSpinEdit(SpinEdit owner) { _owner = owner; }

        /// <summary>MinValue and MaxValue both 0 (the default) mean no limits.</summary>
        public decimal MinValue { get => _min; set { _min = value; _owner.ApplyBounds(); } }
        public decimal MaxValue { get => _max; set { _max = value; _owner.ApplyBounds(); } }
        public decimal Increment { get => _owner.Increment; set => _owner.Increment = value; }
        public bool IsFloatValue { get => _isFloat; set { _isFloat = value; _owner.Normalize(); } }
        public MaskProperties Mask { get; } = new MaskProperties();
        public FormatInfo DisplayFormat { get; } = new FormatInfo();
        public FormatInfo EditFormat { get; } = new FormatInfo();
    }

    public class RepositoryItemComboBox : RepositoryItem
    {
        private readonly ComboBoxEdit _owner;
        internal RepositoryItemComboBox(ComboBoxEdit owner) { _owner = owner; Items = new ComboBoxItemCollection(owner); }

        public ComboBoxItemCollection Items { get; }

        /// <summary>DisableTextEditor and HideTextEditor leave only picking from the list.</summary>
        public TextEditStyles TextEditStyle { get; set; }

        public int DropDownRows { get => _owner.MaxDropDownItems; set => _owner.MaxDropDownItems = value; }
        public void BeginUpdate() => _owner.BeginUpdate();
        public void EndUpdate() => _owner.EndUpdate();
    }

    public class RepositoryItemCheckEdit : RepositoryItem
    {
        private readonly CheckEdit _owner;
        private CheckStyles _style;
        private int _group = -1;
        internal RepositoryItemCheckEdit(CheckEdit owner) { _owner = owner; }

        public string Caption { get => _owner.Text; set => _owner.Text = value; }
        public bool AutoWidth { get => _owner.AutoSize; set => _owner.AutoSize = value; }

        /// <summary>Radio: drawn as a radio button that a click only sets.</summary>
        public CheckStyles CheckStyle
        {
            get => _style;
            set { _style = value; _owner.AutoCheck = value != CheckStyles.Radio; _owner.Invalidate(); }
        }

        /// <summary>Radio check edits with the same parent and index (0 or more) are exclusive.</summary>
        public int RadioGroupIndex { get => _group; set { _group = value; _owner.UncheckGroup(); } }
    }

    public class RepositoryItemDateEdit : RepositoryItem
    {
        public RepositoryItem VistaTimeProperties { get; } = new RepositoryItem();
    }

    public class RepositoryItemZoomTrackBar : RepositoryItem
    {
        private readonly ZoomTrackBarControl _owner;
        internal RepositoryItemZoomTrackBar(ZoomTrackBarControl owner) { _owner = owner; }

        public int Minimum { get => _owner.Minimum; set => _owner.Minimum = value; }
        public int Maximum { get => _owner.Maximum; set => _owner.Maximum = value; }
        public int LargeChange { get => _owner.LargeChange; set => _owner.LargeChange = value; }
        public Orientation Orientation { get => _owner.Orientation; set => _owner.Orientation = value; }
        /// <summary>
        /// ScrollThumbStyle is only stored, so the thumb keeps the TrackBar look. In DevExpress
        /// this property sets the shape of the zoom track bar's thumb.
        /// </summary>
        public ScrollThumbStyle ScrollThumbStyle { get; set; }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    /// <summary>The items of a ComboBoxEdit (its Properties.Items).</summary>
    public class ComboBoxItemCollection : IEnumerable
    {
        private readonly ComboBox _owner;
        internal ComboBoxItemCollection(ComboBox owner) { _owner = owner; }

        public int Count => _owner.Items.Count;
        public object this[int index] { get => _owner.Items[index]; set => _owner.Items[index] = value; }
        public int Add(object item) => _owner.Items.Add(item);
        public void AddRange(object[] items) => _owner.Items.AddRange(items);
        public void Clear() => _owner.Items.Clear();
        public int IndexOf(object item) => _owner.Items.IndexOf(item);
        public void BeginUpdate() => _owner.BeginUpdate();
        public void EndUpdate() => _owner.EndUpdate();
        public IEnumerator GetEnumerator() => _owner.Items.GetEnumerator();
    }

    /// <summary>An item of a CheckedListBoxControl; its CheckState is the box's check for it.</summary>
    public class CheckedListBoxItem
    {
        private CheckState _state;
        internal CheckedListBox Owner;

        public string Description { get; set; }

        public CheckState CheckState
        {
            get { int i = Index; return i < 0 ? _state : Owner.GetItemCheckState(i); }
            set { _state = value; int i = Index; if (i >= 0) Owner.SetItemCheckState(i, value); }
        }

        private int Index => Owner == null ? -1 : Owner.Items.IndexOf(this);
        public override string ToString() => Description ?? "";
    }

    public class CheckedListBoxItemCollection : IEnumerable
    {
        private readonly CheckedListBox _owner;
        internal CheckedListBoxItemCollection(CheckedListBox owner) { _owner = owner; }

        public int Count => _owner.Items.Count;
        public CheckedListBoxItem this[int index] => (CheckedListBoxItem)_owner.Items[index];

        public int Add(CheckedListBoxItem item)
        {
            CheckState state = item.CheckState;
            item.Owner = _owner;
            int index = _owner.Items.Add(item);
            item.CheckState = state;
            return index;
        }

        public IEnumerator GetEnumerator() => _owner.Items.GetEnumerator();
    }
}

namespace DevExpress.XtraEditors
{
    public class TextEdit : TextBox
    {
        private Label _prompt;

        public TextEdit() { Properties = new RepositoryItemTextEdit(this); }

        public RepositoryItemTextEdit Properties { get; }
        /// <summary>
        /// StyleController is only stored, here and on the other editors of this file: the
        /// controller's appearance is never applied. In DevExpress, an editor takes its look from
        /// the style controller it is given.
        /// </summary>
        public IStyleController StyleController { get; set; }
        /// <summary>
        /// EditValue here is always the text, a string, and setting null stores an empty string. In
        /// DevExpress, a TextEdit's EditValue can hold null or any other object.
        /// </summary>
        public object EditValue { get => Text; set => Text = value?.ToString() ?? ""; }
        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
            UpdatePrompt();
        }

        protected override void OnEnter(EventArgs e) { base.OnEnter(e); UpdatePrompt(); }
        protected override void OnLeave(EventArgs e) { base.OnLeave(e); UpdatePrompt(); }

        internal void UpdatePrompt()
        {
            if (Properties == null) return;
            bool show = !string.IsNullOrEmpty(Properties.NullValuePrompt) && TextLength == 0 && !ContainsFocus;
            if (_prompt == null)
            {
                if (!show) return;
                _prompt = new Label { Dock = DockStyle.Fill, ForeColor = SystemColors.GrayText, BackColor = SystemColors.Window, Cursor = Cursors.IBeam };
                _prompt.Click += (s, e) => Focus();
                Controls.Add(_prompt);
            }
            _prompt.Text = Properties.NullValuePrompt;
            _prompt.Visible = show;
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit()
        {
            Multiline = true;
            AcceptsReturn = true;
            ScrollBars = ScrollBars.Vertical;
        }
    }

    public class SpinEdit : NumericUpDown, ISupportInitialize
    {
        /// <summary>
        /// Both limits at 0 mean a range of minus to plus this value here, so larger values are
        /// clamped. In DevExpress, a SpinEdit with MinValue and MaxValue both 0 has no limit at
        /// all.
        /// </summary>
        private const decimal Unbounded = 1e15m;

        public SpinEdit()
        {
            Properties = new RepositoryItemSpinEdit(this);
            ApplyBounds();
        }

        public RepositoryItemSpinEdit Properties { get; }
        public IStyleController StyleController { get; set; }

        /// <summary>The value as a decimal; values outside the limits are clamped.</summary>
        public object EditValue
        {
            get => Value;
            set => Value = Math.Max(Minimum, Math.Min(Maximum, Convert.ToDecimal(value ?? 0m, CultureInfo.InvariantCulture)));
        }

        public event EventHandler EditValueChanged;

        internal void ApplyBounds()
        {
            if (Properties.MinValue == 0 && Properties.MaxValue == 0)
            {
                Minimum = -Unbounded;
                Maximum = Unbounded;
            }
            else
            {
                Minimum = -Unbounded;
                Maximum = Properties.MaxValue;
                Minimum = Properties.MinValue;
            }
        }

        private int AllowedDecimals()
        {
            if (!Properties.IsFloatValue) return 0;
            // Only a mask of n or N followed by digits sets the number of decimals here. Any other
            // mask, such as f2, which DevExpress numeric masks also accept, leaves the value
            // unrounded, and no mask restricts typing.
            Match m = Regex.Match(Properties.Mask.EditMask ?? "", @"^[nN](\d+)$");
            return m.Success ? int.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture) : -1;
        }

        /// <summary>Rounds the value to what IsFloatValue and the mask allow.</summary>
        internal bool Normalize()
        {
            if (Properties == null) return false;
            int decimals = AllowedDecimals();
            if (decimals < 0) return false;
            decimal rounded = Math.Max(Minimum, Math.Min(Maximum, Math.Round(Value, decimals)));
            if (rounded == Value) return false;
            Value = rounded;
            return true;
        }

        protected override void OnValueChanged(EventArgs e)
        {
            if (Normalize()) return;
            base.OnValueChanged(e);
            EditValueChanged?.Invoke(this, e);
        }

        /// <summary>Shows the value in the edit format while focused and the display format otherwise.</summary>
        protected override void UpdateEditText()
        {
            if (Properties == null)
            {
                base.UpdateEditText();
                return;
            }
            string format = ContainsFocus ? Properties.EditFormat.FormatString : Properties.DisplayFormat.FormatString;
            if (string.IsNullOrEmpty(format)) format = Properties.DisplayFormat.FormatString;
            if (string.IsNullOrEmpty(format)) format = Properties.Mask.EditMask;
            ChangingText = true;
            try { Text = Value.ToString(string.IsNullOrEmpty(format) ? "G" : format, CultureInfo.CurrentCulture); }
            catch (FormatException) { Text = Value.ToString(CultureInfo.CurrentCulture); }
        }

        protected override void OnEnter(EventArgs e) { base.OnEnter(e); UpdateEditText(); }
        protected override void OnLeave(EventArgs e) { base.OnLeave(e); UpdateEditText(); }
        protected override void OnCreateControl() { base.OnCreateControl(); UpdateEditText(); }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class ComboBoxEdit : ComboBox
    {
        public ComboBoxEdit()
        {
            Properties = new RepositoryItemComboBox(this);
            DropDownStyle = ComboBoxStyle.DropDown;
        }

        public RepositoryItemComboBox Properties { get; }
        public IStyleController StyleController { get; set; }

        /// <summary>The selected item; a value that is no item is shown as text with no selection.</summary>
        public object EditValue
        {
            get => SelectedIndex >= 0 ? SelectedItem : Text;
            set
            {
                int index = value == null ? -1 : Items.IndexOf(value);
                SelectedIndex = index;
                if (index < 0) Text = value?.ToString() ?? "";
            }
        }

        /// <summary>The highlighted part of the text, or all of it when nothing is highlighted (as after a pick).</summary>
        public new string SelectedText => SelectionLength > 0 ? base.SelectedText : Text;

        public event EventHandler Popup;

        private bool TextEditable => Properties.TextEditStyle == TextEditStyles.Standard;

        protected override void OnDropDown(EventArgs e)
        {
            base.OnDropDown(e);
            Popup?.Invoke(this, e);
        }

        /// <summary>Without a text editor, typed characters and deletions do not reach the text.</summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            const int WM_KEYDOWN = 0x100, WM_CHAR = 0x102;
            Keys key = (Keys)(int)m.WParam & Keys.KeyCode;
            if (!TextEditable && (m.Msg == WM_CHAR || (m.Msg == WM_KEYDOWN && (key == Keys.Delete || key == Keys.Back)))) return true;
            return base.ProcessKeyPreview(ref m);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (!TextEditable) e.Handled = true;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!TextEditable && !DroppedDown) DroppedDown = true;
        }
    }

    public class CheckEdit : CheckBox
    {
        public CheckEdit() { Properties = new RepositoryItemCheckEdit(this); }

        public RepositoryItemCheckEdit Properties { get; }
        public IStyleController StyleController { get; set; }

        private bool InGroup => Properties.CheckStyle == CheckStyles.Radio && Properties.RadioGroupIndex >= 0;

        protected override void OnClick(EventArgs e)
        {
            if (Properties.CheckStyle == CheckStyles.Radio) Checked = true;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            UncheckGroup();
            base.OnCheckedChanged(e);
        }

        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            UncheckGroup();
        }

        /// <summary>Checking a grouped radio unchecks the others of its group.</summary>
        internal void UncheckGroup()
        {
            if (!Checked || !InGroup || Parent == null) return;
            foreach (Control c in Parent.Controls)
            {
                if (c != this && c is CheckEdit other && other.InGroup && other.Properties.RadioGroupIndex == Properties.RadioGroupIndex)
                    other.Checked = false;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            if (Properties.CheckStyle != CheckStyles.Radio)
            {
                base.OnPaint(e);
                return;
            }
            e.Graphics.Clear(BackColor);
            var box = new Rectangle(1, (Height - 13) / 2, 13, 13);
            ControlPaint.DrawRadioButton(e.Graphics, box, Checked ? ButtonState.Checked : ButtonState.Normal);
            var text = new Rectangle(18, 0, Math.Max(0, Width - 18), Height);
            TextRenderer.DrawText(e.Graphics, Text, Font, text, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            if (Focused && ShowFocusCues) ControlPaint.DrawFocusRectangle(e.Graphics, text);
        }
    }

    public class DateEdit : DateTimePicker
    {
        public DateEdit() { Format = DateTimePickerFormat.Short; }

        public RepositoryItemDateEdit Properties { get; } = new RepositoryItemDateEdit();

        public DateTime DateTime
        {
            get => Value;
            set => Value = value < MinDate ? MinDate : value > MaxDate ? MaxDate : value;
        }

        /// <summary>A DateTime sets the date; null leaves the shown date as it is.</summary>
        public object EditValue
        {
            get => Value;
            // EditValue is never null here. In DevExpress, setting a DateEdit's EditValue to null
            // clears the editor.
            set { if (value is DateTime date) DateTime = date; }
        }
    }

    /// <summary>A button showing the colour; a click picks another in a colour dialog.</summary>
    public class ColorEdit : Button
    {
        private Color _color = Color.Black;

        public RepositoryItem Properties { get; } = new RepositoryItem();

        public Color Color { get => _color; set { _color = value; Invalidate(); } }

        /// <summary>
        /// A click opens the Windows Forms colour dialog, and Click fires only after the dialog
        /// closes. DevExpress's ColorEdit instead drops down its own colour picker.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            using (var dialog = new ColorDialog { Color = _color })
            {
                if (dialog.ShowDialog(FindForm()) == DialogResult.OK) Color = dialog.Color;
            }
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var swatch = Rectangle.Inflate(ClientRectangle, -5, -5);
            using (var brush = new SolidBrush(_color)) e.Graphics.FillRectangle(brush, swatch);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, swatch);
        }
    }

    public class ZoomTrackBarControl : TrackBar, ISupportInitialize
    {
        public ZoomTrackBarControl()
        {
            Properties = new RepositoryItemZoomTrackBar(this);
            TickStyle = TickStyle.None;
            ValueChanged += (s, e) => EditValueChanged?.Invoke(this, e);
        }

        public RepositoryItemZoomTrackBar Properties { get; }

        /// <summary>Values outside Minimum..Maximum are clamped.</summary>
        public new int Value { get => base.Value; set => base.Value = Math.Max(Minimum, Math.Min(Maximum, value)); }

        public object EditValue { get => Value; set => Value = Convert.ToInt32(value, CultureInfo.InvariantCulture); }
        public event EventHandler EditValueChanged;

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }

    public class CheckedListBoxControl : CheckedListBox, ISupportInitialize
    {
        public CheckedListBoxControl() { Items = new CheckedListBoxItemCollection(this); }

        public new CheckedListBoxItemCollection Items { get; }
        /// <summary>
        /// HotTrackItems and HotTrackSelectMode are only stored, so no item is highlighted under
        /// the mouse. DevExpress highlights the hovered item when HotTrackItems is true.
        /// </summary>
        public bool HotTrackItems { get; set; }

        /// <summary>SelectItemOnClick, the Windows Forms behaviour: a click selects the item.</summary>
        public HotTrackSelectMode HotTrackSelectMode { get; set; }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
