// Stand-in for DevExpress (no registry here serves it): XtraTab's tab control and pages on the
// Windows Forms TabControl, and XtraBars' dock manager with dock panels on docked Panels.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Xml;

namespace DevExpress.XtraTab
{
    public class XtraTabPage : TabPage { }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private XtraTabPage _pending;

        /// <summary>A page chosen before it is added becomes selected when it is added.</summary>
        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set
            {
                _pending = value != null && !TabPages.Contains(value) ? value : null;
                if (_pending == null) SelectedTab = value;
            }
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control == _pending) SelectedTabPage = _pending;
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { if (_pending != null && TabPages.Contains(_pending)) SelectedTabPage = _pending; }
    }
}

namespace DevExpress.XtraBars.Docking
{
    /// <summary>
    /// DevExpress's DockingStyle also has Float; panels in this stub cannot float.
    /// </summary>
    public enum DockingStyle { Top, Bottom, Left, Right, Fill }

    /// <summary>
    /// DevExpress's DockVisibility also has AutoHide; this stub has no auto-hidden panels.
    /// </summary>
    public enum DockVisibility { Visible, Hidden }

    public class DockPanelEventArgs : EventArgs
    {
        public DockPanelEventArgs(DockPanel panel) { Panel = panel; }
        public DockPanel Panel { get; }
    }

    public class EndDockingEventArgs : DockPanelEventArgs
    {
        public EndDockingEventArgs(DockPanel panel) : base(panel) { }
    }

    public class VisibilityChangedEventArgs : DockPanelEventArgs
    {
        public VisibilityChangedEventArgs(DockPanel panel) : base(panel) { Visibility = panel.Visibility; }
        public DockVisibility Visibility { get; }
    }

    public delegate void DockPanelEventHandler(object sender, DockPanelEventArgs e);
    public delegate void EndDockingEventHandler(object sender, EndDockingEventArgs e);
    public delegate void VisibilityChangedEventHandler(object sender, VisibilityChangedEventArgs e);

    /// <summary>The client area of a dock panel.</summary>
    public class ControlContainer : Panel
    {
        public ControlContainer() { Dock = DockStyle.Fill; }
    }

    /// <summary>
    /// A panel docked to a side of the manager's form, with a caption bar: a click on the caption
    /// offers the sides to dock to, the × closes the panel, and its inner edge can be dragged to
    /// resize it.
    /// </summary>
    public class DockPanel : Panel
    {
        private const int CaptionHeight = 20, Grip = 5;
        private DockingStyle _dock = DockingStyle.Left;
        private bool _shown = true;
        private Point _dragStart;
        private Size _dragSize;
        private bool _dragging;
        private ContextMenuStrip _menu;

        public DockPanel()
        {
            DoubleBuffered = true;
            Dock = DockingStyle.Left;
        }

        public Guid ID { get; set; }
        public Size OriginalSize { get; set; }
        public DockManager DockManager { get; internal set; }

        public new DockingStyle Dock
        {
            get => _dock;
            set
            {
                _dock = value;
                base.Dock = value == DockingStyle.Top ? DockStyle.Top : value == DockingStyle.Bottom ? DockStyle.Bottom
                    : value == DockingStyle.Right ? DockStyle.Right : value == DockingStyle.Fill ? DockStyle.Fill : DockStyle.Left;
                Padding = new System.Windows.Forms.Padding(value == DockingStyle.Right ? Grip : 0,
                    CaptionHeight + (value == DockingStyle.Bottom ? Grip : 0), value == DockingStyle.Left ? Grip : 0,
                    value == DockingStyle.Top ? Grip : 0);
                Invalidate();
            }
        }

        public DockVisibility Visibility
        {
            get => _shown ? DockVisibility.Visible : DockVisibility.Hidden;
            set
            {
                bool shown = value == DockVisibility.Visible;
                Visible = shown;
                if (shown == _shown) return;
                _shown = shown;
                DockManager?.OnVisibilityChanged(this);
            }
        }

