/*
 * Holds the turtle project's canvas size and its pen and background colours, bindable through
 * PropertyChanged. A new instance starts from the application settings, while a deserialized one
 * takes the four values from the stream. Both constructors build OkCommand, which is not
 * serialized. OkCommand runs SaveSettings, which copies the current values back to the application
 * settings so the next new instance in the process starts from them.
 */
namespace GEPL.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using System.Windows.Input;

    using GalaSoft.MvvmLight.CommandWpf;

    using GEPL.Extensions;
    using GEPL.InterfaceLibrary;

    [Serializable]
    public class TurtleProjectSettingsModel : ISerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// Rebuilt by each constructor rather than serialized.
        /// </summary>
        private ICommand okCommand;
        /// <summary>
        /// Width and height get no range check; any int, including zero or a negative value, is
        /// stored.
        /// </summary>
        private int width;
        private int height;
        private Color penColor;
        private Color bgColor;

        public ICommand OkCommand
        {
            get => okCommand;
            set
            {
                if (okCommand == value) { return; }

                okCommand = value;
                OnPropertyChanged("OkCommand");
            }
        }

        public int Width
        {
            get => width;
            set
            {
                if (width == value) { return; }

                width = value;
                OnPropertyChanged("Width");
            }
        }

        public int Height
        {
            get => height;
            set
            {
                if (height == value) { return; }

                height = value;
                OnPropertyChanged("Height");
            }
        }

        public Color PenColor
        {
            get => penColor;
            set
            {
                // System.Drawing.Color equality also compares name and known-colour state. A named
                // colour and an unnamed one with the same ARGB value therefore count as different
                // and raise PropertyChanged.
                if (penColor == value) { return; }

                penColor = value;
                OnPropertyChanged("PenColor");
            }
        }

        public Color BgColor
        {
            get => bgColor;
            set
            {
                if (bgColor == value) { return; }

                bgColor = value;
                OnPropertyChanged("BgColor");
            }
        }

        public TurtleProjectSettingsModel()
        {
            // No handlers are attached yet, so the property setters in this constructor raise no
            // events.
            OkCommand = new RelayCommand(SaveSettings);

            Width = Properties.Settings.Default.TurtleProjectSettings_Width;
            Height = Properties.Settings.Default.TurtleProjectSettings_Height;
            PenColor = Properties.Settings.Default.TurtleProjectSettings_PenColor;
            BgColor = Properties.Settings.Default.TurtleProjectSettings_BgColor;
        }

        public TurtleProjectSettingsModel(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            OkCommand = new RelayCommand(SaveSettings);

            // Keys must match those written in GetObjectData; a missing key makes the
            // SerializationInfo getter throw.
            Width = info.GetInt32("Width");
            Height = info.GetInt32("Height");
            PenColor = (Color)info.GetValue("PenColor", typeof(Color));
            BgColor = (Color)info.GetValue("BgColor", typeof(Color));
        }

        /// <summary>
        /// Copies the four current values into Properties.Settings.Default, where the default
        /// constructor reads them.
        /// </summary>
        public void SaveSettings()
        {
            Properties.Settings.Default.TurtleProjectSettings_Width = Width;
            Properties.Settings.Default.TurtleProjectSettings_Height = Height;
            Properties.Settings.Default.TurtleProjectSettings_PenColor = PenColor;
            Properties.Settings.Default.TurtleProjectSettings_BgColor = BgColor;
        }

        public void GetObjectData(
            SerializationInfo info,
            StreamingContext context)
        {
            // Colours are written with an explicit type so that GetValue reads them back as the
            // same type; OkCommand is left out.
            info.AddValue("Width", Width);
            info.AddValue("Height", Height);
            info.AddValue("PenColor", PenColor, typeof(Color));
            info.AddValue("BgColor", BgColor, typeof(Color));
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Excluded from serialization so listeners are not stored with the settings.
        /// </summary>
        [NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Lock-free add: it combines the handler into a snapshot and publishes it with
                // CompareExchange, looping if another subscriber changed the field meanwhile.
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged2;
                do
                {
                    propertyChanged2 = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(propertyChanged2, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChanged2);
                }
                while (propertyChanged != propertyChanged2);
            }
            remove
            {
                // Mirrors add using Delegate.Remove; removing a handler that is not attached
                // leaves the list unchanged.
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged2;
                do
                {
                    propertyChanged2 = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(propertyChanged2, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange(ref this.propertyChanged, value2, propertyChanged2);
                }
                while (propertyChanged != propertyChanged2);
            }
        }

        /// <summary>
        /// No event is raised while there are no subscribers.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (!(this.propertyChanged is null))
            {
                this.propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
