namespace WebCore.Configuration
{
    /// <summary>
    /// The application's settings; each section is asked for by its type.
    /// </summary>
    public interface IWebCoreConfiguration
    {
        T Get<T>();
    }
}
