/*
 * Base for modules whose identity is their ModuleId: equality and hashing use only that Guid, so
 * equal modules hash alike.
 */
using System;

namespace WebCore.Data.Model.Modules
{
    public abstract class AbstractModule : IModule
    {
        public abstract Guid ModuleId { get; }

        public abstract string Name { get; }

        /// <summary>
        /// Indicates if the module requires a license.
        /// </summary>
        public virtual bool RequiresLicense
        {
            get { return true; }
        }

        /// <summary>
        /// Compares ids only, without the type check of the object overload, so different module
        /// classes sharing an id match here.
        /// </summary>
        public bool Equals(IModule other)
        {
            return ModuleId.Equals(other.ModuleId);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != GetType()) return false;
            return Equals((IModule)obj);
        }

        public override int GetHashCode()
        {
            return ModuleId.GetHashCode();
        }
    }
}
