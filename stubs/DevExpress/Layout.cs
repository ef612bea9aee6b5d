// Stand-in for DevExpress (no registry here serves it): XtraLayout's LayoutControl with its groups
// and items, built on a Windows Forms Panel that places each item's control at the item's place.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraLayout.Utils;

namespace DevExpress.XtraLayout.Utils
{
    public struct Padding
    {
        public Padding(int left, int top, int right, int bottom)
        {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public int Left { get; }
        public int Top { get; }
        public int Right { get; }
        public int Bottom { get; }
    }
}

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType { Default, Custom }

    /// <summary>
    /// An item of a layout: Location and Size are in its group's client area, as the designer
    /// wrote them for the group's designed size.
    /// </summary>
    public abstract class BaseLayoutItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public string Text { get; set; }
        public string CustomizationFormText { get; set; }
        public Point Location { get; set; }
        public Size Size { get; set; }
        public bool TextVisible { get; set; } = true;
        public Size TextSize { get; set; }
        public LayoutControlGroup Parent { get; internal set; }

        /// <summary>Where the last layout put the item, in LayoutControl coordinates.</summary>
        internal Rectangle Bounds { get; set; }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        internal Rectangle TextBounds { get; set; }

        public Control Control { get; set; }
        public int TextToControlDistance { get; set; } = 3;
        public Locations TextLocation { get; set; }
        public Size MinSize { get; set; }
        public Size MaxSize { get; set; }

