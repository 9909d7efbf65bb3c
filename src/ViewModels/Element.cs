/*
 * View model for one element of a project. It pairs an IElement with the WPF user control that
 * edits it, whose DataContext is the element's Data. Construction from the toolbox makes an
 * element of the same runtime type and then builds its control. Serialization keeps only the
 * IElement, so after deserialization UserControlInstance stays null until
 * InitializeUserControlInstance is called.
 */
namespace GEPL.ViewModels
{
    using System;
    using System.ComponentModel;
    using System.Runtime.Serialization;
    using System.Windows.Controls;

    using GEPL.Extensions;
    using GEPL.InterfaceLibrary;

    using IronPython.Hosting;

    using Microsoft.Scripting.Hosting;

    [Serializable]
    public class Element : ISerializable, INotifyPropertyChanged
    {
        /// <summary>
        /// GetObjectData does not write this field; it is rebuilt from ActualElement.
        /// </summary>
        private UserControl userControl;
        private IElement element;

        public UserControl UserControlInstance
        {
            get => userControl;
            set
            {
                if (userControl == value) { return; }

                userControl = value;
                OnPropertyChanged("UserControlInstance");
            }
        }

        public IElement ActualElement
        {
            get => element;
            set
            {
                if (element == value) { return; }

                element = value;
                OnPropertyChanged("ActualElement");
            }
        }

        public Element(InterfaceLibrary.IElement elementFromToolbox)
        {
            // The toolbox item is used only for its runtime type, and the stored element comes
            // from GetNewInstance.
            ActualElement = elementFromToolbox.GetType().GetNewInstance<InterfaceLibrary.IElement>();
            // Must follow the assignment above, since the control type and its data come from
            // ActualElement.
            InitializeUserControlInstance();
        }

        public Element(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Reads the element under the same key GetObjectData writes; no control is created
            // here.
            ActualElement = (IElement)info.GetValue("ActualElement", typeof(IElement));
        }

        /// <summary>
        /// Creates the control from the element's UserControlType and binds it to
        /// ActualElement.Data. Calling it again replaces the control and raises a change for
        /// UserControlInstance.
        /// </summary>
        internal void InitializeUserControlInstance()
        {
            UserControlInstance = ActualElement.UserControlType.GetNewInstance<UserControl>();
            UserControlInstance.DataContext = ActualElement.Data;
        }

        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ActualElement", ActualElement, typeof(IElement));
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// Kept out of serialized data so subscribers are not saved with the element.
        /// </summary>
        [NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                // Compare-and-swap loop: it retries until no other thread has changed the handler
                // list between the read and the write.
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
        /// Raises PropertyChanged only when at least one handler is attached.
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
