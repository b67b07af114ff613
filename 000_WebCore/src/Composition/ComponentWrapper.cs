using WebCore.Application;

namespace WebCore.Composition
{
    /// <summary>
    /// Resolves its component from the application's container each time it is read.
    /// </summary>
    public class ComponentWrapper<T>
    {
        public T Component => (T)ObjectFactory.Resolve(typeof(T));
    }
}
