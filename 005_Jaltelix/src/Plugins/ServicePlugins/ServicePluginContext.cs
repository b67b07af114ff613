/*
 * Tracks running service plugins by profile in a concurrent dictionary, with at most one per
 * UniqueProfileId. StartService stores the wrapper a plugin returns, StopService removes and
 * disposes one entry, and StopServices disposes every entry. StopServices runs each disposal on
 * its own thread with a 30-second limit.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using Jaltelix.Model;
using WebCore.Logging;

namespace Jaltelix.Plugins.ServicePlugins
{
	public class ServicePluginContext : IServicePluginContext
	{
		private readonly ILoggingService                                    loggingService;
		private readonly ConcurrentDictionary<Guid, ServicePluginWrapper> services = new ConcurrentDictionary<Guid, ServicePluginWrapper>();

		public ServicePluginContext(ILoggingService loggingService)
		{
			this.loggingService = loggingService;
		}

		public void StartService(Profile profile, IServicePlugin plugin, IServiceProfileSetting profileSettings)
		{
			// GetRunnableService is called before TryAdd, and if the profile already has an entry,
			// the new wrapper is not stored.
			services.TryAdd(profile.UniqueProfileId, plugin.GetRunnableService(profile, profileSettings));
		}

		public void StopService(Profile profile)
		{
			// A profile with no entry throws. If another thread removes the entry between this
			// check and TryRemove, nothing is disposed.
			if (!services.ContainsKey(profile.UniqueProfileId))
			{
				throw new KeyNotFoundException($"Cannot find a service for profile {profile.UniqueProfileId}");
			}

			if (services.TryRemove(profile.UniqueProfileId, out var service))
			{
				service.Dispose();
			}
		}

		public void StopServices()
		{
			foreach (KeyValuePair<Guid, ServicePluginWrapper> service in services)
			{
				try
				{
					// The constructor blocks until disposal ends or until the timer aborts the
					// thread after 30000 ms. Any error is logged and the loop moves on.
					using (new TimeoutableExceptionThrower(30000, () => service.Value.Dispose()))
					{
					}
				}
				catch (Exception e)
				{
					loggingService.Error("Error disposing service", e);
				}
			}
		}

		private sealed class TimeoutableExceptionThrower : IDisposable
		{
			private readonly Timer  timer;
			private readonly Thread thread;

			public TimeoutableExceptionThrower(int timeout, Action action)
			{
				// The one-shot timer starts before the thread, so the limit covers the whole
				// action; a period of -1 turns off repeats.
				timer = new Timer(state =>
				                  {
					                  AbortThreadSilently();
				                  }, this, timeout, -1);
				ExceptionDispatchInfo error = null;
				thread = new Thread(() =>
				                    {
					                    try
					                    {
						                    action.Invoke();
					                    }
					                    catch (Exception e)
					                    {
						                    error = ExceptionDispatchInfo.Capture(e);
					                    }
				                    });
				thread.Start();
				thread.Join();
				if (error != null)
				{
					// The timer is disposed here because a constructor that throws never reaches
					// the using block's Dispose.
					timer.Dispose();
					error.Throw();
				}
			}

			private void AbortThreadSilently()
			{
				try
				{
					thread.Abort();
				}
				catch
				{
				}
			}
			
			public void Dispose()
			{
				timer.Dispose();
			}
		}
	}
}
