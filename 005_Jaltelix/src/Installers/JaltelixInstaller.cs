/*
 * Registers the default process job and configuration components with Windsor. Both are fallbacks,
 * so any other registration for the same service takes precedence.
 */
using Castle.Core;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using WebCore.Composition;
using WebCore.Configuration;
using Jaltelix.Configuration;
using Jaltelix.Windows;

namespace Jaltelix.Installers
{
	public class JaltelixInstaller : IWindsorInstaller
	{
		public void Install(IWindsorContainer container, IConfigurationStore store)
		{
			container.Register(
				Component.For<IWindowsProcessJob>()
				         .ImplementedBy<WindowsProcessJob>()
				         .LifestyleSingleton()
				         .IsFallback());

			// Through Forward, one singleton named JaltelixConfiguration serves both
			// IWebCoreConfiguration and IJaltelixConfiguration.
			container.Register(
				Component.For<IWebCoreConfiguration>()
				         .ImplementedBy<JaltelixConfiguration>()
				         .Forward<IJaltelixConfiguration>()
				         .IsFallback()
				         .Named("JaltelixConfiguration")
				         .LifestyleSingleton());
		}
	}
}
