using System;
using System.Reflection;
using Castle.Facilities.TypedFactory;

namespace WebCore.Composition
{
    /// <summary>
    /// Typed-factory selector that closes an open generic over the type given as the method's
    /// argument and resolves that.
    /// </summary>
    public class GenericTypedFactoryComponentSelector : DefaultTypedFactoryComponentSelector
    {
        private readonly Type openGeneric;

        public GenericTypedFactoryComponentSelector(Type openGeneric, bool asFallback)
            : base(fallbackToResolveByTypeIfNameNotFound: asFallback)
        {
            this.openGeneric = openGeneric;
        }

        protected override Type GetComponentType(MethodInfo method, object[] arguments)
        {
            return openGeneric.MakeGenericType((Type)arguments[0]);
        }
    }
}
