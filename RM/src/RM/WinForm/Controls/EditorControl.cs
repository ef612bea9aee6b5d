/*
 * Hosts the solar target view with a vertical zoom slider and a system size label, beside a
 * dockable equipment detail panel whose layout is kept in two XML files in the application data
 * directory. On load it first writes the current layout as the default file and then applies the
 * custom file if one exists. If the custom file cannot be applied, it is deleted and the default
 * file is applied instead. Dock manager events are passed on through two events, one carrying the
 * panel's visibility and one its dock side. Callers fill the panel with ClearEquipmentDetail and
 * AddEquipmentDetail.
 */
using DevExpress.XtraBars.Docking;
using DevExpress.XtraEditors;
using BrinoTra.Types;
using System;
using System.IO;
using System.Windows.Forms;

namespace RM.WinForm.Controls
{
  public class EditorControl : XtraUserControl
  {
    /// <summary>
    /// Both layout paths stay null until OnLoad runs; until then the layout methods do nothing,
    /// since File.Exists(null) is false and Path.GetDirectoryName(null) returns null.
    /// </summary>
    private string _defaultLayoutFile;
    private string _customLayoutFile;

    private System.ComponentModel.IContainer components;
    private DevExpress.XtraEditors.PanelControl panelControl1;
    private DevExpress.XtraEditors.PanelControl panelControl3;
    private DevExpress.XtraEditors.LabelControl lblSystemSize;
    private DevExpress.XtraBars.Docking.DockManager dockManager1;
    private DevExpress.XtraBars.Docking.DockPanel dpEquipment;
    private DevExpress.XtraBars.Docking.ControlContainer dpEquipment_Container;
    private DevExpress.XtraEditors.PanelControl panEquipmentDetail;
    private SolarTargetControl solarTargetControl1;
    private DevExpress.XtraEditors.ZoomTrackBarControl zoomTrackBarControl1;

    /// <summary>
    /// Raised when the dock manager registers or closes a panel, when it loads, and when visibility
    /// changes.
    /// </summary>
    public event WindowEventHandler EquipmentDetailEvent;

    /// <summary>
    /// Raised once after load and again each time a docking drag ends, with the panel's new dock
    /// side.
    /// </summary>
    public event DockingEventHandler EquipmentDetailDockingEvent;

    public EditorControl()
    {
      InitializeComponent();
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      string directory = GeneralHelpers.GetApplicationDataDirectory();

      _defaultLayoutFile = Path.Combine(directory, "LayoutEditorDefault.xml");
      _customLayoutFile = Path.Combine(directory, "LayoutEditorCustom.xml");

      // The default must be saved before the custom layout is restored, so that the default file
      // holds the layout as built here and not the user's arrangement; it is rewritten on every
      // load.
      SaveDefaultLayout();
      RestoreCustomLayout();

      EquipmentDetailDockingEvent?.Invoke(this.dpEquipment.Dock);
    }

    private void SaveDefaultLayout()
    {
      string directory = Path.GetDirectoryName(_defaultLayoutFile);

      if ((directory != null) &&
          (Directory.Exists(directory)))
      {
        try
        {
          this.dockManager1.SaveLayoutToXml(_defaultLayoutFile);
        }
        catch (Exception ex)
        {
          Logger.LogException("EditorControl::SaveDefaultLayout", ex);
        }
      }
    }

    private void RestoreDefaultLayout()
    {
      if (File.Exists(_defaultLayoutFile))
      {
        try
        {
          this.dockManager1.RestoreLayoutFromXml(_defaultLayoutFile);
        }
        catch (Exception ex)
        {
          Logger.LogException("EditorControl:RestoreDefaultLayout", ex);
        }
      }
    }

    private void RestoreCustomLayout()
    {
      if (File.Exists(_customLayoutFile))
      {
        try
        {
          this.dockManager1.RestoreLayoutFromXml(_customLayoutFile);
        }
        catch (Exception ex)
        {
          // The unreadable custom file is removed so the next load does not fail on it again.
          File.Delete(_customLayoutFile);
          this.RestoreDefaultLayout();

          Logger.LogException("EditorControl:RestoreCustomLayout", ex);
        }
      }
    }

