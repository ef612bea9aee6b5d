using System;
using DevExpress.XtraEditors;

namespace RM.WinForm.Controls.StackNavigator
{
    /// <summary>
    /// One editable number of a settings object shown on a navigator panel: its caption, how it
    /// is read from and written to the settings, and the editor that shows it.
    /// </summary>
    internal sealed class SettingEditor<TSettings>
    {
        public SettingEditor(string caption, Func<TSettings, double> get, Action<TSettings, double> set)
        {
            Caption = caption;
            Get = get;
            Set = set;
        }

        public string Caption { get; }
        public Func<TSettings, double> Get { get; }
        public Action<TSettings, double> Set { get; }
        public SpinEdit Editor { get; set; }
    }
}
