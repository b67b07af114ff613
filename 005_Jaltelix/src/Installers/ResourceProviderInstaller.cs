/*
 * Registers ResourceProvider as the IResourceProvider with a singleton lifestyle, so every
 * consumer receives the same instance.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Jaltelix.Resources;

namespace Jaltelix.Installers
{
	public class ResourceProviderInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(
				Component.For<IResourceProvider>()
				         .ImplementedBy<ResourceProvider>()
				         .LifestyleSingleton());
		}
	}
}
