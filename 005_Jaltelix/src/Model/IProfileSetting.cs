namespace Jaltelix.Model
{
	/// <summary>
	/// Marks the settings object of a profile.
	/// </summary>
	public interface IProfileSetting
	{
	}
}
