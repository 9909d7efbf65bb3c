namespace GEPL.Elements.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Edits a CodeElement's lines.
    /// </summary>
    public partial class CodeControl : UserControl
    {
        public CodeControl()
        {
            InitializeComponent();
        }
    }
}
