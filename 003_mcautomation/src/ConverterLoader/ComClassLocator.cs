using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;

namespace ConverterLoader
{
    /// <summary>
    /// Finds the class a COM class id names. Where the runtime activates COM classes, that is the
    /// runtime's type for the id. Where it has no COM activation (Mono throws
    /// PlatformNotSupportedException), it is the .NET class that carries the id as its Guid: first
    /// among the loaded assemblies, then among the assemblies in the program's folder. Imported COM
    /// classes are passed over, since they stand for the native server. An id no class carries gives
    /// null, which Activator.CreateInstance refuses.
    /// </summary>
    internal static class ComClassLocator
    {
        public static Type GetTypeFromCLSID(Guid clsid)
        {
            try
            {
                return Marshal.GetTypeFromCLSID(clsid);
            }
            catch (PlatformNotSupportedException)
            {
            }

            var loaded = AppDomain.CurrentDomain.GetAssemblies();
            var type = FindClass(loaded, clsid);
            if (type == null)
            {
                var loadedPaths = new HashSet<string>(loaded.Where(a => !a.IsDynamic).Select(a => a.Location), StringComparer.OrdinalIgnoreCase);
                var beside = Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.dll")
                    .Concat(Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.exe"))
                    .Where(path => !loadedPaths.Contains(path))
                    .Select(LoadOrNull)
                    .Where(a => a != null);
                type = FindClass(beside, clsid);
            }

            return type;
        }

        private static Type FindClass(IEnumerable<Assembly> assemblies, Guid clsid)
        {
            foreach (var assembly in assemblies)
            {
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types;
                }
                catch (Exception)
                {
                    continue;
                }

                var type = types.FirstOrDefault(t => t != null && t.IsClass && !t.IsAbstract && !t.IsImport && t.GUID == clsid);
                if (type != null)
                {
                    return type;
                }
            }

            return null;
        }

        private static Assembly LoadOrNull(string path)
        {
            try
            {
                return Assembly.LoadFrom(path);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
