/*
 * Resolves assemblies the runtime cannot find by loading them from compressed resources embedded
 * in the executing assembly. Attach subscribes ResolveAssembly to the current AppDomain's
 * AssemblyResolve event, at most once. Each request is checked in order: a cache of names already
 * known to be missing, then assemblies already loaded in the domain, then the resource tables
 * filled by the static constructor. Embedded data is inflated into memory and loaded from bytes,
 * with symbol data when the symbol table has an entry under the same key. Names found nowhere are
 * cached so that repeat requests return null at once.
 */
namespace Costura {
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Reflection;
    using System.Threading;
    
    internal static class AssemblyLoader {
        
        /// <summary>
        /// Guards nullCache, because AssemblyResolve can be raised on several threads at once and
        /// Dictionary does not support concurrent writes.
        /// </summary>
        private static object nullCacheLock;
        
        /// <summary>
        /// Keys are full requested display names (e.Name) that had no embedded match; only key
        /// presence is read, never the bool value.
        /// </summary>
        private static Dictionary<string, bool> nullCache;
        
        /// <summary>
        /// Maps a lower-case simple name, prefixed with "culture." for satellite assemblies, to a
        /// manifest resource name. The default comparer is case-sensitive, so keys must match the
        /// lower-case key built in ReadFromEmbeddedResources.
        /// </summary>
        private static Dictionary<string, string> assemblyNames;
        
        /// <summary>
        /// Uses the same key scheme as assemblyNames but points at symbol resources. The static
        /// constructor adds no entries, so pdbStream stays null and the bytes-only Assembly.Load
        /// overload is used.
        /// </summary>
        private static Dictionary<string, string> symbolNames;
        
        /// <summary>
        /// Starts at 0 and becomes 1 on the first Attach call; it is an int so that
        /// Interlocked.Exchange can set and test it atomically.
        /// </summary>
        private static int isAttached;
        
        /// <summary>
        /// A null culture maps to the empty string, the same as the invariant culture's Name, so
        /// both compare equal as the neutral culture.
        /// </summary>
        private static string CultureToString(CultureInfo culture) {
            if ((culture == null)) {
                return "";
            }
            return culture.Name;
        }
        
        private static Assembly ReadExistingAssembly(AssemblyName name) {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            Assembly[] assemblies = currentDomain.GetAssemblies();
            foreach (Assembly assembly in assemblies) {
                AssemblyName referencedAssemblyName = assembly.GetName();
                if ((string.Equals(referencedAssemblyName.Name, name.Name, StringComparison.InvariantCultureIgnoreCase) && string.Equals(CultureToString(referencedAssemblyName.CultureInfo), CultureToString(name.CultureInfo), StringComparison.InvariantCultureIgnoreCase))) {
                    return assembly;
                }
            }
            return null;
        }
        
        private static void CopyTo(Stream source, Stream destination) {
            // Reads until Read returns 0 at end of stream, writing only the bytes actually read on
            // each pass.
            byte[] buffer = new byte[81920];
            int read;
            while ((0 != (read = source.Read(buffer, 0, buffer.Length)))) {
                destination.Write(buffer, 0, read);
            }
        }
        
        private static Stream LoadStream(string fullName) {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();
            // Resources ending in ".compressed" hold raw deflate data. They are fully inflated
            // into a MemoryStream so the caller gets a seekable stream with a known Length, which
            // ReadStream needs.
            if (fullName.EndsWith(".compressed")) {
                using (Stream stream = executingAssembly.GetManifestResourceStream(fullName)) {
                    using (DeflateStream gzipStream = new DeflateStream(stream, CompressionMode.Decompress)) {
                        // memStream is returned, so it is not disposed here; disposing the
                        // resource and deflate streams leaves it intact.
                        MemoryStream memStream = new MemoryStream();
                        CopyTo(gzipStream, memStream);
                        // Copying leaves the position at the end, so it is rewound for the caller.
                        memStream.Position = 0;
                        return memStream;
                    }
                }
            }
            // Uncompressed names return the manifest stream directly, or null when no resource has
            // that name.
            return executingAssembly.GetManifestResourceStream(fullName);
        }
        
        /// <summary>
        /// Returns null both when the key is absent from the table and when the mapped resource
        /// does not exist.
        /// </summary>
        private static Stream LoadStream(Dictionary<string, string> resourceNames, string name) {
            string resourceName = default(string);
            if (resourceNames.TryGetValue(name, out resourceName)) {
                return LoadStream(resourceName);
            }
            return null;
        }
        
