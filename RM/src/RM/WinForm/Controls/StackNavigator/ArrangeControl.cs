using DevExpress.XtraEditors;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Holder of the undo/redo handler type. The undo and redo buttons themselves sit on
    /// NavPanelControl, whose UndoEvent and RedoEvent use this type, and the navigators pass them
    /// on under the same type.
    /// </summary>
    public class ArrangeControl : XtraUserControl
    {
        /// <summary>
        /// Raised for an undo or a redo request; the host carries it out on the solar target.
        /// </summary>
        public delegate void UndoHandler();
    }
}
