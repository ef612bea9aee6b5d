// Stand-in for DevExpress's PanelControl (no registry here serves DevExpress): a Windows Forms Panel.
using System.Windows.Forms;

namespace DevExpress.XtraEditors
{
    public class PanelControl : Panel
    {
    }
}
