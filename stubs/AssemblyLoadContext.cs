// Stand-in for System.Runtime.Loader.AssemblyLoadContext, which net48 and Mono do not have.
// Evaluator only calls Default.LoadFromAssemblyPath; the assembly is loaded into the one
// application domain there is.
using System.Reflection;

namespace System.Runtime.Loader
{
    internal class AssemblyLoadContext
    {
        public static readonly AssemblyLoadContext Default = new AssemblyLoadContext();

        public Assembly LoadFromAssemblyPath(string assemblyPath)
        {
            return Assembly.LoadFrom(assemblyPath);
        }
    }
}
