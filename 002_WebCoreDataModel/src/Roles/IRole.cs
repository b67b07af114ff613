using System;
using System.Collections.Generic;
using WebCore.Data.Model.Rights;

namespace WebCore.Data.Model.Roles
{
    /// <summary>
    /// A role that must be comparable with IEquatable and carry a database Id; when IsSystemRole is
    /// true the Rights list is not meant to be read.
    /// </summary>
    public interface IRole : IHasIdentity, IEquatable<IRole>
    {
        /// <summary>
        /// The name of the Role.
        /// </summary>
        string RoleName { get; set; }

        /// <summary>
        /// A description of the Role.
        /// </summary>
        string Description { get; set; }

        /// <summary>
        /// Indicates that the Role is a system-level role and all rights are always granted.
        /// In such roles, the rights list is expected to be ignored or unusable.
        /// </summary>
        bool IsSystemRole { get; set; }

        /// <summary>
        /// A collection of rights assigned to this role.
        /// </summary>
        List<IRight> Rights { get; set; }
    }
}
