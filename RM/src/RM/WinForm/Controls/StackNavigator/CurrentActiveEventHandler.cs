namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// Raised after the active navigator entry has changed; handlers read the new entry from
    /// ActiveNavBar.
    /// </summary>
    public delegate void CurrentActiveEventHandler();
}
