namespace GEPL.Elements
{
    using System;

    using GEPL.Elements.UserControls;
    using GEPL.InterfaceLibrary;

    /// <summary>
    /// Lines up with its If; the blocks after it run when the condition is false.
    /// </summary>
    [Serializable]
    public class ElseElement : IElement
    {
        public ElementType ElementType => ElementType.Else;

        public Type UserControlType => typeof(LabelControl);

        public object Data => "else";

        public string GetScript()
        {
            return "else:";
        }
    }
}
