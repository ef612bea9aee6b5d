// Stand-in for DevExpress (no registry here serves it): XtraNavBar's NavBarControl, an accordion
// whose groups each hold a control container, drawn on a Windows Forms Control.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraNavBar.ViewInfo
{
    public class BaseViewInfoRegistrator { }
    public class Office1ViewInfoRegistrator : BaseViewInfoRegistrator { }
}

namespace DevExpress.XtraNavBar
{
    public enum NavBarGroupStyle { Default, ControlContainer }

    public class NavBarGroupEventArgs : EventArgs
    {
        public NavBarGroupEventArgs(NavBarGroup group) { Group = group; }
        public NavBarGroup Group { get; }
    }

    public delegate void NavBarGroupEventHandler(object sender, NavBarGroupEventArgs e);

    public class NavBarGroupControlContainer : Panel { }

    public class NavBarGroup : Component
    {
        public string Name { get; set; }
        public string Caption { get; set; }
        public NavBarGroupControlContainer ControlContainer { get; set; }
        /// <summary>
        /// Setting Expanded directly only stores the flag here, and layout and painting follow
        /// ActiveGroup alone; in DevExpress, setting Expanded expands or collapses the group.
        /// </summary>
        public bool Expanded { get; set; }
        /// <summary>
        /// Stored but never read here, because the active group's container gets all the space
        /// between the headers; DevExpress uses this height for the group's client area.
        /// </summary>
        public int GroupClientHeight { get; set; }
        public NavBarGroupStyle GroupStyle { get; set; }
    }

    public class NavGroupCollection : Collection<NavBarGroup>
    {
        private readonly NavBarControl _owner;
        internal NavGroupCollection(NavBarControl owner) { _owner = owner; }

        public void AddRange(NavBarGroup[] groups)
        {
            foreach (NavBarGroup group in groups) Add(group);
            _owner.PerformLayout();
        }
    }

    public class NavBarAppearances
    {
        public AppearanceObject Background { get; } = new AppearanceObject();
        public AppearanceObject Button { get; } = new AppearanceObject();
        public AppearanceObject ButtonDisabled { get; } = new AppearanceObject();
        public AppearanceObject ButtonHotTracked { get; } = new AppearanceObject();
        public AppearanceObject ButtonPressed { get; } = new AppearanceObject();
        public AppearanceObject GroupBackground { get; } = new AppearanceObject();
        public AppearanceObject GroupHeader { get; } = new AppearanceObject();
        public AppearanceObject GroupHeaderActive { get; } = new AppearanceObject();
        public AppearanceObject GroupHeaderHotTracked { get; } = new AppearanceObject();
        public AppearanceObject GroupHeaderPressed { get; } = new AppearanceObject();
        public AppearanceObject Hint { get; } = new AppearanceObject();
        public AppearanceObject Item { get; } = new AppearanceObject();
        public AppearanceObject ItemActive { get; } = new AppearanceObject();
        public AppearanceObject ItemDisabled { get; } = new AppearanceObject();
        public AppearanceObject ItemHotTracked { get; } = new AppearanceObject();
        public AppearanceObject ItemPressed { get; } = new AppearanceObject();
        public AppearanceObject LinkDropTarget { get; } = new AppearanceObject();
        public AppearanceObject NavigationPaneHeader { get; } = new AppearanceObject();
    }

    /// <summary>
    /// None of these options are read by the control in this stub; in DevExpress they shape the
    /// navigation pane view, including its expanded width, expand button and overflow panel.
    /// </summary>
    public class NavPaneOptions
    {
        public int ExpandedWidth { get; set; }
        public bool ShowExpandButton { get; set; } = true;
        public bool ShowOverflowPanel { get; set; } = true;
    }

    /// <summary>
    /// Group headers stacked as in an accordion: the active group's container fills the space
    /// between the headers above and below it. A click on another header makes that group active
    /// and raises GroupExpanded. GroupHeader and GroupHeaderActive fonts are used for the headers.
    /// </summary>
    public class NavBarControl : Control, ISupportInitialize
    {
        private const int HeaderHeight = 24;
        private NavBarGroup _active;

        public NavBarControl()
        {
            Groups = new NavGroupCollection(this);
            SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
        }

        public NavGroupCollection Groups { get; }
        public NavBarAppearances Appearance { get; } = new NavBarAppearances();
        public NavPaneOptions OptionsNavPane { get; } = new NavPaneOptions();
        /// <summary>
        /// Stored only, so the accordion is drawn the same whatever registrator is set, whereas in
        /// DevExpress the View chooses how the bar is painted.
        /// </summary>
        public ViewInfo.BaseViewInfoRegistrator View { get; set; }
        public event NavBarGroupEventHandler GroupExpanded;

        public NavBarGroup ActiveGroup
        {
            get => _active;
            set
            {
                _active = value;
                foreach (NavBarGroup group in Groups) group.Expanded = group == value;
                PerformLayout();
                Invalidate();
            }
        }

        private int ActiveIndex => _active == null ? -1 : Groups.IndexOf(_active);

        private Rectangle HeaderBounds(int index)
        {
            int active = ActiveIndex;
            int y = index <= active || active < 0 ? index * HeaderHeight : Height - (Groups.Count - index) * HeaderHeight;
            return new Rectangle(0, y, Width, HeaderHeight);
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            int active = ActiveIndex;
            foreach (NavBarGroup group in Groups)
            {
                NavBarGroupControlContainer container = group.ControlContainer;
                if (container == null) continue;
                container.Visible = group == _active;
                if (group != _active) continue;
                int top = (active + 1) * HeaderHeight;
                container.Bounds = new Rectangle(0, top, Width, Math.Max(0, Height - top - (Groups.Count - active - 1) * HeaderHeight));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            for (int i = 0; i < Groups.Count; i++)
            {
                NavBarGroup group = Groups[i];
                Rectangle r = HeaderBounds(i);
                ControlPaint.DrawButton(e.Graphics, r, group == _active ? ButtonState.Pushed : ButtonState.Normal);
                AppearanceObject look = group == _active ? Appearance.GroupHeaderActive : Appearance.GroupHeader;
                Font font = look.Options.UseFont ? look.Font : Font;
                TextRenderer.DrawText(e.Graphics, group.Caption, font,
                    Rectangle.Inflate(r, -6, 0), ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
            }
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            for (int i = 0; i < Groups.Count; i++)
            {
                if (!HeaderBounds(i).Contains(e.Location) || Groups[i] == _active) continue;
                ActiveGroup = Groups[i];
                GroupExpanded?.Invoke(this, new NavBarGroupEventArgs(Groups[i]));
                return;
            }
        }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { PerformLayout(); }
    }
}
