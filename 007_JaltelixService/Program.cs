/*
 * BuildContainer sets the debug flag, configures the container and publishes it to ObjectFactory,
 * then finds installer classes through a throwaway container and runs them against the real one.
 * Main logs the sanity results before the Startup events run. It calls Shutdown while the
 * container is still undisposed.
 */
using System;
using System.Threading;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.Resolvers.SpecializedResolvers;
using Castle.Windsor;
using Jaltelix.Sanity;
using WebCore.Application;
using WebCore.Composition;
using WebCore.Configuration;
using WebCore.Kernel;
using WebCore.Logging;

namespace Jaltelix.Service
{
    /// <summary>
    /// Starts the service: builds the container from every assembly in the program's folder,
    /// logs the sanity checks, runs the "Startup" events, then waits for Ctrl+C and shuts down.
    /// </summary>
    public static class Program
    {
        public static WindsorContainer BuildContainer(string[] args)
        {
            Application.Debug = Array.IndexOf(args, "--debug") >= 0;

            var container = new WindsorContainer();
            // Lets constructors take collections of every registered implementation of a service;
            // when there are none, an empty collection is injected instead of resolution failing.
            container.Kernel.Resolver.AddSubResolver(new CollectionResolver(container.Kernel, allowEmptyCollections: true));
            container.AddFacility<TypedFactoryFacility>();
            // This call comes before any installer runs, so ObjectFactory and ComponentWrapper
            // lookups made during installation already reach this container.
            ObjectFactory.Initialize(container);

            // Installers that take constructor arguments are the container's own building blocks.
            using (var installers = new WindsorContainer())
            {
                // Only installers with a public parameterless constructor are taken, so the
                // throwaway container can create them without any dependencies.
                installers.Register(WebCoreClasses.FromApplicationFilter().BasedOn<IWindsorInstaller>()
                    .If(type => type.GetConstructor(Type.EmptyTypes) != null).WithServiceBase());
                container.Install(installers.ResolveAll<IWindsorInstaller>());
            }

            return container;
        }

        public static void Main(string[] args)
        {
            using (var container = BuildContainer(args))
            {
                var loggingService = container.Resolve<ILoggingService>();
                foreach (var result in container.Resolve<ISanityService>().ExecuteSanityChecks())
                {
                    result.Log(loggingService);
                }

                var stopped = new ManualResetEventSlim();
                Console.CancelKeyPress += (sender, e) =>
                {
                    // Cancelling the event keeps Ctrl+C from ending the process, so Shutdown below
                    // still runs inside the using block.
                    e.Cancel = true;
                    stopped.Set();
                };

                container.Resolve<IKernelContextFactory>().Create()
                    .RunKernelEventGroupsAsync(KernelEventParallelismTypes.Synchronously, "Startup").GetAwaiter().GetResult();

                loggingService.Info("Jaltelix service started; press Ctrl+C to stop");
                stopped.Wait();
                container.Resolve<IShutdownService>().Shutdown().GetAwaiter().GetResult();
            }
        }
    }
}
