namespace GEPL.InterfaceLibrary
{
    /// <summary>
    /// How a block moves the indentation in Project.GetCodeFromElements.
    /// </summary>
    public enum ElementType
    {
        If,
        Else,
        End,
        Other
    }
}
