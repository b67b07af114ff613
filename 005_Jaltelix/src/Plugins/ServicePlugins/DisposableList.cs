/*
 * Disposes every item in list order and swallows each exception, so one failure does not stop the
 * rest; the items stay in the list.
 */
using System;
using System.Collections.Generic;

namespace Jaltelix.Plugins.ServicePlugins
{
	public class DisposableList : List<IDisposable>, IDisposable
	{
		public void Dispose()
		{
			foreach (IDisposable disposable in this)
			{
				try
				{
					disposable.Dispose();
				}
				catch
				{
					// ignored
				}
			}
		}
	}
}