        public new void Show() => Visibility = DockVisibility.Visible;
        public void HideImmediately() => Visibility = DockVisibility.Hidden;

        private Rectangle CaptionBounds => new Rectangle(Padding.Left, Padding.Top - CaptionHeight, Width - Padding.Horizontal, CaptionHeight);
        private Rectangle CloseBounds => new Rectangle(CaptionBounds.Right - CaptionHeight, CaptionBounds.Top, CaptionHeight, CaptionHeight);

        private bool OnGrip(Point p) =>
            _dock == DockingStyle.Right ? p.X < Grip : _dock == DockingStyle.Left ? p.X >= Width - Grip
            : _dock == DockingStyle.Bottom ? p.Y < Grip : _dock == DockingStyle.Top && p.Y >= Height - Grip;

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle caption = CaptionBounds;
            e.Graphics.FillRectangle(SystemBrushes.ActiveCaption, caption);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(caption.X + 4, caption.Y, caption.Width - CaptionHeight - 4, caption.Height),
                SystemColors.ActiveCaptionText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            TextRenderer.DrawText(e.Graphics, "×", Font, CloseBounds, SystemColors.ActiveCaptionText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left) return;
            if (OnGrip(e.Location))
            {
                _dragging = true;
                _dragStart = Cursor.Position;
                _dragSize = Size;
            }
            else if (CloseBounds.Contains(e.Location))
            {
                // The panel hides at once with no ClosingPanel event that could cancel it, unlike
                // DevExpress, which raises ClosingPanel before closing a panel.
                HideImmediately();
                DockManager?.OnClosedPanel(this);
            }
            else if (CaptionBounds.Contains(e.Location))
            {
                // Docking is chosen from this menu instead of by dragging the caption as in
                // DevExpress, and only the four sides are offered, not Fill.
                if (_menu == null)
                {
                    _menu = new ContextMenuStrip();
                    foreach (DockingStyle side in new[] { DockingStyle.Left, DockingStyle.Top, DockingStyle.Right, DockingStyle.Bottom })
                    {
                        ToolStripItem entry = _menu.Items.Add("Dock " + side);
                        entry.Tag = side;
                        entry.Click += (s, a) =>
                        {
                            Dock = side;
                            DockManager?.OnEndDocking(this);
                        };
                    }
                }
                foreach (ToolStripItem entry in _menu.Items) entry.Enabled = (DockingStyle)entry.Tag != _dock;
                _menu.Show(this, e.Location);
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (_dragging)
            {
                Point now = Cursor.Position;
                int dx = now.X - _dragStart.X, dy = now.Y - _dragStart.Y;
                if (_dock == DockingStyle.Right) Width = Math.Max(CaptionHeight, _dragSize.Width - dx);
                else if (_dock == DockingStyle.Left) Width = Math.Max(CaptionHeight, _dragSize.Width + dx);
                else if (_dock == DockingStyle.Bottom) Height = Math.Max(2 * CaptionHeight, _dragSize.Height - dy);
                else if (_dock == DockingStyle.Top) Height = Math.Max(2 * CaptionHeight, _dragSize.Height + dy);
            }
            else
            {
                Cursor = !OnGrip(e.Location) ? Cursors.Default
                    : _dock == DockingStyle.Left || _dock == DockingStyle.Right ? Cursors.SizeWE : Cursors.SizeNS;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            _dragging = false;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) _menu?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class DockPanelCollection : List<DockPanel>
    {
        private readonly DockManager _manager;
        internal DockPanelCollection(DockManager manager) { _manager = manager; }

        public void AddRange(DockPanel[] panels)
        {
            foreach (DockPanel panel in panels)
            {
                panel.DockManager = _manager;
                Add(panel);
                _manager.OnRegisterDockPanel(panel);
            }
        }
    }

    /// <summary>
    /// Keeps the root dock panels of its Form; their side, size and visibility are saved to and
    /// restored from XML files.
    /// </summary>
    public class DockManager : Component, ISupportInitialize
    {
        private ContainerControl _form;

        public DockManager() { RootPanels = new DockPanelCollection(this); }
        public DockManager(IContainer container) : this() { container?.Add(this); }

        public DockPanelCollection RootPanels { get; }

        /// <summary>Type names of controls that stay above the panels; the panels dock like any control.</summary>
        public StringCollection TopZIndexControls { get; } = new StringCollection();

        /// <summary>The container the panels dock in; Load is raised once its handle exists.</summary>
        public ContainerControl Form
        {
            get => _form;
            set
            {
                if (_form != null) _form.HandleCreated -= FormHandleCreated;
                _form = value;
                if (_form != null) _form.HandleCreated += FormHandleCreated;
            }
        }

        public event EventHandler Load;
        public event DockPanelEventHandler RegisterDockPanel;
        public event DockPanelEventHandler ClosedPanel;
        public event EndDockingEventHandler EndDocking;
        public event VisibilityChangedEventHandler VisibilityChanged;

        private void FormHandleCreated(object sender, EventArgs e)
        {
            _form.HandleCreated -= FormHandleCreated;
            Load?.Invoke(this, EventArgs.Empty);
        }

        internal void OnRegisterDockPanel(DockPanel panel) => RegisterDockPanel?.Invoke(this, new DockPanelEventArgs(panel));
        internal void OnClosedPanel(DockPanel panel) => ClosedPanel?.Invoke(this, new DockPanelEventArgs(panel));
        internal void OnEndDocking(DockPanel panel) => EndDocking?.Invoke(this, new EndDockingEventArgs(panel));
        internal void OnVisibilityChanged(DockPanel panel) => VisibilityChanged?.Invoke(this, new VisibilityChangedEventArgs(panel));

        /// <summary>Writes &lt;DockLayout&gt; with one &lt;Panel ID Dock Visibility Width Height/&gt; per root panel.</summary>
        public void SaveLayoutToXml(string path)
        {
            // The XML written here is this stub's own layout, not the DevExpress layout format, so
            // files saved by DevExpress's DockManager do not restore here, and files saved here do
            // not restore there.
            var doc = new XmlDocument();
            XmlElement root = doc.CreateElement("DockLayout");
            doc.AppendChild(root);
            foreach (DockPanel panel in RootPanels)
            {
                XmlElement element = doc.CreateElement("Panel");
                element.SetAttribute("ID", panel.ID.ToString());
                element.SetAttribute("Dock", panel.Dock.ToString());
                element.SetAttribute("Visibility", panel.Visibility.ToString());
                element.SetAttribute("Width", panel.Width.ToString(CultureInfo.InvariantCulture));
                element.SetAttribute("Height", panel.Height.ToString(CultureInfo.InvariantCulture));
                root.AppendChild(element);
            }
            doc.Save(path);
        }

        /// <summary>Applies a file written by SaveLayoutToXml; throws on a file it cannot read.</summary>
        public void RestoreLayoutFromXml(string path)
        {
            var doc = new XmlDocument();
            doc.Load(path);
            if (doc.DocumentElement.Name != "DockLayout") throw new XmlException("Not a dock layout: " + path);
            foreach (XmlElement element in doc.DocumentElement.GetElementsByTagName("Panel"))
            {
                var id = new Guid(element.GetAttribute("ID"));
                DockPanel panel = RootPanels.Find(p => p.ID == id);
                if (panel == null) continue;
                panel.Dock = (DockingStyle)Enum.Parse(typeof(DockingStyle), element.GetAttribute("Dock"));
                panel.Size = new Size(XmlConvert.ToInt32(element.GetAttribute("Width")), XmlConvert.ToInt32(element.GetAttribute("Height")));
                panel.Visibility = (DockVisibility)Enum.Parse(typeof(DockVisibility), element.GetAttribute("Visibility"));
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }
    }
}
