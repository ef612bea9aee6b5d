/*
 * Keeps a list of panel locations and a change type for the solar target's undo and redo.
 * SaveAffectedPanels stores the given locations. GetAffectedPanelsClone hands them back as an
 * array. Each location goes through Clone both when it is saved and when it is read.
 */
using System.Collections.Generic;
using BrinoTra.Controls;
using BrinoTra.Plugin.Types;

namespace BradaVik.SolarTarget
{
    /// <summary>
    /// Class controls state for undo/redo of panel changes
    /// </summary>
    public class UndoPanelState
    {
        private List<PanelLocation> _affectedPanels;

        #region Properties
        public TargetChangeType TargetChangeType
        {
            get;
            set;
        }
        #endregion

        #region Panel Change Methods
        public void SaveAffectedPanels(IEnumerable<PanelLocation> panelLocations)
        {
            // A null input is stored as null, which stays separate from an empty list.
            if (panelLocations == null)
            {
                _affectedPanels = null;
            }
            else
            {
                _affectedPanels = new List<PanelLocation>();
                foreach (PanelLocation location in panelLocations)
                {
                    _affectedPanels.Add((PanelLocation)location.Clone());
                }
            }
        }

        public PanelLocation[] GetAffectedPanelsClone()
        {
            // When null was saved, the result is null rather than an empty array.
            if (_affectedPanels == null)
                return null;

            List<PanelLocation> clones = new List<PanelLocation>();
            foreach (PanelLocation location in _affectedPanels)
            {
                clones.Add((PanelLocation)location.Clone());
            }
            return clones.ToArray();
        }
        #endregion
    }
}
