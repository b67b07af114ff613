/*
 * Owns one disposable service and disposes it when the wrapper itself is disposed; it does nothing
 * if the service is null.
 */
using System;

namespace Jaltelix.Plugins.ServicePlugins
{
	public class ServicePluginWrapper : IDisposable
	{
		public IDisposable Service { get; private set; }

		public ServicePluginWrapper(IDisposable service)
		{
			Service = service;
		}

		public void Dispose()
		{
			if (Service != null)
			{
				Service.Dispose();
			}
		}
	}
}
