namespace GEPL.Projects
{
    using System.Windows.Controls;

    /// <summary>
    /// What scripts see as Console. Scripts run on a background thread, so the text is appended
    /// through the TextBox's Dispatcher.
    /// </summary>
    public class ConsoleOutput
    {
        private readonly TextBox textBox;

        public ConsoleOutput(TextBox textBox)
        {
            this.textBox = textBox;
        }

        public void Write(object value)
        {
            textBox.Dispatcher.Invoke(() => textBox.AppendText(value?.ToString()));
        }

        public void WriteLine(object value)
        {
            Write(value + System.Environment.NewLine);
        }
    }
}