    /// <summary>
    /// Only writes when the target directory already exists; otherwise nothing is saved and no
    /// error is logged.
    /// </summary>
    public void SaveCustomLayout()
    {
      string directory = Path.GetDirectoryName(_customLayoutFile);

      if ((directory != null) &&
          (Directory.Exists(directory)))
      {
        try
        {
          this.dockManager1.SaveLayoutToXml(_customLayoutFile);
        }
        catch (Exception ex)
        {
          Logger.LogException("EditorControl::SaveCustomLayout", ex);
        }
      }
    }

    /// <summary>
    /// Only removes the file and leaves the layout on screen unchanged.
    /// </summary>
    public void ClearCustomLayout()
    {
      if (File.Exists(_customLayoutFile))
      {
        try
        {
          File.Delete(_customLayoutFile);
        }
        catch (Exception ex)
        {
          Logger.LogException("EditorControl::ClearCustomLayout", ex);
        }
      }
    }

    public SolarTargetControl SolarTargetControl
    {
      get { return solarTargetControl1; }
    }

    public string SystemSize
    {
      set { lblSystemSize.Text = value; }
    }

    public void ClearEquipmentDetail()
    {
      this.panEquipmentDetail.Controls.Clear();
    }

    public void AddEquipmentDetail(Control control)
    {
      this.panEquipmentDetail.Controls.Add(control);

      // The panel only grows: a panel already wider than 350 keeps its width.
      if (this.dpEquipment.Width < 350)
      {
        this.dpEquipment.Width = 350;
      }
    }

    public void EquipmentDetailVisibleState(bool visible)
    {
      if (visible)
      {
        this.dpEquipment.Visibility = DevExpress.XtraBars.Docking.DockVisibility.Visible;
        this.dpEquipment.Show();
      }
      else
      {
        this.dpEquipment.HideImmediately();
      }
    }

    /// <summary>
    /// The custom file is deleted first, so the restored default stays in effect on later loads
    /// until SaveCustomLayout runs again.
    /// </summary>
    public void RestoreDefaultEquipmentDetailLayout()
    {
      ClearCustomLayout();
      RestoreDefaultLayout();
    }

    private void dockManager1_RegisterOrClose(object sender, DockPanelEventArgs e)
    {
      // Shared by the RegisterDockPanel and ClosedPanel events; it reports the Visible flag of the
      // panel the event carries.
      EquipmentDetailEvent?.Invoke(WindowInfoType.EquipmentDetail, e.Panel.Visible);
    }

    private void dockManager1_Load(object sender, EventArgs e)
    {
      DoVisibilityEvent();
    }

    private void DoVisibilityEvent()
    {
      if (this.EquipmentDetailEvent != null)
      {
        // Only DockVisibility.Visible counts as shown, so an auto-hidden or hidden panel is
        // reported as false.
        bool visible = this.dpEquipment.Visibility == DevExpress.XtraBars.Docking.DockVisibility.Visible;
        EquipmentDetailEvent(WindowInfoType.EquipmentDetail, visible);
      }
    }

    private void dockManager1_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
    {
      DoVisibilityEvent();
    }

    private void dockManager1_EndDocking(object sender, EndDockingEventArgs e)
    {
      EquipmentDetailDockingEvent?.Invoke(e.Panel.Dock);
    }

    private void zoomTrackBarControl1_EditValueChanged(object sender, EventArgs e)
    {
      // The slider runs from 100 to 1000, so ZoomFactor gets a value in that range, starting at
      // 100.
      this.solarTargetControl1.ZoomFactor = (decimal)zoomTrackBarControl1.Value;
    }

