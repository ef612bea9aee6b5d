using System.Drawing;
using System.Reflection;

namespace BrinoTra.Types.Properties
{
    /// <summary>
    /// Images of BrinoTra.Types; Sun is the logo a report shows when the company has none.
    /// </summary>
    public static class Resources
    {
        public static Image Sun => new Bitmap(Assembly.GetExecutingAssembly().GetManifestResourceStream("BrinoTra.Types.Properties.Sun.png"));
    }
}
