using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic.CompilerServices;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;

namespace BradaVik.SolarTarget{
	public class InverterDrawState : DrawState{
		private InverterDrawState(){}

		public InverterDrawState(ISolarTargetControl control, ISolarTarget solarTarget)
		{
			Control = control;
			SolarTarget = solarTarget;
		}

		#region Properties

		public bool AddModule { get; set; }

		//Module id of the last selected module
		public Guid LastSelectedModule { get; set; }

		//Last module offset
		public PointF LastSelectedModuleOffset { get; set; }

		#endregion
		public override void HandleMouseDown(PointF currentMousePoint, MouseEventArgs e){
		}

		public override void HandleMouseUp(PointF imagePoint, MouseEventArgs e){
		}

		public override void HandleMouseDoubleClick(PointF currentMousePoint, MouseEventArgs e){
		}

		public override void HandleMouseMove(PointF currentMousePoint, MouseEventArgs e){
		}

		public override void HandleKeyMove(int xChange, int yChange){
		}

		private void CancelActiveAddModule(){
			if (AddModule){
				// A null panel list with Cancel signals that the pending module is dropped;
				// clearing AddModule after raising makes a second cancel do nothing.
				SolarTarget.DoEventPanelChanged(TargetChangeType.Cancel, null);
				AddModule = false;
				Control.CursorProperty = Cursors.Default;
			}
		}

		public override void CancelActiveAdd(){
			CancelActiveAddModule();
		}

		public override void DeselectAll(){
			LastSelectedModule = Guid.Empty;
			LastSelectedModuleOffset = PointF.Empty;

			//Deselect any selected modules
			if (SolarTarget.SaveData != null && SolarTarget.SaveData.PanelLocations.Count > 0){
				List<PanelLocation> deselectedList = new List<PanelLocation>();
				foreach (PanelLocation panel in SolarTarget.SaveData.PanelLocations){
					if (!panel.Selected)
						continue;
					panel.Selected = false;
					deselectedList.Add(panel);
				}
				// An event is raised only if at least one panel changed, carrying clones of the
				// now unselected panels as SelectionChanged so listeners redraw them.
				if (deselectedList.Count > 0){
					PanelLocation[] deselected = new PanelLocation[deselectedList.Count];
					for (int i = 0; i < deselectedList.Count; i++){
						deselected[i] = (PanelLocation) deselectedList[i].Clone();
					}
					SolarTarget.DoEventPanelChanged(TargetChangeType.SelectionChanged, deselected);
				}
			}
		}
	}
}
