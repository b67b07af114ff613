/*
 * Registers the kernel components with a Castle Windsor container: scanned kernel events and
 * shutdown tasks, the kernel context, its typed factory and the shutdown service. All are
 * transient, so each resolution yields a new instance.
 */
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using WebCore.Composition;

namespace WebCore.Kernel.Installers
{
    public class KernelInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Each event is exposed under all its interfaces, which makes it resolvable as
            // IKernelEventAsync for KernelContext's event list.
            container.Register(WebCoreClasses.FromApplicationFilter()
                .BasedOn<IKernelEventAsync>()
                .WithService.AllInterfaces()
                .LifestyleTransient());

            container.Register(WebCoreClasses.FromApplicationFilter()
                .BasedOn<IShutdownTask>()
                .WithService.FirstInterface()
                .LifestyleTransient());

            container.Register(Component
                .For<IKernelContext>()
                .ImplementedBy<KernelContext>()
                .LifestyleTransient());

            // No implementation class is given; AsFactory has Windsor's typed factory facility
            // supply one, whose Create resolves IKernelContext from the container.
            container.Register(Component
              .For<IKernelContextFactory>()
              .AsFactory()
              .LifestyleTransient());

            container.Register(Component
                .For<IShutdownService>()
                .ImplementedBy<ShutdownService>()
                .LifestyleTransient());
        }
    }
}
