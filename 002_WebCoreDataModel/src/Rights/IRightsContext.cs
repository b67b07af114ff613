using System;
using System.Collections.Generic;
using WebCore.Data.Model.Modules;

namespace WebCore.Data.Model.Rights
{
    /// <summary>
    /// Rights are looked up by module type, by name or by their own type.
    /// </summary>
    public interface IRightsContext
    {
        /// <summary>
        /// Retrieves the rights based on the given module.
        /// </summary>
        IEnumerable<IRight> GetRights<TModule>() where TModule : IModule;

        /// <summary>
        /// Retrieves the rights based on the given module.
        /// </summary>
        IEnumerable<IRight> GetRights(Type type);

        /// <summary>
        /// Retrieves a collection of all the rights in the system.
        /// </summary>
        IEnumerable<IRight> GetRights();

        /// <summary>
        /// Retrieves a right based on its name.
        /// </summary>
        IRight GetRight(string typeName);

        /// <summary>
        /// Retrieves a right based on its type.
        /// </summary>
        IRight GetRight(Type type);
    }
}
