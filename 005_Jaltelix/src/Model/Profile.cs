/*
 * A stored profile that links a plugin, by PluginId, to its settings. UniqueProfileId keys the
 * running services, and Enabled decides whether a service is started.
 */
using System;
using WebCore.Data.Model;

namespace Jaltelix.Model
{
	public class Profile : IHasIdentity
	{
		public string     Id              { get; set; }
		public Guid       UniqueProfileId { get; set; }
		public string     Name            { get; set; }
		public Guid       PluginId        { get; set; }
		public IProfileSetting Setting         { get; set; }
		public bool       Enabled         { get; set; }
	}
}
