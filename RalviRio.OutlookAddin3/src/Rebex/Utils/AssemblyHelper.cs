using System.Collections.Generic;
using System.Reflection;

namespace Rebex.Utils
{
    /// <summary>
    /// Provides various helper methods for loading and inspecting assemblies.
    /// </summary>
    internal static class AssemblyHelper
    {
        /// <summary>
        /// Dictionary containing loaded assemblies. Keys are assembly names,
        /// values are the respective <see cref="Assembly"/> instances.
        /// </summary>
        private static readonly Dictionary<string, Assembly> _assemblies =
            new Dictionary<string, Assembly>();

        /// <summary>
        /// If the specified assembly is already loaded, retrieves and returns it.
        /// Otherwise, loads the assembly and stores it for future reuse.
        /// 
        /// This essentially returns a singleton instance of the assembly.
        /// </summary>
        /// <param name="assembly">The assembly name.</param>
        /// <returns>An <see cref="Assembly"/> instance of the assembly.</returns>
        public static Assembly Load(string assembly)
        {
            // The lock makes look-up and Add one step, so concurrent callers get the same instance
            // and Add never meets a duplicate key.
            lock (_assemblies)
            {
                Assembly result;
                if (_assemblies.TryGetValue(assembly, out result))
                    return result;

                // If Load throws, nothing is cached and a later call tries again. Keys match by
                // exact string, so two spellings of one name make two entries.
                result = Assembly.Load(assembly);
                _assemblies.Add(assembly, result);

                return result;
            }
        }
    }
}
