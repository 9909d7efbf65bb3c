namespace GEPL.Elements
{
    using System;

    using GEPL.Elements.UserControls;
    using GEPL.InterfaceLibrary;

    /// <summary>
    /// Python lines that the user types, one statement or several.
    /// </summary>
    [Serializable]
    public class CodeElement : IElement
    {
        public string Code { get; set; }

        public ElementType ElementType => ElementType.Other;

        public Type UserControlType => typeof(CodeControl);

        public object Data => this;

        public string GetScript()
        {
            return Code;
        }
    }
}
