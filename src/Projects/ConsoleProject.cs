/*
 * Project variant that exposes a ConsoleOutput to scripts: Init stores the output and publishes it
 * into the inherited Python scope under the name Console. The serialization constructor restores
 * only the base state, so Init must run before scripts can reach Console.
 */
namespace GEPL.Projects
{
    using System;

    [Serializable]
    internal class ConsoleProject : Project
    {
        private ConsoleOutput output;

        public ConsoleOutput Output
        {
            get => output;
            set
            {
                if (output == value) { return; }

                output = value;
                OnPropertyChanged("Output");
            }
        }

        public ConsoleProject(ConsoleOutput output)
        {
            Init(output);
        }


        public ConsoleProject(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context)
        {
        }
        

        public void Init(ConsoleOutput output)
        {
            Output = output;
            SetVariables();
        }
        
        

        private void SetVariables()
        {
            Scope.SetVariable("Console", Output);
        }
    }
}
