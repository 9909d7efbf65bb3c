namespace GEPL.Elements
{
    using System;

    using GEPL.Elements.UserControls;
    using GEPL.InterfaceLibrary;

    /// <summary>
    /// Closes the level of an If. It has no code of its own.
    /// </summary>
    [Serializable]
    public class EndElement : IElement
    {
        public ElementType ElementType => ElementType.End;

        public Type UserControlType => typeof(LabelControl);

        public object Data => "end";

        public string GetScript()
        {
            return String.Empty;
        }
    }
}
