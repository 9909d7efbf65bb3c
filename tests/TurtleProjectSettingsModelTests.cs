/*
 * Checks the settings model's defaults, and that values confirmed with OkCommand reach a later
 * model's serialized data.
 */
namespace GEPL.Tests
{
    using System.Drawing;
    using System.Runtime.Serialization;

    using GEPL.ViewModels;

    using Xunit;

    public class TurtleProjectSettingsModelTests
    {
        [Fact]
        public void OkCommandSavesTheValuesAndTheyComeBackFromTheStream()
        {
            TurtleProjectSettingsModel model = new TurtleProjectSettingsModel();
            Assert.Equal(900, model.Width);
            Assert.Equal(400, model.Height);
            // Colors are compared by ARGB, since a named Color and the same value without a name
            // are not Equal.
            Assert.Equal(Color.LightGreen.ToArgb(), model.PenColor.ToArgb());
            Assert.Equal(Color.DarkGreen.ToArgb(), model.BgColor.ToArgb());

            model.Width = 640;
            model.Height = 480;
            model.PenColor = Color.Red;
            model.BgColor = Color.Black;
            model.OkCommand.Execute(null);
            // A fresh model is serialized, not the edited one, so the asserted values can only
            // come from what OkCommand saved.
            TurtleProjectSettingsModel fromSettings = new TurtleProjectSettingsModel();

            SerializationInfo info = new SerializationInfo(typeof(TurtleProjectSettingsModel), new FormatterConverter());
            fromSettings.GetObjectData(info, default);
            // The deserializing constructor then reads those values back.
            TurtleProjectSettingsModel loaded = new TurtleProjectSettingsModel(info, default);

            Assert.Equal(640, loaded.Width);
            Assert.Equal(480, loaded.Height);
            Assert.Equal(Color.Red, loaded.PenColor);
            Assert.Equal(Color.Black, loaded.BgColor);
        }
    }
}
