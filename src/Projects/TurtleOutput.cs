/*
 * Draws turtle graphics into an in-memory GDI+ bitmap and shows it in a WPF Image control. The
 * move and turn calls update a position and a heading, and draw lines on the bitmap while the pen
 * is down. DrawTurtle stamps a triangle marker at the turtle's position, and Refresh copies the
 * bitmap into the control. Initialize runs at construction and on Reset, replacing the canvas and
 * putting the turtle back at the centre.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using System.Windows.Controls;
using System.Windows;

namespace GEPL.Projects
{
    public class TurtleOutput
    {
        readonly System.Windows.Controls.Image imageControl;
        readonly ViewModels.TurtleProjectSettingsModel settings;
        readonly Pen drawingPen;
        /// <summary>
        /// The position is kept as a double so fractional moves add up across calls; only the line
        /// endpoints are truncated to int.
        /// </summary>
        double currentX, currentY;
        bool penDown, showTurtle;

        /// <summary>
        /// Heading in degrees, counter-clockwise from the positive x axis, so 90 points up the
        /// screen; the turn methods reduce it modulo 360.
        /// </summary>
        int direction;

        public Bitmap Bitmap { get; set; }

        public Graphics Graphics { get; private set; }

        public TurtleOutput(System.Windows.Controls.Image imageControl, ViewModels.TurtleProjectSettingsModel settings)
        {
            this.imageControl = imageControl;
            this.settings = settings;
            drawingPen = new Pen(settings != null ? settings.PenColor : Color.LightGreen);
            Initialize();
            Refresh();
        }

        void Initialize()
        {
            // Disposing first lets Reset replace the canvas without keeping the previous GDI+
            // objects alive; on the first call both are null and are skipped.
            Bitmap?.Dispose();
            Graphics?.Dispose();
            // With no settings, the canvas falls back to 900 by 400 pixels on dark green.
            int width = settings != null ? settings.Width : 900;
            int height = settings != null ? settings.Height : 400;
            Color bgColour = settings != null ? settings.BgColor : Color.DarkGreen;
            Bitmap = new Bitmap(width, height);
            Graphics = Graphics.FromImage(Bitmap);
            Graphics.Clear(bgColour);
            currentX = Graphics.VisibleClipBounds.Width / 2;
            currentY = Graphics.VisibleClipBounds.Height / 2;
            penDown = true;
            showTurtle = true;
            direction = 90;
        }

        internal void Refresh()
        {

            var bm = Bitmap.GetHbitmap();
            BitmapSizeOptions bmsizeoptions = BitmapSizeOptions.FromEmptyOptions();
            imageControl.Source = Imaging.CreateBitmapSourceFromHBitmap(bm, IntPtr.Zero, Int32Rect.Empty, bmsizeoptions);
            // The image source holds its own copy, so the handle that GetHbitmap made is freed.
            DeleteObject(bm);
            // These calls ask WPF to measure and redraw the control again with the new source.
            imageControl.InvalidateMeasure();
            imageControl.InvalidateVisual();
        }

        [System.Runtime.InteropServices.DllImport("gdi32.dll")]
        static extern bool DeleteObject(IntPtr hObject);

        public void PenUp()
        {
            penDown = false;
        }
        public void PenDown()
        {
            penDown = true;
        }

        public void GoForward(double steps)
        {
            int xpos = (int)currentX;
            int ypos = (int)currentY;
            currentX += (steps * Math.Cos(DegToRad(direction)));
            // Y is subtracted because screen y grows downward: with direction 90 and 10 steps, x
            // stays the same and y drops by 10, so the turtle moves up.
            currentY -= (steps * Math.Sin(DegToRad(direction)));
            if (penDown)
                Graphics.DrawLine(drawingPen, xpos, ypos, (int)currentX, (int)currentY);
        }
        public void GoBackward(double steps)
        {
            GoForward(-1 * steps);
        }
        public void TurnLeft(int degrees)
        {
            direction = (direction + degrees) % 360;
        }
        public void TurnRight(int degrees)
        {
            // Adding 360 keeps the result non-negative: direction 30 turned right by 90 gives (30
            // - 90 + 360) % 360 = 300.
            direction = (direction - degrees + 360) % 360;
        }

        public void ShowTurtle()
        {
            showTurtle = true;
        }
        public void HideTurtle()
        {
            showTurtle = false;
        }
        public void Reset()
        {
            Initialize();
        }

        internal void DrawTurtle()
        {
            if (showTurtle)
            {
                // The marker's shape points up, with its tip at (0, -8), so rotating by 90 -
                // direction lines it up with the heading; Save and Restore keep the transform from
                // affecting later lines.
                var state = Graphics.Save();
                Graphics.TranslateTransform((float)currentX, (float)currentY);
                Graphics.RotateTransform(90 - direction);
                Graphics.DrawLine(drawingPen, -4, 4, 0, -8);
                Graphics.DrawLine(drawingPen, 0, -8, 4, 4);
                Graphics.DrawLine(drawingPen, -4, 4, 4, 4);
                Graphics.Restore(state);
            }
        }

        double DegToRad(int degrees)
        {
            // For example, 180 degrees gives PI.
            return (Math.PI * degrees) / 180.0;
        }

    }
}
