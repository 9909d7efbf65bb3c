namespace GEPL.InterfaceLibrary
{
    using System;

    /// <summary>
    /// A block of the program. Implementations are serialized with the project.
    /// </summary>
    public interface IElement
    {
        ElementType ElementType { get; }

        /// <summary>
        /// The block's Python lines without indentation, or an empty string for none.
        /// </summary>
        string GetScript();

        /// <summary>
        /// The UserControl that shows the block. Its DataContext is Data.
        /// </summary>
        Type UserControlType { get; }

        object Data { get; }
    }
}
