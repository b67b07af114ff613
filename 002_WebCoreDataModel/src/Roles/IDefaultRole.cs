using System;
using System.Collections.Generic;

namespace WebCore.Data.Model.Roles
{
    /// <summary>
    /// Indicates a class references a default role granted to the system.
    /// </summary>
    public interface IDefaultRole
    {
        /// <summary>
        /// The name of the role to grant.
        /// </summary>
        string RoleName { get; }

        /// <summary>
        /// A collection of Rights to grant to account who are granted this role.
        /// </summary>
        IEnumerable<Type> DefaultRights { get; }
    }
}
