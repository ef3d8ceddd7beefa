/*
 * Compiles a C# source string in memory with Roslyn and then reads a property from a class in the
 * result. Compile must be called first. It collects metadata references from the runtime core
 * library and from named assembly files found in a list of directories, emits a DLL into memory,
 * and keeps the loaded assembly in a field. Run finds the class under NamespaceName, calls its
 * _Init method with the caller's parser, file name and arguments, and reads the named property on
 * a worker task under a time limit. Warmup compiles a tiny throwaway class and discards the
 * output.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace IvyTemplateLib
{
    /// <summary>
    /// Holds one compiled assembly at a time, and each Compile call replaces it.
    /// </summary>
    class Evaluator
    {
        /// <summary>
        /// Set only by a successful Compile, so calling Run before Compile fails with a
        /// NullReferenceException.
        /// </summary>
        private Assembly assembly;
        /// <summary>
        /// Fixed for the whole process: "F" followed by the GUID's 32 hex digits with the dashes
        /// removed, which forms a valid identifier. Run looks for classes only in this namespace,
        /// so the compiled code must declare its classes inside it.
        /// </summary>
        public static string NamespaceName = "F" + Guid.NewGuid().ToString().Replace("-", string.Empty);
        /// <summary>
        /// Returns true on success, and when any error diagnostic is produced it throws rather than
        /// returning false.
        /// </summary>
        public bool Compile(string code, string[] assemblies, bool loadAssemblyContext, string defaultAssemblyLocation)
        {

            // Define other necessary objects for compilation
            List<MetadataReference> references = new List<MetadataReference>();
            references.Add(MetadataReference.CreateFromFile(typeof(Object).GetTypeInfo().Assembly.Location));
            references.Add(MetadataReference.CreateFromFile(typeof(System.Runtime.CompilerServices.DynamicAttribute).GetTypeInfo().Assembly.Location));

            bool isCoreFx = false;

            // Add assembly references specified by providing class
            var location = new[] { 
                defaultAssemblyLocation, 
                Path.GetDirectoryName(typeof(object).Assembly.Location),
                Directory.GetCurrentDirectory(),
                Path.GetDirectoryName(Assembly.GetEntryAssembly().Location),
                Environment.CurrentDirectory + "/bin" };

            // Each entry is a file name tried against the location list in order. The first
            // directory that holds the file wins, and a name found in none of them is skipped
            // without notice.
            foreach (var assemblyReference in assemblies)
            {
                var assemblyName = assemblyReference.Trim();

                // When loadAssemblyContext is set, every assembly except the three listed names is
                // also loaded into the default load context. The name check is case-insensitive
                // through ToLower.
                if (loadAssemblyContext && assemblyName.ToLower() != "sytanix.dll" && assemblyName.ToLower() != "ivydataset.dll" && assemblyName.ToLower() != "ivydocumentreader.dll")
                    isCoreFx = true;
                else
                    isCoreFx = false;

                foreach (var pathName in location)
                {
                    // Null or empty entries, such as an empty defaultAssemblyLocation, are
                    // skipped.
                    if (!string.IsNullOrEmpty(pathName) &&
                        File.Exists(Path.Combine(pathName, assemblyName)))
                    {
                        references.Add(MetadataReference.CreateFromFile(
                                    Path.Combine(pathName, assemblyName)));

                        if (!isCoreFx)
                            break;

                        // for CoreFx we need to load explicitly
                        AssemblyLoadContext.Default.LoadFromAssemblyPath(
                                Path.Combine(pathName, assemblyName));

                        break;
                    }
                }
            }


            // Parse and create sntax tree
            var tree = CSharpSyntaxTree.ParseText(code);

            // Base64 of the 16 GUID bytes is 24 characters ending in "==". After '/' and '+'
            // become '_' and '=' is removed, 22 characters remain, giving each call a distinct
            // assembly name.
            var prefix =Convert.ToBase64String( System.Guid.NewGuid().ToByteArray()).Replace("/", "_").Replace("+", "_").Replace("=","").Replace("-","_");
            var postfix = "_";

            // Compile the code
            var compiledAssemblyName = prefix + postfix + System.Threading.Thread.CurrentThread.ManagedThreadId.ToString();

            CSharpCompilation compilation = CSharpCompilation.Create(
                    compiledAssemblyName + ".dll",
                    syntaxTrees: new[] { tree },
                    references: references,
                    options: new CSharpCompilationOptions(
                        OutputKind.DynamicallyLinkedLibrary,
                        optimizationLevel: OptimizationLevel.Release));

            // Compile to Memory Assembly
            using (var ms = new MemoryStream())
            {
                // Emit writes the DLL into the stream only when compilation succeeds.
                var compileErrors = compilation.Emit(ms);

                if (!compileErrors.Success)
                {
                    // Only errors and warnings promoted to errors are reported. Each line holds
                    // the zero-based source line, a bar and the message, for example "3|;
                    // expected".
                    var errors = compileErrors.Diagnostics.Where(
                        diagnostic => diagnostic.IsWarningAsError || diagnostic.Severity == DiagnosticSeverity.Error);

                    var sb = new StringBuilder();
                    foreach (var diag in errors)
                    {
                        sb.Append(diag.Location.GetLineSpan().StartLinePosition.Line);
                        sb.AppendLine("|" + diag.GetMessage());
                    }

                    throw new Exception(sb.ToString());
                }

                // load the compiled assembly
                ms.Seek(0, SeekOrigin.Begin);
                assembly = Assembly.Load(ms.ToArray());

            }

            return true;
        }

        /// <summary>
        /// Executes a Dynamic block
        /// </summary>
        /// <param name="parser">Instance to TemplateEngine used</param>
        /// <param name="filename">full file path to the executing template</param>
        /// <returns></returns>
        public object Run(string ClassName, string MethodName, object parser, string filename, string[] args, int maxExecutionTime)
        {

            // A value of zero falls back to 60 seconds.
            if (maxExecutionTime == 0)
                maxExecutionTime = 60;
            #region Main Method

            var type = this.assembly.GetType(NamespaceName + "." + ClassName);
            var properties = type.GetProperties();

            // MethodName is matched against property names, not method names.
            var matchingProperties = properties.Where(x => x.Name == MethodName);

            // A property declared on the class itself is preferred, otherwise the first inherited
            // one is used. First throws if no property has that name.
            var fieldProperty = matchingProperties.FirstOrDefault(x => x.DeclaringType == type)
                 ?? matchingProperties.First(); // method with same name in one of the base types

            var method = fieldProperty.GetGetMethod();

            // The instance is built with the class's public parameterless constructor.
            object instance = this.assembly.CreateInstance(NamespaceName + "." + ClassName);

            // The class must have a public _Init taking the parser, file name and arguments in
            // this order. If GetMethod finds none it returns null, and the Invoke call then
            // throws.
            var initMethod = type.GetMethod("_Init");
            initMethod.Invoke(instance, new object[] { parser, filename, args });


            // The getter runs on a thread-pool task so that the wait can be bounded.
            var task = Task.Run(() =>
            {
                return method.Invoke(instance, new object[] { });
            });
            // After a timeout the task is not cancelled and keeps running. An exception thrown by
            // the getter comes out of Wait wrapped in an AggregateException.
            if (task.Wait(TimeSpan.FromSeconds(maxExecutionTime)))
                return task.Result;

            throw new Exception("Timeout exceeded");
            #endregion
        }

        /// <summary>
        /// Runs parsing, compilation and emit once on a trivial class, referencing only the core
        /// library. The emitted bytes are thrown away and the emit result is not checked.
        /// </summary>
        public static void Warmup()
        {


            // Parse and create sntax tree
            var tree = CSharpSyntaxTree.ParseText("namespace whatever{ class abc{ public int xyz;}}");

            // Compile the code
            var assemblyName = Path.GetRandomFileName();


            // Define other necessary objects for compilation
            List<MetadataReference> references = new List<MetadataReference>();
            references.Add(MetadataReference.CreateFromFile(typeof(Object).GetTypeInfo().Assembly.Location));

            CSharpCompilation compilation = CSharpCompilation.Create(
                    assemblyName,
                    syntaxTrees: new[] { tree },
                    references: references,
                    options: new CSharpCompilationOptions(
                        OutputKind.DynamicallyLinkedLibrary,
                        optimizationLevel: OptimizationLevel.Release));

            // Compile to Memory Assembly
            using (var ms = new MemoryStream())
            {
                compilation.Emit(ms);
            }

        }

    }
}
