/*
 * Holds reflection handles for emitted code, a stack-depth counter with its limit, and a search
 * path for assemblies. On first use of the class, the static constructor looks up the constructors
 * and replaces the default limit of 250 with a positive MaxStackDepth registry value if one
 * exists. It also hooks AppDomain.AssemblyResolve at that time. ResetStackDepth copies the limit
 * into m_stack_depth, which StackDepth exposes as a FieldInfo for reflective access.
 * OnResolveAssembly searches the folders set through AssemblyPath.
 */
using System;
using System.IO;
using System.Reflection.Emit;
using System.Reflection;
using Lorrevex;
using Microsoft.Win32;
using Type = System.Type;

namespace Mpl.Run
{
    public static class RuntimeSupport
    {
        static RuntimeSupport()
        {
            m_tag_ctor = typeof(Tag).GetConstructor(new Type[] { typeof(int) });
            m_exception_ctor = typeof(AppException).GetConstructor(new Type[] { typeof(string) });
            m_rethrow_ctor = typeof(AppException).GetConstructor(new Type[] { typeof(Exception), typeof(uint) });
            m_fcn_type = typeof(object);

            // max-stack depth (overridable via registry access).
            var key = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Selnozo\Mathcad 15\AppSettings");
            if ((key != null))
            {
                var value = key.GetValue("MaxStackDepth");
                if ((value != null))
                {
                    // The unboxing cast requires a 32-bit integer value; any other stored type
                    // throws here, inside the type initializer. Zero or negative values keep the
                    // default.
                    var ii = (int)value;
                    if (ii > 0)
                    {
                        // try to set...
                        m_max_stack = ii;
                    }
                }
            }

            // Connect the assembly resolve handler
            AppDomain.CurrentDomain.AssemblyResolve += OnResolveAssembly;
        }

        /// <summary>
        /// m_stack_depth stays 0 until this is called.
        /// </summary>
        public static void ResetStackDepth()
        {
            m_stack_depth = m_max_stack;
        }

        public static ConstructorInfo ExceptionCtor()
        {
            return m_exception_ctor;
        }

        public static ConstructorInfo RethrowCtor()
        {
            return m_rethrow_ctor;
        }

        public static ConstructorInfo TagCtor()
        {
            return m_tag_ctor;
        }

        public static System.Type FcnType()
        {
            return m_fcn_type;
        }

        /// <summary>
        /// This and TagField find public fields by name, so renaming singleton or m_tag makes them
        /// return null.
        /// </summary>
        public static FieldInfo BoolTrue()
        {
            return typeof(True).GetField("singleton");
        }

        public static FieldInfo TagField()
        {
            return typeof(Tag).GetField("m_tag");
        }

        /// <summary>
        /// Found by name with the default public binding, so m_stack_depth must stay public and
        /// keep its name; the lookup is cached after the first call.
        /// </summary>
        public static FieldInfo StackDepth
        {
            get
            {
                // this is static in mpl.gen.cs, so we need to fetch it...
                if (m_stack_depth_field_info == null)
                    m_stack_depth_field_info = typeof(RuntimeSupport).GetField("m_stack_depth");
                return m_stack_depth_field_info;
            }
        }

        public static System.Type VoidType()
        {
            return typeof(void);
        }

        public static System.Type TagType()
        {
            return typeof(Tag);
        }

        public static ConstructorBuilder GetTypeInitializer(TypeBuilder tb)
        {
            return tb.DefineTypeInitializer();
        }

        /// <summary>
        /// Folders are joined and split on ';'. Setting null throws, and the default is an empty
        /// list, so nothing is resolved until a path is set.
        /// </summary>
        public static string AssemblyPath
        {
            get
            {
                return string.Join(";", s_paths);
            }
            set
            {
                s_paths = value.Split(';');
            }
        }

        /// <summary>
        /// Handles only requests whose sender is the current AppDomain. A request like "Foo,
        /// Version=..." becomes Foo.dll, checked in each folder in order. The first existing file
        /// is loaded, and null is returned when none match, so the load fails as usual.
        /// </summary>
        private static Assembly OnResolveAssembly(object s, System.ResolveEventArgs a)
        {
            Assembly functionAssembly = null;

            // Ensure this is for the current AppDomain
            if (s == AppDomain.CurrentDomain)
            {
                // Look in paths
                foreach (var path in s_paths)
                {
                    // Get the simple assembly name
                    var name = a.Name.Split(',')[0];

                    // try in this sdk directory
                    name = Path.Combine(path, name);

                    // use .dll
                    name += ".dll";

                    // try to load
                    if (File.Exists(name))
                    {
                        functionAssembly = Assembly.LoadFile(name);
                        break;
                    }
                }
            }

            // If we found it, return the function assembly
            return functionAssembly;
        }

        private static ConstructorInfo m_tag_ctor;
        private static ConstructorInfo m_exception_ctor;
        private static ConstructorInfo m_rethrow_ctor;
        private static System.Type m_fcn_type;

        // default max stack depth
        public static int m_max_stack = 250;

        public static int m_stack_depth;
        private static FieldInfo m_stack_depth_field_info;
        private static string[] s_paths = new string[0];
    }
}
