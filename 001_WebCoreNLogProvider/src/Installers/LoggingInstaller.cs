/*
 * Registers the NLog-based logging with Windsor. The logging service and the default configurator
 * are singleton fallbacks, so any other registration for ILoggingService or INLogConfigurator
 * takes precedence. Every IAdditionalNlogConfiguration class found by the application filter is
 * registered as a singleton under all its interfaces, so the configurator can receive them as a
 * collection.
 */
namespace WebCore.NLogProvider.Installers
{
    using Castle.Windsor;
    using Castle.MicroKernel.Registration;
    using Castle.MicroKernel.SubSystems.Configuration;

    using WebCore.Composition;
    using WebCore.Logging;

    public class LoggingInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            container.Register(
                Component
                    .For<ILoggingService>()
                    .ImplementedBy<NLogLoggingService>()
                    .LifestyleSingleton()
                    .IsFallback());

            container.Register(Component
                .For<INLogConfigurator>()
                .ImplementedBy<DefaultNLogConfigurator>()
                .LifestyleSingleton()
                .IsFallback()
                .Named(nameof(DefaultNLogConfigurator))
            );
            
            container.Register(WebCoreClasses
                .FromApplicationFilter()
                .BasedOn<IAdditionalNlogConfiguration>()
                .LifestyleSingleton()
                .WithServiceAllInterfaces());
        }
    }
}
