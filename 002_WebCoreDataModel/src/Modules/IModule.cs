using System;
using System.Collections.Generic;

namespace WebCore.Data.Model.Modules
{
    /// <summary>
    /// Interface used to define a module within the system.
    /// </summary>
    public interface IModule
    {
        /// <summary>
        /// The unique identifier for the module.
        /// </summary>
        Guid ModuleId { get; }

        /// <summary>
        /// The name of the module as to display in the system.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Indicates if the module requires a license.
        /// </summary>
        bool RequiresLicense { get; }
    }

    /// <summary>
    /// Represents a collection of modules.
    /// </summary>
    public interface IModulesContext : IDisposable
    {
        /// <summary>
        /// Retrieves a collection of all the modules in the system.
        /// </summary>
        IEnumerable<IModule> GetModules();

        /// <summary>
        /// Retrieves a module of the given type.
        /// </summary>
        IModule GetModule<TModule>() where TModule : IModule;

        /// <summary>
        /// Retrieves the rights the system holds a license for.
        /// </summary>
        IEnumerable<Rights.IRight> GetLicensedRights();
    }
}
