/*
 * Holds a single container in a static field. Initialize must run before HasComponent, Resolve or
 * Release, since all three forward to that field.
 */
using System;
using Castle.Windsor;

namespace WebCore.Application
{
    /// <summary>
    /// Static access to the application's container, which the start hands over.
    /// </summary>
    public static class ObjectFactory
    {
        /// <summary>
        /// Null until Initialize is called; a later Initialize replaces it for every caller.
        /// </summary>
        private static IWindsorContainer container;

        public static void Initialize(IWindsorContainer windsorContainer)
        {
            container = windsorContainer;
        }

        public static bool HasComponent(Type type)
        {
            return container.Kernel.HasComponent(type);
        }

        public static object Resolve(Type type)
        {
            return container.Resolve(type);
        }

        public static void Release(object instance)
        {
            container.Release(instance);
        }
    }
}
