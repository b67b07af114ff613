/*
 * Marker interface for service plugin settings that adds nothing to IProfileSetting.
 */
using Jaltelix.Model;

namespace Jaltelix.Plugins.ServicePlugins
{
	public interface IServiceProfileSetting : IProfileSetting
	{
	}
}
