/*
 * Reads files embedded in an assembly, addressed by a key relative to the assembly's simple name.
 * GetResource returns the whole content as text, while GetResourceStream hands back the raw
 * stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Jaltelix.Resources
{
    public class ResourceProvider : IResourceProvider
    {
        public string GetResource(Assembly assembly, string key)
        {
            using (Stream manifestResourceStream = GetManifestResourceStream(assembly, key))
            {
                // GetManifestResourceStream returns null for a missing resource, and that is
                // turned here into a KeyNotFoundException naming the key.
                if (manifestResourceStream == null)
                {
                    throw new KeyNotFoundException(string.Format("Could not find an embedded resource with the key '{0}'", key));
                }
                using (StreamReader streamReader = new StreamReader(manifestResourceStream))
                {
                    return streamReader.ReadToEnd();
                }
            }
        }
        public Stream GetResourceStream(Assembly assembly, string key)
        {
            // Unlike GetResource, this returns null for a missing resource, and the caller must
            // dispose the stream.
            return GetManifestResourceStream(assembly, key);
        }

        private static Stream GetManifestResourceStream(Assembly assembly, string key)
        {
            return assembly.GetManifestResourceStream(GetResourceKey(assembly, key));
        }

        /// <summary>
        /// The key is prefixed with the assembly's simple name, e.g. "Jaltelix" + "x.json" gives
        /// "Jaltelix.x.json".
        /// </summary>
        private static string GetResourceKey(Assembly assembly, string key)
        {
            string text = assembly.GetName().Name;
            return string.Format("{0}.{1}", text, key);
        }
    }
}
