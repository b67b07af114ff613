/*
 * Wraps a list of scheduled task identifiers.
 */
using System.Collections.Generic;
using System.Linq;

namespace Jaltelix.Model
{
	public class ScheduledTaskIdentifierGroup
	{
		public List<ScheduledTaskIdentifier> Identifiers { get; set; }

		public ScheduledTaskIdentifierGroup(params ScheduledTaskIdentifier[] values)
		{
			// Calling with no arguments gives an empty list; passing an explicit null array leaves
			// Identifiers null.
			Identifiers = values?.ToList();
		}
	}
}
