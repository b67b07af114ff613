using System;
using System.Collections.Generic;
using WebCore.Data.Model.Modules;

namespace WebCore.Data.Model.Rights
{
    /// <summary>
    /// Represents a right consisting of other rights.
    /// </summary>
    public abstract class Right<TModule, TDependent> : Right<TModule> where TModule : IModule where TDependent : IRight
    {
        #region IRight Members

        /// <summary>
        /// The name of the right.
        /// </summary>
        public abstract override string Name { get; }

        /// <summary>
        /// A collection of rights that this right is dependent on.
        /// </summary>
        public override IEnumerable<Type> GetDependentRights()
        {
            // The dependency is declared by the type argument, so FilterOnDependentRights checks
            // the collection for an instance of exactly that type.
            return new[] { typeof(TDependent) };
        }

        #endregion

        /// <summary>
        /// Equality is by simple type name only, so same-named right types in different namespaces
        /// compare equal.
        /// </summary>
        private bool Equals(Right<TModule, TDependent> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        /// <summary>
        /// Each level overrides Equals again, so the check used is the one from the most derived
        /// generic base.
        /// </summary>
        public override bool Equals(object obj)
        {
            // A null obj gives a null type here, and is not a right below, so it is unequal.
            if (obj?.GetType() == GetType())
                return true;

            // A right with different generic arguments fails here even if its type name matches.
            if (!(obj is Right<TModule, TDependent>))
                return false;

            return Equals((Right<TModule, TDependent>)obj);
        }

        /// <summary>
        /// Hashes by type name, matching Equals, so all instances of one right type collide by
        /// design.
        /// </summary>
        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Uses static object.Equals, so two nulls compare equal and a single null compares unequal
        /// without throwing.
        /// </summary>
        public static bool operator ==(Right<TModule, TDependent> left, Right<TModule, TDependent> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Right<TModule, TDependent> left, Right<TModule, TDependent> right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Represents a right consisting of other rights.
    /// </summary>
    public abstract class Right<TModule, TDependent1, TDependent2> : Right<TModule> where TModule : IModule
                                                                                    where TDependent1 : IRight
                                                                                    where TDependent2 : IRight
    {
        #region IRight Members

        /// <summary>
        /// The name of the right.
        /// </summary>
        public abstract override string Name { get; }

        /// <summary>
        /// A collection of rights that this right is dependent on.
        /// </summary>
        public override IEnumerable<Type> GetDependentRights()
        {
            // Every listed dependency must be present for FilterOnDependentRights to keep this
            // right; order does not matter because All checks each one.
            return new[] { typeof(TDependent1), typeof(TDependent2) };
        }

        #endregion

        /// <summary>
        /// Compares only simple type names, as in the other right bases.
        /// </summary>
        private bool Equals(Right<TModule, TDependent1, TDependent2> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        public override bool Equals(object obj)
        {
            // A null obj gives a null type here, and is not a right below, so it is unequal.
            if (obj?.GetType() == GetType())
                return true;

            // Only rights with the same module and both dependency arguments get to the name
            // check.
            if (!(obj is Right<TModule, TDependent1, TDependent2>))
                return false;

            return Equals((Right<TModule, TDependent1, TDependent2>)obj);
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Uses static object.Equals, so null operands do not throw.
        /// </summary>
        public static bool operator ==(Right<TModule, TDependent1, TDependent2> left, Right<TModule, TDependent1, TDependent2> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Right<TModule, TDependent1, TDependent2> left, Right<TModule, TDependent1, TDependent2> right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Represents a right consisting of other rights.
    /// </summary>
    public abstract class Right<TModule, TDependent1, TDependent2, TDependent3> : Right<TModule> where TModule : IModule
                                                                                                 where TDependent1 : IRight
                                                                                                 where TDependent2 : IRight
                                                                                                 where TDependent3 : IRight
    {
        #region IRight Members

        /// <summary>
        /// The name of the right.
        /// </summary>
        public abstract override string Name { get; }

        /// <summary>
        /// A collection of rights that this right is dependent on.
        /// </summary>
        public override IEnumerable<Type> GetDependentRights()
        {
            // Three dependencies, each of which must appear in the collection by exact runtime
            // type.
            return new[] { typeof(TDependent1), typeof(TDependent2), typeof(TDependent3) };
        }

        #endregion

        /// <summary>
        /// Compares only simple type names, as in the other right bases.
        /// </summary>
        private bool Equals(Right<TModule, TDependent1, TDependent2, TDependent3> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        public override bool Equals(object obj)
        {
            // A null obj gives a null type here, and is not a right below, so it is unequal.
            if (obj?.GetType() == GetType())
                return true;

            if (!(obj is Right<TModule, TDependent1, TDependent2, TDependent3>))
                return false;

            return Equals((Right<TModule, TDependent1, TDependent2, TDependent3>)obj);
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Uses static object.Equals, so null operands do not throw.
        /// </summary>
        public static bool operator ==(Right<TModule, TDependent1, TDependent2, TDependent3> left, Right<TModule, TDependent1, TDependent2, TDependent3> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Right<TModule, TDependent1, TDependent2, TDependent3> left, Right<TModule, TDependent1, TDependent2, TDependent3> right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Represents a right consisting of other rights.
    /// </summary>
    public abstract class Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4> : Right<TModule> where TModule : IModule
                                                                                                             where TDependent1 : IRight
                                                                                                             where TDependent2 : IRight
                                                                                                             where TDependent3 : IRight
                                                                                                             where TDependent4 : IRight
    {
        #region IRight Members

        /// <summary>
        /// The name of the right.
        /// </summary>
        public abstract override string Name { get; }

        /// <summary>
        /// A collection of rights that this right is dependent on.
        /// </summary>
        public override IEnumerable<Type> GetDependentRights()
        {
            // Four dependencies; a right needing more would need another generic base in this
            // pattern.
            return new[] { typeof(TDependent1), typeof(TDependent2), typeof(TDependent3), typeof(TDependent4) };
        }

        #endregion

        /// <summary>
        /// Compares only simple type names, as in the other right bases.
        /// </summary>
        private bool Equals(Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        public override bool Equals(object obj)
        {
            // A null obj gives a null type here, and is not a right below, so it is unequal.
            if (obj?.GetType() == GetType())
                return true;

            if (!(obj is Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4>))
                return false;

            return Equals((Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4>)obj);
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Uses static object.Equals, so null operands do not throw.
        /// </summary>
        public static bool operator ==(Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4> left, Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4> left, Right<TModule, TDependent1, TDependent2, TDependent3, TDependent4> right)
        {
            return !Equals(left, right);
        }
    }
}
