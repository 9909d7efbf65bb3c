namespace GEPL.Elements.UserControls
{
    using System.Windows.Controls;

    /// <summary>
    /// Edits an IfElement's condition.
    /// </summary>
    public partial class IfControl : UserControl
    {
        public IfControl()
        {
            InitializeComponent();
        }
    }
}
