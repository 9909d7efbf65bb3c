namespace GEPL.Elements
{
    using System;

    using GEPL.Elements.UserControls;
    using GEPL.InterfaceLibrary;

    /// <summary>
    /// Opens a level: the user types the condition, and the block's line is "if condition:".
    /// </summary>
    [Serializable]
    public class IfElement : IElement
    {
        public string Condition { get; set; }

        public ElementType ElementType => ElementType.If;

        public Type UserControlType => typeof(IfControl);

        public object Data => this;

        public string GetScript()
        {
            return "if " + Condition + ":";
        }
    }
}
