namespace Jaltelix.Model
{
	public static class ProfileExtensions
	{
		/// <summary>
		/// The profile's setting as T, or the default of T when it is of another type.
		/// </summary>
		public static T GetSettingOf<T>(this Profile profile)
		{
			return profile.Setting is T setting ? setting : default(T);
		}
	}
}
