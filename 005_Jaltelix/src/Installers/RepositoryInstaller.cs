/*
 * Maps every IRepository<T> to InMemoryRepository<T> as a fallback, transient registration, so
 * each resolve gets a new instance unless another registration replaces it.
 */
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using Jaltelix.Repository;

namespace Jaltelix.Installers
{
	public class RepositoryInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(
				Component.For(typeof(IRepository<>))
				         .ImplementedBy(typeof(InMemoryRepository<>))
				         .IsFallback()
				         .LifestyleTransient());
		}
	}
}
