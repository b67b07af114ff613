using System;
using System.Collections.Generic;
using WebCore.Data.Model.Modules;

namespace WebCore.Data.Model.Rights
{
    /// <summary>
    /// Represents a right from another module that depends on a right from the module.
    /// </summary>
    public abstract class RightDependentOf<TModule> : Right<TModule> where TModule : IModule
    {
        /// <summary>
        /// Equality by simple type name, matching GetHashCode below.
        /// </summary>
        private bool Equals(Right<TModule> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        /// <summary>
        /// A null obj is unequal: it has no type to match and is not a right.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj?.GetType() == GetType())
            {
                return true;
            }

            if (!(obj is RightDependentOf<TModule>))
            {
                return false;
            }

            // Casts down to Right<TModule> so the private name comparison in this class is used.
            return Equals((Right<TModule>)(RightDependentOf<TModule>)obj);
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Uses static object.Equals, so null operands do not throw.
        /// </summary>
        public static bool operator ==(RightDependentOf<TModule> left, RightDependentOf<TModule> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RightDependentOf<TModule> left, RightDependentOf<TModule> right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Represents a right from another module that depends on a right from the module.
    /// </summary>
    public abstract class RightDependentOf<TModule, TDependentModule> : RightDependentOf<TModule> where TModule : IModule
                                                                                                  where TDependentModule : IModule
    {
        /// <summary>
        /// Names the other module this right belongs to when it is dependent; the right still
        /// reports TModule from GetModuleType.
        /// </summary>
        public override IEnumerable<Type> GetDependentModules()
        {
            return new[] { typeof(TDependentModule) };
        }

        private bool Equals(RightDependentOf<TModule, TDependentModule> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        /// <summary>
        /// A null obj is unequal: it has no type to match and is not a right.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj?.GetType() == GetType())
            {
                return true;
            }

            if (!(obj is RightDependentOf<TModule, TDependentModule>))
            {
                return false;
            }

            return Equals((RightDependentOf<TModule, TDependentModule>)obj);
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        /// <summary>
        /// Uses static object.Equals, so null operands do not throw.
        /// </summary>
        public static bool operator ==(RightDependentOf<TModule, TDependentModule> left, RightDependentOf<TModule, TDependentModule> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RightDependentOf<TModule, TDependentModule> left, RightDependentOf<TModule, TDependentModule> right)
        {
            return !Equals(left, right);
        }
    }

    /// <summary>
    /// Represents a right from another module that depends on a right from the module.
    /// </summary>
    public abstract class RightDependentOf<TModule, TDependentModule, TDependent> : RightDependentOf<TModule, TDependentModule> where TModule : IModule
                                                                                                                              where TDependentModule : IModule
                                                                                                                              where TDependent : IRight
    {
        /// <summary>
        /// Re-declared abstract so each concrete right must supply its own name.
        /// </summary>
        public abstract override string Name { get; }

        /// <summary>
        /// The single dependency is a right type, so FilterOnDependentRights drops this right
        /// unless an instance of exactly TDependent is present.
        /// </summary>
        public override IEnumerable<Type> GetDependentRights()
        {
            return new[] { typeof(TDependent) };
        }

        private bool Equals(RightDependentOf<TModule, TDependentModule, TDependent> other)
        {
            return GetType().Name.Equals(other.GetType().Name);
        }

        /// <summary>
        /// A null obj is unequal: it has no type to match and is not a right.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj?.GetType() == GetType())
            {
                return true;
            }

            if (!(obj is RightDependentOf<TModule, TDependentModule, TDependent>))
            {
                return false;
            }

            return Equals((RightDependentOf<TModule, TDependentModule, TDependent>)obj);
        }

        public override int GetHashCode()
        {
            return GetType().Name.GetHashCode();
        }

        public static bool operator ==(RightDependentOf<TModule, TDependentModule, TDependent> left, RightDependentOf<TModule, TDependentModule, TDependent> right)
        {
            return Equals(left, right);
        }

        public static bool operator !=(RightDependentOf<TModule, TDependentModule, TDependent> left, RightDependentOf<TModule, TDependentModule, TDependent> right)
        {
            return !Equals(left, right);
        }
    }
}