        /// <summary>Custom: MinSize and MaxSize (where not 0) bound the item's size.</summary>
        public SizeConstraintsType SizeConstraintsType { get; set; }
    }

    public class EmptySpaceItem : BaseLayoutItem
    {
        public bool AllowHotTrack { get; set; }
    }

    public class LayoutGroupItemCollection : Collection<BaseLayoutItem>
    {
        private readonly LayoutControlGroup _group;
        internal LayoutGroupItemCollection(LayoutControlGroup group) { _group = group; }

        public void AddRange(BaseLayoutItem[] items)
        {
            foreach (BaseLayoutItem item in items) Add(item);
        }

        protected override void InsertItem(int index, BaseLayoutItem item)
        {
            item.Parent = _group;
            base.InsertItem(index, item);
        }
    }

    /// <summary>A group: a frame with its Text as caption (when GroupBordersVisible) around its items.</summary>
    public class LayoutControlGroup : BaseLayoutItem
    {
        public LayoutControlGroup() { Items = new LayoutGroupItemCollection(this); }

        public LayoutGroupItemCollection Items { get; }
        public Utils.Padding Padding { get; set; }
        public bool GroupBordersVisible { get; set; } = true;
        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    /// <summary>
    /// Places the controls of its items. When the control is larger or smaller than the root
    /// group's designed size, items that reach the right (bottom) edge of their group take up the
    /// difference in width (height).
    /// </summary>
    public class LayoutControl : Panel, IStyleController, ISupportInitialize
    {
        /// <summary>
        /// Borders, the caption height and the item padding are fixed pixel counts here. In
        /// DevExpress, these sizes come from the current skin.
        /// </summary>
        private const int Border = 3, Caption = 23, ItemPadding = 2;
        private LayoutControlGroup _root;

        public LayoutControl() { DoubleBuffered = true; }

        public LayoutControlGroup Root { get => _root; set { _root = value; PerformLayout(); } }
        /// <summary>
        /// AllowCustomizationMenu and OptionsCustomizationForm are only stored, so no customization
        /// menu or form ever appears. DevExpress offers a right-click customization menu when
        /// AllowCustomizationMenu is true.
        /// </summary>
        public bool AllowCustomizationMenu { get; set; } = true;
        public OptionsCustomizationForm OptionsCustomizationForm { get; } = new OptionsCustomizationForm();

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { PerformLayout(); }

        /// <summary>
        /// Reads a layout written as &lt;Layout&gt;&lt;Item Name="…" Location="x,y" Size="w,h"
        /// [TextVisible="false"]/&gt;…&lt;/Layout&gt;: each named item of the tree gets the place and
        /// size given (in its group's client area, for the root's designed size). Items not named
        /// keep theirs.
        /// </summary>
        public void RestoreLayoutFromStream(Stream stream)
        {
            // Only this stub's Item format is read. A file written by DevExpress's
            // SaveLayoutToStream uses its serializer's property elements, so it matches no Item
            // element and leaves every item where it was.
            var doc = new XmlDocument();
            doc.Load(stream);
            var items = new Dictionary<string, BaseLayoutItem>();
            if (_root != null) Collect(_root, items);
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("Item"))
            {
                if (!items.TryGetValue(element.GetAttribute("Name"), out BaseLayoutItem item)) continue;
                if (element.HasAttribute("Location")) item.Location = ToPoint(element.GetAttribute("Location"));
                if (element.HasAttribute("Size")) item.Size = (Size)ToPoint(element.GetAttribute("Size"));
                if (element.HasAttribute("TextVisible")) item.TextVisible = XmlConvert.ToBoolean(element.GetAttribute("TextVisible"));
            }
            PerformLayout();
            Invalidate();
        }

        private static Point ToPoint(string text)
        {
            string[] parts = text.Split(',');
            return new Point(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
        }

        private static void Collect(BaseLayoutItem item, Dictionary<string, BaseLayoutItem> items)
        {
            if (!string.IsNullOrEmpty(item.Name)) items[item.Name] = item;
            if (item is LayoutControlGroup group)
                foreach (BaseLayoutItem child in group.Items) Collect(child, items);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            if (_root == null) return;
            Arrange(_root, new Rectangle(AutoScrollPosition, ClientSize));
            Invalidate();
        }

        private static Rectangle ClientArea(LayoutControlGroup group, Rectangle r)
        {
            if (group.GroupBordersVisible)
            {
                int top = group.TextVisible ? Caption : Border;
                r = new Rectangle(r.X + Border, r.Y + top, r.Width - 2 * Border, r.Height - top - Border);
            }
            return new Rectangle(r.X + group.Padding.Left, r.Y + group.Padding.Top,
                r.Width - group.Padding.Left - group.Padding.Right, r.Height - group.Padding.Top - group.Padding.Bottom);
        }

        private void Arrange(LayoutControlGroup group, Rectangle bounds)
        {
            group.Bounds = bounds;
            Rectangle inner = ClientArea(group, bounds);
            Rectangle designed = ClientArea(group, new Rectangle(Point.Empty, group.Size));
            int dx = inner.Width - designed.Width, dy = inner.Height - designed.Height;
            foreach (BaseLayoutItem item in group.Items)
            {
                var r = new Rectangle(inner.X + item.Location.X, inner.Y + item.Location.Y, item.Size.Width, item.Size.Height);
                if (item.Location.X + item.Size.Width >= designed.Width) r.Width += dx;
                if (item.Location.Y + item.Size.Height >= designed.Height) r.Height += dy;
                if (item is LayoutControlItem constrained && constrained.SizeConstraintsType == SizeConstraintsType.Custom)
                {
                    if (constrained.MaxSize.Width > 0) r.Width = Math.Min(r.Width, constrained.MaxSize.Width);
                    if (constrained.MaxSize.Height > 0) r.Height = Math.Min(r.Height, constrained.MaxSize.Height);
                    r.Width = Math.Max(r.Width, constrained.MinSize.Width);
                    r.Height = Math.Max(r.Height, constrained.MinSize.Height);
                }
                r.Width = Math.Max(0, r.Width);
                r.Height = Math.Max(0, r.Height);
                if (item is LayoutControlGroup child) Arrange(child, r);
                else if (item is LayoutControlItem controlItem) Place(controlItem, r);
                else item.Bounds = r;
            }
        }

        private void Place(LayoutControlItem item, Rectangle r)
        {
            item.Bounds = r;
            Rectangle c = Rectangle.Inflate(r, -ItemPadding, -ItemPadding);
            item.TextBounds = Rectangle.Empty;
            if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
            {
                Size text = item.TextSize.IsEmpty ? TextRenderer.MeasureText(item.Text, Font) : item.TextSize;
                // Only Top puts the text above the control here; every other TextLocation puts it
                // to the left. DevExpress places the text on whichever side TextLocation names.
                if (item.TextLocation == Locations.Top)
                {
                    item.TextBounds = new Rectangle(c.X, c.Y, c.Width, text.Height);
                    int used = text.Height + item.TextToControlDistance;
                    c = new Rectangle(c.X, c.Y + used, c.Width, Math.Max(0, c.Height - used));
                }
                else
                {
                    item.TextBounds = new Rectangle(c.X, c.Y, text.Width, c.Height);
                    int used = text.Width + item.TextToControlDistance;
                    c = new Rectangle(c.X + used, c.Y, Math.Max(0, c.Width - used), c.Height);
                }
            }
            if (item.Control == null) return;
            if (item.Control is SimpleButton button && button.AutoWidthInLayoutControl)
                c.Width = Math.Min(c.Width, button.PreferredSize.Width);
            item.Control.Bounds = c;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (_root != null) Paint(e.Graphics, _root);
        }

        private void Paint(Graphics g, BaseLayoutItem item)
        {
            if (item is LayoutControlGroup group)
            {
                if (group.GroupBordersVisible)
                {
                    Rectangle r = group.Bounds;
                    g.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
                    if (group.TextVisible)
                    {
                        var caption = new Rectangle(r.X + 1, r.Y + 1, r.Width - 2, Caption - 4);
                        g.FillRectangle(SystemBrushes.ControlLight, caption);
                        TextRenderer.DrawText(g, group.Text, Font, Rectangle.Inflate(caption, -4, 0),
                            ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
                    }
                }
                foreach (BaseLayoutItem child in group.Items) Paint(g, child);
            }
            else if (item is LayoutControlItem controlItem && !controlItem.TextBounds.IsEmpty)
            {
                TextRenderer.DrawText(g, controlItem.Text, Font, controlItem.TextBounds, ForeColor,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }
    }
}
