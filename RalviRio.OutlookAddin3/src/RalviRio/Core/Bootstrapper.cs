using System;
using System.IO;
using System.Reflection;

namespace RalviRio.Core
{
    /// <summary>
    /// Prepares the host process for the application's assemblies. The add-in runs inside
    /// Outlook, whose folder is the process's assembly search path, so assemblies the add-in
    /// ships beside itself are looked up there by simple name, whatever version was asked for.
    /// </summary>
    internal static class Bootstrapper
    {
        private static bool _initialized;

        public static void Initialize()
        {
            if (_initialized)
            {
                return;
            }

            _initialized = true;
            AppDomain.CurrentDomain.AssemblyResolve += ResolveFromAppDir;
        }

        private static Assembly ResolveFromAppDir(object sender, ResolveEventArgs args)
        {
            string name = new AssemblyName(args.Name).Name;

            foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (string.Equals(loaded.GetName().Name, name, StringComparison.OrdinalIgnoreCase))
                {
                    return loaded;
                }
            }

            string path = Path.Combine(MSEnv.AppDir, name + ".dll");
            return File.Exists(path) ? Assembly.LoadFrom(path) : null;
        }
    }
}
