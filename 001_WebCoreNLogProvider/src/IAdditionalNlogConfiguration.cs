/*
 * Hook for adding NLog targets and rules to the default configuration, applied in ascending Order.
 */
namespace WebCore.NLogProvider
{
    using NLog.Config;

    public interface IAdditionalNlogConfiguration
    {
        int Order { get; }

        void ConfigureAdditionalTargets(LoggingConfiguration config);
    
        void ConfigureAdditionalRules(LoggingConfiguration config);
    }
}
