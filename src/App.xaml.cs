namespace GEPL
{
    using System.Windows;

    public partial class App : Application
    {
    }
}
