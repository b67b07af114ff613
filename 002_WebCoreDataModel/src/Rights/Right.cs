using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace WebCore.Data.Model.Rights
{
    /// <summary>
    /// Represents a right that is associated with a specific module.
    /// </summary>
    public abstract class Right<TModule> : IRight
    {
        #region IRight Members

        /// <summary>
        /// The name of the right.
        /// </summary>
        public abstract string Name { get; }

        /// <summary>
        /// The type of module that the right is associated with.
        /// </summary>
        public Type GetModuleType()
        {
            // The module is fixed by the generic argument, so every instance of a right type
            // reports the same module.
            return typeof (TModule);
        }

        /// <summary>
        /// A collection of rights that this right is dependent on.
        /// </summary>
        public virtual IEnumerable<Type> GetDependentRights()
        {
            // A plain right has no dependencies, so FilterOnDependentRights always keeps it.
            return new Type[] { };
        }

        /// <summary>
        /// A collection of modules that the right is part of when the right is dependent.
        /// </summary>
        public virtual IEnumerable<Type> GetDependentModules()
        {
            return new Type[] { };
        }

        #endregion

        /// <summary>
        /// Equality is by simple type name only, so two right types with the same name in different
        /// namespaces compare equal.
        /// </summary>
        private bool Equals(Right<TModule> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        public override bool Equals(object obj)
        {
            // Same runtime type means the same right regardless of instance; a null obj is not a
            // right below, so it is unequal.
            if (obj?.GetType() == GetType())
            {
                return true;
            }

            if (!(obj is Right<TModule>))
            {
                return false;
            }

            // Reached only for a different subclass of Right<TModule>, whose type name then
            // decides the result.
            return Equals((Right<TModule>)obj);
        }

        public override int GetHashCode()
        {
            // Hashing by type name keeps every instance of one right type in the same bucket,
            // matching Equals.
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Equals here is the static object.Equals, which handles nulls before calling the
        /// override.
        /// </summary>
        public static bool operator ==(Right<TModule> left, Right<TModule> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Right<TModule> left, Right<TModule> right)
        {
            return !Equals(left, right);
        }
    }
}
