using System;

namespace WebCore.Utils.Reflection
{
    public static class ReflectionUtils
    {
        /// <summary>
        /// Looks for the type name in every loaded assembly; null when none has it.
        /// </summary>
        public static Type GetTypeFromStringUsingLoop(string typeName, bool throwOnError)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(typeName, false);
                if (type != null)
                {
                    return type;
                }
            }

            if (throwOnError)
            {
                throw new TypeLoadException($"Could not find type '{typeName}' in the loaded assemblies");
            }

            return null;
        }
    }
}
