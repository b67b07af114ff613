/*
 * Builds and registers the Quartz scheduler and the job components around it. The scheduler is
 * created once, on first resolve, from the Jaltelix configuration. Its job factory is given the
 * Windsor kernel, so the job types registered here can be built by the container. Job classes and
 * job installers come from the application filter, and the scheduler builder is a generated typed
 * factory.
 */
using System.Collections.Specialized;
using System.Globalization;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Quartz;
using Quartz.Impl;
using WebCore.Composition;
using WebCore.Utils;
using Jaltelix.Configuration;
using Jaltelix.Profiles;
using Jaltelix.Scheduler;

namespace Jaltelix.Installers
{
	public class SchedulerInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(
				Component.For<IScheduler>()
				         .UsingFactoryMethod(kernel =>
				                             {
					                             // The configuration is resolved inside the factory
					                             // method, so it only has to be registered before the
					                             // scheduler is first resolved, not before this
					                             // installer runs.
					                             IJaltelixConfiguration jaltelixConfiguration = kernel.Resolve<IJaltelixConfiguration>();

					                             WindsorJobFactory jobFactory = new WindsorJobFactory(kernel);
					                             // The worker thread count comes from
					                             // MaxNumberOfParallelSyncTasks, formatted with the
					                             // invariant culture; a value of 4 lets at most four
					                             // jobs run at once.
					                             NameValueCollection properties = new NameValueCollection()
					                             {
						                             ["quartz.threadPool.threadCount"] = jaltelixConfiguration.Core.MaxNumberOfParallelSyncTasks.ToString(CultureInfo.InvariantCulture),
						                             ["quartz.scheduler.instanceId"]   = "SyncScheduler",
						                             ["quartz.scheduler.instanceName"] = "SyncScheduler",
					                             };

					                             StdSchedulerFactory schedulerFactory = new StdSchedulerFactory(properties);
					                             // Quartz's GetScheduler is asynchronous, so its
					                             // result is obtained through AsyncHelpers.RunSync
					                             // inside this synchronous factory.
					                             IScheduler scheduler = AsyncHelpers.RunSync(() => schedulerFactory.GetScheduler());
					                             scheduler.JobFactory = jobFactory;
					                             return scheduler;
				                             })
				         .Named("SyncScheduler")
				         .OnDestroy(x => x.Shutdown())
				         .LifestyleSingleton()
			);

			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<IJob>()
				              .WithServiceAllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient()
			);

			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<IJobInstaller>()
				              .WithServiceAllInterfaces()
				              .WithServiceSelf()
				              .LifestyleTransient());


			container.Register(
				Component.For<ISchedulerBuilder>()
				         .AsFactory()
				         .LifestyleSingleton());

			container.Register(
				Component.For<IScheduleRegistrationService>()
				         .ImplementedBy<ScheduleRegistrationService>()
				         .LifestyleTransient());
		}
	}
}
