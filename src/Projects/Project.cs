/*
 * Base for script projects: it holds an ordered list of element view models, turns them into one
 * indented Python program and runs it with IronPython on a BackgroundWorker. Both constructors
 * create a fresh engine, scope and runtime, so only Elements survive serialization and the scope
 * starts empty after loading. Execute optionally clears scope variables, builds the code with
 * GetCodeFromElements, and sets IsExecuted while the worker runs. The completion handler runs the
 * caller's action and then clears IsExecuted. Subclasses add their own variables to Scope, which
 * persists between runs unless it is cleared.
 */
namespace GEPL.Projects
{
    using System;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Text;
    using System.Windows;
    using System.Windows.Input;

    using GEPL.Extensions;
    using GEPL.InterfaceLibrary;
    using GEPL.ViewModels;

    using IronPython.Hosting;

    using Microsoft.Scripting;
    using Microsoft.Scripting.Hosting;

    [Serializable]
    public abstract class Project : System.Runtime.Serialization.ISerializable, INotifyPropertyChanged
    {
        private ObservableCollection<Element> elements_;
        private bool isExecuted_;
        private ScriptEngine engine_;
        private ScriptScope scope_;
        private ScriptRuntime runtime_;

        public ObservableCollection<Element> Elements
        {
            get => elements_;
            private set
            {
                if (elements_ == value) { return; }

                elements_ = value;
                OnPropertyChanged("Elements");
            }
        }

        public bool IsExecuted
        {
            get => isExecuted_;
            set
            {
                if (isExecuted_ == value) { return; }

                isExecuted_ = value;
                OnPropertyChanged("IsExecuted");
            }
        }

        protected ScriptEngine Engine
        {
            get => engine_;
            set
            {
                if (engine_ == value) { return; }

                engine_ = value;
                OnPropertyChanged("Engine");
            }
        }

        protected ScriptScope Scope
        {
            get => scope_;
            set
            {
                if (scope_ == value) { return; }

                scope_ = value;
                OnPropertyChanged("Scope");
            }
        }

        protected ScriptRuntime Runtime
        {
            get => runtime_;
            set
            {
                if (runtime_ == value) { return; }

                runtime_ = value;
                OnPropertyChanged("Runtime");
            }
        }

        /// <summary>
        /// Holds the worker of the most recent Execute call; each run replaces it.
        /// </summary>
        protected BackgroundWorker backgroundWorker;

        protected Project()
        {
            Elements = new ObservableCollection<Element>();

            InitializeEngine();
        }

        protected Project(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context)
        {
            // Elements is the only value read back, and the key must match the one written in
            // GetObjectData.
            Elements = (ObservableCollection<Element>)info.GetValue("Elements", typeof(ObservableCollection<Element>));

            InitializeEngine();
        }

        public virtual void Execute()
        {
            // Passes an empty action so the completion path is the same as for callers that supply
            // one.
            Execute(() => { });
        }

        public virtual void Execute(Action postExecuteAction)
        {
            // When enabled, variables left by earlier runs are removed before the new code is
            // built. Only names listed in VariablesNotToReset are kept, so a variable a subclass
            // publishes, like Console, survives only if its name is listed there.
            if (GEPL.Properties.Settings.Default.Settings_ClearScope)
            {
                ResetVariables();
            }

            // The code is built on the calling thread before the worker starts, so later edits to
            // Elements do not affect this run.
            string code = GetCodeFromElements();

            using (BackgroundWorker backgroundWorker =
                new BackgroundWorker())
            {
                this.backgroundWorker = backgroundWorker;

                backgroundWorker.DoWork += BackgroundWorker_DoWork;
                // The caller's action runs first. Then IsExecuted goes false and command states
                // are requeried so the UI re-enables element editing.
                backgroundWorker.RunWorkerCompleted += (s, e) =>
                {
                    postExecuteAction();

                    IsExecuted = false;
                    CommandManager.InvalidateRequerySuggested(); // To force the GUI Project Elements disabling.
                };

                IsExecuted = true; // To force the GUI Project Elements disabling.
                backgroundWorker.RunWorkerAsync(code);
            }
        }

