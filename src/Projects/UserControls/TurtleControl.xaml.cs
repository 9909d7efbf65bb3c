/*
 * Hosts the turtle view; GetTurtle builds a new TurtleOutput from OutputImage and the given
 * settings on every call.
 */
namespace GEPL.Projects.UserControls
{
    using System.Windows.Controls;
    using GEPL.ViewModels;

    public partial class TurtleControl : UserControl
    {
        public TurtleControl()
        {
            InitializeComponent();
        }

        public TurtleOutput GetTurtle(TurtleProjectSettingsModel settings)
        {
            return new TurtleOutput(OutputImage, settings);
        }
    }
}
