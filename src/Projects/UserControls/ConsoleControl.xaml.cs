/*
 * Hosts the console view; GetOutputConsole wraps its OutputTextBox in a new ConsoleOutput on every
 * call.
 */
namespace GEPL.Projects.UserControls
{
    using System.Windows.Controls;

    public partial class ConsoleControl : UserControl
    {
        public ConsoleControl()
        {
            InitializeComponent();
        }

        public ConsoleOutput GetOutputConsole()
        {
            return new ConsoleOutput(OutputTextBox);
        }
    }
}
