/*
 * Registers every sanity check found by the application filter under its own type and its first
 * interface, along with the sanity service. Both are transient, so each resolve builds new
 * instances.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using WebCore.Composition;
using Jaltelix.Sanity;

namespace Jaltelix.Installers
{
	public class SanityInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(
				WebCoreClasses.FromApplicationFilter()
				              .BasedOn<ISanityCheck>()
				              .WithServiceSelf()
				              .WithServiceFirstInterface()
				              .LifestyleTransient()
			);

			container.Register(
				Component.For<ISanityService>()
				         .ImplementedBy<SanityService>()
				         .LifestyleTransient()
			);
		}
	}
}
