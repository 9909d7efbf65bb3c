/*
 * Tests code generation and saving on turtle projects that are built the way loading builds them,
 * through the serialization constructors rather than through the window. The generated text is
 * Python whose indent depth follows the If, Else and End blocks. Saving must keep both the blocks
 * and the settings.
 */
namespace GEPL.Tests
{
    using System;
    using System.Collections.ObjectModel;
    using System.Drawing;
    using System.IO;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;

    using GEPL.Elements;
    using GEPL.InterfaceLibrary;
    using GEPL.Projects;
    using GEPL.ViewModels;

    using Xunit;

    public class ProjectTests
    {
        /// <summary>
        /// A project as it is loaded: the deserializing constructors around real blocks.
        /// </summary>
        private static TurtleProject LoadedProject(params IElement[] blocks)
        {
            ObservableCollection<Element> elements = new ObservableCollection<Element>();
            foreach (IElement block in blocks)
            {
                SerializationInfo elementInfo = new SerializationInfo(typeof(Element), new FormatterConverter());
                elementInfo.AddValue("ActualElement", block, typeof(IElement));
                elements.Add(new Element(elementInfo, default));
            }

            // Settings start null here; only the round-trip test assigns them.
            SerializationInfo info = new SerializationInfo(typeof(TurtleProject), new FormatterConverter());
            info.AddValue("Elements", elements, typeof(ObservableCollection<Element>));
            info.AddValue("TurtleProjectSettings", null, typeof(TurtleProjectSettingsModel));
            return new TurtleProject(info, default);
        }

        [Fact]
        public void BlocksBecomePythonIndentedByTheirLevel()
        {
            TurtleProject project = LoadedProject(
                new IfElement { Condition = "x > 1" },
                new CodeElement { Code = "a = 1\nb = 2" },
                new ElseElement(),
                new CodeElement { Code = "a = 3" },
                new EndElement(),
                new CodeElement { Code = "c = a" });

            // Traced: If opens a level, so both lines of the first Code block get one tab. Else
            // prints at the If's level and keeps its body indented. End prints nothing and closes
            // the level, so "c = a" has no tab. The final empty string makes the text end with a
            // newline.
            string[] expected = { "if x > 1:", "\ta = 1", "\tb = 2", "else:", "\ta = 3", "c = a", "" };
            Assert.Equal(string.Join(Environment.NewLine, expected), project.GetCodeFromElements());
        }

        [Fact]
        public void AnEndWithoutAnIfGivesNoTabs()
        {
            // An End before any If leaves the following code with no tabs, and the End itself adds
            // no line.
            TurtleProject project = LoadedProject(new EndElement(), new CodeElement { Code = "a = 1" });

            Assert.Equal("a = 1" + Environment.NewLine, project.GetCodeFromElements());
        }

        [Fact]
        public void ASavedProjectOpensWithItsBlocksAndSettings()
        {
            TurtleProject project = LoadedProject(
                new IfElement { Condition = "x > 1" },
                new CodeElement { Code = "Turtle.GoForward(100)" },
                new ElseElement(),
                new EndElement());
            project.TurtleProjectSettings = new TurtleProjectSettingsModel { Width = 300, Height = 200, PenColor = Color.Red, BgColor = Color.Black };

            MemoryStream stream = new MemoryStream();
            new BinaryFormatter().Serialize(stream, project);
            // Position is reset so the second formatter reads from the start of what the first one
            // wrote.
            stream.Position = 0;
            TurtleProject opened = (TurtleProject)new BinaryFormatter().Deserialize(stream);

            // Comparing the generated code checks block order and contents in one step.
            Assert.Equal(project.GetCodeFromElements(), opened.GetCodeFromElements());
            TurtleProjectSettingsModel settings = opened.TurtleProjectSettings;
            Assert.Equal((300, 200, Color.Red, Color.Black), (settings.Width, settings.Height, settings.PenColor, settings.BgColor));
        }
    }
}
