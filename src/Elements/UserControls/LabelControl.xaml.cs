namespace GEPL.Elements.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Shows a block that has nothing to edit by its name, the string that is its Data.
    /// </summary>
    public partial class LabelControl : UserControl
    {
        public LabelControl()
        {
            InitializeComponent();
        }
    }
}
