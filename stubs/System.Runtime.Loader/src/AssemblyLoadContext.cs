// Stand-in for System.Runtime.Loader.AssemblyLoadContext, which .NET Framework 4.8 does not have
// (it is .NET Core's). Only the members 012_dralevik calls. net48 cannot unload an assembly
// outside its AppDomain: the assembly is loaded as by Assembly.LoadFrom (the copy already loaded
// from the same path is reused) and Unload lets it stay.
using System.Reflection;

namespace System.Runtime.Loader
{
    public abstract class AssemblyLoadContext
    {
        private readonly bool m_collectible;

        protected AssemblyLoadContext(bool isCollectible) { m_collectible = isCollectible; }

        public bool IsCollectible { get { return m_collectible; } }

        // Asked for the dependencies of the assemblies this context loads; null means "share".
        protected virtual Assembly Load(AssemblyName assemblyName) { return null; }

        public Assembly LoadFromAssemblyPath(string assemblyPath)
        {
            return Assembly.LoadFrom(assemblyPath);
        }

        public void Unload()
        {
            if (!m_collectible)
                throw new InvalidOperationException("Cannot unload a non-collectible AssemblyLoadContext.");
        }
    }
}
