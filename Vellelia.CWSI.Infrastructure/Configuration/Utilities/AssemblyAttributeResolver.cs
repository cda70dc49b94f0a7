namespace Vellelia.CWSI.Infrastructure.Configuration.Utilities
{
    using System;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Reads an assembly-level attribute.
    /// </summary>
    public static class AssemblyAttributeResolver<T>
        where T : Attribute
    {
        /// <summary>The first <typeparamref name="T"/> on the assembly, or null.</summary>
        public static T GetAttributeFromAssembly(Assembly assembly)
        {
            return assembly.GetCustomAttributes(typeof(T), false).OfType<T>().FirstOrDefault();
        }
    }
}