        public string GetCodeFromElements()
        {
            StringBuilder sb = new StringBuilder();

            // This is the running nesting depth. An If raises it for the lines after it, an End
            // lowers it, and an Else is printed one level out without changing it.
            int indentLevel = 0;

            foreach (ViewModels.Element elementVM in Elements)
            {
                int codeIndentLevel = indentLevel;

                // Pre-code
                switch (elementVM.ActualElement.ElementType)
                {
                    case GEPL.InterfaceLibrary.ElementType.If:

                        // Post-increment: the If line itself keeps the outer level, and its body
                        // is indented one level deeper.
                        codeIndentLevel = indentLevel++;
                        break;

                    case GEPL.InterfaceLibrary.ElementType.Else:

                        // Printed at the level of its If. Example: If, Other, Else, Other, End
                        // gives levels 0, 1, 0, 1, 0.
                        codeIndentLevel = indentLevel - 1;
                        break;

                    case GEPL.InterfaceLibrary.ElementType.End:

                        // Pre-decrement: End is printed at the outer level. An unmatched End makes
                        // the level negative, and Indent then returns an empty string.
                        codeIndentLevel = --indentLevel;
                        break;

                    case GEPL.InterfaceLibrary.ElementType.Other: break;
                }

                // In-code
                string elementCode = elementVM.ActualElement.GetScript(); // Gets the code to execute

                if (!String.IsNullOrEmpty(elementCode)) // if there is code
                {
                    // Every line of a multi-line element gets the same indent. A trailing newline
                    // in the element code yields an extra indented empty line, and a carriage
                    // return before a newline stays on its line.
                    foreach (string codeLine in elementCode.Split('\n')) // for each code line
                    {
                        sb.Append(Indent(codeIndentLevel)); // print indentation
                        sb.AppendLine(codeLine); // print code line
                    }
                }
            }

            return sb.ToString();
        }
 

        /// <summary>
        /// Writes only Elements; the engine, scope and runtime are rebuilt by the constructors.
        /// </summary>
        public virtual void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            info.AddValue("Elements", Elements, typeof(ObservableCollection<Element>));
        }

 

        private void InitializeEngine()
        {
            Engine = Python.CreateEngine();
            Scope = Engine.CreateScope();

            Runtime = Engine.Runtime;
            // Makes the assemblies holding String and Uri importable from scripts.
            Runtime.LoadAssembly(typeof(String).Assembly);
            Runtime.LoadAssembly(typeof(System.Uri).Assembly);
        }

        private void BackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The Statements kind treats the text as a sequence of statements. Executing it
                // against Scope leaves its assignments in Scope after the run.
                ScriptSource source = Engine.CreateScriptSourceFromString(e.Argument as string, SourceCodeKind.Statements);

                source.Execute(Scope);
            }
            catch (Exception ex)
            {
                // Any script error, including a syntax error raised while executing the source, is
                // formatted by the engine's ExceptionOperations and shown in a message box instead
                // of propagating out of DoWork.
                ExceptionOperations eo = Engine.GetService<ExceptionOperations>();

                string errorMessage = eo.FormatException(ex);

                MessageBox.Show(errorMessage);
            }
        }

        private void ResetVariables()
        {
            foreach (string variableName in
                Scope.GetVariableNames().Where(variableName => !Properties.Settings.Default.VariablesNotToReset.Contains(variableName)))
                    Scope.RemoveVariable(variableName);
        }

        private static string Indent(int indentLevel)
        {
            StringBuilder sb = new StringBuilder();

            // Indents with tabs; a zero or negative level produces an empty string.
            for (int i = 0; i < indentLevel; i++) { sb.Append('\t'); }

            return sb.ToString();
        }

        #region INotifyPropertyChanged
        /// <summary>
        /// NonSerialized so subscribers are not written with the project.
        /// </summary>
        [NonSerialized]
        private System.ComponentModel.PropertyChangedEventHandler propertyChanged;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged
        {
            // Lock-free subscribe: it combines the handler with a snapshot and publishes the
            // result with CompareExchange, retrying if another thread changed the field in
            // between.
            add { System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged2;
                do
                {
                    propertyChanged2 = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Combine(propertyChanged2, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChanged2);
                }
                while (propertyChanged != propertyChanged2);
            }
            remove
            {
                // Same retry loop as add, removing the handler instead.
                System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.propertyChanged;
                System.ComponentModel.PropertyChangedEventHandler propertyChanged2;
                do
                {
                    propertyChanged2 = propertyChanged;
                    System.ComponentModel.PropertyChangedEventHandler value2 = (System.ComponentModel.PropertyChangedEventHandler)Delegate.Remove(propertyChanged2, value);
                    propertyChanged = System.Threading.Interlocked.CompareExchange<System.ComponentModel.PropertyChangedEventHandler>(ref this.propertyChanged, value2, propertyChanged2);
                }
                while (propertyChanged != propertyChanged2);
            }
        }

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
