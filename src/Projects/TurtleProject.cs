/*
 * Ties a turtle script project to a TurtleOutput canvas and exposes that canvas to scripts as the
 * variable Turtle. SavedImage holds the drawing without the turtle marker. Each run first paints
 * it back over the canvas, which erases the old marker. After the run, a new snapshot is taken,
 * and only then is the marker drawn again and the control refreshed.
 */
using System;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using System.Drawing;
using GEPL.Projects;
using System.Windows.Controls;

namespace GEPL.Projects
{
    [Serializable]
    public class TurtleProject : Project
    {
        TurtleOutput output;
        ViewModels.TurtleProjectSettingsModel settings;
        Bitmap savedImage;

        public TurtleOutput Output
        {
            get
            {
                return output;
            }
            set
            {
                // A same-reference assignment returns early, so no change notification is raised.
                if (output == value) return;
                output = value;
                OnPropertyChanged("Output");
            }
        }

        public ViewModels.TurtleProjectSettingsModel TurtleProjectSettings
        {
            get
            {
                return settings;
            }
            set
            {
                if (settings == value) return;
                settings = value;
                OnPropertyChanged("TurtleProjectSettings");
            }
        }

        public Bitmap SavedImage
        {
            get
            {
                return savedImage;
            }
            private set
            {
                if (savedImage == value) return;
                savedImage = value;
                OnPropertyChanged("SavedImage");
            }
        }

        public TurtleProject(TurtleOutput output)
        {
            Init(output);
        }

        /// <summary>
        /// Only the settings are restored here; Output and SavedImage stay unset until Init is
        /// called, and Execute relies on both.
        /// </summary>
        public TurtleProject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
        {
            TurtleProjectSettings = (ViewModels.TurtleProjectSettingsModel)info.GetValue("TurtleProjectSettings", typeof(ViewModels.TurtleProjectSettingsModel));
        }

        public void Init(TurtleOutput output)
        {
            Output = output;
            // The snapshot is taken before DrawTurtle so the marker never becomes part of the
            // saved drawing.
            SavedImage = new Bitmap(output.Bitmap);
            output.DrawTurtle();
            output.Refresh();
            SetVariables();
        }

        void SetVariables()
        {
            Scope.SetVariable("Turtle", Output);
        }

        public override void Execute()
        {
            // Covering the canvas with the snapshot removes the marker drawn at the end of the
            // previous run.
            Output.Graphics.DrawImage(SavedImage, 0, 0);
            Execute(() =>
            {
                // The old snapshot is disposed before it is replaced, which releases its GDI+
                // bitmap.
                SavedImage.Dispose();
                SavedImage = new Bitmap(Output.Bitmap);
                Output.DrawTurtle();
                Output.Refresh();
            });
        }

        public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            base.GetObjectData(info, context);
            // Apart from the base data, only the settings are written, matching what the
            // deserialization constructor reads back.
            info.AddValue("TurtleProjectSettings", TurtleProjectSettings, typeof(ViewModels.TurtleProjectSettingsModel));
        }
    }
}
