/*
 * Supplies the NLog configuration that the logging service installs when it is constructed.
 */
namespace WebCore.NLogProvider
{
    using NLog.Config;

    public interface INLogConfigurator
    {
        LoggingConfiguration GetConfiguration();
    }
}
