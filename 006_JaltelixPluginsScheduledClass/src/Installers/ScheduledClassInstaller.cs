/*
 * Registers every IScheduledClass implementation found by the application filter with the Windsor
 * container as transient, under both its own type and its first interface.
 */
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using WebCore.Application;
using WebCore.Composition;

namespace Jaltelix.Plugins.ScheduledClass.Installers
{
	public class ScheduledClassInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(
				WebCoreClasses.FromApplicationFilter()
					.BasedOn<IScheduledClass>()
					.WithServiceSelf()
					.WithServiceFirstInterface()
					.LifestyleTransient()

			);
		}
	}
}
