/*
 * Shows inverters and their strings as a two-level tree and reports the focused inverter and
 * string to subscribers through FocusEvent. UpdateInverterList rebuilds every node from the given
 * array while focus-change handling is switched off. It then raises FocusEvent once, for the first
 * string it found. Later focus changes go through RefreshFocus, which reads the object stored in
 * the focused node and looks it up again by Guid in the stored array. Both paths raise the event
 * only when the nav-bar delegate reports the Inverter tab. Until UpdateInverterList has supplied
 * that delegate, RefreshFocus does nothing.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using BrinoTra.Plugin.Types;
using BrinoTra.Types.Resources;
using RM.Presentation;
using BrinoTra.Controls.Properties;

namespace RM.WinForm.Controls
{
    public partial class InverterTreeControl : DevExpress.XtraEditors.XtraUserControl
    {
        public delegate void InverterFocusEventHandler(InverterCharacteristics inverter, InverterString inverterString);

        public event InverterFocusEventHandler FocusEvent;

        public delegate NavBarControl NavBarSettingDelegate();
        /// <summary>
        /// Last array passed to UpdateInverterList; every Guid lookup searches it, so it must match
        /// the nodes on screen.
        /// </summary>
        private InverterCharacteristics[] _inverters;
        /// <summary>
        /// Called each time focus is reported to learn the active nav-bar tab; FocusEvent is raised
        /// only for NavBarControl.Inverter.
        /// </summary>
        private NavBarSettingDelegate _navBarSettingDelegate;
        /// <summary>
        /// True while nodes are rebuilt, so the FocusedNodeChanged events fired by Clear and
        /// AppendNode do not raise FocusEvent partway through loading.
        /// </summary>
        private bool _ignoreFocusEvent;

        public InverterTreeControl()
        {
            InitializeComponent();
            // Image index 0 is the inverter icon and index 1 the string icon; the AppendNode calls
            // below choose icons by these indexes.
            ImageList imageList = new ImageList();
            imageList.Images.Add(BrinoTra.Controls.Properties.Resources.inverter);
            imageList.Images.Add(BrinoTra.Controls.Properties.Resources.inverterString);
            treeList1.SelectImageList = imageList;
        }

        public void UpdateInverterList(InverterCharacteristics[] inverters, NavBarSettingDelegate navBarSettingDelegate)
        {
            _navBarSettingDelegate = navBarSettingDelegate;
            _inverters = inverters;
            // Set before the rebuild and cleared in the finally block, so an exception during
            // loading cannot leave focus handling switched off.
            _ignoreFocusEvent = true;
            Guid inverterToBeSelectedGuid = Guid.Empty;
            Guid inverterStringToBeSelectedGuid = Guid.Empty;
            // Only the first string of the first inverter that has strings is kept; e.g. inverters
            // A (no strings) and B (s1, s2) select B and s1.
            bool flagSetInverterAndString = false;
            try
            {
                treeList1.BeginUpdate();

                // Create the columns
                if (treeList1.Columns.Count == 0)
                {
                    treeList1.Columns.Add();
                    treeList1.Columns[0].Caption = TextMessages.Inverter;
                    treeList1.Columns[0].VisibleIndex = 0;
                }

                // Reset inverters
                treeList1.BeginUnboundLoad();
                treeList1.Nodes.Clear();
                foreach (var inverter in _inverters)
                {
                    // Parent id -1 makes a root node. The node's single cell holds the inverter
                    // object itself, which GetSelectedInverterAndString reads back.
                    TreeListNode newNode = treeList1.AppendNode(new object[] { inverter }, -1, 0, 0, 0);
                    foreach (var inverterString in inverter.InverterStrings)
                    {
                        if (!flagSetInverterAndString)
                        {
                            inverterToBeSelectedGuid = inverter.Guid;
                            inverterStringToBeSelectedGuid = inverterString.Guid;
                            flagSetInverterAndString = true;
                        }
                        // Added as a child of the inverter node, using the string icon at index 1.
                        treeList1.AppendNode(new object[] { inverterString }, newNode.Id, 1, 1, 1);
                    }
                    newNode.Expanded = true;
                }
                treeList1.EndUnboundLoad();
                treeList1.EndUpdate();
            }
            finally
            {
                // Runs even if loading threw. If no inverter has strings, both Guids stay empty
                // and the event is raised with two nulls.
                if (FocusEvent != null && _navBarSettingDelegate != null)
                {
                    NavBarControl tab = _navBarSettingDelegate();
                    if (tab == NavBarControl.Inverter)
                    {
                        InverterCharacteristics inverter = null;
                        InverterString inverterString = null;
                        if (inverterToBeSelectedGuid != Guid.Empty)
                        {
                            inverter = GetInverter(inverterToBeSelectedGuid);
                            inverterString = GetInverterString(inverter, inverterStringToBeSelectedGuid);
                        }
                        FocusEvent(inverter, inverterString);
                    }
                }
                _ignoreFocusEvent = false;
            }
        }

        /// <summary>
        /// Returns null when no stored inverter has the given Guid.
        /// </summary>
        private InverterCharacteristics GetInverter(Guid selectedInverter)
        {
            return _inverters.FirstOrDefault(inverter => selectedInverter.Equals(inverter.Guid));
        }

        /// <summary>
        /// With an inverter, only its own strings are searched. With null, the strings of every
        /// stored inverter are searched, so a string can still be found when its parent Guid
        /// matches no inverter.
        /// </summary>
        private InverterString GetInverterString(InverterCharacteristics inverter, Guid selectedString)
        {
            if (inverter != null)
            {
                foreach (var ins in inverter.InverterStrings)
                {
                    if (ins.Guid.Equals(selectedString))
                    {
                        return ins;
                    }
                }
            }
            else
            {
                foreach (var i in _inverters)
                {
                    foreach (var ins in i.InverterStrings)
                    {
                        if (ins.Guid.Equals(selectedString))
                        {
                            return ins;
                        }
                    }
                }
            }
            return null;
        }

        private void treeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (_ignoreFocusEvent)
            {
                return;
            }
            RefreshFocus();
        }

        /// <summary>
        /// Both outputs stay Guid.Empty when nothing is focused or the cell holds neither type. An
        /// inverter node leaves the string Guid empty.
        /// </summary>
        private void GetSelectedInverterAndString(out Guid inverterGuid, out Guid inverterStringGuid)
        {
            TreeListNode node = treeList1.FocusedNode;
            inverterGuid = Guid.Empty;
            inverterStringGuid = Guid.Empty;
            if (node != null)
            {
                InverterCharacteristics inverter = node[0] as InverterCharacteristics;
                InverterString inverterString = node[0] as InverterString;
                if (inverter != null)
                {
                    inverterGuid = inverter.Guid;
                }
                else if (inverterString != null)
                {
                    // The parent is taken from the string's own InverterGuid, not from the tree's
                    // parent node.
                    inverterGuid = inverterString.InverterGuid;
                    inverterStringGuid = inverterString.Guid;
                }
            }
        }

        /// <summary>
        /// Raises FocusEvent for the focused node only when the delegate is set and returns
        /// Inverter, there is a subscriber, and the focused node holds a recognised object.
        /// </summary>
        public void RefreshFocus()
        {
            if (_navBarSettingDelegate != null)
            {
                NavBarControl tab = _navBarSettingDelegate();
                if (tab == NavBarControl.Inverter && FocusEvent != null)
                {
                    GetSelectedInverterAndString(out Guid inverterGuid, out Guid inverterStringGuid);
                    if (inverterGuid != Guid.Empty || inverterStringGuid != Guid.Empty)
                    {
                        InverterCharacteristics inverter = GetInverter(inverterGuid);
                        // For an inverter node the string Guid is empty, so only a string whose
                        // Guid is empty would match; otherwise the string argument is null.
                        InverterString inverterString = GetInverterString(inverter, inverterStringGuid);
                        FocusEvent(inverter, inverterString);
                    }
                }
            }
        }
    }
}
