namespace Jaltelix.Model
{
	public interface IPluginWebAdminConfiguration
	{
		IProfileSetting GetSettingsInstance();
	}

	/// <summary>
	/// The admin configuration of the plugin TPlugin.
	/// </summary>
	public interface IPluginWebAdminConfiguration<TPlugin> : IPluginWebAdminConfiguration
	{
	}
}
