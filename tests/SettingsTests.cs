/*
 * Checks that user settings read back as written: a location through UserConfigDb, and a tilt mode
 * and trace colour through UserConfiguration across a save and a fresh load.
 */
using System.Drawing;
using System.Reflection;
using BrinoTra.Types;
using BrinoTra.Types.Serialization;
using Xunit;

namespace SiteSurvey.Tests
{
    public class SettingsTests
    {
        [Fact]
        public void UserConfigDbKeepsWhatIsWritten()
        {
            UserConfigDb.MainFormLocation = new Point(12, 34);
            Assert.Equal(new Point(12, 34), UserConfigDb.MainFormLocation);
        }

        [Fact]
        public void UserConfigurationIsSavedAndReadBack()
        {
            var config = UserConfiguration.GetSingleton();
            config.TiltMode = TiltMode.TwoAxis;
            config.TraceColor = Color.FromArgb(10, 20, 30);
            config.Save();

            // The program reads the file once, when the singleton is first asked for.
            typeof(UserConfiguration).GetField("_singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            // The private static field was cleared by reflection, so this call builds a new
            // instance from the saved file. The test depends on that field's name.
            var reread = UserConfiguration.GetSingleton();

            // NotSame shows the values come from the fresh load, not from the cached instance.
            Assert.NotSame(config, reread);
            Assert.Equal(TiltMode.TwoAxis, reread.TiltMode);
            // Colours are compared by ToArgb because Color equality also compares whether a colour
            // is named, not only its channels.
            Assert.Equal(Color.FromArgb(10, 20, 30).ToArgb(), reread.TraceColor.ToArgb());
        }
    }
}
