namespace RM.WinForm.Controls
{
    /// <summary>
    /// The editor window whose visibility an EditorControl.WindowEventHandler reports.
    /// </summary>
    public enum WindowInfoType
    {
        EquipmentDetail
    }
}
