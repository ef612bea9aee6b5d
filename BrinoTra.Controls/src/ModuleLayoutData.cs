/*
 * Holds three row settings (minimum, maximum and a row limit); each is zero until set.
 */
namespace BrinoTra.Controls
{
    public class ModuleLayoutData
    {
        public ModuleLayoutData()
        {
        }

        public int MinimumRows { get; set; }
        
        public int MaximumRows { get; set; }
        
        public int RowLimit { get; set; }
    }
}
