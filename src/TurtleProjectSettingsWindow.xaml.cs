namespace GEPL
{
    using System.Windows;

    /// <summary>
    /// OK runs the model's OkCommand, which keeps the values as the next defaults, and closes the
    /// dialog with DialogResult true.
    /// </summary>
    public partial class TurtleProjectSettingsWindow : Window
    {
        public TurtleProjectSettingsWindow()
        {
            InitializeComponent();
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }
    }
}
