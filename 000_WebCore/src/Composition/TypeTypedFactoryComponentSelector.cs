using System;
using System.Reflection;
using Castle.Facilities.TypedFactory;

namespace WebCore.Composition
{
    /// <summary>
    /// Typed-factory selector that resolves the type given as the method's argument.
    /// </summary>
    public class TypeTypedFactoryComponentSelector : DefaultTypedFactoryComponentSelector
    {
        protected override string GetComponentName(MethodInfo method, object[] arguments)
        {
            return null;
        }

        protected override Type GetComponentType(MethodInfo method, object[] arguments)
        {
            return (Type)arguments[0];
        }
    }
}
