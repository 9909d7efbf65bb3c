/*
 * Hosts one editable block program at a time and swaps it whole when a project is created or
 * opened. Every path that makes a project ends in ShowProject, which sets the project field, the
 * DataContext and the output area together, so Run, Save, Add and Remove always act on what is
 * shown. Saving writes the project with BinaryFormatter. Opening reads it back and rebuilds what
 * the stream lacks before showing it. The window starts with a console project, so the project
 * field is set before any button can use it.
 */
namespace GEPL
{
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Windows;
    using System.Windows.Controls;

    using GalaSoft.MvvmLight.CommandWpf;

    using GEPL.Elements;
    using GEPL.InterfaceLibrary;
    using GEPL.Projects;
    using GEPL.Projects.UserControls;
    using GEPL.ViewModels;

    using Microsoft.Win32;

    /// <summary>
    /// Shows the current project, which is also the DataContext: its blocks, its output control,
    /// and the toolbox of blocks to add. It opens on a new console project.
    /// </summary>
    public partial class MainWindow : Window
    {
        private Project project;

        public MainWindow()
        {
            InitializeComponent();

            // Each toolbox entry is one prototype block per kind, keyed by the name the list
            // shows; Add wraps the selected prototype in a new Element.
            Toolbox.ItemsSource = new Dictionary<string, IElement>
            {
                { "If", new IfElement() },
                { "Else", new ElseElement() },
                { "End", new EndElement() },
                { "Code", new CodeElement() }
            };
            // The lambdas read the project field at call time, so the button follows whichever
            // project is shown, and it is disabled while that project reports IsExecuted.
            RunButton.Command = new RelayCommand(() => project.Execute(), () => !project.IsExecuted);

            NewConsoleProject_Click(this, null);
        }

        private void ShowProject(Project project, UserControl output)
        {
            this.project = project;
            DataContext = project;
            OutputArea.Content = output;
        }

        private void NewConsoleProject_Click(object sender, RoutedEventArgs e)
        {
            ConsoleControl control = new ConsoleControl();
            ShowProject(new ConsoleProject(control.GetOutputConsole()), control);
        }

        /// <summary>
        /// The settings dialog comes first; Cancel creates nothing.
        /// </summary>
        private void NewTurtleProject_Click(object sender, RoutedEventArgs e)
        {
            TurtleProjectSettingsModel settings = new TurtleProjectSettingsModel();
            if (new TurtleProjectSettingsWindow { Owner = this, DataContext = settings }.ShowDialog() != true) { return; }

            TurtleControl control = new TurtleControl();
            ShowProject(new TurtleProject(control.GetTurtle(settings)) { TurtleProjectSettings = settings }, control);
        }

        private void Save_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            if (dialog.ShowDialog(this) != true) { return; }

            // File.Create replaces an existing file. The whole project graph is written, including
            // its blocks and, for a turtle project, its settings.
            using (FileStream stream = File.Create(dialog.FileName))
            {
                new BinaryFormatter().Serialize(stream, project);
            }
        }

        /// <summary>
        /// A loaded project gets what the stream does not hold: an output control, and each block's
        /// user control.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog dialog = new OpenFileDialog();
            if (dialog.ShowDialog(this) != true) { return; }

            Project opened;
            using (FileStream stream = File.OpenRead(dialog.FileName))
            {
                opened = (Project)new BinaryFormatter().Deserialize(stream);
            }

            // Block user controls are rebuilt before the project is shown, so the block list binds
            // to elements that already have them.
            foreach (Element element in opened.Elements) { element.InitializeUserControlInstance(); }

            if (opened is TurtleProject turtleProject)
            {
                TurtleControl control = new TurtleControl();
                // The turtle is drawn with the settings read from the file.
                turtleProject.Init(control.GetTurtle(turtleProject.TurtleProjectSettings));
                ShowProject(opened, control);
            }
            else
            {
                // Any project that is not a turtle project is taken to be a console project.
                ConsoleControl control = new ConsoleControl();
                ((ConsoleProject)opened).Init(control.GetOutputConsole());
                ShowProject(opened, control);
            }
        }

        private void Add_Click(object sender, RoutedEventArgs e)
        {
            // With nothing selected the pattern fails and no block is added.
            if (Toolbox.SelectedItem is KeyValuePair<string, IElement> toolboxElement)
            {
                project.Elements.Add(new Element(toolboxElement.Value));
            }
        }

        private void Remove_Click(object sender, RoutedEventArgs e)
        {
            // With no block selected this passes null.
            project.Elements.Remove(Blocks.SelectedItem as Element);
        }

        /// <summary>
        /// A click into a block's text box selects that block, so that Remove finds it.
        /// </summary>
        private void Block_GotKeyboardFocus(object sender, RoutedEventArgs e)
        {
            ((ListBoxItem)sender).IsSelected = true;
        }
    }
}
