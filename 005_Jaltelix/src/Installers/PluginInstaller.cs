/*
 * Registers the plugin infrastructure with Windsor: data sources, destinations, mappers, plugins,
 * admin configurations, scheduled jobs and profile setups found by the WebCoreClasses application
 * filter, along with typed factories and the shared contexts. Scanned types are registered under
 * all their interfaces and under their own type, so they resolve either way. Plugins, admin
 * configurations and both contexts are singletons, so every consumer shares one instance. Sources,
 * destinations, mappers, jobs and profile setups are transient and are built fresh on each
 * resolve.
 */
using Castle.Core;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using WebCore.Composition;
using Jaltelix.DataSource;
using Jaltelix.Model;
using Jaltelix.Plugins;
using Jaltelix.Plugins.ScheduledPlugins;
using Jaltelix.Plugins.ServicePlugins;

namespace Jaltelix.Installers
{
	public class PluginInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			// The context is a singleton, so the sources and destinations it copies at
			// construction stay fixed for the life of the container.
			container.Register(Component.For<IDataSourceDestinationContext>()
						 .ImplementedBy<DataSourceDestinationContext>()
						 .LifestyleSingleton());
			
			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<IDataSource>()
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient());

			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<IDataDestination>()
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient());

			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn(typeof(IDestinationMapper<,>))
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient());

			// IDataMapperFactory has no implementation class. Windsor generates it, and
			// TypeTypedFactoryComponentSelector picks the component; ScheduledPluginJob.GetMapper
			// calls it with a mapper Type.
			container.Register(
				Component.For<IDataMapperFactory>()
				         .AsFactory(new TypeTypedFactoryComponentSelector())
				         .LifestyleTransient());


			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<IPlugin>()
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleSingleton());


			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn(typeof(IPluginWebAdminConfiguration<>))
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleSingleton());

			// Admin configuration lookups go through GenericTypedFactoryComponentSelector over the
			// open IPluginWebAdminConfiguration<> type, with asFallback set.
			container.Register(
				Component.For<IPluginWebAdminConfigurationFactory>()
				         .AsFactory(new GenericTypedFactoryComponentSelector(typeof(IPluginWebAdminConfiguration<>), asFallback: true))
				);

			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn(typeof(IScheduledPluginJob<,,>))
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient());

			container.Register(
				Component.For<IPluginContext>()
				         .ImplementedBy<PluginContext>()
				         .LifestyleSingleton());

			container.Register(
				Component.For<IServicePluginContext>()
				         .ImplementedBy<ServicePluginContext>()
				         .LifestyleSingleton());

			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<IProfileSetup>()
				              .WithService.AllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient());
		}
	}
}
