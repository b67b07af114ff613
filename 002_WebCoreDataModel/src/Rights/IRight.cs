using System;
using System.Collections.Generic;
using WebCore.Data.Model.Modules;

namespace WebCore.Data.Model.Rights
{
    /// <summary>
    /// A right is identified by its concrete type, and its dependencies and modules are listed as
    /// types, not instances.
    /// </summary>
    public interface IRight
    {
        /// <summary>
        /// The name of the Right.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The type of module that the right is associated with.
        /// </summary>
        Type GetModuleType();

        /// <summary>
        /// A collection of rights that this right is dependent on.
        /// </summary>
        IEnumerable<Type> GetDependentRights();

        /// <summary>
        /// A collection of modules that the right is part of when the right is dependent.
        /// </summary>
        IEnumerable<Type> GetDependentModules();
    }
}