    public void ResetZoom()
    {
      zoomTrackBarControl1.Value = 0;
      // ZoomFactor is assigned after the slider, so it ends at 0 whatever value the slider's
      // change handler passed on.
      solarTargetControl1.ZoomFactor = 0;
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Fills the control with the target view and a right-hand slider above a bottom label strip,
    /// docks the 275-pixel equipment panel on the right, and wires the dock manager events.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
      this.solarTargetControl1 = new SolarTargetControl();
      this.zoomTrackBarControl1 = new DevExpress.XtraEditors.ZoomTrackBarControl();
      this.panelControl3 = new DevExpress.XtraEditors.PanelControl();
      this.lblSystemSize = new DevExpress.XtraEditors.LabelControl();
      this.dockManager1 = new DevExpress.XtraBars.Docking.DockManager(this.components);
      this.dpEquipment = new DevExpress.XtraBars.Docking.DockPanel();
      this.dpEquipment_Container = new DevExpress.XtraBars.Docking.ControlContainer();
      this.panEquipmentDetail = new DevExpress.XtraEditors.PanelControl();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
      this.panelControl1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBarControl1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBarControl1.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).BeginInit();
      this.panelControl3.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).BeginInit();
      this.dpEquipment.SuspendLayout();
      this.dpEquipment_Container.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.panEquipmentDetail)).BeginInit();
      this.SuspendLayout();
      // 
      // panelControl1
      // 
      this.panelControl1.Controls.Add(this.solarTargetControl1);
      this.panelControl1.Controls.Add(this.zoomTrackBarControl1);
      this.panelControl1.Controls.Add(this.panelControl3);
      this.panelControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelControl1.Location = new System.Drawing.Point(0, 0);
      this.panelControl1.Name = "panelControl1";
      this.panelControl1.Size = new System.Drawing.Size(556, 591);
      this.panelControl1.TabIndex = 4;
      // 
      // solarTargetControl1
      // 
      this.solarTargetControl1.AutoScrollMinSize = new System.Drawing.Size(120, 120);
      this.solarTargetControl1.Cursor = System.Windows.Forms.Cursors.Default;
      this.solarTargetControl1.CursorProperty = System.Windows.Forms.Cursors.Default;
      this.solarTargetControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.solarTargetControl1.Location = new System.Drawing.Point(2, 2);
      this.solarTargetControl1.Name = "solarTargetControl1";
      this.solarTargetControl1.Size = new System.Drawing.Size(529, 541);
      this.solarTargetControl1.SolarTarget = null;
      this.solarTargetControl1.TabIndex = 3;
      // 
      // zoomTrackBarControl1
      // 
      this.zoomTrackBarControl1.Dock = System.Windows.Forms.DockStyle.Right;
      this.zoomTrackBarControl1.EditValue = 100;
      this.zoomTrackBarControl1.Location = new System.Drawing.Point(531, 2);
      this.zoomTrackBarControl1.Name = "zoomTrackBarControl1";
      this.zoomTrackBarControl1.Properties.LargeChange = 100;
      this.zoomTrackBarControl1.Properties.Maximum = 1000;
      this.zoomTrackBarControl1.Properties.Minimum = 100;
      this.zoomTrackBarControl1.Properties.Orientation = System.Windows.Forms.Orientation.Vertical;
      this.zoomTrackBarControl1.Properties.ScrollThumbStyle = DevExpress.XtraEditors.Repository.ScrollThumbStyle.Bar;
      this.zoomTrackBarControl1.Size = new System.Drawing.Size(23, 541);
      this.zoomTrackBarControl1.TabIndex = 4;
      this.zoomTrackBarControl1.Value = 100;
      this.zoomTrackBarControl1.EditValueChanged += new System.EventHandler(this.zoomTrackBarControl1_EditValueChanged);
      // 
      // panelControl3
      // 
      this.panelControl3.Controls.Add(this.lblSystemSize);
      this.panelControl3.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelControl3.Location = new System.Drawing.Point(2, 543);
      this.panelControl3.Name = "panelControl3";
      this.panelControl3.Size = new System.Drawing.Size(552, 46);
      this.panelControl3.TabIndex = 2;
      // 
      // lblSystemSize
      // 
      this.lblSystemSize.Location = new System.Drawing.Point(18, 16);
      this.lblSystemSize.Name = "lblSystemSize";
      this.lblSystemSize.Size = new System.Drawing.Size(8, 13);
      this.lblSystemSize.TabIndex = 0;
      this.lblSystemSize.Text = "--";
      // 
      // dockManager1
      // 
      this.dockManager1.Form = this;
      this.dockManager1.RootPanels.AddRange(new DevExpress.XtraBars.Docking.DockPanel[] {
            this.dpEquipment});
      this.dockManager1.TopZIndexControls.AddRange(new string[] {
            "DevExpress.XtraBars.BarDockControl",
            "DevExpress.XtraBars.StandaloneBarDockControl",
            "System.Windows.Forms.StatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonStatusBar",
            "DevExpress.XtraBars.Ribbon.RibbonControl"});
      this.dockManager1.Load += new System.EventHandler(this.dockManager1_Load);
      this.dockManager1.RegisterDockPanel += new DevExpress.XtraBars.Docking.DockPanelEventHandler(this.dockManager1_RegisterOrClose);
      this.dockManager1.ClosedPanel += new DevExpress.XtraBars.Docking.DockPanelEventHandler(this.dockManager1_RegisterOrClose);
      this.dockManager1.VisibilityChanged += new DevExpress.XtraBars.Docking.VisibilityChangedEventHandler(this.dockManager1_VisibilityChanged);
      this.dockManager1.EndDocking += new DevExpress.XtraBars.Docking.EndDockingEventHandler(this.dockManager1_EndDocking);
      // 
      // dpEquipment
      // 
      this.dpEquipment.Controls.Add(this.dpEquipment_Container);
      this.dpEquipment.Dock = DevExpress.XtraBars.Docking.DockingStyle.Right;
      this.dpEquipment.ID = new System.Guid("31d6fb15-8585-4554-9b0f-c007c7b8ea47");
      this.dpEquipment.Location = new System.Drawing.Point(556, 0);
      this.dpEquipment.Name = "dpEquipment";
      this.dpEquipment.OriginalSize = new System.Drawing.Size(275, 200);
      this.dpEquipment.Size = new System.Drawing.Size(275, 591);
      this.dpEquipment.Text = "Equipment Detail";
      // 
      // dpEquipment_Container
      // 
      this.dpEquipment_Container.Controls.Add(this.panEquipmentDetail);
      this.dpEquipment_Container.Location = new System.Drawing.Point(4, 23);
      this.dpEquipment_Container.Name = "dpEquipment_Container";
      this.dpEquipment_Container.Size = new System.Drawing.Size(267, 564);
      this.dpEquipment_Container.TabIndex = 0;
      // 
      // panEquipmentDetail
      // 
      this.panEquipmentDetail.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panEquipmentDetail.Location = new System.Drawing.Point(0, 0);
      this.panEquipmentDetail.MinimumSize = new System.Drawing.Size(300, 0);
      this.panEquipmentDetail.Name = "panEquipmentDetail";
      this.panEquipmentDetail.Size = new System.Drawing.Size(300, 564);
      this.panEquipmentDetail.TabIndex = 2;
      // 
      // EditorControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this.panelControl1);
      this.Controls.Add(this.dpEquipment);
      this.Name = "EditorControl";
      this.Size = new System.Drawing.Size(831, 591);
      ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
      this.panelControl1.ResumeLayout(false);
      this.panelControl1.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBarControl1.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.zoomTrackBarControl1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.panelControl3)).EndInit();
      this.panelControl3.ResumeLayout(false);
      this.panelControl3.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.dockManager1)).EndInit();
      this.dpEquipment.ResumeLayout(false);
      this.dpEquipment_Container.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.panEquipmentDetail)).EndInit();
      this.ResumeLayout(false);

    }

    public delegate void WindowEventHandler(WindowInfoType windowInfoType, bool visible);

    public delegate void DockingEventHandler(DockingStyle dockingStyle);
  }
}
