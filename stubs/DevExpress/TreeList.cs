// Stand-in for DevExpress (no registry here serves it): XtraTreeList's TreeList on the Windows
// Forms TreeView, showing each node's first value as its text.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Nodes;

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNode : TreeNode
    {
        private readonly object[] _data;

        internal TreeListNode(int id, object[] data)
        {
            Id = id;
            _data = data ?? new object[0];
            Text = _data.Length > 0 ? _data[0]?.ToString() : "";
        }

        public int Id { get; }

        /// <summary>The node's value in a column.</summary>
        public object this[int column] => column < _data.Length ? _data[column] : null;

        public bool Expanded
        {
            get => IsExpanded;
            set { if (value) Expand(); else Collapse(); }
        }
    }
}

namespace DevExpress.XtraTreeList
{
    public enum ShowButtonModeEnum { Default, ShowOnlyInEditor }

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode oldNode, TreeListNode node) { OldNode = oldNode; Node = node; }
        public TreeListNode OldNode { get; }
        public TreeListNode Node { get; }
    }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class TreeListColumn
    {
        public string Caption { get; set; }
        public int VisibleIndex { get; set; } = -1;
    }

    public class TreeListColumnCollection : List<TreeListColumn>
    {
        public TreeListColumn Add()
        {
            var column = new TreeListColumn();
            Add(column);
            return column;
        }
    }

    public class TreeListNodes
    {
        private readonly TreeList _owner;
        internal TreeListNodes(TreeList owner) { _owner = owner; }

        public int Count => _owner.RootNodes.Count;
        public TreeListNode this[int index] => (TreeListNode)_owner.RootNodes[index];
        public void Clear() => _owner.ClearNodes();
    }

    public class TreeListOptionsBehavior
    {
        public bool AllowExpandOnDblClick { get; set; } = true;
        public bool Editable { get; set; } = true;
        public bool ImmediateEditor { get; set; } = true;
        public bool MoveOnEdit { get; set; } = true;
        public bool ResizeNodes { get; set; } = true;
    }

    public class TreeListOptionsLayout { public bool AddNewColumns { get; set; } = true; }

    public class TreeListOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
    }

    public class TreeListOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public bool EnableAppearanceFocusedRow { get; set; } = true;
    }

    public class TreeListOptionsView
    {
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ShowButtons { get; set; } = true;
        public bool ShowColumns { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
    }

    /// <summary>
    /// Nodes are appended unbound, by parent Id (-1 for a root); the first node appended to an
    /// empty list takes the focus. Of the options only OptionsView.ShowButtons has an effect (the
    /// expand buttons); the tree shows one column of text, without headers, and is not editable.
    /// </summary>
    public class TreeList : TreeView, ISupportInitialize
    {
        private readonly Dictionary<int, TreeListNode> _byId = new Dictionary<int, TreeListNode>();
        private TreeListNode _focused;
        private int _nextId;

        public TreeList()
        {
            Nodes = new TreeListNodes(this);
            HideSelection = false;
        }

        public new TreeListNodes Nodes { get; }
        internal TreeNodeCollection RootNodes => base.Nodes;
        public TreeListColumnCollection Columns { get; } = new TreeListColumnCollection();
        public TreeListOptionsBehavior OptionsBehavior { get; } = new TreeListOptionsBehavior();
        public TreeListOptionsLayout OptionsLayout { get; } = new TreeListOptionsLayout();
        public TreeListOptionsMenu OptionsMenu { get; } = new TreeListOptionsMenu();
        public TreeListOptionsSelection OptionsSelection { get; } = new TreeListOptionsSelection();
        public TreeListOptionsView OptionsView { get; } = new TreeListOptionsView();
        /// <summary>
        /// Stored but never read; in DevExpress it controls when editor buttons are shown in cells.
        /// </summary>
        public ShowButtonModeEnum ShowButtonMode { get; set; }

        /// <summary>Images of the nodes, by the image indices given to AppendNode.</summary>
        public ImageList SelectImageList { get => ImageList; set => ImageList = value; }

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;

        public TreeListNode FocusedNode
        {
            get => SelectedNode as TreeListNode;
            set => SelectedNode = value;
        }

        /// <summary>
        /// stateImageIndex is ignored, whereas DevExpress shows a state image from StateImageList,
        /// which this stub lacks.
        /// </summary>
        public TreeListNode AppendNode(object[] nodeData, int parentNodeId, int imageIndex, int selectImageIndex, int stateImageIndex)
        {
            var node = new TreeListNode(_nextId++, nodeData) { ImageIndex = imageIndex, SelectedImageIndex = selectImageIndex };
            _byId[node.Id] = node;
            if (_byId.TryGetValue(parentNodeId, out TreeListNode parent) && parent != node) parent.Nodes.Add(node);
            else base.Nodes.Add(node);
            if (FocusedNode == null) FocusedNode = node;
            return node;
        }

        internal void ClearNodes()
        {
            SelectedNode = null;
            base.Nodes.Clear();
            _byId.Clear();
            _nextId = 0;
            RaiseFocusChange();
        }

        public void BeginUnboundLoad() => BeginUpdate();
        public void EndUnboundLoad() => EndUpdate();

        private void RaiseFocusChange()
        {
            TreeListNode now = FocusedNode;
            if (now == _focused) return;
            TreeListNode old = _focused;
            _focused = now;
            FocusedNodeChanged?.Invoke(this, new FocusedNodeChangedEventArgs(old, now));
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            RaiseFocusChange();
        }

        void ISupportInitialize.BeginInit() { }
        /// <summary>
        /// ShowButtons takes effect only here, so changing it after initialisation does nothing,
        /// whereas DevExpress applies view options as they change.
        /// </summary>
        void ISupportInitialize.EndInit() { ShowPlusMinus = ShowRootLines = OptionsView.ShowButtons; }
    }
}