        private static byte[] ReadStream(Stream stream) {
            // Sizes the buffer from stream.Length, which requires a seekable stream such as the
            // MemoryStream from LoadStream.
            byte[] buffer = new byte[((int)(stream.Length))];
            stream.Read(buffer, 0, buffer.Length);
            return buffer;
        }
        
        private static Assembly ReadFromEmbeddedResources(Dictionary<string, string> assemblyNames, Dictionary<string, string> symbolNames, AssemblyName requestedAssemblyName) {
            // Builds the table key: for example, "Foo.Bar" with culture "de" becomes "de.foo.bar",
            // and a neutral culture gives "foo.bar".
            string assemblyName = requestedAssemblyName.Name.ToLowerInvariant();
            if (((requestedAssemblyName.CultureInfo != null) 
                        && (!string.IsNullOrEmpty(requestedAssemblyName.CultureInfo.Name)))) {
                assemblyName = (requestedAssemblyName.CultureInfo.Name + ("." + assemblyName));
            }
            byte[] assemblyData;
            using (Stream assemblyStream = LoadStream(assemblyNames, assemblyName)) {
                if ((assemblyStream == null)) {
                    return null;
                }
                assemblyData = ReadStream(assemblyStream);
            }
            // When a symbol resource exists under the same key, it is loaded together with the
            // assembly so debugging information is available.
            using (Stream pdbStream = LoadStream(symbolNames, assemblyName)) {
                if ((pdbStream != null)) {
                    byte[] pdbData = ReadStream(pdbStream);
                    return Assembly.Load(assemblyData, pdbData);
                }
            }
            return Assembly.Load(assemblyData);
        }
        
        /// <summary>
        /// The lock is held only around dictionary access, not while loading. Two threads asking
        /// for the same missing name may therefore both search, and the second write to nullCache
        /// is harmless.
        /// </summary>
        public static Assembly ResolveAssembly(object sender, ResolveEventArgs e) {
            object obj = nullCacheLock;
            lock(obj) {
                if (nullCache.ContainsKey(e.Name)) {
                    return null;
                }
            }
            AssemblyName name = new AssemblyName(e.Name);
            // Returning an already loaded assembly avoids loading a second copy from the embedded
            // bytes.
            Assembly existingAssembly = ReadExistingAssembly(name);
            if ((existingAssembly != null)) {
                return existingAssembly;
            }
            Assembly assembly = ReadFromEmbeddedResources(assemblyNames, symbolNames, name);
            if (assembly == null) {
                obj = nullCacheLock;
                lock(obj) {
                    // Recorded before the retargetable fallback, so the next request for this
                    // exact name returns null from the check at the top without another resource
                    // search.
                    nullCache[e.Name] = true;
                }
                // Names flagged Retargetable are passed to the normal loader, which can resolve
                // them to an assembly available to the platform.
                if ((name.Flags & AssemblyNameFlags.Retargetable) != 0) {
                    assembly = Assembly.Load(name);
                }
            }
            return assembly;
        }
        
        /// <summary>
        /// Keys must be lower case to match ReadFromEmbeddedResources, and each resource name
        /// carries the ".compressed" suffix that makes LoadStream inflate it.
        /// </summary>
        static AssemblyLoader() {
            nullCacheLock = new object();
            nullCache = new Dictionary<string, bool>();
            assemblyNames = new Dictionary<string, string>();
            symbolNames = new Dictionary<string, string>();
            assemblyNames.Add("costura", "costura.costura.dll.compressed");
            assemblyNames.Add("fastcoloredtextbox", "costura.fastcoloredtextbox.dll.compressed");
            assemblyNames.Add("newtonsoft.json", "costura.newtonsoft.json.dll.compressed");
            assemblyNames.Add("objectlistview", "costura.objectlistview.dll.compressed");
            assemblyNames.Add("system.valuetuple", "costura.system.valuetuple.dll.compressed");
            assemblyNames.Add("weifenluo.winformsui.docking", "costura.weifenluo.winformsui.docking.dll.compressed");
            assemblyNames.Add("weifenluo.winformsui.docking.themevs2015", "costura.weifenluo.winformsui.docking.themevs2015.dll.compressed");
        }
        
        /// <summary>
        /// Attaches the Resolve event to load embedded assemblies.
        /// </summary>
        public static void Attach() {
            // Exchange stores 1 and returns the previous value, so only the first caller
            // subscribes; later calls would otherwise add the handler again and run it once per
            // subscription.
            if ((1 == Interlocked.Exchange(ref isAttached, 1))) {
                return;
            }
            AppDomain.CurrentDomain.AssemblyResolve += ResolveAssembly;
        }
    }
}
