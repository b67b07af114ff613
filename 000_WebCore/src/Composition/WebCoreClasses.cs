using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Castle.MicroKernel.Registration;

namespace WebCore.Composition
{
    public static class WebCoreClasses
    {
        private static readonly Lazy<List<Type>> ApplicationTypes = new Lazy<List<Type>>(LoadApplicationTypes);

        /// <summary>
        /// The public classes of every assembly in the application's folder, so a DLL dropped
        /// there is registered too.
        /// </summary>
        public static FromTypesDescriptor FromApplicationFilter()
        {
            return Classes.From(ApplicationTypes.Value);
        }

        private static List<Type> LoadApplicationTypes()
        {
            var types = new List<Type>();
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    types.AddRange(Assembly.LoadFrom(file).GetExportedTypes());
                }
                catch (Exception ex) when (ex is BadImageFormatException || ex is FileLoadException || ex is FileNotFoundException || ex is ReflectionTypeLoadException || ex is TypeLoadException)
                {
                    // Not a managed assembly, or one whose dependencies are missing.
                }
            }

            return types.Distinct().ToList();
        }
    }
}
