namespace GEPL.Extensions
{
    using System;

    public static class TypeExtensions
    {
        /// <summary>
        /// Creates an instance of the type through its parameterless constructor.
        /// </summary>
        public static T GetNewInstance<T>(this Type type)
        {
            return (T)Activator.CreateInstance(type);
        }
    }
}
